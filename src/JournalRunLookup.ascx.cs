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
    /// Represents the logic for the Journal Run Lookup VC for Billing
    /// </summary>
    public class JournalRunLookup : System.Web.UI.UserControl
    {
        /// <summary>
        /// Controls of the journal run lookup view. Their contents are set and read outside this
        /// class.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebRun;
        protected Welririx.UI.Web.Controls.EditBox ebInitiatedBy;
        protected Welririx.UI.Web.Controls.SearchRange srInitiatedDate;
        protected Welririx.UI.Web.Controls.SearchRange srBills;
        protected Welririx.UI.Web.Controls.GroupArea gaLookup;
        protected Welririx.UI.Web.Controls.GroupArea gaJournalRunResult;
        protected Welririx.UI.Web.Controls.Grid grdJournalRun;

        #region Event Methods

        /// <summary>
        /// Load the UserControl.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e) { }

        #endregion

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent must run before base.OnInit so that the Load handler is registered
        /// in time.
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
