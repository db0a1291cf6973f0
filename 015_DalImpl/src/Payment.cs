/*
 * Represents one charge line: payment kind, amount, VAT, currency, rate, and the series and number
 * of a related Gu57 document.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Nsi;

namespace LordaLia.WebOffice.Dom
{
    [Serializable]
    [DataContract]
    public class Payment
    {
        [DataMember]
        public PaymentInfo PaymentInfo { get; set; }

        /// <summary>
        /// Amount, VAT and Rate are nullable decimals, so an unset value is null rather than 0.
        /// Rate's validator takes no arguments, unlike these two.
        /// </summary>
        [DataMember]
        [FloatValidator(20, 4)]
        public decimal? Amount { get; set; }

        [DataMember]
        [FloatValidator(20, 4)]
        public decimal? VAT { get; set; }

        [DataMember]
        public Currency Currency { get; set; }

        [DataMember]
        [FloatValidator]
        public decimal? Rate { get; set; }

        [DataMember]
        public string Gu57Series { get; set; }

        [DataMember]
        public string Gu57Number { get; set; }
    }
}
