/*
 * Response of the extended ticket call: an id, a message and two separately signed payloads, one
 * for the service and one for the application. IsOk treats any non-null Id as success, even an
 * empty string, and does not consult Message.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace LordaLia.TicketServer
{
    [DataContract]
    public class TicketExtResponse
    {
        [DataMember]
        public String Id
        {
            get; set;
        }

        [DataMember]
        public String Message
        {
            get; set;
        }

        [DataMember]
        public TicketExtData ServiceData
        {
            get; set;
        }

        [DataMember]
        public TicketExtData AppData
        {
            get; set;
        }

        public bool IsOk()
        {
            return Id != null;
        }
    }
}
