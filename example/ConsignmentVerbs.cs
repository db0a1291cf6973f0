/*
 * Four console commands convert and sign Ixnotra consignments and canonical documents. canon wraps
 * a consignment in a canonical document for one change kind, ixnotra turns a canonical document
 * back into a consignment, otpr builds a canonical document of a chosen version, and sign checks,
 * amends and signs a consignment. Each command takes file paths and names from args, prints to the
 * console, returns 1 for bad usage and 2 when an exception escapes, and parses the change kind by
 * name without regard to case.
 */
using System;
using System.IO;
using System.Text;
using LordaLia.CryptoLib2.Alrero.Canonicals2;
using LordaLia.CryptoLib2.Alrero.Ralrira.Net;

namespace LordaLia.Example
{
    // canon FILE KIND: Ixnotra consignment -> canonical document with the change of KIND (ConsignmentManager2)
    internal static class CanonVerb
    {
        public static int Run(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: canon CONSIGNMENT.xml KIND   (KIND: Project, Accept, Resend, Arrive, Review, Uncredit, Foreign, Entered, Exited)");
                return 1;
            }
            try
            {
                // Enum.Parse ignores case, so "accept" and "Accept" both work; an unknown name
                // throws and ends in exit code 2.
                var kind = (QualeNixDocChangeKind)Enum.Parse(typeof(QualeNixDocChangeKind), args[1], true);
                var manager = new ConsignmentManager2(File.ReadAllBytes(args[0]), kind);
                Console.WriteLine("known document embedded: " + manager.IsKnownRwcDoc());
                byte[] doc = manager.RwcDoc;
                // The produced bytes are parsed again only to print the version type they carry.
                Console.WriteLine("version: " + QualeNixDoc.UniversalDeserialize(doc).GetType().Name);
                Console.WriteLine("bytes to be signed: " + manager.BytesToBeSigned.Length);
                Console.WriteLine("--- document");
                Console.WriteLine(Encoding.UTF8.GetString(doc));
                byte[] changes = manager.ChangesInDoc;
                Console.WriteLine("--- changes in document");
                // ChangesInDoc can be null, which is printed as (none).
                Console.WriteLine(changes == null ? "(none)" : Encoding.UTF8.GetString(changes));
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message);
                return 2;
            }
        }
    }

    // ixnotra FILE: canonical document of any version -> Ixnotra consignment (CONSIGNMENT.FromQualeNixDoc)
    internal static class IxnotraVerb
    {
        public static int Run(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: ixnotra CANONICAL-DOCUMENT.xml");
                return 1;
            }
            try
            {
                QualeNixDoc doc = QualeNixDoc.UniversalDeserialize(File.ReadAllBytes(args[0]));
                // Null means no canonical version in the build matches the file; here this counts
                // as a failure with code 2, unlike otpr's unknown version, which gives 1.
                if (doc == null)
                {
                    Console.WriteLine("not a canonical document of a known version");
                    return 2;
                }
                CONSIGNMENT cons = CONSIGNMENT.FromQualeNixDoc(doc);
                // UTF8Encoding(false) writes no byte order mark, so the printed text starts with
                // the XML itself.
                Console.WriteLine(Encoding.UTF8.GetString(cons.Serialize(new UTF8Encoding(false))));
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message);
                return 2;
            }
        }
    }

    // otpr FILE VERSION [KIND]: Ixnotra consignment -> canonical document of VERSION (CONSIGNMENT.ToQualeNixDoc)
    internal static class OtprVerb
    {
        public static int Run(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: otpr CONSIGNMENT.xml VERSION [KIND]   (VERSION: 1.2 ... 1.13; KIND as for canon, default: from the consignment)");
                return 1;
            }
            try
            {
                CONSIGNMENT cons = CONSIGNMENT.Deserialize(File.ReadAllBytes(args[0]));
                // Stays null when no third argument is given, and ToQualeNixDoc then receives a
                // null kind; the usage line says the consignment decides in that case.
                QualeNixDocChangeKind? kind = null;
                if (args.Length > 2)
                {
                    kind = (QualeNixDocChangeKind)Enum.Parse(typeof(QualeNixDocChangeKind), args[2], true);
                }
                QualeNixDoc doc = ToVersion(cons, args[1], kind);
                if (doc == null)
                {
                    Console.WriteLine("unknown version: " + args[1]);
                    return 1;
                }
                Console.WriteLine(Encoding.UTF8.GetString(doc.Serialize(new UTF8Encoding(false))));
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message);
                return 2;
            }
        }

        /// <summary>
        /// Maps the exact version text to the document, OTPR and converter types of that version.
        /// Only "1.2" to "1.13" match, so "1.02" or "v1.3" return null.
        /// </summary>
        internal static QualeNixDoc ToVersion(CONSIGNMENT cons, string version, QualeNixDocChangeKind? kind)
        {
            switch (version)
            {
                case "1.2": return cons.ToQualeNixDoc<QualeNixDoc_v1_2, OTPR_v1_2, Consignment2QualeNixDoc_v1_2>(kind);
                case "1.3": return cons.ToQualeNixDoc<QualeNixDoc_v1_3, OTPR_v1_3, Consignment2QualeNixDoc_v1_3>(kind);
                case "1.4": return cons.ToQualeNixDoc<QualeNixDoc_v1_4, OTPR_v1_4, Consignment2QualeNixDoc_v1_4>(kind);
                case "1.5": return cons.ToQualeNixDoc<QualeNixDoc_v1_5, OTPR_v1_5, Consignment2QualeNixDoc_v1_5>(kind);
                case "1.6": return cons.ToQualeNixDoc<QualeNixDoc_v1_6, OTPR_v1_6, Consignment2QualeNixDoc_v1_6>(kind);
                case "1.7": return cons.ToQualeNixDoc<QualeNixDoc_v1_7, OTPR_v1_7, Consignment2QualeNixDoc_v1_7>(kind);
                case "1.8": return cons.ToQualeNixDoc<QualeNixDoc_v1_8, OTPR_v1_8, Consignment2QualeNixDoc_v1_8>(kind);
                case "1.9": return cons.ToQualeNixDoc<QualeNixDoc_v1_9, OTPR_v1_9, Consignment2QualeNixDoc_v1_9>(kind);
                case "1.10": return cons.ToQualeNixDoc<QualeNixDoc_v1_10, OTPR_v1_10, Consignment2QualeNixDoc_v1_10>(kind);
                case "1.11": return cons.ToQualeNixDoc<QualeNixDoc_v1_11, OTPR_v1_11, Consignment2QualeNixDoc_v1_11>(kind);
                case "1.12": return cons.ToQualeNixDoc<QualeNixDoc_v1_12, OTPR_v1_12, Consignment2QualeNixDoc_v1_12>(kind);
                case "1.13": return cons.ToQualeNixDoc<QualeNixDoc_v1_13, OTPR_v1_13, Consignment2QualeNixDoc_v1_13>(kind);
                default: return null;
            }
        }
    }

    // sign FILE SIGNATURE [NAME=VALUE...]: format check, attributes, bytes to sign and signature of an Ixnotra consignment (ConsignmentManager)
    internal static class SignVerb
    {
        /// <summary>
        /// Steps run in order: format check, attributes, bytes to be signed, signature, and then
        /// the updated consignment is printed. Attributes are set before BytesToBeSigned is read,
        /// so the printed length reflects them.
        /// </summary>
        public static int Run(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: sign CONSIGNMENT.xml SIGNATURE-BASE64 [set_time=VALUE] [credit_time=VALUE]");
                return 1;
            }
            try
            {
                byte[] bytes = File.ReadAllBytes(args[0]);
                try
                {
                    // A rejected format is only reported; the command still builds the manager and
                    // signs.
                    CONSIGNMENT.Deserialize(bytes).CheckFormat();
                    Console.WriteLine("format: ok");
                }
                catch (Exception ex)
                {
                    Console.WriteLine("format: rejected (" + ex.Message + ")");
                }
                var manager = new ConsignmentManager(bytes);
                for (int i = 2; i < args.Length; i++)
                {
                    // Splits at the first '=': "set_time=12=3" gives the name set_time and the
                    // value "12=3", and an argument without '=' sets that name to null.
                    int eq = args[i].IndexOf('=');
                    try
                    {
                        manager.SetAttribute(eq < 0 ? args[i] : args[i].Substring(0, eq), eq < 0 ? null : args[i].Substring(eq + 1));
                        Console.WriteLine("set " + args[i]);
                    }
                    catch (Exception ex)
                    {
                        // A refused attribute is reported, and the remaining attributes are still
                        // tried.
                        Console.WriteLine("refused " + args[i] + ": " + ex.Message);
                    }
                }
                byte[] to_sign = manager.BytesToBeSigned;
                Console.WriteLine("bytes to be signed: " + (to_sign == null ? "(none)" : to_sign.Length.ToString()));
                // Invalid base64 throws FormatException here, after the earlier lines have been
                // printed, and the command returns 2.
                manager.AddSignature(Convert.FromBase64String(args[1]));
                byte[] last = manager.LastSignature;
                byte[] signed = manager.LastSignedBytes;
                Console.WriteLine("last signature: " + (last == null ? "(none)" : Convert.ToBase64String(last)));
                Console.WriteLine("last signed bytes: " + (signed == null ? "(none)" : signed.Length.ToString()));
                Console.WriteLine("--- consignment");
                Console.WriteLine(Encoding.UTF8.GetString(manager.IxnotraConsignment));
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message);
                return 2;
            }
        }
    }
}
