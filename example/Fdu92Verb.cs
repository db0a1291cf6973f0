/*
 * Loads an Ixnotra FDU92 XML file, converts it with ConvertIxnotraFdu92 to the eFDU-92 document
 * for the chosen version and kind, and prints its status, the document as UTF-8 and its canonical
 * data. Every failure, whether a bad argument, a null result or an exception, ends with code 1.
 */
using System;
using System.Text;
using System.Xml;
using LordaLia.CryptoDoc.Fdu92;
using LordaLia.CryptoDoc.Fdu92.Ixnotra;

namespace LordaLia.Example
{
    /// <summary>fdu92 FILE VERSION KIND: an Ixnotra FDU92 XML file -> the eFDU-92 document (1.0/1.1/1.2; approving/agreed/one-side).</summary>
    internal static class Fdu92Verb
    {
        public static int Run(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("usage: fdu92 IXNOTRA_FDU92.xml 1.0|1.1|1.2 approving|agreed|one-side");
                return 1;
            }
            try
            {
                XmlDocument ixnotra = new XmlDocument();
                ixnotra.Load(args[0]);

                ConvertIxnotraFdu92 converter = new ConvertIxnotraFdu92();
                IEFdu92 doc;
                // Version and kind are joined into one key, so only the seven listed pairs
                // convert; e.g. "1.1 agreed" falls to default.
                switch (args[1] + " " + args[2])
                {
                    case "1.0 approving": doc = converter.ToEFdu92Approving(ixnotra); break;
                    case "1.0 agreed": doc = converter.ToEFdu92Agreed(ixnotra); break;
                    case "1.0 one-side": doc = converter.ToEFdu92OneSide(ixnotra); break;
                    case "1.1 approving": doc = converter.ToEFdu92_v1_1_Approving(ixnotra); break;
                    // Only the 1.2 approving conversion takes a second argument, which is passed
                    // here as null.
                    case "1.2 approving": doc = converter.ToEFdu92_v1_2_Approving(ixnotra, null); break;
                    case "1.2 agreed": doc = converter.ToEFdu92Agreed_v1_2(ixnotra); break;
                    case "1.2 one-side": doc = converter.ToEFdu92OneSide_v1_2(ixnotra); break;
                    default:
                        Console.WriteLine("ConvertIxnotraFdu92 has no conversion to version " + args[1] + " " + args[2]);
                        return 1;
                }
                if (doc == null)
                {
                    Console.WriteLine("null");
                    return 1;
                }

                Console.WriteLine("status: " + doc.GetStatus());
                Console.WriteLine(Encoding.UTF8.GetString(doc.ToBytes(new UTF8Encoding(false), true, false)));
                Console.WriteLine("canonical data:");
                Console.WriteLine(Encoding.UTF8.GetString(doc.GetCanonicalData()));
                return 0;
            }
            catch (Exception e)
            {
                // Printing the type name shows, for example, whether an XmlException came from
                // loading the file or another error came from conversion.
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
                return 1;
            }
        }
    }
}
