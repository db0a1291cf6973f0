/*
 * Loads GU-46 documents of versions 1.0 and 1.1 from Data/gu46 and checks serialization round
 * trips, canonical data, the agreed and one-side documents built on an approving one, payer
 * changes, document chains and signing blocks. The second half tests ValueConverter and
 * StringUtils, which turn document text into dates, kopeck amounts, times, flags and codes and
 * back, and split long text into lines. Every test reads its own copy of a file, so changes made
 * by one test do not reach another.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using LordaLia.CryptoDoc.Gu46;
using Xunit;

namespace LordaLia.Tests
{
    public class Gu46Tests
    {
        private static EGu46Base Load(string name)
        {
            // GeneralDeserialize chooses the document class from the bytes; tests cast the result
            // to the class the file's version should give.
            return EGu46Helper.GeneralDeserialize(File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "gu46", name)));
        }

        private static string Text(byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes);
        }

        [Theory]
        [InlineData("egu46_1_0.xml", typeof(EGu46))]
        [InlineData("egu46_1_1_agreed.xml", typeof(EGu46_1_1))]
        public void DocumentSurvivesSerializeAndDeserialize(string file, Type type)
        {
            EGu46Base doc = Load(file);
            Assert.IsType(type, doc);

            // Serialize(doc, UTF8, true, false) output is read back; class, signature and
            // canonical data must all survive.
            EGu46Base again = EGu46Helper.GeneralDeserialize(EGu46Helper.Serialize(doc, Encoding.UTF8, true, false));
            Assert.IsType(type, again);
            Assert.Equal(doc.GetSignature(), again.GetSignature());
            Assert.Equal(Text(EGu46Helper.GetCanonicalData(doc)), Text(EGu46Helper.GetCanonicalData(again)));
            // An unknown namespace version throws ArgumentException, where the FDU-92 loader
            // returns null.
            Assert.Throws<ArgumentException>(() => EGu46Helper.GeneralDeserialize(Encoding.UTF8.GetBytes("<egu46 xmlns='uz:rwc:gu-46:2.0' />")));
        }

        [Fact]
        public void CanonicalDataIsC14nOfDataElementOfItsVersion()
        {
            var v10 = (EGu46)Load("egu46_1_0.xml");
            string canonical = Text(EGu46Helper.GetCanonicalData(v10));
            // C14N output: attributes in name order and empty elements written as start and end
            // tag.
            Assert.StartsWith("<approving xmlns=\"uz:rwc:gu-46:1.0\"><gu46 esr_mount=\"350007\"", canonical);
            Assert.Contains("<org branch_office=\"1\" code=\"8123456\" edrpou=\"12345678\" name=\"ТОВ Вантаж\"></org>", canonical);

            // The old form writes org with code and name only, without the attributes the current
            // form adds.
            string old_form = Text(EGu46Helper.EmulateOldCanonicalData(v10));
            Assert.Contains("<org code=\"8123456\" name=\"ТОВ Вантаж\"></org>", old_form);

            string v11 = Text(EGu46Helper.GetCanonicalData(Load("egu46_1_1_agreed.xml")));
            Assert.StartsWith("<agreed xmlns=\"uz:rwc:gu-46:1.1\"><egu46><approving>", v11);
            // In 1.1 the agreed data embeds the whole wrapped egu46 element, signature included,
            // ahead of the notes, so that signature is part of the agreed level's canonical data.
            Assert.Contains("<signature>BAUG</signature></egu46><notes>", v11);
        }

        [Fact]
        public void AddNotesBuildsAgreedDocumentOnTheApprovingOne()
        {
            var approving = (EGu46)Load("egu46_1_0.xml");
            var notes = new[] { new Note { Target = "gu46/wagons/wagon[1]", Text = "час" } };

            // Notes on an approving document wrap it in an agreed one.
            EGu46 agreed = EGu46Helper.AddNotes(approving, notes);
            Assert.Equal(EGu46Helper.State.Agreed, EGu46Helper.GetState(agreed));
            Assert.Same(approving, EGu46Helper.GetPrevDoc(agreed));
            Assert.Equal("час", EGu46Helper.GetNotes(agreed)[0].Text);

            // Notes on an agreed document replace its notes and keep the same approving document
            // underneath instead of nesting.
            EGu46 replaced = EGu46Helper.AddNotes(agreed, new[] { new Note { Text = "інше" } });
            Assert.Same(approving, EGu46Helper.GetPrevDoc(replaced));
            Assert.Equal("інше", EGu46Helper.GetNotes(replaced).Single().Text);

            // A one-side document made by AddAct refuses notes.
            Assert.Throws<ArgumentException>(() => EGu46Helper.AddNotes(EGu46Helper.AddAct(approving, new Act()), notes));
        }

        [Fact]
        public void ChangePayerOnlyForVersion11()
        {
            var agreed = (EGu46_1_1)Load("egu46_1_1_agreed.xml");
            var payer = new Payer { Code = "8999999", Name = "Новий" };

            // Only 1.1 documents change payer; the result stays agreed and wraps the same
            // approving document as before.
            var changed = (EGu46_1_1)EGu46Helper.ChangePayer(agreed, payer);
            Assert.Equal(EGu46Helper.State.Agreed, EGu46Helper.GetState(changed));
            Assert.Equal("8999999", ((AgreedData_1_1)changed.Data).Payer.Code);
            Assert.Same(EGu46Helper.GetPrevDoc(agreed), EGu46Helper.GetPrevDoc(changed));

            // A 1.0 document throws ArgumentException.
            Assert.Throws<ArgumentException>(() => EGu46Helper.ChangePayer(Load("egu46_1_0.xml"), payer));
        }

        [Fact]
        public void AddActMakesOneSideDocument()
        {
            var approving = (EGu46_1_1)EGu46Helper.GetPrevDoc(Load("egu46_1_1_agreed.xml"));
            var act = new Act { Num = "23", DateProperty = new DateTime(2024, 3, 4, 10, 5, 0) };

            EGu46_1_1 one_side = EGu46Helper.AddAct(approving, act);
            Assert.Equal(EGu46Helper.State.OneSide, EGu46Helper.GetState(one_side));
            // The act date is stored as text in dd.MM.yyyy HH:mm form.
            Assert.Equal("04.03.2024 10:05", ((OneSideData_1_1)one_side.Data).Act.Date);
            // AddAct on a one-side document wraps the same approving document again rather than
            // stacking acts.
            Assert.Same(approving, EGu46Helper.GetPrevDoc(EGu46Helper.AddAct(one_side, act)));

            // An agreed document cannot take an act.
            Assert.Throws<ArgumentException>(() => EGu46Helper.AddAct((EGu46_1_1)Load("egu46_1_1_agreed.xml"), act));
        }

        [Fact]
        public void DocChainRunsFromLastToFirstDocument()
        {
            EGu46Base agreed = Load("egu46_1_1_agreed.xml");
            // GetDocDataChain starts at the given document and walks back through each previous
            // one; the sample gives two levels.
            var chain = EGu46Helper.GetDocDataChain(agreed).ToList();
            Assert.Equal(2, EGu46Helper.GetDocChain(agreed).Count());
            Assert.Equal(new[] { EGu46Helper.State.Agreed, EGu46Helper.State.Approving }, chain.Select(d => d.State).ToArray());
            // chain[0] is the agreed level, so its Sign is the agreed document's own signature,
            // not the wrapped one's.
            Assert.Equal(Convert.FromBase64String("BwgJ"), chain[0].Sign);
            Assert.Equal(EGu46Helper.GetCanonicalData(EGu46Helper.GetPrevDoc(agreed)), chain[1].Data);
        }

        [Fact]
        public void CollectSignDataRunsFromFirstToLastDocument()
        {
            var agreed = (EGu46_1_1)Load("egu46_1_1_agreed.xml");
            // CollectSignData lists the same levels the other way round, first document first.
            var blocks = EGu46Helper.CollectSignData(agreed);
            Assert.Equal(new[] { EGu46Helper.State.Approving, EGu46Helper.State.Agreed }, blocks.Select(b => b.Status).ToArray());
            Assert.Equal(Convert.FromBase64String("BAUG"), blocks[0].Sign);
            Assert.Equal(EGu46Helper.GetCanonicalData(agreed), blocks[1].Data);
        }

        /// <summary>
        /// Input may carry seconds, no time, or year-first order; output uses one form, dd.MM.yyyy
        /// HH:mm, dropping seconds and writing a missing time as midnight.
        /// </summary>
        [Theory]
        [InlineData("01.03.2024 08:15:30", "01.03.2024 08:15")]
        [InlineData("01.03.2024 08:15", "01.03.2024 08:15")]
        [InlineData("01.03.2024", "01.03.2024 00:00")]
        [InlineData("2024-03-01 08:15:30", "01.03.2024 08:15")]
        public void DatesAreReadInEachKnownFormAndWrittenInOne(string text, string written)
        {
            Assert.Equal(written, ValueConverter.NullableDateTimeToStringValue(ValueConverter.StringValueToNullableDateTime(text)));
        }

        [Fact]
        public void ValuesAreParsedAndFormattedAsTheDocumentStoresThem()
        {
            // Free-form text throws FormatException; null gives null.
            Assert.Throws<FormatException>(() => ValueConverter.StringValueToNullableDateTime("1 March 2024"));
            Assert.Null(ValueConverter.StringValueToNullableDateTime(null));

            // Amounts are kept in kopecks without a separator: 125050 reads as 1250.50, and 1250.5
            // writes back as 125050; an empty string gives null.
            Assert.Equal(1250.5, ValueConverter.KopekStringValueToNullableDouble("125050", ValueConverter.FormatDouble13));
            Assert.Equal("125050", ValueConverter.NullableDoubleToKopekStringValue(1250.5, ValueConverter.FormatDouble13));
            Assert.Null(ValueConverter.KopekStringValueToNullableDouble("", ValueConverter.FormatDouble13));
            // FormatDouble6p3 writes three decimals, so 12.5 becomes 12.500.
            Assert.Equal("12.500", ValueConverter.NullableDoubleToStringValue(12.5, ValueConverter.FormatDouble6p3));

            // The narrow form counts minutes: 750 is 12 × 60 + 30, that is 12 h 30 min, and back.
            Assert.Equal(new TimeSpan(12, 30, 0), ValueConverter.NarrowStringValueToNullableTimeSpan("750"));
            Assert.Equal("750", ValueConverter.NullableTimeSpanToNarrowStringValue(new TimeSpan(12, 30, 0)));
            // With a separator the text is split on it; without one, 01230 still gives 12 h 30
            // min; empty gives null.
            Assert.Equal(new TimeSpan(12, 30, 0), ValueConverter.DateStringValueToNullableTimeSpan("12-30", '-'));
            Assert.Equal(new TimeSpan(12, 30, 0), ValueConverter.DateStringValueToNullableTimeSpan("01230", null));
            Assert.Null(ValueConverter.DateStringValueToNullableTimeSpan("", null));
            // Written times use three-digit hours, so 26 h 15 min becomes 026:15 instead of
            // rolling into days.
            Assert.Equal("026:15", ValueConverter.NullableTimeSpanToStringValue(new TimeSpan(26, 15, 0)));

            // Only the text 1 is shown as true; null gives null and other text, such as true,
            // throws InvalidCastException.
            Assert.True(ValueConverter.StringValueToNullableBool("1"));
            Assert.Null(ValueConverter.StringValueToNullableBool(null));
            Assert.Throws<InvalidCastException>(() => ValueConverter.StringValueToNullableBool("true"));

            // Codes map to enum members by number both ways; an unknown number throws
            // InvalidCastException.
            Assert.Equal(Gu46Sign.WagonUseByGu23, ValueConverter.StringValueToGu46Sign("4"));
            Assert.Equal("4", ValueConverter.Gu46SignToStringValue(Gu46Sign.WagonUseByGu23));
            Assert.Throws<InvalidCastException>(() => ValueConverter.StringValueToGu46Sign("9"));
            Assert.Equal(Gu46AOperationKind.Gu23On, ValueConverter.StringValueToGu46AOperationKind("4"));
        }

        [Fact]
        public void DividingByLinesSplitsBySeparatorAndLength()
        {
            // Splitting by separator drops empty pieces; whitespace-only input gives no lines and
            // null throws ArgumentNullException.
            Assert.Equal(new[] { "a", "b", "c" }, StringUtils.DividingByLines("a;b;;c", ';'));
            Assert.Empty(StringUtils.DividingByLines("  ", ';'));
            Assert.Throws<ArgumentNullException>(() => StringUtils.DividingByLines(null, ';'));

            // With a width, lines break at the separator where the text fits; a run with no
            // separator, as abcdefghij, is cut every four characters.
            Assert.Equal(new[] { "one two", "three" }, StringUtils.DividingByLines("one two three", 7, ' '));
            Assert.Equal(new[] { "abcd", "efgh", "ij" }, StringUtils.DividingByLines("abcdefghij", 4, ' '));
            // The separator stays at the end of its piece: ab;cd; is exactly six characters.
            Assert.Equal(new[] { "ab;cd;", "ef" }, StringUtils.DividingByLines("ab;cd;ef", 6, ';'));
            // The first line is filled to the full six characters, ab;cde, rather than ending
            // after ab;, and the rest is cut every six.
            Assert.Equal(new[] { "ab;cde", "fghijk", "lm" }, StringUtils.DividingByLines("ab;cdefghijklm", 6, ';'));
            // A width of zero throws ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => StringUtils.DividingByLines("a", 0, ' '));
        }
    }
}
