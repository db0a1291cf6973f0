/*
 * Lists the document states. OTPR_v1_2 reports None, its subclasses report Project, Accept,
 * Resend, Review, Arrive or Uncredit, and the explicit numbers fix each value.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// Состояние документа УЗ-РЖД
    /// </summary>
    public enum QualeNixDocChangeKind
    {
        None = 0,
        Project = 1,
        Accept = 2,
        Resend = 3,
        Arrive = 4,
        Review = 5,
        Uncredit = 6,
        Foreign = 7,
        Entered = 8,
        Exited = 9,
        BILL_EDITED = 10,
        BILL_NO_EDITED = 11,
        CANCEL = 12,
        STAMPS = 13,
        Reconstructed = 14,
        Rupture = 15,
        ConfirmArrival = 16,
        ConfirmArrivalWithAssyChange = 17,
        ConfirmRefused = 18
    }
}
