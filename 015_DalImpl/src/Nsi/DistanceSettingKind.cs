using System;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using LordaLia.WebOffice.Dom;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Тип задания расстояния (DIstanceSetting)
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[Serializable]
	public class DistanceSettingKind
	{
		#region Fields (2) 

		/// <summary>
		/// id - DISTANCE_SETYING_KIND
		/// </summary>
		[PrimaryKey]
		[DataMember]
		[IntValidator]
		public int? Id { get; set; }

		/// <summary>
		/// Name - NAME
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		#endregion Fields 
	}
}
