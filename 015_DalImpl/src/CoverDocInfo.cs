/*
 * Carries one accompanying document record for data-contract serialization. It holds identity,
 * registration, type and count fields plus a RailwaySmgs link, and has no logic of its own.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Nsi;

namespace LordaLia.WebOffice.Dom
{
    [DataContract]
    public class CoverDocInfo
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string RegistrationNumber { get; set; }

        [DataMember]
        public string RegistrationDate { get; set; }

        [DataMember]
        public string Name { get; set; }
        
        [DataMember]
        public string TypeCode { get; set; }

        [DataMember]
        public string TypeName { get; set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// The count is nullable and unsigned, so an absent count is null rather than zero. The
        /// validator attribute only declares a rule; nothing in this class checks it.
        /// </summary>
        [DataMember]
        [UIntValidator(3)]
        public UInt32? Count { get; set; }

        [DataMember]
        public RailwaySmgs RailwaySmgs { get; set; }
    }
}
