/*
 * Hosts ThrowingService in-process and checks, over the soap, hub and json endpoints, how the
 * configured error handlers turn exceptions into faults. It also checks that the culture behaviour
 * runs calls in the host's culture and at which trace level errors are logged. ThrowingHost is a
 * class fixture shared by every test in ErrorHandlingTests: it opens the service once and
 * registers itself as a trace listener, so tests read Log to see what the handlers traced.
 * ThrowingService.Throw builds an exception of whatever type its assembly-qualified name names, so
 * each test chooses exactly the exception the handler receives.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading;
using LordaLia.WCFErrorHandlers;
using Xunit;

namespace LordaLia.WebOffice.Errors
{
    /// <summary>The storage's logic-control exception, known to the error filter by its name.</summary>
    public class StorageLogControlException : Exception
    {
        /// <summary>
        /// The single-string constructor is the one Activator.CreateInstance needs when Throw is
        /// given this type's name and a message.
        /// </summary>
        public StorageLogControlException(string message) : base(message) { }
    }
}

namespace LordaLia.Tests
{
    /// <summary>
    /// Used both to host the service and to build client channels in ThrowingHost.Client.
    /// </summary>
    [ServiceContract]
    public interface IThrowingService
    {
        /// <summary>
        /// Only Throw declares ErrorsFault, so only its faults can be read on the client as
        /// FaultException&lt;ErrorsFault&gt;; WebGet lets the json test call it with query-string
        /// parameters matched by name.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        [WebGet]
        string Throw(string type, string message);

        [OperationContract]
        [WebGet]
        string Culture();
    }

    public class ThrowingService : IThrowingService
    {
        /// <summary>
        /// Two errors of different severity with a non-default IssueID and DN; the hub test expects
        /// every one of these fields to reach the client as they are set here.
        /// </summary>
        public static FaultException<ErrorsFault> HubFault = new FaultException<ErrorsFault>(new ErrorsFault() {
            IssueID = 42, DN = "CN=hub", Errors = new List<Error>() {
                new Error() { Code = 7, Message = "Вагон не знайдено", Severity = TraceEventType.Warning },
                new Error() { Code = 8, Message = "Станцію закрито", Severity = TraceEventType.Error } }
        }, "Hub rejected");

        public string Throw(string type, string message)
        {
            // This check comes first, so the null message the hub test sends with "hub" never
            // reaches CreateInstance.
            if (type == "hub") throw HubFault;
            // Type.GetType with true throws if the name does not resolve; the named type needs a
            // constructor that takes the message string.
            throw (Exception)Activator.CreateInstance(Type.GetType(type, true), message);
        }

        public string Culture()
        {
            return CultureInfo.CurrentCulture.Name;
        }
    }

    /// <summary>Opens ThrowingService as App.config wires it (error handlers and culture behaviour by extension elements).</summary>
    public sealed class ThrowingHost : TraceListener
    {
        /// <summary>
        /// Base address; tests append the endpoint names soap, hub or json.
        /// </summary>
        public const string Address = "http://127.0.0.1:18410/errors/";
        /// <summary>
        /// Public so the culture test can walk its channel dispatchers down to the
        /// CultureInitializer.
        /// </summary>
        public readonly ServiceHost Host;
        /// <summary>
        /// Filled from service threads while tests read it, so both sides lock on the list itself.
        /// </summary>
        public readonly List<KeyValuePair<TraceEventType, string>> Log = new List<KeyValuePair<TraceEventType, string>>();

        public ThrowingHost()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // The tests expect calls to run in uk-UA, the culture current while the host opens;
            // the thread's own culture is put back right after Open.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("uk-UA");
            Host = new ServiceHost(typeof(ThrowingService));
            Host.Open();
            Thread.CurrentThread.CurrentCulture = culture;
            // Trace.Listeners is process-wide, so Dispose has to remove this listener again.
            Trace.Listeners.Add(this);
        }

        public IThrowingService Client(string endpoint)
        {
            return new ChannelFactory<IThrowingService>(new BasicHttpBinding(), Address + endpoint).CreateChannel();
        }

        /// <summary>
        /// Both TraceEvent overloads end here; Write and WriteLine do nothing, so only trace events
        /// reach Log.
        /// </summary>
        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            lock (Log) Log.Add(new KeyValuePair<TraceEventType, string>(eventType, message));
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            // A null args array means format is already the whole message; otherwise the text is
            // formatted first so tests can search it.
            TraceEvent(eventCache, source, eventType, id, args == null ? format : string.Format(format, args));
        }

        public override void Write(string message) { }
        public override void WriteLine(string message) { }

        protected override void Dispose(bool disposing)
        {
            // Undoes the constructor: the listener leaves the global collection before the host
            // closes.
            Trace.Listeners.Remove(this);
            Host.Close();
            base.Dispose(disposing);
        }
    }

    public class ErrorHandlingTests : IClassFixture<ThrowingHost>
    {
        /// <summary>
        /// The generic internal-error text: a fixed first line, a newline, then a parenthesised
        /// label with digits that differ per error, hence a regex rather than an exact string.
        /// </summary>
        private const string Internal = "^Внутрішня помилка серверу.\n\\(Позначка часу: \\d+\\)$";
        private readonly ThrowingHost host;

        public ErrorHandlingTests(ThrowingHost host)
        {
            this.host = host;
        }

        /// <summary>
        /// ApplicationException's message passes through unchanged, StorageLogControlException gets
        /// a fixed text whatever its message, and any other exception, here one carrying
        /// connection-string text, becomes the generic internal message.
        /// </summary>
        [Theory]
        [InlineData(typeof(ApplicationException), "Дату відправлення не вказано", "^Дату відправлення не вказано$")]
        [InlineData(typeof(LordaLia.WebOffice.Errors.StorageLogControlException), "ORA-20001 check failed", "^Помилка логічного контролю.$")]
        [InlineData(typeof(InvalidOperationException), "connection string Password=x", Internal)]
        public void SoapErrorHandlerGivesExceptionDetailWithSafeMessage(Type type, string message, string expected)
        {
            // Types travel as assembly-qualified names because Throw resolves them with
            // Type.GetType inside the service.
            var fault = Assert.Throws<FaultException<ExceptionDetail>>(() => host.Client("soap").Throw(type.AssemblyQualifiedName, message));
            Assert.Matches(expected, fault.Detail.Message);
        }

        [Fact]
        public void SoapHubErrorHandlerGivesErrorsFaultAndPassesThrownOneUnchanged()
        {
            // An unexpected exception on the hub endpoint comes back as ErrorsFault with reason
            // "Filtered error" and one Error of Error severity holding the generic internal text.
            var filtered = Assert.Throws<FaultException<ErrorsFault>>(() => host.Client("hub").Throw(typeof(NullReferenceException).AssemblyQualifiedName, "x"));
            Assert.Equal("Filtered error", filtered.Message);
            Assert.Matches(Internal, filtered.Detail.Errors.Single().Message);
            Assert.Equal(TraceEventType.Error, filtered.Detail.Errors[0].Severity);

            // A FaultException<ErrorsFault> thrown by the service keeps its own reason and every
            // detail field.
            var thrown = Assert.Throws<FaultException<ErrorsFault>>(() => host.Client("hub").Throw("hub", null));
            Assert.Equal("Hub rejected", thrown.Message);
            Assert.Equal(42, thrown.Detail.IssueID);
            Assert.Equal("CN=hub", thrown.Detail.DN);
            // Code, severity and message are joined per error, so order and all three fields are
            // compared in one check.
            Assert.Equal(new[] { "7 Warning Вагон не знайдено", "8 Error Станцію закрито" },
                thrown.Detail.Errors.Select(e => e.Code + " " + e.Severity + " " + e.Message));
        }

        [Fact]
        public void JsonErrorHandlerAnswers500WithJsonBodyAndHeader()
        {
            var request = WebRequest.Create(ThrowingHost.Address + "json/Throw?message=Bad%20date&type=" + Uri.EscapeDataString(typeof(ApplicationException).AssemblyQualifiedName));
            // GetResponse throws WebException on status 500, so the response is read from the
            // exception.
            var response = (HttpWebResponse)Assert.Throws<WebException>(() => request.GetResponse()).Response;
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Equal("true", response.Headers["jsonerror"]);
            Assert.StartsWith("application/json", response.ContentType);
            // The body holds the full type name and the passed-through message, with StackTrace
            // empty.
            Assert.Equal("{\"ExceptionType\":\"System.ApplicationException\",\"Message\":\"Bad date\",\"StackTrace\":\"\"}",
                new StreamReader(response.GetResponseStream()).ReadToEnd());
        }

        [Fact]
        public void CultureBehaviourRunsCallInHostCultureAndRestoresThread()
        {
            // Guards the test: if the runner's culture were already uk-UA the checks below would
            // prove nothing.
            Assert.NotEqual("uk-UA", CultureInfo.CurrentCulture.Name);
            Assert.Equal("uk-UA", host.Client("soap").Culture());
            Assert.Equal("uk-UA", host.Client("hub").Culture());

            // Takes the first CultureInitializer on any operation of any endpoint and drives it by
            // hand with null arguments, as the dispatcher would around a call.
            var initializer = host.Host.ChannelDispatchers.Cast<System.ServiceModel.Dispatcher.ChannelDispatcher>()
                .SelectMany(c => c.Endpoints).SelectMany(e => e.DispatchRuntime.Operations)
                .SelectMany(o => o.CallContextInitializers).OfType<CultureInitializer>().First();
            var before = Thread.CurrentThread.CurrentCulture;
            var state = initializer.BeforeInvoke(null, null, null);
            Assert.Equal("uk-UA", Thread.CurrentThread.CurrentCulture.Name);
            initializer.AfterInvoke(state);
            // Same instance, not only same name: AfterInvoke is expected to put back the exact
            // CultureInfo object through the state BeforeInvoke returned.
            Assert.Same(before, Thread.CurrentThread.CurrentCulture);
        }

        [Theory]
        [InlineData(typeof(ApplicationException), TraceEventType.Information)]
        [InlineData(typeof(ArgumentException), TraceEventType.Error)]
        public void HandleErrorLogsAtSelectedSeverity(Type type, TraceEventType severity)
        {
            // A fresh GUID makes the message unique, so entries left in the shared Log by other
            // tests cannot match.
            var message = "severity check " + Guid.NewGuid();
            Assert.ThrowsAny<FaultException>(() => host.Client("soap").Throw(type.AssemblyQualifiedName, message));
            KeyValuePair<TraceEventType, string>[] logged = null;
            // The trace entry may arrive after the fault reaches the client, so Log is polled up
            // to 50 times, 100 ms apart after the first try, about five seconds in all.
            for (var i = 0; i < 50 && (logged == null || logged.Length == 0); i++)
            {
                Thread.Sleep(i == 0 ? 0 : 100);
                lock (host.Log) logged = host.Log.Where(l => l.Value.Contains(message)).ToArray();
            }
            // Single also fails if the same error was logged twice.
            Assert.Equal(severity, logged.Single().Key);
            // Exception.ToString begins with "FullName: message", which is what the handler's log
            // text is expected to contain.
            Assert.Contains(type.FullName + ": " + message, logged[0].Value);
        }
    }
}
