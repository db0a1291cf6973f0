/*
 * Data contract of optional search criteria that SearchTWs and SetTWSearchParams take and
 * GetTWSearchParams returns.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using LordaLia.WebOffice.Dom.Nsi;

namespace LordaLia.TransitWaybills
{
    [DataContract]
    public class SearchParams
    {
        /// <summary>
        /// Being nullable, Type can be left unset in a search.
        /// </summary>
        [DataMember] public TWType? Type { get; set; }
        /// <summary>
        /// Date bounds are plain strings, with no format enforced here.
        /// </summary>
        [DataMember] public string CreatedDateFrom { get; set; }
        [DataMember] public string CreatedDateTo { get; set; }
        [DataMember] public string WagonNumber { get; set; }
        [DataMember] public Station StationFrom { get; set; }
        [DataMember] public Station StationTo { get; set; }

        /// <summary>
        /// MinRevision has the same ulong? type as the min_revision parameter of GetTWChanges.
        /// </summary>
        [DataMember] public ulong? MinRevision { get; set; }
    }
}
