/*
 * Result of the plain ticket call: id, optional validity times, message, opaque data bytes and the
 * permitted document kinds, given both as flags and as a string list. It serves as a data contract
 * for the service and also round-trips through XmlSerializer via the two static helpers.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization;

namespace LordaLia.TicketServer
{
    [DataContract]
    [Serializable]
    public class TicketResponse
    {
        [DataMember]
        public String Id
        {
            get; set;
        }

        [DataMember]
        public DateTime? StartTime
        {
            get; set;
        }

        [DataMember]
        public DateTime? EndTime
        {
            get; set;
        }

        [DataMember]
        public String Message
        {
            get; set;
        }

        [DataMember]
        public byte[] Data
        {
            get; set;
        }

        /// <summary>
        /// XmlSerializer writes this flags value as space-separated names, so 5 becomes
        /// "Consignment Gu45".
        /// </summary>
        [DataMember]
        public AllowedDocumentTypes AllowedDocumentTypes
        {
            get; set;
        }

        [DataMember]
        public System.Collections.Generic.List<string> AllowedDocumentTypesList
        {
            get; set;
        }

        static public byte[] XmlSerialize(TicketResponse ticket)
        {
            byte[] res;
            using (MemoryStream ms = new MemoryStream())
            {
                System.Xml.Serialization.XmlSerializer ser = new XmlSerializer(typeof(TicketResponse));
                ser.Serialize(ms, ticket);
                res = ms.ToArray();
            }
            return res;
        }

        static public TicketResponse XmlDeserialize(byte[] data)
        {
            TicketResponse res;
            // A null array throws from the MemoryStream constructor, and bad XML surfaces as
            // InvalidOperationException.
            using (MemoryStream ms = new MemoryStream(data))
            {
                System.Xml.Serialization.XmlSerializer ser = new XmlSerializer(typeof(TicketResponse));
                res = (TicketResponse)ser.Deserialize(ms);
            }
            return res;
        }
    }
}
