/*
 * Service-side ticket content: the header passed to the base, a user host key and an array of
 * named service settings.
 */
using System.Linq;
using System.Runtime.Serialization;

namespace LordaLia.TicketServer
{
    [DataContract]
    public class TicketMapServiceContent : TicketExtContent
    {
        protected TicketMapServiceContent() { }
            
        public TicketMapServiceContent(TicketHeader header)
            : base(header) { }

        [DataMember]
        public string UserHostKey
        {
            get;
            set;
        }

        [DataMember]
        public UserSetting[] Services
        {
            get;
            set;
        }

        public UserSetting FindService(string serviceKey)
        {
            // Same lookup rule as for modules: the first exact, case-sensitive Name match, or null
            // when there is none or Services is null.
            return (Services == null) ? null :
                Services.FirstOrDefault<UserSetting>(p => p.Name == serviceKey);
        }

        public override string ToString()
        {
            string serv_str = string.Empty;
            if (Services == null)
                serv_str = "\t- null";
            else if (Services.Length == 0)
                serv_str = "\t- 0";
            else
            {
                serv_str += "\r\n";
                foreach (var s in Services)
                {
                    // Null entries print a placeholder instead of throwing. Each setting's text
                    // already ends in a line break, so entries stack one per line.
                    serv_str += s == null ? "service is null" : s.ToString();
                }
            }

            return string.Format("{0}\r\nHost\t- {1}\r\nServices{2}",
                base.ToString(),
                UserHostKey ?? "null",
                serv_str);
        }
    }
}
