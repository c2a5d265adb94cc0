namespace MdbConvertAssister
{
    // accessBrein2 を呼び出す為のクラス
    public partial class CAssCLinkCS
    {
        public void TableReset()
        {
            m_pBrein.TableReset();
        }
    }

    // CAssCLinkCS を呼び出す為のクラス
    public partial class CAssCLinkCSRap
    {
        public void Open(string db_path)
        {
            m_pLink.Open(db_path);
        }

        public void TableReset()
        {
            m_pLink.TableReset();
        }
    }
}
