/*
 * Checks three things. Opening a database link creates its file, and TableReset then empties both
 * table lists. Opening under a folder that does not exist throws. CBeWebCLI reports no connection
 * and leaves the date unchanged.
 */
using System;
using System.IO;
using MdbConvertAssister;
using Xunit;

namespace MdbConvertAssister.Tests
{
    public class DatabaseLinkTests
    {
        [Fact]
        public void OpenThenTableResetClearsTheTableInformation()
        {
            // A fresh GUID file name keeps runs from sharing one database file.
            string db_path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
            CAssCLinkCSRap rap = new CAssCLinkCSRap();
            rap.Open(db_path);
            accessBrein2 brein = rap.m_pLink.m_pBrein;
            // One entry in each list gives TableReset something to clear.
            brein.m_Csv2MdbTenso.Add(new accessBrein2._CSDb2FiledAndSendData());
            brein.m_Assist_Each_Records.Add(new accessBrein2.CSAssistOneLineWriteOfField());

            rap.TableReset();

            Assert.True(File.Exists(db_path));
            Assert.Empty(brein.m_Csv2MdbTenso);
            Assert.Empty(brein.m_Assist_Each_Records);
        }

        [Fact]
        public void OpenOnAPathThatCannotBeOpenedThrows()
        {
            // The GUID directory is never created, so the file's folder does not exist.
            string db_path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "none.db");
            Assert.ThrowsAny<Exception>(() => new CAssCLinkCSRap().Open(db_path));
        }
    }

    public class BeWebTests
    {
        [Fact]
        public void TheStandInRefusesConnectionAndDate()
        {
            CBeWebCLI web = new CBeWebCLI();
            int nYear = 2026, nMonth = 12, nDay = 10;

            Assert.Equal(0, web.CheckConnect());
            Assert.Equal(0, web.GetLimitedDate(ref nYear, ref nMonth, ref nDay));
            Assert.Equal(new[] { 2026, 12, 10 }, new[] { nYear, nMonth, nDay });
            web.Logoff();
        }
    }
}
