using System;
using System.Xml.Serialization;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;


namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Queri6_app
	/// </summary>
	[DataContract(Namespace = Dom.Utils.Utils.NamespaceOffice)]
	[MayBeAmplified]
	[Serializable]
	public class WaterRegionInfo
	{
		#region Fields (3) 
		
		/// <summary>
		/// COMMON_PORT_INFO
		/// </summary>
		[DataMember]
		public PortInfoFull PortFrom { get; set; }
		
		/// <summary>
		/// COMMON_PORT_INFO_EXP
		/// </summary>
		[DataMember]
		public PortInfoFull PortTo { get; set; }
		
		/// <summary>
		/// CARRIER
		/// </summary>
		[DataMember]
		public String CarrierCode { get; set; }
		#endregion Fields
	}
}
