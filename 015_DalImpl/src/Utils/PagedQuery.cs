/*
 * Paged, filtered queries and their result pages. A query carries an IndexRange and a filter.
 * PagedArray applies the range to a full sequence by skipping Start items and taking Count, and
 * reports whether more items remain. FieldFilter keeps member-path/value pairs and tests objects
 * against them by reflection, using prefix, substring, exact and date comparisons. Equality and
 * hash codes are value-based, so queries and pages compare by content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom.Utils
{
	[DataContract()]
    public abstract class PagedQueryBase
    {
        private IndexRange _IndexRange;
		[DataMember()]
		public IndexRange IndexRange { get { return _IndexRange; } set { _IndexRange = value; } }
        /// <summary>
        /// Lets the base class compare and hash the filter without knowing its concrete type; each
        /// subclass returns its own filter member.
        /// </summary>
        protected abstract object FilterObject { get; }

        public override bool Equals(object obj)
        {
            PagedQueryBase old = obj as PagedQueryBase;
            // object.Equals treats two null ranges or two null filters as equal, so such queries
            // still compare equal.
            return old != null && object.Equals(old.IndexRange, IndexRange) && object.Equals(old.FilterObject, FilterObject);
        }
        public override int GetHashCode()
        {
            // Sums the hash codes of the non-null parts, so queries that are equal under Equals
            // hash the same as long as the range and the filter hash consistently.
            int hashCode = 0;
            if (IndexRange != null)
            {
                hashCode += IndexRange.GetHashCode();
            }
            if (FilterObject != null)
            {
                hashCode += FilterObject.GetHashCode();
            }

            return hashCode;
        }
    }
	[DataContract()]
    public class PagedQuery<T> : PagedQueryBase where T : class
    {
		[DataMember()]
		public T Filter;
        protected override object FilterObject { get { return this.Filter; } }
    }
	[DataContract()]
	public class FieldFilter
    {
		[DataMember()]
		[System.Xml.Serialization.XmlIgnore()]
		public Dictionary<string, string> Data = new Dictionary<string, string>();

		public FieldFilter()
        {
        }

		/// <summary>
		/// Takes alternating keys and values: ("Name","*ab","Number","12") gives two entries. An
		/// odd count throws, and a repeated key makes Dictionary.Add throw.
		/// </summary>
		public FieldFilter(params string[] keyValues)
        {
            if (keyValues.Length % 2 == 1)
            {
                throw new ArgumentException("Expected even count of args corresponding to key values",
                    "keyValues");
            }
            Data = new Dictionary<string, string>();
            // The even-length check above guarantees i + 1 stays in range and that i lands exactly
            // on Length.
            for (int i = 0; i != keyValues.Length; i += 2)
            {
                Data.Add(keyValues[i], keyValues[i + 1]);
            }
        }
        public override bool Equals(object obj)
        {
            FieldFilter old = obj as FieldFilter;
            if (old == null)
            {
                return false;
            }
            bool retEqual;
            // Reference equality covers the same dictionary and the case where both are null.
            if (this.Data == old.Data)
            {
                retEqual = true;
            }
            else if (this.Data == null || old.Data == null)
            {
                retEqual = false;
            }
            else if (this.Data.Count != old.Data.Count)
            {
                retEqual = false;
            }
            else
            {
                retEqual = true;
                // The counts are already equal, so finding every key of this filter in the other
                // with an equal value proves that both hold the same entries.
                foreach (KeyValuePair<string, string> item in this.Data)
                {
                    string value;
                    if (!old.Data.TryGetValue(item.Key, out value) || !object.Equals(value, item.Value))
                    {
                        retEqual = false;
                        break;
                    }
                }
            }
            return retEqual;
        }
        public override int GetHashCode()
        {
            int hashCode = 0;
            if (Data != null)
            {
                foreach (var kv in Data)
                {
                    // Addition makes the result independent of enumeration order; a null value
                    // hashes like an empty string.
                    hashCode += kv.Key.GetHashCode() + (kv.Value ?? "").GetHashCode();
                }
            }
            return hashCode;
        }


		/// <summary>
		/// A filter value that begins with this prefix switches string matching from prefix to
		/// substring.
		/// </summary>
		public const string StarString = "*" ;
		/// <summary>
		/// Escaped dots and colons stay literal in any culture; the day may have one digit, the
		/// month must have two and the year four.
		/// </summary>
		public const string ShortDateTimeFormat = "d\\.MM\\.yyyy HH\\:mm\\:ss"; 
		public const string ShortDateFormat = "d\\.MM\\.yyyy" ;
		/// <summary>
		/// Tried in order by the date comparison; the first format that parses and gives the same
		/// calendar day ends the search.
		/// </summary>
		public static string[] DateFormats = new string[] {
			ShortDateTimeFormat,
			ShortDateFormat
		};

        /// <summary>
        /// Every entry must match (logical AND), and matching stops at the first failure; null or
        /// empty Data matches any object. String values use the lenient, case-insensitive
        /// comparison.
        /// </summary>
        public bool MatchFields(object obj)
        {
            var retMatch = true;
            if (this.Data != null)
            {
                foreach (var kv in this.Data)
                {
                    if (!MatchFields(kv.Key, kv.Value, obj, false))
                    {
                        retMatch = false;
                        break;
                    }
                }
            }
            return retMatch;
        }
		/// <summary>
		/// Same AND logic as MatchFields, but with strict matching, so string values must equal the
		/// filter exactly and case-sensitively.
		/// </summary>
		public static bool StrictMatchFields(Dictionary<string, string> strict_filter, object obj)
        {
            var retMatch = true;
            if (strict_filter != null)
            {
                foreach (var kv in strict_filter)
                {
                    if (!MatchFields(kv.Key, kv.Value, obj, true))
                    {
                        retMatch = false;
                        break;
                    }
                }
            }
            return retMatch;
        }


        /// <summary>
        /// An empty or whitespace path tests obj itself. If resolving the container throws,
        /// including on a null obj at GetType, the entry counts as matched rather than excluding
        /// the object.
        /// </summary>
        private static bool MatchFields(string memberPath, string filterValue, object obj, bool strict_match)
        {
            if (memberPath.Trim() == "")
            {
                return MatchContainer(filterValue, obj, strict_match);
            }
            object container;
            try
            {
                container = ReflectionHelper.GetPropertyContaner(obj.GetType(), obj, memberPath);
            }
            catch (Exception)
            {
                return true;
            }
            var propInfo = ReflectionHelper.GetPropertyInfo(obj.GetType(), memberPath);
            return MatchProperty(filterValue, container, propInfo, strict_match);
        }

        /// <summary>
        /// A null filter value matches anything; a null member value fails any non-null filter.
        /// </summary>
        private static bool MatchContainer(string filterValue, object obj, bool strict_match)
        {
            bool _in;
            var objType = obj != null ? obj.GetType() : null;
            if (filterValue == null)
            {
                _in = true;
            }
            else if (obj == null)
            {
                _in = false;
            }
            else if (objType == typeof(DateTime?) || objType == typeof(DateTime))
            {
                // Only the calendar date is compared, so the time part of both the value and the
                // filter is ignored. A filter that fits neither format leaves the result false.
                var valueObj = (DateTime?)obj;
                _in = false;
                if (valueObj.HasValue)
                {
                    DateTime valueFilter;
                    foreach (var s in DateFormats)
                    {
                        if (DateTime.TryParseExact(filterValue, s, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out valueFilter))
                        {
                            if (valueFilter.Date == valueObj.Value.Date)
                            {
                                _in = true;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // Exact comparison applies to every non-string value and, in strict mode, to
                // strings too: for an int 12, the filter "12" matches and "1" does not.
                bool match = (objType != typeof(string)) | strict_match;
                // The invariant culture keeps formatting stable, so 1.5m becomes "1.5" whatever
                // the current culture.
                string s_value = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", obj);
                if (s_value == null)
                {
                    _in = false;
                }
                else if (match)
                {
                    _in = (s_value == filterValue);
                }
                else
                {
                    // Both sides are lowercased, so filter "ab" matches "Abc" as a prefix.
                    filterValue = filterValue.ToLower(System.Globalization.CultureInfo.InvariantCulture);
                    s_value = s_value.ToLower(System.Globalization.CultureInfo.InvariantCulture);
                    if (filterValue.StartsWith(StarString))
                    {
                        // The star is recognised only at the start: "*bc" matches "xabcx", and a
                        // lone "*" matches every non-null string.
                        _in = s_value != null && s_value.Contains(filterValue.Substring(StarString.Length));
                    }
                    else
                    {
                        _in = s_value != null && s_value.StartsWith(filterValue);
                    }
                 }
            }
            return _in;
        }
        /// <summary>
        /// A null PropertyInfo counts as a match; otherwise the property is read from the resolved
        /// container with no index arguments.
        /// </summary>
        private static bool MatchProperty(string filterValue, object container, System.Reflection.PropertyInfo propertyInfo, bool strict_match)
        {
            if (propertyInfo == null)
            {
                return true;
            }
            else
            {
                return MatchContainer(filterValue, propertyInfo.GetValue(container, new object[0]), strict_match);
            }
        }

    }
	/// <summary>
	/// Start is a zero-based offset and Count is the maximum number of items to return. The hash is
	/// their sum, so (2,3) and (3,2) hash alike but are not equal.
	/// </summary>
	[DataContract()]
	public class IndexRange
    {
        [DataMember]
        public int Start{get;set;}
        [DataMember]
        public int Count { get; set; }

        public override bool Equals(object obj)
        {
            var old = obj as IndexRange;
            return old != null && old.Start == this.Start && old.Count == this.Count;
        }
        public override int GetHashCode()
        {
            return 0 + this.Start + this.Count;
        }
    }
	[DataContract()]
    public class PagedArray<EnitityType>
    {
        public PagedArray()
        {
        }
        /// <summary>
        /// A null query or a null range returns the whole sequence.
        /// </summary>
        public PagedArray(PagedQueryBase query, IEnumerable<EnitityType> allItems) : this(query == null ? null : query.IndexRange, allItems)
        {
        }
        /// <summary>
        /// Example: with 10 items, Start 4 and Count 3 return items 4 to 6 and MoreAvailable is
        /// true (7 &lt; 10); Start 8 and Count 5 return 2 items and MoreAvailable is false.
        /// </summary>
        public PagedArray(IndexRange range, IEnumerable<EnitityType> items)
        {
            int count = items.Count();
            if (range == null)
            {
                range = new IndexRange()
                {
                    Start = 0, Count = count
                };
            }
            this.Items = items.Skip(range.Start).Take(range.Count).ToArray();
            this.MoreAvailable = range.Start + range.Count < count;
        }
        [DataMember]
        public bool MoreAvailable { get; set; }
        [DataMember]
        public EnitityType[] Items { get; set; }

        /// <summary>
        /// Order-sensitive: the pages must agree on MoreAvailable, length and each element at the
        /// same index under object.Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            var old = obj as PagedArray<EnitityType>;
            bool retEqual = old != null && old.MoreAvailable == this.MoreAvailable && Items.Length == old.Items.Length;
            if (retEqual)
            {
                for (int x = 0; x != Items.Length; ++x)
                {
                    if (!object.Equals(Items[x], old.Items[x]))
                    {
                        retEqual = false;
                        break;
                    }
                }
            }
            return retEqual;
        }

        public override int GetHashCode()
        {
            int hashCode = 0;
            // Summing makes the hash independent of order, so reordered pages hash alike while
            // Equals still tells them apart.
            foreach (var e in Items)
            {
                hashCode += e.GetHashCode();
            }
            return hashCode;
        }
    }
	/// <summary>
	/// Non-generic query with a field filter, a language, sort keys and a separate strict filter
	/// dictionary.
	/// </summary>
	[DataContract()]
    public class PagedQuery : PagedQueryBase
    {
		[DataMember()]
		public FieldFilter FieldFilter{get{return _FieldFilter;}set{_FieldFilter = value;}}
        /// <summary>
        /// Starts non-null on construction; DataContract deserialization does not run field
        /// initializers, so after a round trip the value is whatever the payload carries.
        /// </summary>
        private FieldFilter _FieldFilter = new FieldFilter();
        /// <summary>
        /// Only the range and this FieldFilter take part in Equals and GetHashCode; Lang, OrderBy
        /// and StrictFilter do not.
        /// </summary>
        protected override object FilterObject { get { return this.FieldFilter; } }
        [DataMember()]
        public string Lang { get; set; }
        [DataMember()]
		public List<FieldOrder> OrderBy = new List<FieldOrder>();
        
        /// <summary>
        /// Ignored by XmlSerializer like FieldFilter.Data; its pairs suit StrictMatchFields, which
        /// compares values exactly.
        /// </summary>
        [DataMember()]
		[System.Xml.Serialization.XmlIgnore()]
		public Dictionary<string, string> StrictFilter= new Dictionary<string, string>();
      
    }
}
