/*
 * Checks the TaskConfig that the task manager applet renders on open, both for a new task and for
 * a task given a config in the query. The settings file shared through App is rewritten and then
 * restored.
 */
using System.IO;
using System.Net;
using Xunit;

namespace Welririx.Billing.Tests
{
    [Collection("app")]
    public class CreateJournalRunTaskManagerTests
    {
        private const string m_Open = "/applet.axd?applet=Welririx.Billing.CreateJournalRunTaskManagerApplet&key=1&id=T1";
        private readonly Browser m_Browser = new Browser();
        private readonly App m_App;

        public CreateJournalRunTaskManagerTests(App p_App)
        {
            m_App = p_App;
        }

        private string Open(string p_sQuery = "")
        {
            // TaskConfig is HTML-encoded inside its pre element, so it is decoded here to let the
            // XML be matched.
            return WebUtility.HtmlDecode(m_Browser.Open(m_Open + p_sQuery));
        }

        [Fact]
        public void NewTaskGetsTheDefaults()
        {
            string sHtml = Open();
            // Line endings are normalized first. The key of 1 comes from the query and the
            // CommitNumber of 100 from the copied settings.
            Assert.Contains("<Status>active</Status>\n  <JournalRunKey>1</JournalRunKey>\n  <InitiatedBy />\n  <AccountTransactionsProcessed>0</AccountTransactionsProcessed>\n  <DepositTransactionsProcessed>0</DepositTransactionsProcessed>\n  <IsEnablingJournals>false</IsEnablingJournals>\n  <CommitNumber>100</CommitNumber>", sHtml.Replace("\r", ""));
        }

        [Fact]
        public void GivenConfigStaysAndCommitNumberComesFromTheSettings()
        {
            string sSettings = File.ReadAllText(m_App.Settings);
            // The finally block puts the settings back so that other tests see the original
            // CommitNumber.
            try
            {
                string sHtml = Open("&config=" + WebUtility.UrlEncode("<JournalRunTaskCondition><Status>held</Status><CommitNumber>250</CommitNumber></JournalRunTaskCondition>"));
                Assert.Contains("<Status>held</Status>", sHtml);
                Assert.Contains("<CommitNumber>250</CommitNumber>", sHtml);

                File.WriteAllText(m_App.Settings, sSettings.Replace("100", "120"));
                // The same session reuses its applet and a GET reopens it, so the given config is
                // dropped and the rewritten settings are read again.
                sHtml = Open();
                Assert.Contains("<Status>active</Status>", sHtml);
                Assert.Contains("<CommitNumber>120</CommitNumber>", sHtml);

                // With the CommitNumber element missing, the open reports the error and the value
                // falls to 0.
                File.WriteAllText(m_App.Settings, sSettings.Replace("<CommitNumber>100</CommitNumber>", "<CommitSize>5</CommitSize>"));
                sHtml = Open();
                Assert.Contains("Error: CommitNumber is NULL in SetJournalRunTaskServerDetail.", sHtml);
                Assert.Contains("<CommitNumber>0</CommitNumber>", sHtml);
            }
            finally
            {
                File.WriteAllText(m_App.Settings, sSettings);
            }
        }
    }
}
