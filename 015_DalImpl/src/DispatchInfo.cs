/*
 * Data contract published under the name "DispatchInformation" rather than the class name. It
 * holds raw Number, Date and code strings and adds read-only text properties that turn each code
 * into a Ukrainian label. Description joins those pieces into one line. Every derived property has
 * an empty setter, so it is emitted on serialization while any value sent in is discarded.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.Validation;

namespace LordaLia.WebOffice.Dom
{
    [DataContract(Name = "DispatchInformation")]
    public class DispatchInfo
    {
        [DataMember]
        public string Number { get; set; }
        [DataMember]
        public string Date { get; set; }
        [DataMember]
        public string Type { get; set; }

        /// <summary>
        /// Maps Type "0", "1" and "2" to route-type labels. Any other value, including null,
        /// matches no case and yields an empty string.
        /// </summary>
        [DataMember]
        public string TypeText
        {
            get
            {
                var result = "";
                switch (Type)
                {
                    case "0":
                        result = "РРМП";
                        break;
                    case "1":
                        result = "Маршрут";
                        break;
                    case "2":
                        result = "Повагонна";
                        break;
                }

                return result;
            }
            // Ignoring assignment keeps the label derived from Type even after deserialization.
            set { }
        }

        [DataMember]
        public string WagOwner { get; set; }

        [DataMember]
        public string WagOwnerText
        {
            get
            {
                var result = "";
                switch (WagOwner)
                {
                    case "0":
                        result = "УЗ";
                        break;
                    case "1":
                        result = "Власний";
                        break;
                }

                return result;
            }
            set { }
        }

        [DataMember]
        public string IsEmpty { get; set; }

        [DataMember]
        public string IsEmptyText
        {
            get
            {
                var result = "";
                switch (IsEmpty)
                {
                    case "0":
                        result = "Завантажений";
                        break;
                    case "1":
                        result = "Порожній";
                        break;
                }

                return result;
            }
            set { }
        }

        [DataMember]
        public string Description
        {
            get
            {
                // Null when Number is null or empty. Otherwise the five parts are joined with " -
                // ", so Number "15", Date "X", Type "1", WagOwner "0" and IsEmpty "1" give "15 - X
                // - Маршрут - УЗ - Порожній". Unknown codes leave blank slots between the dashes.
                return string.IsNullOrEmpty(Number)
                    ? null
                    : string.Format("{0} - {1} - {2} - {3} - {4}", Number, Date, TypeText, WagOwnerText, IsEmptyText);
            }
            set { }
        }
    }
}
