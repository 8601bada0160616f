// Stand-in for the applet platform's shell (not available), kept plain: applet.axd opens an applet
// of the session, the pages serve it, run the rules that the page script posts and send back the
// filled regions, the commands and the messages of failed results.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Compilation;
using System.Web.Script.Serialization;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.Core.ServerApplication.MessageBroker;
using Welririx.Debugging.Formats;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
    /// <summary>
    /// A page serving the applet of the session named by the query's applet. A post runs the rule
    /// __rule raised by __source with the keys __args (comma separated).
    /// </summary>
    public class AppletPage : Page
    {
        private const string m_Script = @"(function(){var f=document.forms[0];
function apply(d){JSON.parse(d.getElementById('__cmds').textContent).forEach(function(c){var a=c.a,e=document.getElementById(a[0]);
if(c.c=='SetControlValue'&&e)e.value=a[1];
if(c.c=='SetValidationMsg'&&e){var m=document.getElementById(a[0]+'_msg')||e.parentNode.appendChild(document.createElement('b'));m.id=a[0]+'_msg';m.textContent=a[1];}
if(c.c=='ShowMessageBox')alert(a[0]);
if(c.c=='OpenWindow'&&!window.open(a[0],'_blank','width='+a[1]+',height='+a[2]))location.href=a[0];});}
function post(rule,source,args){var d=new FormData(f);d.set('__rule',rule);d.set('__source',source||'');d.set('__args',args||'');
fetch(location.href,{method:'POST',body:d}).then(function(r){return r.text();}).then(function(t){var n=new DOMParser().parseFromString(t,'text/html');
n.querySelectorAll('[data-filled]').forEach(function(x){var o=document.getElementById(x.id);if(o)o.replaceWith(document.importNode(x,true));});
var v=n.getElementById('__VIEWSTATE');if(v)document.getElementById('__VIEWSTATE').value=v.value;apply(n);});}
document.addEventListener('click',function(e){var t=e.target.closest('[data-rule]');if(t&&t.dataset.rule)post(t.dataset.rule,t.dataset.source,t.dataset.args);});
document.querySelectorAll('[data-auto]').forEach(function(x){setInterval(function(){post(x.dataset.auto,x.id);},+x.dataset.interval);});
apply(document);})();";

        private readonly List<Command> m_Commands = new List<Command>();
        private Result m_Result = Result.Success;

        internal Applet Applet { get; set; }

        public Result AddCommand(Command p_Command)
        {
            m_Commands.Add(p_Command);
            return Result.Success;
        }

        internal static IEnumerable<Control> Walk(Control p_Control)
        {
            return new[] { p_Control }.Concat(p_Control.Controls.Cast<Control>().SelectMany(Walk));
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Applet = Applet ?? (Applet)Session[Welririx.UI.Web.Service.AppletHost.SessionKey(Request.QueryString["applet"])];
            Applet.Page = this;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            m_Result += IsPostBack ? RunRule(Request.Form["__rule"], Request.Form["__source"], Request.Form["__args"]) : FirstLoad();
        }

        protected virtual Result FirstLoad()
        {
            return Result.Success;
        }

        /// <summary>
        /// A button whose ValidatesPageControls is set validates the page first: a SearchRange whose
        /// From is after its To gets a validation message and the rule is not run.
        /// </summary>
        protected Result RunRule(string p_sRule, string p_sSource, string p_sArgs)
        {
            Button oButton = FindControl(p_sSource) as Button;
            if (oButton != null && oButton.ValidatesPageControls)
            {
                SearchRange[] oInvalid = Walk(this).OfType<SearchRange>().Where(r => !r.IsValid).ToArray();
                foreach (SearchRange oRange in oInvalid)
                {
                    AddCommand(new CmdSetValidationMsg(oRange.ClientID, "From is after To."));
                }
                if (oInvalid.Length > 0)
                {
                    return Result.Success;
                }
            }
            Applet.VContext.SourceID = p_sSource;
            MethodInfo oRule = Applet.GetType().GetMethod(p_sRule);
            try
            {
                return (Result)oRule.Invoke(Applet, oRule.GetParameters().Length == 0 ? null : new object[] { p_sArgs.Split(',') });
            }
            catch (TargetInvocationException x) when (x.InnerException is ResultException)
            {
                return ((ResultException)x.InnerException).Result;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            string sCommands = new JavaScriptSerializer().Serialize(m_Commands.Select(c => new { c = c.Name, a = c.Args }));
            Form.Controls.Add(new LiteralControl(ResultFormatter.ToHtml(m_Result) + "<script type=\"application/json\" id=\"__cmds\">" + sCommands + "</script><script>" + m_Script + "</script>"));
        }
    }
}

namespace Welririx.UI.Web.Controls
{
    /// <summary>
    /// The page of an infoviewer window; on first load it fills its first tab as a click would.
    /// </summary>
    public class InfoViewerPage : AppletPage
    {
        protected override Result FirstLoad()
        {
            TabPane oPane = Walk(this).OfType<TabPane>().First();
            TabPage oTab = oPane.Controls.OfType<TabPage>().First();
            return RunRule(oTab.Rule, oPane.UniqueID, oTab.ID);
        }
    }
}

namespace Welririx.UI.Web.Service
{
    /// <summary>
    /// applet.axd?applet=full type name: opens the session's applet of that type (reused after
    /// CleanUpStateSettings), with the query's key, keys, id and config; a post runs a rule.
    /// </summary>
    public class AppletHost : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable
        {
            get { return false; }
        }

        internal static string SessionKey(string p_sType)
        {
            return "Applet:" + p_sType;
        }

        public void ProcessRequest(HttpContext p_Context)
        {
            string sKey = SessionKey(p_Context.Request.QueryString["applet"]);
            Applet oApplet = (Applet)p_Context.Session[sKey];
            if (oApplet == null)
            {
                p_Context.Session[sKey] = oApplet = (Applet)Activator.CreateInstance(BuildManager.GetType(p_Context.Request.QueryString["applet"], true));
            }
            else if (p_Context.Request.HttpMethod == "GET")
            {
                oApplet.Reopen();
            }
            new HostPage { Applet = oApplet }.ProcessRequest(p_Context);
        }
    }

    /// <summary>
    /// The shell's page: an .ascx view of the applet (a search applet's with the navigation bar
    /// SearchDefaultNavBar) and, for a task applet, its TaskConfig.
    /// </summary>
    internal class HostPage : AppletPage
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            HtmlForm oForm = new HtmlForm();
            Controls.Add(new LiteralControl("<!DOCTYPE html><html><head><title>" + Applet.GetType().Name + "</title></head><body>"));
            Controls.Add(oForm);
            Controls.Add(new LiteralControl("</body></html>"));
            if (Applet is SearchApplet)
            {
                NavigationBar oBar = new NavigationBar { ID = "SearchDefaultNavBar" };
                oBar.Controls.Add(new Button { ID = "SearchSelectButton", Text = "Select" });
                oBar.Controls.Add(new Button { ID = "SearchSearchButton", Text = "Search", Rule = "Search" });
                oForm.Controls.Add(oBar);
            }
            if (Applet.ViewUrl.EndsWith(".ascx"))
            {
                oForm.Controls.Add(LoadControl(Applet.ViewUrl));
            }
        }

        protected override Result FirstLoad()
        {
            Result result = Applet.Open(Request.QueryString);
            ITaskApplet oTask = Applet as ITaskApplet;
            if (oTask != null)
            {
                Form.Controls.Add(new LiteralControl("<pre id=\"TaskConfig\">" + HttpUtility.HtmlEncode(oTask.TaskConfig) + "</pre>"));
            }
            return result;
        }
    }
}

namespace Welririx.Debugging.Formats
{
    public static class ResultFormatter
    {
        /// <summary>
        /// The messages of a failed result as the page's error region.
        /// </summary>
        public static string ToHtml(Result p_Result)
        {
            return "<div id=\"__errors\" data-filled=\"1\">" + (p_Result.IsSuccess ? "" : string.Concat(p_Result.Messages.Select(m => "<p>" + m.Severity + ": " + HttpUtility.HtmlEncode(m.Text) + "</p>"))) + "</div>";
        }
    }
}
