/*
 * Application-side ticket content: the header passed to the base plus an array of named module
 * settings.
 */
using System;
using System.Runtime.Serialization;

namespace LordaLia.TicketServer
{

    [DataContract]
    public class TicketMapAppContent : TicketExtContent
    {
        protected TicketMapAppContent() { }

        public TicketMapAppContent(TicketHeader header)
            : base(header) { }

        [DataMember]
        public UserSetting[] Modules
        {
            get;
            set;
        }

        public UserSetting FindModule(string modulKey)
        {
            // Returns the first module whose Name equals the key exactly (case-sensitive), or null
            // when none matches or Modules is null.
            return (Modules == null) ? null :
                Array.Find(Modules, p => p.Name == modulKey);
        }

        public override string ToString()
        {
            string mod_str;
            // The text tells null and empty arrays apart, as "- null" and "- 0".
            if (Modules == null)
                mod_str = "\t- null";
            else if (Modules.Length == 0)
                mod_str = "\t- 0";
            else
            {
                mod_str = "\r\n";
                foreach (var s in Modules)
                {
                    mod_str += s.ToString();
                }
            }

            return string.Format("{0}\r\nModules{1}", base.ToString(), mod_str);
        }
    }
}
