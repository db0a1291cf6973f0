/*
 * Serializable forwarding document that nests an Act and a Reviewed block beside its own number,
 * date, identifier and status strings; either nested block may be null.
 */
using System;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom
{
    [Serializable]
    [DataContract]
    public class ForwardDoc
    {
        [DataMember]
        public Act Act { get; set; }

        [DataMember]
        public Reviewed Reviewed { get; set; }

        [DataMember]
        public string Number { get; set; }

        [DataMember]
        public string Date { get; set; }

        [DataMember]
        public string Ident { get; set; }

        [DataMember]
        public string Status { get; set; }
    }
}
