using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LordaLia.CryptoLib2.Alrero.Canonicals2;
using Xunit;

namespace LordaLia.Tests
{
    public class Canonical_v1_10to13Tests
    {
        public static IEnumerable<object[]> Documents()
        {
            yield return new object[] { "1_10", (Func<byte[], QualeNixDoc>)QualeNixDoc_v1_10.Deserialize,
                (Func<IOTPR, IOTPR, QualeNixDocChanges>)((a, b) => QualeNixDoc_v1_10.GetChanges((OTPR_v1_10)a, (OTPR_v1_10)b, QualeNixDocChangeKind.Accept)) };
            yield return new object[] { "1_12", (Func<byte[], QualeNixDoc>)QualeNixDoc_v1_12.Deserialize,
                (Func<IOTPR, IOTPR, QualeNixDocChanges>)((a, b) => QualeNixDoc_v1_12.GetChanges((OTPR_v1_12)a, (OTPR_v1_12)b, QualeNixDocChangeKind.Accept)) };
            yield return new object[] { "1_13", (Func<byte[], QualeNixDoc>)QualeNixDoc_v1_13.Deserialize,
                (Func<IOTPR, IOTPR, QualeNixDocChanges>)((a, b) => QualeNixDoc_v1_13.GetChanges((OTPR_v1_13)a, (OTPR_v1_13)b, QualeNixDocChangeKind.Accept)) };
        }

        // Each file: a project OTPR and the accepting step (changed attributes, deleted SPEC_COND or updated TEXT, a second VAGON).
        [Theory]
        [MemberData(nameof(Documents))]
        public void DocumentRoundTripsAndItsStatesGiveBackItsChanges(string version, Func<byte[], QualeNixDoc> deserialize, Func<IOTPR, IOTPR, QualeNixDocChanges> getChanges)
        {
            byte[] bytes = File.ReadAllBytes(Path.Combine("Data", "canonical", "canonical_v" + version + ".xml"));
            string text = Encoding.UTF8.GetString(bytes);

            QualeNixDoc universal = QualeNixDoc.UniversalDeserialize(bytes);
            QualeNixDoc own = deserialize(bytes);
            Assert.Equal("QualeNixDoc_v" + version, universal.GetType().Name);
            Assert.Equal(text, Encoding.UTF8.GetString(universal.Serialize(Encoding.UTF8)));
            Assert.Equal(text, Encoding.UTF8.GetString(own.Serialize(Encoding.UTF8)));
            Assert.Equal(QualeNixDocChangeKind.Accept, own.State);
            Assert.Equal(QualeNixDocChangeKind.Project, own.PrevDoc.State);

            List<IOTPR> states = own.ToAllStatesOTPR();
            Assert.Equal(new[] { "OTPR_As_ProjectDoc_v" + version, "OTPR_As_AcceptedDoc_v" + version }, states.Select(s => s.GetType().Name));
            Assert.Equal(Encoding.UTF8.GetString(own.ToOTPR().Serialize(Encoding.UTF8)), Encoding.UTF8.GetString(states[1].Serialize(Encoding.UTF8)));

            string changes = Encoding.UTF8.GetString(XmlParser.Serialize(getChanges(states[0], states[1]), Encoding.UTF8));
            Assert.Equal(Encoding.UTF8.GetString(XmlParser.Serialize(own.Changes, Encoding.UTF8)), changes);
            Assert.Contains("<insert target=\"OTPR/VAGON[2]\">", changes);
            Assert.Contains("<update target=\"OTPR\">", changes);
        }
    }
}
