/*
 * Gives the shared ZPU attribute set the ZPU_V element name used inside wagons.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("ZPU_V")]
    public class OTPR_ZPU_V_v1_9 : OTPR_ZPU_v1_9
    {
    }
}
