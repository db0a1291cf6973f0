using System;
using System.Xml.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;


namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Расширенная информация о портах
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice)]
	[MayBeAmplified]
	[Serializable]
	public class PortInfoFull
	{
		#region Fields (3) 

		/// <summary>
		/// Информация о станции
		/// </summary>
		[DataMember]
		public Station Station { get; set; }

		/// <summary>
		/// Информация о станции СМГС
		/// </summary>
		[DataMember]
		public Station StationExp { get; set; }

		/// <summary>
		/// Наименование порта
		/// </summary>
		[DataMember]
		public string PortName { get; set; }

		#endregion Fields 
	}
}
