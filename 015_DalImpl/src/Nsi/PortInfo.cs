using System;
using System.Xml.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Общая информация о порте
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class PortInfo
	{
		#region Fields (6) 

		/// <summary>
		/// Код станции
		/// </summary>
		[DataMember]
		public string StationCode { get; set; }

		/// <summary>
		/// Наименование станции
		/// </summary>
		[DataMember]
		public string StationName { get; set; }

		/// <summary>
		/// Код станции СМГС
		/// </summary>
		[DataMember]
		public string StationCodeExp { get; set; }

		/// <summary>
		/// Наименование порта
		/// </summary>
		[DataMember]
		public string PortName { get; set; }

		/// <summary>
		/// Код ж/д СМГС
		/// </summary>
		[DataMember]
		public string RailwaySmgsCode { get; set; }

		/// <summary>
		/// Код страны СМГС
		/// </summary>
		[DataMember]
		public string CountryCode { get; set; }

		#endregion Fields 
	}
}
