/*
 * Builds the text reports that the error handlers log. Request, DN and IP read the current WCF
 * operation context. Filter.Exception calls them while an operation runs and stores their results,
 * with an issue ID, in the exception's Data under "Request", "DN", "IP" and "IssueID". The private
 * Append helpers read those same keys back, so a report only gets those lines if Data was filled
 * first. Three Exception overloads build the report: one walks a plain inner-exception chain, one
 * walks an ExceptionDetail chain, and one lists the errors of an ErrorsFault before its exception
 * chain.
 */
using System;
using System.ServiceModel;
using System.Text;
using System.Globalization;
using System.ServiceModel.Channels;

namespace LordaLia.WCFErrorHandlers
{
    /// <summary>
    /// Default errors formatting.
    /// </summary>
    public static class Format
    {
        /// <summary>
        /// Gets the request in string form.
        /// </summary>
        /// <returns></returns>
        public static string Request()
        {
            // Returns null when there is no current operation, no request context or message, or
            // the message is already closed, so the message is never touched in those states.
            if (
                OperationContext.Current != null
                && OperationContext.Current.RequestContext != null
                && OperationContext.Current.RequestContext.RequestMessage != null
                && OperationContext.Current.RequestContext.RequestMessage.State != MessageState.Closed
            )
            {
                try
                {
                    return OperationContext.Current.RequestContext.RequestMessage.ToString();
                }
                catch (InvalidOperationException)
                {
                    // the body was read by the operation formatter (Mono keeps no copy)
                    return null;
                }
            } else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the distinguished name.
        /// </summary>
        /// <returns></returns>
        public static string DN()
        {
            // Besides an open request message, both the incoming security property and the service
            // security context must exist before the caller's identity name is read.
            if (
                OperationContext.Current != null
                && OperationContext.Current.RequestContext != null
                && OperationContext.Current.RequestContext.RequestMessage != null
                && OperationContext.Current.RequestContext.RequestMessage.State != MessageState.Closed
                && OperationContext.Current.IncomingMessageProperties.Security != null
                && OperationContext.Current.ServiceSecurityContext != null
            )
            {
                return OperationContext.Current.ServiceSecurityContext.PrimaryIdentity.Name;
            } else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the IP.
        /// </summary>
        /// <returns></returns>
        public static string IP()
        {
            if (
                OperationContext.Current != null
                && OperationContext.Current.IncomingMessageProperties != null
            )
            {
                // The as cast leaves null when the entry under this name is not a
                // RemoteEndpointMessageProperty, and the method then falls through to return null.
                var endpoint_property = OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
                if (endpoint_property != null)
                {
                    return endpoint_property.Address;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the time stamp.
        /// </summary>
        /// <returns></returns>
        public static string GetTimeStamp()
        {
            // Local time is converted to UTC and written with the invariant sortable pattern plus
            // a trailing "Z", so stamps read the same on any server culture.
            DateTime now = DateTime.Now;
            now = now.ToUniversalTime();
            return now.ToString(CultureInfo.InvariantCulture.DateTimeFormat.SortableDateTimePattern) + "Z";
        }

        /// <summary>
        /// Appends the header.
        /// </summary>
        /// <param name="output">The output.</param>
        public static void AppendHeader(StringBuilder output)
        {
            // The leading newline and star row mark where one report ends and the next begins in a
            // shared log.
            output.AppendLine("\n***************************************************************************");
            output.AppendLine("Time: " + GetTimeStamp());
        }

        /// <summary>
        /// Appends the stack trace.
        /// </summary>
        /// <param name="e">The exception.</param>
        /// <param name="output">The output.</param>
        public static void AppendStackTrace(Exception e, StringBuilder output)
        {
            // Needs a non-null exception. The outermost exception is written first, then each
            // inner one, with a dashed line only between entries: A wrapping B gives A, dashes, B.
            // Each entry ends without a newline; the caller adds it.
            do
            {
                output.Append(e.GetType()?.ToString() + ": " + e.Message + " \nStackTrace:\n" + e.StackTrace);
                e = e.InnerException;
                if (e != null)
                {
                    output.AppendLine().AppendLine("--------------------");
                }
            }
            while (e != null);
        }

        /// <summary>
        /// Appends the request.
        /// </summary>
        /// <param name="e">The exception.</param>
        /// <param name="output">The output.</param>
        public static void AppendRequest(Exception e, StringBuilder output)
        {
            // If the key is absent, the line is left out. A key stored with a null value still
            // prints the label with nothing after it.
            if (e.Data.Contains("Request"))
            {
                output.AppendLine("Inbound request:\n" + e.Data["Request"]?.ToString());
            }
        }

        private static void AppendDN(Exception e, StringBuilder output)
        {
            if (e.Data.Contains("DN"))
            {
                output.AppendLine("Distinguished name: " + e.Data["DN"]?.ToString());
            }
        }

        private static void AppendIP(Exception e, StringBuilder output)
        {
            if (e.Data.Contains("IP"))
            {
                output.AppendLine("Inbound address: " + e.Data["IP"]?.ToString());
            }
        }

        private static void AppendID(Exception e, StringBuilder output)
        {
            if (e.Data.Contains("IssueID"))
            {
                output.AppendLine("IssueID: " + e.Data["IssueID"]?.ToString());
            }
        }

        /// <summary>
        /// Formats the specified exception.
        /// </summary>
        /// <param name="e">The exception.</param>
        /// <returns></returns>
        public static string Exception(Exception e)
        {
            // Sections follow a fixed order: header, issue ID, DN, IP, a blank line, the exception
            // chain, a blank line, then the inbound request.
            var output = new StringBuilder();
            AppendHeader(output);
            AppendID(e, output);
            AppendDN(e, output);
            AppendIP(e, output);
            output.AppendLine();
            AppendStackTrace(e, output);
            output.AppendLine();
            AppendRequest(e, output);
            return output.ToString();
        }

        /// <summary>
        /// Formats the specified error detail exception.
        /// </summary>
        /// <param name="e">The exception.</param>
        /// <returns></returns>
        public static string Exception(FaultException<ExceptionDetail> e)
        {
            // Same layout as the plain overload, but the chain comes from the ExceptionDetail
            // objects. Their type names are the strings carried in the detail, while ID, DN and IP
            // still come from the fault exception's own Data.
            var output = new StringBuilder();
            var detail = e.Detail;
            AppendHeader(output);
            AppendID(e, output);
            AppendDN(e, output);
            AppendIP(e, output);
            output.AppendLine();
            do {
                output.AppendLine(detail.Type + ": " + detail.Message + " \nStackTrace:\n" + detail.StackTrace);
                detail = detail.InnerException;
                if (detail != null)
                {
                    output.AppendLine().AppendLine("--------------------");
                }
            } while (detail != null);
            output.AppendLine();
            AppendRequest(e, output);
            return output.ToString();
        }

        /// <summary>
        /// Formats the specified error fault exception.
        /// </summary>
        /// <param name="e">The exception.</param>
        /// <returns></returns>
        public static string Exception(FaultException<ErrorsFault> e)
        {
            var output = new StringBuilder();
            AppendHeader(output);
            // The issue ID comes from the fault detail rather than Data. The DN from the detail is
            // preferred, with the Data entry used only when the detail has none.
            output.AppendLine("IssueID: " + e.Detail.IssueID.ToString());
            if (e.Detail.DN != null)
            {
                output.AppendLine("Distinguished name: " + e.Detail.DN);
            } else
            {
                AppendDN(e, output);
            }
            AppendIP(e, output);
            output.AppendLine();
            output.AppendLine("Processing errors:");
            foreach (var error in e.Detail.Errors)
            {
                // Each error is written as "Severity (Code): Message", one per line.
                output.AppendLine(error.Severity.ToString() + " (" + error.Code.ToString() + "): " + error.Message);
            }
            output.AppendLine();
            // After the listed errors, the fault exception's own chain is appended as well.
            AppendStackTrace(e, output);
            output.AppendLine();
            AppendRequest(e, output);
            return output.ToString();
        }
    }
}
