using System;
using System.Runtime.Serialization;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.Validation;

namespace LordaLia.WebOffice.Dom.Nsi
{
    /// <summary>
    /// Contains information about stamp, that can be added to documents
    /// </summary>
    [Serializable]
    [DataContract]
    public class StampInfo
    {
        /// <summary>
        /// Stamp code
        /// </summary>
        [PrimaryKey]
        [DataMember]
        public string Code { get; set; }

        /// <summary>
        /// Stamp name
        /// </summary>
        [DataMember]
        [MaxLenValidator(200)]
        public string Name { get; set; }

        /// <summary>
        /// Stamp text
        /// </summary>
        [DataMember]
        [MaxLenValidator(200)]
        public string Text { get; set; }

        /// <summary>
        /// Type of bills that this stamp can be added to
        /// </summary>
        [DataMember]
        public int BlankType { get; set; }

        /// <summary>
        /// Can this stamp be added by LordaLia or
        /// is it required by client.
        /// </summary>
        [DataMember]
        public int IndicationType { get; set; }

        /// <summary>
        /// Stamp type
        /// </summary>
        [DataMember]
        public int Type { get; set; }

        /// <summary>
        /// Show stamp on other documents after filling 
        /// on cashier's pc
        /// </summary>
        [DataMember]
        public bool FilledByCashier { get; set; }

        /// <summary>
        /// Column where to put stamp
        /// </summary>
        [DataMember]
        public string ColumnNum { get; set; }
    }
}
