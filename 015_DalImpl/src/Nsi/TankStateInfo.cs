/*
 * Serializable record marked MayBeAmplified, keyed by Code, pairing a name with an integer
 * BlankType, without validators.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.Validation;

namespace LordaLia.WebOffice.Dom.Nsi
{
    /// <summary>
    /// Table contains information about technical condition of tank
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class TankStateInfo
    {
        [PrimaryKey]
        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Being a plain int, BlankType reads as zero whenever it was never set.
        /// </summary>
        [DataMember]
        public int BlankType { get; set; }
    }
}
