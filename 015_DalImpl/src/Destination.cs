/*
 * Serializable destination entry pairing an optional sequence number and an operation date string
 * with an end station reference.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.Validation;

namespace LordaLia.WebOffice.Dom
{	
	[Serializable]
	[DataContract]
	public class Destination
	{
		[DataMember]
		public uint? NumPP { get; set; }

		[DataMember] // дата
		public string OperDate { get; set; }

        [DataMember]
        public Nsi.Station EndStation { get; set; }
	}
}
