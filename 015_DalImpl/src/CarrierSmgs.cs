/*
 * Serializable link between a carrier reference record and a start and an end station, each a
 * nested reference that may be null.
 */
using System;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom
{
    [Serializable]
	[DataContract]
	public class CarrierSmgs
    {
        [DataMember]
        public Nsi.CarrierSmgsInfo Info { get; set; }
        [DataMember]
        public Nsi.Station StartStation { get; set; }

        [DataMember]
        public Nsi.Station EndStation { get; set; }
    }
}
