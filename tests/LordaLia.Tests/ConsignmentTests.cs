/*
 * Tests how consignment XML fixtures move between consignments and canonical documents.
 * ConsignmentManager2 either creates a new canonical document or appends a change to the one a
 * consignment already embeds. CONSIGNMENT is converted into each document version and back, and
 * the tests check which fields survive. Further tests cover signing through ConsignmentManager and
 * the value checks in CheckFormat. Small helpers load fixtures from Data/consignment, parse bytes
 * into an XML root and read one attribute by XPath.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using LordaLia.CryptoLib2.Alrero.Canonicals2;
using LordaLia.CryptoLib2.Alrero.Ralrira.Net;
using Xunit;

namespace LordaLia.Tests
{
    /// <summary>Ixnotra consignments (002): canonical documents by ConsignmentManager2, conversion to and from every version, signing and format check.</summary>
    public class ConsignmentTests
    {
        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        private static byte[] Load(string name)
        {
            return File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "consignment", name + ".xml"));
        }

        private static XmlElement Xml(byte[] bytes)
        {
            var doc = new XmlDocument();
            using (var stream = new MemoryStream(bytes))
                doc.Load(stream);
            return doc.DocumentElement;
        }

        /// <summary>
        /// Returns null when the XPath finds no element, so an assertion can expect null for an
        /// element a version does not carry.
        /// </summary>
        private static string Attr(XmlElement root, string xpath, string attribute)
        {
            var node = root.SelectSingleNode(xpath) as XmlElement;
            return node == null ? null : node.GetAttribute(attribute);
        }

        /// <summary>
        /// Maps a version string to the matching document, data and converter types. Any string not
        /// listed, "1.13" included, falls to the version 1.13 branch.
        /// </summary>
        private static QualeNixDoc ToVersion(CONSIGNMENT cons, string version)
        {
            switch (version)
            {
                case "1.2": return cons.ToQualeNixDoc<QualeNixDoc_v1_2, OTPR_v1_2, Consignment2QualeNixDoc_v1_2>();
                case "1.3": return cons.ToQualeNixDoc<QualeNixDoc_v1_3, OTPR_v1_3, Consignment2QualeNixDoc_v1_3>();
                case "1.4": return cons.ToQualeNixDoc<QualeNixDoc_v1_4, OTPR_v1_4, Consignment2QualeNixDoc_v1_4>();
                case "1.5": return cons.ToQualeNixDoc<QualeNixDoc_v1_5, OTPR_v1_5, Consignment2QualeNixDoc_v1_5>();
                case "1.6": return cons.ToQualeNixDoc<QualeNixDoc_v1_6, OTPR_v1_6, Consignment2QualeNixDoc_v1_6>();
                case "1.7": return cons.ToQualeNixDoc<QualeNixDoc_v1_7, OTPR_v1_7, Consignment2QualeNixDoc_v1_7>();
                case "1.8": return cons.ToQualeNixDoc<QualeNixDoc_v1_8, OTPR_v1_8, Consignment2QualeNixDoc_v1_8>();
                case "1.9": return cons.ToQualeNixDoc<QualeNixDoc_v1_9, OTPR_v1_9, Consignment2QualeNixDoc_v1_9>();
                case "1.10": return cons.ToQualeNixDoc<QualeNixDoc_v1_10, OTPR_v1_10, Consignment2QualeNixDoc_v1_10>();
                case "1.11": return cons.ToQualeNixDoc<QualeNixDoc_v1_11, OTPR_v1_11, Consignment2QualeNixDoc_v1_11>();
                case "1.12": return cons.ToQualeNixDoc<QualeNixDoc_v1_12, OTPR_v1_12, Consignment2QualeNixDoc_v1_12>();
                default: return cons.ToQualeNixDoc<QualeNixDoc_v1_13, OTPR_v1_13, Consignment2QualeNixDoc_v1_13>();
            }
        }

        [Fact]
        public void Canon_ConsignmentWithoutDocument_BecomesNewDocumentOfVersion_1_13()
        {
            // The "domestic" fixture embeds no canonical document, so the manager builds a fresh
            // version 1.13 document in the given state with no previous document.
            var manager = new ConsignmentManager2(Load("domestic"), QualeNixDocChangeKind.Accept);

            Assert.False(manager.IsKnownRwcDoc());
            QualeNixDoc doc = QualeNixDoc.UniversalDeserialize(manager.RwcDoc);
            Assert.IsType<QualeNixDoc_v1_13>(doc);
            Assert.Equal(QualeNixDocChangeKind.Accept, doc.State);
            Assert.Null(doc.PrevDoc);
            XmlElement otpr = Xml(manager.RwcDoc);
            // The local-name() test matches the element whatever namespace the document uses.
            Assert.Equal("1234567", Attr(otpr, "//*[local-name()='OTPR']", "nom_doc"));
            Assert.Equal("52012345", Attr(otpr, "//*[local-name()='VAGON']", "nomer"));
            Assert.Equal(doc.CanonicalData, manager.BytesToBeSigned);
            Assert.Null(manager.DiffConsAndQualeNixDoc);
        }

        [Theory]
        [InlineData(QualeNixDocChangeKind.Arrive)]
        [InlineData(QualeNixDocChangeKind.Review)]
        public void Canon_EmbeddedDocument_GetsTheChangeAppendedInItsVersion(QualeNixDocChangeKind kind)
        {
            // The "arrival" fixture embeds a version 1.12 document in the Accept state. The new
            // step must be appended in that same version, not in 1.13.
            var manager = new ConsignmentManager2(Load("arrival"), kind);

            Assert.True(manager.IsKnownRwcDoc());
            QualeNixDoc doc = QualeNixDoc.UniversalDeserialize(manager.RwcDoc);
            Assert.IsType<QualeNixDoc_v1_12>(doc);
            Assert.Equal(kind, doc.State);
            Assert.Equal(QualeNixDocChangeKind.Accept, doc.PrevDoc.State);
            Assert.Equal(doc.CanonicalData, manager.BytesToBeSigned);
            XmlElement changes = Xml(manager.ChangesInDoc);
            Assert.Equal("13.12.2026 16:40", Attr(changes, "//*[local-name()='update'][@target='OTPR']/*", "date_pr"));
            // No OTPR element in the change set may carry nom_doc, so the changes hold only what
            // this step alters.
            Assert.Null(changes.SelectSingleNode("//*[local-name()='OTPR'][@nom_doc]"));
        }

        [Fact]
        public void Ixnotra_DocumentWithHistory_GivesTheConsignmentOfItsLastState()
        {
            var manager = new ConsignmentManager2(Load("arrival"), QualeNixDocChangeKind.Arrive);
            QualeNixDoc doc = QualeNixDoc.UniversalDeserialize(manager.RwcDoc);

            // Converting back takes the consignment from the last state in the chain, which is why
            // arrival_time and message_time come from the appended step.
            XmlElement cons = Xml(CONSIGNMENT.FromQualeNixDoc(doc).Serialize(Utf8));

            Assert.Equal("1234567", cons.GetAttribute("num"));
            Assert.Equal("13.12.2026 16:40", cons.GetAttribute("arrival_time"));
            Assert.Equal("13.12.2026 17:05", cons.GetAttribute("message_time"));
            Assert.Equal("52012345", Attr(cons, "WAGON", "wagon_num"));
            Assert.Equal("ПАТ Лозівський елеватор", Attr(cons, "RECIPIENT", "name"));
        }

        [Theory]
        [InlineData("1.2", false)]
        [InlineData("1.3", false)]
        [InlineData("1.4", false)]
        [InlineData("1.5", true)]
        [InlineData("1.6", true)]
        [InlineData("1.7", true)]
        [InlineData("1.8", true)]
        [InlineData("1.9", true)]
        [InlineData("1.10", true)]
        [InlineData("1.11", true)]
        [InlineData("1.12", true)]
        [InlineData("1.13", true)]
        public void Otpr_ConsignmentThroughVersion_KeepsWhatTheVersionCarries(string version, bool carries_marks)
        {
            CONSIGNMENT original = CONSIGNMENT.Deserialize(Load("smgs_containers"));

            QualeNixDoc doc = ToVersion(original, version);
            // Checks the chosen class by name; for example "1.10" must yield QualeNixDoc_v1_10.
            Assert.Equal("QualeNixDoc_v" + version.Replace('.', '_'), doc.GetType().Name);
            XmlElement cons = Xml(CONSIGNMENT.FromQualeNixDoc(doc).Serialize(Utf8));

            Assert.Equal("70412", cons.GetAttribute("num"));
            Assert.Equal("96", cons.GetAttribute("docset_id"));
            Assert.Equal("09.12.2026 10:15", cons.GetAttribute("set_time"));
            Assert.Equal("510301", Attr(cons, "FROM_TO", "stn_to"));
            Assert.Equal("372502", Attr(cons, "FROM_TO/JOINT", "stn"));
            Assert.Equal("ТОВ Контейнер-Транс", Attr(cons, "SENDER", "name"));
            Assert.Equal("Trans-Cargo Sp. z o.o.", Attr(cons, "RECIPIENT", "name"));
            Assert.Equal("54012347", Attr(cons, "WAGON", "wagon_num"));
            Assert.Equal(new[] { "TGHU1234567", "MSKU7654321" },
                cons.SelectNodes("CONTAINER").Cast<XmlElement>().Select(c => c.GetAttribute("cont_num")).ToArray());
            Assert.Equal("54012347", Attr(cons, "CONTAINER", "wagon_num"));
            Assert.Equal("86090090", Attr(cons, "CONTAINER/CARGO", "gng_id"));
            Assert.Equal("ЗПУ77001", Attr(cons, "CONTAINER/SEAL", "zpu_id"));
            Assert.Equal("Sławków", Attr(cons, "CIM_INFO", "place_to"));
            Assert.Equal("21000.00", Attr(cons, "PAYMENT", "sum"));
            Assert.Equal("1.2", Attr(cons, "PAY_INFO", "coeff"));
            Assert.Equal("0.95", Attr(cons, "PAY_INFO", "hand_coeff"));
            Assert.Equal("1.1", Attr(cons, "PAY_INFO", "coeff_hilo"));
            Assert.Equal("0.9", Attr(cons, "PAY_INFO", "hand_coeff_hilo"));
            Assert.Equal("3101", Attr(cons, "PAY_INFO", "tariff_code"));
            Assert.Equal("3102", Attr(cons, "PAY_INFO", "hand_tariff_code"));
            Assert.Equal("12", Attr(cons, "SENDER_STATEMENT", "code"));
            Assert.Equal("3А", Attr(cons, "SPECIAL_COND", "scrap_metal_code"));
            Assert.Equal("5", Attr(cons, "RW_STATEMENT", "code"));
            Assert.Equal("Митна декларація", Attr(cons, "SENDER_DOC", "description"));
            Assert.Equal("Київ-Ліски 09.12.2026", Attr(cons, "SHTEMPEL", "info"));
            // These three marks survive the round trip only from version 1.5 up. For 1.2 to 1.4
            // the elements are missing and Attr returns null.
            Assert.Equal(carries_marks ? "372502" : null, Attr(cons, "FRONTIER_MARK", "esr"));
            Assert.Equal(carries_marks ? "510107" : null, Attr(cons, "PASS_MARK", "esr"));
            Assert.Equal(carries_marks ? "12.12.2026" : null, Attr(cons, "PROLONGATION", "date_to"));
        }

        [Theory]
        [InlineData("1.2")]
        [InlineData("1.3")]
        [InlineData("1.4")]
        [InlineData("1.5")]
        [InlineData("1.6")]
        [InlineData("1.7")]
        [InlineData("1.8")]
        [InlineData("1.9")]
        [InlineData("1.10")]
        [InlineData("1.11")]
        [InlineData("1.12")]
        [InlineData("1.13")]
        public void Otpr_CargoRecipientWithoutRecipientClient_KeepsTheSenderAndComesBack(string version)
        {
            string text = Encoding.UTF8.GetString(Load("domestic"));
            // Removes the whole RECIPIENT line, from its two-space indent through its newline,
            // then adds a CARGO_RECIPIENT before the closing tag. The fixture must contain that
            // exact text, or IndexOf returns -1 and Remove throws.
            int recipient = text.IndexOf("  <RECIPIENT ");
            text = text.Remove(recipient, text.IndexOf('\n', recipient) + 1 - recipient)
                .Replace("</CONSIGNMENT>", "  <CARGO_RECIPIENT name=\"Сидоренко О.П.\" />\n</CONSIGNMENT>");

            XmlElement cons = Xml(CONSIGNMENT.FromQualeNixDoc(ToVersion(CONSIGNMENT.Deserialize(Encoding.UTF8.GetBytes(text)), version)).Serialize(Utf8));

            Assert.Equal("ТОВ Зерно-Експорт", Attr(cons, "SENDER", "name"));
            Assert.Equal("Сидоренко О.П.", Attr(cons, "CARGO_RECIPIENT", "name"));
        }

        [Theory]
        [InlineData("1.2")]
        [InlineData("1.3")]
        public void Otpr_AddOnSendingWithoutPreviousRoute_DepartsFromItsRoute(string version)
        {
            // Only trans_kind changes, from 0 to 84. The expected esr_otpr_real must still come
            // out of the consignment's route.
            CONSIGNMENT cons = CONSIGNMENT.Deserialize(Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(Load("domestic")).Replace("trans_kind=\"0\"", "trans_kind=\"84\"")));

            XmlElement otpr = Xml(ToVersion(cons, version).ToOTPR().Serialize(Utf8));

            Assert.Equal("320308", otpr.GetAttribute("esr_otpr_real"));
        }

        [Fact]
        public void Sign_SetsOnlyItsAttributes_AndSignsTheEmbeddedDocument()
        {
            // This is the older ConsignmentManager, not ConsignmentManager2.
            var manager = new ConsignmentManager(Load("arrival"));
            byte[] signature = Encoding.ASCII.GetBytes("signature of the sender");

            manager.SetAttribute("set_time", "10.12.2026 09:00");
            manager.SetAttribute("credit_time", "14.12.2026 10:00");
            // Only some attributes can be set; an attribute outside that set, such as seria, makes
            // SetAttribute throw a plain Exception.
            Assert.Throws<Exception>(() => manager.SetAttribute("seria", "XX"));
            byte[] to_sign = manager.BytesToBeSigned;
            Assert.NotNull(to_sign);
            Assert.Null(manager.LastSignature);
            // After signing, the bytes just signed move to LastSignedBytes and BytesToBeSigned
            // becomes null.
            manager.AddSignature(signature);

            Assert.Equal(signature, manager.LastSignature);
            Assert.Equal(to_sign, manager.LastSignedBytes);
            Assert.Null(manager.BytesToBeSigned);
            XmlElement cons = Xml(manager.IxnotraConsignment);
            Assert.Equal("10.12.2026 09:00", cons.GetAttribute("set_time"));
            Assert.Equal("14.12.2026 10:00", cons.GetAttribute("credit_time"));
            // The signature is stored as base64 in the signature element of the qualenix-doc
            // element under DSA.
            Assert.Equal(Convert.ToBase64String(signature), cons.SelectSingleNode("DSA/*[local-name()='qualenix-doc']/*[local-name()='signature']").InnerText);
        }

        /// <summary>
        /// Each row swaps one exact piece of the domestic fixture's text, and an empty "from"
        /// leaves the fixture unchanged. The rows pin which forms CheckFormat accepts: ISO dates
        /// and a delivery time with a clock time pass, while slashes, hour 25, a word month,
        /// 1.05001, 1234.5 and a three-digit num fail. The last row shows that branch, rw_note and
        /// optional_note may all be left out.
        /// </summary>
        [Theory]
        [InlineData("", "", true)]
        [InlineData("plan_date=\"01.12.2026\"", "plan_date=\"2026-12-01\"", true)]
        [InlineData("set_time=\"10.12.2026 08:30\"", "set_time=\"2026-12-10T08:30:00\"", true)]
        [InlineData("delivery_time=\"15.12.2026\"", "delivery_time=\"15.12.2026 18:00\"", true)]
        [InlineData("plan_date=\"01.12.2026\"", "plan_date=\"01/12/2026\"", false)]
        [InlineData("set_time=\"10.12.2026 08:30\"", "set_time=\"10.12.2026 25:30\"", false)]
        [InlineData("delivery_time=\"15.12.2026\"", "delivery_time=\"15 грудня\"", false)]
        [InlineData("coeff=\"1.05\"", "coeff=\"1.05001\"", false)]
        [InlineData("coeff=\"1.05\"", "coeff=\"1234.5\"", false)]
        [InlineData("num=\"1234567\"", "num=\"123\"", false)]
        [InlineData("branch=\"Київська дирекція\" rw_note=\"\" optional_note=\"\"", "", true)]
        public void CheckFormat_AcceptsGoodConsignment_RejectsBadValues(string from, string to, bool good)
        {
            string text = Encoding.UTF8.GetString(Load("domestic"));
            // If a "from" text were missing from the fixture, Replace would change nothing and the
            // row would test the unchanged consignment.
            CONSIGNMENT cons = CONSIGNMENT.Deserialize(Encoding.UTF8.GetBytes(from.Length == 0 ? text : text.Replace(from, to)));

            // Record.Exception returns null when CheckFormat finishes without throwing, and that
            // counts as a good consignment.
            Exception error = Record.Exception(() => cons.CheckFormat());

            Assert.Equal(good, error == null);
        }
    }
}
