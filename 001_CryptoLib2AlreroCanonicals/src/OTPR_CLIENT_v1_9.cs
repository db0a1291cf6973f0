/*
 * Maps a CLIENT element with seventeen string attributes and any number of nested CLIENT_LOC
 * children, and decides whether two clients match. Compare checks the child lists first and the
 * attributes second, returning false at the first difference it finds.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlRoot("CLIENT")]
    public class OTPR_CLIENT_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string account;
        [XmlAttribute] public string adress;
        [XmlAttribute] public string bank;
        [XmlAttribute] public string business_unit_num;
        [XmlAttribute] public string carrier_kod;
        [XmlAttribute] public string carrier_name;
        [XmlAttribute] public string city;
        [XmlAttribute] public string email;
        [XmlAttribute] public string fax;
        [XmlAttribute] public string kod;
        [XmlAttribute] public string mfo;
        [XmlAttribute] public string name;
        [XmlAttribute] public string nds_pay_code;
        [XmlAttribute] public string okpo;
        [XmlAttribute] public string phone;
        [XmlAttribute] public string representative_pib;
        [XmlAttribute] public string type;

        /// <summary>
        /// Serialized as repeated CLIENT_LOC elements directly under CLIENT, with no wrapper
        /// element.
        /// </summary>
        [XmlElement("CLIENT_LOC")]
        public List<OTPR_CLIENT_LOC_v1_9> CLIENT_LOC;

        /// <summary>
        /// Returns true only when both lists and all seventeen attributes match, and false for a
        /// null argument.
        /// </summary>
        public bool Compare(OTPR_CLIENT_v1_9 client)
        {
            if (client == null)
            {
                return false;
            }

            // A null list and an empty list are not treated as equal: null on one side and a list
            // with zero items on the other returns false.
            if ((this.CLIENT_LOC != null && client.CLIENT_LOC == null) || (this.CLIENT_LOC == null && client.CLIENT_LOC != null))
            {
                return false;
            }

            if (this.CLIENT_LOC != null && client.CLIENT_LOC != null)
            {
                // Items are matched by position after the lengths agree, so the same locales in
                // another order count as different. Example: [uk, en] against [en, uk] fails at
                // index 0.
                if (this.CLIENT_LOC.Count != client.CLIENT_LOC.Count)
                {
                    return false;
                }

                for (int i = 0; i < this.CLIENT_LOC.Count; i++)
                {
                    // Each pair goes through CLIENT_LOC's Compare, where a null entry on the other
                    // side gives false, while a null entry in this list throws when Compare is
                    // called on it.
                    if (!this.CLIENT_LOC[i].Compare(client.CLIENT_LOC[i]))
                    {
                        return false;
                    }
                }
            }

            // C# string equality is ordinal, so two nulls match but null and an empty string do
            // not.
            return this.account == client.account
                   && this.adress == client.adress
                   && this.bank == client.bank
                   && this.business_unit_num == client.business_unit_num
                   && this.carrier_kod == client.carrier_kod
                   && this.carrier_name == client.carrier_name
                   && this.city == client.city
                   && this.email == client.email
                   && this.fax == client.fax
                   && this.kod == client.kod
                   && this.mfo == client.mfo
                   && this.name == client.name
                   && this.nds_pay_code == client.nds_pay_code
                   && this.okpo == client.okpo
                   && this.phone == client.phone
                   && this.representative_pib == client.representative_pib
                   && this.type == client.type;
        }
    }
}
