/*
 * Numeric ticket error codes, numbered from 100 through 106.
 */
namespace LordaLia.TicketServer
{
    public enum TicketErrorCodeList
    {
        OtherError = 100,

        NotFoundTicket = 101,

        WrongTicketSignature = 102,

        TwoClientsNotAllowed = 103,

        TicketTermExpired = 104,

        CompanyCodeNotAllowed = 105,

        TicketServiceInspector = 106
    }
}
