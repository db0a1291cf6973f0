/*
 * Holds a cashier's first, middle and last names and a Sign string as serializable members, none
 * with validation attributes.
 */
namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    [Serializable]
    public class OldCashier
    {
        [DataMember]
        public string FirstName { get; set; }
        [DataMember]
        public string MiddleName { get; set; }
        [DataMember]
        public string LastName { get; set; }
        [DataMember]
        public string Sign { get; set; }
    }
}
