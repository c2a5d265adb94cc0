/*
 * Talks POP3 and SMTP over raw TcpClient connections. For receiving, a background thread logs in,
 * issues STAT, then RETR and DELE for each message; readAll reads single-line replies, topRead
 * reads dot-terminated bodies, and each body is saved to an .eml file. For sending, SendMail
 * builds the whole MIME message and the SMTP command list up front, then writes each command with
 * Send_Mail and judges the reply read by RecvData through Response_Result, stopping at the first
 * failure. The class keeps no fields; all state lives in locals or in the MailThreadData passed
 * in.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Threading;
using System.Text.RegularExpressions;

namespace MdbConvertAssister
{
    /// <summary>
    /// MailConnectCS の概要の説明です
    /// </summary>
    unsafe public partial class CMailConnectCS
    {
        /// <summary>
        /// Reads a POP3 reply of unknown length and re-decodes every byte received so far after
        /// each read, so line endings are checked on the whole text. Reading goes on while the
        /// socket reports waiting data, or while a single-line or -ERR reply lacks its final CRLF,
        /// or while a multi-line reply lacks CRLF.CRLF; with multiLines true, '+OK\r\nabc\r\n'
        /// keeps reading until '.\r\n' arrives. A 0-byte read (peer closed) also ends the loop, and
        /// an -ERR reply is thrown as ApplicationException.
        /// </summary>
        public string topRead(
            NetworkStream stream,
            [MarshalAs(UnmanagedType.U1)]
            bool multiLines,
            int bufferSize,
            Encoding enc)
        {
            byte[] buffer = null;
            String resp = null;
            MemoryStream ms = null;

            buffer = new byte[bufferSize];
            resp = "";
            ms = new MemoryStream();
            try
            {
                int read = 0;
                while (true)
                {
                    int nBytes = stream.Read(buffer, 0, buffer.Length);
                    if (nBytes == 0)
                    {
                        // サーバー接続クローズ
                        break;
                    }

                    ms.Write(buffer, 0, nBytes);

                    resp = enc.GetString(ms.ToArray(), 0, (int)ms.Length);

                    bool dataAv = stream.DataAvailable;
                    if ((!multiLines || resp.StartsWith("-ERR")) && !resp.EndsWith("\r\n"))
                        read = 1;
                    else
                        read = 0;

                    bool v1 = read != 0;
                    int read2;
                    if (multiLines && !resp.StartsWith("-ERR") && !resp.EndsWith("\r\n.\r\n"))
                        read2 = 1;
                    else
                        read2 = 0;
                    bool v2 = read2 != 0;
                    if (dataAv || v1 || v2)
                    {

                    }
                    else
                    {
                        break;
                    }
                }

                ms.Close();

                if (resp.StartsWith("-ERR"))
                {
                    throw new ApplicationException("Received Error");
                }
                return resp;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same loop as topRead, but multiLines is fixed to false, so multiLineIncomplete is never
        /// true. Reading stops once the text ends in CRLF with nothing more waiting, or when the
        /// peer closes. An -ERR reply throws ApplicationException, which is how LoginPop3 and
        /// MailThread detect rejected commands.
        /// </summary>
        public string readAll(NetworkStream stream)
        {
            byte[] buffer = null;
            string resp = null;
            MemoryStream ms = null;

            Encoding enc = null;
            enc = Encoding.GetEncoding(50220);

            bool multiLines = false;

            buffer = new byte[256];
            resp = "";
            ms = new MemoryStream();

            while (true)
            {
                // データを受信する
                int read = stream.Read(buffer, 0, buffer.Length);
                if (read == 0)
                {
                    break;
                }
                ms.Write(buffer, 0, read);

                resp = enc.GetString(ms.ToArray(), 0, (int)ms.Length);

                // 最後まで本文を読み込んだかどうかを調べる。
                bool dataAv = stream.DataAvailable;
                bool lineIncomplete = (!multiLines || resp.StartsWith("-ERR")) && !resp.EndsWith("\r\n");
                bool multiLineIncomplete = multiLines && !resp.EndsWith("\r\n.\r\n");

                if (!dataAv && !lineIncomplete && !multiLineIncomplete)
                {
                    break;
                }
            }

            ms.Close();

            if (resp.StartsWith("-ERR"))
            {
                throw new ApplicationException("Received Error");
            }
            return resp;
        }

        /// <summary>
        /// Sends msg exactly as given, so callers must append the CRLF themselves.
        /// </summary>
        public void write(NetworkStream stream, string msg)
        {
            byte[] buff = null;
            Encoding en = null;

            en = System.Text.Encoding.ASCII;
            buff = en.GetBytes(msg); //2011/01/11 \r\nはDATAのclassで埋め込んでいるので二重送信にならないように変更
            stream.Write(buff, 0, buff.Length);
        }

        /// <summary>
        /// テンポラリーファイル出力
        /// </summary>
        /// <param name="lpszFilePath"></param>
        /// <param name="datas"></param>
        /// <returns></returns>
        public int outTemporaryFile(string lpszFilePath, byte[] datas)
        {
            // Returns 1 after writing the whole array, or 0 if creating or writing fails for any
            // reason. FileMode.Create replaces an existing file of the same name, and BinaryWriter
            // writes the raw bytes with no length prefix.
            int nRtn = 1;

            FileStream TmpStreem = null;
            BinaryWriter TmpWriter = null;
            string strOutFile = lpszFilePath;
            try
            {
                TmpStreem = new FileStream(strOutFile, FileMode.Create, FileAccess.ReadWrite);
                TmpWriter = new BinaryWriter(TmpStreem);

                TmpWriter.Write(datas);

            }
            catch (Exception)
            {
                nRtn = 0;
            }
            finally
            {
                if (TmpStreem != null)
                {
                    TmpStreem.Close();
                }
            }

            return nRtn;
        }
        /// <summary>
        /// サーバーからのレスポンスを受信する処理
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        /// <remarks>関数　：RecvData</remarks>
        /// <remarks>概　要：サーバーからのレスポンスを受信する処理</remarks>
        unsafe public string RecvData(Stream stream)
        {
            // Collects an SMTP reply by reading up to 1024 bytes at a time into a growing buffer
            // and re-decoding all of it as ASCII after each read. It stops when Read returns 0 or
            // when IsReplyComplete judges the last line final; stream exceptions go straight to
            // the caller.
            byte[] buff = null;	            // 送信データ用のバッファ

            MemoryStream ms;                // バッファ。本来は固定長でやるべきでは。
            Encoding enc;                   //
            string strReceived = null;
            int nLen = 1024;                //
            int offset = 0;

            buff = new byte[nLen + 1];
            strReceived = "";
            ms = new MemoryStream();
            try
            {
                //レスポンス取得
                do
                {
                    offset = stream.Read(buff, 0, nLen);
                    ms.Write(buff, 0, offset);
                    enc = Encoding.ASCII;
                    //レスポンスをチェックし、結果を返す
                    strReceived = enc.GetString(ms.ToArray(), 0, (int)ms.Length);
                }
                // 複数行のレスポンス (nnn-) は最後の行 (nnn ) まで受信する
                while (offset > 0 && !IsReplyComplete(strReceived));
            }
            catch
            {
                throw;
            }
            ms.Close();

            return strReceived;
        }

        /// <summary>
        /// SMTPのレスポンスを最後の行 (nnn ) まで受信したかどうか。RecvData とネイティブ層の ReadAscii が共に使う
        /// </summary>
        internal static bool IsReplyComplete(string strReceived)
        {
            // A reply is complete when it ends with a newline and its last line is not a
            // continuation line (three digits and a hyphen). '250-SIZE\r\n' matches the pattern,
            // so RecvData keeps reading; '250-SIZE\r\n250 HELP\r\n' ends in a space-form line and
            // is complete.
            return strReceived.EndsWith("\n") && !Regex.IsMatch(strReceived, @"(^|\n)[0-9]{3}-[^\n]*\n\z");
        }

        /// <summary>
        /// 戻り値反応関数
        /// </summary>
        /// <param name="sResponse"></param>
        /// <returns>
        /// int Response_Result success = 1;  failure = 0;
        /// </returns>
        /// <remarks>関数　：Response_Result</remarks>
        /// <remarks>概　要：戻り値反応</remarks>
        unsafe public int Response_Result(string sResponse)
        {

            // Only the first character counts: 2xx and 3xx give 1, and anything else, including an
            // empty string, gives 0. So '354' after DATA gives 1, and '535' after a rejected login
            // gives 0.
            int bResult = 1;

            if (sResponse.StartsWith("2"))
            {
                bResult = 1;
            }
            else if (sResponse.StartsWith("3"))
            {
                bResult = 1;
            }
            else
            {
                bResult = 0;
            }

            return bResult;
        }

        /// <summary>
        /// サブジェクトをISO-2022-JP、Base64変換する関数
        /// </summary>
        /// <param name="sBuf"></param>
        /// <returns></returns>
        /// <remarks>関数　：iso2022jpConvertBase64</remarks>
        /// <remarks>概　要：サブジェクトをISO-2022-JP、Base64変換する</remarks>
        unsafe public string iso2022jpConvertBase64(string sBuf)
        {
            string sRet;
            byte[] bytes = null;

            if (sBuf.Length <= 0)
            {
                return "";
            }

            // An empty subject returns an empty string, and a null one throws on Length. The bytes
            // are Shift_JIS, which matches the =?Shift_JIS?B? encoded-word that SendMail wraps
            // around this result.
            bytes = Encoding.GetEncoding("shift_jis").GetBytes(sBuf);
            sRet = Convert.ToBase64String(bytes, 0, bytes.Length);


            return sRet;
        }

        /// <summary>
        /// SMTPサーバーにメール送信
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="sMsg"></param>
        /// <returns></returns>
        /// <remarks>関数　：Send_Mail</remarks>
        /// <remarks>概　要：SMTPサーバーにメール送信</remarks>
        unsafe public void Send_Mail(Stream stream, string sMsg)
        {
            byte[] btData = null;

            // Writes the whole command or message as iso-2022-jp bytes. No reply is read here;
            // SendMail calls RecvData after each write.
            btData = Encoding.GetEncoding("iso-2022-jp").GetBytes(sMsg);
            stream.Write(btData, 0, btData.Length);

            return;
        }

        /// <summary>
        /// 添付ファイル処理-変換処理
        /// </summary>
        /// <param name="sBuf"></param>
        /// <returns></returns>
        /// <remarks>関数　：byteConvertBase64</remarks>
        /// <remarks>概　要：添付ファイル処理-変換処理</remarks>
        unsafe public string byteConvertBase64(string sBuf)
        {
            string sRet;
            if (sBuf.Length <= 0)
            {
                sRet = "";
                return sRet;
            }

            // Used for AUTH LOGIN credentials: the text's iso-2022-jp bytes are base64-encoded, so
            // plain ASCII such as 'user' becomes 'dXNlcg=='.
            sRet = Convert.ToBase64String(Encoding.GetEncoding("iso-2022-jp").GetBytes(sBuf));
            return sRet;
        }

        /// <summary>
        /// 添付ファイルを取得・Base64へ変換して返す関数
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        /// <remarks>関数　：readAttachedFile</remarks>
        /// <remarks>概　要：添付ファイルを取得・Base64へ変換して返す</remarks>
        unsafe public string readAttachedFile(string filename)
        {
            byte[] _filedata = null;

            // An unreadable file gives null and so an empty string. An empty file also gives an
            // empty string, because base64 of zero bytes is empty, so SendMail refuses both.
            _filedata = ReadData(filename);

            if (_filedata == null)
            {
                return "";
            }

            return Convert.ToBase64String(_filedata);
        }

        /// <summary>
        /// ファイルを読み込んで返す・前者の関数bytes[]をリターンするか、StringをBase64でコンバートする。
        /// </summary>
        /// <param name="inpath"></param>
        /// <returns></returns>
        /// <remarks>関数　：byte[] ReadData</remarks>
        /// <remarks>概　要：ファイルを読み込んで返す・前者のbytes[]リターンもしくは後者のStringをBase64でコンバート</remarks>
        unsafe public byte[] ReadData(string inpath)
        {
            FileStream fs = null;
            byte[] buff = null;
            int iSize;
            BinaryReader br = null;

            buff = null;
            fs = null;
            try
            {

                // FileShare.None makes the open fail if another handle conflicts, and blocks other
                // openers while reading. The whole file is read at once with its length cast to
                // int, and any failure returns null instead of throwing.
                fs = new FileStream(inpath, FileMode.Open, FileAccess.Read, FileShare.None);
                br = new BinaryReader(fs);
                iSize = (int)fs.Length;

                buff = br.ReadBytes(iSize);

            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return buff;
        }

        /// <summary>
        /// POP3サーバーに接続してログインする
        /// </summary>
        /// <returns>ログインしたストリーム。-ERR の応答では readAll が例外を投げる</returns>
        /// <remarks>関数　：LoginPop3</remarks>
        /// <remarks>概　要：Connect と受信スレッドが共に使うログイン処理</remarks>
        NetworkStream LoginPop3(TcpClient client, string lpszHostName, int nPortNumber, string lpszUserId, string lpszPassWord)
        {
            // Reads the greeting, then sends USER and PASS and reads one reply after each. readAll
            // throws on -ERR, so a rejected user or password surfaces as an exception. The stream
            // belongs to client, which the caller closes.
            client.Connect(lpszHostName, nPortNumber);
            NetworkStream stream = client.GetStream();
            readAll(stream);
            write(stream, "USER " + lpszUserId + "\r\n");
            readAll(stream);
            write(stream, "PASS " + lpszPassWord + "\r\n");
            readAll(stream);
            return stream;
        }

        /// <summary>
        /// POP3サーバーへのログイン確認
        /// </summary>
        /// <returns>int success = 1;  failure = 0; (strErr にエラー内容)</returns>
        /// <remarks>関数　：Connect</remarks>
        public int Connect(string lpszHostName, int nPortNumber, string lpszUserId, string lpszPassWord, ref string strErr)
        {
            // Logs in and immediately QUITs to test the settings. Any exception, from connecting
            // or from an -ERR reply, puts its message in strErr and gives 0; strErr is left
            // untouched on success, and the client is closed on every path.
            int nRtn = 1;
            TcpClient client = new TcpClient();
            try
            {
                NetworkStream stream = LoginPop3(client, lpszHostName, nPortNumber, lpszUserId, lpszPassWord);
                write(stream, "QUIT\r\n");
                readAll(stream);
            }
            catch (Exception ex)
            {
                strErr = ex.Message;
                nRtn = 0;
            }
            finally
            {
                client.Close();
            }
            return nRtn;
        }

        /// <summary>
        /// メール受信スレッドを開始する
        /// </summary>
        /// <returns>int success = 1;</returns>
        /// <remarks>関数　：StartMailThread</remarks>
        public int StartMailThread(MailThreadData pThreadData, ref uint dwMyID)
        {
            // A background thread does not keep the process alive. This method returns 1 without
            // waiting, so the caller polls pThreadData.m_bEnd and then reads m_strErr and
            // m_RecvFiles.
            Thread thread = new Thread(() => MailThread(pThreadData));
            thread.IsBackground = true;
            thread.Start();
            dwMyID = (uint)thread.ManagedThreadId;
            return 1;
        }

        /// <summary>
        /// メール受信スレッド：全メールを受信してファイルに保存し、サーバーから削除する
        /// </summary>
        /// <remarks>関数　：MailThread</remarks>
        void MailThread(MailThreadData pThreadData)
        {
            Encoding enc = Encoding.GetEncoding(28591);  // 受信したバイトをそのまま保存する (1 バイト 1 文字)
            TcpClient client = new TcpClient();
            try
            {
                NetworkStream stream = LoginPop3(client, pThreadData.m_HostName, pThreadData.m_PortNumber, pThreadData.m_UserId, pThreadData.m_PassWord);
                write(stream, "STAT\r\n");
                // STAT answers '+OK count size'. For example, '+OK 3 1200' gives nCount 3, and
                // messages 1 to 3 are then fetched.
                int nCount = int.Parse(readAll(stream).Split(' ')[1]);
                for (int i = 1; i <= nCount; i++)
                {
                    write(stream, "RETR " + i + "\r\n");
                    string resp = topRead(stream, true, 1024, enc);
                    if (!resp.StartsWith("+OK"))
                    {
                        throw new ApplicationException("Received Error");
                    }
                    // 先頭の +OK 行と最後の "." 行を取り除く
                    int nTop = resp.IndexOf("\r\n") + 2;
                    // 先頭の "." を二重にした行を元に戻す
                    string mail = resp.Substring(nTop, resp.Length - nTop - 3).Replace("\r\n..", "\r\n.");
                    // The trim above turns '+OK 5 octets\r\nabc\r\n.\r\n' into nTop 14 and keeps
                    // 'abc\r\n', dropping the final '.\r\n'. A GUID follows the second-resolution
                    // timestamp, so messages saved in the same second get distinct names.
                    string strFile = Path.Combine(pThreadData.m_SaveFolder, DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + Guid.NewGuid().ToString("N") + ".eml");
                    // A failed write ends the thread with an IOException carrying the path. This
                    // happens before DELE, so an unsaved message stays on the server.
                    if (outTemporaryFile(strFile, enc.GetBytes(mail)) == 0)
                    {
                        throw new IOException(strFile);
                    }
                    pThreadData.m_RecvFiles.Add(strFile);
                    write(stream, "DELE " + i + "\r\n");
                    readAll(stream);
                }
                write(stream, "QUIT\r\n");
                readAll(stream);
            }
            catch (Exception ex)
            {
                pThreadData.m_strErr = ex.Message;
            }
            finally
            {
                client.Close();
                // m_bEnd is set last, after the client is closed, on success and failure alike. It
                // tells the caller that m_strErr and m_RecvFiles are final.
                pThreadData.m_bEnd = true;
            }
        }

        /// <summary>
        /// SMTPサーバーにメールを送信する
        /// </summary>
        /// <returns>int success = 1;  failure = 0;</returns>
        /// <remarks>関数　：SendMail</remarks>
        /// <remarks>概　要：bSMTPEnable で AUTH LOGIN、bSSLEnable で SMTPS、lpszTenpuPath があれば添付</remarks>
        public int SendMail(CMailSetData pMailSetData, string lpszMyAddress, string lpszSendAddress, string lpszSubject, string lpszText, string lpszTenpuPath, int bSMTPEnable, int bSSLEnable)
        {
            // Builds the whole message first, with a boundary made unique per call by a GUID.
            string sBoundary = "----=_MdbConvertAssister_" + Guid.NewGuid().ToString("N");
            string sTextHead = "Content-Type: text/plain; charset=ISO-2022-JP\r\nContent-Transfer-Encoding: 7bit\r\n\r\n";
            StringBuilder sData = new StringBuilder();
            sData.Append("From: " + lpszMyAddress + "\r\nTo: " + lpszSendAddress + "\r\n");
            sData.Append("Subject: =?Shift_JIS?B?" + iso2022jpConvertBase64(lpszSubject) + "?=\r\nMIME-Version: 1.0\r\n");
            // Without an attachment path, the body is the text part alone. Otherwise the
            // attachment is read first, and an unreadable or empty file returns 0 before any
            // connection is made.
            if (string.IsNullOrEmpty(lpszTenpuPath))
            {
                sData.Append(sTextHead + lpszText + "\r\n");
            }
            else
            {
                // 添付ファイルが読めない時は送信しない
                string sTenpu = readAttachedFile(lpszTenpuPath);
                if (sTenpu.Length <= 0)
                {
                    return 0;
                }
                string sName = Path.GetFileName(lpszTenpuPath);
                sData.Append("Content-Type: multipart/mixed; boundary=\"" + sBoundary + "\"\r\n\r\n");
                sData.Append("--" + sBoundary + "\r\n" + sTextHead + lpszText + "\r\n");
                sData.Append("--" + sBoundary + "\r\nContent-Type: application/octet-stream; name=\"" + sName + "\"\r\n");
                sData.Append("Content-Transfer-Encoding: base64\r\nContent-Disposition: attachment; filename=\"" + sName + "\"\r\n\r\n");
                // The base64 text is split into 76-character lines, each ending in CRLF; 200
                // characters become lines of 76, 76 and 48.
                for (int i = 0; i < sTenpu.Length; i += 76)
                {
                    sData.Append(sTenpu, i, Math.Min(76, sTenpu.Length - i)).Append("\r\n");
                }
                sData.Append("--" + sBoundary + "--\r\n");
            }

            // One entry per SMTP step, each expecting exactly one reply: EHLO, optional AUTH LOGIN
            // with base64 user and password, MAIL FROM, RCPT TO, DATA, the message itself, then
            // QUIT.
            List<string> lines = new List<string>();
            lines.Add("EHLO " + Dns.GetHostName() + "\r\n");
            if (bSMTPEnable != 0)
            {
                lines.Add("AUTH LOGIN\r\n");
                lines.Add(byteConvertBase64(pMailSetData.m_UserId) + "\r\n");
                lines.Add(byteConvertBase64(pMailSetData.m_PassWord) + "\r\n");
            }
            lines.Add("MAIL FROM:<" + lpszMyAddress + ">\r\n");
            lines.Add("RCPT TO:<" + lpszSendAddress + ">\r\n");
            lines.Add("DATA\r\n");
            // "." で始まる行は "." を二重にして送る
            lines.Add(sData.Replace("\r\n.", "\r\n..").Append(".\r\n").ToString());
            lines.Add("QUIT\r\n");

            int nRtn = 0;
            TcpClient client = new TcpClient();
            try
            {
                client.Connect(pMailSetData.m_HostName, pMailSetData.m_PortNumber);
                Stream stream = client.GetStream();
                // With bSSLEnable, the TLS handshake runs right after connecting, before the
                // greeting is read, and the certificate is checked against m_HostName. A failed
                // handshake lands in the catch and gives 0.
                if (bSSLEnable != 0)
                {
                    SslStream ssl = new SslStream(stream);
                    ssl.AuthenticateAsClient(pMailSetData.m_HostName);
                    stream = ssl;
                }
                // The greeting is checked first, then each line is sent and its reply checked. The
                // loop stops at the first reply not starting with 2 or 3, so when every step
                // passes, the result is the verdict on the QUIT reply.
                nRtn = Response_Result(RecvData(stream));
                for (int i = 0; i < lines.Count && nRtn != 0; i++)
                {
                    Send_Mail(stream, lines[i]);
                    nRtn = Response_Result(RecvData(stream));
                }
                stream.Close();
            }
            catch (Exception)
            {
                nRtn = 0;
            }
            finally
            {
                client.Close();
            }
            return nRtn;
        }

    }
}
