/*
 * WCF contract with three operations: a plain ticket, an extended signed ticket, and a string-in,
 * string-out connection check.
 */
using System.ServiceModel;
namespace LordaLia.TicketServer
{
    [ServiceContract]
    public interface ITicketServer
    {
        [OperationContract]
        TicketResponse GetTicket(TicketRequest data);

        [OperationContract]
        TicketExtResponse GetTicketExt(TicketRequest data);

        [OperationContract]
        string CheckConnection(string msg);
    }
}
