using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Runtime.Serialization.Json;
using System.Net;
using LordaLia.Logging;
using System.Runtime.Serialization;

namespace LordaLia.WCFErrorHandlers
{
    /// <summary>
    /// Implements error handler for REST JSON services. Provides JsonException for REST client.
    /// </summary>
    /// <seealso cref="System.ServiceModel.Dispatcher.IErrorHandler" />
    public class JsonErrorHandler : IErrorHandler
    {
        /// <summary>
        /// ASP.NET JSON compatible wrapper.
        /// </summary>
        [DataContract]
        private class AspNetJsonWrapper
        {
            /// <summary>
            /// Gets or sets the d.
            /// </summary>
            /// <value>
            /// The d.
            /// </value>
            [DataMember]
            public ErrorsFault d { get; set; }
        }

        /// <summary>
        /// Handles the error.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <returns></returns>
        public bool HandleError(Exception error)
        {
            // Unwraps TargetInvocationException so the operation's own exception is what gets
            // logged.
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
                // Access denials count as handled and are never logged.
                if (error is UnauthorizedAccessException)
                {
                    return true;
                }
                LogSeveritySelector.Log(error);
                return true;
            }
            catch
            {
                // Logging failures never propagate. False tells WCF the error was not handled.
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
            // ErrorsFault goes out unfiltered inside a { "d": ... } wrapper, the ASP.NET JSON
            // shape. Any other error passes through Filter first.
            var errors_fault = error as FaultException<ErrorsFault>;
            if (errors_fault != null) {
                var wrapped = new AspNetJsonWrapper() {
                    d = errors_fault.Detail
                };
                fault = Message.CreateMessage(version, "", wrapped, new DataContractJsonSerializer(typeof(AspNetJsonWrapper)));
            } else {
                JsonException jsonEx = null;
                jsonEx = GetJsonException(error);
                // The serializer is built for the runtime type of the object being written.
                fault = Message.CreateMessage(version, "", jsonEx, new DataContractJsonSerializer(jsonEx.GetType()));
            }
            // This property makes the web encoder write the body as JSON.
            var webBody = new WebBodyFormatMessageProperty(WebContentFormat.Json);
            fault.Properties.Add(WebBodyFormatMessageProperty.Name, webBody);
            // Both branches answer with HTTP 500.
            var httpResponse = new HttpResponseMessageProperty {
                StatusCode = HttpStatusCode.InternalServerError,
                StatusDescription = "Internal server error"
            };
            httpResponse.Headers[HttpResponseHeader.ContentType] = "application/json; charset=utf-8";
            if (errors_fault == null)
            {
                // Only filtered exceptions carry this header, so clients can tell the two body
                // shapes apart.
                httpResponse.Headers["jsonerror"] = "true";
            }
            fault.Properties.Add(HttpResponseMessageProperty.Name, httpResponse);
        }

        /// <summary>
        /// Gets the json exception.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <returns></returns>
        public static JsonException GetJsonException(Exception error)
        {
            var result = Filter.Exception(error);
            return new JsonException(result.Message, result.StackTrace, result.ExceptionType);
        }
    }
}
