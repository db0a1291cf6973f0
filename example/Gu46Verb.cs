/*
 * Reads the GU-46 XML file named by the only argument and decodes it with
 * EGu46Helper.GeneralDeserialize. It then prints the document's namespace version, its state, the
 * state and base64 signature of each document in its chain, and its canonical data as UTF-8 text.
 * Exit code 0 means every step ran. Exit code 1 means a wrong argument count or an exception,
 * which is printed with its type, its message and any inner message.
 */
using System;
using System.IO;
using System.Text;
using LordaLia.CryptoDoc.Gu46;

namespace LordaLia.Example
{
    /// <summary>gu46 FILE: a GU-46 XML file -> its version, state, chain of documents and canonical data.</summary>
    internal static class Gu46Verb
    {
        public static int Run(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: gu46 EGU46.xml");
                return 1;
            }
            try
            {
                EGu46Base doc = EGu46Helper.GeneralDeserialize(File.ReadAllBytes(args[0]));

                // The version is chosen by type alone: an EGu46 prints EGu46.RootNamespace, and
                // any other decoded type prints EGu46_1_1.RootNamespace.
                Console.WriteLine("version: " + (doc is EGu46 ? EGu46.RootNamespace : EGu46_1_1.RootNamespace));
                Console.WriteLine("state: " + EGu46Helper.GetState(doc));
                Console.WriteLine("chain:");
                foreach (EGu46Base level in EGu46Helper.GetDocChain(doc))
                {
                    byte[] sign = level.GetSignature();
                    Console.WriteLine("  " + EGu46Helper.GetState(level) + ", signature: " + (sign == null ? "none" : Convert.ToBase64String(sign)));
                }
                Console.WriteLine("canonical data:");
                Console.WriteLine(Encoding.UTF8.GetString(EGu46Helper.GetCanonicalData(doc)));
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetType().Name + ": " + e.Message + (e.InnerException != null ? " " + e.InnerException.Message : ""));
                return 1;
            }
        }
    }
}
