/*
 * Declares an empty serializable data contract class, so its instances carry no data members.
 */
namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    [Serializable]
    public class Address
    {
    }
}
