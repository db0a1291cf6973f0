/*
 * Defines two data-contract records, a service type and a document that carries one plus file
 * bytes, and extension methods that turn values into log text. Both classes count as equal when
 * their identifier matches, offer a Clone that copies every field, and build multi-line text in
 * ToString. ToString passes each field through a ToLog overload, so a missing value prints as
 * "null". The compiler picks the ToLog overload from each property's declared type, and
 * ServiceInfo falls back to the object overload.
 */
using System.Runtime.Serialization;

namespace Reporter.Dom
{
    [DataContract]
    public class ServiceTypeInfo
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Code { get; set; }

        /// <summary>
        /// Only Id is compared, so two instances with Id 5 but different Name or Code are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var info = obj as ServiceTypeInfo;
            if (info == null)
                return false;

            return Id == info.Id;
        }

        /// <summary>
        /// The members are an int and two immutable strings, so setting a property on the copy
        /// never changes the original.
        /// </summary>
        public ServiceTypeInfo Clone()
        {
            var info = new ServiceTypeInfo();
            info.Id = Id;
            info.Name = Name;
            info.Code = Code;

            return info;
        }

        /// <summary>
        /// The text starts with a line break before the header, so when it is nested inside
        /// DocumentInfo's text the block begins on its own line.
        /// </summary>
        public override string ToString()
        {
            var str = new System.Text.StringBuilder();
            str.AppendFormat("{0}  === Service type ==={1}", System.Environment.NewLine, System.Environment.NewLine);
            str.AppendFormat("  Id = {0}{1}", Id.ToString(), System.Environment.NewLine);
            // ToLog is an extension method, so it still runs when Name is null and prints "null"
            // instead of throwing.
            str.AppendFormat("  Name = {0}{1}", Name.ToLog(), System.Environment.NewLine);
            str.AppendFormat("  Code = {0}", Code.ToLog());

            return str.ToString();
        }
    }

    [DataContract]
    public class DocumentInfo
    {
        public DocumentInfo() { }

        [DataMember]
        public ulong? DocId { get; set; }

        [DataMember]
        public ServiceTypeInfo ServiceInfo { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public byte[] FileBody { get; set; }

        [DataMember]
        public byte[] FileBodyXml { get; set; }

        [DataMember]
        public string ClientCode { get; set; }

        [DataMember]
        public int? CreatingType { get; set; }

        [DataMember]
        public int? Status { get; set; }

        [DataMember]
        public ulong? Revision { get; set; }

        [DataMember]
        public System.DateTime? DocDate { get; set; }

        [DataMember]
        public System.DateTime? CreatedDate { get; set; }

        [DataMember]
        public string Comment { get; set; }
        
        /// <summary>
        /// Only DocId is compared, and lifted equality on ulong? is true when both sides are null,
        /// so two documents with no DocId are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var info = obj as DocumentInfo;
            if (info == null)
                return false;

            return DocId == info.DocId ;
        }

        public DocumentInfo Clone()
        {
            var old = new DocumentInfo();
            old.ClientCode = ClientCode;
            old.Status = Status;
            old.Comment = Comment;
            old.CreatedDate = CreatedDate;
            old.CreatingType = CreatingType;
            old.DocDate = DocDate;
            old.DocId = DocId;
            // A new ServiceTypeInfo is built rather than sharing the reference, so editing the
            // copy's service type leaves the original untouched.
            old.ServiceInfo = ServiceInfo == null ? null : new ServiceTypeInfo
            {
                Id = ServiceInfo.Id,
                Name = ServiceInfo.Name,
                Code = ServiceInfo.Code
            };

            // Each byte array is duplicated rather than shared. A null body stays null, and an
            // empty array becomes a new empty array.
            if (FileBody != null)
            {
                old.FileBody = new byte[FileBody.Length];
                System.Array.Copy(FileBody, old.FileBody, FileBody.Length);
            }
            if (FileBodyXml != null)
            {
                old.FileBodyXml = new byte[FileBodyXml.Length];
                System.Array.Copy(FileBodyXml, old.FileBodyXml, FileBodyXml.Length);
            }
            
            old.FileName = FileName;
            old.Revision = Revision;

            return old;
        }

        /// <summary>
        /// FileBody and FileBodyXml are left out of the text. The dates use a day.month.year
        /// hour:minute pattern with 24-hour time.
        /// </summary>
        public override string ToString()
        {
            var str = new System.Text.StringBuilder();
            str.AppendFormat("======== Info data ========{0}", System.Environment.NewLine);
            str.AppendFormat("DocId = {0}{1}", DocId.ToLog(), System.Environment.NewLine);
            str.AppendFormat("Status = {0}{1}", Status.ToLog(), System.Environment.NewLine);
            // This resolves to the object overload, which calls ServiceTypeInfo.ToString and so
            // inserts that class's indented block here.
            str.AppendFormat("ServiceInfo = {0}{1}", ServiceInfo.ToLog(), System.Environment.NewLine);
            str.AppendFormat("FileName = {0}{1}", FileName.ToLog(), System.Environment.NewLine);
            str.AppendFormat("ClientCode = {0}{1}", ClientCode.ToLog(), System.Environment.NewLine);
            str.AppendFormat("CreatingType = {0}{1}", CreatingType.ToLog(), System.Environment.NewLine);
            str.AppendFormat("Revision = {0}{1}", Revision.ToLog(), System.Environment.NewLine);
            str.AppendFormat("DocDate = {0}{1}", DocDate.ToLog("dd.MM.yyyy HH:mm"), System.Environment.NewLine);
            str.AppendFormat("CreatedDate = {0}{1}", CreatedDate.ToLog("dd.MM.yyyy HH:mm"), System.Environment.NewLine);
            str.AppendFormat("Comment = {0}{1}", Comment.ToLog(), System.Environment.NewLine);
            return str.ToString();
        }
    }

    /// <summary>
    /// Every overload returns the same "null" marker for a missing value and otherwise returns the
    /// value's own text.
    /// </summary>
    public static class ExtendMethod
    {
        static readonly string _nullText = "null";

        public static string ToLog(this System.DateTime? obj)
        {
            if (!obj.HasValue)
                return _nullText;

            return obj.Value.ToString();
        }
        public static string ToLog(this System.DateTime? obj, string format)
        {
            if (!obj.HasValue)
                return _nullText;

            return obj.Value.ToString(format);
        }
        public static string ToLog(this long? obj)
        {
            if (!obj.HasValue)
                return _nullText;

            return obj.Value.ToString();
        }
        public static string ToLog(this ulong? obj)
        {
            if (!obj.HasValue)
                return _nullText;

            return obj.Value.ToString();
        }
        public static string ToLog(this int? obj)
        {
            if (!obj.HasValue)
                return _nullText;

            return obj.Value.ToString();
        }
        public static string ToLog(this uint? obj)
        {
            if (!obj.HasValue)
                return _nullText;

            return obj.Value.ToString();
        }
        /// <summary>
        /// An empty string also returns "null", so in the log an empty value cannot be told apart
        /// from a null one.
        /// </summary>
        public static string ToLog(this string obj)
        {
            if (string.IsNullOrEmpty(obj))
                return _nullText;
            return obj;
        }


        /// <summary>
        /// This is the fallback for types with no more specific overload. Nullable numbers and
        /// strings bind to their own overloads above because those match the declared type better.
        /// </summary>
        public static string ToLog(this object obj)
        {
            if (obj == null)
                return _nullText;

            return obj.ToString();
        }
        /// <summary>
        /// A null or zero-count list gives "null". Otherwise each item is written with AppendLine,
        /// so the result ends with a line break.
        /// </summary>
        public static string ToLog(this System.Collections.IList obj)
        {
            if (obj == null || obj.Count == 0)
                return _nullText;

            var str = new System.Text.StringBuilder();
            foreach (var item in obj)
                str.AppendLine(item.ToString());

            return str.ToString();
        }
    }
}
