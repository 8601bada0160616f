/*
 * Loads JournalRun directly in the test process. Belonging to the "app" collection starts App
 * first, which sets the database variable used by DataStorage.
 */
using Xunit;

namespace Welririx.Billing.Tests
{
    [Collection("app")]
    public class JournalRunTests
    {
        [Fact]
        public void LoadGivesTheRowAndAMissingKeyAnError()
        {
            App.Insert("J190", 101, "tester", "2026-03-02 08:00:00", "2026-03-02 10:05:30", "N", 1, 250, 3);
            App.Insert("J190", 102, "tester", "2026-03-02 08:00:00", null, "Y", 5, 5, 3);

            JournalRun oRun = new JournalRun { JournalRunKey = 101 };
            Assert.True(oRun.Load().IsSuccess);
            // 251 transactions over 125.5 minutes average 2.0. No exception rows exist, so
            // ProcessedWithException is false.
            Assert.Equal(new object[] { 1, 250, "N", 2.0, false }, new object[] { oRun.NumberOfATProcessed, oRun.NumberOfDTProcessed, oRun.IsProcessing, oRun.AverageTransactionsPerMinute, oRun.ProcessedWithException });

            oRun.JournalRunKey = 102;
            Assert.True(oRun.Load().IsSuccess);
            // Run 102 has no end time, so its average is 0.
            Assert.Equal(0, oRun.AverageTransactionsPerMinute);

            oRun.JournalRunKey = 199;
            // No row has key 199, so Load fails.
            Assert.False(oRun.Load().IsSuccess);
        }
    }
}
