/*
 * Serializable record of the person who reviewed a forwarded document: warrant and passport
 * details, address, signer and signing date, and the uncredit, notification, arrival and delivery
 * fields. Every property is a plain string with no validator attribute, so lengths and formats are
 * not bounded by this class.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.Validation;

namespace LordaLia.WebOffice.Dom
{
    [Serializable]
    [DataContract]
    public class Reviewed
    {
        [DataMember]
        public string WarrantType { get; set; }

        [DataMember]
        public string WarrantNumber { get; set; }

        [DataMember]
        public string WarrantDate { get; set; }

        [DataMember]
        public string PassportSeria { get; set; }

        [DataMember]
        public string PassportNumber { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string Street { get; set; }

        [DataMember]
        public string House { get; set; }

        [DataMember]
        public string Appartment { get; set; }

        [DataMember]
        public string Signer { get; set; }

        [DataMember]
        public string DateSign { get; set; }

        [DataMember]
        public string UncreditCashier { get; set; }

        [DataMember]
        public string UncreditDate { get; set; }

        /// <summary>
        /// A string, not a bool, so it can carry any value or be empty.
        /// </summary>
        [DataMember]
        public string ENotification { get; set; }

        [DataMember]
        public string ArrivalDate { get; set; }

        [DataMember]
        public string DeliveryDate { get; set; }
    }
}
