/*
 * Runs the ticket server client against a local ticket server and a second echo service. A class
 * fixture makes a client certificate in a temporary folder, starts the server once for the class,
 * and removes both at the end. Tests steer the client by rewriting TicketServerUri in the shared
 * Settings.Default, pointing it either at the listening address or at a port with no listener.
 * Because that value is shared, the test constructor resets it. The tests cover connection checks,
 * fetching a ticket, program state after Start, keeping a ticket when a refresh fails, the
 * endpoint behavior that adds a ticket to outgoing calls, and signed extra ticket content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Text;
using System.Threading;
using LordaLia.Stubs;
using LordaLia.TicketServer;
using LordaLia.TicketServer.Client;
using LordaLia.TicketServer.Client.Properties;
using Xunit;

namespace LordaLia.Tests
{
    /// <summary>The stand-in ticket server on this machine and a client certificate made for the run.</summary>
    public sealed class TicketServerFixture : IDisposable
    {
        public const string Address = "https://127.0.0.1:18510/TicketServer";
        /// <summary>
        /// No listener is ever opened on this port, so calls to it fail; tests point the client
        /// here to reach the error and offline states.
        /// </summary>
        public const string Unused = "https://127.0.0.1:18511/TicketServer";
        /// <summary>
        /// Plain HTTP address for TicketEcho, which is opened only inside the handler test.
        /// </summary>
        public const string EchoAddress = "http://127.0.0.1:18512/Echo";

        /// <summary>
        /// The name carries a new GUID, so each fixture gets its own folder for the certificate
        /// files.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "lordalia-ticket-" + Guid.NewGuid().ToString("N"));
        readonly ServiceHost _host;

        public TicketServerFixture()
        {
            Directory.CreateDirectory(_dir);
            string pfx = Path.Combine(_dir, "client.pfx");
            // The arguments name a subject, the .pfx path with an empty password and a .cer path;
            // the next line opens the .pfx with that same empty password.
            StandInHost.RunMakecert(string.Format("-r -n \"CN=LordaLia Test Client\" -p12 \"{0}\" \"\" \"{1}\"", pfx, Path.Combine(_dir, "client.cer")));
            Certificate = new X509Certificate2(pfx, "");
            ServicePointManager.ServerCertificateValidationCallback = StandInHost.AcceptStandInCertificate;
            // Points clients at the listening server before the host starts; tests later change
            // this shared value.
            Settings.Default["TicketServerUri"] = Address;
            _host = new TicketServerStandIn().Start(Address);
        }

        public X509Certificate2 Certificate { get; private set; }

        /// <summary>
        /// Each call makes a new client whose CA certificate is the fixture certificate; cuSubject
        /// may be null, and the Start test expects that to give OfflineWork.
        /// </summary>
        public TicketServerClient NewClient(string cuSubject)
        {
            return new TicketServerClient() { CACertificate = Certificate, CUSubject = cuSubject, ClientName = "LordaLia.Tests", ClientVersion = "1.0" };
        }

        public void Dispose()
        {
            // Closes the host first, then deletes the folder that holds the certificate files.
            _host.Close();
            Directory.Delete(_dir, true);
        }
    }

    /// <summary>
    /// Contract of the echo service, used to see which ticket bytes arrive in the TicketData header
    /// in the TicketServer namespace.
    /// </summary>
    [ServiceContract]
    public interface ITicketEcho
    {
        [OperationContract]
        byte[] Ticket();
    }

    /// <summary>Another service that a ticket goes to: answers with the TicketData header it got.</summary>
    public class TicketEcho : ITicketEcho
    {
        public byte[] Ticket()
        {
            var headers = OperationContext.Current.IncomingMessageHeaders;
            int index = headers.FindHeader("TicketData", "TicketServer");
            // A missing header gives null instead of an exception, so the test can assert on
            // whatever arrived.
            return index < 0 ? null : headers.GetHeader<byte[]>(index);
        }
    }

    /// <summary>
    /// All tests in the class share one fixture, so the server and the certificate are made once.
    /// </summary>
    public class TicketTests : IClassFixture<TicketServerFixture>
    {
        readonly TicketServerFixture _server;

        public TicketTests(TicketServerFixture server)
        {
            _server = server;
            // xUnit creates a new class instance for each test, so this undoes any earlier test
            // that left the address on the unused port.
            Settings.Default["TicketServerUri"] = TicketServerFixture.Address;
        }

        [Fact]
        public void CheckConnectionAnswersTrueOnlyWhereTheServerListens()
        {
            var client = _server.NewClient("CN=LordaLia Test Client");
            Assert.True(client.CheckConnection());
            Assert.Null(client.Error);

            // The same client object is expected to pick up the changed setting on its next call
            // and to record an Error.
            Settings.Default["TicketServerUri"] = TicketServerFixture.Unused;
            Assert.False(client.CheckConnection());
            Assert.NotNull(client.Error);
        }

        [Fact]
        public void GetTicketReturnsTheTicketMadeForTheRequest()
        {
            var client = _server.NewClient("CN=LordaLia Test Client");
            TicketRequest sent = null;
            // The handler captures the request before it is sent, so its ClientId can be compared
            // with the ticket content.
            client.BeforeRequest += (c, r) => sent = r;

            TicketResponse response = client.GetTicket();

            Assert.Null(client.Error);
            Assert.Same(response, client.Response);
            // The ticket bytes are XML, and its Content must repeat the response Id, the client's
            // subject and the ClientId from the request.
            var content = TicketData.XmlDeserialize(response.Data).Content;
            Assert.Equal(response.Id, content.Id);
            Assert.Equal("CN=LordaLia Test Client", content.CUSubject);
            Assert.Equal(sent.ClientId, content.ClientId);
            Assert.True(response.EndTime > response.StartTime);
        }

        /// <summary>
        /// A subject with a listening server gives NormalWork; a null subject gives OfflineWork
        /// even though the server is up; a subject with no listener gives TempOfflineWork.
        /// </summary>
        [Theory]
        [InlineData("CN=LordaLia Test Client", true, ProgramStateList.NormalWork)]
        [InlineData(null, true, ProgramStateList.OfflineWork)]
        [InlineData("CN=LordaLia Test Client", false, ProgramStateList.TempOfflineWork)]
        public void StartSetsTheProgramStateFromTheAnswer(string cuSubject, bool serverListens, ProgramStateList expected)
        {
            if (!serverListens)
            {
                Settings.Default["TicketServerUri"] = TicketServerFixture.Unused;
            }
            var client = _server.NewClient(cuSubject);
            var states = new List<ProgramStateList>();
            int responses = 0;
            client.ProgramStateChanged += (c, s) => states.Add(s);
            client.TicketServerResponsed += (c, r) => responses++;

            // After Start(true) and Stop, the asserts expect exactly one state change and one
            // response event, a ticket only in NormalWork, and an error in both other states.
            client.Start(true);
            client.Stop();

            Assert.Equal(expected, client.ProgramState);
            Assert.Equal(expected, Assert.Single(states));
            Assert.Equal(1, responses);
            Assert.Equal(expected == ProgramStateList.NormalWork, client.TicketData != null);
            Assert.Equal(expected != ProgramStateList.NormalWork, client.Error != null);
        }

        [Fact]
        public void ARefreshThatFailsKeepsTheTicketItHas()
        {
            var client = _server.NewClient("CN=LordaLia Test Client");
            // Start(true) is expected to return with a ticket already held, as the next assert
            // checks.
            client.Start(true);
            byte[] ticket = client.TicketData;
            Assert.NotNull(ticket);

            Settings.Default["TicketServerUri"] = TicketServerFixture.Unused;
            var refreshed = new ManualResetEvent(false);
            client.TicketServerResponsed += (c, r) => refreshed.Set();
            // Start(false) is expected to refresh in the background, so the test waits up to 30
            // seconds for the response event; if none arrives, the assert fails.
            client.Start(false);
            Assert.True(refreshed.WaitOne(TimeSpan.FromSeconds(30)));
            Thread.Sleep(500);
            client.Stop();

            Assert.Equal(ProgramStateList.TempOfflineWork, client.ProgramState);
            // The failed refresh must leave the earlier ticket bytes as they were, even though the
            // state drops to TempOfflineWork.
            Assert.Equal(ticket, client.TicketData);
        }

        [Fact]
        public void TicketHandlerSendsTheTicketAndFetchesOneWhenTemporarilyOffline()
        {
            using (var echo = new ServiceHost(typeof(TicketEcho), new Uri(TicketServerFixture.EchoAddress)))
            {
                echo.AddServiceEndpoint(typeof(ITicketEcho), new BasicHttpBinding(), "");
                echo.Open();
                // The first run goes to the unused port and leaves the client temporarily offline
                // with no ticket, as asserted below.
                Settings.Default["TicketServerUri"] = TicketServerFixture.Unused;
                var client = _server.NewClient("CN=LordaLia Test Client");
                client.Start(true);
                client.Stop();
                Assert.Equal(ProgramStateList.TempOfflineWork, client.ProgramState);
                Assert.Null(client.TicketData);

                Settings.Default["TicketServerUri"] = TicketServerFixture.Address;
                var factory = new ChannelFactory<ITicketEcho>(new BasicHttpBinding(), TicketServerFixture.EchoAddress);
                // With the address restored, the behavior is expected to fetch a ticket for the
                // offline client before the call and send it as the TicketData header, which
                // TicketEcho returns.
                factory.Endpoint.Behaviors.Add(new TicketHandlerEndpointBehavior() { TicketServerClient = client });
                byte[] received = factory.CreateChannel().Ticket();
                client.Stop();
                factory.Abort();

                Assert.Equal(ProgramStateList.NormalWork, client.ProgramState);
                Assert.NotNull(received);
                // The bytes that arrived equal the ticket the client now holds, so the header
                // carried the newly fetched ticket.
                Assert.Equal(client.TicketData, received);
            }
        }

        [Fact]
        public void TicketExtDataVerifiesItsSignedContentOnly()
        {
            // The content has one module with one property; it is signed with the fixture
            // certificate and then checked against that certificate's thumbprint.
            var content = new TicketMapAppContent(new TicketHeader() { Id = "T-1", CUSubject = "CN=LordaLia Test Client", StartTime = DateTime.Now, EndTime = DateTime.Now.AddHours(1) })
            {
                Modules = new[] { new UserSetting() { Name = "waybill", Properties = new[] { new KeyValuePair<string, string>("mode", "full") } } }
            };
            var data = new TicketExtData();
            string msg;
            Assert.True(data.TrySetTicketExtContent(content, _server.Certificate, out msg), msg);

            TicketExtContent verified;
            // Checking against the signer's thumbprint must return the content as its concrete
            // TicketMapAppContent type.
            Assert.True(data.TryGetTicketExtContent(out verified, false, _server.Certificate.Thumbprint));
            var app = Assert.IsType<TicketMapAppContent>(verified);
            Assert.Equal("T-1", app.Header.Id);
            Assert.Equal("full", app.FindModule("waybill").Properties[0].Value);

            // Changing "full" to "none" inside the signed data must make the check fail and leave
            // the out value null.
            Assert.False(Changed(data, "full", "none").TryGetTicketExtContent(out verified, false, _server.Certificate.Thumbprint));
            Assert.Null(verified);
        }

        /// <summary>The signed data as it travels, with a word of its content changed.</summary>
        static TicketExtData Changed(TicketExtData data, string from, string to)
        {
            var serializer = new DataContractSerializer(typeof(TicketExtData));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, data);
            string xml = Encoding.UTF8.GetString(stream.ToArray());
            // The base64 text between the first <_data> and </_data> tags of the serialized object
            // is decoded as UTF-8, edited, and put back in place, while the rest of the XML stays
            // as it was written.
            int start = xml.IndexOf("<_data>") + "<_data>".Length;
            int end = xml.IndexOf("</_data>");
            string content = Encoding.UTF8.GetString(Convert.FromBase64String(xml.Substring(start, end - start)));
            // Fails early if the word is missing, so a replace that changes nothing cannot pass
            // the check that follows.
            Assert.Contains(from, content);
            xml = xml.Substring(0, start) + Convert.ToBase64String(Encoding.UTF8.GetBytes(content.Replace(from, to))) + xml.Substring(end);
            return (TicketExtData)serializer.ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
        }
    }
}
