/*
 * Holds a ticket's fields alongside a signature byte array, and converts both to and from XML
 * bytes with XmlSerializer. The inner content type has its own pair of XML helpers, so the content
 * can be serialized alone or nested inside the outer object. The serializer skips the DateTime
 * properties. String twin properties carry those times in the XML as UTC text in the universal
 * sortable "u" form and parse them back on read. Each helper builds a fresh serializer and memory
 * stream per call, so calls share no state.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.IO;

namespace LordaLia.TicketServer
{
    [Serializable]
    public class TicketData
    {
        [Serializable]
        public class TicketContent
        {
            /// <summary>
            /// Writes the whole content object into a memory stream and returns a copy of its
            /// bytes, which stays valid after the stream is disposed.
            /// </summary>
            static public byte[] XmlSerialize(TicketContent ticket)
            {
                byte[] res;
                using (MemoryStream ms = new MemoryStream())
                {
                    XmlSerializer ser = new XmlSerializer(typeof(TicketContent));
                    ser.Serialize(ms, ticket);
                    res = ms.ToArray();
                }
                return res;
            }

            static public TicketContent XmlDeserialize(byte[] data)
            {
                TicketContent res;
                // A MemoryStream over a null array throws ArgumentNullException, so callers must
                // pass real bytes. Malformed XML surfaces as an InvalidOperationException from
                // Deserialize.
                using (MemoryStream ms = new MemoryStream(data))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(TicketContent));
                    res = (TicketContent)ser.Deserialize(ms);
                }
                return res;
            }

            public string Id
            {
                get;
                set;
            }

            /// <summary>
            /// The serializer skips this property; its value travels through StartTimeX instead.
            /// </summary>
            [XmlIgnore]
            public DateTime StartTime
            {
                get;
                set;
            }

            [XmlIgnore]
            public DateTime EndTime
            {
                get;
                set;
            }

            [XmlElement]
            public String StartTimeX
            {
                // A time of kind Unspecified or Local is treated as local and converted to UTC
                // before it is formatted as yyyy-MM-dd HH:mm:ssZ.
                get { return StartTime.ToUniversalTime().ToString("u"); }
                // DateTime.Parse reads the trailing Z and converts the time to local, so a round
                // trip hands back local time rather than the UTC text.
                set { StartTime = DateTime.Parse(value); }
            }

            [XmlElement]
            public String EndTimeX
            {
                get { return EndTime.ToUniversalTime().ToString("u"); }
                set { EndTime = DateTime.Parse(value); }
            }

            public string CASubject
            {
                get;
                set;
            }

            public string CUSubject
            {
                get;
                set;
            }
            
            public string ClientId
            {
                get;
                set;
            }

            public string[] AllowedCompanyCodes
            {
                get;
                set;
            }

            public string ProductKey
            {
                get;
                set;
            }

            public string UserHostKey
            {
                get;
                set;
            }

            public string Modules
            {
                get;
                set;
            }

            public string Services
            {
                get;
                set;
            }

            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                // A null code list prints as an empty Companies field instead of throwing. A space
                // follows each code, so two codes leave a trailing space.
                if (AllowedCompanyCodes != null)
                {
                    foreach (string s in AllowedCompanyCodes)
                    {
                        sb.Append(s).Append(" ");
                    }
                }
                return string.Format("Ticket: id={0}, CA='{1}', Companies='{2}'" +
                    ", StartTime='{3}', EndTime={4}", 
                    Id, CASubject, sb.ToString(),
                    StartTime.ToString("dd.MM.yyyy HH:mm:ss"), EndTime.ToString("dd.MM.yyyy HH:mm:ss"));
            }
        }

        public TicketContent Content
        {
            get;
            set;
        }

        public byte[] Signature
        {
            get;
            set;
        }

        static public byte[] XmlSerialize(TicketData ticket)
        {
            byte[] res;
            using (MemoryStream ms = new MemoryStream())
            {
                XmlSerializer ser = new XmlSerializer(typeof(TicketData));
                ser.Serialize(ms, ticket);
                res = ms.ToArray();
            }
            return res;
        }

        static public TicketData XmlDeserialize(byte[] data)
        {
            TicketData res;
            using (MemoryStream ms = new MemoryStream(data))
            {
                XmlSerializer ser = new XmlSerializer(typeof(TicketData));
                res = (TicketData)ser.Deserialize(ms);
            }
            return res;
        }
    }
}
