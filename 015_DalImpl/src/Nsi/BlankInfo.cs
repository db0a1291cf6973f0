/*
 * Maps a blank's string Code to a fixed projection identifier and carries the code, name and sign
 * as serializable members marked MayBeAmplified. Identifier is computed only from Code; it has no
 * storage of its own.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice.Dom.Nsi
{
    /// <summary>
    /// Table contains information about blanks
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class BlankInfo
    {
        /// <summary>
        /// Identifier text to be used in projection
        /// </summary>
        [DataMember]
        public string Identifier
        {
            get
            {
                // The match is exact and case-sensitive on the whole string, so "095" or " 95"
                // falls to "Unknown", as does a null Code. Several codes share one result: for
                // example, "1", "76", "90" and "92" all yield "Gu".
                switch (Code)
                {
                    case "95":
                        return "Cim";
                    case "96":
                        return "CimSmgs";
                    case "97":
                        return "CimSmgs2019";
                    case "1":
                    case "2":
                    case "70":
                    case "71":
                    case "72":
                    case "73":
                    case "74":
                    case "75":
                    case "76":
                        return "Gu";
                    case "79":
                    case "80":
                        return "Smgs";
                    case "81":
                        return "Gu27Dt";
                    case "82":
                        return "Gu27Ds";
                    case "83":
                        return "Gu27Sp";
                    case "86":
                        return "MZHBC";
                    case "88":
                        return "MSGKS";
                    case "89":
                        return "Lu12P";
                    case "90":
                        return "Gu";
                    case "91":
                        return "Lu12B";
                    case "92":
                        return "Gu";
                    case "94":
                        return "Smgs2015";
                    default:
                        return "Unknown";
                }
            }
            // The setter discards any value, so a deserialized or assigned Identifier never
            // overrides the one derived from Code.
            set { }
        }

        /// <summary>
        /// Code is the key, and changing it also changes what Identifier returns.
        /// </summary>
        [PrimaryKey]
        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Sign { get; set; }

    }
}
