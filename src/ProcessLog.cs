using Welririx.Core.Data.Paging;

namespace Welririx.Billing.BillingCommon
{
    /// <summary>
    /// Process type of a row of the user exception table.
    /// </summary>
    public enum UserExceptionProcessType
    {
        Journal = 1
    }

    public static class ProcessLog
    {
        /// <summary>
        /// A pager over the system exceptions that a process recorded.
        /// </summary>
        public static FreeFormPager GetSystemExceptions(int p_iProcessKey, UserExceptionProcessType p_ProcessType)
        {
            return new FreeFormPager("SELECT EXCEPTIONDATETIME, EXCEPTIONTEXT FROM USEREXCEPTION WHERE PROCESSTYPE = @p0 AND PROCESSKEY = @p1", (int)p_ProcessType, p_iProcessKey);
        }
    }
}
