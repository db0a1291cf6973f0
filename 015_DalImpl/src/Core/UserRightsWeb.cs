/*
 * Carries a user's rights and modes as string arrays, together with a hash, as a data contract.
 */
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom.Core
{
    /// <summary>
    ///    Права пользователя
    /// </summary>
    [DataContract]
    public class UserRightsWeb
    {
        [DataMember]
        public string[] Rights { get; set; }

        [DataMember]
        public string[] Modes { get; set; }

        [DataMember]
        public string Hash { get; set; }
    }
}
