/*
 * The client's request for a ticket, sent to both GetTicket and GetTicketExt. It carries strings
 * describing the client, its version and its host, plus a free-text message. Nothing here checks
 * them, so any of them may be null.
 */
using System;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Serialization;

namespace LordaLia.TicketServer
{
    [DataContract]
    public class TicketRequest
    {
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
        public String ClientName
        {
            get; set;
        }

        [DataMember]
        public String ClientVersion
        {
            get; set;
        }

        [DataMember]
        public String Message
        {
            get; set;
        }

        [DataMember]
        public String UserHostKey
        {
            get; set;
        }
    }
}
