/*
 * Bit flags; OR combines kinds, so Fdu92 | Gu46 gives 10.
 */
using System;
namespace LordaLia.TicketServer
{
    [Flags]
    public enum AllowedDocumentTypes
    {
        None = 0,
        Consignment = 1,
        Fdu92 = 2,
        Gu45 = 4,
        Gu46 = 8,
        InformServices = 16
    }
}
