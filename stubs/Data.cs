// Stand-in for the applet platform (not available): settings, SQLite storage, local strings and the
// free-form pager, written from what the journal run screens call.
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Resources;
using Mono.Data.Sqlite;
using Welririx.Core.ServerApplication;

namespace Welririx.Core.Data
{
    public static class DataStorage
    {
        public static readonly LocalStrings Strings = new LocalStrings();

        /// <summary>
        /// A file named by a setting: the environment variable of that name, else the appSetting;
        /// a relative path is taken from the application's folder.
        /// </summary>
        public static string SettingPath(string p_sName)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Environment.GetEnvironmentVariable(p_sName) ?? ConfigurationManager.AppSettings[p_sName]);
        }

        /// <summary>
        /// Runs a statement on the database of the JournalDatabase setting; the values are bound to
        /// @p0, @p1, ... in order.
        /// </summary>
        public static DataTable Query(string p_sSql, params object[] p_objValues)
        {
            using (SqliteConnection oConnection = new SqliteConnection("Data Source=" + SettingPath("JournalDatabase")))
            {
                oConnection.Open();
                SqliteCommand oCommand = oConnection.CreateCommand();
                oCommand.CommandText = p_sSql;
                for (int i = 0; i < p_objValues.Length; i++)
                {
                    oCommand.Parameters.AddWithValue("@p" + i, p_objValues[i]);
                }
                DataTable oTable = new DataTable();
                using (IDataReader oReader = oCommand.ExecuteReader())
                {
                    oTable.Load(oReader);
                }
                return oTable;
            }
        }
    }
}

namespace Welririx.Core.ServerApplication
{
    public class LocalStrings
    {
        /// <summary>
        /// Reads a string of the owner's own .resx (embedded under the owner's full type name).
        /// </summary>
        public Result LoadLocalString(ref string p_sText, object p_objOwner, string p_sID)
        {
            string sText = new ResourceManager(p_objOwner.GetType()).GetString(p_sID);
            if (sText == null)
            {
                return new Result(p_objOwner, 0, ResultSeverity.Error, "Local string " + p_sID + " not found in LoadLocalString.");
            }
            p_sText = sText;
            return Result.Success;
        }
    }
}

namespace Welririx.Core.Data.Paging
{
    public enum OrderByDirection { Asc, Desc }

    public class PagerEventArgs : EventArgs { }

    public class PagerSort
    {
        public PagerSort(string p_sField, OrderByDirection p_Direction)
        {
            Field = p_sField;
            Direction = p_Direction;
        }

        public string Field { get; private set; }
        public OrderByDirection Direction { get; private set; }
    }

    /// <summary>
    /// A SELECT with its values; every fetch raises BeforePage, then runs the SELECT with OrderBy
    /// appended.
    /// </summary>
    public class FreeFormPager
    {
        private readonly string m_sSql;
        private readonly object[] m_objValues;

        public FreeFormPager(string p_sSql, params object[] p_objValues)
        {
            m_sSql = p_sSql;
            m_objValues = p_objValues;
        }

        public event EventHandler<PagerEventArgs> BeforePage;

        public string OrderBy { get; set; }

        public PagerSort[] CurrentSort { get; set; }

        public DataTable Fetch()
        {
            if (BeforePage != null)
            {
                BeforePage(this, new PagerEventArgs());
            }
            return Welririx.Core.Data.DataStorage.Query(m_sSql + OrderBy, m_objValues);
        }
    }
}
