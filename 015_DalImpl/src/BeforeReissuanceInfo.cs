/*
 * Serializable record of a document as it stood before reissuance. Its number and series are
 * capped at 10 and 4 characters; the date is an unchecked string.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.Validation;

namespace LordaLia.WebOffice.Dom
{
    [Serializable]
    [DataContract]
    public class BeforeReissuanceInfo
    {
        [DataMember]
        [MaxLenValidator(10)]
        public string DocumentNumber { get; set; }

        [DataMember]
        [MaxLenValidator(4)]
        public string DocumentSeries { get; set; }

        [DataMember]
        public string DocumentDate { get; set; }
    }
}
