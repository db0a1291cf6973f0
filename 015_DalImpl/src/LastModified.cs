/*
 * Data contract carrying the latest notifications and user-readable error text as strings, plus an
 * IdentityHash that pairs a change timestamp string with a hash string. Only IdentityHash is
 * marked Serializable.
 */
using System;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom
{
    [DataContract]
    public class LastModified 
    {
        [DataMember]
        public string Notifications { get; set; }

        [DataMember]
        public string UserReadableErrors { get; set; }

        [DataMember]
        public IdentityHash IdentityHash { get; set; }
    }

    [Serializable]
    [DataContract]
    public class IdentityHash 
    {
        [DataMember]
        public string ChangeDT { get; set; }

        [DataMember]
        public string Hash { get; set; }
    }
}
