/*
 * Console command that hosts FailingService, makes it throw a named exception, and prints what
 * each client sees. It first calls two SOAP endpoints through ChannelFactory, then sends a GET to
 * the JSON endpoint and shows the HTTP status, the jsonerror header, the content type and the
 * body. Arguments are the exception's full type name, an optional message and an optional culture
 * for the host thread; the host closes in finally even if a call fails.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading;
using LordaLia.WCFErrorHandlers;

namespace LordaLia.Example
{
    /// <summary>
    /// Hosts FailingService with the error handlers wired in App.config and shows the fault each client receives.
    /// </summary>
    internal static class ErrorsVerb
    {
        /// <summary>
        /// Base URI of the endpoints; each client call appends soap, hub or json to it.
        /// </summary>
        private const string Address = "http://127.0.0.1:18400/errors/";

        public static int Run(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: errors EXCEPTION-TYPE [MESSAGE] [HOST-CULTURE]   (e.g. errors System.ApplicationException \"Bad date\" uk-UA)");
                return 1;
            }
            var type = args[0];
            var message = args.Length > 1 ? args[1] : "Error thrown by FailingService";
            try
            {
                // The culture is set before the host opens, which is when endpoint behaviors such
                // as CultureContextBehavior read the current thread's culture.
                if (args.Length > 2)
                {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(args[2]);
                    Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
                }
                // Building the exception here rejects an unknown type before any host is opened; a
                // type without a string constructor throws and is reported through the catch
                // below.
                if (FailingService.Create(type, message) == null)
                {
                    Console.WriteLine("unknown exception type: " + type);
                    return 1;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return 1;
            }
            var host = new ServiceHost(typeof(FailingService));
            host.Open();
            try
            {
                foreach (var endpoint in new[] { "soap", "hub" })
                {
                    var factory = new ChannelFactory<IFailingService>(new BasicHttpBinding(), Address + endpoint);
                    var channel = factory.CreateChannel();
                    var culture = channel.Culture();
                    // An empty culture name is the invariant culture.
                    Console.WriteLine(endpoint + ": call culture " + (culture == "" ? "invariant" : culture));
                    try
                    {
                        // Only these two fault types are caught; any other exception leaves Run
                        // after the finally closes the host.
                        channel.Throw(type, message);
                    }
                    catch (FaultException<ExceptionDetail> e)
                    {
                        Console.WriteLine(endpoint + ": FaultException<ExceptionDetail> " + e.Detail.Message);
                    }
                    catch (FaultException<ErrorsFault> e)
                    {
                        Console.WriteLine(endpoint + ": FaultException<ErrorsFault> \"" + e.Message + "\"");
                        foreach (var error in e.Detail.Errors)
                        {
                            Console.WriteLine("  " + error.Severity + " (" + error.Code + "): " + error.Message);
                        }
                    }
                    factory.Close();
                }
                // Type and message are escaped because they travel in the query string of the
                // WebGet operation.
                var request = WebRequest.Create(Address + "json/Throw?type=" + Uri.EscapeDataString(type) + "&message=" + Uri.EscapeDataString(message));
                try
                {
                    request.GetResponse().Close();
                }
                catch (WebException e)
                {
                    // An HTTP error status makes GetResponse throw WebException, whose Response
                    // still carries the status, headers and body.
                    var response = (HttpWebResponse)e.Response;
                    Console.WriteLine("json: HTTP " + (int)response.StatusCode + ", jsonerror: " + response.Headers["jsonerror"] + ", " + response.ContentType);
                    Console.WriteLine("  " + new StreamReader(response.GetResponseStream()).ReadToEnd());
                    response.Close();
                }
            }
            finally
            {
                host.Close();
            }
            return 0;
        }
    }

    /// <summary>The example's own service contract: one operation that throws, one that tells the call's culture.</summary>
    [ServiceContract]
    public interface IFailingService
    {
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        [WebGet]
        string Throw(string type, string message);

        [OperationContract]
        [WebGet]
        string Culture();
    }

    /// <summary>Throws the exception that the caller names; LordaLia.WCFErrorHandlers.ErrorsFault throws FaultException&lt;ErrorsFault&gt;.</summary>
    public class FailingService : IFailingService
    {
        public string Throw(string type, string message)
        {
            throw Create(type, message);
        }

        public string Culture()
        {
            return CultureInfo.CurrentCulture.Name;
        }

        /// <summary>
        /// Returns the exception to throw, or null when no loaded assembly defines an Exception
        /// type of that full name; e.g. "System.ApplicationException" is found in the core library
        /// and built with the message.
        /// </summary>
        public static Exception Create(string type, string message)
        {
            // ErrorsFault is not an exception, so its name builds a FaultException<ErrorsFault>
            // holding one warning with code 1.
            if (type == typeof(ErrorsFault).FullName)
            {
                var fault = new ErrorsFault() { Errors = new System.Collections.Generic.List<Error>() };
                fault.Errors.Add(new Error() { Code = 1, Message = message, Severity = System.Diagnostics.TraceEventType.Warning });
                return new FaultException<ErrorsFault>(fault, message);
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var exception_type = assembly.GetType(type);
                if (exception_type != null && typeof(Exception).IsAssignableFrom(exception_type))
                {
                    // This needs a public constructor that takes one string; without one,
                    // Activator throws MissingMethodException.
                    return (Exception)Activator.CreateInstance(exception_type, message);
                }
            }
            return null;
        }
    }
}
