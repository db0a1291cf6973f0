/*
 * Nine serializable change-set types share one base that holds an ordered list of insert, update
 * and delete actions. Each type is bound to its own XML namespace and change kind. Serialize
 * writes a set as indented XML under the namespace that GetNamespace picks for the runtime type.
 * Deserialize reads bytes back by trying each concrete type in a fixed order until one accepts
 * them. CreateOrderedList rearranges the actions so that each delete is directly followed by the
 * insert for the same target, copying the list first when the caller asks for the original to stay
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// All nine types use the root element name "changes", so the XmlRoot namespace is the only
    /// thing that tells the kinds apart when the XML is written or read.
    /// </summary>
    [XmlRoot(Namespace = BaseChange_v1_13.ns_project_changes_v1_13, ElementName = "changes")]
    public class ProjectChanges_v1_13 : BaseChange_v1_13
    {
        /// <summary>
        /// Maps this XML class to its QualeNixDocChangeKind value; each of the nine subclasses
        /// returns a different kind.
        /// </summary>
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Project;
        }
    };

    [XmlRoot(Namespace = BaseChange_v1_13.ns_accept_changes_v1_13, ElementName = "changes")]
    public class AcceptChanges_v1_13 : BaseChange_v1_13
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Accept;
        }
    };

    [XmlRoot(Namespace = BaseChange_v1_13.ns_resend_changes_v1_13, ElementName = "changes")]
    public class ResendChanges_v1_13 : BaseChange_v1_13
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Resend;
        }
    };

    [XmlRoot(Namespace = BaseChange_v1_13.ns_arrived_changes_v1_13, ElementName = "changes")]
    public class ArrivedChanges_v1_13 : BaseChange_v1_13
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Arrive;
        }
    };

    [XmlRoot(Namespace = BaseChange_v1_13.ns_reviewed_changes_v1_13, ElementName = "changes")]
    public class ReviewedChanges_v1_13 : BaseChange_v1_13
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Review;
        }
    };

    [XmlRoot(Namespace = BaseChange_v1_13.ns_uncredited_changes_v1_13, ElementName = "changes")]
    public class UncreditChanges_v1_13 : BaseChange_v1_13
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Uncredit;
        }
    };

    [XmlRoot(Namespace = BaseChange_v1_13.ns_foreign_changes_v1_13, ElementName = "changes")]
    public class ForeignChanges_v1_13 : BaseChange_v1_13
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Foreign;
        }
    };

    [XmlRoot(Namespace = BaseChange_v1_13.ns_entered_changes_v1_13, ElementName = "changes")]
    public class EnteredChanges_v1_13 : BaseChange_v1_13
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Entered;
        }
    };

    [XmlRoot(Namespace = BaseChange_v1_13.ns_exited_changes_v1_13, ElementName = "changes")]
    public class ExitedChanges_v1_13 : BaseChange_v1_13
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Exited;
        }
    };

    /// <summary>
    /// Holds the action list and the XML round trip shared by all change kinds; subclasses only
    /// supply the namespace (through XmlRoot) and the kind.
    /// </summary>
    public abstract class BaseChange_v1_13 : QualeNixDocChanges
    {
        /// <summary>
        /// Each constant pairs one-to-one with a subclass, both in that subclass's XmlRoot
        /// attribute and in GetNamespace. Adding a kind means adding a constant, the attribute, a
        /// GetNamespace branch and an entry in the type array in Deserialize.
        /// </summary>
        public const string ns_project_changes_v1_13 = "uz:rwc:document:project:1.13";
        public const string ns_accept_changes_v1_13 = "uz:rwc:document:accepted:1.13";
        public const string ns_resend_changes_v1_13 = "uz:rwc:document:resend:1.13";
        public const string ns_arrived_changes_v1_13 = "uz:rwc:document:arrived:1.13";
        public const string ns_reviewed_changes_v1_13 = "uz:rwc:document:reviewed:1.13";
        public const string ns_uncredited_changes_v1_13 = "uz:rwc:document:uncredited:1.13";
        public const string ns_foreign_changes_v1_13 = "uz:rwc:document::foreign:1.13";
        public const string ns_entered_changes_v1_13 = "uz:rwc:document::entered:1.13";
        public const string ns_exited_changes_v1_13 = "uz:rwc_document::exited:1.13";

        /// <summary>
        /// The three XmlElement attributes let one list hold mixed action classes. On read, the
        /// element name (insert, update or delete) picks the class; on write, the runtime class
        /// picks the name. List order follows document order, and CreateOrderedList depends on
        /// those positions.
        /// </summary>
        [XmlElement(ElementName = "insert", Type = typeof(InsertAction_v1_13))]
        [XmlElement(ElementName = "update", Type = typeof(UpdateAction_v1_13))]
        [XmlElement(ElementName = "delete", Type = typeof(DeleteAction_v1_13))]
        public List<CorrectAction_v1_13> actions;

        /// <summary>
        /// Returns the raw bytes in the given encoding; omitXmlDeclaration controls whether the
        /// leading &lt;?xml ...?&gt; header is written.
        /// </summary>
        public byte[] Serialize(Encoding encoding, bool omitXmlDeclaration)
        {
            string ns = GetNamespace(GetType());
            XmlSerializerNamespaces ns_for_changes_xml_writer = new XmlSerializerNamespaces();
            // Registering the namespace under an empty prefix makes it the default xmlns on the
            // root, so the output reads <changes xmlns="..."> rather than using a generated
            // prefix.
            ns_for_changes_xml_writer.Add("", ns);
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = omitXmlDeclaration;
            settings.Encoding = encoding;

            using (MemoryStream stream = new MemoryStream())
                using (XmlWriter changes_xml_writer = XmlWriter.Create(stream, settings))
            {
                // The serializer is requested for the runtime subclass rather than the base, so
                // the XmlRoot namespace of that subclass governs the root element.
                XmlSerializer s = XmlParser.GetXmlSerializer(GetType(), ns);
                s.Serialize(changes_xml_writer, this, ns_for_changes_xml_writer);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Tries the nine types in the listed order and returns the first successful result. The
        /// exception filter swallows failures for every type except the last one
        /// (ExitedChanges_v1_13). An error from the last attempt therefore reaches the caller
        /// unchanged, and that is the error reported for unreadable input.
        /// </summary>
        public static BaseChange_v1_13 Deserialize(byte[] bytes)
        {
            Type[] types = new Type[] { 
        typeof(ProjectChanges_v1_13), 
        typeof(AcceptChanges_v1_13), 
        typeof(ResendChanges_v1_13),
        typeof(ArrivedChanges_v1_13),
        typeof(ReviewedChanges_v1_13),
        typeof(UncreditChanges_v1_13),
        typeof(ForeignChanges_v1_13),
        typeof(EnteredChanges_v1_13),
        typeof(ExitedChanges_v1_13)
      };

            using (MemoryStream ms = new MemoryStream(bytes))
            {
                foreach (Type type in types)
                {
                    // A failed attempt can leave the stream part-way through the data, so each
                    // attempt rewinds to the start; without this, later types would read from the
                    // middle.
                    ms.Seek(0, SeekOrigin.Begin);

                    XmlSerializer xml_serializer = XmlParser.GetXmlSerializer(type, null);
                    try
                    {
                        return (BaseChange_v1_13)xml_serializer.Deserialize(ms);
                    }
                    catch when (type != types[types.Length - 1])
                    { }
                }

                throw new Exception("Can't deserialize qualenix_doc changes");
            }
        }

        /// <summary>
        /// Matches the exact runtime type with ==, so a further subclass of one of these types is
        /// not recognised and ends at the exception below.
        /// </summary>
        public static string GetNamespace(Type type_of_change)
        {
            if (type_of_change == typeof(ProjectChanges_v1_13))
            {
                return ns_project_changes_v1_13;
            }
            if (type_of_change == typeof(AcceptChanges_v1_13))
            {
                return ns_accept_changes_v1_13;
            }
            if (type_of_change == typeof(ResendChanges_v1_13))
            {
                return ns_resend_changes_v1_13;
            }
            if (type_of_change == typeof(ArrivedChanges_v1_13))
            {
                return ns_arrived_changes_v1_13;
            }
            if (type_of_change == typeof(ReviewedChanges_v1_13))
            {
                return ns_reviewed_changes_v1_13;
            }
            if (type_of_change == typeof(UncreditChanges_v1_13))
            {
                return ns_uncredited_changes_v1_13;
            }
            if (type_of_change == typeof(ForeignChanges_v1_13))
            {
                return ns_foreign_changes_v1_13;
            }
            if (type_of_change == typeof(EnteredChanges_v1_13))
            {
                return ns_entered_changes_v1_13;
            }
            if (type_of_change == typeof(ExitedChanges_v1_13))
            {
                return ns_exited_changes_v1_13;
            }

            throw new Exception("unknown kind of change");
        }

        internal void Optimize()
        {
            if (actions != null && actions.Count < 2) { return; }
        }

        /// <summary>
        /// Scans forward from start_pos and returns the index of the first element whose exact type
        /// is InsertAction_v1_13 and whose target string equals the delete's target, or -1 if there
        /// is none. For example, with [delete A, update B, insert A] and start_pos 1, it returns 2.
        /// </summary>
        private int FindCorrespondedInsert(DeleteAction_v1_13 delete, List<CorrectAction_v1_13> actions, int start_pos)
        {
            for (int i = start_pos; i < actions.Count; i++)
            {
                if (actions[i].GetType() == typeof(InsertAction_v1_13))
                {
                    InsertAction_v1_13 insert = (InsertAction_v1_13)actions[i];
                    if (delete.target == insert.target) { return i; }
                }
            }
            return -1;
        }

        /// <summary>
        /// Turns both payloads into UTF-8 XML and loads them as DOM trees, then compares the two
        /// root elements with the strict check.
        /// </summary>
        private bool HasOnlyNewOrUpdatedData(DeleteAction_v1_13 delete, InsertAction_v1_13 insert)
        {
            XmlDocument delete_data = new XmlDocument();
            using (MemoryStream ms = new MemoryStream(delete.data.Serialize(Encoding.UTF8))) { delete_data.Load(ms); }

            XmlDocument insert_data = new XmlDocument();
            using (MemoryStream ms = new MemoryStream(insert.data.Serialize(Encoding.UTF8))) { insert_data.Load(ms); }

            return HasOnlyNewOrUpdatedTags(delete_data.DocumentElement, insert_data.DocumentElement, true);
        }

        /// <summary>
        /// Walks the two child lists in parallel. When names match, it recurses (always strictly)
        /// and advances both indexes; otherwise it skips only the new child, treating it as added.
        /// The result is true only if every previous child was matched in order. For example, prev
        /// [A,B] and new [A,X,B] match A, skip X, match B and yield true without strong_check; with
        /// strong_check, the child counts 2 and 3 give false.
        /// </summary>
        private bool HasOnlyNewOrUpdatedTags(XmlElement prev_tag, XmlElement new_tag, bool strong_check)
        {
            if (prev_tag.Name != new_tag.Name) { return false; }

            if (!HasOnlyNewOrUpdatedAttributes(prev_tag, new_tag, strong_check)) { return false; }

            int prev_tag_i = 0;
            int tag_i = 0;

            prev_tag_i = 0;
            tag_i = 0;
            while (prev_tag_i < prev_tag.ChildNodes.Count && tag_i < new_tag.ChildNodes.Count)
            {
                if (strong_check)
                {
                    /* STRONG */
                    if (prev_tag.ChildNodes.Count != new_tag.ChildNodes.Count) { return false; }
                }
                if (prev_tag_i >= prev_tag.ChildNodes.Count && tag_i < new_tag.ChildNodes.Count)
                {
                    return true;
                }
                if (tag_i >= new_tag.ChildNodes.Count && prev_tag_i < prev_tag.ChildNodes.Count)
                {
                    return false;
                }

                XmlElement prev_child = (XmlElement)prev_tag.ChildNodes[prev_tag_i];
                XmlElement child = (XmlElement)new_tag.ChildNodes[tag_i];

                if (prev_child.Name == child.Name)
                {
                    if (!HasOnlyNewOrUpdatedTags(prev_child, child, true)) { return false; }
                    prev_tag_i++;
                    tag_i++;
                }
                else
                {
                    tag_i++;
                }
            }

            return prev_tag_i == prev_tag.ChildNodes.Count;
        }

        /// <summary>
        /// Compares attribute names only, never their values. With no previous attributes the
        /// result is true; if the previous element has attributes but the new one has none, it is
        /// false. In strict mode the counts must be equal and every pair must match in order. For
        /// example, prev [a,b] and new [a,c] match a, then skip c, leaving indexes 1 and 2, so the
        /// result is false.
        /// </summary>
        private bool HasOnlyNewOrUpdatedAttributes(XmlElement prev_tag, XmlElement new_tag, bool strong_check)
        {
            if (!prev_tag.HasAttributes) { return true; }
            if (!new_tag.HasAttributes) { return false; }
            if (strong_check)
            {
                if (prev_tag.Attributes.Count != new_tag.Attributes.Count) { return false; }
            }

            int prev_tag_i = 0;
            int tag_i = 0;

            prev_tag_i = 0;
            tag_i = 0;
            while (prev_tag_i < prev_tag.Attributes.Count && tag_i < new_tag.Attributes.Count)
            {
                if (prev_tag_i >= prev_tag.Attributes.Count && tag_i < new_tag.Attributes.Count)
                {
                    return true;
                }
                if (tag_i >= new_tag.Attributes.Count && prev_tag_i < prev_tag.Attributes.Count)
                {
                    return false;
                }

                XmlAttribute prev_child = prev_tag.Attributes[prev_tag_i];
                XmlAttribute child = new_tag.Attributes[tag_i];

                if (prev_child.Name == child.Name)
                {
                    prev_tag_i++;
                    tag_i++;
                }
                else
                {
                    tag_i++;
                }
            }

            if (strong_check)
            {
                return prev_tag_i == tag_i;
            }
            else
            {
                return prev_tag_i == prev_tag.Attributes.Count;
            }
        }

        /// <summary>
        /// When create_new_if_will_be_modified is true, the first move copies every action into a
        /// new list so this.actions stays untouched; later moves then work on that copy. When it is
        /// false, moves are made directly in this.actions. If no move is needed, the method returns
        /// this.actions itself. For example, [delete A, update B, insert A] becomes [delete A,
        /// insert A, update B].
        /// </summary>
        internal List<CorrectAction_v1_13> CreateOrderedList(bool create_new_if_will_be_modified)
        {
            bool ordered = !create_new_if_will_be_modified;
            List<CorrectAction_v1_13> actions = this.actions;
            for (int i = 0; i < actions.Count; i++)
            {
                DeleteAction_v1_13 delete = actions[i] as DeleteAction_v1_13;
                if (delete != null)
                {
                    int ins_pos = FindCorrespondedInsert(delete, actions, i + 1);
                    if (ins_pos != -1)
                    {
                        InsertAction_v1_13 insert = (InsertAction_v1_13)actions[ins_pos];
                        // An insert that already sits at i + 1 is left where it is, so an already
                        // ordered list is neither copied nor changed.
                        if (delete.target == insert.target && ins_pos != (i + 1))
                        {
                            if (!ordered)
                            {
                                actions = new List<CorrectAction_v1_13>();
                                foreach (CorrectAction_v1_13 action in this.actions)
                                {
                                    actions.Add(action.Clone());
                                }
                            }
                            actions.RemoveAt(ins_pos);
                            // A clone of the insert is put back in place of the removed one, so
                            // the result never shares that insert object with the list it was
                            // taken from.
                            actions.Insert(i + 1, insert.Clone());
                            ordered = true;
                        }
                    }
                }
            }
            return actions;
        }
    }
}
