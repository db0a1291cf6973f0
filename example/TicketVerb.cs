/*
 * Works with the ticket server client. "serve" hosts TicketServerStandIn at
 * Settings.Default.TicketServerUri with an optional ticket lifetime. "check", "get" and "start"
 * build a TicketServerClient from the .pfx, call it and print the outcome along with any Error.
 * "sign" signs a TicketMapAppContent into TicketExtData with the certificate, then verifies the
 * signed data and a copy whose serialized content was altered. Exit code 1 means bad input, and 2
 * means the server call or the signature check failed.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using LordaLia.Stubs;
using LordaLia.TicketServer;
using LordaLia.TicketServer.Client;
using LordaLia.TicketServer.Client.Properties;

namespace LordaLia.Example
{
    /// <summary>
    /// ticket serve [LIFETIME-MINUTES]            - the stand-in ticket server at the client's TicketServerUri
    /// ticket check CLIENT.pfx                     - TicketServerClient.CheckConnection
    /// ticket get CLIENT.pfx [CUSUBJECT]           - TicketServerClient.GetTicket
    /// ticket start CLIENT.pfx [CUSUBJECT]         - TicketServerClient.Start(true): events and ProgramState
    /// ticket sign CLIENT.pfx [MODULE=VALUE...]    - TicketExtData signs a TicketMapAppContent and verifies it
    /// </summary>
    internal static class TicketVerb
    {
        public static int Run(string[] args)
        {
            // "serve" may stand alone, and every other job also needs CLIENT.pfx.
            if (args.Length < 1 || (args[0] != "serve" && args.Length < 2))
            {
                Console.WriteLine("usage: ticket serve [LIFETIME-MINUTES] | ticket check|get|start CLIENT.pfx [CUSUBJECT] | ticket sign CLIENT.pfx [MODULE=VALUE...]");
                return 1;
            }
            if (args[0] == "serve")
            {
                return Serve(args);
            }
            // Installed before any client connects, so the ticket server's HTTPS certificate is
            // judged by StandInHost.AcceptStandInCertificate.
            ServicePointManager.ServerCertificateValidationCallback = StandInHost.AcceptStandInCertificate;
            X509Certificate2 certificate;
            try
            {
                // Loaded with an empty password and as Exportable, and a load failure prints the
                // file name with the message.
                certificate = new X509Certificate2(args[1], "", X509KeyStorageFlags.Exportable);
            }
            catch (Exception e)
            {
                Console.WriteLine(args[1] + ": " + e.Message);
                return 1;
            }
            // CUSubject is set only when a third argument is given and stays null otherwise.
            var client = new TicketServerClient()
            {
                CACertificate = certificate,
                CUSubject = args.Length > 2 ? args[2] : null,
                ClientName = "LordaLia.Example",
                ClientVersion = "1.0"
            };
            switch (args[0])
            {
                case "check":
                    // Exit code 2 follows a false result, and any Error is printed as well.
                    bool ok = client.CheckConnection();
                    Console.WriteLine("CheckConnection " + Settings.Default.TicketServerUri + ": " + ok);
                    if (client.Error != null)
                    {
                        Console.WriteLine("Error: " + client.Error.Message);
                    }
                    return ok ? 0 : 2;
                case "get":
                    Print(client.GetTicket());
                    if (client.Error != null)
                    {
                        Console.WriteLine("Error: " + client.Error.Message);
                    }
                    // The returned response is only printed, and success is judged by
                    // client.Response holding Data.
                    return client.Response != null && client.Response.Data != null ? 0 : 2;
                case "start":
                    // The handlers are attached before Start so that they see the events raised
                    // while it runs.
                    client.BeforeRequest += (c, r) => Console.WriteLine("BeforeRequest: CUSubject=" + r.CUSubject + ", ClientId=" + r.ClientId);
                    client.ProgramStateChanged += (c, s) => Console.WriteLine("ProgramStateChanged: " + s);
                    client.TicketServerResponsed += (c, r) => Console.WriteLine("TicketServerResponsed: " + (r == null ? "null" : r.Id ?? r.Message));
                    // Only the NormalWork state yields exit code 0.
                    client.Start(true);
                    Console.WriteLine("ProgramState: " + client.ProgramState);
                    Console.WriteLine("TicketData: " + (client.TicketData == null ? "null" : client.TicketData.Length + " bytes"));
                    if (client.Error != null)
                    {
                        Console.WriteLine("Error: " + client.Error.Message);
                    }
                    client.Stop();
                    return client.ProgramState == ProgramStateList.NormalWork ? 0 : 2;
                case "sign":
                    return Sign(certificate, args);
                default:
                    Console.WriteLine("unknown ticket job: " + args[0]);
                    return 1;
            }
        }

        static int Serve(string[] args)
        {
            var server = new TicketServerStandIn();
            if (args.Length > 1)
            {
                // LIFETIME-MINUTES is parsed as a double, so "90" gives tickets that last an hour
                // and a half.
                server.TicketLifetime = TimeSpan.FromMinutes(double.Parse(args[1]));
            }
            using (var host = server.Start(Settings.Default.TicketServerUri))
            {
                Console.WriteLine("ticket server stand-in listens on " + Settings.Default.TicketServerUri + ", tickets last " + server.TicketLifetime);
                if (Console.IsInputRedirected)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
                Console.WriteLine("press Enter to stop");
                Console.ReadLine();
            }
            return 0;
        }

        /// <summary>
        /// A null response prints "no response". Otherwise Data is decoded with
        /// TicketData.XmlDeserialize, and its Content is printed with the byte count.
        /// </summary>
        static void Print(TicketResponse response)
        {
            if (response == null)
            {
                Console.WriteLine("no response");
                return;
            }
            Console.WriteLine("Id: " + response.Id);
            Console.WriteLine("StartTime: " + response.StartTime + ", EndTime: " + response.EndTime);
            Console.WriteLine("Message: " + response.Message);
            Console.WriteLine("Data: " + (response.Data == null ? "null"
                : TicketData.XmlDeserialize(response.Data).Content.ToString() + " (" + response.Data.Length + " bytes)"));
        }

        static int Sign(X509Certificate2 certificate, string[] args)
        {
            // One module is made for each argument after "sign CLIENT.pfx", as a UserSetting with
            // a single "value" property.
            var modules = new UserSetting[args.Length - 2];
            for (int i = 2; i < args.Length; i++)
            {
                // The split is limited to two parts, so "a=b=c" gives module a with value "b=c",
                // and "a" alone gives an empty value.
                string[] pair = args[i].Split(new[] { '=' }, 2);
                modules[i - 2] = new UserSetting() { Name = pair[0], Properties = new[] { new System.Collections.Generic.KeyValuePair<string, string>("value", pair.Length > 1 ? pair[1] : "") } };
            }
            // The ticket lasts one hour from now and carries a new Guid as Id on every run.
            DateTime now = DateTime.Now;
            var content = new TicketMapAppContent(new TicketHeader()
            {
                Id = Guid.NewGuid().ToString(),
                CASubject = certificate.Issuer,
                CUSubject = certificate.Subject,
                StartTime = now,
                EndTime = now.AddHours(1)
            }) { Modules = modules };
            var data = new TicketExtData();
            string msg;
            // When signing fails, the message is printed and the exit code is 2.
            if (!data.TrySetTicketExtContent(content, certificate, out msg))
            {
                Console.WriteLine("not signed: " + msg);
                return 2;
            }
            TicketExtContent verified;
            // Checked against the signer's own thumbprint, and only this result decides the exit
            // code.
            bool ok = data.TryGetTicketExtContent(out verified, false, certificate.Thumbprint);
            Console.WriteLine("signed by " + certificate.Subject + ", verifies: " + ok);
            Console.WriteLine(verified);
            TicketExtContent changed;
            // The altered copy is verified too, but its result is only printed.
            Console.WriteLine("changed content verifies: " + Change(data).TryGetTicketExtContent(out changed, false, certificate.Thumbprint));
            return ok ? 0 : 2;
        }

        /// <summary>The signed data as it travels, with one character of its content changed.</summary>
        static TicketExtData Change(TicketExtData data)
        {
            // A round trip through DataContractSerializer that serializes, edits the XML and reads
            // it back as a new TicketExtData, leaving the original untouched.
            var serializer = new DataContractSerializer(typeof(TicketExtData));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, data);
            XDocument xml = XDocument.Parse(Encoding.UTF8.GetString(stream.ToArray()));
            // The "_data" element sits in the root's namespace, and its text is base64 of UTF-8
            // content.
            XElement element = xml.Root.Element(xml.Root.Name.Namespace + "_data");
            string text = Encoding.UTF8.GetString(Convert.FromBase64String(element.Value));
            // Every "CN=" becomes "CN=X", so "CN=Test" reads "CN=XTest", while content without
            // "CN=" comes back unchanged.
            element.Value = Convert.ToBase64String(Encoding.UTF8.GetBytes(text.Replace("CN=", "CN=X")));
            return (TicketExtData)serializer.ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(xml.ToString())));
        }
    }
}
