/*
 * Carries three transit waybill settings for data-contract serialization: whether a reserved
 * number is used, plus the cargo sender and carload agent names.
 */
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom
{
    [DataContract]
    public class TransitWaybill
    {
        [DataMember]
        public bool UseReservedNum { get; set; }

        [DataMember]
        public string CargoSenderName { get; set; }

        [DataMember]
        public string CarloadAgentName { get; set; }
    }
}
