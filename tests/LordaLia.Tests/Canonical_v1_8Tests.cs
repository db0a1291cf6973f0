/*
 * Reads a version 1.8 canonical document stored as test data and checks that it reads back to the
 * same class both directly and through the namespace-based reader, and writes back byte for byte.
 * The test then rebuilds the changes between the previous state and the current state and checks
 * them against the stored ones. Last, it appends a new step and walks the chain back to its first
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using LordaLia.CryptoLib2.Alrero.Canonicals2;
using Xunit;

namespace LordaLia.Tests
{
    /// <summary>Canonical documents (001), version 1.8: reading by namespace, the chain and its changes.</summary>
    public class Canonical_v1_8Tests
    {
        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        /// <summary>
        /// Reloads the serialized change set as XML and lists each child of the root as its local
        /// name plus its target attribute, for example "update OTPR/CLIENT[2]". This lets the
        /// assertions check the order of the actions as well as which actions there are.
        /// </summary>
        private static string[] Actions(BaseChange_v1_8 changes)
        {
            var doc = new XmlDocument();
            doc.Load(new MemoryStream(changes.Serialize(Utf8, true)));
            var result = new List<string>();
            foreach (XmlElement action in doc.DocumentElement.ChildNodes)
            {
                result.Add(action.LocalName + " " + action.GetAttribute("target"));
            }
            return result.ToArray();
        }

        [Fact]
        public void DocumentIsReadWrittenBackAndItsChainGivesTheChangesOfEachStep()
        {
            // The file is read from Data/canonical under the test's base directory, so it must be
            // copied to the build output.
            byte[] bytes = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "canonical", "accepted_v1_8.xml"));

            // read by its own class and by the namespace, written back unchanged
            QualeNixDoc_v1_8 doc = QualeNixDoc_v1_8.Deserialize(bytes);
            QualeNixDoc universal = QualeNixDoc.UniversalDeserialize(bytes);
            Assert.IsType<QualeNixDoc_v1_8>(universal);
            // The text is compared as UTF-8 without a byte order mark, so even formatting
            // differences in the written form fail the test.
            Assert.Equal(Utf8.GetString(bytes), Utf8.GetString(doc.Serialize(Utf8)));
            Assert.Equal(Utf8.GetString(bytes), Utf8.GetString(universal.Serialize(Utf8)));

            // the chain: accepted <- project; the changes between their OTPRs are the ones the document holds
            Assert.Equal(QualeNixDocChangeKind.Accept, doc.State);
            Assert.Equal(QualeNixDocChangeKind.Project, doc.PrevDoc.State);
            Assert.Null(doc.PrevDoc.PrevDoc);
            var project = (OTPR_v1_8)doc.PrevDoc.ToOTPR();
            var accepted = (OTPR_v1_8)doc.ToOTPR();
            // The rebuilt changes must match both the expected action list and the change set
            // stored in doc.data.changes.
            BaseChange_v1_8 changes = QualeNixDoc_v1_8.GetChanges(project, accepted, QualeNixDocChangeKind.Accept);
            Assert.Equal(new[] { "delete OTPR/SPEC_COND[1]", "update OTPR", "update OTPR/CLIENT[2]", "insert OTPR/VAGON[2]" }, Actions(changes));
            Assert.Equal(Utf8.GetString(doc.data.changes.Serialize(Utf8, true)), Utf8.GetString(changes.Serialize(Utf8, true)));
            Assert.Equal("11.12.2026 09:00:00", accepted.date_otpr);
            Assert.Empty(accepted.SPEC_CONDS);
            Assert.Equal("ТОВ Одержувач-2", accepted.GetClient(OTPR_CLIENT_TYPE.RECEPIENT).name);
            Assert.Equal("Sender LLC", accepted.GetClient(OTPR_CLIENT_TYPE.SENDER).CLIENT_LOC[0].name);
            Assert.Equal(new[] { "52018008", "52018016" }, new[] { accepted.WAGONS[0].nomer, accepted.WAGONS[1].nomer });
            Assert.Equal("68000", accepted.WAGONS[0].CARGOS[0].vesg);

            // AddChange appends a step; PrevDoc walks back to the document it was added to
            var arrived = (OTPR_v1_8)doc.ToOTPR();
            arrived.date_otpr = "12.12.2026 10:15:00";
            QualeNixDoc_v1_8 next = doc.AddChange(QualeNixDoc_v1_8.GetChanges(accepted, arrived, QualeNixDocChangeKind.Arrive), Encoding.ASCII.GetBytes("signature of the recipient"));
            Assert.Equal(QualeNixDocChangeKind.Arrive, next.State);
            Assert.Equal("12.12.2026 10:15:00", ((OTPR_v1_8)next.ToOTPR()).date_otpr);
            // After the step is added, the earlier document must still write back exactly as the
            // original bytes.
            Assert.Equal(Utf8.GetString(bytes), Utf8.GetString(next.PrevDoc.Serialize(Utf8)));
            Assert.Equal(QualeNixDocChangeKind.Project, next.PrevDoc.PrevDoc.State);
            // There are three signed entries, one for each state in the chain (project, accept,
            // arrive), counted after a full write and read through the namespace path.
            Assert.Equal(3, QualeNixDoc.UniversalDeserialize(next.Serialize(Utf8)).SignedData.Count);
        }
    }
}
