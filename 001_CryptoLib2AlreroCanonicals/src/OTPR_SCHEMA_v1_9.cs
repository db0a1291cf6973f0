/*
 * Maps a SCHEMA element of two string attributes and declares an enum beside them.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("SCHEMA")]
    public class OTPR_SCHEMA_v1_9 : BaseOTPRTag_v1_9
    {
        #region Inner Classes
        #region Enums
        /// <summary>
        /// The explicit values make MANUAL cast to 1 and AUMOMATIC to 2, while pr_sch stays a
        /// string the serializer never converts.
        /// </summary>
        public enum KIND_PR_SHC
        {
            MANUAL = 1,
            AUMOMATIC = 2
        }
        #endregion
        #endregion

        #region Fields
        [XmlAttribute] public string carry_sch;
        [XmlAttribute] public string pr_sch;
        #endregion
    }
}
