/*
 * Exercises the MdbConvertAssister library end to end, in a fixed order: it opens a database file
 * in a temp folder and resets its table information, then queries BeWeb, then sends a mail with an
 * attachment. Finally it polls a background receive thread until that mail is saved to the same
 * folder or an error is reported. Each receive attempt shares one MailThreadData object between
 * this method and the worker thread.
 */
using System;
using System.IO;
using System.Threading;
using MdbConvertAssister;

// A caller's part for each job: mono Example.exe HOST USER PASSWORD
class Program
{
    static void Main(string[] args)
    {
        // Indexes args directly, so fewer than three arguments throw before anything runs.
        string host = args[0], user = args[1], pass = args[2], address = user + "@" + host;
        string folder = Path.Combine(Path.GetTempPath(), "mdb-example");
        Directory.CreateDirectory(folder);

        CAssCLinkCSRap link = new CAssCLinkCSRap();
        link.Open(Path.Combine(folder, "example.db"));
        link.TableReset();
        Console.WriteLine("database: opened " + Path.Combine(folder, "example.db") + " and reset its table information");

        CBeWebCLI web = new CBeWebCLI();
        int year = 0, month = 0, day = 0;
        Console.WriteLine("BeWeb CheckConnect: " + web.CheckConnect());
        // C# evaluates the concatenation left to right, so GetLimitedDate fills year, month and
        // day before they are appended.
        Console.WriteLine("BeWeb GetLimitedDate: " + web.GetLimitedDate(ref year, ref month, ref day) + " (" + year + "/" + month + "/" + day + ")");
        web.Logoff();

        CMailConnectCLI mail = new CMailConnectCLI();
        string err = "";
        Console.WriteLine("POP3 Connect: " + mail.Connect(host, 110, user, pass, ref err) + " " + err);

        string attachment = Path.Combine(folder, "attachment.txt");
        File.WriteAllText(attachment, "attached at " + DateTime.Now);
        CMailSetData set = new CMailSetData { m_HostName = host, m_PortNumber = 25, m_UserId = user, m_PassWord = pass };
        Console.WriteLine("SendMail: " + mail.SendMail(set, address, address, "テスト送信", "本文です。", attachment, 1, 0));

        // the server delivers a moment later: receive until the mail has come
        for (int i = 0; i < 20; i++)
        {
            // A new object per attempt keeps earlier results from carrying over.
            MailThreadData data = new MailThreadData { m_HostName = host, m_PortNumber = 110, m_UserId = user, m_PassWord = pass, m_SaveFolder = folder };
            uint id = 0;
            mail.StartMailThread(data, ref id);
            // Waits with no timeout for the thread to set m_bEnd.
            while (!data.m_bEnd)
            {
                Thread.Sleep(50);
            }
            // Stops on an error string as well as on received files.
            if (data.m_RecvFiles.Count > 0 || data.m_strErr != "")
            {
                Console.WriteLine("StartMailThread: thread " + id + " received " + string.Join(", ", data.m_RecvFiles) + " " + data.m_strErr);
                return;
            }
            Thread.Sleep(500);
        }
        Console.WriteLine("StartMailThread: no mail came");
    }
}
