using System;
using System.Runtime.Serialization;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.Validation;

namespace LordaLia.WebOffice.Dom.Nsi
{
    /// <summary>
    /// Container for outside route information
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class RouteInfo
    {
        /// <summary>
        /// Route code
        /// </summary>
        [PrimaryKey]
        [DataMember]
        [UIntValidator(4)]
        public string Code { get; set; }

        /// <summary>
        /// Route name
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Need to be checked when this route in document
        /// </summary>
        [DataMember]
        public int RouteNedded { get; set; }

        /// <summary>
        /// Need to be checked when this route in document
        /// </summary>
        [DataMember]
        public bool ESRNedded { get; set; }
    }
}
