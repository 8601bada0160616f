// Stand-in for the applet platform (not available): the applet bases, written from what the journal
// run screens call. An applet lives in the session; the host (Host.cs) opens it and runs its rules.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Web.Compilation;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.ServerApplication;
using Welririx.Core.ServerApplication.MessageBroker;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.UI
{
    public class VisualContext
    {
        /// <summary>
        /// ID of the control that raised the rule being run.
        /// </summary>
        public string SourceID { get; set; }
    }

    public abstract class Applet
    {
        private const string m_SVDecoratorId = "DecoratorId";
        private readonly Dictionary<string, object> m_State = new Dictionary<string, object>();

        public ComponentList CompList { get; } = new ComponentList();

        public VisualContext VContext { get; } = new VisualContext();

        /// <summary>
        /// The page serving the applet in the current request.
        /// </summary>
        public AppletPage Page { get; internal set; }

        public IPrincipal CurrentUser
        {
            get { return HttpContext.Current.User; }
        }

        protected string PagePath
        {
            get { return "~"; }
        }

        protected abstract string PageUrl { get; }

        internal string ViewUrl
        {
            get { return PageUrl; }
        }

        protected virtual Result SetDefaultValues()
        {
            return Result.Success;
        }

        protected virtual void CleanUpStateSettings() { }

        protected virtual Result InitialLoad()
        {
            return Result.Success;
        }

        public virtual Result OnValidate()
        {
            return Result.Success;
        }

        /// <summary>
        /// Opening by the host: defaults, the init that the applet's kind takes, then InitialLoad.
        /// </summary>
        internal Result Open(NameValueCollection p_Query)
        {
            Result result = SetDefaultValues();
            result += InitKind(p_Query);
            return result + InitialLoad();
        }

        internal void Reopen()
        {
            CleanUpStateSettings();
        }

        internal virtual Result InitKind(NameValueCollection p_Query)
        {
            ITaskApplet task = this as ITaskApplet;
            return task == null ? Result.Success : task.InitViewEx(p_Query["key"], p_Query["id"], p_Query["config"]) + task.OnValidate();
        }

        public object GetStateValue(string p_sKey)
        {
            object objValue;
            m_State.TryGetValue(p_sKey, out objValue);
            return objValue;
        }

        public void SaveStateValue(string p_sKey, object p_objValue)
        {
            m_State[p_sKey] = p_objValue;
        }

        public void ClearStateValue(string p_sKey)
        {
            m_State.Remove(p_sKey);
        }

        public object NewComponent(string p_sMoniker, IPrincipal p_User)
        {
            return Activator.CreateInstance(BuildManager.GetType(p_sMoniker, true));
        }

        public Control FindControl(string p_sID)
        {
            return AppletPage.Walk(Page).FirstOrDefault(c => c.ID == p_sID);
        }

        /// <summary>
        /// The client id of a control of the applet's views: the DecoratorId state, then the ID.
        /// </summary>
        public string GetDecoratedName(string p_sID)
        {
            return Converter.CastToString(GetStateValue(m_SVDecoratorId)) + p_sID;
        }

        public object GetControlValue(string p_sName)
        {
            return Page.Request.Form[p_sName];
        }

        /// <summary>
        /// The posted value whose name contains the ID, made into a T.
        /// </summary>
        public T GetControlValContaining<T>(string p_sID)
        {
            string sName = Page.Request.Form.AllKeys.FirstOrDefault(k => k != null && k.Contains(p_sID));
            return (T)Activator.CreateInstance(typeof(T), sName == null ? null : Page.Request.Form[sName]);
        }

        public Result LoadLocalString(ref string p_sText, string p_sID)
        {
            return DataStorage.Strings.LoadLocalString(ref p_sText, this, p_sID);
        }

        /// <summary>
        /// Queues the opening of the window of a page that serves this applet; from that page itself
        /// there is nothing to open.
        /// </summary>
        public Result OpenWindow(string p_sUrl, int p_iWidth, int p_iHeight)
        {
            if (Page is InfoViewerPage)
            {
                return Result.Success;
            }
            return Page.AddCommand(new Command("OpenWindow", VirtualPathUtility.ToAbsolute(p_sUrl) + "?applet=" + GetType().FullName, p_iWidth, p_iHeight));
        }

        public Result OpenMessageBox(string p_sMessage, CmdShowMessageBox.MessageBoxType p_Type)
        {
            return Page.AddCommand(new CmdShowMessageBox(p_sMessage, p_Type));
        }

        /// <summary>
        /// Rule of a grid's column click: fetches the grid's pager again sorted by that column
        /// (keys: field, direction) and sends the grid back.
        /// </summary>
        public Result SortGrid(params object[] p_objKeys)
        {
            FreeFormPager oPager = (FreeFormPager)GetStateValue(Grid.PagerState + VContext.SourceID);
            oPager.CurrentSort = new[] { new PagerSort(Converter.CastToString(p_objKeys[0]), Converter.CastToString(p_objKeys[1]) == "Desc" ? OrderByDirection.Desc : OrderByDirection.Asc) };
            Grid oGrid = new Grid { ID = VContext.SourceID, Columns = Converter.CastToString(GetControlValue(VContext.SourceID + Grid.ColumnsField)) };
            Page.Form.Controls.Add(oGrid);
            return oGrid.AddData(oPager);
        }
    }

    public abstract class ContainedVisualApplet : Applet
    {
        public Result InitViewEx(object p_Key, string p_Id)
        {
            return Result.Success;
        }
    }

    public static class ServerApplication
    {
        public static LocalStrings Strings
        {
            get { return DataStorage.Strings; }
        }

        /// <summary>
        /// Creates the class named as T without its leading I, in T's namespace and assembly.
        /// </summary>
        public static T NewComponent<T>(IPrincipal p_User)
        {
            Type type = typeof(T);
            return (T)Activator.CreateInstance(type.Assembly.GetType(type.Namespace + "." + type.Name.Substring(1), true));
        }
    }
}

namespace Welririx.UI.Web
{
    public abstract class InfoViewerApplet : Welririx.UI.Applet
    {
        private const string m_SVKey = "InfoViewerKey";
        private const string m_SVKeys = "InfoViewerKeys";

        public virtual Result InitView(object p_objKey)
        {
            return Result.Success;
        }

        protected Result InitInfoViewer(object p_objKey, string p_sComponentID)
        {
            SaveStateValue(m_SVKey, p_objKey);
            return Result.Success;
        }

        protected virtual Result InitialLoad(string p_TabId)
        {
            return Result.Success;
        }

        public virtual Result InfoNextButtonClicked(object p_objKey, bool p_bWindowClosed)
        {
            return InitView(p_objKey);
        }

        public virtual Result InfoPreviousButtonClicked(object p_objKey, bool p_bWindowClosed)
        {
            return InitView(p_objKey);
        }

        /// <summary>
        /// Rules of the Next and Previous buttons: the neighbour of the current key in the keys list
        /// the viewer was opened with; at either end nothing happens.
        /// </summary>
        public Result InfoNext()
        {
            string sKey = Neighbour(1);
            return sKey == null ? Result.Success : InfoNextButtonClicked(sKey, false);
        }

        public Result InfoPrevious()
        {
            string sKey = Neighbour(-1);
            return sKey == null ? Result.Success : InfoPreviousButtonClicked(sKey, false);
        }

        private string Neighbour(int p_iStep)
        {
            string[] sKeys = (string[])GetStateValue(m_SVKeys);
            int i = Array.IndexOf(sKeys, Converter.CastToString(GetStateValue(m_SVKey)));
            return i < 0 || i + p_iStep < 0 || i + p_iStep >= sKeys.Length ? null : sKeys[i + p_iStep];
        }

        internal override Result InitKind(NameValueCollection p_Query)
        {
            SaveStateValue(m_SVKeys, (p_Query["keys"] ?? "").Split(','));
            return InitView(p_Query["key"]);
        }

        /// <summary>
        /// Loads the view into the tab page of the pane and shows it, then runs InitialLoad(tab).
        /// The view's client ids start with the DecoratorId state.
        /// </summary>
        public Result FillTab(string p_sPaneID, string p_sTabPageID, string p_sUrl)
        {
            TabPane oPane = (TabPane)Page.FindControl(p_sPaneID);
            TabPage oTab = (TabPage)oPane.FindControl(p_sTabPageID);
            Control oView = Page.LoadControl(p_sUrl);
            oView.ID = GetDecoratedName("").TrimEnd('_');
            oView.EnableViewState = false;
            oTab.Controls.Clear();
            oTab.Controls.Add(oView);
            oPane.Shown = oTab;
            return InitialLoad(p_sTabPageID);
        }
    }
}

namespace Welririx.Search
{
    /// <summary>
    /// Base of the search screens: the Search rule lists the rows of the view's grid table that the
    /// filled criteria select; the last result stays in state until CleanUpStateSettings.
    /// </summary>
    public abstract class SearchApplet : Welririx.UI.Applet
    {
        private const string m_SVResult = "SearchResult";

        public virtual Result InitView()
        {
            return Result.Success;
        }

        protected Result InitView(bool p_bSelfNavigation, string p_sPageUrl)
        {
            return Result.Success;
        }

        internal override Result InitKind(NameValueCollection p_Query)
        {
            return InitView();
        }

        protected override Result InitialLoad()
        {
            DataTable oResult = GetStateValue(m_SVResult) as DataTable;
            return oResult == null ? Result.Success : ResultGrid.AddData(oResult);
        }

        protected override void CleanUpStateSettings()
        {
            ClearStateValue(m_SVResult);
        }

        private Grid ResultGrid
        {
            get { return AppletPage.Walk(Page).OfType<Grid>().First(); }
        }

        /// <summary>
        /// An EditBox selects its column equal to its text, a SearchRange between its ends (either
        /// may be empty); the values go in as parameters.
        /// </summary>
        public Result Search()
        {
            List<string> lstWhere = new List<string>();
            List<object> lstValues = new List<object>();
            foreach (Control oControl in AppletPage.Walk(Page))
            {
                EditBox oEditBox = oControl as EditBox;
                SearchRange oRange = oControl as SearchRange;
                if (oEditBox != null)
                {
                    AddCriterion(oEditBox.Column, " = ", oEditBox.Text, lstWhere, lstValues);
                }
                if (oRange != null)
                {
                    AddCriterion(oRange.Column, " >= ", oRange.From, lstWhere, lstValues);
                    AddCriterion(oRange.Column, " <= ", oRange.To, lstWhere, lstValues);
                }
            }
            Grid oGrid = ResultGrid;
            DataTable oResult = DataStorage.Query("SELECT " + string.Join(", ", GridColumn.Parse(oGrid.Columns).Select(c => c.ID)) + " FROM " + oGrid.Table
                + (lstWhere.Count > 0 ? " WHERE " + string.Join(" AND ", lstWhere) : ""), lstValues.ToArray());
            SaveStateValue(m_SVResult, oResult);
            return oGrid.AddData(oResult);
        }

        private static void AddCriterion(string p_sColumn, string p_sOperator, string p_sValue, List<string> p_lstWhere, List<object> p_lstValues)
        {
            if (!string.IsNullOrEmpty(p_sColumn) && !string.IsNullOrEmpty(p_sValue))
            {
                p_lstWhere.Add(p_sColumn + p_sOperator + "@p" + p_lstValues.Count);
                p_lstValues.Add(p_sValue);
            }
        }
    }
}
