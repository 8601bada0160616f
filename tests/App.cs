/*
 * Starts the app once for every test class of the "app" collection and drives it over HTTP the way
 * the page script would. App copies the settings into a fresh temporary folder and points
 * JournalDatabase and BillingBatchManagerSettings there before starting run.sh, so the server
 * inherits them and DataStorage in the test process reads the same database. Browser keeps one
 * cookie session, opens applet URLs, follows OpenWindow commands and posts rules back to the last
 * opened URL.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Welririx.Core.Data;
using Xunit;

namespace Welririx.Billing.Tests
{
    /// <summary>
    /// The app started by run.sh on its own port, with its own database and settings file.
    /// </summary>
    public sealed class App : IDisposable
    {
        public const int Port = 18091;
        /// <summary>
        /// A new folder per App keeps the settings copy, database and server.log apart from any
        /// earlier run.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "journalrun-tests-" + Guid.NewGuid().ToString("N"));
        private readonly Process m_Server;

        public App()
        {
            // Four levels above the test output folder is taken as the root holding src and
            // run.sh.
            string sRoot = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
            Directory.CreateDirectory(m_Dir);
            File.Copy(Path.Combine(sRoot, "src/BillingBatchManager.config"), Settings);
            // Path.Combine drops the base folder when its second part is rooted, so SettingPath
            // returns these absolute paths unchanged.
            Environment.SetEnvironmentVariable("JournalDatabase", Path.Combine(m_Dir, "journal.db"));
            Environment.SetEnvironmentVariable("BillingBatchManagerSettings", Settings);
            // exec makes run.sh take over the bash process, so m_Server.Id is the process that
            // Dispose kills.
            m_Server = Process.Start(new ProcessStartInfo("bash", "-c \"exec ./run.sh " + Port + " > " + m_Dir + "/server.log 2>&1\"") { WorkingDirectory = sRoot, UseShellExecute = false });
            // Up to 120 tries half a second apart, about a minute. Any answer except 502 counts as
            // ready, and a refused connection surfaces from .Result as AggregateException and is
            // retried.
            for (int i = 0; i < 120; i++)
            {
                try
                {
                    using (HttpClient oClient = new HttpClient())
                    {
                        if (oClient.GetAsync("http://127.0.0.1:" + Port + "/").Result.StatusCode != HttpStatusCode.BadGateway) return;
                    }
                }
                catch (AggregateException) { }
                Thread.Sleep(500);
            }
            throw new TimeoutException("run.sh did not serve; see " + m_Dir + "/server.log");
        }

        public string Settings
        {
            get { return Path.Combine(m_Dir, "BillingBatchManager.config"); }
        }

        public static void Insert(string p_sTable, params object[] p_objValues)
        {
            string[] sParameters = new string[p_objValues.Length];
            for (int i = 0; i < sParameters.Length; i++) sParameters[i] = "@p" + i;
            DataStorage.Query("INSERT INTO " + p_sTable + " VALUES (" + string.Join(", ", sParameters) + ")", p_objValues);
        }

        public void Dispose()
        {
            Process.Start("kill", m_Server.Id.ToString()).WaitForExit();
            m_Server.WaitForExit();
            // The folder is deleted only after the server has exited.
            Directory.Delete(m_Dir, true);
        }
    }

    /// <summary>
    /// xUnit builds one App for all classes marked with this collection, runs them one after
    /// another and disposes the App at the end.
    /// </summary>
    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<App> { }

    /// <summary>
    /// A user's browser: its session cookie, the page shown and the posts its script makes.
    /// </summary>
    public class Browser
    {
        /// <summary>
        /// The cookie container keeps the session cookie, so each Browser has its own session and
        /// therefore its own applets.
        /// </summary>
        private readonly HttpClient m_Client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri("http://127.0.0.1:" + App.Port) };
        private string m_sUrl;

        public string Html { get; private set; }

        public string Open(string p_sUrl)
        {
            m_sUrl = p_sUrl;
            return Html = m_Client.GetStringAsync(p_sUrl).Result;
        }

        /// <summary>
        /// Opens the window that the page's OpenWindow command names.
        /// </summary>
        public string OpenWindow()
        {
            // Takes the first URL of an OpenWindow command in the current page's __cmds JSON.
            return Open(Regex.Match(Html, "\"OpenWindow\",\"a\":\\[\"([^\"]+)\"").Groups[1].Value);
        }

        /// <summary>
        /// The posted name of the field whose name ends with the suffix.
        /// </summary>
        public string Field(string p_sSuffix)
        {
            // Posted names carry their containers' prefixes, so they are found by suffix; the
            // first match wins.
            return Regex.Match(Html, "name=\"([^\"]*" + Regex.Escape(p_sSuffix) + ")\"").Groups[1].Value;
        }

        public string Post(string p_sRule, string p_sSource, string p_sArgs = "", params string[] p_sFields)
        {
            Dictionary<string, string> oForm = new Dictionary<string, string>
            {
                { "__VIEWSTATE", Regex.Match(Html, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value },
                { "__rule", p_sRule }, { "__source", p_sSource }, { "__args", p_sArgs }
            };
            // Hidden _columns fields are decoded from their HTML attributes and sent back on every
            // post. Fields a test does not pass are not sent.
            foreach (Match oHidden in Regex.Matches(Html, "type=\"hidden\" name=\"([^\"]*_columns)\" value=\"([^\"]*)\""))
            {
                oForm[oHidden.Groups[1].Value] = WebUtility.HtmlDecode(oHidden.Groups[2].Value);
            }
            // Name and value pairs; a pair overrides an earlier field of the same name.
            for (int i = 0; i < p_sFields.Length; i += 2)
            {
                oForm[p_sFields[i]] = p_sFields[i + 1];
            }
            // The reply becomes Html, so the next call reads the new page and its view state.
            return Html = m_Client.PostAsync(m_sUrl, new FormUrlEncodedContent(oForm)).Result.Content.ReadAsStringAsync().Result;
        }
    }
}
