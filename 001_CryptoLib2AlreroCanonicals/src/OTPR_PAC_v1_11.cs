/*
 * Holds the packing attributes of a PAC element. IsEmpty reports whether none of the three
 * attributes was set.
 */
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>Информация об упаковке</summary>
    [XmlRoot("PAC")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PAC_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Количество пакетов</summary>
        [XmlAttribute] public string kol_pac;
        /// <summary>Вес места брутто</summary>
        [XmlAttribute] public string weight_place_br;
        /// <summary>Вес места нетто</summary>
        [XmlAttribute] public string weight_place_net;

        /// <summary>Проверка пустых атрибутов</summary>
        public bool IsEmpty()
        {
            // Only null counts as unset. An attribute holding "" makes the object non-empty.
            return kol_pac == null && weight_place_br == null && weight_place_net == null;
        }
    }
}
