/*
 * Records a readdressation: the document series and number, when it happened, the new Route and
 * the Joints along it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using LordaLia.Validation;

namespace LordaLia.WebOffice.Dom
{
    [Serializable]
    [DataContract]
    public class ReaddressationInfo
    {
        [DataMember]
        [MaxLenValidator(10)]
        public string DocumentNumber { get; set; }

        [DataMember]
        [MaxLenValidator(2)]
        public string DocumentSeries { get; set; }
        
        /// <summary>
        /// This is held as a string, so no date format is parsed or checked in this class.
        /// </summary>
        [DataMember]
        public string ReaddressationDateTime { get; set; }

        [DataMember]
        public Route Route { get; set; }

        [DataMember]
        public List<Joint> Joints { get; set; }
    }
}
