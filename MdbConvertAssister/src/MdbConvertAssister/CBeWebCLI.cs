/*
 * Forwards logoff, connection checks and limited-date queries to one CBeWebCS instance it creates
 * itself, and returns that class's 1/0 codes and ref date values unchanged.
 */
namespace MdbConvertAssister
{
    //BeWeb用公開依存コードで管理側操作の為のクラス
    public partial class CBeWebCLI
    {
        CBeWebCS m_pBeWebCS = new CBeWebCS();

        public void Logoff()
        {
            m_pBeWebCS.Logoff();
        }

        public int CheckConnect()
        {
            int nRtn = m_pBeWebCS.CheckConnect();
            return nRtn;
        }

        public int GetLimitedDate(ref int nYear, ref int nMonth, ref int nDay)
        {
            int nRtn = m_pBeWebCS.GetLimitedDate(ref nYear, ref nMonth, ref nDay);
            return nRtn;
        }
    };
}
