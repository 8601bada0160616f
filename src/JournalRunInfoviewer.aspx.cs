using System;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
    /// <summary>
    /// Represents the Journal Run Infoviewer page.
    /// </summary>
    public class JournalRunInfoviewer : Welririx.UI.Web.Controls.InfoViewerPage
    {
        /// <summary>
        /// Host page for the journal run tabs. tpJournalRun must keep this ID, because the applet
        /// fills tabs in a pane it refers to as "tpJournalRun".
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar nbJournalRunInfoviewer;
        protected Welririx.UI.Web.Controls.TabPane tpJournalRun;
        protected Welririx.UI.Web.Controls.TabPage tpExceptions;
        protected Welririx.UI.Web.Controls.TabPage tpComments;
        protected Welririx.UI.Web.Controls.MenuCommand menuCommand2;
        protected Welririx.UI.Web.Controls.GroupArea gaBillRun;
        protected Welririx.UI.Web.Controls.EditBox ebRunNumber;

        #region Event Methods

        /// <summary>
        /// Load the page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e) { }

        #endregion

        #region Web Form Designer generated code
        /// <summary>
        /// The Load handler is attached before base.OnInit, the same order the designer uses in the
        /// tab controls.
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
