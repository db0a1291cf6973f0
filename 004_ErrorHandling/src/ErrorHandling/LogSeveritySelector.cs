/*
 * Chooses a log level for a handled error and writes the report built by Format. The checks run in
 * order and the first match wins. ErrorsFault faults are logged at Info. A CommunicationException
 * whose inner exception is an HttpListenerException is logged at Warning, with the error code
 * added. Detail faults and all other exceptions go to Info when their type name is in the
 * UserReadableExceptionTypes setting, and to Error otherwise.
 */
using System;
using LordaLia.WCFErrorHandlers.Properties;
using System.ServiceModel;
using LordaLia.Logging;
using System.Net;

namespace LordaLia.WCFErrorHandlers
{
    internal static class LogSeveritySelector
    {
        public static void Log(Exception error)
        {
            var error_fault = error as FaultException<ErrorsFault>;
            if (error_fault != null)
            {
                LordaLia.Logging.Log.Info(Format.Exception(error as FaultException<ErrorsFault>));
            } else
            {
                var error_detail = error as FaultException<ExceptionDetail>;
                if (error_detail != null)
                {
                    var detail = error_detail.Detail;
                    // For detail faults the type tested is the string carried in the detail, not
                    // the type of the FaultException itself.
                    if (Settings.Default.UserReadableExceptionTypes.Contains(detail.Type))
                    {
                        LordaLia.Logging.Log.Info(Format.Exception(error as FaultException<ExceptionDetail>));
                    } else
                    {
                        LordaLia.Logging.Log.Error(Format.Exception(error as FaultException<ExceptionDetail>));
                    }
                } else
                {
                    var error_communicate = error as CommunicationException;
                    // inner_http stays null unless the error is a CommunicationException whose
                    // inner exception is an HttpListenerException.
                    var inner_http = error_communicate != null ? error_communicate.InnerException as HttpListenerException : null;
                    if (inner_http != null)
                    {
                        LordaLia.Logging.Log.Warning(Format.Exception(error) + "\nErrorCode = " + inner_http.ErrorCode.ToString());
                    } else
                    {
                        // The full type name, including namespace, is what must appear in the
                        // setting.
                        var error_class = error.GetType().FullName;
                        if (Settings.Default.UserReadableExceptionTypes.Contains(error_class))
                        {
                            LordaLia.Logging.Log.Info(Format.Exception(error));
                        } else
                        {
                            LordaLia.Logging.Log.Error(Format.Exception(error));
                        }
                    }
                }
            }
        }
    }
}
