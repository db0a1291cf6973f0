/*
 * Describes a paged document query that adds document search criteria and a sort order to the
 * paging and field filtering inherited from PagedQuery. The factories copy the index range and
 * field filter from an existing paged query and can attach search criteria. Predicate then tests a
 * partial document against the inherited field filter.
 */
using System;
using System.Linq;
using LordaLia.WebOffice.Dom.Persistency;
using LordaLia.WebOffice.Dom.Utils;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom.Core
{
  /// <summary>
  /// <para>Represents the DocumentQuery protocol object.</para>
  /// </summary>
  [DataContract]
  public class DocumentQuery : PagedQuery
  {
    /// <summary>
    /// Shared instance built with the default constructor; its SearchInfo is null, so its Order
    /// reads as null.
    /// </summary>
    public static readonly DocumentQuery Null = new DocumentQuery();

    [DataMember]
    public DocumentSearchInfo SearchInfo {
      get;
      set;
    }

    [DataMember]
    public DocumentOrder? Order {
      // Order has no storage of its own: it reads and writes SearchInfo.SortOrder.
      get { return SearchInfo == null ? null : SearchInfo.SortOrder; }
      set {
        // Any assignment to Order, even of null, leaves a non-null SearchInfo behind.
        if (SearchInfo == null)
          SearchInfo = new DocumentSearchInfo();
        SearchInfo.SortOrder = value;
      }
    }

    /// <summary>
    /// Creates a document query from the given paged query.
    /// </summary>
    /// <param name="pagedQuery"></param>
    /// <returns></returns>
    public static DocumentQuery MakeFromPagedQuery(PagedQuery pagedQuery)
    {
      // A null paged query yields a null result rather than an empty query.
      if ( pagedQuery == null )
        return null;
      return new DocumentQuery
      {
        IndexRange = pagedQuery.IndexRange,
        FieldFilter = pagedQuery.FieldFilter
      };
    }

    /// <summary>
    /// Checks whether the document matches the field filter.
    /// </summary>
    /// <param name="partialDoc"></param>
    /// <returns></returns>
    public bool Predicate(PartialConsignmentDocument partialDoc)
    {
      // A null document never matches; with no filter set, every non-null document matches.
      if (partialDoc == null)
        return false;
      if ( FieldFilter == null )
        return true;
      return FieldFilter.MatchFields(partialDoc); 
    }


    public static DocumentQuery Make(PagedQuery query, DocumentSearchInfo search_info)
    {
      var doc_query = MakeFromPagedQuery(query);
      doc_query.SearchInfo = search_info;
      return doc_query;
    }

    public override bool Equals(object obj)
    {
      // Any object that is not a DocumentQuery reaches the base comparison as null.
      return base.Equals(obj as DocumentQuery);
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    public override string ToString()
    {
      // Gives the runtime type name followed by the hash code in braces, e.g.
      // "LordaLia.WebOffice.Dom.Core.DocumentQuery{HashCode=42 }".
      return String.Format("{0}{{HashCode={1} }}", this.GetType(), GetHashCode());
    }
  }
}
