/*
 * Backs a pop-up info viewer for one journal run, with Status, Exception and Batch Log tabs.
 * SetDefaultValues creates the run component and registers it in the component list under the ID
 * "JournalRun", and every later method fetches it from there by that ID, adding an error result
 * when it is missing. InitView sets the run key, loads the run and opens the viewer window. Each
 * tab click goes through a Render method, which records the tab's control page in the CurrentTab
 * state value, fills the tab and then populates its sections or grid. Next, Previous and refresh
 * redraw whichever tab that state value names, while OnUpdateJournalRun reloads the run and pushes
 * its counts into status edit boxes through page commands.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.ServerApplication;
using Welririx.Core.ServerApplication.MessageBroker;
using Welririx.Billing.BillingCommon;
using Welririx.Core.BatchProcessing;
using Welririx.Core.Data.Paging;

namespace Welririx.Billing
{
    /// <summary>
    /// JournalRunInfoviewerApplet is a VisualApplet which is used to maintain J190, AT190, DT190, ITEMLOG, DTL190
    /// </summary>
    public class JournalRunInfoviewerApplet : InfoViewerApplet
    {
        #region Constants

        /// <summary>
        /// Component list ID under which SetDefaultValues registers the run; every lookup in this
        /// class must use this same ID or it will not find the component.
        /// </summary>
        private const string m_JOURNALRUN = "JournalRun";

        /// <summary>
        /// Order-by templates filled with a grid column ID in OnBeforeSystemExceptionGridPage; the
        /// leading space lets the result follow other query text, e.g. column ID Created gives "
        /// ORDER BY Created ASC".
        /// </summary>
        private const string _SortAsc = " ORDER BY {0} ASC";
        private const string _SortDesc = " ORDER BY {0} DESC ";

        enum JournalRunSchedule { Schedule = 1, Timeout = 2 };

        #region Moniker Constants

        /// <summary>
        /// Moniker passed to NewComponent in SetDefaultValues to create the run component for the
        /// current user.
        /// </summary>
        private const string m_JOURNALRUN_Moniker = "Welririx.Billing.JournalRun"; 
        private const string m_TASKLOG_Moniker = "Welririx.Core.BatchProcessing.TaskLog";
        private const string m_USEREXCEPTIONS_Moniker = "Welririx.Core.BatchProcessing.UserExceptionCollection"; 
        #endregion
        #region Infoviewer Constants

        /// <summary>
        /// Viewer page combined with PagePath in PageUrl and opened by InitView.
        /// </summary>
        private const string m_JOURNALRUNINFOVIEWER_Page = "JournalRunInfoviewer.aspx";
        /// <summary>
        /// Tab user controls loaded by FillTab; each value is also what the Render methods save as
        /// the CurrentTab state value and what DisplaySelectedJournalRunInformation switches on, so
        /// one constant serves both roles.
        /// </summary>
        private const string m_JOURNALRUNSTATUS_Page = "JournalRunInfoviewerStatusTab.ascx"; 
        private const string m_JOURNALRUNEXCEPTION_Page = "JournalrunInfoviewerExceptionTab.ascx";
        private const string m_JOURNALRUNBATCHLOG_Page = "JournalRunInfoviewerBatchLogTab.ascx";
        #endregion

        #region StaticTextLabels
        private const string m_JOURNALPROCESSLabel = "tpJournalProcess";
        #endregion

        #region GroupArea Constants

        /// <summary>
        /// The three status IDs name group areas found with FindControl, cleared and rebuilt by the
        /// Display section methods; the exception section is hidden when the run finished without
        /// an exception.
        /// </summary>
        private const string m_STATUSSTATUSSECTIONGroupArea = "gaStatusStatusSection";
        private const string m_STATUSDETAILSECTIONGroupArea = "gaStatusDetailSection";
        private const string m_STATUSEXCEPTIONSECTIONGroupArea = "gaStatusExceptionSection";
        private const string m_EXCEPTIONSECTIONGroupArea = "gaExceptionSection"; 
        #endregion
        #region Grid Constants
        /// <summary>
        /// Grid IDs: the system exception grid is bound to a pager, the batch log grid to the run's
        /// batch manager log.
        /// </summary>
        private const string m_SYSTEMEXCEPTIONGRID = "grdSystemExceptions";
        private const string m_BATCHLOGSGRID = "grdBatchLog";
        #endregion
        #region Tab Constants

        /// <summary>
        /// Pane and tab IDs used by the Render methods when they are called without keys, as during
        /// a redraw from state.
        /// </summary>
        private const string m_STATUSTabPage = "tbpStatus";
        private const string m_EXCEPTIONSTabPage = "tbpExceptions";
        private const string m_BATCHLOGTabPage = "tbpBatchLog";
        private const string m_JOURNALRUNTabPane = "tpJournalRun"; 

        #endregion
        #region Detail Section Constants
        private const string m_STATUS = "Status";
        private const string m_EXCEPTION = "Exception";
        private const string m_BATCHLOG = "Batch Log";
        #endregion

        #region State Values
        /// <summary>
        /// Keys for values kept in applet state between requests; CurrentTab and DecoratorId are
        /// set in SetDefaultValues and cleared in CleanUpStateSettings.
        /// </summary>
        private const string m_SVCurrentTab = "CurrentTab";
        private const string m_SVJournalRunScheduledTaskInfo = "JournalRunScheduledTaskInfo";
        private const string m_SVDecoratorId = "DecoratorId";
        #endregion State Values
        private const string m_strSTATUS = "Status";
        private const string m_strEXCEPTION = "Exception";
        #region Size Constants
        /// <summary>
        /// Window height and width passed to OpenWindow by InitView.
        /// </summary>
        private const int m_iHEIGHT = 500;
        private const int m_iWIDTH = 800;
        #endregion
        #region JournalRunInfoviewerApplet Messages
        /// <summary>
        /// Codes attached to error results raised by this applet, so callers can tell a missing
        /// component, a missing control, a null key and a generic display failure apart.
        /// </summary>
        public struct AppletResultCodes
        {
            public const long NULLComponent = 1;
            public static long NOTFOUNDControl = 0;
            public static long NULLObject = 2;            
            public const long EXCEPTIONJournalRun = 3;
            public const long FAILEDGeneric = 4;
            public const long EXCEPTIONSystem = 5;
        }
        #endregion

        #endregion
        #region Constructors

        #endregion

        #region Properties

        /// <summary>
        /// The complete URL of the JournalRunInfoviewer
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                // Builds the viewer URL from the base path, e.g. a PagePath of Pages yields
                // Pages/JournalRunInfoviewer.aspx.
                return PagePath + "/" + m_JOURNALRUNINFOVIEWER_Page;
            }
        }
        
        #endregion

        #region Applet overrides

        /// <summary>
        /// Creates the JournalRun component and sets the default state values.
        /// </summary>
        /// <returns>Result</returns>
        protected override Result SetDefaultValues()
        {
            Result oRes = Result.Success;

            // Base defaults are set first; the component is only created when they succeed.
            oRes += base.SetDefaultValues();
                                    
            if (oRes.IsSuccess)
            {                
                // Created for the current user; if the moniker yields no IJournalRun, nothing is
                // registered and no error is reported here.
                Welririx.Billing.IJournalRun oJournalRun = NewComponent(m_JOURNALRUN_Moniker, base.CurrentUser) as Welririx.Billing.IJournalRun;
                if (oJournalRun != null)
                {
                    //Add it to the component list
                    CompList.Add(oJournalRun, m_JOURNALRUN);
                }
                                
                //Setting state values 
                this.SaveStateValue(m_SVCurrentTab, 0);
                // Together with the CurrentTab default of 0 saved just above, which matches none
                // of the tab page names, a refresh or Next/Previous before any tab has been
                // rendered redraws nothing.
                this.SaveStateValue(m_SVDecoratorId, "_ctl2_");
            }
            return oRes;
        }

        /// <summary>
        /// Cleanup statevalues
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // Base state is cleared before this applet's own two keys, the same ones
            // SetDefaultValues saved.
            base.CleanUpStateSettings();

            this.ClearStateValue(m_SVCurrentTab);
            this.ClearStateValue(m_SVDecoratorId);
        }
            

        /// <summary>
        /// Initializes infoviewer and loads the Journal Run.
        /// </summary>
        /// <param name="p_objJournalRunKey">Object containing the Journal Run Key to load</param>
        /// <returns>Result</returns>
        public override Result InitView(object p_objJournalRunKey)
        {
            Result oRes = Result.Success;

            // The component must already exist from SetDefaultValues; without it no window opens
            // and a NULLComponent error is returned.
            IJournalRun oJournalRun = CompList.GetByID(m_JOURNALRUN) as IJournalRun;
            
            if (oJournalRun != null)
            {
                if (p_objJournalRunKey != null)
                {
                    // The base viewer is initialised with the key before the run is loaded; if
                    // that fails, the key is not applied and no window is opened.
                    oRes += this.InitInfoViewer(p_objJournalRunKey, m_JOURNALRUN);

                    if (oRes.IsSuccess)
                    {
                        // The key arrives as an object and is converted to an integer before Load
                        // reads the run for it.
                        oJournalRun.JournalRunKey = Welririx.Core.Converter.CastToInt(p_objJournalRunKey);
                        oRes += oJournalRun.Load();

                        // The window opens even if Load reported a failure, because that result is
                        // only added to the total.
                        oRes += OpenWindow(PageUrl, m_iWIDTH, m_iHEIGHT);
                    }
                }
                else
                {
                    oRes += new Result(this, AppletResultCodes.NULLObject, ResultSeverity.Error, "JournalRunKey is null in InitView");
                }
            }
            else
            {
                oRes += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "BillRun component is null in Initview");                
            }

            return oRes;
        }

        /// <summary>
        /// Performs the Initial Load of the JournalRun page.
        /// </summary>
        /// <returns>Result</returns>
        protected override Result InitialLoad()
        {
            // Delegates to the base initial load.
            Result oRes = Result.Success;
            // oRes starts as Success, so the base initial load always runs and its result is
            // returned.
            if (oRes.IsSuccess)
            {
                oRes += base.InitialLoad();
            }
            return oRes;
        }


        /// <summary>
        /// Performs an Initial Load on the active Tab.
        /// </summary>
        /// <param name="p_TabId"></param>
        /// <returns></returns>
        protected override Result InitialLoad(string p_TabId)
        {
            Result oRes = Result.Success;
            // The tab ID is not consulted: whichever tab is initialised, the run is reloaded from
            // its current key so the tab is drawn from fresh data.
            Welririx.Billing.IJournalRun oJournalRun = CompList.GetByID(m_JOURNALRUN) as Welririx.Billing.IJournalRun;
            if (oJournalRun != null)
            {
                oRes += oJournalRun.Load();
            }
            else
            {
                // Unlike the other methods, this one reports a numeric code rather than an
                // AppletResultCodes value.
                oRes += new Result(this, 7346999, ResultSeverity.Error, "Unable to allocate JournalRun object in InitialLoad( TabId ).");
            }
            return oRes;
        }

        /// <summary>
        /// Fired when the next button is clicked.
        /// </summary>
        /// <param name="p_objJournalRunKey"></param>
        /// <returns></returns>
        public override Result InfoNextButtonClicked(object p_objJournalRunKey, bool p_bWindowClosed)
        {
            Result oRes = Result.Success;
            // A null key is reported as NULLObject and the base navigation is skipped.
            if(p_objJournalRunKey != null)
            {
              // The base moves the viewer first; the active tab is redrawn only when that succeeds
              // and the key converts to a positive integer, so a key of zero or less leaves the
              // tab as it was.
              oRes += base.InfoNextButtonClicked(p_objJournalRunKey, p_bWindowClosed);
              if (oRes.IsSuccess)
              {
                  Int32 JournalRunKey =  Welririx.Core.Converter.CastToInt(p_objJournalRunKey);
                  if (JournalRunKey > 0)
                  {
                      // Redraws the tab named by the CurrentTab state value, not necessarily the
                      // Status tab.
                      oRes += DisplaySelectedJournalRunInformation();
                  }
              }
            }
            else
            {
                oRes += new Result(this, AppletResultCodes.NULLObject, ResultSeverity.Error, "JournalRunKey is null in InfoNextButtonClicked");
            }
            return oRes;
        }

        /// <summary>
        /// Fired when the previous button is clicked.
        /// </summary>
        /// <param name="p_objJournalRunKey"></param>
        /// <returns></returns>
        public override Result InfoPreviousButtonClicked(object p_objJournalRunKey, bool p_bWindowClosed)
        {
            Result oRes = Result.Success;
            if (p_objJournalRunKey != null)
            {
                oRes += base.InfoPreviousButtonClicked(p_objJournalRunKey, p_bWindowClosed);
            }
            else
            {
                oRes += new Result(this, AppletResultCodes.NULLObject, ResultSeverity.Error, "JournalRunKey is null in InfoPreviousButtonClicked");
            }
            // Unlike InfoNextButtonClicked, the success check sits outside the null test; the
            // redraw still runs only when the accumulated result is successful.
            if (oRes.IsSuccess)
            {
                // Same positive-key rule as InfoNextButtonClicked: a key converting to 0 or less
                // skips the redraw.
                Int32 JournalRunKey = Welririx.Core.Converter.CastToInt(p_objJournalRunKey);
                if (JournalRunKey > 0)
                {
                    oRes += DisplaySelectedJournalRunInformation();
                }
            }
            return oRes;
        }
        #endregion

        #region Event Delegates

        /// <summary>
        /// Does an action when the auto service fires the onUpdateJournalRun delegate.
        /// </summary>
        public Result OnUpdateJournalRun()
        {
            Result oRes = Result.Success;

            // A direct cast is used here, so a registered component of another type throws
            // InvalidCastException rather than reaching the null branch.
            IJournalRun oRun = (IJournalRun)CompList.GetByID(m_JOURNALRUN);
            if (oRun != null)
            {
                // The run is reloaded before its counts are read, so the pushed values reflect its
                // latest stored state.
                oRes += oRun.Load();
                oRes += UpdateJournalRunInfo(ref oRun);
            }
            else
            {
                oRes += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object JournalRun in CompList in OnUpdateJournalRun().");
            }

            return oRes;
        }

        /// <summary>
        /// Updates the journal run info displayed.
        /// </summary>
        /// <param name="oRun">the journal run</param>
        /// <returns></returns>
        private Result UpdateJournalRunInfo(ref IJournalRun oRun)
        {
            Result oRes = Result.Success;
            // Each value is queued as a page command for a status tab edit box whose ID is passed
            // through GetDecoratedName; the three results are combined, and the run, though passed
            // by reference, is only read.
            oRes += Page.AddCommand(new CmdSetControlValue(GetDecoratedName("ebATProc"), oRun.NumberOfATProcessed.ToString()));
            oRes += Page.AddCommand(new CmdSetControlValue(GetDecoratedName("ebDTProc"), oRun.NumberOfDTProcessed.ToString()));
            oRes += Page.AddCommand(new CmdSetControlValue(GetDecoratedName("ebIsProc"), oRun.IsProcessing));
            return oRes;
        }

        /// <summary>
        /// Dummy function to ignore the click on an already selected tab.
        /// </summary>
        /// <param name="p_objKeys">the keys corresponding to the click</param>
        /// <returns>the appropriate Result object</returns>
        public Result DummyTabFill(params object[] p_objKeys)
        {
            // Returns success without doing anything, so a click wired to it on the already
            // selected tab has no effect.
            Result oRes = Result.Success;
            return oRes;
        }


        /// <summary>
        /// Fired when the Status tab button is clicked.  Calls RenderStatusTab passing all the keys.
        /// </summary>
        /// <param name="p_objKeys">array of objects</param>
        /// <returns></returns>
        public Result OnClickStatusTab(params object[] p_objKeys)
        {
            Result oRes = Result.Success;
            // Null is checked because a caller can pass a null array explicitly; an empty array
            // still renders, using the fixed pane and tab IDs.
            if (p_objKeys != null)
            {
                oRes += RenderStatusTab(p_objKeys);
            }
            return oRes;
        }

        /// <summary>
        /// Fired when the Exception tab button is clicked.  Calls RenderExceptionTab passing all the keys.
        /// </summary>
        /// <param name="p_objKeys">array of objects</param>
        /// <returns></returns>
        public Result OnClickExceptionTab(params object[] p_objKeys)
        {
            Result oRes = Result.Success;
            // Same null rule as OnClickStatusTab, for the Exception tab.
            if (p_objKeys != null)
            {
                oRes += RenderExceptionsTab(p_objKeys);
            }
            return oRes;
        }

        /// <summary>
        /// Fired when the BatchLog tab button is clicked.  Calls RenderBatchLogTab passing all the keys.
        /// </summary>
        /// <param name="p_objKeys">array of objects</param>
        /// <returns></returns>
        public Result OnClickBatchLogTab(params object[] p_objKeys)
        {
            Result oRes = Result.Success;
            // Same null rule as OnClickStatusTab, for the Batch Log tab.
            if (p_objKeys != null)
            {
                oRes += RenderBatchLogTab(p_objKeys);
            }
            return oRes;
        }

        /// <summary>
        /// Allows the user to refresh the journal run data manually.
        /// </summary>
        /// <returns></returns>
        public Result OnClickRefreshJournalRun()
        {
            // Redrawing the tab shown reloads the run first (InitialLoad of the tab).
            Result result = Result.Success;
            // Does nothing when no tab has been rendered yet, because the CurrentTab state then
            // names no tab page.
            result += DisplaySelectedJournalRunInformation();
            return result;
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Generic function to display messages on a control.  If the control is blank a popup window will be opened
        /// on the page.
        /// </summary>
        /// <param name="p_strMessageID">ID of the message</param>
        /// <param name="p_strControlID">ID of the control on the form</param>
        /// <returns></returns>
        private Result DisplayMessage(string p_strMessageID, string p_strControlID)
        {
            Result oRes = Result.Success;
            string strMessage = NullDefault.StringDefault;
            // Looks up the localised text for the message ID; on failure nothing is shown and a
            // FAILEDGeneric result is added.
            oRes += DataStorage.Strings.LoadLocalString(ref strMessage,
                                                        this,
                                                        p_strMessageID);
            
            if (oRes.IsSuccess)
            {
                // A control ID equal to NullDefault.StringDefault selects a warning message box;
                // otherwise the text becomes a validation message on the named control.
                if (p_strControlID.Equals(NullDefault.StringDefault))
                {
                    oRes += OpenMessageBox(strMessage, CmdShowMessageBox.MessageBoxType.Warning);
                }
                else
                {
                    oRes += Page.AddCommand(new CmdSetValidationMsg(p_strControlID, strMessage));
                }
                // A failed display adds a further FAILEDGeneric result on top of the one returned
                // by the display call.
                if (!oRes.IsSuccess)
                {
                    oRes += new Result(this, AppletResultCodes.FAILEDGeneric, ResultSeverity.Error, "Display Message failed. in DisplayMessage.");
                }
            }
            else
            {
                oRes += new Result(this, AppletResultCodes.FAILEDGeneric, ResultSeverity.Error, "Unable to read resource file in DisplayMessage.");
            }
            return oRes;        
        }


        /// <summary>
        /// Loads content to the groupareas in the various TAB sections based on the Page in the State Values. 
        /// </summary>
        /// <returns>Result</returns>
        private Result DisplaySelectedJournalRunInformation()
        {
            Result oRes = Result.Success;
            // Check what is the Tab is active.
            string strTab = NullDefault.StringDefault;
            // strTab keeps its initial value when no state value is stored, and the switch then
            // matches nothing.
            GetStringStateValue(m_SVCurrentTab, ref strTab);

            // The saved page name picks the tab to redraw; any other value, including the initial
            // 0, leaves the display unchanged and returns success.
            switch (strTab)
            {
                case m_JOURNALRUNSTATUS_Page: oRes += RenderStatusTab();
                    break;
                case m_JOURNALRUNEXCEPTION_Page: oRes += RenderExceptionsTab();
                    break;
                case m_JOURNALRUNBATCHLOG_Page: oRes += RenderBatchLogTab();
                    break;
            }
            return oRes;
        }
        /// <summary>
        /// Renders the status tab.
        /// </summary>
        /// <param name="p_objKeys">array of objects</param>
        /// <returns></returns>
        private Result RenderStatusTab(params object[] p_objKeys)
        {
            Result oRes = Result.Success;
            // The tab is recorded before it is filled, so later refreshes and Next/Previous redraw
            // this tab even if filling fails.
            this.SaveStateValue(m_SVCurrentTab, m_JOURNALRUNSTATUS_Page);
            // With click keys, the first key names the tab inside the control that raised the
            // event (VContext.SourceID); without keys, as in a redraw from state, the fixed pane
            // and Status tab IDs are used.
            if (p_objKeys.Length > NullDefault.IntDefault)
            {
                oRes += FillTab(VContext.SourceID, Converter.CastToString(p_objKeys[0]), PagePath + "/" + m_JOURNALRUNSTATUS_Page);
            }
            else
            {
                oRes += FillTab(m_JOURNALRUNTabPane, m_STATUSTabPage, PagePath + "/" + m_JOURNALRUNSTATUS_Page);
            }
            if (oRes.IsSuccess)
            {
                // Sections are populated only after FillTab succeeded.
                IJournalRun oJournalRun = CompList.GetByID(m_JOURNALRUN) as IJournalRun;
                if (oJournalRun != null)
                {
                    oRes += DisplayStatusSectionDetails(oJournalRun);
                    // The detail section depends on the status section succeeding; the exception
                    // section, in turn, is filled only for runs processed with an exception and
                    // when every earlier step succeeded.
                    if (oRes.IsSuccess)
                    {
                        oRes += DisplayDetailSectionDetails(oJournalRun);
                    }
                    if (oJournalRun.ProcessedWithException)
                    {
                        if (oRes.IsSuccess)
                        {
                            oRes += DisplayExceptionSectionDetails(oJournalRun);
                        }
                    }
                    else
                    {
                        // For runs without an exception, the exception group area is hidden rather
                        // than cleared.
                        GroupArea Section = FindControl(m_STATUSEXCEPTIONSECTIONGroupArea) as GroupArea;
                        Section.Visible = false;
                    }
                }
                else
                {
                    oRes += new Result(this, JournalRunInfoviewerApplet.AppletResultCodes.NULLComponent, ResultSeverity.Error, "Journal Run  component is null in RenderStatusTab().");
                }
            }
            return oRes;
        }

        /// <summary>
        /// Retrieves string value from the state object and puts the value into the byRef passed in.
        /// </summary>
        /// <param name="p_sStateObject">the state object key</param>
        /// <param name="p_sStateValue">the byRef value that will be reset inside the function</param>
        private void GetStringStateValue(string p_sStateObject, ref string p_sStateValue)
        {
            // Leaves the caller's value untouched when no state value exists, so the caller's
            // initial value acts as the default.
            object oStringStateValue = GetStateValue(p_sStateObject);
            if (oStringStateValue != null)
            {
                p_sStateValue = Welririx.Core.Converter.CastToString(oStringStateValue);
            }            
        }
        #region Section Rendering Methods

        /// <summary>
        /// Adds a text template with the "{0}" format and width 400, makes it the current parent so
        /// the 370-wide left-aligned label is placed inside it, then sets the group area back as
        /// parent for whatever is added next.
        /// </summary>
        private Result AddJournalTextTemplate(DynamicGUI dynamicGui, string textTemplatetId, string labelId, string labelText, string groupAreaId, string toolTip)
        {
            Result r = Result.Success;

            r += dynamicGui.AddTextTemplate(textTemplatetId, "{0}", 400, true);
            dynamicGui.SetParent(textTemplatetId);
            r += dynamicGui.AddLabel(labelId, labelText, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.alignLeft, false, 370, toolTip);
            dynamicGui.SetParent(groupAreaId);

            return r;
        }


        /// <summary>
        /// Displays the details in the Status Section for JournalRuns. 
        /// </summary>
        /// <param name="p_objJournalRun">JournalRun whose details will be shown</param>
        /// <returns>Result</returns>
        private Result DisplayStatusSectionDetails(IJournalRun p_objJournalRun)
        {
            Result oRes = Result.Success;
            // Shows the start line in every case and, once the run has finished (IsProcessing is
            // "N"), the run time, completion line and transaction rate.
            Welririx.UI.Web.Controls.GroupArea oSection = FindControl(m_STATUSSTATUSSECTIONGroupArea) as GroupArea;
            DynamicGUI    dynGUI1 = new DynamicGUI(oSection);

                
            if (oSection != null)
            {
                string sTextMessage = NullDefault.StringDefault;
                string sMessage2 = NullDefault.StringDefault;
                string sTotalRunTime = NullDefault.StringDefault;
                string sTransPerMin = NullDefault.StringDefault;
  
                // Existing controls are removed first so that repeated redraws do not stack
                // duplicate labels.
                oSection.Controls.Clear();
                DynamicGUI dynGUI = new DynamicGUI(oSection);

                    // The leading &nbsp; entities indent the text in HTML; date and time use the
                    // short formats of the current culture.
                    sMessage2 = "&nbsp;&nbsp;&nbsp;Started on " + p_objJournalRun.StartOfRunDateTime.ToShortDateString() + " at " + p_objJournalRun.StartOfRunDateTime.ToShortTimeString();
                    oRes += AddJournalTextTemplate(dynGUI, "ttJournalProcessStatus", "lblJournalProcessStatus", sMessage2, m_STATUSSTATUSSECTIONGroupArea, "Date and Time Journal Run Started");

                    if (p_objJournalRun.IsProcessing == "N")
                    {
                        if (oRes.IsSuccess)
                        {
                            // Example: a start of 10:00:00 and an end of 12:05:20 on the same day
                            // gives "2 hr 5 min 20 sec".
                            sTotalRunTime = GetTotalTimeOfJournalRunProcess(p_objJournalRun.StartOfRunDateTime, p_objJournalRun.EndOfRunDateTime);

                            sTextMessage = "<b>Total Run Time: </b>" + sTotalRunTime;
                        }
                        // The run time and rate labels are added through dynGUI1, a second
                        // DynamicGUI over the same group area, and are added even when the
                        // preceding step failed, in which case their text stays at the default.
                        oRes += dynGUI1.AddLabel("lblElapsedTime1", sTextMessage, "", true, DynamicGUI.ControlAlignment.alignRight, false, 200, "Time to Complete Journal Run");
                        sMessage2 = "&nbsp;&nbsp;&nbsp;Completed on " + p_objJournalRun.EndOfRunDateTime.ToShortDateString() + " at " + p_objJournalRun.EndOfRunDateTime.ToShortTimeString();
                        oRes += AddJournalTextTemplate(dynGUI, "ttElapsedTime", "lblElapsedTime", sMessage2, m_STATUSSTATUSSECTIONGroupArea, "Date and Time Journal Run Completed");

                        if (oRes.IsSuccess)
                        {
                            // The average is converted to an integer before display, so a
                            // fractional rate is shown as a whole number.
                            sTransPerMin = "<b>Transactions Per Minute: </b>" + Welririx.Core.Converter.CastToString(Welririx.Core.Converter.CastToInt(p_objJournalRun.AverageTransactionsPerMinute));
                        }
                        oRes += dynGUI1.AddLabel("lblElapsedTime2", sTransPerMin, "", true, DynamicGUI.ControlAlignment.alignRight, false, 200, "Number of Transactions Processed Per Minute");
                    }

            }
            return oRes;
        }


        /// <summary>
        /// Displays the details in the Detail Section for JournalRuns. 
        /// </summary>
        /// <param name="p_objJournalRun">JournalRun whose details will be shown</param>
        /// <returns>Result</returns>
        private Result DisplayDetailSectionDetails(IJournalRun p_objJournalRun)
        {
            Result oRes = Result.Success;
            Welririx.UI.Web.Controls.GroupArea oSection = FindControl(m_STATUSDETAILSECTIONGroupArea) as GroupArea;

            // Counts are shown only for finished runs; while the run is processing, the detail
            // group area is hidden.
            if (p_objJournalRun.IsProcessing == "N")
            {


                if (oSection != null)
                {

                    // Chooses the plural suffix: a count of 1 gives "1 account transaction
                    // processed", while 0 or 5 give "0 account transactions processed" and "5
                    // account transactions processed".
                    string sPlOneAT = "s";
                    if (p_objJournalRun.NumberOfATProcessed == 1)
                    {
                        sPlOneAT = "";
                    }
                    string sPlOneDT = "s";
                    if (p_objJournalRun.NumberOfDTProcessed == 1)
                    {
                        sPlOneDT = "";
                    }
                    oSection.Controls.Clear();
                    DynamicGUI dynGUI = new DynamicGUI(oSection);
                    string sMessage = "&nbsp;&nbsp;&nbsp;" + Welririx.Core.Converter.CastToString(p_objJournalRun.NumberOfATProcessed) + " account transaction" + sPlOneAT + " processed";
                    oRes += AddJournalTextTemplate(dynGUI, "ttATProcessed", "lblATProcessed", sMessage, m_STATUSDETAILSECTIONGroupArea, "Number of Account Transactions Processed");

                    // Same suffix rule for the deposit count, using sPlOneDT.
                    sMessage = "&nbsp;&nbsp;&nbsp;" + Welririx.Core.Converter.CastToString(p_objJournalRun.NumberOfDTProcessed) + " deposit transaction" + sPlOneDT + " processed";
                    oRes += AddJournalTextTemplate(dynGUI, "ttDTProcessed", "lblDTProcessed", sMessage, m_STATUSDETAILSECTIONGroupArea, "Number of Deposit Transactions Processed");
                }
            }
            else
            {
                oSection.Visible = false;
            }

            return oRes;
        }


        /// <summary>
        /// Displays the details in the Exception Section for JournalRuns.   
        /// </summary>
        /// <param name="p_objJournalRun">the J190 whose details will be shown</param>
        /// <returns>Result</returns>
        private Result DisplayExceptionSectionDetails(IJournalRun p_objJournalRun)
        {
            Result oRes = Result.Success;
            Welririx.UI.Web.Controls.GroupArea oSection = FindControl(m_STATUSEXCEPTIONSECTIONGroupArea) as GroupArea;
            if (oSection != null)
            {                
                string strMessage = NullDefault.StringDefault;
                // The text comes from the applet's local strings under the ID ProcessException; a
                // lookup failure is added to the result, but the label is still built.
                oRes += LoadLocalString(ref strMessage, "ProcessException");

                oSection.Controls.Clear();
                DynamicGUI dynGUI = new DynamicGUI(oSection);
                // No tooltip is given for this label.
                oRes += AddJournalTextTemplate(dynGUI, "ttProcessException", "lblProcessException", strMessage, m_STATUSEXCEPTIONSECTIONGroupArea, "");                  
            }
            return oRes;
        }

        /// <summary>
        /// Loads the exception recs when the Exception Tab is clicked
        /// </summary>
        /// <returns>Result</returns>
        private Result LoadExceptions()
        {
            Result oRes = Result.Success;
            IJournalRun oJournalRun = CompList.GetByID(m_JOURNALRUN) as IJournalRun;
            if (oJournalRun != null)
            {
                // The pager selects system exceptions for this run's key with the Journal process
                // type, so the grid pages through it rather than receiving a fixed list.
                FreeFormPager oPager = Welririx.Billing.BillingCommon.ProcessLog.GetSystemExceptions(oJournalRun.JournalRunKey, UserExceptionProcessType.Journal);
                // The handler is attached before binding so that every page request applies the
                // grid's current sort as the pager's ORDER BY.
                oPager.BeforePage += new EventHandler<PagerEventArgs>(this.OnBeforeSystemExceptionGridPage);
                oRes += BindGrid(m_SYSTEMEXCEPTIONGRID, oPager);
            }
            else
            {
                oRes += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object JournalRun in CompList in LoadExceptions().");
            }

            return oRes;
        }


        /// <summary>
        /// Sets the order by of the system exception pager from the current sort of the grid.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnBeforeSystemExceptionGridPage(object sender, PagerEventArgs e)
        {
            Result result = Result.Success;

            try
            {
                // The grid's saved state supplies the column IDs that a sort field is matched
                // against.
                GridState state = GetControlValContaining<GridState>(m_SYSTEMEXCEPTIONGRID);
                //Set the order by property by hand.
                FreeFormPager current = sender as FreeFormPager;

                if (current != null)
                {
                    // Only the first sort entry is used, and only when its field equals a grid
                    // column ID; otherwise OrderBy is left as it was.
                    if (current.CurrentSort != null && current.CurrentSort.Length > 0)
                    {
                      
                        string field = current.CurrentSort[0].Field;

                        foreach (GridColumn column in state.Columns)
                        {
                            if (field == column.ID)
                            {
                                if (current.CurrentSort[0].Direction == OrderByDirection.Asc)
                                {
                                    // Example: a first sort on column Created, descending, sets
                                    // OrderBy to " ORDER BY Created DESC ".
                                    current.OrderBy = String.Format(_SortAsc, column.ID);
                                }
                                else
                                {
                                    current.OrderBy = String.Format(_SortDesc, column.ID);
                                }
                                // Stops at the first matching column.
                                break;
                            }
                        }
                        
                    }
                }
            }
            catch (Exception e1)
            {
                // Any exception raised while reading the state or matching columns is wrapped in a
                // Result with code -1 and rethrown as a ResultException, so the paging call fails
                // instead of continuing silently.
                result = new Result(-1, ResultSeverity.Error, e1);
            }

            if (!result.IsSuccess)
            {
                throw new ResultException(result);
            }

        }
        /// <summary>
        /// Renders the Exception tab 
        /// </summary>
        /// <param name="p_objKeys"></param>
        private Result RenderExceptionsTab(params object[] p_objKeys)
        {
            Result oRes = Result.Success;
            // As in RenderStatusTab, the page is recorded as the current tab before filling.
            this.SaveStateValue(m_SVCurrentTab, m_JOURNALRUNEXCEPTION_Page);
            if (p_objKeys.Length > 0)
            {
                oRes += FillTab(VContext.SourceID, Converter.CastToString(p_objKeys[0]), PagePath + "/" + m_JOURNALRUNEXCEPTION_Page);
            }
            else
            {
                
               
                oRes += FillTab(m_JOURNALRUNTabPane, m_EXCEPTIONSTabPage, PagePath + "/" + m_JOURNALRUNEXCEPTION_Page);
                
            }
            if (oRes.IsSuccess)
            {
                // The exception grid is bound only after the tab control has been filled
                // successfully.
                oRes += LoadExceptions();
            }
            return oRes;
        }

        /// <summary>
        /// Loads the batch log recs when the Batch Log Tab is clicked
        /// </summary>
        /// <returns>Result</returns>
        private Result LoadBatchLogs()
        {
            Result oRes = Result.Success;
            IJournalRun oJournalRun = CompList.GetByID(m_JOURNALRUN) as IJournalRun;

            if (oJournalRun != null)
            {
                // The log rows are added to the grid directly rather than through BindGrid, with
                // matching not-found handling.
                Grid oBatchLogGrid = FindControl(m_BATCHLOGSGRID) as Grid;

                if (oBatchLogGrid != null)
                {
                    // LoadBatchManagerLog is called on every render, so returning to this tab
                    // reads the log again.
                    oRes += oBatchLogGrid.AddData(oJournalRun.LoadBatchManagerLog());
                }
                else
                {
                    oRes += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Grid control not found in BindGrid().");               
                }
            }
            else
            {
                oRes += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object JournalRun in CompList in LoadBatchLogs().");
            }


            return oRes;
        }

        /// <summary>
        /// Renders the BatchLog Tab for the Journal Run infoviewer 
        /// </summary>
        /// <param name="p_objKeys"></param>
        private Result RenderBatchLogTab(params object[] p_objKeys)
        {
            Result oRes = Result.Success;
            // Same record-then-fill order as the other Render methods.
            this.SaveStateValue(m_SVCurrentTab, m_JOURNALRUNBATCHLOG_Page);
            if (p_objKeys.Length > 0)
            {
                oRes += FillTab(VContext.SourceID, Converter.CastToString(p_objKeys[0]), PagePath + "/" + m_JOURNALRUNBATCHLOG_Page);
            }
            else
            {
                oRes += FillTab(m_JOURNALRUNTabPane, m_BATCHLOGTabPage, PagePath + "/" + m_JOURNALRUNBATCHLOG_Page);
            }
            if (oRes.IsSuccess)
            {
                // The batch log grid is filled only after the tab control has been loaded
                // successfully.
                oRes += LoadBatchLogs();
            }
            return oRes;

        }

        /// <summary>
        /// Binds data to a grid.
        /// </summary>
        /// <param name="gridName">ID of the grid to receive the data</param>
        /// <param name="data">Data to bind to grid</param>
        private Result BindGrid(string gridName, object data)
        {
            Result oRes = Result.Success;
            // Looks the grid up by ID and hands it the data; a missing grid yields a
            // NOTFOUNDControl error result instead.
            Grid oGrid = FindControl(gridName) as Grid;
            if (oGrid != null)
            {
                oRes += oGrid.AddData(data);
            }
            else
            {
                oRes += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Grid control not found in BindGrid().");                
            }
            return oRes;
        }
        #endregion

        #region DateTime Calculations

        /// <summary>
        /// Calculates the time from the two start and stop dates times
        /// </summary>
        /// <param name="p_dtStartDate">DataTime the process started.</param>
        /// <param name="p_dtStopDate">DataTime the process completed.</param>
        ///<returns>String the time in hours, minutes, seconds it took to complete the process</returns>
        private string GetTotalTimeOfJournalRunProcess(DateTime p_dtStartDate, DateTime p_dtStopDate)
        {
            // An unset end time (DateTime.MinValue) is replaced by the start, so an unfinished run
            // reads "0 hr 0 min 0 sec" instead of a huge negative span.
            if (p_dtStopDate == DateTime.MinValue)
            {
                p_dtStopDate = p_dtStartDate;
            }

            // The span is end minus start in ticks; an end earlier than the start gives a negative
            // span, which GetFormatedTime shows as positive through Math.Abs.
            TimeSpan dtDifference = new TimeSpan(p_dtStopDate.Ticks - p_dtStartDate.Ticks);

            return GetFormatedTime(dtDifference);
        }


        /// <summary>
        /// Formats the time difference as hours, minutes and seconds
        /// </summary>
        /// <param name="p_TS">the time difference</param>
        ///<returns>String the time in hours, minutes, seconds it took to complete the process</returns>
        private string GetFormatedTime(TimeSpan p_TS)
        {
            System.Text.StringBuilder sTime = new System.Text.StringBuilder();

            // Hours are the whole total, not taken modulo 24, so 26 hours shows as "26 hr";
            // minutes and seconds are the totals modulo 60. Example: 2 h 5 min 20 s gives
            // TotalHours 2.09 → 2, TotalMinutes 125.33 % 60 = 5.33 → 5, TotalSeconds 7520 % 60 =
            // 20, i.e. "2 hr 5 min 20 sec".
            sTime.Append(Welririx.Core.Converter.CastToInt(Math.Abs(p_TS.TotalHours)) + " hr ");
            double dbTime = Math.Abs(p_TS.TotalMinutes);
            sTime.Append(Welririx.Core.Converter.CastToInt(dbTime % 60) + " min ");
            dbTime = Math.Abs(p_TS.TotalSeconds);
            sTime.Append(Welririx.Core.Converter.CastToInt(dbTime % 60) + " sec");
            return Welririx.Core.Converter.CastToString(sTime);
        }

        #endregion

        #endregion
    }
}
