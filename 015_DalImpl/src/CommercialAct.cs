/*
 * Serializable carrier block of a commercial act. The two codes are capped at 4 characters and the
 * carrier name at 50.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.Validation;

namespace LordaLia.WebOffice.Dom
{
    [Serializable]
    [DataContract]
    public class CommercialAct
    {
        [DataMember]
        [MaxLenValidator(4)]
        public string RwSmgsCode { get; set; }
        [DataMember]
        [MaxLenValidator(4)]
        public string CarrierCode { get; set; }
        [DataMember]
        [MaxLenValidator(50)]
        public string CarrierName { get; set; }
    }
}
