/*
 * Serializable notification with a numeric Id and optional Position. IsImportant and UnAuthShow
 * are plain bools, so they default to false when not set, and the text comes in short and full
 * forms.
 */
using System;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom
{
    [Serializable]
    [DataContract]
    public class Notification 
    {
        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public int? Position { get; set; }

        [DataMember]
        public bool IsImportant { get; set; }

        [DataMember]
        public bool UnAuthShow { get; set; }

        [DataMember]
        public string ShortText { get; set; }

        [DataMember]
        public string FullText { get; set; }
    }
}
