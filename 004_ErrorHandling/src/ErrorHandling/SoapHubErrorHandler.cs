using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using LordaLia.Logging;

namespace LordaLia.WCFErrorHandlers
{
    /// <summary>
    /// Implements error handler for WCF services. Provides ErrorsFault for client.
    /// </summary>
    /// <seealso cref="System.ServiceModel.Dispatcher.IErrorHandler" />
    public class SoapHubErrorHandler: IErrorHandler
    {
        /// <summary>
        /// Handles the error.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <returns></returns>
        public bool HandleError(Exception error)
        {
            // Unwraps TargetInvocationException so the operation's own exception is logged.
            return LogError(error is System.Reflection.TargetInvocationException ? error.InnerException : error);
        }

        /// <summary>
        /// Logs the error.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <returns></returns>
        public static bool LogError(Exception error)
        {
            try
            {
                LogSeveritySelector.Log(error);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Provides the fault.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <param name="version">The version.</param>
        /// <param name="fault">The fault.</param>
        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            var errors_fault = error as FaultException<ErrorsFault>;
            if (errors_fault != null) {
                fault = Message.CreateMessage(version, errors_fault.CreateMessageFault(), errors_fault.Action);
            } else {
                // Any other error is converted, so clients of this handler always receive an
                // ErrorsFault.
                var result = Filter.Exception(error);
                errors_fault = new FaultException<ErrorsFault>(new ErrorsFault {
                    Errors = new System.Collections.Generic.List<Error>() {
                        new Error() {
                            // Code 0 with Error severity marks a filtered exception. IssueID and
                            // DN stay at 0 and null, and for unlisted types the issue id appears
                            // only inside the message text.
                            Code = 0,
                            Message = result.Message,
                            Severity = TraceEventType.Error
                        }
                    }
                }, "Filtered error");
                fault = Message.CreateMessage(version, errors_fault.CreateMessageFault(), errors_fault.Action);
            }
        }
    }
}
