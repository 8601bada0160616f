using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Xml;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Billing.BillingCommon;

namespace Welririx.Billing
{
    /// <summary>
    /// A journal run: its J190 row, its batch manager log and the billing batch manager settings.
    /// </summary>
    public interface IJournalRun
    {
        int JournalRunKey { get; set; }
        DateTime StartOfRunDateTime { get; }
        DateTime EndOfRunDateTime { get; }
        string IsProcessing { get; }
        int NumberOfATProcessed { get; }
        int NumberOfDTProcessed { get; }
        double AverageTransactionsPerMinute { get; }
        bool ProcessedWithException { get; }
        Result Load();
        DataTable LoadBatchManagerLog();
        Result GetBillingBatchManagerConfigInfo(string p_sNode, ref Hashtable p_objConfigInfo);
    }

    public class JournalRun : IJournalRun
    {
        #region Properties

        public int JournalRunKey { get; set; }
        public DateTime StartOfRunDateTime { get; private set; }
        public DateTime EndOfRunDateTime { get; private set; }
        public string IsProcessing { get; private set; }
        public int NumberOfATProcessed { get; private set; }
        public int NumberOfDTProcessed { get; private set; }
        public bool ProcessedWithException { get; private set; }

        /// <summary>
        /// Account and deposit transactions per minute from start to end; 0 while the run has no end
        /// or no span.
        /// </summary>
        public double AverageTransactionsPerMinute
        {
            get
            {
                double dMinutes = (EndOfRunDateTime - StartOfRunDateTime).TotalMinutes;
                return EndOfRunDateTime == DateTime.MinValue || dMinutes <= 0 ? 0 : (NumberOfATProcessed + NumberOfDTProcessed) / dMinutes;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Loads the J190 row of JournalRunKey; an error when there is none.
        /// </summary>
        public Result Load()
        {
            DataTable oRun = DataStorage.Query("SELECT STARTDATETIME, ENDDATETIME, ISPROCESSING, ATPROCESSED, DTPROCESSED FROM J190 WHERE J190KEY = @p0", JournalRunKey);
            if (oRun.Rows.Count == 0)
            {
                return new Result(this, 0, ResultSeverity.Error, "Journal run " + JournalRunKey + " not found in Load.");
            }
            DataRow oRow = oRun.Rows[0];
            StartOfRunDateTime = ToDateTime(oRow["STARTDATETIME"]);
            EndOfRunDateTime = ToDateTime(oRow["ENDDATETIME"]);
            IsProcessing = Converter.CastToString(oRow["ISPROCESSING"]);
            NumberOfATProcessed = Converter.CastToInt(oRow["ATPROCESSED"]);
            NumberOfDTProcessed = Converter.CastToInt(oRow["DTPROCESSED"]);
            ProcessedWithException = ProcessLog.GetSystemExceptions(JournalRunKey, UserExceptionProcessType.Journal).Fetch().Rows.Count > 0;
            return Result.Success;
        }

        /// <summary>
        /// The run's batch manager log rows, oldest first.
        /// </summary>
        public DataTable LoadBatchManagerLog()
        {
            return DataStorage.Query("SELECT LOGDATETIME, MESSAGE FROM ITEMLOG WHERE J190KEY = @p0 ORDER BY LOGDATETIME, ITEMLOGKEY", JournalRunKey);
        }

        /// <summary>
        /// Puts the child elements of the node of the billing batch manager settings file into the
        /// table, name to text; an unknown node leaves the table empty.
        /// </summary>
        public Result GetBillingBatchManagerConfigInfo(string p_sNode, ref Hashtable p_objConfigInfo)
        {
            XmlDocument oSettings = new XmlDocument();
            oSettings.Load(DataStorage.SettingPath("BillingBatchManagerSettings"));
            foreach (XmlElement oEntry in oSettings.SelectNodes("//" + p_sNode + "/*"))
            {
                p_objConfigInfo[oEntry.Name] = oEntry.InnerText;
            }
            return Result.Success;
        }

        #endregion

        private static DateTime ToDateTime(object p_objValue)
        {
            return p_objValue is string ? DateTime.Parse((string)p_objValue, CultureInfo.InvariantCulture) : DateTime.MinValue;
        }
    }
}
