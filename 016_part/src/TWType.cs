/*
 * Enumeration of three TWType values, each serialized by its EnumMember name.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace LordaLia.TransitWaybills
{
    [DataContract]
    public enum TWType
    {
        [EnumMember] Ds,
        [EnumMember] Dt,
        [EnumMember] Sp,
    }
}
