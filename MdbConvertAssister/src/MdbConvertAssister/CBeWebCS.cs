/*
 * Wraps one BeWeb.ConnectClass and turns its results into integer codes, where 1 means success and
 * 0 means failure.
 */
namespace MdbConvertAssister
{
    // BeWeb接続クラスを操作する為のクラス
    public partial class CBeWebCS
    {
        BeWeb.ConnectClass m_pConnect = new BeWeb.ConnectClass();

        public void Logoff()
        {
            m_pConnect.Logoff();
        }

        /// <summary>
        /// Maps the connection's true to 1 and its false to 0.
        /// </summary>
        public int CheckConnect()
        {
            int nRtn;
            if (m_pConnect.CheckConnect())
            {
                nRtn = 1;
            }
            else
            {
                nRtn = 0;
            }
            return nRtn;
        }

        /// <summary>
        /// The date is read into locals first, so on failure the caller's nYear, nMonth and nDay
        /// keep whatever they held. Only a 0 from the connection counts as success and gives 1.
        /// </summary>
        public int GetLimitedDate(ref int nYear, ref int nMonth, ref int nDay)
        {
            int nRtn;
            int year = 0;
            int month = 0;
            int day = 0;
            if (m_pConnect.GetLimitedDate(ref year, ref month, ref day) == 0)
            {
                nYear = year;
                nMonth = month;
                nDay = day;
                nRtn = 1;
            }
            else
            {
                nRtn = 0;
            }
            return nRtn;
        }
    }
}
