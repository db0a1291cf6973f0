using System;
using System.Runtime.Serialization;
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice.Dom.Nsi
{
    /// <summary>
    /// Container for outside payer information
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class OutsidePayerInfo
    {
        /// <summary>
        /// Outside payer code (MPOT)
        /// </summary>
        [DataMember]
        [PrimaryKey]
        public string Code { get; set; }

        /// <summary>
        /// Outside payer full name
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Outside payer short name
        /// </summary>
        [DataMember]
        public string ShortName { get; set; }
    }
}
