/*
 * Runs the mail wrapper against local SMTP and POP3 servers. Each test sends through
 * CMailConnectCLI.SendMail or the system sendmail, then fetches with StartMailThread and reads the
 * saved file. Receive polls the thread's end flag, and ReceiveOne repeats it until a file appears.
 * Lower-level tests drive CMailConnectCS's reply readers with a chunked stream and a live POP3
 * error.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using MdbConvertAssister;
using Xunit;

namespace MdbConvertAssister.Tests
{
    // The local servers and mailbox that setup.sh makes. One class, so that its tests never run in parallel.
    public class MailTests
    {
        const string Host = "localhost";
        const string User = "mdbtest";
        const string Pass = "mdbtest-pass";
        const string Address = "mdbtest@localhost";

        readonly CMailConnectCLI m_Mail = new CMailConnectCLI();
        readonly string m_Folder = Path.Combine(Path.GetTempPath(), "mdbmail-" + Guid.NewGuid().ToString("N"));

        public MailTests()
        {
            Directory.CreateDirectory(m_Folder);
            Receive();  // empty the shared mailbox
        }

        MailThreadData Receive()
        {
            MailThreadData data = new MailThreadData { m_HostName = Host, m_PortNumber = 110, m_UserId = User, m_PassWord = Pass, m_SaveFolder = m_Folder };
            uint dwMyID = 0;
            // 1 means the thread started; dwMyID is passed by ref to take its id.
            Assert.Equal(1, m_Mail.StartMailThread(data, ref dwMyID));
            Stopwatch watch = Stopwatch.StartNew();
            // Polls every 50 ms for at most 30 s; past that, the m_bEnd assertion fails the test.
            while (!data.m_bEnd && watch.Elapsed.TotalSeconds < 30)
            {
                Thread.Sleep(50);
            }
            Assert.True(data.m_bEnd);
            Assert.Equal("", data.m_strErr);
            return data;
        }

        // Postfix delivers a moment after it accepts: receive until a mail has come.
        string ReceiveOne(int codePage = 50220)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < 30)
            {
                MailThreadData data = Receive();
                if (data.m_RecvFiles.Count > 0)
                {
                    // Each test expects one mail per fetch, so more than one file means a leftover
                    // or duplicate.
                    Assert.Single(data.m_RecvFiles);
                    return File.ReadAllText(data.m_RecvFiles[0], Encoding.GetEncoding(codePage));
                }
                Thread.Sleep(200);
            }
            throw new TimeoutException("no mail came");
        }

        int Send(string subject, string attachment, int port = 25, string password = Pass, int bSSLEnable = 0)
        {
            CMailSetData set = new CMailSetData { m_HostName = Host, m_PortNumber = port, m_UserId = User, m_PassWord = password };
            // The body's second line begins with a dot, which SMTP transfer escapes and unescapes,
            // so the round trip tests that handling. The 1 before bSSLEnable is bSMTPEnable.
            return m_Mail.SendMail(set, Address, Address, subject, "本文です。\r\n.dot line", attachment, 1, bSSLEnable);
        }

        [Fact]
        public void ConnectChecksThePop3Login()
        {
            string strErr = "";
            Assert.Equal(1, m_Mail.Connect(Host, 110, User, Pass, ref strErr));
            Assert.Equal("", strErr);

            // strErr still holds "" from the first call, so NotEqual proves the failed login wrote
            // a message.
            Assert.Equal(0, m_Mail.Connect(Host, 110, User, "wrong", ref strErr));
            Assert.NotEqual("", strErr);
        }

        [Fact]
        public void AMailSentWithAnAttachmentComesBackOnceThroughTheThread()
        {
            // Each byte is i*7 cut to a byte: i = 40 gives 280, stored as 24. The values wrap past
            // 255, so the attachment must survive as binary.
            byte[] bytes = Enumerable.Range(0, 300).Select(i => (byte)(i * 7)).ToArray();
            string attachment = Path.Combine(m_Folder, "data.bin");
            File.WriteAllBytes(attachment, bytes);

            Assert.Equal(1, Send("件名テスト", attachment));
            string mail = ReceiveOne();

            // Captures the Base64 inside the Shift_JIS encoded-word subject, which is decoded and
            // compared with the sent subject.
            string subject = Regex.Match(mail, @"Subject: =\?Shift_JIS\?B\?(.*)\?=").Groups[1].Value;
            Assert.Equal("件名テスト", Encoding.GetEncoding("shift_jis").GetString(Convert.FromBase64String(subject)));
            Assert.Contains("本文です。\r\n.dot line\r\n", mail);
            // Takes the Base64 lines after the attachment's header, up to the next MIME boundary
            // with its two dashes.
            string encoded = Regex.Match(mail, "filename=\"data.bin\"\r\n\r\n([A-Za-z0-9+/=\r\n]*)--").Groups[1].Value;
            Assert.Equal(bytes, Convert.FromBase64String(encoded));
            // A second fetch finds nothing, so the mail is saved once and not fetched again.
            Assert.Empty(Receive().m_RecvFiles);
        }

        [Fact]
        public void AMailWithEightBitBytesIsSavedAsItCame()
        {
            // -i stops a line holding only a dot from ending the input. The message bypasses
            // SendMail, so its 8-bit body is not re-encoded.
            ProcessStartInfo info = new ProcessStartInfo("/usr/sbin/sendmail", "-i " + Address) { UseShellExecute = false, RedirectStandardInput = true };
            using (Process sendmail = Process.Start(info))
            {
                byte[] mail = Encoding.UTF8.GetBytes("Subject: 8bit\nContent-Type: text/plain; charset=UTF-8\nContent-Transfer-Encoding: 8bit\n\n本文 é\n");
                sendmail.StandardInput.BaseStream.Write(mail, 0, mail.Length);
                sendmail.StandardInput.Close();
                sendmail.WaitForExit();
            }
            // The bare \n line ends must come back as \r\n, and the UTF-8 bytes, read with code
            // page 65001, must be saved unchanged.
            Assert.Contains("\r\n\r\n本文 é\r\n", ReceiveOne(65001));
        }

        [Fact]
        public void RepliesThatComeInPiecesOrAsErrorsAreReadToTheirEnd()
        {
            CMailConnectCS cs = new CMailConnectCS();
            // PieceStream hands out at most 10 bytes a read, so this 24-byte reply comes in reads
            // of 10, 10 and 4. RecvData must join them into the whole reply.
            Assert.Equal("250-localhost\r\n250 OK\r\n", cs.RecvData(new PieceStream("250-localhost\r\n250 OK\r\n")));
            // The connection drops after the first line: the error reaches the caller, not half a reply
            Assert.Throws<IOException>(() => cs.RecvData(new PieceStream("250-localhost\r\n", true)));

            // RETR of a message that isn't there: a one-line -ERR reply to a multi-line command
            using (TcpClient client = new TcpClient(Host, 110))
            {
                // A 10 s timeout makes a read that waits past the -ERR line fail instead of
                // hanging.
                client.ReceiveTimeout = 10000;
                NetworkStream stream = client.GetStream();
                cs.readAll(stream);
                cs.write(stream, "USER " + User + "\r\n");
                cs.readAll(stream);
                cs.write(stream, "PASS " + Pass + "\r\n");
                cs.readAll(stream);
                cs.write(stream, "RETR 999\r\n");
                Assert.Throws<ApplicationException>(() => cs.topRead(stream, true, 1024, Encoding.ASCII));
            }
        }

        // A reply that comes in several packets: at most 10 bytes a read
        class PieceStream : MemoryStream
        {
            readonly bool m_bDrop;
            public PieceStream(string reply, bool bDrop = false) : base(Encoding.ASCII.GetBytes(reply)) { m_bDrop = bDrop; }
            public override int Read(byte[] buffer, int offset, int count)
            {
                int read = base.Read(buffer, offset, Math.Min(count, 10));
                // With bDrop set, the end of the data throws like a broken connection instead of
                // returning 0.
                if (read == 0 && m_bDrop) throw new IOException("connection dropped");
                return read;
            }
        }

        [Fact]
        public void SendMailOverSmtps()
        {
            // Port 465 with bSSLEnable 1 sends over SMTPS, with no attachment.
            Assert.Equal(1, Send("SMTPS", null, 465, Pass, 1));
            Assert.Contains("本文です。", ReceiveOne());
        }

        [Fact]
        public void SendMailFailsWithoutSendingOnARefusedPasswordOrAMissingAttachment()
        {
            Assert.Equal(0, Send("refused", null, 25, "wrong"));
            // A missing attachment file must fail too, before anything is sent.
            Assert.Equal(0, Send("missing", Path.Combine(m_Folder, "none.bin")));

            // a mail sent after them is the only one that comes
            Assert.Equal(1, Send("marker", null));
            // Had the refused or missing mail gone out, Assert.Single or this match on the
            // marker's encoded subject would fail.
            Assert.Contains("=?Shift_JIS?B?bWFya2Vy?=", ReceiveOne());
        }
    }
}
