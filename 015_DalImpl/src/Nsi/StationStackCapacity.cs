using System;
using System.Xml.Serialization;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;


namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Mretoty_app
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[Serializable]
	public class StationStackCapacity
	{
		/// <summary>
		///  EMR
		/// </summary>
		[DataMember]
		public String Emr { get; set; }
		
		/// <summary>
		/// Код ESR и пробелы(что бы поместил имя EMR)
		/// </summary>
		[DataMember]
		public String EmrName { get; set; }
		
		/// <summary>
		/// RAILWAY
		/// </summary>
		[DataMember]
		public String Railway { get; set; }
		
		/// <summary>
		/// Пропускную способность склада
		/// </summary>
		[DataMember]
		public String AvailableCount { get; set; }
	}
}
