/*
 * Serializable act record tied to a station and a wagon. Number, Reason and ResponsiblePerson are
 * capped by MaxLenValidator at 12, 70 and 50 characters. Dates are held as plain strings, so their
 * format is not checked here.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.Validation;

namespace LordaLia.WebOffice.Dom
{
    [Serializable]
    [DataContract]
    public class Act
    {
        [DataMember]
        public Nsi.Station Station { get; set; }

        /// <summary>
        /// Nullable, so an act can be serialized before any type has been chosen.
        /// </summary>
        [DataMember]
        public ActType? Type { get; set; }

        /// <summary>
        /// Number Акта
        /// </summary>
        [DataMember]
        [MaxLenValidator(12)]
        public string Number { get; set; }

        [DataMember]
        public string Date { get; set; }

        [DataMember]
        [MaxLenValidator(70)]
        public string Reason { get; set; }

        [DataMember]
        [MaxLenValidator(50)]
        public string ResponsiblePerson { get; set; }

        [DataMember]
        public string OperDate { get; set; }

        [DataMember]
        public string WagonNumber { get; set; }

        [DataMember]
        public string NumPP { get; set; }

        [DataMember]
        public string CarrierCode { get; set; }

        [DataMember]
        public string CarrierName { get; set; }
    }
}
