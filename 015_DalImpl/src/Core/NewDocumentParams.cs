/*
 * Collects the inputs for creating a new document: stations, blank family, pricing, traffic,
 * shipment kind, sender and recipient, cargo codes, and terminal and electronic order references.
 * It also holds lists of joints, carriers, stamps, special conditions and wagons. The class is
 * marked for both binary serialization and data-contract serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Nsi;
using LordaLia.WebOffice.Dom.Nsi.Utils;
using LordaLia.WebOffice.Dom.Persistency;

namespace LordaLia.WebOffice.Dom.Core
{
    /// <summary>
    /// Both attributes are present, so the type can travel through binary serialization as well as
    /// data contracts.
    /// </summary>
    [Serializable]
    [DataContract]
    public class NewDocumentParams 
    {
        /// <summary>
        /// Exactly four properties carry NotNullValidator, with a message for when they are
        /// missing: the start and end stations, the shipment category and the station work kind;
        /// all others may be null.
        /// </summary>
        [NotNullValidator("Не обрано пункт відправлення.")]
        [DataMember]
        public Station StartStation { get; set; }
        [NotNullValidator("Не обрано пункт призначення.")]
        [DataMember]
        public Station EndStation { get; set; }
        [DataMember]
        public NewDocBlankFamily Blank { get; set; }        
        [DataMember]
        public Pricing Price { get; set; }
        [DataMember]
        public Traffic Trans { get; set; }
        [NotNullValidator("Не обрано категорію відправки.")]
        [DataMember]
        public LSKindInfo LSKindInfo { get; set; }
        [NotNullValidator("Не обрано вид роботи станції.")]
        [DataMember]
        public SenderStationWorkKindInfo StationWorkKindInfo { get; set; }
        [DataMember]
        public SenderInfo SenderInfo { get; set; }
        [DataMember]
        public Payer DeparturePayer { get; set; }
        /// <summary>
        /// Plan and contract dates are kept as plain strings, and no format is enforced by this
        /// class.
        /// </summary>
        [DataMember]
        public string PlanNumber { get; set; }
        [DataMember]
        public string PlanLoadDate { get; set; }
        /// <summary>
        /// The lists have no initializer, so each stays null unless a caller assigns it.
        /// </summary>
        [DataMember]
        public List<Joint> Joints { get; set; }
        [DataMember]
        public List<CarrierSmgs> Carriers { get; set; }
        [DataMember]
        public string SenderEkk { get; set; }
        [DataMember]
        public string SenderCode4 { get; set; }
        [DataMember]
        public ClientInfo Recipient { get; set; }
        [DataMember]
        public EtsngInfo EtsngInfo { get; set; }
        [DataMember]
        public GngInfo GngInfo { get; set; }
        [DataMember]
        public string Language { get; set; }
        [DataMember]
        public Terminal TerminalInfo { get; set; }
        [DataMember]
        public string TerminalOperType { get; set; }
        [DataMember]
        public string TerminalContractNumber { get; set; }
        [DataMember]
        public string TerminalContractDate { get; set; }
        /// <summary>
        /// The electronic order identifiers and numbers are free strings with no validator
        /// attached.
        /// </summary>
        [DataMember]
        public string EOrderId { get; set; }
        [DataMember]
        public string EOrderNumber { get; set; }
        [DataMember]
        public string EOrderIdMesplan { get; set; }
        [DataMember]
        public string EOrderLoadId { get; set; }
        [DataMember]
        public string EOrderLoadNumber { get; set; }
        [DataMember]
        public List<Stamp> StampCollection { get; set; }
        [DataMember]
        public List<SpecialCondition> SpecialConditionCollection { get; set; }
        [DataMember]
        public List<Wagon> WagonCollection { get; set; }
    }
}
