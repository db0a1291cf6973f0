/*
 * Models a full fdu-92 document: general data, one cargo owner and a list of payments. General,
 * CargoOwner and Payments have no mapping attributes, so inside "fdu92" they are written as
 * elements named after the properties, and each payment as an "FDU92Payment" element within
 * "Payments". The XmlRoot names of the nested classes take effect only when a class is the root
 * itself. Every amount, count and date is a string, so values pass through as text with no parsing
 * or formatting.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace LordaLia.EDocs.Data {
    [XmlRoot(ElementName = "fdu92", Namespace = "uz:rwc:fdu-92:0.1")]
    public class FDU92Web {
        /// <summary>
        /// Written as a "General" element; the "general" root name of FDU92General takes effect
        /// only when that class is serialized on its own.
        /// </summary>
        public FDU92General General { get; set; }
        public FDU92CargoOwner CargoOwner { get; set; }
        /// <summary>
        /// With no XmlArray or XmlArrayItem, this becomes a "Payments" wrapper holding one
        /// "FDU92Payment" element for each entry.
        /// </summary>
        public List<FDU92Payment> Payments { get; set; }
    }

    [XmlRoot(ElementName = "general", Namespace = "uz:rwc:fdu-92:0.1")]
    public class FDU92General {
        /// <summary>
        /// Date is a string, so it is kept exactly as received, in whatever format that is.
        /// </summary>
        public string Date { get; set; }
        public string Number { get; set; }
        public string AuditorSign { get; set; }
        public string PaymentKind { get; set; }
        /// <summary>
        /// The sum is text, not a number, so no rounding or culture formatting is applied.
        /// </summary>
        public string Summ { get; set; }
    }

    [XmlRoot(ElementName = "cargo-owner", Namespace = "uz:rwc:fdu-92:0.1")]
    public class FDU92CargoOwner {
        public string Code { get; set; }
        public string Edrpou { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// AgreementType and AgreementTypeName keep a code and its display name side by side, both
        /// as text.
        /// </summary>
        public string AgreementType { get; set; }
        public string AgreementTypeName { get; set; }
        public string AgreementNumber { get; set; }
        public string AgreementDate { get; set; }
        public string ProtocolNumber { get; set; }
        public string ProtocolDate { get; set; }
    }

    [XmlRoot(ElementName = "payment", Namespace = "uz:rwc:fdu-92:0.1")]
    public class FDU92Payment {
        /// <summary>
        /// Unlike the rest of this file, the payment fields carry explicit lower-case element
        /// names.
        /// </summary>
        [XmlElement(ElementName = "name")]
        public string Name { get; set; }
        [XmlElement(ElementName = "code")]
        public string Code { get; set; }
        [XmlElement(ElementName = "subcode")]
        public string SubCode { get; set; }
        [XmlElement(ElementName = "sum")]
        public string Sum { get; set; }
        [XmlElement(ElementName = "reference")]
        public string Reference { get; set; }
        [XmlElement(ElementName = "reason")]
        public string Reason { get; set; }
        /// <summary>
        /// Derived, not stored: true when Remark has text and false when it is null or empty. For
        /// example, Remark "x" makes it true and Remark "" makes it false.
        /// </summary>
        [XmlElement(ElementName = "marked")]
        public bool Marked {
            get {
                return !String.IsNullOrEmpty(Remark);
            }
            // The setter discards its value. XmlSerializer writes only properties that have a
            // public setter, so this one keeps "marked" in the output, while a "marked" value read
            // from XML has no effect.
            set { }
        }

        /// <summary>
        /// The property name differs from its element name: it is written as "cargo_owner".
        /// </summary>
        [XmlElement(ElementName = "cargo_owner")]
        public string Target { get; set; }

        /// <summary>
        /// Setting this also changes what Marked returns.
        /// </summary>
        [XmlElement(ElementName = "remark")]
        public string Remark { get; set; }

        /// <summary>
        /// The Expended fields are free-form text, so empty, decimal or unit-suffixed values pass
        /// through without checks.
        /// </summary>
        [XmlElement(ElementName = "expended_count")]
        public string ExpendedCount { get; set; }

        [XmlElement(ElementName = "expended_weight")]
        public string ExpendedWeight { get; set; }

        [XmlElement(ElementName = "expended_cnt_wagon")]
        public string ExpendedCntWagon { get; set; }

        [XmlElement(ElementName = "expended_cnt_container")]
        public string ExpendedCntContainer { get; set; }

        [XmlElement(ElementName = "expended_axis")]
        public string ExpendedAxis { get; set; }

        /// <summary>
        /// The element name here differs in spelling from the property name; the element name is
        /// the one that must match incoming XML.
        /// </summary>
        [XmlElement(ElementName = "expended_lenght")]
        public string ExpendedLength { get; set; }

        [XmlElement(ElementName = "expended_days")]
        public string ExpendedDays { get; set; }

        [XmlElement(ElementName = "expended_time")]
        public string ExpendedTime { get; set; }

        [XmlElement(ElementName = "expended_days_sender")]
        public string ExpendedDaysSender { get; set; }

        [XmlElement(ElementName = "expended_days_recipient")]
        public string ExpendedDaysRecipient { get; set; }

        [XmlElement(ElementName = "expended_price")]
        public string ExpendedPrice { get; set; }

        [XmlElement(ElementName = "expended_radio")]
        public string ExpendedRadio { get; set; }

        [XmlElement(ElementName = "expended_hours")]
        public string ExpendedHours { get; set; }

        [XmlElement(ElementName = "expended_hours_fr")]
        public string ExpendedHoursFr { get; set; }
    }
}
