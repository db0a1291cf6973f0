/*
 * Wraps one root document of any listed version under a single QualeNixDoc field, so XmlSerializer
 * can read or write any of them through one type. It picks the concrete class from the namespace
 * of the "qualenix-doc" element.
 */
using System;
using System.Xml.Serialization;
using LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Canonicals.Net
{
    /// <summary>
    /// Обертка над корневым документом УЗ-РЖД любой поддерживаемой версии
    /// </summary>
    public class Canonical_EPD
    {
        /// <summary>
        /// Every version uses the same element name, so only the namespace tells the serializer
        /// which subclass to create on read. On write, the runtime type of the field selects the
        /// matching namespace. Supporting a new version means adding one more attribute line here,
        /// and that type must derive from QualeNixDoc.
        /// </summary>
        [XmlElement("qualenix-doc", Namespace = "uz:rwc:document:1.9", Type = typeof(QualeNixDoc_v1_9))]
        [XmlElement("qualenix-doc", Namespace = "uz:rwc:document:1.5", Type = typeof(QualeNixDoc_v1_5))]
        [XmlElement("qualenix-doc", Namespace = "uz:rwc:document:1.6", Type = typeof(QualeNixDoc_v1_6))]
        [XmlElement("qualenix-doc", Namespace = "uz:rwc:document:1.7", Type = typeof(QualeNixDoc_v1_7))]
        [XmlElement("qualenix-doc", Namespace = "uz:rwc:document:1.8", Type = typeof(QualeNixDoc_v1_8))]
        [XmlElement("qualenix-doc", Namespace = "uz:rwc:document:1.2", Type = typeof(QualeNixDoc_v1_2))]
        [XmlElement("qualenix-doc", Namespace = "uz:rwc:document:1.10", Type = typeof(QualeNixDoc_v1_10))]
        [XmlElement("qualenix-doc", Namespace = "uz:rwc:document:1.11", Type = typeof(QualeNixDoc_v1_11))]
        [XmlElement("qualenix-doc", Namespace = "uz:rwc:document:1.12", Type = typeof(QualeNixDoc_v1_12))]
        [XmlElement("qualenix-doc", Namespace = "uz:rwc:document:1.13", Type = typeof(QualeNixDoc_v1_13))]
        [XmlElement("qualenix-doc", Namespace = "uz:rwc:document:1.3", Type = typeof(QualeNixDoc_v1_3))]
        [XmlElement("qualenix-doc", Namespace = "uz:rwc:document:1.4", Type = typeof(QualeNixDoc_v1_4))]
        public QualeNixDoc qualeNixDoc;
    }
}
