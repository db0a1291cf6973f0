/*
 * Serializable record marked MayBeAmplified that holds two string codes, Code4 and Code7, with no
 * key or validator on either.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice.Dom.Nsi
{
    /// <summary>
    /// Contains payer and sender codes matching.
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class ClientContractInfo
    {
        [DataMember]
        public string Code4 { get; set; }

        [DataMember]
        public string Code7 { get; set; }
    }
}
