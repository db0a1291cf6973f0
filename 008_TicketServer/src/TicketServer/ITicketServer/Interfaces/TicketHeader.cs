/*
 * Data contract carrying the common header fields of an extended ticket. The public DateTime
 * properties are not data members. The private StartTimeX and EndTimeX carry them as UTC "u"
 * strings, and parsing those strings back yields local time.
 */
using System;
using System.Runtime.Serialization;

namespace LordaLia.TicketServer
{
    [DataContract]
    public class TicketHeader
    {
        [DataMember]
        public String Id
        {
            get; set;
        }

        [DataMember]
        public String ProductKey
        {
            get; set;
        }

        /// <summary>
        /// This property is not serialized directly; StartTimeX sets it when a header is read.
        /// </summary>
        public DateTime StartTime
        {
            get; set;
        }

        public DateTime EndTime
        {
            get; set;
        }

        [DataMember]
        public String CASubject
        {
            get; set;
        }

        [DataMember]
        public String CUSubject
        {
            get; set;
        }

        [DataMember]
        public String ClientId
        {
            get; set;
        }

        [DataMember]
        private String StartTimeX
        {
            get { return StartTime.ToUniversalTime().ToString("u"); }
            set { StartTime = DateTime.Parse(value); }
        }

        [DataMember]
        private String EndTimeX
        {
            get { return EndTime.ToUniversalTime().ToString("u"); }
            set { EndTime = DateTime.Parse(value); }
        }

        public override string ToString()
        {
            // Null strings print as empty. The times print in their own kind without UTC
            // conversion, unlike the wire form.
            return string.Format("Ticket: id={0}, ProdactKey={1}, CA='{2}', CU='{3}'" +
                ", StartTime='{4}', EndTime={5}",
                Id ?? string.Empty, ProductKey ?? string.Empty, 
                CASubject ?? string.Empty, CUSubject ?? string.Empty,
                StartTime.ToString("dd.MM.yyyy HH:mm:ss"), EndTime.ToString("dd.MM.yyyy HH:mm:ss"));
        }
    }
}
