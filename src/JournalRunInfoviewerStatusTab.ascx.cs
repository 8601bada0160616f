using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
    /// <summary>
    /// Represents the logic for the Status Tab for JournalRun Infoviewers
    /// </summary>
    public class JournalRunInfoviewerStatusTab : System.Web.UI.UserControl
    {
        /// <summary>
        /// The edit boxes below are set from the applet. ebATProc, ebDTProc and ebIsProc are also
        /// rewritten by UpdateJournalRunInfo through their decorated client names, so renaming them
        /// breaks those updates.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebStartAT;
        protected Welririx.UI.Web.Controls.EditBox ebStartDT;
        protected Welririx.UI.Web.Controls.EditBox ebLastAT;
        protected Welririx.UI.Web.Controls.EditBox ebLastDT;
        protected Welririx.UI.Web.Controls.EditBox ebATProc;
        protected Welririx.UI.Web.Controls.EditBox ebDTProc;
        protected Welririx.UI.Web.Controls.EditBox ebIsProc;
        protected Welririx.UI.Web.Controls.GroupArea gaJournalRun;
        protected Welririx.UI.Web.Controls.GroupArea gaDetailSection;
        protected Welririx.UI.Web.Controls.GroupArea gaStatusSection;

        #region Event Methods
        
        /// <summary>
        /// Load the UserControl.  
        /// Please note that the values for these controls will be set by a method in the Applet.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e) { }

        #endregion Event Methods

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent runs first, so Page_Load is wired before the Load event is raised.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
