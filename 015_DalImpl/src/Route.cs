/*
 * Describes a route by its start, end and accumulation Station references and a transplan number.
 * Any station may be null, since nothing here requires one.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.WebOffice.Dom.Nsi;

namespace LordaLia.WebOffice.Dom
{
    [Serializable]
    [DataContract]
    public class Route
    {
        [DataMember]
        public Station StartStation { get; set; }

        [DataMember]
        public Station EndStation { get; set; }

        [DataMember]
        public Station AccumulationStation { get; set; }

        [DataMember]
        public string TransplanNumber { get; set; }
    }
}
