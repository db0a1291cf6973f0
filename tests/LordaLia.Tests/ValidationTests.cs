/*
 * Checks that a validator built from a type's property attributes accepts or rejects deserialized
 * consignment data, and that it reports each failure with a dotted member path and a message.
 * ReadContent loads XML test data and unwraps the document's Content. Each test builds a fresh
 * validator with TryCreate, calls Pass with a ValidationResult by ref, and checks both the
 * returned flag and the collected AllResults.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom;
using LordaLia.WebOffice.Dom.Core;
using LordaLia.WebOffice.Dom.Nsi;
using Xunit;

namespace LordaLia.Tests
{
    public class ValidationTests
    {
        /// <summary>
        /// The relative path resolves against the current working directory.
        /// </summary>
        private static Consignment ReadContent(string file)
        {
            using (var stream = File.OpenRead(Path.Combine("Data", "weboffice", file)))
                return ((ConsignmentDocument)new XmlSerializer(typeof(ConsignmentDocument)).Deserialize(stream)).Content;
        }

        [Fact]
        public void ConsignmentIsValidatedByItsAttributesWithMemberPathsAndMessages()
        {
            CompositeValidator validator = CompositeValidator.TryCreate(typeof(Consignment), MemberTypes.Property);

            var valid = new ValidationResult();
            Assert.True(validator.Pass(ReadContent("doc-valid.xml"), ref valid));
            // A passing run must also leave no collected results.
            Assert.Empty(valid.AllResults);

            var invalid = new ValidationResult();
            Assert.False(validator.Pass(ReadContent("doc-invalid.xml"), ref invalid));
            // Joining each path to its message format gives one string per failure to match
            // against.
            var messages = invalid.AllResults.Select(r => r.MemberPath + ": " + r.ValidationMessage.MessageFormat).ToList();
            // an empty required field, with its own message
            Assert.Contains("StationWorkKindInfo: Не обрано вид роботи станції.", messages);
            Assert.Contains("StartStation.RailwayAdministration: Не обрано адміністрацію залізниці.", messages);
            // a rule two composites deep, and a message formatted with the rule's limit
            Assert.Contains("EndStation.RailwayAdministration.Country.Code: Код країни повинен складатись з трьох цифр.", messages);
            Assert.Contains("RouteNumber: Значення повинно бути позитивним цілим числом, не більше ніж 6 цифр(и).", messages);
            // The root result's own path is empty, while nested failures carry paths from the
            // root.
            Assert.Equal("", invalid.MemberPath);
        }

        [Theory]
        [InlineData("12.5", "310", true)]
        [InlineData("12.55", "310", false)]
        [InlineData("12", "-310", false)]
        public void NumbersPassByTheirDigitsAndSign(string brutto_weight, string route_number, bool passes)
        {
            Consignment content = ReadContent("doc-valid.xml");
            // Invariant culture makes "12.5" parse with a dot on any machine locale.
            content.BruttoWeight = decimal.Parse(brutto_weight, System.Globalization.CultureInfo.InvariantCulture);
            content.RouteNumber = route_number;

            var result = new ValidationResult();
            // Only these two properties differ from the valid document, so they alone decide the
            // outcome.
            Assert.Equal(passes, CompositeValidator.TryCreate(typeof(Consignment), MemberTypes.Property).Pass(content, ref result));
        }

        [Theory]
        [InlineData(null, true)]
        [InlineData("320006", true)]
        [InlineData("32000612", true)]
        [InlineData("3200061", false)]
        [InlineData("32000612345", false)]
        public void StationCodeRulesRegexAndMaxLen(string esr, bool passes)
        {
            // The administration code is filled in so that only EsrCode can fail.
            var station = new Station { EsrCode = esr, RailwayAdministration = new RailwayAdministration { Code = "22" } };
            var result = new ValidationResult();
            Assert.Equal(passes, CompositeValidator.TryCreate(typeof(Station), MemberTypes.Property).Pass(station, ref result));
            // Assert.All passes on an empty list, so this check also holds for the passing cases.
            Assert.All(result.AllResults, r => Assert.Equal("EsrCode", r.MemberPath));
        }

        /// <summary>
        /// Sender and Agent refer to each other, and only Sender declares a rule.
        /// </summary>
        public class Sender
        {
            public Agent Agent { get; set; }
            [NotNullValidator]
            public string Code { get; set; }
        }

        public class Agent
        {
            public Sender Principal { get; set; }
        }

        [Fact]
        public void AValueReachedBackThroughATypeWithoutRulesIsValidated()
        {
            // The outer Code is set and the inner one is null, so exactly one failure is expected,
            // found through Agent.
            var sender = new Sender { Code = "7001", Agent = new Agent { Principal = new Sender() } };
            var result = new ValidationResult();
            Assert.False(CompositeValidator.TryCreate(typeof(Sender), MemberTypes.Property).Pass(sender, ref result));
            Assert.Equal("Agent.Principal.Code", result.AllResults.Single().MemberPath);
        }
    }
}
