/*
 * Forwards POP3 login checks, the start of the receive thread and SMTP sends to one CMailConnectCS
 * that it creates, and returns its codes as they are.
 */
namespace MdbConvertAssister
{
    // メール接続クラスを呼び出す為のクラス
    public partial class CMailConnectCLI
    {
        CMailConnectCS m_pMailConnect = new CMailConnectCS();

        public int Connect(string lpszHostName, int nPortNumber, string lpszUserId, string lpszPassWord, ref string strErr)
        {
            int nRtn = m_pMailConnect.Connect(lpszHostName, nPortNumber, lpszUserId, lpszPassWord, ref strErr);
            return nRtn;
        }

        /// <summary>
        /// dwMyID receives the managed thread id of the started thread; progress and results come
        /// back through pThreadData, not through the return value.
        /// </summary>
        public int StartMailThread(MailThreadData pThreadData, ref uint dwMyID)
        {
            int nRtn = m_pMailConnect.StartMailThread(pThreadData, ref dwMyID);
            return nRtn;
        }

        /// <summary>
        /// The flags are ints: any nonzero bSMTPEnable adds AUTH LOGIN, and any nonzero bSSLEnable
        /// wraps the connection in TLS.
        /// </summary>
        public int SendMail(CMailSetData pMailSetData, string lpszMyAddress, string lpszSendAddress, string lpszSubject, string lpszText, string lpszTenpuPath, int bSMTPEnable, int bSSLEnable)
        {
            int nRtn = m_pMailConnect.SendMail(pMailSetData, lpszMyAddress, lpszSendAddress, lpszSubject, lpszText, lpszTenpuPath, bSMTPEnable, bSSLEnable);
            return nRtn;
        }
    }
}
