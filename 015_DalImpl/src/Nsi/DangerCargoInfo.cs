using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using LordaLia.WebOffice.Dom.Utils;


namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Приставки справочника "Опасные грузы" (DANGER_CARGO, другие названия - FM02, EISM, ann79_app, 79strnom_app, smgs_danger.dbf)
	/// </summary>
	[DataContract(Namespace=Dom.Utils.Utils.NamespaceOffice)]
	[Serializable]
	[MapField("OON_CODE", "UNCode")]
	[MapField("DANGER_PROPER_NAME", "DangerProperName")]
	[MayBeAmplified]
	public class DangerCargoInfo
	{
		#region Fields (9) 

		/// <summary>
		/// Номер ООН (OON_CODE)
		/// </summary>
		[PrimaryKey]
		[DataMember]
		public string UNCode { get; set; }

		/// <summary>
		/// Название опасного груза (DANGER_PROPER_NAME)
		/// </summary>
		[DataMember]
		public string DangerProperName { get; set; }

		/// <summary>
		/// Класс опасности (CLASS)
		/// </summary>
		[DataMember]
		public string Class_ { get; set; }

		/// <summary>
		/// Подкласс опасности (SUB_CLASS)
		/// </summary>
		[DataMember]
		public string SubClass { get; set; }

		/// <summary>
		/// Классификационный шифр (DANGER_CODE)
		/// </summary>
		[DataMember]
		public string DangerCode { get; set; }

		/// <summary>
		/// Знаки опасности (DANGER_SIGNS)
		/// </summary>
		[DataMember]
		public string DangerSigns { get; set; }

		/// <summary>
		/// Группа опасного грузов (DANGER_PACK_GROUP)
		/// </summary>
		[DataMember]
		public string DangerPackGroup { get; set; }

		/// <summary>
		/// Номер аварийной карточки (EMERGENCY_CARD_NUMBER)
		/// </summary>
		[DataMember]
		public string EmergencyCardNumber { get; set; }

		#endregion Fields 
	}
}
