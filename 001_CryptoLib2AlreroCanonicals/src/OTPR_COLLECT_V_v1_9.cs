/*
 * Gives the shared cargo attribute set the COLLECT_V element name used in wagon cargo lists.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("COLLECT_V")] public class OTPR_COLLECT_V_v1_9 : OTPR_COLLECT_v1_9
    {
    }
}
