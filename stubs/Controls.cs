// Stand-in for the applet platform (not available): the controls of the views and the client
// commands, written from what the journal run screens call. Controls marked data-filled are the
// regions that the page script swaps in after a rule; data-rule elements post their rule.
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
    public class EditBox : Control
    {
        /// <summary>
        /// Column of the search table that a search selects equal to the text.
        /// </summary>
        public string Column { get; set; }
        public string Label { get; set; }

        public string Text
        {
            get { return Page.Request.Form[UniqueID]; }
        }

        protected override void Render(HtmlTextWriter p_Writer)
        {
            p_Writer.Write("<label>{0} <input id=\"{1}\" name=\"{2}\" value=\"{3}\"></label> ", Label, ClientID, UniqueID, HttpUtility.HtmlAttributeEncode(Text));
        }
    }

    public class SearchRange : Control
    {
        /// <summary>
        /// Column of the search table that a search selects between From and To.
        /// </summary>
        public string Column { get; set; }
        public string Label { get; set; }

        public string From
        {
            get { return Page.Request.Form[UniqueID + "$From"]; }
        }

        public string To
        {
            get { return Page.Request.Form[UniqueID + "$To"]; }
        }

        /// <summary>
        /// Invalid when From is after To: as numbers when both are numbers, else as text.
        /// </summary>
        public bool IsValid
        {
            get
            {
                double dFrom, dTo;
                if (string.IsNullOrEmpty(From) || string.IsNullOrEmpty(To))
                {
                    return true;
                }
                if (double.TryParse(From, out dFrom) && double.TryParse(To, out dTo))
                {
                    return dFrom <= dTo;
                }
                return string.CompareOrdinal(From, To) <= 0;
            }
        }

        protected override void Render(HtmlTextWriter p_Writer)
        {
            p_Writer.Write("<label>{0} <input id=\"{1}\" name=\"{2}$From\" value=\"{3}\"> to <input name=\"{2}$To\" value=\"{4}\"></label> ", Label, ClientID, UniqueID, HttpUtility.HtmlAttributeEncode(From), HttpUtility.HtmlAttributeEncode(To));
        }
    }

    public class GroupArea : Control
    {
        public string Text { get; set; }

        protected override void Render(HtmlTextWriter p_Writer)
        {
            p_Writer.Write("<fieldset id=\"{0}\"><legend>{1}</legend>", ClientID, Text);
            RenderChildren(p_Writer);
            p_Writer.Write("</fieldset>");
        }
    }

    public class GridColumn
    {
        public string ID { get; private set; }
        public string Header { get; private set; }

        /// <summary>
        /// Columns written "ID:Header,ID:Header"; a column without a header shows its ID.
        /// </summary>
        public static List<GridColumn> Parse(string p_sColumns)
        {
            return (p_sColumns ?? "").Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Split(':')).Select(a => new GridColumn { ID = a[0], Header = a[a.Length - 1] }).ToList();
        }
    }

    /// <summary>
    /// The posted state of a grid: its columns.
    /// </summary>
    public class GridState
    {
        public GridState(string p_sColumns)
        {
            Columns = GridColumn.Parse(p_sColumns);
        }

        public List<GridColumn> Columns { get; private set; }
    }

    /// <summary>
    /// Lists rows of a DataTable or of a FreeFormPager; a pager's grid sorts by a column click.
    /// </summary>
    public class Grid : Control
    {
        internal const string PagerState = "GridPager:";
        internal const string ColumnsField = "_columns";
        private DataTable m_Rows;
        private FreeFormPager m_Pager;

        public string Table { get; set; }
        public string Columns { get; set; }

        public Result AddData(object p_objData)
        {
            m_Pager = p_objData as FreeFormPager;
            if (m_Pager != null)
            {
                ((AppletPage)Page).Applet.SaveStateValue(PagerState + ClientID, m_Pager);
                p_objData = m_Pager.Fetch();
            }
            m_Rows = (DataTable)p_objData;
            return Result.Success;
        }

        protected override void Render(HtmlTextWriter p_Writer)
        {
            List<GridColumn> lstColumns = GridColumn.Parse(Columns);
            p_Writer.Write("<table id=\"{0}\"{1}><tr>", ClientID, m_Rows == null ? "" : " data-filled=\"1\"");
            foreach (GridColumn oColumn in lstColumns)
            {
                if (m_Pager == null)
                {
                    p_Writer.Write("<th>{0}</th>", oColumn.Header);
                    continue;
                }
                PagerSort oSort = (m_Pager.CurrentSort ?? new PagerSort[0]).FirstOrDefault();
                bool bAscending = oSort != null && oSort.Field == oColumn.ID && oSort.Direction == OrderByDirection.Asc;
                p_Writer.Write("<th data-rule=\"SortGrid\" data-source=\"{0}\" data-args=\"{1},{2}\">{3}</th>", ClientID, oColumn.ID, bAscending ? "Desc" : "Asc", oColumn.Header);
            }
            p_Writer.Write("</tr>");
            foreach (DataRow oRow in m_Rows == null ? new DataRow[0] : m_Rows.Select())
            {
                p_Writer.Write("<tr>");
                foreach (GridColumn oColumn in lstColumns)
                {
                    p_Writer.Write("<td>{0}</td>", HttpUtility.HtmlEncode(oRow[oColumn.ID]));
                }
                p_Writer.Write("</tr>");
            }
            p_Writer.Write("</table><input type=\"hidden\" name=\"{0}{1}\" value=\"{2}\">", ClientID, ColumnsField, HttpUtility.HtmlAttributeEncode(Columns));
        }
    }

    /// <summary>
    /// Tabs of the TabPage children; only the tab page filled in this request is drawn, and the
    /// pane is then a region to swap in. A click on the tab shown runs SelectedTabRule.
    /// </summary>
    public class TabPane : Control
    {
        public string SelectedTabRule { get; set; }

        public TabPage Shown { get; set; }

        protected override void Render(HtmlTextWriter p_Writer)
        {
            p_Writer.Write("<div id=\"{0}\"{1}><div>", ClientID, Shown == null ? "" : " data-filled=\"1\"");
            foreach (TabPage oTab in Controls.OfType<TabPage>())
            {
                p_Writer.Write("<button type=\"button\" data-rule=\"{0}\" data-source=\"{1}\" data-args=\"{2}\"{3}>{4}</button>", oTab == Shown ? SelectedTabRule : oTab.Rule, UniqueID, oTab.ID, oTab == Shown ? " disabled" : "", oTab.Text);
            }
            p_Writer.Write("</div>");
            if (Shown != null)
            {
                Shown.RenderControl(p_Writer);
            }
            p_Writer.Write("</div>");
        }
    }

    public class TabPage : Control
    {
        public string Text { get; set; }
        public string Rule { get; set; }
    }

    public class NavigationBar : Control
    {
        protected override void Render(HtmlTextWriter p_Writer)
        {
            p_Writer.Write("<div id=\"{0}\">", ClientID);
            RenderChildren(p_Writer);
            p_Writer.Write("</div>");
        }
    }

    public class Button : Control
    {
        public string Text { get; set; }
        public string Rule { get; set; }

        /// <summary>
        /// The page is validated before the rule runs; kept in view state.
        /// </summary>
        public bool ValidatesPageControls
        {
            get { return ViewState["ValidatesPageControls"] != null; }
            set { ViewState["ValidatesPageControls"] = value ? (object)true : null; }
        }

        protected override void Render(HtmlTextWriter p_Writer)
        {
            p_Writer.Write("<button type=\"button\" id=\"{0}\" data-rule=\"{1}\" data-source=\"{2}\">{3}</button> ", ClientID, Rule, UniqueID, Text);
        }
    }

    public class MenuCommand : Control { }

    /// <summary>
    /// Posts its rule every Interval milliseconds while the page is open.
    /// </summary>
    public class AutoService : Control
    {
        public string Rule { get; set; }
        public int Interval { get; set; }

        protected override void Render(HtmlTextWriter p_Writer)
        {
            p_Writer.Write("<span id=\"{0}\" data-auto=\"{1}\" data-interval=\"{2}\"></span>", ClientID, Rule, Interval);
        }
    }

    /// <summary>
    /// Adds text templates and labels (label text is HTML) under its current parent.
    /// </summary>
    public class DynamicGUI
    {
        public enum ControlAlignment { alignLeft, alignRight }

        private readonly Control m_Root;
        private Control m_Parent;

        public DynamicGUI(Control p_Root)
        {
            m_Root = m_Parent = p_Root;
        }

        public Result AddTextTemplate(string p_sID, string p_sFormat, int p_iWidth, bool p_bVisible)
        {
            m_Parent.Controls.Add(new Panel { ID = p_sID, Width = p_iWidth, Visible = p_bVisible });
            return Result.Success;
        }

        public void SetParent(string p_sID)
        {
            m_Parent = m_Root.ID == p_sID ? m_Root : m_Root.FindControl(p_sID);
        }

        public Result AddLabel(string p_sID, string p_sText, string p_sCssClass, bool p_bVisible, ControlAlignment p_Alignment, bool p_bWrap, int p_iWidth, string p_sToolTip)
        {
            m_Parent.Controls.Add(new Label { ID = p_sID, Text = p_sText, CssClass = p_sCssClass, Visible = p_bVisible, Width = p_iWidth, ToolTip = p_sToolTip });
            return Result.Success;
        }
    }
}

namespace Welririx.Core.ServerApplication.MessageBroker
{
    /// <summary>
    /// A command that goes out with the response; the page script applies it in the browser.
    /// </summary>
    public class Command
    {
        public Command(string p_sName, params object[] p_objArgs)
        {
            Name = p_sName;
            Args = p_objArgs;
        }

        public string Name { get; private set; }
        public object[] Args { get; private set; }
    }

    public class CmdSetControlValue : Command
    {
        public CmdSetControlValue(string p_sClientID, string p_sValue) : base("SetControlValue", p_sClientID, p_sValue) { }
    }

    public class CmdSetValidationMsg : Command
    {
        public CmdSetValidationMsg(string p_sClientID, string p_sMessage) : base("SetValidationMsg", p_sClientID, p_sMessage) { }
    }

    public class CmdShowMessageBox : Command
    {
        public enum MessageBoxType { Warning }

        public CmdShowMessageBox(string p_sMessage, MessageBoxType p_Type) : base("ShowMessageBox", p_sMessage, p_Type.ToString()) { }
    }
}
