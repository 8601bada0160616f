/*
 * Configures the batch task that creates a journal run. It keeps a JournalRunTaskCondition in the
 * applet's state under one key and exchanges it with the task framework as XML. InitViewEx first
 * builds fresh default settings and saves them to state. CommitNumber is read from the server's
 * batch configuration through the JournalRun component that SetDefaultValues adds to CompList. A
 * supplied config string then replaces those defaults through the TaskConfig setter before base
 * initialisation runs, and CleanUpStateSettings removes the saved settings.
 */
using System;
using System.Xml.Serialization;
using System.Text;
using System.IO;

using Welririx.Core;
using Welririx.Core.Business;

using Welririx.Core.BatchProcessing;
using Welririx.UI;
using Welririx.UI.Web;

namespace Welririx.Billing
{
    public class CreateJournalRunTaskManagerApplet: ContainedVisualApplet, Welririx.Core.BatchProcessing.ITaskApplet
    {
        #region Constants

        /// <summary>
        /// State key shared by the TaskConfig getter and setter, the initial-values step and
        /// clean-up; all of them must use this same key to see the same settings.
        /// </summary>
        private const string m_SVJOURNALRUNTASKCONDITION = "JournalRunTaskCondition";
        /// <summary>
        /// Configuration section name passed to GetBillingBatchManagerConfigInfo when reading
        /// CommitNumber.
        /// </summary>
        private const string _JOURNALRUNTASKXMLNode = "CreateJournalRunInputs";
        /// <summary>
        /// Component ID under which SetDefaultValues adds the JournalRun component and
        /// SetJournalRunTaskServerDetail looks it up.
        /// </summary>
        private const string _JOURNALRUN = "JournalRun";


        #endregion //Constants
       
        #region fields

        string m_JOURNALRUNTASKCONDITIONAscx = "CreateJournalRunTaskManager.ascx";
        /// <summary>
        /// Working copy of the settings; the TaskConfig getter overwrites it with whatever is in
        /// state, including null when nothing is saved.
        /// </summary>
        private JournalRunTaskCondition _journalRunConfig = null;
        

        #endregion

        #region overriden

        protected override string PageUrl
        {
            get
            {
                   return PagePath + "/" + m_JOURNALRUNTASKCONDITIONAscx;
            }
        }

        /// <summary>
        /// Stops at the first failure: if the default settings cannot be built, the given config is
        /// not applied and base.InitViewEx is not called. A null p_sConfig keeps the defaults, and
        /// an empty one re-saves them unchanged.
        /// </summary>
        public Result InitViewEx(object p_Key, string p_Id, string p_sConfig)
        {
            Result result = Result.Success;
            result = SetJournalRunTaskConditionInitialValues();

            if (result.IsSuccess && p_sConfig != null)
            {
                this.TaskConfig = p_sConfig;
            }
            if (result.IsSuccess)
            {
                result += base.InitViewEx(p_Key, p_Id);
            }
            return result;
        }

        /// <summary>
        /// Does no loading of its own and does not call the base version.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            return result;
        }

        public string TaskConfig
        {
            // Returns an empty string when no settings are saved in state, for example after
            // CleanUpStateSettings; otherwise it returns the XML form of the saved
            // JournalRunTaskCondition.
            get
            {

                XmlSerializer xs = new XmlSerializer(typeof(JournalRunTaskCondition));
                StringBuilder sb = new StringBuilder();
                StringWriter sw = new StringWriter(sb);

                Result result = Result.Success;
                result = this.GetJournalRunStateValue(m_SVJOURNALRUNTASKCONDITION, out _journalRunConfig);
                if (result.IsSuccess && _journalRunConfig != null)
                {
                    xs.Serialize(sw, _journalRunConfig);
                }
                return sb.ToString();
            }
            // Deserializes non-empty XML into the working copy and saves it. An empty string skips
            // deserializing and re-saves the current working copy, which may be null. InitViewEx
            // only calls this with a non-null value.
            set
            {
                XmlSerializer xs = new XmlSerializer(typeof(JournalRunTaskCondition));
                StringReader sr = null;

                if (value.Length > 0)
                {
                    sr = new StringReader(value);
                    this._journalRunConfig = (JournalRunTaskCondition)xs.Deserialize(sr);
                }
                this.SaveStateValue(m_SVJOURNALRUNTASKCONDITION, _journalRunConfig);
            }
        }

        /// <summary>
        /// Gives the file name only, whereas PageUrl prefixes it with PagePath.
        /// </summary>
        public string TaskConfigPageName
        {
            get { return m_JOURNALRUNTASKCONDITIONAscx; }
        }

        /// <summary>
        /// Base clean-up runs first, then the saved settings are removed, so TaskConfig returns an
        /// empty string until settings are saved again.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue(m_SVJOURNALRUNTASKCONDITION);
        }
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            result += base.SetDefaultValues();
            if (result.IsSuccess)
            {
                // The component is registered here so SetJournalRunTaskServerDetail can later find
                // it by ID; a null component adds an error instead.
                IJournalRun objJournalRun = ServerApplication.NewComponent<IJournalRun>(CurrentUser);

                if (objJournalRun != null)
                {
                    CompList.Add(objJournalRun, _JOURNALRUN);
                }
                else
                {
                    result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null component Billrunschedule in SetDefaultValues().");
                }
            }
            return result;
        }
        #endregion //overriden

        #region Public Methods

        public override Result OnValidate()
        {
            Result result = Result.Success;
            return result;
        }

        #endregion //Public Methods

        #region Private Methods

        /// <summary>
        /// Hands back null plus an error result when the key has no saved value; the cast assumes
        /// the stored object is a JournalRunTaskCondition.
        /// </summary>
        private Result GetJournalRunStateValue(string p_sValueType, out JournalRunTaskCondition p_objStateValue)
        {
            Result result = Result.Success;
            JournalRunTaskCondition objStateValue = null;

            //Get the State value(JournalRunTaskCondition) saved
            object objJournalRunTaskCondition = GetStateValue(p_sValueType);
            if (objJournalRunTaskCondition != null)
            {
                objStateValue = (JournalRunTaskCondition)objJournalRunTaskCondition;
            }
            else
            {
                result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "StateValue NOT FOUND in GetJournalRunStateValue.");
            }
            p_objStateValue = objStateValue;
            return result;
        }

        private Result SetJournalRunTaskConditionInitialValues()
        {
            Result result = Result.Success;
            // A new task starts from new settings; a given config replaces them afterwards.
            _journalRunConfig = new JournalRunTaskCondition();

            if (_journalRunConfig != null)
            {
                _journalRunConfig.Status = "active";
                _journalRunConfig.InitiatedBy = NullDefault.StringDefault;
                _journalRunConfig.AccountTransactionsProcessed = NullDefault.IntDefault;
                _journalRunConfig.DepositTransactionsProcessed = NullDefault.IntDefault;
                _journalRunConfig.IsEnablingJournals = false;

                _journalRunConfig.JournalRunKey = 1;

                //We need to do this to Persist the CommitNumber
                result = SetJournalRunTaskServerDetail();
                // Settings are saved to state even when reading CommitNumber failed; that failure
                // still reaches InitViewEx through result.
                this.SaveStateValue(m_SVJOURNALRUNTASKCONDITION, _journalRunConfig);
            }
            else
            {
                result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "JournalRunConfig is NULL in SetJournalRunTaskConditionInitialValues.");
            }
            return result;
        }

        private Result SetJournalRunTaskServerDetail()
        {
            Result result = Result.Success;
            IJournalRun objJournalRun = this.CompList.GetByID(_JOURNALRUN) as IJournalRun;
            if (objJournalRun != null)
            {
                if (result.IsSuccess)
                {
                    System.Collections.Hashtable objConfigInfoHashTable = new System.Collections.Hashtable();

                    result += objJournalRun.GetBillingBatchManagerConfigInfo(_JOURNALRUNTASKXMLNode, ref objConfigInfoHashTable);

                    // An empty table leaves CommitNumber as the JournalRunTaskCondition
                    // constructor set it and adds no error. A table without the CommitNumber key
                    // sets the default value and adds an error.
                    if (objConfigInfoHashTable.Count > 0)
                    {
                        object objCommitNumber = objConfigInfoHashTable["CommitNumber"];
                        if (objCommitNumber != null)
                        {
                            _journalRunConfig.CommitNumber = Converter.CastToInt(objCommitNumber);
                        }
                        else
                        {
                            _journalRunConfig.CommitNumber = NullDefault.IntDefault;
                            result += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "CommitNumber is NULL in SetJournalRunTaskServerDetail.");
                        }
                    }
                }
            }//journalRun null check ends
            else
            {
                result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "JournalRun component is null in SetJournalRunTaskServerDetail.");
            }
            return result;
        }

        /// <summary>
        /// Replaces the message ID with its localized text when the string table is available, and
        /// on success returns a warning carrying that text and the given code; if loading fails,
        /// the loading result is returned instead.
        /// </summary>
        private Result ShowErrorMessage(int p_iErrorCode, string p_sMessageId)
        {
            Result result = Result.Success;
            if (ServerApplication.Strings != null)
            {
                result += ServerApplication.Strings.LoadLocalString(ref p_sMessageId, this, p_sMessageId);
            }

            if (result.IsSuccess)
            {
                result = new Result(p_iErrorCode, ResultSeverity.Warning, p_sMessageId);
            }
            return result;
        }
        #endregion //Private Methods
        
        /// <summary>
        /// Result codes for this applet's errors, kept apart from the like-named struct in
        /// JournalRunLookupApplet.
        /// </summary>
        private struct AppletResultCodes
        {
            public const long NULLComponent = 0;
            public const long NOTFOUNDControl = 1;
            public const long FAILEDLoad = 2;
        }

    }
}
