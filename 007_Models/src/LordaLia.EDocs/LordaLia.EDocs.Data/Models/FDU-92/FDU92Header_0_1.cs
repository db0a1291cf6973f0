/*
 * Two XML contracts in the fdu-92 namespace. The header puts every field in attributes of a
 * "header" element, for summary rows. The search parameters put every field in child elements of
 * "search_params", and most of them are nullable, so a request can leave a criterion unset.
 * Several search names match header names (registration_esr, state, min_revision against
 * revision). The two classes share no code, so a field added to one must be added to the other by
 * hand.
 */
using System;
using System.Xml.Serialization;

namespace LordaLia.EDocs.Data
{
    [XmlRoot(ElementName = "header", Namespace = "uz:rwc:fdu-92:0.1")]
    public class FDU92Header_0_1
    {
        [XmlAttribute("id")]
        public string Id { get; set; }
        /// <summary>
        /// Unsigned, so a negative revision in the XML fails to deserialize instead of wrapping.
        /// </summary>
        [XmlAttribute("revision")]
        public UInt64 Revision { get; set; }
        [XmlAttribute("state")]
        public Int32 State { get; set; }
        /// <summary>
        /// DateTime attributes are written and read in the xs:dateTime text form, unlike the plain
        /// string state date in DocState_0_1.
        /// </summary>
        [XmlAttribute("state_date")]
        public DateTime StateDate { get; set; }

        [XmlAttribute("registration_esr")]
        public string RegistrationESR { get; set; }
        [XmlAttribute("registration_st_name")]
        public string RegistrationStName { get; set; }

        [XmlAttribute("cargo_owner_code")]
        public string CargoOwnerCode { get; set; }
        [XmlAttribute("cargo_owner_edrpou_code")]
        public string CargoOwnerEdrpouCode { get; set; }
        [XmlAttribute("cargo_owner_business_unit_num")]
        public string CargoOwnerBusinessUnitNum { get; set; }
        [XmlAttribute("cargo_owner_name")]
        public string CargoOwnerName { get; set; }

        [XmlAttribute("payer_code")]
        public string PayerCode { get; set; }
        [XmlAttribute("payer_name")]
        public string PayerName { get; set; }

        [XmlAttribute("registration_number")]
        public string RegistrationNumber { get; set; }
        [XmlAttribute("registration_date")]
        public DateTime RegistrationDate { get; set; }

        /// <summary>
        /// UInt64, so the total can't be negative; GU46Header_0_1 uses a signed long for its total.
        /// </summary>
        [XmlAttribute("total_amount")]
        public UInt64 TotalAmount { get; set; }
        [XmlAttribute("remarks_count")]
        public Int32 RemarksCount { get; set; }
    }

    /// <summary>
    /// Criteria are elements, not attributes, so nullable value types can be used; XmlSerializer
    /// doesn't accept nullable types as attributes.
    /// </summary>
    [XmlRoot(ElementName = "search_params", Namespace = "uz:rwc:fdu-92:0.1")]
    public class FDU92SearchParams_0_1
    {
        /// <summary>
        /// A value type with "?" so the criterion can be left unset; the header attribute it lines
        /// up with is the non-nullable revision.
        /// </summary>
        [XmlElement(ElementName = "min_revision")]
        public UInt64? MinRevision { get; set; }

        [XmlElement(ElementName = "state")]
        public Int32? State { get; set; }
        /// <summary>
        /// StateFrom and StateTo form a pair of bounds on the state date; each is nullable, so
        /// either end can be left open.
        /// </summary>
        [XmlElement(ElementName = "state_from")]
        public DateTime? StateFrom { get; set; }
        [XmlElement(ElementName = "state_to")]
        public DateTime? StateTo { get; set; }

        [XmlElement(ElementName = "registration_esr")]
        public string RegistrationESR { get; set; }
        [XmlElement(ElementName = "registration_number")]
        public string RegistrationNumber { get; set; }
        [XmlElement(ElementName = "registered_from")]
        public DateTime? RegisteredFrom { get; set; }
        [XmlElement(ElementName = "registered_to")]
        public DateTime? RegisteredTo { get; set; }

        [XmlElement(ElementName = "cargo_owner")]
        public string CargoOwner { get; set; }
        [XmlElement(ElementName = "payer")]
        public string Payer { get; set; }
        /// <summary>
        /// Uses the shared SortOrder enum, written by member name such as "ByDateDescending"; when
        /// null, no order is requested.
        /// </summary>
        [XmlElement(ElementName = "sort_order")]
        public SortOrder? SortOrder { get; set; }
    }
}
