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
    /// <summary>Canonical documents (001) of versions 1.4-1.7: read by namespace, written back, and their history.</summary>
    public class Canonical_v1_4to7Tests
    {
        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        // file, the version's own Deserialize, the version's GetChanges
        public static IEnumerable<object[]> Versions()
        {
            yield return new object[] { "accepted_v1_4.xml", (Func<byte[], QualeNixDoc>)QualeNixDoc_v1_4.Deserialize,
                (Func<IOTPR, IOTPR, QualeNixDocChangeKind, QualeNixDocChanges>)((p, l, k) => QualeNixDoc_v1_4.GetChanges((OTPR_v1_4)p, (OTPR_v1_4)l, k)) };
            yield return new object[] { "accepted_v1_5.xml", (Func<byte[], QualeNixDoc>)QualeNixDoc_v1_5.Deserialize,
                (Func<IOTPR, IOTPR, QualeNixDocChangeKind, QualeNixDocChanges>)((p, l, k) => QualeNixDoc_v1_5.GetChanges((OTPR_v1_5)p, (OTPR_v1_5)l, k)) };
            yield return new object[] { "accepted_v1_6.xml", (Func<byte[], QualeNixDoc>)QualeNixDoc_v1_6.Deserialize,
                (Func<IOTPR, IOTPR, QualeNixDocChangeKind, QualeNixDocChanges>)((p, l, k) => QualeNixDoc_v1_6.GetChanges((OTPR_v1_6)p, (OTPR_v1_6)l, k)) };
            yield return new object[] { "accepted_v1_7.xml", (Func<byte[], QualeNixDoc>)QualeNixDoc_v1_7.Deserialize,
                (Func<IOTPR, IOTPR, QualeNixDocChangeKind, QualeNixDocChanges>)((p, l, k) => QualeNixDoc_v1_7.GetChanges((OTPR_v1_7)p, (OTPR_v1_7)l, k)) };
        }

        private static XmlElement Xml(byte[] bytes)
        {
            var doc = new XmlDocument();
            doc.Load(new MemoryStream(bytes));
            return doc.DocumentElement;
        }

        [Theory]
        [MemberData(nameof(Versions))]
        public void DocumentIsReadWrittenBackAndItsChangedTagsListed(string file, Func<byte[], QualeNixDoc> deserialize, Func<IOTPR, IOTPR, QualeNixDocChangeKind, QualeNixDocChanges> getChanges)
        {
            byte[] bytes = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "canonical", file));

            QualeNixDoc own = deserialize(bytes);
            QualeNixDoc universal = QualeNixDoc.UniversalDeserialize(bytes);
            Assert.Equal(own.GetType(), universal.GetType());
            Assert.Equal(Utf8.GetString(bytes), Utf8.GetString(own.Serialize(Utf8)));
            Assert.Equal(Utf8.GetString(bytes), Utf8.GetString(universal.Serialize(Utf8)));

            // accepted <- project; the OTPR of each step, and the changes between them
            Assert.Equal(QualeNixDocChangeKind.Accept, universal.State);
            Assert.Equal(QualeNixDocChangeKind.Project, universal.PrevDoc.State);
            IOTPR project = universal.PrevDoc.ToOTPR();
            IOTPR accepted = universal.ToOTPR();
            XmlElement acceptedXml = Xml(accepted.Serialize(Utf8));
            Assert.Equal("11.12.2026 09:00:00", acceptedXml.GetAttribute("date_otpr"));
            Assert.Equal(2, acceptedXml.GetElementsByTagName("VAGON").Count);

            QualeNixDocChanges changes = getChanges(project, accepted, QualeNixDocChangeKind.Accept);
            var listed = Xml(Utf8.GetBytes(XmlParser.ToString(changes))).ChildNodes.Cast<XmlElement>().Select(a => a.LocalName + " " + a.GetAttribute("target"));
            Assert.Equal(new[] { "delete OTPR/SPEC_COND[2]", "update OTPR", "update OTPR/SPEC_COND[1]", "insert OTPR/VAGON[2]" }, listed);
            Assert.Equal(XmlParser.ToString(universal.Changes), XmlParser.ToString(changes));
        }
    }
}
