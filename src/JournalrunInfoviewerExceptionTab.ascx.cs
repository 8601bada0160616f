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
    /// Represents the logic for the Exception Tab for JournalRun Infoviewer Applets 
    /// </summary>
    public class JournalrunInfoviewerExceptionTab : System.Web.UI.UserControl
    {
        /// <summary>
        /// Container for the system exception grid. JournalRunInfoviewerApplet binds a
        /// FreeFormPager to it when the Exception tab is rendered.
        /// </summary>
        protected Welririx.UI.Web.Controls.GroupArea gaExceptionDetail;

        /// <summary>
        /// Load the JournalRunInfoviewerExceptionTab.
        /// Please note that the Exception will be load by data binding from the Applet.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e) { }

        #region Web Form Designer generated code
        /// <summary>
        /// The Load handler is attached before base.OnInit runs, keeping the same order as the
        /// other journal run controls.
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
