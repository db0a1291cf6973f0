using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// Several TAKS elements may appear under OTPR, since OTPR_v1_9 holds them in a list.
    /// </summary>
    [XmlRoot("TAKS")]
    public class OTPR_TAKS_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute]
        public string coeff_mode;  // режим расчета коэффициента (MANUAL / AUTOMATIC);

        [XmlAttribute]
        public string coeff_type;  // тип коэфф. (COEFF_TYPE1_DISCOUNT_BY_OPERATOR / COEFF_TYPE2_BY_CARGO / COEFF_TYPE3_UP_DOWN) 

        [XmlAttribute]
        public string coeff_value; // коэффицент

        [XmlAttribute]
        public string iskl_mode;  // режим исклю. (MANUAL / AUTOMATIC);

        [XmlAttribute]
        public string iskl_tar; // исключительный ставки

        /// <summary>
        /// The serializer does not bind these enums to the string attributes above. No member
        /// equals 0, so the default value of each enum matches no named member.
        /// </summary>
        public enum COEFF_MODE : int
        {
            MANUAL = 1,    // вручную
            AUTOMATIC = 2,  // автоматический
        }

        public enum COEFF_TYPE : int
        {
            COEFF_TYPE1_DISCOUNT_BY_OPERATOR = 1,    // скидка по операторам
            COEFF_TYPE2_BY_CARGO = 2,           // по виду груза
            COEFF_TYPE3_UP_DOWN = 3,            // вверх-вниз
        }

        public enum ISKL_MODE : int
        {
            MANUAL=1,    // вручную
            AUTOMATIC=2,  // автоматический
        }
    }
}
