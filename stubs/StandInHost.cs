// Replaces the hosting of the real servers (ticket server, WebOffice hub, reporter server), which are
// server programs outside this code: opens a stand-in service on an https address of this machine.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace LordaLia.Stubs
{
    public static class StandInHost
    {
        /// <summary>
        /// Opens a ServiceHost for the service instance on the address. The endpoints and their behaviours
        /// (the 004 error handler) come from the host's config, relative to the address, and get the clients'
        /// binding (Mono 6.8 reads no wsHttpBinding settings from config); without any there, one endpoint.
        /// </summary>
        public static ServiceHost Open(object service, Type contract, Binding binding, string address)
        {
            var uri = new Uri(address);
            if (uri.Scheme == Uri.UriSchemeHttps)
            {
                PrepareMonoCertificate(uri.Port);
            }
            var host = new ServiceHost(service, uri);
            if (host.Description.Endpoints.Count == 0)
            {
                host.AddServiceEndpoint(contract, binding, "");
            }
            foreach (var endpoint in host.Description.Endpoints)
            {
                endpoint.Binding = binding;
            }
            host.Open();
            return host;
        }

        /// <summary>
        /// Mono's https listener takes the server certificate of a port from
        /// $HOME/.config/.mono/httplistener/PORT.cer and PORT.pvk: a self-signed one is made
        /// with Mono's makecert when the port has none.
        /// </summary>
        public static void PrepareMonoCertificate(int port)
        {
            if (Type.GetType("Mono.Runtime") == null)
            {
                return;
            }
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener");
            string cer = Path.Combine(dir, port + ".cer");
            string pvk = Path.Combine(dir, port + ".pvk");
            if (File.Exists(cer) && File.Exists(pvk))
            {
                return;
            }
            Directory.CreateDirectory(dir);
            File.Delete(pvk);
            RunMakecert(string.Format("-r -n \"CN=127.0.0.1\" -sv \"{0}\" \"{1}\"", pvk, cer));
        }

        /// <summary>
        /// For the callers' ServicePointManager.ServerCertificateValidationCallback: accepts a trusted
        /// certificate, or the self-signed one that a stand-in on this machine listens with.
        /// </summary>
        public static bool AcceptStandInCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            if (errors == SslPolicyErrors.None)
            {
                return true;
            }
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener");
            if (certificate == null || !Directory.Exists(dir))
            {
                return false;
            }
            string raw = Convert.ToBase64String(certificate.GetRawCertData());
            foreach (string cer in Directory.GetFiles(dir, "*.cer"))
            {
                if (Convert.ToBase64String(File.ReadAllBytes(cer)) == raw)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Runs Mono's makecert (X.509 certificate builder) with the arguments.</summary>
        public static void RunMakecert(string arguments)
        {
            var start = new ProcessStartInfo("makecert", arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException("makecert " + arguments + ": " + output);
                }
            }
        }
    }
}
