using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Классификатор служб жд
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[MayBeAmplified]
	[Serializable]
	public class RailwayDepartment
	{
		#region Fields (5) 

		/// <summary>
		/// Id
		/// </summary>
		[PrimaryKey]
		[DataMember]
		public uint? Id { get; set; }

		/// <summary>
		/// Код в классификаторе служб ж/д
		/// </summary>
		[DataMember]
		public string Code { get; set; }
		
		/// <summary>
		/// Наименование
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// Сокращение наименования
		/// </summary>
		[DataMember]
		public string ShortName { get; set; }

		#endregion Fields 
	}
}
