/*
 * Two XML contracts in the gu-45 namespace: an attribute-only "header" for summary rows and an
 * element-based "search_params" for queries. Several XML names differ from the property names
 * (num, esr_mount, esr_mount_name and document_number), so the XML contract is fixed by the
 * attribute strings and not by the C# names. Renaming a property leaves the wire format unchanged,
 * while editing an attribute string breaks existing XML. The header adds a numeric document type
 * and a transfer place.
 */
using System;
using System.Xml.Serialization;

namespace LordaLia.EDocs.Data {
    [XmlRoot(ElementName = "header", Namespace = "uz:rwc:gu-45:0.1")]
    public class GU45Header_0_1 {
        [XmlAttribute("id")]
        public string Id { get; set; }
        [XmlAttribute("revision")]
        public UInt64 Revision { get; set; }
        [XmlAttribute("state")]
        public Int32 State { get; set; }
        [XmlAttribute("state_date")]
        public DateTime StateDate { get; set; }

        /// <summary>
        /// A plain int with no enum, so any integer is accepted and written.
        /// </summary>
        [XmlAttribute("type")]
        public int Type { get; set; }
        /// <summary>
        /// Written as "num"; the search side calls the same value "document_number".
        /// </summary>
        [XmlAttribute("num")]
        public string DocNumber { get; set; }

        /// <summary>
        /// RegistrationESR and RegistrationStName are written as "esr_mount" and "esr_mount_name",
        /// even though the search criterion is named "registration_esr".
        /// </summary>
        [XmlAttribute("esr_mount")]
        public string RegistrationESR { get; set; }
        [XmlAttribute("esr_mount_name")]
        public string RegistrationStName { get; set; }

        [XmlAttribute("branch_code")]
        public string BranchCode { get; set; }
        [XmlAttribute("branch_name")]
        public string BranchName { get; set; }

        [XmlAttribute("cargo_owner_code")]
        public string CargoOwnerCode { get; set; }
        [XmlAttribute("cargo_owner_edrpou_code")]
        public string CargoOwnerEdrpouCode { get; set; }
        [XmlAttribute("cargo_owner_business_unit_num")]
        public string CargoOwnerBusinessUnitNum { get; set; }
        [XmlAttribute("cargo_owner_name")]
        public string CargoOwnerName { get; set; }

        /// <summary>
        /// The transfer place keeps its code and its name as two separate attributes.
        /// </summary>
        [XmlAttribute("transfer_place_code")]
        public string TransferPlaceCode { get; set; }
        [XmlAttribute("transfer_place_name")]
        public string TransferPlaceName { get; set; }
    }

    /// <summary>
    /// Each criterion is a child element, and the value types are nullable, so each criterion can
    /// be left unset.
    /// </summary>
    [XmlRoot(ElementName = "search_params", Namespace = "uz:rwc:gu-45:0.1")]
    public class GU45SearchParams_0_1 {
        [XmlElement(ElementName = "min_revision")]
        public UInt64? MinRevision { get; set; }
        [XmlElement(ElementName = "state")]
        public Int32? State { get; set; }
        [XmlElement(ElementName = "state_from")]
        public DateTime? StateFrom { get; set; }
        [XmlElement(ElementName = "state_to")]
        public DateTime? StateTo { get; set; }

        [XmlElement(ElementName = "registration_esr")]
        public string RegistrationESR { get; set; }
        /// <summary>
        /// Written as "document_number", not "num" as in the header.
        /// </summary>
        [XmlElement(ElementName = "document_number")]
        public string DocNumber { get; set; }
        [XmlElement(ElementName = "registered_from")]
        public DateTime? RegisteredFrom { get; set; }
        [XmlElement(ElementName = "registered_to")]
        public DateTime? RegisteredTo { get; set; }

        [XmlElement(ElementName = "cargo_owner")]
        public string CargoOwner { get; set; }
        /// <summary>
        /// Nullable counterpart of the header's Type, so a search can leave the document type
        /// unset.
        /// </summary>
        [XmlElement(ElementName = "type")]
        public Int32? Type { get; set; }

        /// <summary>
        /// Shared SortOrder enum, written by member name.
        /// </summary>
        [XmlElement(ElementName = "sort_order")]
        public SortOrder? SortOrder { get; set; }
    }
}
