using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using LordaLia.Logging;

namespace LordaLia.WCFErrorHandlers
{
    /// <summary>
    /// Implements error handler for WCF services. Provides ExceptionDetail for client.
    /// </summary>
    /// <seealso cref="System.ServiceModel.Dispatcher.IErrorHandler" />
    public class SoapErrorHandler: IErrorHandler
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
                // Unlike JsonErrorHandler, no exception type is skipped here, and a logging
                // failure returns false.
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
                // ErrorsFault is passed through unchanged, keeping its own action.
                fault = Message.CreateMessage(version, errors_fault.CreateMessageFault(), errors_fault.Action);
            } else {
                // Only the filtered message survives. The ExceptionDetail is built from a new
                // Exception, so the original type and stack trace are not sent.
                var result = Filter.Exception(error);
                var fault_exc = new FaultException<ExceptionDetail>(new ExceptionDetail(new Exception(result.Message)));
                fault = Message.CreateMessage(version, fault_exc.CreateMessageFault(), fault_exc.Action);
            }
        }
    }
}
