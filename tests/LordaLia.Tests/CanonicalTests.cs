/*
 * Checks each canonical document version against its own data file. Its versioned and universal
 * deserializers must read the file and write it back unchanged, and its chain of signed steps must
 * give the stored changes and the signed data. Edits made through its change actions must also
 * land as expected. Because a theory gets its version as a string, two dictionaries map that
 * string to the version's static Deserialize and GetChanges. Load finds the file as
 * Data/canonical/accepted_v{version}.xml under the base directory, Xml parses bytes to a root
 * element, and Actions flattens a change set into "kind target" strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using LordaLia.CryptoLib2.Alrero.Canonicals2;
using Xunit;

namespace LordaLia.Tests
{
    /// <summary>Canonical documents (001): each version's own Deserialize and GetChanges, reached by the file's version.</summary>
    public class CanonicalTests
    {
        private static readonly Dictionary<string, Func<byte[], QualeNixDoc>> Deserializers = new Dictionary<string, Func<byte[], QualeNixDoc>>
        {
            { "1_2", b => QualeNixDoc_v1_2.Deserialize(b) },
            { "1_3", b => QualeNixDoc_v1_3.Deserialize(b) },
            { "1_9", b => QualeNixDoc_v1_9.Deserialize(b) },
            { "1_11", b => QualeNixDoc_v1_11.Deserialize(b) },
            { "1_4", b => QualeNixDoc_v1_4.Deserialize(b) },
            { "1_5", b => QualeNixDoc_v1_5.Deserialize(b) },
            { "1_6", b => QualeNixDoc_v1_6.Deserialize(b) },
            { "1_7", b => QualeNixDoc_v1_7.Deserialize(b) },
            { "1_10", b => QualeNixDoc_v1_10.Deserialize(b) },
            { "1_12", b => QualeNixDoc_v1_12.Deserialize(b) },
            { "1_13", b => QualeNixDoc_v1_13.Deserialize(b) },
        };

        /// <summary>
        /// Each lambda casts both IOTPR values to the version's own OTPR type, so an OTPR of
        /// another version throws InvalidCastException.
        /// </summary>
        private static readonly Dictionary<string, Func<IOTPR, IOTPR, QualeNixDocChangeKind, QualeNixDocChanges>> Differs = new Dictionary<string, Func<IOTPR, IOTPR, QualeNixDocChangeKind, QualeNixDocChanges>>
        {
            { "1_2", (p, l, k) => QualeNixDoc_v1_2.GetChanges((OTPR_v1_2)p, (OTPR_v1_2)l, k) },
            { "1_3", (p, l, k) => QualeNixDoc_v1_3.GetChanges((OTPR_v1_3)p, (OTPR_v1_3)l, k) },
            { "1_9", (p, l, k) => QualeNixDoc_v1_9.GetChanges((OTPR_v1_9)p, (OTPR_v1_9)l, k) },
            { "1_11", (p, l, k) => QualeNixDoc_v1_11.GetChanges((OTPR_v1_11)p, (OTPR_v1_11)l, k) },
            { "1_4", (p, l, k) => QualeNixDoc_v1_4.GetChanges((OTPR_v1_4)p, (OTPR_v1_4)l, k) },
            { "1_5", (p, l, k) => QualeNixDoc_v1_5.GetChanges((OTPR_v1_5)p, (OTPR_v1_5)l, k) },
            { "1_6", (p, l, k) => QualeNixDoc_v1_6.GetChanges((OTPR_v1_6)p, (OTPR_v1_6)l, k) },
            { "1_7", (p, l, k) => QualeNixDoc_v1_7.GetChanges((OTPR_v1_7)p, (OTPR_v1_7)l, k) },
            { "1_10", (p, l, k) => QualeNixDoc_v1_10.GetChanges((OTPR_v1_10)p, (OTPR_v1_10)l, k) },
            { "1_12", (p, l, k) => QualeNixDoc_v1_12.GetChanges((OTPR_v1_12)p, (OTPR_v1_12)l, k) },
            { "1_13", (p, l, k) => QualeNixDoc_v1_13.GetChanges((OTPR_v1_13)p, (OTPR_v1_13)l, k) },
        };

        /// <summary>
        /// Encoding without a byte-order mark, passed to Serialize and used to turn bytes into text
        /// for comparison with the file.
        /// </summary>
        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        private static byte[] Load(string version)
        {
            return File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "canonical", "accepted_v" + version + ".xml"));
        }

        private static XmlElement Xml(byte[] bytes)
        {
            var doc = new XmlDocument();
            doc.Load(new MemoryStream(bytes));
            return doc.DocumentElement;
        }

        /// <summary>
        /// Example: a change set holding a delete of OTPR/SPEC_COND[2] yields "delete
        /// OTPR/SPEC_COND[2]"; entries keep the order of the serialized change set.
        /// </summary>
        private static string[] Actions(QualeNixDocChanges changes)
        {
            var result = new List<string>();
            foreach (XmlElement action in Xml(Utf8.GetBytes(XmlParser.ToString(changes))).ChildNodes)
            {
                result.Add(action.LocalName + " " + action.GetAttribute("target"));
            }
            return result.ToArray();
        }

        [Theory]
        [InlineData("1_2")]
        [InlineData("1_3")]
        [InlineData("1_9")]
        [InlineData("1_11")]
        [InlineData("1_4")]
        [InlineData("1_5")]
        [InlineData("1_6")]
        [InlineData("1_7")]
        [InlineData("1_10")]
        [InlineData("1_12")]
        [InlineData("1_13")]
        public void DocumentOfEachVersionIsReadByItsNamespaceAndWrittenBackUnchanged(string version)
        {
            byte[] bytes = Load(version);

            // The same bytes are read two ways, and UniversalDeserialize must pick the version
            // from the document itself; the type name check shows it chose QualeNixDoc_v{version}.
            QualeNixDoc own = Deserializers[version](bytes);
            QualeNixDoc universal = QualeNixDoc.UniversalDeserialize(bytes);

            Assert.Equal("QualeNixDoc_v" + version, universal.GetType().Name);
            // Writing back must reproduce the file exactly, so any change in formatting or
            // attribute order from Serialize fails here.
            Assert.Equal(Utf8.GetString(bytes), Utf8.GetString(own.Serialize(Utf8)));
            Assert.Equal(Utf8.GetString(bytes), Utf8.GetString(universal.Serialize(Utf8)));
        }

        [Fact]
        public void DocumentOfUnknownNamespaceIsRefused()
        {
            // The closing quote in the search text limits the replacement to the namespace value
            // itself, giving one that no version claims: UniversalDeserialize returns null, while
            // the 1_9 deserializer throws.
            string unknown = Utf8.GetString(Load("1_9")).Replace("uz:rwc:document:1.9\"", "uz:rwc:document:1.99\"");

            Assert.Null(QualeNixDoc.UniversalDeserialize(Utf8.GetBytes(unknown)));
            Assert.Throws<InvalidOperationException>(() => QualeNixDoc_v1_9.Deserialize(Utf8.GetBytes(unknown)));
        }

        [Theory]
        [InlineData("1_2")]
        [InlineData("1_3")]
        [InlineData("1_9")]
        [InlineData("1_11")]
        [InlineData("1_4")]
        [InlineData("1_5")]
        [InlineData("1_6")]
        [InlineData("1_7")]
        [InlineData("1_10")]
        [InlineData("1_12")]
        [InlineData("1_13")]
        public void ChainGivesChangesOfEachStepAndWhatWasSigned(string version)
        {
            QualeNixDoc doc = Deserializers[version](Load(version));

            // the chain: accepted <- project, each signed
            Assert.Equal(QualeNixDocChangeKind.Accept, doc.State);
            // The file holds two steps: an accepted document whose PrevDoc is the project, and
            // nothing before that.
            Assert.Equal(QualeNixDocChangeKind.Project, doc.PrevDoc.State);
            Assert.Null(doc.PrevDoc.PrevDoc);
            Assert.Equal(QualeNixDocChangeKind.Accept, doc.Changes.Operation);

            // the changes between the two OTPRs of the chain are the ones the document holds
            IOTPR project = doc.PrevDoc.ToOTPR();
            IOTPR accepted = doc.ToOTPR();
            // Recomputing the diff from the two OTPRs must give exactly the change set stored in
            // the accepted document, compared as serialized text.
            QualeNixDocChanges changes = Differs[version](project, accepted, QualeNixDocChangeKind.Accept);
            Assert.Equal(new[] { "delete OTPR/SPEC_COND[2]", "update OTPR", "update OTPR/SPEC_COND[1]", "insert OTPR/VAGON[2]" }, Actions(changes));
            Assert.Equal(XmlParser.ToString(doc.Changes), XmlParser.ToString(changes));
            XmlElement acceptedXml = Xml(accepted.Serialize(Utf8));
            // The expected accepted state: the new date, one SPEC_COND left after the delete of
            // SPEC_COND[2], and two VAGON after the insert of VAGON[2].
            Assert.Equal("11.12.2026 09:00:00", acceptedXml.GetAttribute("date_otpr"));
            Assert.Equal(1, acceptedXml.GetElementsByTagName("SPEC_COND").Count);
            Assert.Equal(2, acceptedXml.GetElementsByTagName("VAGON").Count);

            // what was signed: the canonical data of each signed document, first to last
            List<SignBlock> signed = doc.SignedData;
            // SignedData holds one block per signed step, oldest first: the project's canonical
            // data, signature and kind, then the accepted document's, whose signature in the file
            // is the ASCII text checked below.
            Assert.Equal(2, signed.Count);
            Assert.Equal(doc.PrevDoc.CanonicalData, signed[0].data);
            Assert.Equal(doc.PrevDoc.Signature, signed[0].signature);
            Assert.Equal(QualeNixDocChangeKind.Project, signed[0].change_kind);
            Assert.Equal(doc.CanonicalData, signed[1].data);
            Assert.Equal("signature of the station " + version, Encoding.ASCII.GetString(signed[1].signature));
            // Canonical data is the serialized document-data element, not the whole file.
            Assert.StartsWith("<document-data", Utf8.GetString(doc.CanonicalData));
        }

        [Theory]
        [InlineData("1_2")]
        [InlineData("1_3")]
        [InlineData("1_4")]
        [InlineData("1_5")]
        [InlineData("1_6")]
        [InlineData("1_7")]
        [InlineData("1_8")]
        [InlineData("1_9")]
        [InlineData("1_10")]
        [InlineData("1_11")]
        [InlineData("1_12")]
        [InlineData("1_13")]
        public void UpdateWritesItsChildTagsOntoTheMatchingChildren(string version)
        {
            // The self-closing OTPR tag is replaced by one holding a VAGON child, so the stored
            // update now carries a child tag too. Only UniversalDeserialize is used here, so 1_8
            // can be listed although neither dictionary has an entry for it.
            string text = Utf8.GetString(Load(version)).Replace("<OTPR date_otpr=\"11.12.2026 09:00:00\" />",
                "<OTPR date_otpr=\"11.12.2026 09:00:00\"><VAGON nomer=\"52099999\" /></OTPR>");

            XmlElement accepted = Xml(QualeNixDoc.UniversalDeserialize(Utf8.GetBytes(text)).ToOTPR().Serialize(Utf8));

            // GetAttribute returns an empty string for a missing attribute: the child's nomer must
            // not land on the root, only on the first VAGON.
            Assert.Equal("", accepted.GetAttribute("nomer"));
            Assert.Equal("52099999", ((XmlElement)accepted.GetElementsByTagName("VAGON")[0]).GetAttribute("nomer"));
        }

        [Fact]
        public void DeleteWithChildTagsOnlyRemovesThoseChildTags()
        {
            // Adds, after the insert, a delete of target OTPR whose data has no attributes and one
            // empty VAGON child; it must remove only the first VAGON and leave the root with its
            // date_otpr.
            string text = Utf8.GetString(Load("1_6")).Replace("</insert>", "</insert><delete target=\"OTPR\"><OTPR><VAGON /></OTPR></delete>");

            XmlElement accepted = Xml(QualeNixDoc.UniversalDeserialize(Utf8.GetBytes(text)).ToOTPR().Serialize(Utf8));

            Assert.Equal("11.12.2026 09:00:00", accepted.GetAttribute("date_otpr"));
            // Two VAGON elements after the insert, one after this delete.
            Assert.Equal(1, accepted.GetElementsByTagName("VAGON").Count);
        }

        [Fact]
        public void PayersBankCodeIsReadWrittenAndComparedAsAnAttribute()
        {
            // Adding mfo to the payer's PL tag must survive a read and write of the whole document
            // unchanged.
            string text = Utf8.GetString(Load("1_12")).Replace("<PL kod_plat=\"7001\"", "<PL kod_plat=\"7001\" mfo=\"300001\"");
            QualeNixDoc doc = QualeNixDoc_v1_12.Deserialize(Utf8.GetBytes(text));
            Assert.Equal(text, Utf8.GetString(doc.Serialize(Utf8)));

            IOTPR accepted = doc.ToOTPR();
            XmlElement changedXml = Xml(accepted.Serialize(Utf8));
            ((XmlElement)changedXml.GetElementsByTagName("PL")[0]).SetAttribute("mfo", "300002");
            // Changing only mfo in a copy of the accepted OTPR must show up as one update on PL[1]
            // when diffed.
            IOTPR changed = XmlParser.Deserialize<IOTPR>(Utf8.GetBytes(changedXml.OuterXml));
            Assert.Equal(new[] { "update OTPR/PL[1]" }, Actions(Differs["1_12"](accepted, changed, QualeNixDocChangeKind.Arrive)));
        }

        [Theory]
        [InlineData("1_2")]
        [InlineData("1_3")]
        [InlineData("1_9")]
        [InlineData("1_11")]
        public void AddChangeAppendsAStepThatIsSignedLater(string version)
        {
            QualeNixDoc doc = Deserializers[version](Load(version));
            IOTPR accepted = doc.ToOTPR();
            XmlElement changedXml = Xml(accepted.Serialize(Utf8));
            changedXml.SetAttribute("date_otpr", "12.12.2026 10:15:00");
            IOTPR changed = XmlParser.Deserialize<IOTPR>(Utf8.GetBytes(changedXml.OuterXml));

            // AddChange builds the next step from the diff, with the second argument passed as
            // null.
            QualeNixDoc next = doc.AddChange(Differs[version](accepted, changed, QualeNixDocChangeKind.Arrive), null);

            Assert.Equal(QualeNixDocChangeKind.Arrive, next.State);
            // The new step keeps the old document unchanged as its PrevDoc and applies the change,
            // which gives the new date.
            Assert.Equal(Utf8.GetString(doc.Serialize(Utf8)), Utf8.GetString(next.PrevDoc.Serialize(Utf8)));
            Assert.Equal("12.12.2026 10:15:00", Xml(next.ToOTPR().Serialize(Utf8)).GetAttribute("date_otpr"));
            // Before signing, the new step adds nothing to SignedData; setting Signature makes it
            // the third block, with the step's canonical data and kind, and that count survives a
            // write and a universal read.
            Assert.Equal(2, next.SignedData.Count);

            next.Signature = Encoding.ASCII.GetBytes("signature of the recipient");
            Assert.Equal(3, next.SignedData.Count);
            Assert.Equal(next.CanonicalData, next.SignedData[2].data);
            Assert.Equal(QualeNixDocChangeKind.Arrive, next.SignedData[2].change_kind);
            Assert.Equal(3, QualeNixDoc.UniversalDeserialize(next.Serialize(Utf8)).SignedData.Count);
        }

        [Theory]
        [InlineData("1_10")]
        [InlineData("1_11")]
        [InlineData("1_12")]
        [InlineData("1_13")]
        public void AllStatesOTPRGivesTheOTPROfEveryStepFirstToLast(string version)
        {
            QualeNixDoc doc = Deserializers[version](Load(version));

            List<IOTPR> states = doc.ToAllStatesOTPR();
            // One OTPR per step in chain order, the project first, each of the version's
            // state-specific type.
            Assert.Equal(new[] { "OTPR_As_ProjectDoc_v" + version, "OTPR_As_AcceptedDoc_v" + version }, states.Select(s => s.GetType().Name));
            Assert.Equal(Utf8.GetString(doc.PrevDoc.ToOTPR().Serialize(Utf8)), Utf8.GetString(states[0].Serialize(Utf8)));
            Assert.Equal(Utf8.GetString(doc.ToOTPR().Serialize(Utf8)), Utf8.GetString(states[1].Serialize(Utf8)));
        }
    }
}
