/*
 * Abstract data-contract base for ticket content that carries a TicketHeader. The KnownType
 * attributes let DataContractSerializer handle TicketMapAppContent and TicketMapServiceContent
 * wherever a TicketExtContent is expected, and ToString falls back to the header's text.
 */
using System.Runtime.Serialization;

namespace LordaLia.TicketServer
{
    [DataContract]
    [KnownType(typeof(TicketMapAppContent))]
    [KnownType(typeof(TicketMapServiceContent))]
    public abstract class TicketExtContent
    {
        protected TicketExtContent() { }

        protected TicketExtContent(TicketHeader header)
        {
            Header = header;
        }

        [DataMember]
        public TicketHeader Header
        {
            get;
            set;
        }

        public override string ToString()
        {
            return (Header == null) ? "Ticket: null" : Header.ToString();
        }
    }
}
