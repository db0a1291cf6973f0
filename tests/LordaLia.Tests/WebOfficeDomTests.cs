/*
 * Checks the web office document model against XML test files. The tests cover how blanks and
 * transport types are chosen for station pairs, how a consignment document changes state through
 * an actor, an XML round trip of a document, paging after a query predicate, and FieldFilter
 * matching. All test data is read through one generic XmlSerializer helper. Results are reduced to
 * strings so that theory rows can state them inline.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using LordaLia.WebOffice.Dom;
using LordaLia.WebOffice.Dom.Core;
using LordaLia.WebOffice.Dom.Core.States;
using LordaLia.WebOffice.Dom.Nsi;
using LordaLia.WebOffice.Dom.Nsi.Utils;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.WebOffice.Errors;
using Xunit;

namespace LordaLia.Tests
{
    public class WebOfficeDomTests
    {
        /// <summary>
        /// Deserializes a T straight from the named file under Data/weboffice; the stream is closed
        /// when the method returns.
        /// </summary>
        private static T Read<T>(string file)
        {
            using (var stream = File.OpenRead(Path.Combine("Data", "weboffice", file)))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        /// <summary>
        /// Joins Blank, Price and Trans with slashes, or gives "null", so a whole result fits in
        /// one InlineData string, for example Gu/Manual1/Inner.
        /// </summary>
        private static string Describe(BlankChooserResult result)
        {
            return result == null ? "null" : result.Blank + "/" + result.Price + "/" + result.Trans;
        }

        /// <summary>
        /// Each row gives the Describe string expected from Choose and from ChooseForDeparture,
        /// then the transport type; a null trans_type skips that check. ChooseForDeparture can give
        /// null where Choose still returns a transit blank.
        /// </summary>
        [Theory]
        [InlineData("kyiv", "lviv", "Gu/Manual1/Inner", "Gu/Manual1/Inner", "Inner")]
        [InlineData("kyiv", "berlin", "Smgs, CimSmgs/Manual1/Export", "Smgs, CimSmgs/Manual1/Export", "Export")]
        [InlineData("moskva", "kyiv", "Smgs/Manual1/Import", "Smgs/Manual1/Import", "SngImport")]
        [InlineData("moskva", "moskva", "Smgs/Policy/Transit", "null", "Transit")]
        [InlineData("kyiv", "chop", "null", "null", null)]
        [InlineData("vilnius", "berlin", "Smgs, Cim/CIM/Transit", "null", "Transit")]
        public void BlankIsChosenForAPairOfStations(string from_name, string to_name, string blank, string departure_blank, string trans_type)
        {
            var from = Read<Station>("station-" + from_name + ".xml");
            var to = Read<Station>("station-" + to_name + ".xml");
            Assert.Equal(blank, Describe(BlankChooser.Choose(from, to)));
            Assert.Equal(departure_blank, Describe(BlankChooser.ChooseForDeparture(from, to)));
            if (trans_type != null)
                Assert.Equal(trans_type, BlankChooser.ChooseTransType(from, to, from.RailwayAdministration.Country, to.RailwayAdministration.Country).ToString());
        }

        /// <summary>
        /// Records each actor call by name. For SetState it also stores the new state in the
        /// document, so that later calls act on it.
        /// </summary>
        private class RecordingActor : IConsignmentDocumentActor
        {
            public readonly ConsignmentDocument Document;
            public readonly List<string> Calls = new List<string>();
            public RecordingActor(ConsignmentDocument document) { Document = document; }
            public void SetState(ConsignmentDocumentStateBase new_state) { Calls.Add("SetState " + new_state.StateName); Document.CurrentState = new_state; }
            public void Cancel(ConsignmentDocumentStateBase cur_state) { Calls.Add("Cancel"); }
            public void Edit(ConsignmentDocumentStateBase cur_state) { Calls.Add("Edit"); }
            public void Save(ConsignmentDocumentStateBase cur_state) { Calls.Add("Save"); }
            public void Delete(ConsignmentDocumentStateBase cur_state) { Calls.Add("Delete"); }
            public void Send(ConsignmentDocumentStateBase cur_state) { Calls.Add("Send"); }
            public void Revoke(ConsignmentDocumentStateBase cur_state) { Calls.Add("Revoke"); }
            public void Check(ConsignmentDocumentStateBase draftState) { Calls.Add("Check"); }
        }

        [Fact]
        public void DocumentStatesChangeThroughTheCallersActor()
        {
            var sent = new RecordingActor(new ConsignmentDocument(DocumentStateNames.DraftStateName, new Consignment()));
            // Send on a draft calls the actor's Send and then SetState with the sending state,
            // which the Calls list checks below.
            sent.Document.CurrentState.Send(sent);
            Assert.Equal(DocumentStateNames.SendingStateName, sent.Document.StateName);
            // In the sending state Delete is refused with a LogControlError whose message names
            // the action and the state's description, and no call is added to the actor's list.
            var refused = Assert.Throws<LogControlError>(() => sent.Document.CurrentState.Delete(sent));
            Assert.Contains("Delete", refused.Message);
            Assert.Contains(DocumentStateNames.Descriptions[DocumentStateNames.SendingStateName], refused.Message);
            Assert.Equal(new[] { "Send", "SetState SendingStateName" }, sent.Calls);

            var deleted = new RecordingActor(new ConsignmentDocument(DocumentStateNames.DraftStateName, new Consignment()));
            deleted.Document.CurrentState.Delete(deleted);
            Assert.Equal(DocumentStateNames.DeletedStateName, deleted.Document.StateName);
            Assert.Throws<LogControlError>(() => deleted.Document.CurrentState.Edit(deleted));

            // An unknown state name makes StateFactory.Create throw NotImplementedException.
            Assert.Throws<NotImplementedException>(() => StateFactory.Create("NoSuchStateName"));
        }

        [Fact]
        public void ConsignmentDocumentXmlRoundTrip()
        {
            var document = Read<ConsignmentDocument>("doc-valid.xml");
            Assert.Equal(DocumentStateNames.DraftStateName, document.StateName);
            Assert.Equal(3, document.Revision);
            Assert.Equal("Львів", document.Content.EndStation.Name);

            // After the round trip, DepartureCashier.Name is expected to hold these three name
            // parts joined by spaces, last name first.
            document.Content.OldDepartureCashier = new OldCashier { LastName = "Коваль", FirstName = "Іван", MiddleName = "Петрович" };

            var serializer = new XmlSerializer(typeof(ConsignmentDocument));
            var xml = new StringWriter();
            // Writes the document to text and reads it back with the same serializer, so the
            // checks see only what survives the XML.
            serializer.Serialize(xml, document);
            var again = (ConsignmentDocument)serializer.Deserialize(new StringReader(xml.ToString()));
            Assert.Equal(DocumentStateNames.DraftStateName, again.StateName);
            Assert.Equal(3, again.Revision);
            Assert.Equal("12345678", again.Content.DocumentNumber);
            Assert.Equal("804", again.Content.StartStation.RailwayAdministration.Country.Code);
            Assert.Equal("Коваль Іван Петрович", again.Content.DepartureCashier.Name);
        }

        [Fact]
        public void DocumentsArePagedAfterTheQueryPredicate()
        {
            var documents = Read<PartialConsignmentDocument[]>("documents.xml");
            var query = new DocumentQuery
            {
                IndexRange = new IndexRange { Start = 1, Count = 1 },
                FieldFilter = new FieldFilter("StateName", "draft")
            };
            // The predicate keeps the draft documents, and IndexRange Start 1, Count 1 then takes
            // the second match, A3; MoreAvailable is true because a third match, A5, follows.
            var page = new PagedArray<PartialConsignmentDocument>(query, documents.Where(query.Predicate));
            Assert.Equal(new[] { "A3" }, page.Items.Select(d => d.OID));
            Assert.True(page.MoreAvailable);

            // Start 2 with Count 5 reaches past the end, so only A5 is left and MoreAvailable is
            // false.
            query.IndexRange = new IndexRange { Start = 2, Count = 5 };
            page = new PagedArray<PartialConsignmentDocument>(query, documents.Where(query.Predicate));
            Assert.Equal(new[] { "A5" }, page.Items.Select(d => d.OID));
            Assert.False(page.MoreAvailable);
        }

        /// <summary>
        /// Each row lists the document ids expected to match. A plain value is matched as a prefix,
        /// and a leading * asks for a contains match. An unknown member path filters nothing out.
        /// </summary>
        [Theory]
        [InlineData("Content.StartStation.Name", "київ", "A1 A3 A5")]
        [InlineData("Content.StartStation.Name", "*волин", "A5")]
        [InlineData("Content.CreatedDate", "2.12", "A2 A3")]
        [InlineData("NoSuchMember", "x", "A1 A2 A3 A4 A5")]
        public void FieldFilterMatchesPrefixContainsAndIgnoresUnknownMembers(string path, string value, string oids)
        {
            var filter = new FieldFilter(path, value);
            var documents = Read<PartialConsignmentDocument[]>("documents.xml");
            Assert.Equal(oids, string.Join(" ", documents.Where(filter.MatchFields).Select(d => d.OID)));
        }

        [Fact]
        public void FieldFilterMatchesDatesByDay()
        {
            var wagons = Read<LordaLia.WebOffice.EmptyWagon[]>("empty-wagons.xml");
            // The day written as day.month.year matches W2 and W3, while the same day written as
            // year-month-day matches no wagon.
            Assert.Equal(new[] { "W2", "W3" }, wagons.Where(new FieldFilter("TakingTime", "5.02.2026").MatchFields).Select(w => w.Ident));
            Assert.DoesNotContain(wagons, new FieldFilter("TakingTime", "2026-02-05").MatchFields);
        }
    }
}
