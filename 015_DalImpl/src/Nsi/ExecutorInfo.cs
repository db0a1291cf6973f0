using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.Validation;

namespace LordaLia.WebOffice.Dom.Nsi
{
    /// <summary>
    /// Contains executor phone and fullname
    /// </summary>
    [Serializable]
    [DataContract]
    public class ExecutorInfo
    {
        /// <summary>
        /// Phone of signer which is going to sign group of documents
        /// </summary>
        [DataMember]
        [XmlAttribute("phone")]
        public string Phone { get; set; }
        
        /// <summary>
        /// Fullname of signer which is going to sign group of documents
        /// </summary>
        [DataMember]
        [XmlAttribute("name")]
        public string Name { get; set; }
    }
}
