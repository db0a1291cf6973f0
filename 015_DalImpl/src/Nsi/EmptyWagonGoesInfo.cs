/*
 * Serializable record of a code, a name and an integer field type, with no key or validation
 * attributes.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.Validation;

namespace LordaLia.WebOffice.Dom.Nsi
{
    [Serializable]
    [DataContract]
    public class EmptyWagonGoesInfo
    {
        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int FieldType { get; set; }
    }
}
