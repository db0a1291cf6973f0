/*
 * Either hosts HubStandIn or calls one operation of the hub Client. With "serve", optional transit
 * waybills and accounts are loaded into HubStandIn, which is hosted at
 * HubSettings.Default.HubServiceUri. Otherwise the first argument names a public instance method
 * of Client, found by reflection. The certificate file, the user and the remaining arguments
 * become its parameters through Arguments. A TicketServerClient is started with the same
 * certificate before the Client is built, and Print shows the result. Exit codes are 0 for
 * success, 1 for bad input and 2 for a failed operation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using LordaLia.Stubs;
using LordaLia.TicketServer.Client;
using LordaLia.TransitWaybills;
using LordaLia.WCFErrorHandlers;
using LordaLia.WebOffice.Client;
using HubSettings = LordaLia.WebOffice.Client.Properties.Settings;

namespace LordaLia.Example
{
    /// <summary>
    /// hub serve [TRANSIT-WAYBILLS.xml] [USER=AUTHSHA1=RIGHT,RIGHT...]  - the stand-in hub at the client's HubServiceUri
    /// hub OPERATION CLIENT.pfx USER [ARG|FILE...]                     - a Client operation (Login, SaveDocument, ...)
    /// An argument of a data contract type is a file with its XML (DataContractSerializer), the others are the values.
    /// </summary>
    internal static class HubVerb
    {
        public static int Run(string[] args)
        {
            // "serve" needs nothing more, but every operation needs OPERATION, CLIENT.pfx and
            // USER, so "hub Login a.pfx" alone is rejected.
            if (args.Length < 1 || (args[0] != "serve" && args.Length < 3))
            {
                Console.WriteLine("usage: hub serve [TRANSIT-WAYBILLS.xml] [USER=AUTHSHA1=RIGHT,RIGHT...] | hub OPERATION CLIENT.pfx USER [ARG|FILE...]");
                return 1;
            }
            if (args[0] == "serve")
            {
                return Serve(args.Skip(1).ToArray());
            }
            // Lookup is by exact, case-sensitive name among Client's public instance methods, so
            // "login" does not find Login.
            MethodInfo operation = typeof(Client).GetMethod(args[0], BindingFlags.Public | BindingFlags.Instance);
            if (operation == null)
            {
                Console.WriteLine("no hub operation " + args[0]);
                return 1;
            }
            // Installed process-wide before the ticket client or the hub client connects, so
            // server certificates on those HTTPS calls are judged by
            // StandInHost.AcceptStandInCertificate.
            ServicePointManager.ServerCertificateValidationCallback = StandInHost.AcceptStandInCertificate;
            X509Certificate2 certificate;
            object[] values;
            try
            {
                // The .pfx is opened with an empty password, and Exportable lets later code export
                // its private key.
                certificate = new X509Certificate2(args[1], "", X509KeyStorageFlags.Exportable);
                // Arguments after CLIENT.pfx and USER map, in order, to the operation's
                // parameters.
                values = Arguments(operation.GetParameters(), args.Skip(3).ToArray());
            }
            catch (Exception e)
            {
                // When the exception wraps another, the inner message is printed instead, since it
                // names the cause.
                Console.WriteLine((e.InnerException ?? e).Message);
                return 1;
            }
            var ticketServerClient = new TicketServerClient()
            {
                CACertificate = certificate,
                CUSubject = certificate.Subject,
                ClientName = "LordaLia.Example",
                ClientVersion = "1.0"
            };
            // Only ProgramState and Error are printed here, so the hub operation is still
            // attempted when getting a ticket failed.
            ticketServerClient.Start(true);
            Console.WriteLine("ticket: " + ticketServerClient.ProgramState + (ticketServerClient.Error == null ? "" : " (" + ticketServerClient.Error.Message + ")"));
            try
            {
                var client = new Client(certificate, HubSettings.Default.HubServiceUri, ticketServerClient, args[2], "1.0");
                // MethodInfo.Invoke wraps anything the operation throws in a
                // TargetInvocationException, which the catch below unwraps.
                object result = operation.Invoke(client, values);
                Print(operation.ReturnType, result);
                return 0;
            }
            catch (Exception e)
            {
                Exception error = e is TargetInvocationException ? e.InnerException : e;
                // An ErrorsFault carries a list of errors, and their messages are joined with ";
                // ".
                var fault = error as FaultException<ErrorsFault>;
                Console.WriteLine(fault != null
                    ? "ErrorsFault: " + string.Join("; ", fault.Detail.Errors.Select(x => x.Message))
                    : error.GetType().Name + ": " + error.Message);
                return 2;
            }
            finally
            {
                // The ticket client is stopped after the operation, whether it succeeded or threw.
                ticketServerClient.Stop();
            }
        }

        /// <summary>
        /// A first argument without "=" is a transit waybill file, read as a DataContract
        /// List&lt;PartialTW&gt;. Every remaining argument is an account USER=AUTHSHA1=RIGHTS. For
        /// example, "ann=ab12=Read,Write" gives user ann, AUTHSHA1 "ab12" and the rights Read and
        /// Write. "bob" alone gives an empty AUTHSHA1 and no rights. Any parts after the third "="
        /// are ignored.
        /// </summary>
        static int Serve(string[] args)
        {
            var transitWaybills = new List<PartialTW>();
            if (args.Length > 0 && !args[0].Contains("="))
            {
                try
                {
                    transitWaybills = (List<PartialTW>)Read(typeof(List<PartialTW>), args[0]);
                }
                catch (Exception e)
                {
                    Console.WriteLine("cannot read " + args[0] + ": " + (e.InnerException ?? e).Message);
                    return 1;
                }
                args = args.Skip(1).ToArray();
            }
            var hub = new HubStandIn(transitWaybills);
            foreach (string account in args)
            {
                string[] parts = account.Split('=');
                hub.AddUser(parts[0], parts.Length > 1 ? parts[1] : "", parts.Length > 2 ? parts[2].Split(',') : new string[0]);
            }
            // Each call that the hub reports through Called is echoed on the console.
            hub.Called += call => Console.WriteLine(call);
            using (var host = hub.Start(HubSettings.Default.HubServiceUri))
            {
                Console.WriteLine("hub stand-in listens on " + HubSettings.Default.HubServiceUri + ", " + transitWaybills.Count + " transit waybill(s), " + args.Length + " account(s)");
                // With redirected input, ReadLine would return at once at end of input, so the
                // host sleeps forever instead and the process must be ended from outside.
                if (Console.IsInputRedirected)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
                Console.WriteLine("press Enter to stop");
                Console.ReadLine();
            }
            return 0;
        }

        /// <summary>The operation's arguments: values as given, data contracts read from the files named.</summary>
        static object[] Arguments(ParameterInfo[] parameters, string[] args)
        {
            var values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                // Nullable<T> parameters are converted as T, so an int? parameter takes "5" as 5.
                Type type = Nullable.GetUnderlyingType(parameters[i].ParameterType) ?? parameters[i].ParameterType;
                if (i >= args.Length)
                {
                    // Trailing parameters with no argument get their declared default, or null
                    // when they have none.
                    values[i] = parameters[i].HasDefaultValue ? parameters[i].DefaultValue : null;
                }
                else if (type == typeof(string) || type.IsPrimitive)
                {
                    // Strings and primitive types are converted from text with the invariant
                    // culture, so "1.5" parses the same under any locale.
                    values[i] = Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture);
                }
                else
                {
                    // Any other type, such as a data contract class, an enum or DateTime, is read
                    // from the named XML file with DataContractSerializer, using the declared
                    // parameter type.
                    values[i] = Read(parameters[i].ParameterType, args[i]);
                }
            }
            return values;
        }

        static object Read(Type type, string file)
        {
            using (var reader = XmlReader.Create(file))
            {
                return new DataContractSerializer(type).ReadObject(reader);
            }
        }

        /// <summary>
        /// Chooses the output by shape: void prints "done", null or a primitive prints its text, a
        /// string[] prints comma-joined, and anything else is treated as a data contract printed as
        /// XML.
        /// </summary>
        static void Print(Type type, object result)
        {
            if (type == typeof(void))
            {
                Console.WriteLine("done");
            }
            else if (result == null || result is string || result.GetType().IsPrimitive)
            {
                Console.WriteLine(result ?? "null");
            }
            else if (result is string[])
            {
                Console.WriteLine(string.Join(", ", (string[])result));
            }
            else
            {
                // the data contract's XML without its empty (nil) members
                var text = new StringWriter();
                using (XmlWriter writer = XmlWriter.Create(text))
                {
                    // Serialized with the declared return type rather than the runtime type, so
                    // the XML matches the contract that the operation declares.
                    new DataContractSerializer(type).WriteObject(writer, result);
                }
                XDocument xml = XDocument.Parse(text.ToString());
                XName nil = XName.Get("nil", "http://www.w3.org/2001/XMLSchema-instance");
                // Only elements whose xsi:nil is exactly "true" are removed, together with their
                // content, and elements without that attribute stay.
                xml.Descendants().Where(e => (string)e.Attribute(nil) == "true").Remove();
                Console.WriteLine(xml.Root);
            }
        }
    }
}
