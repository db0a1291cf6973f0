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
    /// <summary>Canonical documents 1.10, 1.12, 1.13: a project document and its accepted step, each version by its own classes.</summary>
    public class Canonical_v1_10to13Tests
    {
        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        public static IEnumerable<object[]> Versions()
        {
            yield return new object[] { "1_10", (Func<byte[], QualeNixDoc>)QualeNixDoc_v1_10.Deserialize,
                (Func<IOTPR, IOTPR, QualeNixDocChanges>)((p, l) => QualeNixDoc_v1_10.GetChanges((OTPR_v1_10)p, (OTPR_v1_10)l, QualeNixDocChangeKind.Accept)) };
            yield return new object[] { "1_12", (Func<byte[], QualeNixDoc>)QualeNixDoc_v1_12.Deserialize,
                (Func<IOTPR, IOTPR, QualeNixDocChanges>)((p, l) => QualeNixDoc_v1_12.GetChanges((OTPR_v1_12)p, (OTPR_v1_12)l, QualeNixDocChangeKind.Accept)) };
            yield return new object[] { "1_13", (Func<byte[], QualeNixDoc>)QualeNixDoc_v1_13.Deserialize,
                (Func<IOTPR, IOTPR, QualeNixDocChanges>)((p, l) => QualeNixDoc_v1_13.GetChanges((OTPR_v1_13)p, (OTPR_v1_13)l, QualeNixDocChangeKind.Accept)) };
        }

        [Theory]
        [MemberData(nameof(Versions))]
        public void DocumentRoundTripsGivesItsStatesAndTheirChanges(string version, Func<byte[], QualeNixDoc> deserialize, Func<IOTPR, IOTPR, QualeNixDocChanges> getChanges)
        {
            byte[] bytes = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "canonical", "accepted_v" + version + ".xml"));

            // the version's own class and UniversalDeserialize read it, and write it back unchanged (its version's own tags included)
            QualeNixDoc doc = deserialize(bytes);
            QualeNixDoc universal = QualeNixDoc.UniversalDeserialize(bytes);
            Assert.Equal("QualeNixDoc_v" + version, universal.GetType().Name);
            Assert.Equal(Utf8.GetString(bytes), Utf8.GetString(doc.Serialize(Utf8)));
            Assert.Equal(Utf8.GetString(bytes), Utf8.GetString(universal.Serialize(Utf8)));

            // the OTPR of every state, first to last
            List<IOTPR> states = doc.ToAllStatesOTPR();
            Assert.Equal(new[] { "OTPR_As_ProjectDoc_v" + version, "OTPR_As_AcceptedDoc_v" + version }, states.Select(s => s.GetType().Name));
            Assert.Equal(Utf8.GetString(doc.PrevDoc.ToOTPR().Serialize(Utf8)), Utf8.GetString(states[0].Serialize(Utf8)));
            Assert.Equal(Utf8.GetString(doc.ToOTPR().Serialize(Utf8)), Utf8.GetString(states[1].Serialize(Utf8)));

            // the changes between the two states list the changed tags, as the document holds them
            QualeNixDocChanges changes = getChanges(states[0], states[1]);
            var doc_changes = new XmlDocument();
            doc_changes.LoadXml(XmlParser.ToString(changes));
            Assert.Equal(new[] { "delete OTPR/SPEC_COND[2]", "update OTPR", "update OTPR/SPEC_COND[1]", "insert OTPR/VAGON[2]" },
                doc_changes.DocumentElement.ChildNodes.Cast<XmlElement>().Select(a => a.LocalName + " " + a.GetAttribute("target")));
            Assert.Equal(XmlParser.ToString(doc.Changes), XmlParser.ToString(changes));
        }
    }
}
