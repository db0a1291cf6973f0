/*
 * Holds a request number and its request, departure and arrival dates, all as unparsed strings.
 * The class is marked only as a data contract, not [Serializable].
 */
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom
{ 
    [DataContract]
    public class ReqsInfo
    {
        [DataMember]
        public string Number { get; set; }

        [DataMember]
        public string ReqDate { get; set; }

        [DataMember]
        public string DepartureDate { get; set; }

        [DataMember]
        public string ArrivalDate { get; set; }
    }
}
