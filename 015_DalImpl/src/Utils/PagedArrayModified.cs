/*
 * Adds a serialized last-modified timestamp string to a PagedArray page of results.
 */
namespace LordaLia.WebOffice.Dom.Utils
{
    using System.Runtime.Serialization;

    [DataContract]
    public class PagedArrayModified<EnitityType> : PagedArray<EnitityType>
    {
        [DataMember]
        public string LastModifiedDT { get; set; }
    }
}
