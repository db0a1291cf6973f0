/*
 * Represents one stamp entry: a code, text, column number and NumPP value, all strings, with only
 * Text carrying a length validator.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.Validation;

namespace LordaLia.WebOffice.Dom
{
    [Serializable]
    [DataContract]
    public class Stamp
    {
        [DataMember]
        public string Code { get; set; }

        [DataMember]
        [MaxLenValidator(400)]
        public string Text { get; set; }

        [DataMember]
        public string ColumnNum { get; set; }

        [DataMember]
        public string NumPP { get; set; }
    }
}
