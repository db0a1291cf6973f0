/*
 * Maps a PAY element of fifteen string attributes and declares enums whose names match the pr_avt
 * and type fields. The kod and podkod pair can be given to the constructor or set later through
 * init, and both routes write the same two fields.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("PAY")]
    public class OTPR_PAY_v1_9 : BaseOTPRTag_v1_9, ITagPayInitializer
    {
        #region Inner Classes
        #region Enums
        /// <summary>
        /// These enums sit beside string fields with matching names, but the serializer writes
        /// those strings exactly as stored and never maps them to these members.
        /// </summary>
        public enum PR_AVT
        {
            MANUAL,
            AUTOMATIC
        }

        public enum TYPE
        {
            WITHOUT_NDS,
            WITH_NDS,
            NDS_FOR_PAYMENT,
            TOTAL_NDS
        }
        #endregion
        #endregion

        #region Fields
        [XmlAttribute] public string currency;
        [XmlAttribute] public string date;
        [XmlAttribute] public string kod;
        [XmlAttribute] public string nds;
        [XmlAttribute] public string nom_doc;
        [XmlAttribute] public string podkod;
        [XmlAttribute] public string pr_avt;
        [XmlAttribute] public string r_uah_usd;
        [XmlAttribute] public string ser_doc;
        [XmlAttribute] public string stn;
        [XmlAttribute] public string sum_pay;
        [XmlAttribute] public string sum_usd;
        [XmlAttribute] public string summa;
        [XmlAttribute] public string tarif_pos_num;
        [XmlAttribute] public string type;
        #endregion

        #region Constructors
        public OTPR_PAY_v1_9()
        {
        }

        /// <summary>
        /// Sets only kod and podkod, so every other attribute stays null and is left out when
        /// serialized.
        /// </summary>
        public OTPR_PAY_v1_9(string _kod, string _podkod)
        {
            this.kod = _kod;
            this.podkod = _podkod;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Overwrites kod and podkod on an existing instance, with the same effect as the
        /// two-argument constructor, and leaves every other field untouched.
        /// </summary>
        public void init(string _code, string _subcode)
        {
            this.kod = _code;
            this.podkod = _subcode;
        }
        #endregion
    }
}
