/*
 * Deserializes a canonical document file of whichever version matches, then prints its version and
 * state, the state and signature size of every step in its chain, the count of signed data blocks,
 * and the changes of the last step. Read failures, with an inner exception's message when present,
 * and a null result both end with exit code 1.
 */
using System;
using System.IO;
using LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.Example
{
    /// <summary>doc FILE: a canonical document (qualenix-doc) of any version in the build: version, state, chain, changes of its last step.</summary>
    internal static class CanonicalVerb
    {
        public static int Run(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: doc FILE");
                return 1;
            }
            QualeNixDoc doc;
            try
            {
                doc = QualeNixDoc.UniversalDeserialize(File.ReadAllBytes(args[0]));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + (e.InnerException != null ? " " + e.InnerException.Message : ""));
                return 1;
            }
            if (doc == null)
            {
                Console.WriteLine("null: no canonical document version in the build for this namespace");
                return 1;
            }

            Console.WriteLine("version: " + XmlParser.XmlSpace(doc.GetType()) + " (" + doc.GetType().Name + ")");
            Console.WriteLine("state: " + doc.State);
            Console.WriteLine("chain, last first:");
            // Walks PrevDoc from the newest step back to the first; the loop ends after the step
            // whose PrevDoc is null.
            for (QualeNixDoc step = doc; step != null; step = step.PrevDoc)
            {
                Console.WriteLine("  " + step.State + (step.Signature != null ? ", signed (" + step.Signature.Length + " bytes of signature)" : ", not signed"));
            }
            Console.WriteLine("signed data blocks: " + doc.SignedData.Count);
            // Null Changes means the last step holds its OTPR rather than a change set.
            if (doc.Changes == null)
            {
                Console.WriteLine("changes of the last step: none, the document holds its OTPR");
            }
            else
            {
                Console.WriteLine("changes of the last step (" + doc.Changes.Operation + "):");
                Console.WriteLine(XmlParser.ToString(doc.Changes));
            }
            return 0;
        }
    }
}
