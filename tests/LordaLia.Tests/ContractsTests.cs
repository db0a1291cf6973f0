/*
 * Checks the wire and log contracts of service data types: DataContractSerializer and
 * XmlSerializer round trips, the text that ToString produces for logs, and the rules a
 * CompositeValidator finds on a header type. Serialize returns the DataContractSerializer XML as a
 * UTF-8 string for looking inside, while RoundTrip writes and reads back through one serializer
 * instance.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using LordaLia.EDocs.Data;
using LordaLia.TransitWaybills;
using LordaLia.Validation;
using LordaLia.WebOffice;
using LordaLia.WebOffice.Dom.Nsi;
using PreInform.DocService.Interface;
using Reporter.Dom;
using Xunit;

namespace LordaLia.Tests
{
    public class ContractsTests
    {
        private static string Serialize<T>(T value)
        {
            var stream = new MemoryStream();
            new DataContractSerializer(typeof(T)).WriteObject(stream, value);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        private static T RoundTrip<T>(T value)
        {
            var serializer = new DataContractSerializer(typeof(T));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, value);
            // Position is reset to 0 so ReadObject reads from the start of what WriteObject wrote.
            stream.Position = 0;
            return (T)serializer.ReadObject(stream);
        }

        [Fact]
        public void UtlcReportSearchParamsSendDatesAsDayMonthYearStrings()
        {
            var from = new DateTime(2026, 12, 10, 8, 5, 3);
            string xml = Serialize(new PiUtlcReportSearchParams { FromDate = from, DocNum = "4411" });
            // FromDate travels as the string element FromDateWeb in day.month.year
            // hour:minute:second form: 10 Dec 2026 08:05:03 becomes "10.12.2026 08:05:03".
            Assert.Contains(">10.12.2026 08:05:03</FromDateWeb>", xml);

            PiUtlcReportSearchParams back = RoundTrip(new PiUtlcReportSearchParams { FromDate = from });
            // Reading back restores the DateTime, and an unset ToDate stays null and logs as
            // "ToDate = null;".
            Assert.Equal(from, back.FromDate);
            Assert.Null(back.ToDate);
            Assert.Contains("ToDate = null;", back.ToString());
        }

        [Fact]
        public void FullPackageInfoCopiesThePackageAndLogsItsElectronicData()
        {
            var package = new PiPackageInfo { Num = "PI-7", Status = 2, ConsNum = "Я1234", AlreadySent = 1, ConsTransType = 3 };
            var full = new PiFullPackageInfo(package);
            full.EDataList.Add(new EDataInfo { DocType = 42, Status = 5 });

            // The constructor copies the package's fields and keeps the same Header object, and
            // EDataList can take entries at once; ToString logs package fields, nulls as "null",
            // and each entry.
            Assert.Equal(1, full.AlreadySent);
            Assert.Equal("Я1234", full.ConsNum);
            Assert.Same(package.Header, full.Header);
            string log = full.ToString();
            Assert.Contains("Num = PI-7;", log);
            Assert.Contains("Note = null;", log);
            Assert.Contains("DocType = 42;", log);
        }

        [Fact]
        public void ReporterTypesLogNullsAndDates()
        {
            var document = new DocumentInfo
            {
                DocId = 12,
                ServiceInfo = new ServiceTypeInfo { Id = 3, Name = "Довідка", Code = "D3" },
                DocDate = new DateTime(2026, 12, 1, 14, 30, 0)
            };
            string log = document.ToString();
            Assert.Contains("DocId = 12", log);
            Assert.Contains("FileName = null", log);
            // Dates log with minutes but no seconds, e.g. "01.12.2026 14:30".
            Assert.Contains("DocDate = 01.12.2026 14:30", log);
            Assert.Contains("Code = D3", log);
            // Assert.Equal goes through the type's Equals, so the round-tripped copy must compare
            // equal to the original.
            Assert.Equal(document, RoundTrip(document));
        }

        [Fact]
        public void CoverDocHeaderNeedsItsValidityDatesAndAShortName()
        {
            CompositeValidator validator = CompositeValidator.TryCreate(typeof(CoverDocHeader), MemberTypes.Property);

            var result = new ValidationResult();
            // A 257-character name with no validity dates fails on three members; sorting the
            // paths makes the check independent of the order the validator reports them in.
            Assert.False(validator.Pass(new CoverDocHeader { Name = new string('N', 257) }, ref result));
            Assert.Equal(new[] { "Name", "ValidFrom", "ValidTo" }, result.AllResults.Select(r => r.MemberPath).OrderBy(p => p).ToArray());
            Assert.Contains(result.AllResults, r => r.ValidationMessage.MessageFormat == "Не вказано кінець дії документу");

            var passed = new ValidationResult();
            // A short name with both dates passes.
            Assert.True(validator.Pass(new CoverDocHeader { Name = "Сертифікат", ValidFrom = "01.12.2026", ValidTo = "31.12.2026" }, ref passed));
        }

        [Fact]
        public void Fdu92WebPaymentKeepsItsTargetAndRemark()
        {
            var serializer = new XmlSerializer(typeof(FDU92Web));
            var web = new FDU92Web { Payments = new System.Collections.Generic.List<FDU92Payment> { new FDU92Payment { Code = "32", Target = "8123457", Remark = "Зайва доба" } } };
            var stream = new MemoryStream();
            serializer.Serialize(stream, web);
            stream.Position = 0;

            FDU92Payment back = ((FDU92Web)serializer.Deserialize(stream)).Payments[0];
            Assert.Equal("8123457", back.Target);
            Assert.Equal("Зайва доба", back.Remark);
            // Target and Remark survive the XML round trip, and Marked comes back true although
            // the test never set it.
            Assert.True(back.Marked);
        }

        [Fact]
        public void NoticeHeaderWritesItsDirectionAndWagonsForPickUp()
        {
            var serializer = new XmlSerializer(typeof(NoticeHeader_1_0));
            var header = new NoticeHeader_1_0 { DirectionName = "Київська", DirectionNumber = "3", WagonsForPickUp = new System.Collections.Generic.List<Wagon_0_1> { new Wagon_0_1 { Number = "52012345" } } };
            var stream = new MemoryStream();
            serializer.Serialize(stream, header);
            // DirectionName is written as the direction_name attribute and read back together with
            // the wagon list.
            Assert.Contains("direction_name=\"Київська\"", Encoding.UTF8.GetString(stream.ToArray()));
            stream.Position = 0;

            var back = (NoticeHeader_1_0)serializer.Deserialize(stream);
            Assert.Equal("Київська", back.DirectionName);
            Assert.Equal("52012345", back.WagonsForPickUp.Single().Number);
        }

        [Fact]
        public void TransitWaybillAndCoverDocContractsRoundTrip()
        {
            var tw = new PartialTW
            {
                Id = "TW-1", Revision = 4, WagonNumber = "52345678", Type = TWType.Dt,
                StationFrom = new Station { EsrCode = "320006", Name = "Київ" }
            };
            PartialTW twBack = RoundTrip(tw);
            Assert.Equal("52345678", twBack.WagonNumber);
            Assert.Equal("Київ", twBack.StationFrom.Name);
            // The enum and the nested Station survive the round trip.
            Assert.Equal(tw.Type, twBack.Type);

            var doc = new CoverDoc { Header = new CoverDocHeader { Id = "C1", TypeCodeSmgs = "21" }, Data = new byte[] { 1, 2, 3 } };
            CoverDoc docBack = RoundTrip(doc);
            Assert.Equal(new byte[] { 1, 2, 3 }, docBack.Data);
            // TypeCodeSmgs "21" gives isSmgsType 1 after the round trip, and the byte array comes
            // back unchanged.
            Assert.Equal(1, docBack.Header.isSmgsType);
        }
    }
}
