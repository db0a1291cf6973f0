/*
 * Serializable container record inside a shipment: number, kind, carrying rolling stock, capacity
 * and administration references, seals, departure and arrival payments, and the cargos it holds.
 * The lists have no initializer, so each is null until a caller assigns one. The excise fields are
 * checked by regular expressions at TraceEventType.Error severity. The first part must be 1 to 10
 * digits with no leading zero, so "1234567890" passes and "0123" fails; the second part must be 1
 * to 8 digits.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using LordaLia.Validation;
using System.Diagnostics;

namespace LordaLia.WebOffice.Dom
{
    [Serializable]
	[DataContract]
	public class Container
    {
        [DataMember]
        [MaxLenValidator(15)]
		public string Number { get; set; }

        [DataMember]
        public Nsi.ContainerKindInfo ContainerKindInfo { get; set; }

        [DataMember]
        public RollingStock RollingStock { get; set; }

        /// <summary>
        /// Two capacity references exist, this one and the Cim one further down; each may be set on
        /// its own.
        /// </summary>
        [DataMember]
		public Nsi.TypicalContainerCapacityInfo TypicalContainerCapacityInfo { get; set; }

		[DataMember]
        public Nsi.RailwayAdministration RailwayAdministration { get; set; }

		[DataMember]
		public List<Seal> SealCollection { get; set; }

        /// <summary>
        /// Nullable uint checked by UIntValidator, so null means "not numbered" rather than zero.
        /// </summary>
        [DataMember]
        [UIntValidator]
        public uint? InDocumentNumber { get; set; }

        /// <summary>
        /// Nullable flag: null leaves reliability unstated, distinct from an explicit false.
        /// </summary>
        [DataMember]
        public bool? IsNumberNonReliable { get; set; }

        [DataMember]
		public List<Payment> DeparturePayments { get; set; }

		[DataMember]
		public List<Payment> ArrivalPayments { get; set; }

		[DataMember]
		public Nsi.CimTypicalContainerCapacityInfo CimTypicalContainerCapacityInfo { get; set; }

        [DataMember]
        [MaxLenValidator(100)]
        public string Notes { get; set; }

        /// <summary>
        /// Both carriage numbers share the 12-character cap; the reload one is a separate field,
        /// not derived from this one.
        /// </summary>
        [DataMember]
        [MaxLenValidator(12)]
        public string CarriageNumber { get; set; }

        [DataMember]
        [MaxLenValidator(12)]
        public string CarriageNumberReload { get; set; }

        [DataMember]
        [UIntValidator(3)]
        public uint? OrdinalCarriageNumber { get; set; }

        /// <summary>
        /// Cargo list for this container; null until assigned, so callers must check before
        /// iterating.
        /// </summary>
        [DataMember]
        public List<Cargo> Cargos { get; set; }
        
        [DataMember]
        [MaxLenValidator(800)]
        public string RailwayNotes { get; set; }

        #region Excise section

        /// <summary>
        /// Первая составляющая номера акцизной накладной
        /// </summary>
        [DataMember]
        [RegexValidator("^[1-9]\\d{0,9}$", TraceEventType.Error, "Порядковий номер акцизної накладної (перша складова номеру) не повинен перевищувати 10 знаків, складатися лише з цифр та не повинен містити нулів на початку.")]
        public string ExciseNumber { get; set; }

        /// <summary>
        /// Вторая составляющая номера акцизной накладной
        /// </summary>
        [DataMember]
        [RegexValidator(@"^\d{1,8}$", TraceEventType.Error, "Друга складова номеру акцизної накладної не повинна перевищувати 8 знаків та повинна містити лише цифри.")]
        public string ExciseEdrpou { get; set; }

        /// <summary>
        /// Дата акцизной накладной
        /// </summary>
        [DataMember] // дата
        public string ExciseDate { get; set; }

        #endregion

        /// <summary>
        /// Both counts are free strings with no validator, so any text is accepted.
        /// </summary>
        [DataMember]
        public string CountBySender { get; set; }

        [DataMember]
        public string CountByUZ { get; set; }
    }
}
