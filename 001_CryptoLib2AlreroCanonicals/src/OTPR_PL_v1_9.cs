/*
 * Maps a PL element and its PL_LOC localizations, and each of the two can carry nested PAY
 * elements. PL holds nineteen string attributes plus lists of PL_LOC and PAY children. AddPay
 * appends payments and creates the list on first use, so callers need not set it up.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlRoot("PL")]
    public class OTPR_PL_v1_9 : BaseOTPRTag_v1_9
    {
        /// <summary>
        /// The type field is a string, so the serializer does not tie these members to it.
        /// </summary>
        public enum TYPE
        {
            DEPARTURE_PAYER,
            ARRIVAL_PAYER,
            TRANSIT_PAYER,
            ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ
        }

        [XmlAttribute] public string account;
        [XmlAttribute] public string adress;
        [XmlAttribute] public string bank;
        [XmlAttribute] public string carrier_kod;
        [XmlAttribute] public string carrier_name;
        [XmlAttribute] public string city;
        [XmlAttribute] public string currency;
        [XmlAttribute] public string date_carrier_dog;
        [XmlAttribute] public string email;
        [XmlAttribute] public string fax;
        [XmlAttribute] public string kod_adm;
        [XmlAttribute] public string kod_plat;
        [XmlAttribute] public string mfo;
        [XmlAttribute] public string name_plat;
        [XmlAttribute] public string num_carrier_dog;
        [XmlAttribute] public string okpo;
        [XmlAttribute] public string podkod_exp;
        [XmlAttribute] public string sector_num;
        [XmlAttribute] public string type;
        
        /// <summary>
        /// Both lists serialize as repeated children directly under PL, with no wrapper element.
        /// </summary>
        [XmlElement("PL_LOC")] public List<OTPR_PL_LOC_v1_9> LOCALIZATION;
        [XmlElement("PAY")] public List<OTPR_PAY_v1_9> PAYS;

        /// <summary>
        /// Drops a null pay instead of storing it. Duplicates are not checked, so adding the same
        /// object twice writes two PAY elements.
        /// </summary>
        public void AddPay(OTPR_PAY_v1_9 pay)
        {
            if (pay == null)
            {
                return;
            }

            // Creating the list lazily keeps PAYS null, and PAY elements absent from the output,
            // until the first payment arrives.
            if (this.PAYS == null)
            {
                this.PAYS = new List<OTPR_PAY_v1_9>();
            }
            
            this.PAYS.Add(pay);
        }
    }

    /// <summary>
    /// Holds a payer's address and name for one lang, with its own PAY list kept apart from
    /// PL.PAYS, which AddPay never fills.
    /// </summary>
    [XmlRoot("PL_LOC")]
    public class OTPR_PL_LOC_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string adress;
        [XmlAttribute] public string lang;
        [XmlAttribute] public string name;
        [XmlElement("PAY")]
        public List<OTPR_PAY_v1_9> PAYS;
    }
}
