/*
 * Code-behind for the user control of the journal-run task settings page; its Page_Load handler
 * does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.Billing
{
	public class CreateJournalRunTaskManager : System.Web.UI.UserControl
	{
	

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
