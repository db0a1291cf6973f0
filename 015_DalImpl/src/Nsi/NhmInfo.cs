/*
 * Serializable record marked MayBeAmplified, keyed by Code, holding one name in each of four
 * languages.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice.Dom.Nsi
{
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class NhmInfo
    {
        /// <summary>
        /// Only Code is marked as key; none of the name fields is validated.
        /// </summary>
        [DataMember]
        [PrimaryKey]
        public string Code { get; set; }

        [DataMember]
        public string UkrainianName { get; set; }

        [DataMember]
        public string GermanName { get; set; }

        [DataMember]
        public string EnglishName { get; set; }

        [DataMember]
        public string RussianName { get; set; }        
    }
}
