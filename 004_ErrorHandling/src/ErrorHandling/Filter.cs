using System;
using System.ServiceModel;

namespace LordaLia.WCFErrorHandlers
{
    /// <summary>
    /// Filters the unsafe framework exceptions into generic user-safe exceptions.
    /// </summary>
    public static class Filter
    {
        /// <summary>
        /// Filter result structure
        /// </summary>
        public class Result
        {
            /// <summary>
            /// Gets or sets the message.
            /// </summary>
            /// <value>
            /// The message.
            /// </value>
            public string Message { get; set; }
            /// <summary>
            /// Gets or sets the stack trace.
            /// </summary>
            /// <value>
            /// The stack trace.
            /// </value>
            public string StackTrace { get; set; }
            /// <summary>
            /// Gets or sets the type of the exception.
            /// </summary>
            /// <value>
            /// The type of the exception.
            /// </value>
            public string ExceptionType { get; set; }
        }

        private static Result MakeResult(string message, string type, string stack_trace, string issue_id)
        {
            // Only type names listed in settings keep their own message. All other types get a
            // fixed text, and the stack trace is always emptied.
            if (Properties.Settings.Default.UserReadableExceptionTypes.Contains(type))
            {
                return new Result() {Message = message, StackTrace = "", ExceptionType = type};
            }
            else if (type == "LordaLia.WebOffice.Errors.StorageLogControlException")
            {
                return new Result() { Message = "Помилка логічного контролю.", StackTrace = "", ExceptionType = type };
            }
            else
            {
                // Unlisted types also lose their type name. The issue id in the text lets a client
                // report be matched to the logged entry.
                return new Result() { Message = "Внутрішня помилка серверу.\n(Позначка часу: " + issue_id + ")", StackTrace = "", ExceptionType = "" };
            }
        }

        /// <summary>
        /// Filters the specified exception.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <returns></returns>
        public static Result Exception(Exception error)
        {
            // Ticks are 100 ns units, so two errors stamped within the same tick get the same id.
            var issue_id = DateTime.UtcNow.Ticks.ToString();
            // These keys are written onto the caller's exception, and Format's Append helpers
            // print them when the error is logged.
            error.Data["IssueID"] = issue_id;
            error.Data["Request"] = Format.Request();
            error.Data["DN"] = Format.DN();
            error.Data["IP"] = Format.IP();
            // A relayed fault carries the original type and message in Detail, so those are
            // filtered instead of the wrapper's.
            var exception_detail = error as FaultException<ExceptionDetail>;
            if (exception_detail != null)
            {
                var d = exception_detail.Detail;
                return MakeResult(d.Message, d.Type, d.StackTrace, issue_id);
            } else
            {
                var type = error.GetType().FullName;
                return MakeResult(error.Message, type, error.StackTrace, issue_id);
            }
        }
    }
}
