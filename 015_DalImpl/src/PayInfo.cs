/*
 * Groups the payment terms of a shipment: the tariff kind, scheme, distance and exceptional code,
 * with separate departure and arrival lists of Payment and Gu57 entries.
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
    public class PayInfo
    {
        [DataMember]
        public TariffKindPaymentInfo TariffKindPaymentInfo { get; set; }

        [DataMember]
        [MaxLenValidator(100)]
        public string ReckoningReason { get; set; }

        [DataMember]
        [MaxLenValidator(20)]
        public string TariffScheme { get; set; }

        /// <summary>
        /// This is kept as a string even though it carries an unsigned-number validator, so any
        /// numeric handling is left to whoever reads it.
        /// </summary>
        [DataMember]
        [UIntValidator(4)]
        public string TariffDistance { get; set; }

        [DataMember]
        [MaxLenValidator(20)]
        public string ExceptionalTariffCode { get; set; }

        /// <summary>
        /// Collection properties start as null on a new instance, so readers must handle null as
        /// well as an empty list.
        /// </summary>
        [DataMember]
        public List<Payment> DeparturePayments { get; set; }

        [DataMember]
        public List<Payment> ArrivalPayments { get; set; }

        [DataMember]
        public List<Gu57> DepartureGu57s { get; set; }

        [DataMember]
        public List<Gu57> ArrivalGu57s { get; set; }
    }
}
