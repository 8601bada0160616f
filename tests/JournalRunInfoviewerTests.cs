/*
 * Drives the journal run infoviewer through the same session. Opening with a key yields an
 * OpenWindow command, and following it loads the window's page. Every test inserts rows into the
 * one shared database, so each test uses its own run keys.
 */
using Xunit;
using Welririx.Core.Data;

namespace Welririx.Billing.Tests
{
    [Collection("app")]
    public class JournalRunInfoviewerTests
    {
        private const string m_Open = "/applet.axd?applet=Welririx.Billing.JournalRunInfoviewerApplet";
        private readonly Browser m_Browser = new Browser();

        [Fact]
        public void FinishedRunShowsItsStatus()
        {
            // Run 201 ran for 2 hr 5 min 30 sec and processed 1 account and 250 deposit
            // transactions. 251 over 125.5 minutes is the 2 per minute asserted below.
            App.Insert("J190", 201, "tester", "2026-03-02 08:00:00", "2026-03-02 10:05:30", "N", 1, 250, 3);

            m_Browser.Open(m_Open + "&key=201");
            string sHtml = m_Browser.OpenWindow();

            Assert.Contains("Started on ", sHtml);
            Assert.Contains("<b>Total Run Time: </b>2 hr 5 min 30 sec", sHtml);
            Assert.Contains("Completed on ", sHtml);
            Assert.Contains("<b>Transactions Per Minute: </b>2<", sHtml);
            Assert.Contains("1 account transaction processed", sHtml);
            Assert.Contains("250 deposit transactions processed", sHtml);
            // No exception rows exist for 201, so the exception section is absent.
            Assert.DoesNotContain("gaStatusExceptionSection", sHtml);
        }

        [Fact]
        public void StatusFollowsTheRunAcrossNextAndPrevious()
        {
            App.Insert("J190", 202, "tester", "2026-03-03 08:00:00", "2026-03-03 08:01:00", "N", 0, 2, 3);
            // Run 203 has no end time and is still processing.
            App.Insert("J190", 203, "tester", "2026-03-04 08:00:00", null, "Y", 0, 0, 3);
            // The fourth value ties this exception to run 202.
            App.Insert("USEREXCEPTION", 202, 1, 202, "2026-03-03 08:00:30", "late");

            // keys gives the list that InfoNext and InfoPrevious step through.
            m_Browser.Open(m_Open + "&key=202&keys=202,203");
            string sHtml = m_Browser.OpenWindow();
            Assert.Contains("0 account transactions processed", sHtml);
            Assert.Contains("2 deposit transactions processed", sHtml);
            Assert.Contains("This journal run recorded exceptions", sHtml);

            // The running run has no run time, and it shows neither the detail section nor the
            // exception section.
            sHtml = m_Browser.Post("InfoNext", "Next");
            Assert.Contains("Started on 03/04/2026", sHtml);
            Assert.DoesNotContain("Total Run Time", sHtml);
            Assert.DoesNotContain("gaStatusDetailSection", sHtml);
            Assert.DoesNotContain("gaStatusExceptionSection", sHtml);

            Assert.Contains("Started on 03/03/2026", m_Browser.Post("InfoPrevious", "Previous"));
            // Reopening without a key reports the error even though the session's applet had a key
            // before.
            Assert.Contains("Error: JournalRunKey is null in InitView", m_Browser.Open(m_Open));
        }

        [Fact]
        public void ExceptionGridSortsByItsColumnsOnly()
        {
            App.Insert("J190", 204, "tester", "2026-03-05 08:00:00", null, "Y", 0, 0, 3);
            App.Insert("USEREXCEPTION", 204, 1, 204, "2026-03-05 08:00:01", "b");
            App.Insert("USEREXCEPTION", 205, 1, 204, "2026-03-05 08:00:02", "a");
            App.Insert("USEREXCEPTION", 206, 1, 204, "2026-03-05 08:00:03", "c");
            m_Browser.Open(m_Open + "&key=204");
            m_Browser.OpenWindow();

            // The source and args name the tab pane and tab page. The rows come in time order: b,
            // a, c.
            Assert.Contains("<td>b</td></tr><tr><td>2026-03-05 08:00:02</td><td>a</td>", m_Browser.Post("OnClickExceptionTab", "tpJournalRun", "tbpExceptions"));
            Assert.Contains("<td>a</td></tr><tr><td>2026-03-05 08:00:01</td><td>b</td></tr><tr><td>2026-03-05 08:00:03</td><td>c</td>", m_Browser.Post("SortGrid", "_ctl2_grdSystemExceptions", "EXCEPTIONTEXT,Asc"));
            Assert.Contains("<td>c</td></tr><tr><td>2026-03-05 08:00:01</td><td>b</td></tr><tr><td>2026-03-05 08:00:02</td><td>a</td>", m_Browser.Post("SortGrid", "_ctl2_grdSystemExceptions", "EXCEPTIONTEXT,Desc"));
            // A column name that is not one of the grid's columns leaves the previous descending
            // order in place.
            Assert.Contains("<td>c</td></tr><tr><td>2026-03-05 08:00:01</td><td>b</td></tr><tr><td>2026-03-05 08:00:02</td><td>a</td>", m_Browser.Post("SortGrid", "_ctl2_grdSystemExceptions", "EXCEPTIONTEXT) --,Asc"));
        }

        [Fact]
        public void BatchLogRefreshAndLiveCountersShowTheStoredRun()
        {
            App.Insert("J190", 205, "tester", "2026-03-06 08:00:00", null, "Y", 4, 5, 3);
            // The rows are inserted out of time order; the log lists them by time.
            App.Insert("ITEMLOG", 205, 205, "2026-03-06 08:00:09", "second");
            App.Insert("ITEMLOG", 206, 205, "2026-03-06 08:00:01", "first");
            m_Browser.Open(m_Open + "&key=205");
            m_Browser.OpenWindow();

            Assert.Contains("<td>first</td></tr><tr><td>2026-03-06 08:00:09</td><td>second</td>", m_Browser.Post("OnClickBatchLogTab", "tpJournalRun", "tbpBatchLog"));

            // The stored row is changed behind the page; only the Refresh rule shows the new
            // count.
            DataStorage.Query("UPDATE J190 SET ATPROCESSED = 7, ISPROCESSING = 'N', ENDDATETIME = '2026-03-06 08:10:00' WHERE J190KEY = 205");
            m_Browser.Post("OnClickStatusTab", "tpJournalRun", "tbpStatus");
            Assert.Contains("7 account transactions processed", m_Browser.Post("OnClickRefreshJournalRun", "Refresh"));

            DataStorage.Query("UPDATE J190 SET DTPROCESSED = 8 WHERE J190KEY = 205");
            // The periodic update answers with SetControlValue commands carrying the stored
            // counters.
            Assert.Contains("[{\"c\":\"SetControlValue\",\"a\":[\"_ctl2_ebATProc\",\"7\"]},{\"c\":\"SetControlValue\",\"a\":[\"_ctl2_ebDTProc\",\"8\"]},{\"c\":\"SetControlValue\",\"a\":[\"_ctl2_ebIsProc\",\"N\"]}]", m_Browser.Post("OnUpdateJournalRun", "asJournalRun"));
        }
    }
}
