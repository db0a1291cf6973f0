/*
 * Gives the shared ZPU attribute set the ZPU_K element name used inside containers.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("ZPU_K")] public class OTPR_ZPU_K_v1_9 : OTPR_ZPU_v1_9
    {
    }
}
