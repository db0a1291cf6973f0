/*
 * Models notices in the notice 1.0 namespace: a header with its state and type of work, the wagons
 * listed for pickup, and search parameters. The state and the type of work are enums and are
 * written by member name, so the XML carries text such as "Confirmed". The header nests a
 * "wagons_for_pickup" list of "wagon" elements, each with its own flags. The search parameters mix
 * attributes (state, station, message number, branch) with child elements (min_revision and the
 * state date range).
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace LordaLia.EDocs.Data
{
    /// <summary>
    /// Written to XML by member name, so renaming a member changes the XML and breaks existing
    /// documents, while reordering changes only the numeric values.
    /// </summary>
    public enum NoticeStates
    {
        ClientDraft,
        SavedClientDraft,
        SendingToARPZ,
        Sended,
        Confirmed,
        RecallRequest
    }

    /// <summary>
    /// Written by member name in the type_of_work attribute.
    /// </summary>
    public enum NoticeTypes
    {
        OnTrack,
        OnTrackByWrittenAgreement,
        OnPublicUsePlaces,
        OnPrivatePlacesByWrittenAgreement
    }

    [XmlRoot(ElementName = "header", Namespace = "uz:rwc:notice:1.0")]
    public class NoticeHeader_1_0
    {
        [XmlAttribute("id")]
        public string Id { get; set; }
        [XmlAttribute("revision")]
        public UInt64 Revision { get; set; }
        /// <summary>
        /// Typed as NoticeStates, unlike the plain int state of the other headers, so a state name
        /// the enum lacks fails to deserialize.
        /// </summary>
        [XmlAttribute("state")]
        public NoticeStates State { get; set; }
        [XmlAttribute("state_date")]
        public DateTime StateDate { get; set; }
        [XmlAttribute("message_number")]
        public string MessageNumber { get; set; }
        [XmlAttribute("registration_esr")]
        public string StationESR { get; set; }
        [XmlAttribute("registration_st_name")]
        public string StationName { get; set; }
        [XmlAttribute("type_of_work")]
        public NoticeTypes TypeOfWork { get; set; }
        [XmlAttribute("branch_code")]
        public string BranchCode { get; set; }
        [XmlAttribute("branch_name")]
        public string BranchName { get; set; }
        [XmlAttribute("direction_number")]
        public string DirectionNumber { get; set; }
        [XmlAttribute("direction_name")]
        public string DirectionName { get; set; }
        [XmlAttribute("gu45_number")]
        public string GU45Number { get; set; }
        /// <summary>
        /// Wagon count is a string attribute, so it is not checked to be numeric and is not tied to
        /// the length of WagonsForPickUp.
        /// </summary>
        [XmlAttribute("wagon_count")]
        public string WagonCount { get; set; }
        /// <summary>
        /// A bool attribute, written as "true" or "false".
        /// </summary>
        [XmlAttribute("operational_needs")]
        public bool OperationalNeeds { get; set; }
        [XmlAttribute("employee")]
        public string Employee { get; set; }
        [XmlAttribute("confirming_employee")]
        public string ConfirmingEmployee { get; set; }
        /// <summary>
        /// A "wagons_for_pickup" wrapper holds one "wagon" element for each entry; when the list is
        /// null, the wrapper is left out.
        /// </summary>
        [XmlArray("wagons_for_pickup"), XmlArrayItem("wagon")]
        public List<Wagon_0_1> WagonsForPickUp { get; set; }
    }

    [XmlRoot(ElementName = "wagon", Namespace = "uz:rwc:notice:1.0")]
    public class Wagon_0_1
    {
        [XmlAttribute("number")]
        public string Number { get; set; }
        [XmlAttribute("owner")]
        public string Owner { get; set; }
        [XmlAttribute("gu45")]
        public string GU45 { get; set; }
        /// <summary>
        /// A DateTime attribute named "date", written in xs:dateTime form.
        /// </summary>
        [XmlAttribute("date")]
        public DateTime SubmissionDate { get; set; }
        [XmlAttribute("etsnv_cargo")]
        public string ETSNVCargo { get; set; }
        [XmlAttribute("carriage_state")]
        public string CarriageState { get; set; }
        [XmlAttribute("front")]
        public string Front { get; set; }
        [XmlAttribute("note")]
        public string Note { get; set; }
        /// <summary>
        /// Selected, DoubledOperation and CheckForFullWagon are all value-type bools, so each is
        /// always written and is false unless set.
        /// </summary>
        [XmlAttribute("selected")]
        public bool Selected { get; set; }
        [XmlAttribute("doubled_operation")]
        public bool DoubledOperation { get; set; }
        [XmlAttribute("full_wagon")]
        public bool CheckForFullWagon { get; set; }
    }

    /// <summary>
    /// Only MinRevision, StateFrom and StateTo are child elements; every other criterion is an
    /// attribute of "search_params".
    /// </summary>
    [XmlRoot(ElementName = "search_params", Namespace = "uz:rwc:notice:1.0")]
    public class NoticeSearchParams_1_0
    {
        [XmlElement(ElementName = "min_revision")]
        public UInt64? MinRevision { get; set; }
        /// <summary>
        /// A non-nullable int attribute, so it is always written and is 0 when not set; 0 is also
        /// the numeric value of NoticeStates.ClientDraft.
        /// </summary>
        [XmlAttribute("state")]
        public int State { get; set; }
        /// <summary>
        /// StateFrom and StateTo are nullable elements, so either bound can be left unset.
        /// </summary>
        [XmlElement(ElementName = "state_from")]
        public DateTime? StateFrom { get; set; }
        [XmlElement(ElementName = "state_to")]
        public DateTime? StateTo { get; set; }
        /// <summary>
        /// Null strings are left out, so an unset station, message number or branch criterion
        /// produces no attribute at all.
        /// </summary>
        [XmlAttribute("registration_esr")]
        public string RegistrationESR { get; set; }
        [XmlAttribute("registration_st_name")]
        public string RegistrationStName { get; set; }
        [XmlAttribute("message_number")]
        public string MessageNumber { get; set; }
        [XmlAttribute("branch_code")]
        public string BranchCode { get; set; }
        [XmlAttribute("branch_name")]
        public string BranchName { get; set; }
    }
}
