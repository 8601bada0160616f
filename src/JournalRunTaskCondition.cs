namespace Welririx.Billing
{
    /// <summary>
    /// Settings of a create journal run task, kept as XML in the task's config.
    /// </summary>
    public class JournalRunTaskCondition
    {
        public string Status { get; set; }
        public int JournalRunKey { get; set; }
        public string InitiatedBy { get; set; }
        public int AccountTransactionsProcessed { get; set; }
        public int DepositTransactionsProcessed { get; set; }
        public bool IsEnablingJournals { get; set; }
        public int CommitNumber { get; set; }
    }
}
