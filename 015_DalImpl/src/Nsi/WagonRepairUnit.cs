using System;
using System.Xml.Serialization;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.Validation;
using System.Runtime.Serialization;


namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Queri4_app
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[Serializable]
	public class WagonRepairUnit
	{
		#region Fields
		/// <summary>
		/// Название 
		/// </summary>
		[DataMember]
		public String Name { get; set; }
		
		/// <summary>
		/// Код ЕДРПОУ
		/// </summary>
		[DataMember]
		public String Edrpou { get; set; }
		
		/// <summary>
		/// Код ЖД, к которой отнесены ремонтные мощности 
		/// </summary>
		[DataMember]
		public String RWCode { get; set; }
		
		/// <summary>
		/// Название ЖД, к которой отнесены ремонтные мощности 
		/// </summary>
		[DataMember]
		public String RWName { get; set; }
		
		/// <summary>
		/// Код ЕСР станции размещения (с очисткой префикса 6-ка)
		/// </summary>
		[DataMember]
		public String StationEsr { get; set; }
		
		/// <summary>
		/// Название станции
		/// </summary>
		[DataMember]
		public String StationName { get; set; }
		
		/// <summary>
		/// Адрес пункта ремонта 
		/// </summary>
		[DataMember]
		public String Address { get; set; }
		
		/// <summary>
		/// Ф.И.О. руководителя пункта 
		/// </summary>
		[DataMember]
		public String LeadName { get; set; }
		
		/// <summary>
		/// Телефон пункта ремонта 
		/// </summary>
		[DataMember]
		public String Phone { get; set; }
		
		/// <summary>
		/// Цена по проведению ремонта вагонов (Сдаточная цена) 
		/// </summary>
		[DataMember]
		public String GivingPrice { get; set; }
		
		/// <summary>
		/// Цена по проведению ремонта вагонов (Приемочная цена)
		/// </summary>
		[DataMember]
		public String TakingPrice { get; set; }
		
		/// <summary>
		/// Виды вагонов на которые выполняется ремонт
		/// </summary>
		[DataMember]
		public String WagonTypes { get; set; }
		#endregion Fields
	}
}
