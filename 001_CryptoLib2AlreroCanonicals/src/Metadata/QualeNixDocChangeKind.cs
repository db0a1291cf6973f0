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
        Exited = 9
    }
}
