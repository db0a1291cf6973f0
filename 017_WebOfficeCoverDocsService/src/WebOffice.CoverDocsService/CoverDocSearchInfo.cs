/*
 * Holds the criteria and sort order passed to the FindAllCoverDocs operations, with registration
 * and validity bounds given as strings.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom;
using LordaLia.WebOffice.Dom.Core;

namespace LordaLia.WebOffice
{
	[Serializable()]
	[DataContract]
	public class CoverDocSearchInfo
	{
		/// <summary>
		/// Nullable, so a search can leave the revision bound unset.
		/// </summary>
		[DataMember]
		public ulong? MinRevision { get; set; }
        [DataMember]
        public string TypeCode { get; set; }
        [DataMember]
        public string TypeCodeSmgs { get; set; }
        /// <summary>
        /// Unlike CoverDocHeader, isSmgsType here is an ordinary stored value that is set
        /// independently of TypeCode and TypeCodeSmgs.
        /// </summary>
        [DataMember]
        public int? isSmgsType {get; set; }
        [DataMember]
		[MaxLenValidator(256)]
		public string Name { get; set; }
		[DataMember]
		[MaxLenValidator(30)]
		public string RegistrationNumber { get; set; }
		[DataMember]
		public string RegistrationFrom { get; set; }
		[DataMember]
		public string RegistrationTo { get; set; }
		[DataMember]
		public string ValidFrom { get; set; }
		[DataMember]
		public string ValidTo { get; set; }
		[DataMember]
		public DocumentOrder? SortOrder { get; set; }
		[DataMember]
		public string Description { get; set; }
	}
}
