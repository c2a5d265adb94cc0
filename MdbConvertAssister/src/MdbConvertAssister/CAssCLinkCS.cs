/*
 * Two thin forwarding layers. CAssCLinkCSRap passes Open and TableReset to its own CAssCLinkCS,
 * which passes them to its own accessBrein2, so each wrapper instance ends up owning one separate
 * database object.
 */
namespace MdbConvertAssister
{
    // accessBrein2 を呼び出す為のクラス
    public partial class CAssCLinkCS
    {
        public accessBrein2 m_pBrein = new accessBrein2();

        public void Open(string db_path)
        {
            m_pBrein.Open(db_path);
        }

        public void TableReset()
        {
            m_pBrein.TableReset();
        }
    }

    // CAssCLinkCS を呼び出す為のクラス
    public partial class CAssCLinkCSRap
    {
        public CAssCLinkCS m_pLink = new CAssCLinkCS();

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
