/*
 * Shared paging wrapper and sort enum. Page<T> pairs one page of items with a flag that says
 * whether more are available, so a caller can keep paging while MoreAvailable is true.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace LordaLia.EDocs.Data
{
    [XmlRoot(ElementName = "sort_order", Namespace = "uz:rwc:edocs:data:0.1")]
    public enum SortOrder
    {
        /// <summary>
        /// Members take values 0 to 6 in declaration order, but XML carries the member name, so
        /// reordering them changes only the numbers.
        /// </summary>
        Unsorted,
        ByDate,
        ByDateDescending,
        ByType,
        ByOperation,
        ByState,
        ByStateDate
    }

    [XmlRoot(ElementName = "page", Namespace = "uz:rwc:edocs:data:0.1")]
    public class Page<T>
    {
        [XmlAttribute("more_available")]
        public bool MoreAvailable { get; set; }
        /// <summary>
        /// Written as an "items" wrapper element holding one child element for each entry in the
        /// list.
        /// </summary>
        [XmlArray(ElementName = "items")]
        public List<T> Items { get; set; }
    }
}
