/*
 * Describes a payer for transit carriage: its code and names in three forms, carrier and contract
 * details, currency, and the railway administration, all as serializable properties.
 */
using System;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Nsi;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom
{
    [Serializable]
    [DataContract]
    public class TransitPayer
    {
        [DataMember]
        [MaxLenValidator(20)]
        public string PayerCode { get; set; }

        [DataMember]
        [MaxLenValidator(70)]
        public string Name { get; set; }

        [DataMember]
        public string GermanName { get; set; }

        [DataMember]
        public string EnglishName { get; set; }

        [DataMember]
        public CarrierSmgsInfo Carrier { get; set; }

        [DataMember]
        [MaxLenValidator(50)]
        public string CarrierContractNumber { get; set; }
        
        /// <summary>
        /// The contract date is free text; only the contract number carries a length validator.
        /// </summary>
        [DataMember]
        public string CarrierContractDate { get; set; }

        [DataMember]
        public Currency Currency { get; set; }

        /// <summary>
        /// This is the only member here with a not-null validator. Its Ukrainian message reports
        /// that no railway administration was selected.
        /// </summary>
        [DataMember]
        [NotNullValidator("Не обрано адміністрацію залізниці.")]
        public RailwayAdministration RailwayAdministration { get; set; }
    }
}
