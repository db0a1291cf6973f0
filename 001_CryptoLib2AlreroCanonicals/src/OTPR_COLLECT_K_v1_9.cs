/*
 * Gives the shared cargo attribute set the COLLECT_K element name used inside containers.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("COLLECT_K")]
    public class OTPR_COLLECT_K_v1_9 : OTPR_COLLECT_v1_9
    {
    }
}
