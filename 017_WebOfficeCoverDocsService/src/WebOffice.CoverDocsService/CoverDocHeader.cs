/*
 * Carries a cover document's metadata as a serializable data contract: its id, revision, removal
 * flag, type codes, name, registration and validity period. Dates travel as plain strings. Length
 * limits and non-empty rules are attached as validation attributes rather than checked in this
 * class.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using LordaLia.Validation;

namespace LordaLia.WebOffice
{
    [Serializable()]
    [DataContract]
    public class CoverDocHeader
    {
        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public ulong? Revision { get; set; }
        [DataMember]
        public bool Removed { get; set; }
        [DataMember]
        public string TypeCode { get; set; }
        [DataMember]
        public string TypeCodeSmgs { get; set; }
	
        /// <summary>
        /// Derived from the two type codes, and TypeCode is checked first. If TypeCode is "A" the
        /// result is 0, even when TypeCodeSmgs is also set. If only TypeCodeSmgs is set the result
        /// is 1. If both are null or empty the result is null.
        /// </summary>
        [DataMember]
        public int? isSmgsType
        {
            get
            {
                if (!String.IsNullOrEmpty(TypeCode))
                {
                    return 0;
                }
                if (!String.IsNullOrEmpty(TypeCodeSmgs))
                {
                    return 1;
                }
                return null;
            }

            // Assigned values are discarded, so after deserialization this property still reports
            // what the type codes imply.
            set
            {
                // do notting
            }
        }

        [DataMember]
		[MaxLenValidator(256)]
        public string Name { get; set; }
        [DataMember]
		[MaxLenValidator(30)]
        public string RegistrationNumber { get; set; }
        [DataMember]
        public string RegistrationDate { get; set; }
        [DataMember]
        [NotEmptyValidator(TraceEventType.Error, "Не вказано початок дiї документу", false)]
        public string ValidFrom { get; set; }
		
        [DataMember]
		[NotEmptyValidator(TraceEventType.Error, "Не вказано кінець дії документу", false)]
        public string ValidTo { get; set; }
        [DataMember]
        public string Description { get; set; }
    }
}
