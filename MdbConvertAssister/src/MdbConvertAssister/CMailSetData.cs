/*
 * Holds the SMTP host, port, user ID and password for sending mail.
 */
namespace MdbConvertAssister
{
    // メール送信(SMTP)サーバーの設定
    public class CMailSetData
    {
        public string m_HostName;
        public int m_PortNumber;
        public string m_UserId;
        public string m_PassWord;
    }
}
