/*
 * Converts a sample Ixnotra XML into electronic FDU-92 documents of versions 1.0, 1.1 and 1.2 and
 * checks their data, canonical form, loading, and the chains that notes, payer changes and GU-23
 * acts build on an approving document. Each test builds its documents afresh, either from the file
 * under Data/fdu92 or from a small inline XML, so no state passes between tests. Most checks rest
 * on the chain shape: an agreed or one-side document wraps the earlier one, reached through
 * GetPrevDoc or the Approving data, and every level keeps its own signature.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using LordaLia.CryptoDoc.Fdu92;
using LordaLia.CryptoDoc.Fdu92.Ixnotra;
using Xunit;

namespace LordaLia.Tests
{
    public class Fdu92Tests
    {
        /// <summary>
        /// With no argument, loads the sample file from the test output folder; otherwise parses
        /// the given XML, so tests can feed minimal inputs.
        /// </summary>
        private static XmlDocument Ixnotra(string xml = null)
        {
            var doc = new XmlDocument();
            if (xml == null)
                doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "fdu92", "fdu92_ixnotra.xml"));
            else
                doc.LoadXml(xml);
            return doc;
        }

        /// <summary>
        /// Canonical data is compared and searched as UTF-8 text.
        /// </summary>
        private static string Text(byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes);
        }

        [Fact]
        public void IxnotraFdu92IsConvertedToApprovingDocument()
        {
            // Where the sample holds two source fields for one value, the asserted value shows
            // which field the converter prefers.
            var efdu = new ConvertIxnotraFdu92().ToEFdu92Approving(Ixnotra());
            var doc = ((ApprovingData)efdu.Data).doc;
            Assert.Equal(Fdu92Status.Approving, efdu.GetStatus());
            Assert.Equal("19200", doc.General.Sum);                 // srv_sum wins over sum
            Assert.Equal(Fdu92PaymentKind.tehpd, doc.General.PaymentKind);
            Assert.Equal("8123456", doc.Payer.Code);
            Assert.Equal("8123457", doc.CargoOwner.Code);
            Assert.Equal("501", doc.References[0].Number);
            var payment = doc.References[0].Payments[1];
            Assert.Equal("6", payment.expended_hours);              // expended_hours_fr wins
            Assert.Equal("14", payment.ExpendedLength);
            Assert.True(payment.XRays);
            Assert.Equal("2024-03-01", doc.GU57s[0].Date);
            // An XML that carries none of the expected content gives null rather than an empty
            // document.
            Assert.Null(new ConvertIxnotraFdu92().ToEFdu92Approving(Ixnotra("<CONSIGNMENT />")));
        }

        [Fact]
        public void AgreedDocumentCarriesClientNotesAndNextPayer()
        {
            var efdu = new ConvertIxnotraFdu92().ToEFdu92Agreed_v1_2(Ixnotra());
            var agreed = (AgreedData_v1_2)efdu.Data;
            Assert.Equal(Fdu92Status.Agreed, efdu.GetStatus());
            Assert.Equal(2, agreed.Notes.Length);
            // Note targets are paths into the document with 1-based positions, here the first
            // payment of the second reference.
            Assert.Equal("fdu92/references/reference[2]/payments/payment[1]", agreed.Notes[1].Target);
            Assert.Equal("Зайва доба", agreed.Notes[1].Text);
            // The agreed document's payer is a separate next payer, distinct from the payer inside
            // the wrapped approving document.
            Assert.Equal("8200002", agreed.payer.Code);
            Assert.Equal("Договір про надання транспортно-експедиторських послуг",
                ((ApprovingData_v1_2)agreed.Approving.Data).doc.CargoOwner.Agr_type_name);
        }

        [Fact]
        public void OneSideDocumentCarriesActGu23()
        {
            var efdu = new ConvertIxnotraFdu92().ToEFdu92OneSide(Ixnotra());
            var one_side = (OneSideAcceptedData)efdu.Data;
            Assert.Equal(Fdu92Status.OneSide, efdu.GetStatus());
            // Act number and date are copied as text, the date keeping its dd.MM.yyyy form.
            Assert.Equal("77", one_side.ActGU23.Num);
            Assert.Equal("02.03.2024", one_side.ActGU23.Date);
            // The one-side document still wraps an approving one.
            Assert.Equal(Fdu92Status.Approving, one_side.Approving.GetStatus());
        }

        [Fact]
        public void CanonicalDataIsC14nOfDataElement()
        {
            string canonical = Text(new ConvertIxnotraFdu92().ToEFdu92Agreed(Ixnotra()).GetCanonicalData());
            // C14N output: attributes sorted by name, so date comes before num, empty elements
            // written as start and end tag, and the root carrying the version 1.0 namespace.
            Assert.StartsWith("<agreed xmlns=\"uz:rwc:fdu-92:1.0\"><efdu92><approving><fdu92><general date=\"01.03.2024\" num=\"1234\"", canonical);
            Assert.Contains("<payer code=\"8123456\" name=\"ТОВ Вантаж\"></payer>", canonical);
            // Notes close the agreed data, after the wrapped document.
            Assert.EndsWith("</notes></agreed>", canonical);
        }

        [Theory]
        [InlineData("1.0", typeof(EFdu92))]
        [InlineData("1.1", typeof(EFdu92_v1_1))]
        [InlineData("1.2", typeof(EFdu92_v1_2))]
        public void ManagerLoadsEachVersionWithSameCanonicalData(string version, Type type)
        {
            var converter = new ConvertIxnotraFdu92();
            // Each version is built at a different status (agreed, approving, one-side), so
            // loading is exercised on different data kinds.
            IEFdu92 efdu = version == "1.0" ? (IEFdu92)converter.ToEFdu92Agreed(Ixnotra())
                : version == "1.1" ? (IEFdu92)converter.ToEFdu92_v1_1_Approving(Ixnotra())
                : converter.ToEFdu92OneSide_v1_2(Ixnotra());
            // A signature is set before saving to show it is written and read back.
            efdu.SetSignature(new byte[] { 1, 2, 3 });

            // The test expects Load to return the class of the document's version with the same
            // status, signature and canonical data.
            IEFdu92 loaded = EFdu92Manager.Load(efdu.ToBytes(Encoding.UTF8, true, false));
            Assert.IsType(type, loaded);
            Assert.Equal(efdu.GetStatus(), loaded.GetStatus());
            Assert.Equal(new byte[] { 1, 2, 3 }, loaded.GetSignature());
            Assert.Equal(Text(efdu.GetCanonicalData()), Text(loaded.GetCanonicalData()));
            // An unknown namespace version gives null rather than an exception.
            Assert.Null(EFdu92Manager.Load(Encoding.UTF8.GetBytes("<efdu92 xmlns='uz:rwc:fdu-92:9.9' />"), null, null));
        }

        [Fact]
        public void AddNotesMakesAgreedDocumentOnce()
        {
            IEFdu92 approving = new ConvertIxnotraFdu92().ToEFdu92_v1_1_Approving(Ixnotra());
            Assert.False(EFdu92Manager.HasNotes(approving));

            // Notes on an approving document wrap it in a new agreed one.
            IEFdu92 agreed = EFdu92Manager.AddNotes(approving, new[] { new Note("fdu92/general", "сума") });
            Assert.Equal(Fdu92Status.Agreed, agreed.GetStatus());
            Assert.True(EFdu92Manager.HasNotes(agreed));
            Assert.Equal("сума", EFdu92Manager.GetNotes(agreed)[0].Text);
            // Same instance: the agreed document holds the approving object itself, not a copy.
            Assert.Same(approving, EFdu92Manager.GetPrevDoc(agreed));
            // A second AddNotes on an agreed document throws EFdu92Exception, where the GU-46
            // helper replaces the notes instead.
            Assert.Throws<EFdu92Exception>(() => EFdu92Manager.AddNotes(agreed, new[] { new Note("x", "y") }));
        }

        [Fact]
        public void ChangePayerOnVersion12WrapsApprovingDocument()
        {
            var converter = new ConvertIxnotraFdu92();
            var approving = converter.ToEFdu92_v1_2_Approving(Ixnotra(), null);
            var payer = new PayerInfo_v1_2 { Code = "8999999", Name = "Новий" };

            // ChangePayer on a 1.2 approving document yields an agreed document pointing back to
            // it.
            var changed = (EFdu92_v1_2)approving.ChangePayer(payer);
            Assert.Equal(Fdu92Status.Agreed, changed.GetStatus());
            Assert.Equal("8999999", ((AgreedData_v1_2)changed.Data).payer.Code);
            Assert.Same(approving, changed.GetPrevDoc());

            // Changing the payer of the agreed document wraps the original approving document
            // again rather than nesting agreed in agreed, and the newest payer wins.
            var again = (EFdu92_v1_2)changed.ChangePayer(new PayerInfo_v1_2 { Code = "1", Name = "Інший" });
            Assert.Same(approving, again.GetPrevDoc());
            Assert.Equal("1", ((AgreedData_v1_2)again.Data).payer.Code);

            // A one-side 1.2 document refuses with EFdu92Exception; the 1.0 document throws
            // exactly System.Exception, since Assert.Throws does not accept derived types.
            Assert.Throws<EFdu92Exception>(() => converter.ToEFdu92OneSide_v1_2(Ixnotra()).ChangePayer(payer));
            Assert.Throws<Exception>(() => converter.ToEFdu92Approving(Ixnotra()).ChangePayer(payer));
        }

        [Theory]
        [InlineData("1.0")]
        [InlineData("1.1")]
        [InlineData("1.2")]
        public void CollectSignDataGivesOneBlockPerLevelFromTheFirst(string version)
        {
            var converter = new ConvertIxnotraFdu92();
            IEFdu92 approving = version == "1.0" ? (IEFdu92)converter.ToEFdu92Approving(Ixnotra())
                : version == "1.1" ? (IEFdu92)converter.ToEFdu92_v1_1_Approving(Ixnotra())
                : converter.ToEFdu92_v1_2_Approving(Ixnotra(), null);
            // Distinct one-byte signatures per level let the blocks be told apart.
            approving.SetSignature(new byte[] { 1 });
            // AddActGu23 wraps the signed approving document in a one-side document.
            IEFdu92 next = EFdu92Manager.AddActGu23(approving, "5", "03.03.2024");
            next.SetSignature(new byte[] { 2 });

            // Blocks run from the first document to the last, each with its status, its own
            // signature and its canonical data.
            var blocks = next.CollectSignData();
            Assert.Equal(2, blocks.Count);
            Assert.Equal(Fdu92Status.Approving, blocks[0].Status);
            Assert.Equal(new byte[] { 1 }, blocks[0].Sign);
            Assert.Equal(approving.GetCanonicalData(), blocks[0].Data);
            Assert.Equal(Fdu92Status.OneSide, blocks[1].Status);
            Assert.Equal(new byte[] { 2 }, blocks[1].Sign);
            Assert.Equal(next.GetCanonicalData(), blocks[1].Data);
        }

        [Theory]
        [InlineData("1.0")]
        [InlineData("1.1")]
        [InlineData("1.2")]
        public void SummaryOfNotesOnAOneSideDocumentComesFromItsApprovingDocument(string version)
        {
            var converter = new ConvertIxnotraFdu92();
            IEFdu92 approving = version == "1.0" ? (IEFdu92)converter.ToEFdu92Approving(Ixnotra())
                : version == "1.1" ? (IEFdu92)converter.ToEFdu92_v1_1_Approving(Ixnotra())
                : converter.ToEFdu92_v1_2_Approving(Ixnotra(), null);
            // Notes added on the one-side document make a three-level chain, agreed over one-side
            // over approving; the summary still comes from the approving document at the bottom.
            IEFdu92 agreed = EFdu92Manager.AddNotes(EFdu92Manager.AddActGu23(approving, "5", "03.03.2024"), new[] { new Note("fdu92/general", "сума") });

            string number, date, total_sum, stn, stn_name, cargo_owner, cargo_owner_name, payer, payer_name;
            agreed.GetSummaryInfo(out number, out date, out total_sum, out stn, out stn_name, out cargo_owner, out cargo_owner_name, out payer, out payer_name);

            Assert.Equal(Fdu92Status.Agreed, agreed.GetStatus());
            Assert.Equal("1234", number);
            // The sample's srv_sum, as in the first test.
            Assert.Equal("19200", total_sum);
        }

        [Fact]
        public void HistoryPayersComeByNumberBeforeCurrentPayer()
        {
            var converter = new ConvertIxnotraFdu92();
            // Payer history is ordered by nom_pp, not by document order: the lowest number goes to
            // the approving document and the next to the agreed one, leaving the current PAYER
            // unused here.
            var agreed = converter.ToEFdu92Agreed_v1_2(Ixnotra("<FDU92><PAYER code='P' name='current' />"
                + "<HSTR_PL nom_pp='3' code='H3' /><HSTR_PL nom_pp='1' code='H1' /></FDU92>"));
            var data = (AgreedData_v1_2)agreed.Data;
            Assert.Equal("H1", ((ApprovingData_v1_2)data.Approving.Data).doc.Payer.Code);
            Assert.Equal("H3", data.payer.Code);

            // Without history the current payer fills the approving document and the agreed
            // document has no payer.
            var only_current = converter.ToEFdu92Agreed_v1_2(Ixnotra("<FDU92><PAYER code='P' name='current' /></FDU92>"));
            data = (AgreedData_v1_2)only_current.Data;
            Assert.Equal("P", ((ApprovingData_v1_2)data.Approving.Data).doc.Payer.Code);
            Assert.Null(data.payer);

            // Two history entries with the same nom_pp make the conversion throw
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => converter.ToEFdu92Agreed_v1_2(Ixnotra(
                "<FDU92><PAYER code='P' /><HSTR_PL nom_pp='1' code='A' /><HSTR_PL nom_pp='1' code='B' /></FDU92>")));
        }
    }
}
