/*
 * Runs the hub Client against a local ticket server and hub served over HTTPS with a certificate
 * made for the run. It checks that calls carry user, version and ticket, that refused calls reach
 * the caller as ErrorsFault after two tries, that a call survives both servers restarting, and
 * which clients may act for SMS. HubFixture is shared by the hub collection and owns the hosts,
 * the certificate, a started TicketServerClient and Calls, where the hub records one line per
 * call: operation name, user, version and ticket. Tests take Calls.Count as a mark before acting
 * and read only newer entries through CallsOf.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Xml;
using LordaLia.Stubs;
using LordaLia.TicketServer.Client;
using LordaLia.TransitWaybills;
using LordaLia.WCFErrorHandlers;
using LordaLia.WebOffice;
using LordaLia.WebOffice.Client;
using LordaLia.WebOffice.Dom.Core;
using Xunit;
using TicketSettings = LordaLia.TicketServer.Client.Properties.Settings;

// the stand-in servers of the WCF tests share Mono's process-wide https listener and client state: tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LordaLia.Tests
{
    /// <summary>
    /// The stand-in ticket server and hub on this machine, a client certificate made for the run and a started
    /// TicketServerClient. The hub tests change the ticket client's TicketServerUri setting, so they run apart.
    /// </summary>
    public sealed class HubFixture : IDisposable
    {
        public const string HubAddress = "https://127.0.0.1:18710/Hub";
        public const string TicketAddress = "https://127.0.0.1:18711/TicketServer";
        /// <summary>
        /// Nothing opens a host on this address, so ticket requests sent to it fail.
        /// </summary>
        public const string Unused = "https://127.0.0.1:18712/TicketServer";

        /// <summary>
        /// A per-run temporary folder for the generated certificate files, deleted with its
        /// contents in Dispose.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "lordalia-hub-" + Guid.NewGuid().ToString("N"));
        readonly ServiceHost _ticketHost;
        ServiceHost _hubHost;

        public HubFixture()
        {
            Directory.CreateDirectory(_dir);
            string pfx = Path.Combine(_dir, "client.pfx");
            // makecert writes a self-signed certificate (-r) into the pfx with an empty password,
            // which the next line reads back.
            StandInHost.RunMakecert(string.Format("-r -n \"CN=LordaLia Hub Client\" -p12 \"{0}\" \"\" \"{1}\"", pfx, Path.Combine(_dir, "client.cer")));
            Certificate = new X509Certificate2(pfx, "");
            // Process-wide: every HTTPS call in the run then has its server certificate judged by
            // StandInHost.AcceptStandInCertificate.
            ServicePointManager.ServerCertificateValidationCallback = StandInHost.AcceptStandInCertificate;
            // Set before the ticket host and client start, so the client talks to the local ticket
            // server.
            TicketSettings.Default["TicketServerUri"] = TicketAddress;
            _ticketHost = new TicketServerStandIn().Start(TicketAddress);

            // The hub is seeded with transit waybills from Data/hub and one user holding two
            // rights, which the first test expects back in this order.
            Hub = new HubStandIn(Read<List<PartialTW>>("transit-waybills.xml"));
            Hub.AddUser("operator", "a1b2", "waybill", "coverdocs");
            // Calls arrive on service threads, so the list is locked here and in CallsOf.
            Hub.Called += call => { lock (Calls) { Calls.Add(call); } };
            _hubHost = Hub.Start(HubAddress);

            TicketClient = new TicketServerClient() { CACertificate = Certificate, CUSubject = Certificate.Subject, ClientName = "LordaLia.Tests", ClientVersion = "1.0" };
            // After Start(true) and Stop the client keeps a Response whose Id the tests expect in
            // every hub call.
            TicketClient.Start(true);
            TicketClient.Stop();
        }

        public X509Certificate2 Certificate { get; private set; }
        public HubStandIn Hub { get; private set; }
        public TicketServerClient TicketClient { get; private set; }
        public readonly List<string> Calls = new List<string>();

        /// <summary>The calls of the operation that the hub has had since the mark (Calls.Count).</summary>
        public string[] CallsOf(string operation, int mark)
        {
            lock (Calls)
            {
                // The trailing space keeps an operation from matching a longer name that starts
                // with it.
                return Calls.Skip(mark).Where(c => c.StartsWith(operation + " ")).ToArray();
            }
        }

        /// <summary>Closes the hub's host; StartHub opens a new one on the same address, the stand-in keeps its state.</summary>
        public void StopHub()
        {
            _hubHost.Close();
        }

        public void StartHub()
        {
            _hubHost = Hub.Start(HubAddress);
        }

        public static T Read<T>(string file)
        {
            // The path is relative, so it resolves against the current directory.
            using (var reader = XmlReader.Create(Path.Combine("Data", "hub", file)))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
            }
        }

        public void Dispose()
        {
            // Closes whichever hub host is current, since StartHub replaces _hubHost.
            _hubHost.Close();
            _ticketHost.Close();
            Directory.Delete(_dir, true);
        }
    }

    /// <summary>
    /// Classes in the hub collection share one HubFixture and never run alongside each other.
    /// </summary>
    [CollectionDefinition("hub", DisableParallelization = true)]
    public class HubCollection : ICollectionFixture<HubFixture>
    {
    }

    [Collection("hub")]
    public class HubClientTests
    {
        readonly HubFixture _stand;

        public HubClientTests(HubFixture stand)
        {
            _stand = stand;
            // Puts back the setting the restart test changes, so every test starts with the
            // working ticket server.
            TicketSettings.Default["TicketServerUri"] = HubFixture.TicketAddress;
        }

        Client NewClient(string userId)
        {
            // Every client uses the run's certificate, the shared ticket client and version "2.0",
            // which the hub records in Calls.
            return new Client(_stand.Certificate, HubFixture.HubAddress, _stand.TicketClient, userId, "2.0");
        }

        [Fact]
        public void CallsReachTheHubWithTicketAndUserAndSavedDocumentsComeBack()
        {
            Client client = NewClient("operator");
            // The mark is taken before any call, so CallsOf sees only this test's calls.
            int mark = _stand.Calls.Count;

            client.Login("a1b2");
            Assert.Equal(new[] { "waybill", "coverdocs" }, client.GetUserRights());
            // The single GetUserRights call carries user, version and the shared ticket's Id.
            Assert.Equal("GetUserRights user=operator version=2.0 ticket=" + _stand.TicketClient.Response.Id,
                Assert.Single(_stand.CallsOf("GetUserRights", mark)));

            ConsignmentDocumentData saved = client.SaveDocument(HubFixture.Read<ConsignmentDocumentData>("consignment.xml"));
            // The OID of the saved document is used both to read it back and to find it through
            // the stored query.
            ConsignmentDocumentData loaded = client.GetConsignment(saved.OID);
            Assert.Equal("DraftStateName", loaded.StateName);
            Assert.Equal("10.12.2026", loaded.Content.CreatedDate);
            Assert.Contains(saved.OID, client.FindAll(HubFixture.Read<DocumentQuery>("query.xml")).Items.Select(d => d.OID));

            ulong id = client.AddCoverDoc(HubFixture.Read<CoverDoc>("coverdoc.xml"));
            Assert.Equal("Contract 17", client.GetCoverDocHeader(id.ToString()).Name);
            client.DeleteCoverDoc(id.ToString());
            // The deleted cover doc no longer appears in the full list.
            Assert.DoesNotContain(id.ToString(), client.FindAllCoverDocs(null, null).Items.Select(h => h.Id));
        }

        [Fact]
        public void ARefusedCallIsTriedTwiceAndReachesTheCallerAsErrorsFault()
        {
            int mark = _stand.Calls.Count;

            var unknown = Assert.Throws<FaultException<ErrorsFault>>(() => NewClient("operator").GetConsignment("unknown"));
            Assert.Equal("Document unknown not found", unknown.Detail.Errors.Single().Message);
            // The unknown OID is refused, and the client tries the call twice before the fault
            // reaches the caller.
            Assert.Equal(2, _stand.CallsOf("GetConsignment", mark).Length);

            // A TicketServerClient that was never started has no ticket, and the hub refuses the
            // call with a fault saying so.
            var withoutTicket = new Client(_stand.Certificate, HubFixture.HubAddress, new TicketServerClient(), "operator", "2.0");
            var noTicket = Assert.Throws<FaultException<ErrorsFault>>(() => withoutTicket.GetTWChanges(null));
            Assert.Equal("GetTWChanges: the call carries no ticket", noTicket.Detail.Errors.Single().Message);
        }

        [Fact]
        public void ACallThatFindsTheServersRestartingIsRetriedOnceWithANewChannel()
        {
            // The ticket server and the hub restart: down at the first attempt, back at the retry.
            TicketSettings.Default["TicketServerUri"] = HubFixture.Unused;
            // Starting while the ticket address points nowhere leaves this client in
            // TempOfflineWork.
            var tickets = new TicketServerClient() { CACertificate = _stand.Certificate, CUSubject = _stand.Certificate.Subject };
            tickets.Start(true);
            Assert.Equal(ProgramStateList.TempOfflineWork, tickets.ProgramState);
            var client = new Client(_stand.Certificate, HubFixture.HubAddress, tickets, "operator", "2.0");
            int mark = _stand.Calls.Count;
            int attempts = 0;
            // Runs at each ticket server response: the first restores the working address, the
            // second reopens the hub, so the hub is down at the first attempt and back for the
            // retry.
            tickets.TicketServerResponsed += (c, r) =>
            {
                if (++attempts == 1)
                {
                    TicketSettings.Default["TicketServerUri"] = HubFixture.TicketAddress;
                }
                else
                {
                    _stand.StartHub();
                }
            };
            // The hub is closed before the call so the first attempt fails.
            _stand.StopHub();

            // The call still returns the waybill changes after one retry.
            Assert.Equal(new[] { "TW-2" }, client.GetTWChanges(1).Items.Select(tw => tw.Id));
            tickets.Stop();

            // Two ticket responses, one per attempt.
            Assert.Equal(2, attempts);
            // Only the retried call reached the hub, carrying the ticket obtained after the ticket
            // server came back.
            Assert.Equal("GetTWChanges user=operator version=2.0 ticket=" + tickets.Response.Id, Assert.Single(_stand.CallsOf("GetTWChanges", mark)));
        }

        /// <summary>
        /// User SMS needs a started ticket client; any other user, here operator, may build a
        /// Client with none.
        /// </summary>
        [Theory]
        [InlineData("SMS", "none", false)]
        [InlineData("SMS", "not started", false)]
        [InlineData("SMS", "started", true)]
        [InlineData("operator", "none", true)]
        public void OnlyAClientWithATicketMayCallForSms(string userId, string ticketClient, bool allowed)
        {
            // "none" passes null, "not started" a fresh unstarted client, "started" the fixture's
            // client.
            TicketServerClient tickets = ticketClient == "none" ? null
                : ticketClient == "started" ? _stand.TicketClient : new TicketServerClient();

            // Record.Exception captures what the constructor throws instead of failing the test at
            // once.
            Exception error = Record.Exception(() => new Client(_stand.Certificate, HubFixture.HubAddress, tickets, userId, "2.0"));

            if (allowed)
            {
                Assert.Null(error);
            }
            else
            {
                Assert.IsType<UnauthorizedAccessException>(error);
            }
        }
    }
}
