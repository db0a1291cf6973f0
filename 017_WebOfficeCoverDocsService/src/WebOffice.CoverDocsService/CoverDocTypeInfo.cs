/*
 * Maps a cover document type code, marked as the primary key, to its display name.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice
{
    [Serializable]
    [DataContract]
    public class CoverDocTypeInfo
    {
        [DataMember]
        [PrimaryKey]
        public string Code { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
