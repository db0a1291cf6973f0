using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Сводная информация из справочников для расчёта вагонов.
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class RollingStockCalcType
	{

        #region Rolling Stock data

		/// <summary>
        /// номер вагона
        /// </summary>
		[DataMember]
		public String Number { get; set; }

        /// <summary>
        /// Начало диапазона
        /// </summary>
        [DataMember]
        public String StartNumber { get; set; }

        /// <summary>
        /// Конец диапазона
        /// </summary>
        [DataMember]
        public String EndNumber { get; set; }

		/// <summary>
		/// Количество осей
		/// </summary>
		[DataMember]
		public String AxesCount { get; set; }

		/// <summary>
		/// Код типа вагона
		/// </summary>
		[DataMember]
		public String RollingStockCode { get; set; }

		/// <summary>
		/// Код КРС
		/// </summary>
		[DataMember]
		public String KRSCode { get; set; }

		/// <summary>
		/// Грузоподъемность вагона
		/// </summary>
		[DataMember]
		public String CarryingCapacity { get; set; }

		/// <summary>
		/// Сокращенное наименование типа вагона
		/// </summary>
		[DataMember]
		public String ShortName { get; set; }

        /// <summary>
        /// Тара дорожная вагонов
        /// </summary>
        [DataMember]
        public String EmptyWeight { get; set; }

		/// <summary>
		/// Тип вагона является контейнером категории УТЛК 
		/// 0 - обычный ж/д вагон;
		/// 1 - контейнер УТЛК
		/// </summary>
		[DataMember]
		public String IsUtlc { get; set; }

		/// <summary>
		/// Информация по ж/д в режиме СМГС
		/// </summary>
		[DataMember]
		public RailwaySmgs RailwaySmgs { get; set; }

		/// <summary>
		/// Код ДСЕ вагонов
		/// </summary>
		[DataMember]
		public OwnerKindInfo OwnerKindInfo { get; set; }

		/// <summary>
		/// Код ДСЕ вагонов: Код ЕГРПОУ компании - собственника ДСЕ вагона
		/// </summary>
		[DataMember]
		public String OwnerCompanyEdrpou { get; set; }

		/// <summary>
		/// Код ДСЕ вагонов: Код компании - собственника ДСЕ вагона
		/// </summary>
		[DataMember]
		public String OwnerCompanyCode { get; set; }

		/// <summary>
		/// Код ДСЕ вагонов: Название компании - собственника ДСЕ вагона
		/// </summary>
		[DataMember]
		public String OwnerCompanyName { get; set; }

		/// <summary>
		/// Имя свойства ЭЗД, которое мэпиться на свойство <seealso cref="Wagon.WagonProperties"/>
		/// </summary>
		[DataMember]
		public String EOrderWagonProperty { get; set; }

		/// <summary>
		/// ЭЗД: Код ЕГРПОУ компании - собственника "Держателя подвижного состава"
		/// </summary>
		[DataMember]
		public String EOrderHolderEdrpou { get; set; }

		/// <summary>
		/// ЭЗД: Название компании - собственника "Держателя подвижного состава"
		/// </summary>
		[DataMember]
		public String EOrderHolderName { get; set; }

		#endregion
	}
}
