/*
 * Carrier record with four string members (code, name, address, German name) for data contract
 * serialization; IsReference keeps a shared instance as a single reference.
 */
using System;
using System.Xml.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;


namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// MapField pairs the name Acronym with the Name property.
	/// </summary>
	[MapField("Acronym", "Name")]
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice, IsReference = true)]
	[Serializable]
	public class Carrier
	{
		#region Fields
		
		[DataMember]
		public string Code { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string Address { get; set; }

		[DataMember]
		public string GermanName { get; set; }
		#endregion Fields
	}
}
