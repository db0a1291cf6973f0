/*
 * Serializable Gu57 record with a code, type, series and number as strings. It also holds nullable
 * decimal Amount and VAT, both checked by FloatValidator(20, 4); null leaves a sum unset instead
 * of zero.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.Validation;

namespace LordaLia.WebOffice.Dom
{
    [Serializable]
    [DataContract]
    public class Gu57
    {
        [DataMember]
        public string Code { get; set; }

        [DataMember]
		[FloatValidator(20, 4)]
		public decimal? Amount { get; set; }

        [DataMember]
		[FloatValidator(20, 4)]
		public decimal? VAT { get; set; }

        [DataMember]
        public string Type { get; set; }

        [DataMember]
        public string Series { get; set; }

        [DataMember]
        public string Number { get; set; }
    }
}
