/*
 * Either hosts ReporterServerStandIn with the documents of a DataContract file at the fixed
 * Address, or calls one InfoDocServiceClient operation at that address. The client uses a
 * certificate loaded from a .pfx with an empty password, and the result is printed. A
 * FaultException<ExceptionDetail> prints its detail message, and any other exception prints its
 * type and message. Both cases return 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading;
using LordaLia.Stubs;
using Reporter.Client.Interface;
using Reporter.Dom;

namespace LordaLia.Example
{
    /// <summary>
    /// reporter serve DOCUMENTS.xml           - the stand-in Reporter server, holding the documents of the file (ArrayOfDocumentInfo)
    /// reporter changes CLIENT.pfx [REVISION] - InfoDocServiceClient: GetChanges(minRevision)
    /// reporter doc CLIENT.pfx ID             - InfoDocServiceClient: GetInfoDocument(id)
    /// reporter services CLIENT.pfx           - InfoDocServiceClient: GetServiceList()
    /// </summary>
    internal static class ReporterVerb
    {
        /// <summary>
        /// Server and client share this one address, so a "serve" process and a client run on the
        /// same machine find each other without configuration.
        /// </summary>
        public const string Address = "https://127.0.0.1:18600/Reporter";

        public static int Run(string[] args)
        {
            // Every form needs two arguments. For "doc", a missing ID ends as an
            // IndexOutOfRangeException that the last catch prints.
            if (args.Length < 2)
            {
                Console.WriteLine("usage: reporter serve DOCUMENTS.xml | reporter changes CLIENT.pfx [MIN-REVISION] | reporter doc CLIENT.pfx ID | reporter services CLIENT.pfx");
                return 1;
            }
            try
            {
                if (args[0] == "serve")
                {
                    return Serve(args[1]);
                }
                // Installed before the client is created, so the HTTPS server certificate is
                // judged by StandInHost.AcceptStandInCertificate.
                ServicePointManager.ServerCertificateValidationCallback = StandInHost.AcceptStandInCertificate;
                // The client is disposed when the block ends, also after an exception.
                using (var client = new InfoDocServiceClient(Address, new X509Certificate2(args[1], "")))
                {
                    switch (args[0])
                    {
                        case "changes":
                            // Without REVISION, null is passed. A given REVISION must parse as
                            // ulong, so "-1" ends in an OverflowException that the catch prints.
                            ulong? min = args.Length > 2 ? ulong.Parse(args[2]) : (ulong?)null;
                            Console.WriteLine("GetChanges(" + (min.HasValue ? min.ToString() : "null") + "): " + string.Join(", ", client.Channel.GetChanges(min)));
                            break;
                        case "doc":
                            Console.WriteLine(client.Channel.GetInfoDocument(ulong.Parse(args[2])));
                            break;
                        case "services":
                            foreach (ServiceTypeInfo service in client.Channel.GetServiceList())
                            {
                                Console.WriteLine(service);
                            }
                            break;
                        default:
                            Console.WriteLine("unknown reporter operation: " + args[0]);
                            return 1;
                    }
                }
                return 0;
            }
            catch (FaultException<ExceptionDetail> e)
            {
                Console.WriteLine("fault: " + e.Detail.Message);
                return 1;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
                return 1;
            }
        }

        static int Serve(string file)
        {
            List<DocumentInfo> documents;
            using (var stream = File.OpenRead(file))
            {
                documents = (List<DocumentInfo>)new DataContractSerializer(typeof(List<DocumentInfo>)).ReadObject(stream);
            }
            // Documents without ServiceInfo are skipped, and for each ServiceInfo.Id the first
            // document's ServiceInfo is kept, in order of first appearance. For example, documents
            // with service ids 3, 5, 3 give two service types, 3 then 5.
            var services = documents.Where(d => d.ServiceInfo != null).GroupBy(d => d.ServiceInfo.Id).Select(g => g.First().ServiceInfo).ToList();
            using (new ReporterServerStandIn(documents, services).Start(Address))
            {
                Console.WriteLine("reporter server stand-in listens on " + Address + " with " + documents.Count + " document(s), " + services.Count + " service type(s)");
                // With redirected input, ReadLine would return at once at end of input, so the
                // server sleeps forever instead.
                if (Console.IsInputRedirected)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
                Console.WriteLine("press Enter to stop");
                Console.ReadLine();
            }
            return 0;
        }
    }
}
