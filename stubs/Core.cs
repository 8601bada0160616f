// Stand-in for the applet platform (not available): results, conversions, components and the task
// applet contract, written from what the journal run screens call.
using System;
using System.Collections.Generic;
using System.Globalization;
using Welririx.Debugging;

namespace Welririx.Core
{
    public enum ResultSeverity { Warning, Error }

    /// <summary>
    /// Outcome of a call: a list of messages; it is a success while no message is in it.
    /// </summary>
    public class Result
    {
        private readonly List<ResultMessage> m_Messages = new List<ResultMessage>();

        public Result() { }

        public Result(long p_lCode, ResultSeverity p_Severity, string p_sMessage)
        {
            m_Messages.Add(new ResultMessage(p_Severity, p_sMessage));
        }

        public Result(object p_objSource, long p_lCode, ResultSeverity p_Severity, string p_sMessage)
            : this(p_lCode, p_Severity, p_sMessage) { }

        public Result(long p_lCode, ResultSeverity p_Severity, Exception p_Exception)
            : this(p_lCode, p_Severity, p_Exception.Message) { }

        public static Result Success
        {
            get { return new Result(); }
        }

        public bool IsSuccess
        {
            get { return m_Messages.Count == 0; }
        }

        public IList<ResultMessage> Messages
        {
            get { return m_Messages; }
        }

        public static Result operator +(Result p_Left, Result p_Right)
        {
            Result result = new Result();
            result.m_Messages.AddRange(p_Left.m_Messages);
            result.m_Messages.AddRange(p_Right.m_Messages);
            return result;
        }
    }

    public class ResultException : Exception
    {
        public ResultException(Result p_Result) { Result = p_Result; }

        public Result Result { get; private set; }
    }

    public static class Converter
    {
        /// <summary>
        /// A number is truncated like a cast, a string is parsed; null or junk gives 0.
        /// </summary>
        public static int CastToInt(object p_objValue)
        {
            double dValue;
            if (p_objValue is string)
            {
                return double.TryParse((string)p_objValue, NumberStyles.Any, CultureInfo.InvariantCulture, out dValue) ? (int)dValue : 0;
            }
            try
            {
                return (int)Convert.ToDouble(p_objValue, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static string CastToString(object p_objValue)
        {
            return Convert.ToString(p_objValue, CultureInfo.InvariantCulture) ?? NullDefault.StringDefault;
        }
    }

    public static class NullDefault
    {
        public const string StringDefault = "";
        public const int IntDefault = 0;
        public const double DoubleDefault = 0;
    }
}

namespace Welririx.Debugging
{
    public class ResultMessage
    {
        public ResultMessage(Welririx.Core.ResultSeverity p_Severity, string p_sText)
        {
            Severity = p_Severity;
            Text = p_sText;
        }

        public Welririx.Core.ResultSeverity Severity { get; private set; }
        public string Text { get; private set; }
    }
}

namespace Welririx.Core.Business
{
    /// <summary>
    /// The components of an applet by ID; adding under an ID that is taken replaces the component.
    /// </summary>
    public class ComponentList
    {
        private readonly Dictionary<string, object> m_Components = new Dictionary<string, object>();

        public void Add(object p_objComponent, string p_sID)
        {
            m_Components[p_sID] = p_objComponent;
        }

        public object GetByID(string p_sID)
        {
            object objComponent;
            m_Components.TryGetValue(p_sID, out objComponent);
            return objComponent;
        }
    }
}

namespace Welririx.Core.BatchProcessing
{
    /// <summary>
    /// An applet that the batch manager hosts to edit the settings of a task.
    /// </summary>
    public interface ITaskApplet
    {
        Result InitViewEx(object p_Key, string p_Id, string p_sConfig);
        Result OnValidate();
        string TaskConfig { get; set; }
        string TaskConfigPageName { get; }
    }
}
