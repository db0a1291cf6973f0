/*
 * Checks that XmlSerializer maps the PLAN element's attributes onto Order fields and turns its
 * PEREVEZ children into the Destinations array.
 */
using System.IO;
using System.Xml.Serialization;
using LordaLia.MonthPlan.Data;
using Xunit;

namespace LordaLia.Tests
{
    public class MonthPlanTests
    {
        [Fact]
        public void PlanXmlIsReadIntoOrderWithItsDestinations()
        {
            const string xml = "<PLAN UID='P1' month_plan='2026-12' number_plan='17' klient='4411'>"
                + "<PEREVEZ UID='D1' etsng='161005' esr_prib='350002' /><PEREVEZ UID='D2' esr_prib='470005' /></PLAN>";
            var order = (Order)new XmlSerializer(typeof(Order)).Deserialize(new StringReader(xml));
            Assert.Equal("P1", order.uid_plan);
            Assert.Equal("17", order.number_plan);
            Assert.Equal("4411", order.s_klient);
            Assert.Equal(2, order.Destinations.Length);
            // Index 1 is the second PEREVEZ element, so the array keeps the order of the XML.
            Assert.Equal("470005", order.Destinations[1].esr_prib);
        }
    }
}
