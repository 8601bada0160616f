/*
 * Drives the journal run lookup search applet. It checks filtering by initiator and by date range,
 * an unfiltered search, a fresh open with no rows, and a refused From after To range.
 */
using Xunit;

namespace Welririx.Billing.Tests
{
    [Collection("app")]
    public class JournalRunLookupTests
    {
        private const string m_Open = "/applet.axd?applet=Welririx.Billing.JournalRunLookupApplet";
        private readonly Browser m_Browser = new Browser();

        [Fact]
        public void SearchListsTheMatchingRuns()
        {
            App.Insert("J190", 301, "lookup-ann", "2026-04-01 08:00:00", null, "Y", 0, 0, 5);
            App.Insert("J190", 302, "lookup-ann", "2026-04-03 08:00:00", null, "Y", 0, 0, 7);
            App.Insert("J190", 303, "lookup-bob", "2026-04-10 08:00:00", null, "Y", 0, 0, 9);

            string sHtml = m_Browser.Open(m_Open);
            // The select button is absent from this applet's page, but the search button is
            // present.
            Assert.DoesNotContain("SearchSelectButton", sHtml);
            Assert.Contains("SearchSearchButton", sHtml);

            sHtml = m_Browser.Post("Search", "SearchSearchButton", "", m_Browser.Field("ebInitiatedBy"), "lookup-ann");
            Assert.Contains("<td>301</td>", sHtml);
            Assert.Contains("<td>302</td>", sHtml);
            Assert.DoesNotContain("<td>303</td>", sHtml);

            // Only the range is posted this time, so the initiator filter from the previous search
            // is not applied.
            sHtml = m_Browser.Post("Search", "SearchSearchButton", "", m_Browser.Field("srInitiatedDate$From"), "2026-04-02", m_Browser.Field("srInitiatedDate$To"), "2026-04-11");
            Assert.DoesNotContain("<td>301</td>", sHtml);
            Assert.Contains("<td>303</td>", sHtml);

            // With no fields posted, every run is listed.
            sHtml = m_Browser.Post("Search", "SearchSearchButton");
            Assert.Contains("<td>301</td>", sHtml);
            Assert.Contains("<td>303</td>", sHtml);

            Assert.DoesNotContain("<td>", m_Browser.Open(m_Open));
        }

        [Fact]
        public void RangeFromAfterToIsRefused()
        {
            m_Browser.Open(m_Open);
            // From 9 is after To 3, so a validation message goes to the range and the search does
            // not run.
            string sHtml = m_Browser.Post("Search", "SearchSearchButton", "", m_Browser.Field("srBills$From"), "9", m_Browser.Field("srBills$To"), "3");
            Assert.Contains("\"SetValidationMsg\",\"a\":[\"ctl01_srBills\"", sHtml);
            Assert.DoesNotContain("<td>", sHtml);
        }
    }
}
