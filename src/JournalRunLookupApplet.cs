using System;
using System.Web.UI;

using Welririx.Core;
using Welririx.Core.Business;

using Welririx.Debugging;
using Welririx.Debugging.Formats;
using Welririx.Search;
using Welririx.UI;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Service;

namespace Welririx.Billing
{    
    /// <summary>
    /// Search screen for past journal runs; the Select button is hidden on load, so it only lists
    /// runs and does not return a pick.
    /// </summary>
    public class JournalRunLookupApplet : SearchApplet
    {

        #region Constant values
        private const string m_JOURNALRUN_LOOKUPPage = "JournalRunLookup.ascx";
        private const string m_LOOKUPMenuCommandtext = "Output Runs Into Single File";
        private const string m_LOOKUPMenuCommandRule = "OnClickOutputRunsIntoSingleFile";

        //Navigation Bars IDs from Search.ascx
        private const string m_DEFAULT_NAVIGATION_BAR = "SearchDefaultNavBar";//Just for loadingpurpose // Name Must be same as of the ID of the NavigationBar defined in .ascx file of Clearance Project

        #endregion

        #region Public Method


        #region override

        public JournalRunLookupApplet() { }

        protected override void CleanUpStateSettings()
        {
            //HopScotch/605605
            //Need to call this base CleanUP function, otherwise, old result of the SearchApplet will remain in the grid
            base.CleanUpStateSettings();
        }

        #endregion //override




        #endregion //Public Method

        #region overriden

        protected override string PageUrl
        {
            // Resolves the user control relative to PagePath, so the .ascx file must sit in that
            // folder.
            get { return PagePath + "/" + m_JOURNALRUN_LOOKUPPage; }
        }
        public override Result InitView()
        {
            Result result = Result.Success;
            // Passing false keeps the applet from navigating to itself on init.
            result += base.InitView(false, this.PageUrl);//no self navigation

            return result;
        }

        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            result += base.InitialLoad();
            if (result.IsSuccess)
            {
                // Runs only after the base load succeeds, since the navigation bar controls must
                // exist before they are changed.
                result += SetNavBarButtonsOnLoad();
            }

            return result;
        }




        #endregion

        #region Private Methods


        /// <summary>
        /// Get the value of a form control
        /// </summary>
        private Result GetFormControlValue(string p_ControlID, ref string p_ControlValue)
        {
            Result result = Result.Success;
            // The control is looked up by its decorated name, so the plain ID passed in must not
            // already carry the decoration.
            object objControlValue = GetControlValue(this.GetDecoratedName(p_ControlID));
            if (objControlValue != null)
            {
                // A direct cast, so a control whose value is not a string throws rather than
                // adding an error result.
                p_ControlValue = (string)objControlValue;
            }
            else {
                result += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Control " + p_ControlID + " value is null in GetFormControlValue");
            }
            return result;

        }



        private Result SetNavBarButtonsOnLoad()
        {
            Result result = Result.Success;

            //HopScotch/251973, Hopscotch/247028 fix. Needed to disable the Select Button on this search applet.
            //Note: If there is no NavigationBarType SELECT then we do not need this fix
            NavigationBar objNavigationbar = FindControl(m_DEFAULT_NAVIGATION_BAR) as NavigationBar;//The Name must be same with the navigationbar
            // A missing bar adds an error result instead of throwing, and no buttons are changed.
            if (objNavigationbar != null)
            {
                // Every child of the bar must be a Button, or the foreach cast throws.
                foreach (Button objButton in objNavigationbar.Controls)
                {
                    // Matched by suffix because the IDs carry a prefix; CastToString keeps a null
                    // ID from throwing on EndsWith.
                    if (Converter.CastToString(objButton.ID).EndsWith("SearchSelectButton"))
                    {
                        //disable Select button on the Navigation bar
                        objButton.Visible = false;
                    }

                    if (Converter.CastToString(objButton.ID).EndsWith("SearchSearchButton"))
                    {
                        // Makes a search run page validation first, so invalid criteria stop the
                        // search.
                        objButton.ValidatesPageControls = true;
                    }
                }
            }
            else
            {
                result += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Navigation Bar not found in SetNavBarButtonsOnLoad().");
            }

            return result;
        }
        #endregion



        /// <summary>
        /// AppletResultCodes Description: all returned result codes are null value and invalid value(s)
        /// </summary>
        public struct AppletResultCodes
        {
            //=========================================================================================
            //do not change the sequence of the result codes 
            public static long NOTFOUNDControl = 0;
            /// <summary>
            /// Values are mutable statics, not constants, and this code has its own codes separate
            /// from the task applet's.
            /// </summary>
            public static long NULLObject = 1;
            //=========================================================================================
        }
    }
}
