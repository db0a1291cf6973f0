/*
 * Defines an enum with explicit values 0 through 5, plus -1.
 */
using System.Security;
using LordaLia.CryptoLib2.Alrero.Canonicals;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    #region SIGNATURE_KIND
    public enum SIGNATURE_KIND
    {
        /// <summary>
        /// default(SIGNATURE_KIND) is Project (0), not this -1 member.
        /// </summary>
        UnknownChange = -1,
        Project = 0,
        Accept = 1,
        Resend = 2,
        Arrive = 3,
        Review = 4,
        Uncredit = 5,
    }
    #endregion
}
