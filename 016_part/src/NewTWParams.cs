/*
 * Data contract for the arguments that CreateTW takes in both service contracts.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using LordaLia.WebOffice.Dom.Nsi;

namespace LordaLia.TransitWaybills
{
    [DataContract]
    public class NewTWParams
    {
        /// <summary>
        /// Type is not nullable, so an omitted value deserializes to the enum default, Ds.
        /// </summary>
        [DataMember] public TWType Type { get; set; }
        [DataMember] public Station StartStation { get; set; }
        [DataMember] public Station EndStation { get; set; }
        [DataMember] public SenderInfo SenderInfo { get; set; }
    }
}
