/*
 * A named setting with key/value pairs, used for modules and services. ToString gives a Name line,
 * then one tab-separated line per pair, printing null keys or values as "null".
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LordaLia.TicketServer
{
    [DataContract]
    public class UserSetting
    {
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public KeyValuePair<string, string>[] Properties
        {
            get;
            set;
        }

        public override string ToString()
        {
            string prop_str = string.Format("Name\t- {0}\r\n", Name ?? "null");
            // A null pair array leaves only the Name line.
            if (Properties != null)
            {
                foreach (var service in Properties)
                {
                    prop_str = prop_str += string.Format("{0}\t- {1}\r\n",
                        service.Key ?? "null", service.Value ?? "null");
                }
            }
            return prop_str;
        }
    }
}
