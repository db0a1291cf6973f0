/*
 * An instance serializes as an element with no attributes or children.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class CONS_SIGNATURE
    {
    }
}
