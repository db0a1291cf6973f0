// Replaces the ticket server (the server program behind LordaLia.TicketServer.ITicketServer, not in this code):
// a WCF service on this machine that answers CheckConnection and grants a ticket made from the request.
using System;
using System.ServiceModel;
using LordaLia.TicketServer;

namespace LordaLia.Stubs
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class TicketServerStandIn : ITicketServer
    {
        public TicketServerStandIn()
        {
            TicketLifetime = TimeSpan.FromMinutes(40);
        }

        /// <summary>How long a granted ticket lasts (EndTime - StartTime).</summary>
        public TimeSpan TicketLifetime { get; set; }

        /// <summary>Opens the stand-in on the address (the client's TicketServerUri) with the client's binding.</summary>
        public ServiceHost Start(string address)
        {
            var binding = new WSHttpBinding(SecurityMode.Transport)
            {
                MaxReceivedMessageSize = 524288
            };
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Certificate;
            return StandInHost.Open(this, typeof(ITicketServer), binding, address);
        }

        public string CheckConnection(string msg)
        {
            return "TicketServer.CheckConnection: " + msg;
        }

        public TicketResponse GetTicket(TicketRequest data)
        {
            if (data == null || string.IsNullOrEmpty(data.CUSubject) || string.IsNullOrEmpty(data.ClientId))
            {
                return new TicketResponse()
                {
                    Message = string.Format("{0}: the request names no {1}", TicketErrorCodeList.OtherError,
                        data == null ? "data" : string.IsNullOrEmpty(data.CUSubject) ? "CUSubject" : "ClientId")
                };
            }
            DateTime start = DateTime.Now;
            var content = new TicketData.TicketContent()
            {
                Id = Guid.NewGuid().ToString(),
                StartTime = start,
                EndTime = start + TicketLifetime,
                CUSubject = data.CUSubject,
                ClientId = data.ClientId,
                UserHostKey = data.UserHostKey
            };
            return new TicketResponse()
            {
                Id = content.Id,
                StartTime = content.StartTime,
                EndTime = content.EndTime,
                Message = content.ToString(),
                Data = TicketData.XmlSerialize(new TicketData() { Content = content })
            };
        }

        public TicketExtResponse GetTicketExt(TicketRequest data)
        {
            throw new NotSupportedException("GetTicketExt is not called by the clients");
        }
    }
}
