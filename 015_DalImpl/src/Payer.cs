/*
 * Describes the party paying for a shipment: code, name, subcode, address, carrier, currency and
 * its own list of Payment entries, all as plain serializable properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Nsi;

namespace LordaLia.WebOffice.Dom
{
    [Serializable]
    [DataContract]
    public class Payer
    {
        [DataMember]
        [MaxLenValidator(25)]
        public string PayerCode { get; set; }

        [DataMember]
        [MaxLenValidator(70)]
        public string Name { get; set; }

        /// <summary>
        /// This is stored as text despite the UIntValidator, so values such as leading zeros are
        /// kept exactly as assigned.
        /// </summary>
        [DataMember]
        [UIntValidator(7)]
        public string PayerExpediterSubcode { get; set; }

        [DataMember]
        public CarrierSmgsInfo Carrier { get; set; }

        [DataMember]
        public Currency Currency { get; set; }

        /// <summary>
        /// Like the other list properties, this stays null until it is assigned.
        /// </summary>
        [DataMember]
        public List<Payment> PaymentCollection { get; set; }

        [DataMember]
        [MaxLenValidator(300)]
        public string Address { get; set; }
    }
}
