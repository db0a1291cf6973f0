/*
 * Data contract for one entry in the PagedArray results of SearchTWs, SearchTWDocs and
 * GetTWChanges.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using LordaLia.WebOffice.Dom.Nsi;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.WebOffice.Dom.Core;

namespace LordaLia.TransitWaybills
{
    [DataContract]
    public class PartialTW
    {
        [DataMember] public string StateName { get; set; }
        [DataMember] public string Id { get; set; }
        [DataMember] public int Revision { get; set; }
        /// <summary>
        /// CreatedDate is a plain string, as are the date bounds in SearchParams, so this contract
        /// enforces no date format.
        /// </summary>
        [DataMember] public string CreatedDate { get; set; }
        [DataMember] public string WagonNumber { get; set; }
        [DataMember] public GngInfo GngInfo { get; set; }
        [DataMember] public EtsngInfo EtsngInfo { get; set; }
        [DataMember] public Station StationFrom { get; set; }
        [DataMember] public Station StationTo { get; set; }
        /// <summary>
        /// Type is nullable here, unlike NewTWParams.Type, so an entry may carry no TWType at all.
        /// </summary>
        [DataMember] public TWType? Type { get; set; }
        /// <summary>
        /// Sender is a ClientInfo, whereas NewTWParams takes a SenderInfo.
        /// </summary>
        [DataMember] public ClientInfo Sender { get; set; }
        [DataMember] public string DocumentName { get; set; }
        [DataMember] public string DocumentNumber { get; set; }
        [DataMember] public string DocumentSeries { get; set; }
        [DataMember] public SenderStationWorkKindInfo StationWorkKindInfo { get; set; }
    }
}
