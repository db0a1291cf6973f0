/*
 * Starts a local Reporter server loaded with documents read from a test data file. It then
 * connects an InfoDocServiceClient over HTTPS with a client certificate made for the run, and
 * checks change lists, one document, the service list and the fault for an unknown id. The
 * certificate sits in a new temporary folder, which is deleted at the end.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Collections.Generic;
using LordaLia.Stubs;
using Reporter.Client.Interface;
using Reporter.Dom;
using Xunit;

namespace LordaLia.Tests
{
    public class ReporterTests
    {
        const string Address = "https://127.0.0.1:18610/Reporter";

        [Fact]
        public void InfoDocServiceClientReadsWhatTheReporterServerHolds()
        {
            List<DocumentInfo> documents;
            using (var stream = File.OpenRead(Path.Combine("Data", "reporter", "documents.xml")))
                documents = (List<DocumentInfo>)new DataContractSerializer(typeof(List<DocumentInfo>)).ReadObject(stream);
            // The server's service list is built from the service infos of the first two
            // documents, and the codes asserted below come from these.
            var services = new List<ServiceTypeInfo> { documents[0].ServiceInfo, documents[1].ServiceInfo };

            string dir = Path.Combine(Path.GetTempPath(), "lordalia-reporter-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string pfx = Path.Combine(dir, "client.pfx");
            StandInHost.RunMakecert(string.Format("-r -n \"CN=LordaLia Test Client\" -p12 \"{0}\" \"\" \"{1}\"", pfx, Path.Combine(dir, "client.cer")));
            // This is a static setting for the whole process, so it stays in force after this test
            // ends.
            ServicePointManager.ServerCertificateValidationCallback = StandInHost.AcceptStandInCertificate;

            using (new ReporterServerStandIn(documents, services).Start(Address))
            using (var client = new InfoDocServiceClient(Address, new X509Certificate2(pfx, "")))
            {
                // With null all three change ids come back; with 7 only the last two do.
                Assert.Equal(new ulong[] { 101, 102, 103 }, client.Channel.GetChanges(null).ToArray());
                Assert.Equal(new ulong[] { 102, 103 }, client.Channel.GetChanges(7).ToArray());

                DocumentInfo document = client.Channel.GetInfoDocument(102);
                Assert.Equal("saldo-102.xml", document.FileName);
                Assert.Equal("Сальдо ЄОР", document.ServiceInfo.Name);
                Assert.Equal(new DateTime(2026, 12, 5, 9, 0, 0), document.DocDate);

                Assert.Equal(new[] { "WAG", "SAL" }, client.Channel.GetServiceList().ConvertAll(s => s.Code).ToArray());

                // An unknown id comes back as a typed fault, and its detail carries the server's
                // message text.
                var fault = Assert.Throws<FaultException<ExceptionDetail>>(() => client.Channel.GetInfoDocument(999));
                Assert.Equal("Document 999 not found.", fault.Detail.Message);
            }
            Directory.Delete(dir, true);
        }
    }
}
