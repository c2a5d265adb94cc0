/*
 * Carries the login settings and save folder into the mail receiving thread, and carries back the
 * saved file paths, the stop reason and an end flag.
 */
using System.Collections.Generic;

namespace MdbConvertAssister
{
    // メール受信スレッドに渡すデータと、スレッドが返す結果
    public class MailThreadData
    {
        public string m_HostName;
        public int m_PortNumber;
        public string m_UserId;
        public string m_PassWord;
        public string m_SaveFolder;                         // 受信メールの保存先フォルダ
        public List<string> m_RecvFiles = new List<string>(); // 保存したファイル
        public string m_strErr = "";                        // 途中で止まった理由
        /// <summary>
        /// Being volatile, this flag's reads are not cached, so a thread polling it sees the
        /// receiving thread's final write.
        /// </summary>
        public volatile bool m_bEnd;                        // スレッド終了
    }
}
