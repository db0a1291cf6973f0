/*
 * Defines version 1.4 change sets: XML documents with a root element "changes" whose namespace
 * names the kind of change, holding an ordered list of insert, update and delete actions. Each
 * action has a slash-separated target path and a data tag; Apply edits a caller-supplied
 * XmlDocument in place through the DOM and returns that same document. To work on a data tag as
 * DOM, the code serializes it to UTF-8 with BaseOTPRTag_v1_4.Serialize and reloads the bytes into
 * an XmlDocument. Change sets are written with XmlSerializer for their own runtime type and read
 * back by trying each kind in turn. CreateOrderedList moves each insert next to the delete that
 * shares its target.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// Base of the nine change-set kinds; a subclass supplies only its XmlRoot namespace and its
    /// GetOperation result, and everything else is shared here.
    /// </summary>
    public abstract class BaseChange_v1_4: QualeNixDocChanges
    {
        /// <summary>
        /// Root namespaces, one per change kind: the subclasses' XmlRoot attributes, GetNamespace
        /// and Serialize all use these constants, and Deserialize tells the kinds apart only by
        /// them.
        /// </summary>
        public const string ns_project_changes_v1_4 = "uz:rwc:document:project:1.4";
        public const string ns_accept_changes_v1_4 = "uz:rwc:document:accepted:1.4";
        public const string ns_resend_changes_v1_4 = "uz:rwc:document:resend:1.4";
        public const string ns_arrived_changes_v1_4 = "uz:rwc:document:arrived:1.4";
        public const string ns_reviewed_changes_v1_4 = "uz:rwc:document:reviewed:1.4";
        public const string ns_uncredited_changes_v1_4 = "uz:rwc:document:uncredited:1.4";
        public const string ns_foreign_changes_v1_4 = "uz:rwc:document::foreign:1.4";
        public const string ns_entered_changes_v1_4 = "uz:rwc:document::entered:1.4";
        public const string ns_exited_changes_v1_4 = "uz:rwc_document::exited:1.4";

        /// <summary>
        /// The element name picks the action type on both read and write, and list order follows
        /// document order; CreateOrderedList is the only member here that reorders it.
        /// </summary>
        [XmlElement("insert", typeof(InsertAction_v1_4))]
        [XmlElement("update", typeof(UpdateAction_v1_4))]
        [XmlElement("delete", typeof(DeleteAction_v1_4))]
        public List<CorrectAction_v1_4> actions;

        /// <summary>
        /// Writes this change set as indented XML in the given encoding, with the kind's namespace
        /// as the default (unprefixed) namespace; GetNamespace throws for any type it does not
        /// list.
        /// </summary>
        public byte[] Serialize(Encoding encoding, bool omitXmlDeclaration)
        {
            string ns_change = GetNamespace(GetType());
            XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();
            // Mapping the empty prefix makes the kind's namespace the default one, so elements are
            // written without a prefix.
            xmlns.Add("", ns_change);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = omitXmlDeclaration;
            settings.Encoding = encoding;
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                {
                    // Passing the namespace as the serializer's default puts every element that
                    // has no namespace of its own into the kind's namespace.
                    XmlSerializer serializer = new XmlSerializer(GetType(), ns_change);
                    serializer.Serialize(writer, this, xmlns);
                    return stream.ToArray();
                }
            }
        }

        /// <summary>
        /// Tries the nine kinds in the order listed and returns the first that reads the bytes
        /// without an exception, so the root element's namespace decides the resulting type.
        /// </summary>
        public static BaseChange_v1_4 Deserialize(byte[] bytes)
        {
            Type[] types = { typeof(ProjectChanges_v1_4), typeof(AcceptChanges_v1_4), typeof(ResendChanges_v1_4),
                typeof(ArrivedChanges_v1_4), typeof(ReviewedChanges_v1_4), typeof(UncreditChanges_v1_4), typeof(ForeignChanges_v1_4), typeof(EnteredChanges_v1_4), typeof(ExitedChanges_v1_4)};

            using (System.IO.MemoryStream stream = new System.IO.MemoryStream(bytes))
            {
                foreach (Type type in types)
                {
                    // Each failed attempt may have advanced the stream, so every try starts again
                    // from byte 0.
                    stream.Seek(0, System.IO.SeekOrigin.Begin);
                    XmlSerializer serializer = new XmlSerializer(type);
                    try
                    {
                        // XmlSerializer throws when the root element's name or namespace differs
                        // from the type's XmlRoot, which is what makes the non-matching kinds
                        // fail.
                        BaseChange_v1_4 change_v_1_4 = (BaseChange_v1_4)serializer.Deserialize(stream);
                        return change_v_1_4;
                    }
                    catch
                    {
                        // Failures on earlier kinds are swallowed; a failure on the last kind is
                        // rethrown, so the caller sees only the exception from the
                        // ExitedChanges_v1_4 attempt.
                        if (type == types[types.Length - 1])
                            throw;
                    }
                }
            }
            throw new Exception("Can't deserialize qualenix_doc changes");
        }

        /// <summary>
        /// Compares exact types, so BaseChange_v1_4 itself and any type not listed here fall
        /// through to the exception.
        /// </summary>
        public static string GetNamespace(Type type_of_change)
        {
            if (type_of_change == typeof(ProjectChanges_v1_4))
                return ns_project_changes_v1_4;
            if (type_of_change == typeof(AcceptChanges_v1_4))
                return ns_accept_changes_v1_4;
            if (type_of_change == typeof(ResendChanges_v1_4))
                return ns_resend_changes_v1_4;
            if (type_of_change == typeof(ArrivedChanges_v1_4))
                return ns_arrived_changes_v1_4;
            if (type_of_change == typeof(ReviewedChanges_v1_4))
                return ns_reviewed_changes_v1_4;
            if (type_of_change == typeof(UncreditChanges_v1_4))
                return ns_uncredited_changes_v1_4;
            if (type_of_change == typeof(ForeignChanges_v1_4))
                return ns_foreign_changes_v1_4;
            if (type_of_change == typeof(EnteredChanges_v1_4))
                return ns_entered_changes_v1_4;
            if (type_of_change == typeof(ExitedChanges_v1_4))
                return ns_exited_changes_v1_4;
            throw new Exception("unknown kind of change");
        }

        internal void Optimize()
        {
            if (actions != null && actions.Count < 2) return;

        }

        /// <summary>
        /// Returns the index of the first InsertAction_v1_4 at or after start_pos whose target
        /// string equals the delete's, or -1 if there is none; for example, with a delete at 0 and
        /// an insert for the same target at 3, the call with start_pos 1 returns 3.
        /// </summary>
        private int FindCorrespondedInsert(DeleteAction_v1_4 delete, List<CorrectAction_v1_4> actions, int start_pos)
        {
            for (int i = start_pos; i < actions.Count; i++)
            {
                // Matches on the exact runtime type, not via a cast, so only plain inserts count.
                if (actions[i].GetType() == typeof(InsertAction_v1_4))
                {
                    InsertAction_v1_4 insert = (InsertAction_v1_4)actions[i];
                    if (delete.target == insert.target)
                        return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Both actions must carry data, since each tag is serialized and reloaded into its own
        /// XmlDocument so the two root elements can be compared as DOM.
        /// </summary>
        private bool HasOnlyNewOrUpdatedData(DeleteAction_v1_4 delete, InsertAction_v1_4 insert)
        {
            XmlDocument delete_doc = new XmlDocument();
            XmlDocument insert_doc = new XmlDocument();

            using (System.IO.MemoryStream stream = new System.IO.MemoryStream(delete.data.Serialize(Encoding.UTF8)))
            {
                delete_doc.Load(stream);
            }

            using (System.IO.MemoryStream stream = new System.IO.MemoryStream(insert.data.Serialize(Encoding.UTF8)))
            {
                insert_doc.Load(stream);
            }

            // The top-level comparison is strict: matching child and attribute counts are required
            // at the root as well.
            return HasOnlyNewOrUpdatedTags(delete_doc.DocumentElement, insert_doc.DocumentElement, true);
        }

        /// <summary>
        /// True when new_tag has the same name as prev_tag and every child of prev_tag can be
        /// matched, in order, to a same-named child of new_tag, recursively; unmatched children of
        /// new_tag are skipped. Example without the strict check: prev children A,B and new
        /// children A,X,B give A=A, X skipped, B=B, i=2, so the result is true.
        /// </summary>
        private bool HasOnlyNewOrUpdatedTags(XmlElement prev_tag, XmlElement new_tag, bool strong_check)
        {
            if (prev_tag.Name != new_tag.Name)
                return false;

            if (!HasOnlyNewOrUpdatedAttributes(prev_tag, new_tag, strong_check))
                return false;

            int i = 0, j = 0;
            i = 0; j = 0;
            while (i < prev_tag.ChildNodes.Count && j < new_tag.ChildNodes.Count)
            {
                // Under strong_check, different child counts fail at once, but only when both
                // elements have at least one child, because the loop does not run otherwise.
                if (strong_check && (prev_tag.ChildNodes.Count != new_tag.ChildNodes.Count))
                    return false;

                if (i >= prev_tag.ChildNodes.Count && j < new_tag.ChildNodes.Count)
                    return true;

                if (j >= new_tag.ChildNodes.Count && i < prev_tag.ChildNodes.Count)
                    return false;

                // Children are assumed to be elements; a text or other node here makes the cast
                // throw.
                XmlElement prev_child = (XmlElement)prev_tag.ChildNodes[i];
                XmlElement new_child = (XmlElement)new_tag.ChildNodes[j];

                // Matched children are compared strictly whatever strong_check is for this level;
                // a name mismatch skips only the new child.
                if (prev_child.Name == new_child.Name)
                {
                    if (!HasOnlyNewOrUpdatedTags(prev_child, new_child, true))
                        return false;

                    i++;
                    j++;
                }
                else
                    j++;
            }

            // True only if every child of prev_tag found a partner; if prev_tag has no children
            // this is true whatever new_tag holds.
            return i == prev_tag.ChildNodes.Count;
        }

        /// <summary>
        /// Compares attribute names only, never values, so a changed value still counts as
        /// "updated"; names must appear in the same relative order.
        /// </summary>
        private bool HasOnlyNewOrUpdatedAttributes(XmlElement prev_tag, XmlElement new_tag, bool strong_check)
        {
            // An element with no attributes before accepts any attributes after, while losing all
            // of them fails.
            if (!prev_tag.HasAttributes)
                return true;

            if (!new_tag.HasAttributes)
                return false;

            if (strong_check && prev_tag.Attributes.Count != new_tag.Attributes.Count)
                return false;

            int i = 0, j = 0;
            i = 0; j = 0;
            // Same ordered two-pointer scan as for child elements: equal names advance both
            // indexes, otherwise only the new side moves on.
            while (i < prev_tag.Attributes.Count && j < new_tag.Attributes.Count)
            {
                if (i >= prev_tag.Attributes.Count && j < new_tag.Attributes.Count)
                    return true;

                if (j >= new_tag.Attributes.Count && i < prev_tag.Attributes.Count)
                    return false;

                XmlAttribute prev_attribute = prev_tag.Attributes[i];
                XmlAttribute new_attribute = new_tag.Attributes[j];

                if (prev_attribute.Name == new_attribute.Name)
                {
                    i++;
                    j++;
                }
                else
                    j++;
            }

            // With equal counts, i equals j only if no attribute was skipped; for example prev
            // {a,b} and new {a,c} end with i=1 and j=2, so the result is false.
            if (strong_check)
                return i == j;

            return i == prev_tag.Attributes.Count;
        }

        /// <summary>
        /// Moves each insert that targets the same path as an earlier delete so that it sits right
        /// after that delete. Example: D(x), U(y), I(x) becomes D(x), I(x), U(y). Passing true
        /// leaves this.actions untouched by working on clones; passing false reorders this.actions
        /// itself. The actions list must not be null.
        /// </summary>
        internal List<CorrectAction_v1_4> CreateOrderedList(bool create_new_if_will_be_modified)
        {

            // True means the list may be edited as it is: either the caller allowed in-place
            // changes or a private copy already exists.
            bool new_created = !create_new_if_will_be_modified;
            List<CorrectAction_v1_4> new_list = this.actions;
            for (int i = 0; i < new_list.Count; i++)
            {
                DeleteAction_v1_4 delete = new_list[i] as DeleteAction_v1_4;
                if (delete != null)
                {

                    // Only inserts after the delete are considered, so an insert that already
                    // comes before its delete is left where it is.
                    int insert_pos = FindCorrespondedInsert(delete, new_list, i + 1);
                    if (insert_pos != -1)
                    {
                        InsertAction_v1_4 insert = (InsertAction_v1_4)new_list[insert_pos];

                        if (delete.target == insert.target
                            && insert_pos != i + 1)
                        {
                            if (!new_created)
                            {
                                // The copy is made lazily, on the first move, so a list that needs
                                // no reordering is returned as this.actions without cloning.
                                new_list = new List<CorrectAction_v1_4>();
                                foreach (CorrectAction_v1_4 action in this.actions)
                                {
                                    new_list.Add(action.Clone());
                                }
                                new_created = true;
                            }

                            // insert_pos is always greater than i + 1 here, so removing it first
                            // leaves position i + 1 unchanged for the Insert call.
                            new_list.RemoveAt(insert_pos);
                            new_list.Insert(i + 1, insert.Clone());
                        }
                    }
                }
            }

            return new_list;
        }
    }

    /// <summary>
    /// Every kind uses the same root name "changes"; only the namespace differs, and that
    /// difference is what Deserialize depends on.
    /// </summary>
    [XmlRoot("changes", Namespace = BaseChange_v1_4.ns_project_changes_v1_4)]
    public class ProjectChanges_v1_4 : BaseChange_v1_4
    {
        /// <summary>
        /// Maps this kind to its QualeNixDocChangeKind value; each of the nine subclasses differs
        /// from the others only here and in its XmlRoot namespace.
        /// </summary>
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Project;
        }
    }

    [XmlRoot("changes", Namespace = BaseChange_v1_4.ns_accept_changes_v1_4)]
    public class AcceptChanges_v1_4 : BaseChange_v1_4
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Accept;
        }
    }

    [XmlRoot("changes", Namespace = BaseChange_v1_4.ns_resend_changes_v1_4)]
    public class ResendChanges_v1_4 : BaseChange_v1_4
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Resend;
        }
    }

    [XmlRoot("changes", Namespace = BaseChange_v1_4.ns_arrived_changes_v1_4)]
    public class ArrivedChanges_v1_4 : BaseChange_v1_4
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Arrive;
        }
    }

    [XmlRoot("changes", Namespace = BaseChange_v1_4.ns_reviewed_changes_v1_4)]
    public class ReviewedChanges_v1_4 : BaseChange_v1_4
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Review;
        }
    }

    [XmlRoot("changes", Namespace = BaseChange_v1_4.ns_uncredited_changes_v1_4)]
    public class UncreditChanges_v1_4 : BaseChange_v1_4
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Uncredit;
        }
    }

    [XmlRoot("changes", Namespace = BaseChange_v1_4.ns_foreign_changes_v1_4)]
    public class ForeignChanges_v1_4 : BaseChange_v1_4
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Foreign;
        }
    }

    [XmlRoot("changes", Namespace = BaseChange_v1_4.ns_entered_changes_v1_4)]
    public class EnteredChanges_v1_4 : BaseChange_v1_4
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Entered;
        }
    }

    [XmlRoot("changes", Namespace = BaseChange_v1_4.ns_exited_changes_v1_4)]
    public class ExitedChanges_v1_4 : BaseChange_v1_4
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Exited;
        }
    }

    /// <summary>
    /// One edit step: target is a slash-separated element path relative to the document, and data
    /// is the tag whose element name selects its concrete type.
    /// </summary>
    public abstract class CorrectAction_v1_4
    {
        [XmlAttribute]
        public string target;
        /// <summary>
        /// The element name chooses the tag class on read and write, so every tag type an action
        /// may carry must be listed here.
        /// </summary>
        [XmlElement("PAY", typeof(OTPR_PAY_v1_4))]
        [XmlElement("JOINT", typeof(OTPR_JOINT_v1_4))]
        [XmlElement("CIM_INFO", typeof(OTPR_CIM_INFO_v1_4))]
        [XmlElement("COLLECT_V", typeof(OTPR_COLLECT_V_v1_4))]
        [XmlElement("PAY_V", typeof(OTPR_PAY_V_v1_4))]
        [XmlElement("PEREADR_INFO", typeof(OTPR_PEREADR_INFO_v1_4))]
        [XmlElement("ROUTE", typeof(OTPR_ROUTE_v1_4))]
        [XmlElement("ROUTE_LOC", typeof(OTPR_ROUTE_LOC_v1_4))]
        [XmlElement("RW_STAT", typeof(OTPR_RW_STATMENT_v1_4))]
        [XmlElement("PL", typeof(OTPR_PL_v1_4))]
        [XmlElement("SCHEMA", typeof(OTPR_SCHEMA_v1_4))]
        [XmlElement("PL_LOC", typeof(OTPR_PL_LOC_v1_4))]
        [XmlElement("SENDER_DOC", typeof(OTPR_SENDER_DOC_v1_4))]
        [XmlElement("REFUSE_EPD", typeof(OTPR_REFUSE_EPD_v1_4))]
        [XmlElement("PAY_K", typeof(OTPR_PAY_K_v1_4))]
        [XmlElement("JOINT_LOC", typeof(OTPR_JOINT_LOC_v1_4))]
        [XmlElement("OTPRDP", typeof(OTPR_DP_v1_4))]
        [XmlElement("OTPRDP_LOC", typeof(OTPR_DP_LOC_v1_4))]
        [XmlElement("PAC", typeof(OTPR_PAC_v1_4))]
        [XmlElement("SEND_STAT", typeof(OTPR_SENDER_STATMENT_v1_4))]
        [XmlElement("COLLECT_K", typeof(OTPR_COLLECT_K_v1_4))]
        [XmlElement("ZPU_K", typeof(OTPR_ZPU_K_v1_4))]
        [XmlElement("SPEC_COND", typeof(OTPR_SPEC_COND_v1_4))]
        [XmlElement("SHTEMPEL", typeof(OTPR_SHTEMPEL_v1_4))]
        [XmlElement("VAGON", typeof(OTPR_WAGON_v1_4))]
        [XmlElement("TAKS", typeof(OTPR_TAKS_v1_4))]
        [XmlElement("TEXT", typeof(OTPR_TEXT_v1_4))]
        [XmlElement("TOOLS", typeof(OTPR_TOOLS_v1_4))]
        [XmlElement("PEREGR_V", typeof(OTPR_PEREGR_v1_4))]
        [XmlElement("ZPU_V", typeof(OTPR_ZPU_V_v1_4))]
        [XmlElement("OTPR", typeof(OTPR_v1_4))]
        [XmlElement("ACTS", typeof(OTPR_ACT_v1_4))]
        [XmlElement("CLIENT", typeof(OTPR_CLIENT_v1_4))]
        [XmlElement("CLIENT_LOC", typeof(OTPR_CLIENT_LOC_v1_4))]
        [XmlElement("CONT", typeof(OTPR_CONTAINER_v1_4))]
        [XmlElement("COM_COND", typeof(OTPR_COMMERCIAL_CONDITION_v1_4))]
        public BaseOTPRTag_v1_4 data;

        /// <summary>
        /// Used by CorrectTarget to put a prefix on every path step.
        /// </summary>
        private static string m_slash = "/";
        private static string m_slash_with_target = "/target:";

        /// <summary>
        /// Apply edits the given document and returns it; Clone builds a new action with the same
        /// target and a data tag rebuilt from serialized bytes.
        /// </summary>
        internal abstract XmlDocument Apply(XmlDocument otpr);
        internal abstract CorrectAction_v1_4 Clone();

        /// <summary>
        /// Turns "OTPR/VAGON" into "target:OTPR/target:VAGON". In XPath 1.0 an unprefixed name
        /// matches only elements with no namespace, so each step needs the "target" prefix that
        /// Apply binds to the document's namespace.
        /// </summary>
        protected string CorrectTarget(string target)
        {
            return "target:" + target.Replace(m_slash, m_slash_with_target);
        }
    }

    /// <summary>
    /// Removes the element at target, or only the attributes named in data when data has
    /// attributes.
    /// </summary>
    public class DeleteAction_v1_4 : CorrectAction_v1_4
    {
        internal override XmlDocument Apply(XmlDocument otpr)
        {
            XmlNamespaceManager ns_mngr = new XmlNamespaceManager(otpr.NameTable);
            // Binds the "target" prefix used by CorrectTarget to the document element's namespace.
            ns_mngr.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

            XmlNodeList target_nodes = otpr.SelectNodes(CorrectTarget(this.target), ns_mngr);
            // The path must match exactly one node: both zero and several matches throw before
            // anything is changed.
            if (target_nodes.Count == 0)
                throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + this.target + "'");
            if (target_nodes.Count != 1)
                throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + this.target + "'");

            XmlElement tag_to_delete = (XmlElement)target_nodes.Item(0);
            XmlElement data_to_delete = null;
            if (this.data != null)
            {
                XmlDocument data_doc = new XmlDocument();
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream(this.data.Serialize(Encoding.UTF8)))
                {
                    data_doc.Load(stream);
                }
                data_to_delete = data_doc.DocumentElement;
            }

            // Attributes are removed by name; the values in data are ignored.
            if (data_to_delete != null && data_to_delete.HasAttributes)
            {
                foreach (XmlAttribute attr in data_to_delete.Attributes)
                    tag_to_delete.RemoveAttribute(attr.Name);
                // An element left with no attributes is removed as well, so deleting its last
                // attributes deletes the element.
                if (!tag_to_delete.HasAttributes)
                    tag_to_delete.ParentNode.RemoveChild(tag_to_delete);
            }
            else
            {
                // Without data, or with data that has no attributes, the whole element is removed,
                // along with all of its children.
                tag_to_delete.ParentNode.RemoveChild(tag_to_delete);
            }

            return otpr;
        }

        /// <summary>
        /// Data is optional for a delete, so it is rebuilt only when present, by serializing it and
        /// reading the bytes back with OTPR_v1_4.DeserializeTag.
        /// </summary>
        internal override CorrectAction_v1_4 Clone()
        {
            CorrectAction_v1_4 action_clone = new DeleteAction_v1_4();
            action_clone.target = this.target;
            if (this.data != null)
                action_clone.data = OTPR_v1_4.DeserializeTag(this.data.Serialize(Encoding.UTF8));
            return action_clone;
        }
    }

    /// <summary>
    /// Overwrites attributes of the element at target and of its direct children with those carried
    /// in data.
    /// </summary>
    public class UpdateAction_v1_4 : CorrectAction_v1_4
    {
        internal override CorrectAction_v1_4 Clone()
        {
            CorrectAction_v1_4 action_clone = new UpdateAction_v1_4();
            action_clone.target = this.target;
            action_clone.data = OTPR_v1_4.DeserializeTag(this.data.Serialize(Encoding.UTF8));
            return action_clone;
        }

        internal override XmlDocument Apply(XmlDocument otpr)
        {
            XmlNamespaceManager ns_mngr = new XmlNamespaceManager(otpr.NameTable);
            ns_mngr.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

            XmlNodeList target_nodes = otpr.SelectNodes(CorrectTarget(this.target), ns_mngr);

            // A path with no match is turned into an insert of the same data; that
            // InsertAction_v1_4 uses this action's data object directly.
            if (target_nodes.Count == 0)
            {
                return new InsertAction_v1_4() { target = this.target, data = this.data }.Apply(otpr);
            }

            if (target_nodes.Count != 1)
                throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + this.target + "'");

            XmlElement target_tag = (XmlElement)target_nodes.Item(0);

            XmlDocument change_doc = new XmlDocument();
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream(this.data.Serialize(Encoding.UTF8)))
            {
                change_doc.Load(stream);
            }
            XmlElement change_tag = change_doc.DocumentElement;

            // The root attributes of data are applied to the matched element first.
            this.Apply(otpr, target_tag, change_tag);

            // Only one level down is handled: grandchildren in data are ignored, and children the
            // target does not already have are not created.
            if (change_tag.HasChildNodes)
                foreach (XmlElement child_tag in change_tag.ChildNodes)
                {
                    // Looks up the first child of the target with the same local name in the
                    // target's own namespace; the namespace of data is not used.
                    XmlElement target_child_tag = target_tag[child_tag.LocalName, target_tag.NamespaceURI];
                    if (target_child_tag != null)
                        this.Apply(otpr, target_child_tag, child_tag);
                }


            return otpr;
        }

        /// <summary>
        /// Copies attributes from change_tag onto otpr_tag; attributes of otpr_tag that change_tag
        /// lacks are kept.
        /// </summary>
        private void Apply(XmlDocument otpr_doc, XmlElement otpr_tag, XmlElement change_tag)
        {
            if (change_tag.HasAttributes)
            {
                foreach (XmlAttribute attr in change_tag.Attributes)
                {
                    // Removing first and then appending replaces the value, so an updated
                    // attribute ends up last in the element's attribute list.
                    otpr_tag.RemoveAttribute(attr.Name);

                    // The attribute is created in otpr_doc because an attribute owned by
                    // change_tag's document cannot be appended to a node of another document.
                    XmlAttribute new_attr = otpr_doc.CreateAttribute(attr.Name);
                    new_attr.Value = attr.Value;
                    otpr_tag.Attributes.Append(new_attr);
                }
            }
        }
    }

    /// <summary>
    /// Adds the data tag, with all its descendants, as a new element under the parent of target, or
    /// copies its attributes onto the document element when target names the root.
    /// </summary>
    public class InsertAction_v1_4 : CorrectAction_v1_4
    {
        internal override CorrectAction_v1_4 Clone()
        {
            CorrectAction_v1_4 action_clone = new InsertAction_v1_4();
            action_clone.target = this.target;
            action_clone.data = OTPR_v1_4.DeserializeTag(this.data.Serialize(Encoding.UTF8));
            return action_clone;
        }

        internal override XmlDocument Apply(XmlDocument otpr)
        {
            // Any exception raised in this block is caught and discarded, so a failed insertion
            // returns otpr without the new element.
            try
            {
                XmlNamespaceManager ns_mngr = new XmlNamespaceManager(otpr.NameTable);
                ns_mngr.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

                XmlNodeList target_nodes = otpr.SelectNodes(CorrectTarget(this.target), ns_mngr);

                XmlDocument change_doc = new XmlDocument();
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream(this.data.Serialize(Encoding.UTF8)))
                {
                    change_doc.Load(stream);
                }

                XmlElement change_tag = change_doc.DocumentElement;
                // The new element and all its copied children take the document element's
                // namespace, whatever namespace data was serialized with.
                XmlElement new_tag = otpr.CreateElement(change_tag.Name, otpr.DocumentElement.NamespaceURI);

                CopyTag(change_tag, new_tag, otpr);

                // Target equal to the root name means "update the root": only root attributes are
                // replaced, and new_tag with its children is not inserted.
                if (this.target == otpr.DocumentElement.Name)
                {
                    if (change_tag.HasAttributes)
                        foreach (XmlAttribute attr in change_tag.Attributes)
                        {
                            otpr.DocumentElement.RemoveAttribute(attr.Name);

                            XmlAttribute new_attr = otpr.CreateAttribute(attr.Name);
                            new_attr.Value = attr.Value;
                            otpr.DocumentElement.Attributes.Append(new_attr);
                        }
                    return otpr;
                }

                // For "OTPR/VAGON/PL" the parent path is "OTPR/VAGON".
                string parent_target = GetParentTarget(this.target);

                XmlNodeList parent_target_nodes = otpr.SelectNodes(CorrectTarget(parent_target), ns_mngr);
                // The parent path must match exactly one element.
                if (parent_target_nodes.Count != 1)
                    throw new Exception("не найден родительский тег, в который выполняется вставка.");

                XmlNode parent_target_node = parent_target_nodes.Item(0);
                // With no existing element at target, the new one is appended as the parent's last
                // child; otherwise it goes in front of the first match.
                if (target_nodes.Count == 0)
                {
                    if (parent_target_nodes.Count == 0)
                        throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + parent_target + "'");
                    if (parent_target_nodes.Count != 1)
                        throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + parent_target + "'");

                    parent_target_node.AppendChild(new_tag);
                }
                else
                    parent_target_node.InsertBefore(new_tag, target_nodes.Item(0));
            }
            catch (Exception)
            { }

            return otpr;
        }

        /// <summary>
        /// Cuts at the last '/', and returns an empty path when target has no '/'.
        /// </summary>
        private string GetParentTarget(string target)
        {
            int pos = target.LastIndexOf('/');
            if (pos != -1)
                return target.Substring(0, pos);
            return "";
        }

        /// <summary>
        /// Deep copy of change_tag's attributes and child elements into otpr, each created with the
        /// document element's namespace; child nodes must all be elements.
        /// </summary>
        private void CopyTag(XmlElement change_tag, XmlElement new_tag, XmlDocument otpr)
        {
            this.CopyAttributes(change_tag, new_tag, otpr);

            foreach (XmlElement child_tag in change_tag.ChildNodes)
            {
                XmlElement new_child = otpr.CreateElement(child_tag.Name, otpr.DocumentElement.NamespaceURI);
                new_tag.AppendChild(new_child);
                this.CopyTag(child_tag, new_child, otpr);
            }
        }

        /// <summary>
        /// No remove step is needed, because new_tag is always a freshly created element.
        /// </summary>
        private void CopyAttributes(XmlElement change_tag, XmlElement new_tag, XmlDocument new_doc)
        {
            if (!change_tag.HasAttributes)
                return;

            foreach (XmlAttribute attr in change_tag.Attributes)
            {
                XmlAttribute new_attr = new_doc.CreateAttribute(attr.Name);
                new_attr.Value = attr.Value;
                new_tag.Attributes.Append(new_attr);
            }
        }
    }

    /// <summary>
    /// Base of every data tag; Serialize is the way all action code turns a tag into bytes before
    /// loading it as DOM.
    /// </summary>
    public abstract class BaseOTPRTag_v1_4
    {
        public byte[] Serialize(Encoding encoding)
        {
            XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();
            string ns_change = "";
            // Only the OTPR_As_* document types get a default namespace, equal character for
            // character to the matching BaseChange_v1_4 constant; for every other type ns_change
            // stays empty.
            if (this.GetType() == typeof(OTPR_As_AcceptedDoc_v1_4))
                ns_change = "uz:rwc:document:accepted:1.4";
            else if (this.GetType() == typeof(OTPR_As_ProjectDoc_v1_4))
                ns_change = "uz:rwc:document:project:1.4";
            else if (this.GetType() == typeof(OTPR_As_ResendDoc_v1_4))
                ns_change = "uz:rwc:document:resend:1.4";
            else if (this.GetType() == typeof(OTPR_As_ReviewedDoc_v1_4))
                ns_change = "uz:rwc:document:reviewed:1.4";
            else if (this.GetType() == typeof(OTPR_As_ArrivedDoc_v1_4))
                ns_change = "uz:rwc:document:arrived:1.4";
            else if (this.GetType() == typeof(OTPR_As_UncreditedDoc_v1_4))
                ns_change = "uz:rwc:document:uncredited:1.4";
            else if (this.GetType() == typeof(OTPR_As_ForeignDoc_v1_4))
                ns_change = "uz:rwc:document::foreign:1.4";
            else if (this.GetType() == typeof(OTPR_As_EnteredDoc_v1_4))
                ns_change = "uz:rwc:document::entered:1.4";
            else if (this.GetType() == typeof(OTPR_As_ExitedDoc_v1_4))
                ns_change = "uz:rwc_document::exited:1.4";

            xmlns.Add("", ns_change);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = false;
            settings.Encoding = encoding;
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                {
                    // Unlike BaseChange_v1_4.Serialize, no default namespace is passed, so element
                    // namespaces come only from the type's own XML attributes.
                    XmlSerializer serializer = new XmlSerializer(GetType());
                    serializer.Serialize(writer, this, xmlns);
                    return stream.ToArray();
                }
            }
        }
    }

    /// <summary>
    /// Client data of the document: flat attributes plus its localized CLIENT_LOC entries.
    /// </summary>
    [XmlRoot("CLIENT")]
    public class OTPR_CLIENT_v1_4 : BaseOTPRTag_v1_4
    {
        [XmlAttribute]
        public string account;
        [XmlAttribute]
        public string adress;
        [XmlAttribute]
        public string bank;
        [XmlAttribute]
        public string city;
        [XmlAttribute]
        public string email;
        [XmlAttribute]
        public string fax;
        [XmlAttribute]
        public string kod;
        [XmlAttribute]
        public string mfo;
        [XmlAttribute]
        public string name;
        [XmlAttribute]
        public string nds_pay_code;
        [XmlAttribute]
        public string okpo;
        [XmlAttribute]
        public string phone;
        [XmlAttribute]
        public string representative_pib;
        [XmlAttribute]
        public string type;
        /// <summary>
        /// Serialized as repeated CLIENT_LOC child elements, with no wrapper element.
        /// </summary>
        [XmlElement("CLIENT_LOC")]
        public List<OTPR_CLIENT_LOC_v1_4> CLIENT_LOC;

        /// <summary>
        /// Value equality: the CLIENT_LOC lists must match pairwise in the same order, and all
        /// fourteen attributes must be equal as strings.
        /// </summary>
        public bool Compare(OTPR_CLIENT_v1_4 client)
        {
            if (client == null)
                return false;

            // A null list and an empty list count as different, so one client with no CLIENT_LOC
            // element and one deserialized with an empty list are not equal.
            if ((this.CLIENT_LOC != null && client.CLIENT_LOC == null)
                || (this.CLIENT_LOC == null && client.CLIENT_LOC != null))
                return false;

            if (this.CLIENT_LOC != null && client.CLIENT_LOC != null)
            {
                if (this.CLIENT_LOC.Count != client.CLIENT_LOC.Count)
                    return false;

                // Order matters: the same entries in a different order compare unequal.
                for (int i = 0; i < this.CLIENT_LOC.Count; i++)
                    if (!this.CLIENT_LOC[i].Compare(client.CLIENT_LOC[i]))
                        return false;
            }

            // String == is ordinal and case-sensitive, and two nulls are equal.
            return (this.account == client.account
                  && this.adress == client.adress
                  && this.bank == client.bank
                  && this.city == client.city
                  && this.email == client.email
                  && this.fax == client.fax
                  && this.kod == client.kod
                  && this.mfo == client.mfo
                  && this.name == client.name
                  && this.nds_pay_code == client.nds_pay_code
                  && this.okpo == client.okpo
                  && this.phone == client.phone
                  && this.representative_pib == client.representative_pib
                  && this.type == client.type);
        }
    }

    /// <summary>
    /// One localized variant of a client's name and address, identified by lang.
    /// </summary>
    [XmlRoot("CLIENT_LOC")]
    public class OTPR_CLIENT_LOC_v1_4 : BaseOTPRTag_v1_4
    {
        [XmlAttribute]
        public string adress;
        [XmlAttribute]
        public string lang;
        [XmlAttribute]
        public string name;

        /// <summary>
        /// Equal when adress, lang and name all match exactly; a null argument gives false.
        /// </summary>
        public bool Compare(OTPR_CLIENT_LOC_v1_4 client_loc)
        {
            if (client_loc == null)
                return false;

            return (this.adress == client_loc.adress
              && this.lang == client_loc.lang
              && this.name == client_loc.name);
        }
    }
}
