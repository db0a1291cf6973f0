/*
 * Pairs a CoverDocHeader with the document's raw bytes in one serializable data contract.
 */
using System;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice
{
    [Serializable()]
    [DataContract]
    public class CoverDoc
    {
        [DataMember]
        public CoverDocHeader Header { get; set; }
        [DataMember]
        public byte[] Data { get; set; }
    }
}
