/*
 * Holds one CLIENT_LOC element's three attributes and compares two such records by exact,
 * case-sensitive string equality of all three.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("CLIENT_LOC")]
    public class OTPR_CLIENT_LOC_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string adress;
        [XmlAttribute] public string lang;
        [XmlAttribute] public string name;

        /// <summary>
        /// A null argument yields false, and two nulls in the same field count as equal.
        /// </summary>
        public bool Compare(OTPR_CLIENT_LOC_v1_9 client_loc)
        {
            if (client_loc == null)
            {
                return false;
            }

            return this.adress == client_loc.adress
                   && this.lang == client_loc.lang
                   && this.name == client_loc.name;
        }
    }
}
