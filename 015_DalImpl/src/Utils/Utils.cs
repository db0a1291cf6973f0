namespace LordaLia.WebOffice.Dom.Utils
{
    /// <summary>
    /// Constants of the WebOffice data contracts
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Namespace of the WebOffice data contracts
        /// </summary>
        public const string NamespaceOffice = "lordalia:office";
    }
}
