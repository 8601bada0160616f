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
    /// Code-behind for the Batch Log tab. The tab's grid is filled by JournalRunInfoviewerApplet
    /// when that tab is rendered, so this class holds no loading logic.
    /// </summary>
    public class JournalrunInfoviewerBatchLogTab : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.GroupArea gaBatchLog;

        private void Page_Load(object sender, EventArgs e) { }

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent runs before base.OnInit so that the Load handler is attached before
        /// the control's Load event can fire.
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
