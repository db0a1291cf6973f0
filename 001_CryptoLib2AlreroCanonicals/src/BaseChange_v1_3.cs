/*
 * Defines XML-serializable change sets that edit an XML document. A change set holds an ordered
 * list of insert, update and delete actions, and each action has a slash-separated target path and
 * an optional data tag. Serialize writes a change set under the namespace that GetNamespace picks
 * for its concrete subclass, and Deserialize reads bytes back by trying each of the nine
 * subclasses in turn. Each action's Apply finds its target in a caller-supplied XmlDocument
 * through a rewritten XPath, then removes, overwrites or adds elements and attributes.
 * CreateOrderedList moves each insert that shares a target with an earlier delete so that it sits
 * directly after that delete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// Abstract root of the nine change-set kinds. The subclasses below differ only in the
    /// namespace of their "changes" root element and in the kind returned by GetOperation.
    /// </summary>
    public abstract class BaseChange_v1_3 : QualeNixDocChanges
    {
        /// <summary>
        /// The element name chooses the action subclass in both directions, so "insert", "update"
        /// and "delete" children map to the three concrete types. CreateOrderedList reads this list
        /// and expects it to be non-null.
        /// </summary>
        [XmlElement("insert", typeof(InsertAction_v1_3))]
        [XmlElement("update", typeof(UpdateAction_v1_3))]
        [XmlElement("delete", typeof(DeleteAction_v1_3))]
        public List<CorrectAction_v1_3> actions;

        #region ns-themes

        /// <summary>
        /// Each constant is used twice: by GetNamespace and by the XmlRoot attribute of the
        /// matching subclass. BaseOTPRTag_v1_3.Serialize repeats the same strings as literals, so
        /// an edit here must be made there too or the namespaces of data tags and change sets will
        /// differ.
        /// </summary>
        public const string ns_project_changes_v1_3 = "uz:rwc:document:project:1.3";

        public const string ns_accept_changes_v1_3 = "uz:rwc:document:accepted:1.3";

        public const string ns_resend_changes_v1_3 = "uz:rwc:document:resend:1.3";

        public const string ns_arrived_changes_v1_3 = "uz:rwc:document:arrived:1.3";

        public const string ns_reviewed_changes_v1_3 = "uz:rwc:document:reviewed:1.3";

        public const string ns_uncredited_changes_v1_3 = "uz:rwc:document:uncredited:1.3";

        public const string ns_foreign_changes_v1_3 = "uz:rwc:document::foreign:1.3";

        public const string ns_entered_changes_v1_3 = "uz:rwc:document::entered:1.3";

        public const string ns_exited_changes_v1_3 = "uz:rwc_document::exited:1.3";

        #endregion

        /// <summary>
        /// The namespace comes from the exact runtime type, so Serialize throws "unknown kind of
        /// change" for any type that GetNamespace does not list.
        /// </summary>
        public byte[] Serialize(Encoding encoding, bool omitXmlDeclaration)
        {
            string ns = GetNamespace(this.GetType());

            XmlSerializerNamespaces ns_ = new XmlSerializerNamespaces();
            // The empty prefix makes the root and its elements use the default namespace, so the
            // output carries no prefixes.
            ns_.Add("", ns);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = omitXmlDeclaration;

            settings.Encoding = encoding;

            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter xw = XmlWriter.Create(ms, settings))
                {
                    // The serializer gets the same namespace as its default, which matches the
                    // XmlRoot namespace declared on each subclass.
                    XmlSerializer xs = new XmlSerializer(this.GetType(), ns);

                    xs.Serialize(xw, this, ns_);

                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Reads a change set whose kind is not known in advance. Each XmlSerializer accepts only a
        /// "changes" root in its own type's namespace, so the first type whose namespace matches
        /// the document is the one returned.
        /// </summary>
        public static BaseChange_v1_3 Deserialize(byte[] bytes)
        {
            Type[] types = new Type[] {
                                        typeof(ProjectChanges_v1_3),
                                        typeof(AcceptChanges_v1_3),
                                        typeof(ResendChanges_v1_3),
                                        typeof(ArrivedChanges_v1_3),
                                        typeof(ReviewedChanges_v1_3),
                                        typeof(UncreditChanges_v1_3),
                                        typeof(ForeignChanges_v1_3),
                                        typeof(EnteredChanges_v1_3),
                                        typeof(ExitedChanges_v1_3)};

            using (MemoryStream ms = new MemoryStream(bytes))
            {
                foreach (Type t in types)
                {
                    // Rewinds before each attempt because a failed Deserialize may already have
                    // consumed part of the stream.
                    ms.Seek(0, SeekOrigin.Begin);

                    XmlSerializer xs = new XmlSerializer(t);

                    try
                    {
                        BaseChange_v1_3 change = (BaseChange_v1_3)xs.Deserialize(ms);
                        return change;
                    }
                    catch
                    {
                        // Errors from every type except the last are swallowed. If no type
                        // matches, the caller therefore sees the exception raised for
                        // ExitedChanges_v1_3, even when the input was meant to be another kind.
                        if (t == types[types.Length - 1])
                            throw;
                    }
                }
            }

            throw new Exception("Can't deserialize qualenix_doc changes");
        }

        /// <summary>
        /// Compares exact types with Equals, so a class derived from one of these subclasses is not
        /// matched and causes a throw.
        /// </summary>
        public static string GetNamespace(Type type_of_change)
        {
            if (type_of_change.Equals(typeof(ProjectChanges_v1_3)))
                return ns_project_changes_v1_3;
            else if (type_of_change.Equals(typeof(AcceptChanges_v1_3)))
                return ns_accept_changes_v1_3;
            else if (type_of_change.Equals(typeof(ResendChanges_v1_3)))
                return ns_resend_changes_v1_3;
            else if (type_of_change.Equals(typeof(ArrivedChanges_v1_3)))
                return ns_arrived_changes_v1_3;
            else if (type_of_change.Equals(typeof(ReviewedChanges_v1_3)))
                return ns_reviewed_changes_v1_3;
            else if (type_of_change.Equals(typeof(UncreditChanges_v1_3)))
                return ns_uncredited_changes_v1_3;
            else if (type_of_change.Equals(typeof(ForeignChanges_v1_3)))
                return ns_foreign_changes_v1_3;
            else if (type_of_change.Equals(typeof(EnteredChanges_v1_3)))
                return ns_entered_changes_v1_3;
            else if (type_of_change.Equals(typeof(ExitedChanges_v1_3)))
                return ns_exited_changes_v1_3;
            else
                throw new Exception("unknown kind of change");
        }

        internal void Optimize()
        {
            if (actions != null && actions.Count < 2)
                return;
        }

        /// <summary>
        /// Scans linearly from start_pos and returns the index of the first action whose exact type
        /// is InsertAction_v1_3 and whose target string equals the delete's target, or -1. Example:
        /// for [delete a, update a, insert b, insert a] with start_pos 1, it skips the update,
        /// rejects "b" and returns 3.
        /// </summary>
        private int FindCorrespondedInsert(DeleteAction_v1_3 delete, List<CorrectAction_v1_3> actions, int start_pos)
        {
            for (int pos = start_pos; pos < actions.Count; pos++)
            {
                if (actions[pos].GetType().Equals(typeof(InsertAction_v1_3)))
                {
                    InsertAction_v1_3 insert = (InsertAction_v1_3)actions[pos];
                    if (delete.target != insert.target)
                        continue;
                    else
                        return pos;
                }
            }

            return -1;
        }

        /// <summary>
        /// Turns both data tags into UTF-8 XML and loads each into its own XmlDocument, then
        /// compares the two root elements with a strong check. Both actions must carry data.
        /// Because XmlDocument drops insignificant whitespace by default, the indentation written
        /// by Serialize does not appear as child nodes.
        /// </summary>
        private bool HasOnlyNewOrUpdatedData(DeleteAction_v1_3 delete, InsertAction_v1_3 insert)
        {
            XmlDocument delete_doc = new XmlDocument();

            using (MemoryStream ms = new MemoryStream(delete.data.Serialize(Encoding.UTF8)))
            {
                delete_doc.Load(ms);
            }

            XmlDocument insert_doc = new XmlDocument();

            using (MemoryStream ms = new MemoryStream(insert.data.Serialize(Encoding.UTF8)))
            {
                insert_doc.Load(ms);
            }

            return HasOnlyNewOrUpdatedTags(delete_doc.DocumentElement, insert_doc.DocumentElement, true);
        }

        /// <summary>
        /// The names must match and the attributes must pass. The method then walks both child
        /// lists in parallel: children with equal names are compared recursively and both cursors
        /// advance, while an unmatched new child is skipped as an addition. It returns true only
        /// when every old child was matched. With strong_check, any difference in child counts
        /// fails as soon as both lists are non-empty. Each child is cast to XmlElement, so text or
        /// comment children throw.
        /// </summary>
        private bool HasOnlyNewOrUpdatedTags(XmlElement prev_tag, XmlElement new_tag, bool strong_check)
        {
            if (!prev_tag.Name.Equals(new_tag.Name))
                return false;

            if (!HasOnlyNewOrUpdatedAttributes(prev_tag, new_tag, strong_check))
                return false;

            int prev_counter = 0;
            int new_counter = 0;

            prev_counter = 0;
            new_counter = 0;

            while (prev_counter < prev_tag.ChildNodes.Count && new_counter < new_tag.ChildNodes.Count)
            {
                if (strong_check && prev_tag.ChildNodes.Count != new_tag.ChildNodes.Count)
                    return false;

                if (prev_counter >= prev_tag.ChildNodes.Count && new_counter < new_tag.ChildNodes.Count)
                {
                    //Add children at the end of node
                    return true;
                }

                if (new_counter >= new_tag.ChildNodes.Count && prev_counter < prev_tag.ChildNodes.Count)
                {
                    //remove less children
                    return false;
                }

                XmlElement prev_tag_el = (XmlElement)prev_tag.ChildNodes[prev_counter];
                XmlElement new_tag_el = (XmlElement)new_tag.ChildNodes[new_counter];

                // Every recursive call uses a strong check, whatever the caller passed, so nested
                // elements must keep the same child count.
                if (prev_tag_el.Name.Equals(new_tag_el.Name))
                {
                    if (!HasOnlyNewOrUpdatedTags(prev_tag_el, new_tag_el, true))
                        return false;

                    prev_counter++;
                    new_counter++;
                }
                else
                {
                    new_counter++;
                }
            }

            return prev_counter == prev_tag.ChildNodes.Count;
        }

        /// <summary>
        /// Compares attribute names only and ignores values, so a changed value counts as an
        /// update. An old tag with no attributes always passes, and a new tag without attributes
        /// fails against one that has them. The walk follows document order, so order matters.
        /// Example: old [a,b] and new [a,b] end with counters 2 and 2, which is true. Old [a,b] and
        /// new [b,a] give a vs b, skip new, then a vs a, ending with counters 1 and 2, which is
        /// false under the strong check.
        /// </summary>
        private bool HasOnlyNewOrUpdatedAttributes(XmlElement prev_tag, XmlElement new_tag, bool strong_check)
        {
            if (!prev_tag.HasAttributes)
                return true;

            if (!new_tag.HasAttributes)
                return false;

            if (strong_check && prev_tag.Attributes.Count != new_tag.Attributes.Count)
                return false;

            int prev_counter = 0;
            int new_counter = 0;

            prev_counter = 0;
            new_counter = 0;

            while (prev_counter < prev_tag.Attributes.Count && new_counter < new_tag.Attributes.Count)
            {
                if (prev_counter >= prev_tag.Attributes.Count && new_counter < new_tag.Attributes.Count)
                {
                    //Add new attributes
                    return true;
                }


                if (new_counter >= new_tag.Attributes.Count && prev_counter < prev_tag.Attributes.Count)
                {
                    //remove attributes
                    return false;
                }

                XmlAttribute prev_attr = prev_tag.Attributes[prev_counter];
                XmlAttribute new_att = new_tag.Attributes[new_counter];

                // A name in the new tag that does not match the current old name is treated as an
                // added attribute and skipped.
                if (prev_attr.Name.Equals(new_att.Name))
                {
                    prev_counter++;
                    new_counter++;
                }
                else
                {
                    new_counter++;
                }
            }

            if (strong_check)
                return prev_counter == new_counter;
            else
                return prev_counter == prev_tag.Attributes.Count;
        }

        /// <summary>
        /// For each delete, finds the next insert with the same target and moves it to the slot
        /// directly after the delete. Example: [delete x, update y, insert x] becomes [delete x,
        /// insert x, update y]. When create_new_if_will_be_modified is false, the moves happen in
        /// place on this.actions.
        /// </summary>
        internal List<CorrectAction_v1_3> CreateOrderedList(bool create_new_if_will_be_modified)
        {
            bool already_has_new_list = !create_new_if_will_be_modified;
            List<CorrectAction_v1_3> actions = this.actions;

            for (int counter = 0; counter < actions.Count; counter++)
            {
                CorrectAction_v1_3 correct_action = actions[(int)counter];
                DeleteAction_v1_3 delete = correct_action as DeleteAction_v1_3;
                if (delete != null)
                {
                    int pos_of_corresponded = FindCorrespondedInsert(delete, actions, counter + 1);
                    if (pos_of_corresponded != -1)
                    {
                        InsertAction_v1_3 insert = (InsertAction_v1_3)actions[(int)pos_of_corresponded];

                        if (delete.target == insert.target)
                        {
                            // An insert that already sits next to its delete needs no move and
                            // causes no copy.
                            if (pos_of_corresponded != counter + 1)
                            {
                                //change actions
                                if (!already_has_new_list)
                                {
                                    // The copy is made lazily, at the first move only. If nothing
                                    // has to move, the method returns this.actions itself even
                                    // when a new list was requested. Once the copy exists, every
                                    // later move edits the copy.
                                    actions = new List<CorrectAction_v1_3>();
                                    foreach (CorrectAction_v1_3 op in this.actions)
                                        actions.Add(op.Clone());

                                    already_has_new_list = true;
                                }

                                // The insert is removed before it is re-inserted. Its position is
                                // always greater than counter + 1, so removing it first does not
                                // shift the slot it goes into.
                                actions.RemoveAt(pos_of_corresponded);
                                actions.Insert(counter + 1, insert.Clone());
                            }
                        }
                    }
                }
            }

            return actions;
        }
    }

    /// <summary>
    /// Each subclass pairs the shared "changes" root name with one namespace constant. Deserialize
    /// uses that namespace alone to tell the kinds apart, so no two subclasses may share one.
    /// </summary>
    [XmlRootAttribute("changes", Namespace = ns_project_changes_v1_3)]
    public class ProjectChanges_v1_3 : BaseChange_v1_3
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Project;
        }
    }


    /// <summary>
    /// Same pattern as above: the namespace constant must also appear in GetNamespace and in the
    /// Deserialize type list.
    /// </summary>
    [XmlRootAttribute("changes", Namespace = ns_accept_changes_v1_3)]
    public class AcceptChanges_v1_3 : BaseChange_v1_3
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Accept;
        }
    }

    [XmlRootAttribute("changes", Namespace = ns_resend_changes_v1_3)]
    public class ResendChanges_v1_3 : BaseChange_v1_3
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Resend;
        }
    }

    [XmlRootAttribute("changes", Namespace = ns_arrived_changes_v1_3)]
    public class ArrivedChanges_v1_3 : BaseChange_v1_3
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Arrive;
        }
    }

    [XmlRootAttribute("changes", Namespace = ns_reviewed_changes_v1_3)]
    public class ReviewedChanges_v1_3 : BaseChange_v1_3
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Review;
        }
    }

    /// <summary>
    /// The class name and the namespace constant use different word forms. GetNamespace and
    /// Deserialize both refer to this class by its type, not by its name.
    /// </summary>
    [XmlRootAttribute("changes", Namespace = ns_uncredited_changes_v1_3)]
    public class UncreditChanges_v1_3 : BaseChange_v1_3
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Uncredit;
        }
    }

    /// <summary>
    /// The namespace constant is used unchanged in GetNamespace and in the literal inside
    /// BaseOTPRTag_v1_3.Serialize, and all three must stay identical.
    /// </summary>
    [XmlRootAttribute("changes", Namespace = ns_foreign_changes_v1_3)]
    public class ForeignChanges_v1_3 : BaseChange_v1_3
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Foreign;
        }
    }


    [XmlRootAttribute("changes", Namespace = ns_entered_changes_v1_3)]
    public class EnteredChanges_v1_3 : BaseChange_v1_3
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Entered;
        }
    }

    [XmlRootAttribute("changes", Namespace = ns_exited_changes_v1_3)]
    public class ExitedChanges_v1_3 : BaseChange_v1_3
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Exited;
        }
    }

    /// <summary>
    /// Base of the three edit actions. An action has a target path, and for update and insert, a
    /// data tag that gives the attributes and elements to apply.
    /// </summary>
    public abstract class CorrectAction_v1_3
    {
        /// <summary>
        /// A slash-separated list of element names. CorrectTarget prefixes each step, so every step
        /// must be a plain element name.
        /// </summary>
        [XmlAttribute]
        public string target;

        /// <summary>
        /// The element name chosen when writing or reading decides the concrete tag class, so each
        /// data tag type must appear here to round-trip.
        /// </summary>
        [XmlElement("COLLECT_V", Type = typeof(OTPR_COLLECT_V_v1_3))]
        [XmlElement("OTPRDP", Type = typeof(OTPR_DP_v1_3))]
        [XmlElement("PAC", Type = typeof(OTPR_PAC_v1_3))]
        [XmlElement("PEREADR_OLD", Type = typeof(OTPR_PEREADR_OLD_v1_3))]
        [XmlElement("SHTEMPEL", Type = typeof(OTPR_SHTEMPEL_v1_3))]
        [XmlElement("OTPR", Type = typeof(OTPR_v1_3))]
        [XmlElement("ACTS", Type = typeof(OTPR_ACT_v1_3))]
        [XmlElement("CLIENT", Type = typeof(OTPR_CLIENT_v1_3))]
        [XmlElement("CLIENT_LOC", Type = typeof(OTPR_CLIENT_LOC_v1_3))]
        [XmlElement("CONT", Type = typeof(OTPR_CONTAINER_v1_3))]
        [XmlElement("COM_COND", Type = typeof(OTPR_COMMERCIAL_CONDITION_v1_3))]
        [XmlElement("COLLECT_K", Type = typeof(OTPR_COLLECT_K_v1_3))]
        [XmlElement("CIM_INFO", Type = typeof(OTPR_CIM_INFO_v1_3))]
        [XmlElement("FROM_TO_LOC", Type = typeof(OTPR_FROM_TO_LOC_v1_3))]
        [XmlElement("JOINT", Type = typeof(OTPR_JOINT_v1_3))]
        [XmlElement("JOINT_LOC", Type = typeof(OTPR_JOINT_LOC_v1_3))]
        [XmlElement("PAY", Type = typeof(OTPR_PAY_v1_3))]
        [XmlElement("PAY_K", Type = typeof(OTPR_PAY_K_v1_3))]
        [XmlElement("PAY_V", Type = typeof(OTPR_PAY_V_v1_3))]
        [XmlElement("RW_STAT", Type = typeof(OTPR_RW_STATMENT_v1_3))]
        [XmlElement("PL", Type = typeof(OTPR_PL_v1_3))]
        [XmlElement("PL_LOC", Type = typeof(OTPR_PL_LOC_v1_3))]
        [XmlElement("ZPU_K", Type = typeof(OTPR_ZPU_K_v1_3))]
        [XmlElement("ZPU_V", Type = typeof(OTPR_ZPU_V_v1_3))]
        [XmlElement("READR_CLIENT", Type = typeof(OTPR_READR_CLIENT_v1_3))]
        [XmlElement("READR_INFO", Type = typeof(OTPR_READR_INFO_v1_3))]
        [XmlElement("SCHEMA", Type = typeof(OTPR_SCHEMA_v1_3))]
        [XmlElement("SENDER_DOC", Type = typeof(OTPR_SENDER_DOC_v1_3))]
        [XmlElement("SEND_STAT", Type = typeof(OTPR_SENDER_STATMENT_v1_3))]
        [XmlElement("SPEC_COND", Type = typeof(OTPR_SPEC_COND_v1_3))]
        [XmlElement("STN_NAZN", Type = typeof(OTPR_READR_STN_NAZN_v1_3))]
        [XmlElement("STN_OTPR", Type = typeof(OTPR_READR_STN_OTPR_v1_3))]
        [XmlElement("VAGON", Type = typeof(OTPR_WAGON_v1_3))]
        [XmlElement("TAKS", Type = typeof(OTPR_TAKS_v1_3))]
        [XmlElement("TEXT", Type = typeof(OTPR_TEXT_v1_3))]
        [XmlElement("TOOLS", Type = typeof(OTPR_TOOLS_v1_3))]
        [XmlElement("PEREGR_V", Type = typeof(OTPR_PEREGR_v1_3))]
        public BaseOTPRTag_v1_3 data;

        /// <summary>
        /// Edits the given document in place and returns that same instance.
        /// </summary>
        internal abstract XmlDocument Apply(XmlDocument otpr);

        /// <summary>
        /// Copies data by serializing it and deserializing it again through
        /// OTPR_v1_3.DeserializeTag, so the clone shares no tag object with the original.
        /// </summary>
        internal abstract CorrectAction_v1_3 Clone();

        private static string m_slash = "/";
        private static string m_slash_with_target = "/target:";

        /// <summary>
        /// XPath 1.0 matches unprefixed names only in no namespace, so each step gets the "target:"
        /// prefix, which Apply binds to the root's namespace. Example: "OTPR/CLIENT" becomes
        /// "target:OTPR/target:CLIENT".
        /// </summary>
        protected string CorrectTarget(string target)
        {
            return "target:" + target.Replace(m_slash, m_slash_with_target);
        }
    }

    public class DeleteAction_v1_3 : CorrectAction_v1_3
    {
        /// <summary>
        /// The target must match exactly one node. If data has attributes, only those attribute
        /// names are removed, and the element goes only when none are left. Without data, or with
        /// data that has no attributes, the whole element and its subtree are removed. Example: a
        /// target with a="1" b="2" and data with only a keeps the element with b.
        /// </summary>
        internal override XmlDocument Apply(XmlDocument otpr)
        {
            XmlNamespaceManager xml_nm = new XmlNamespaceManager(otpr.NameTable);
            // Binds the prefix that CorrectTarget adds to the namespace of the root element being
            // edited.
            xml_nm.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

            XmlNodeList list = otpr.SelectNodes(CorrectTarget(this.target), xml_nm);

            // No match and several matches both throw, so a delete never guesses which node to
            // remove.
            if (list.Count == 0)
                throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + this.target + "'");

            if (list.Count != 1)
                throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + this.target + "'");

            XmlElement tag_to_delete = (XmlElement)list.Item(0);

            XmlElement data_for_del = null;

            if (data != null)
            {
                XmlDocument data_for_del_doc = new XmlDocument();

                using (MemoryStream ms = new MemoryStream(data.Serialize(Encoding.UTF8)))
                {
                    data_for_del_doc.Load(ms);
                }

                data_for_del = data_for_del_doc.DocumentElement; ;
            }

            if (data_for_del != null && data_for_del.HasAttributes)
            {
                // Only attribute names are used, and their values in data are ignored.
                foreach (XmlAttribute attr in data_for_del.Attributes)
                    tag_to_delete.RemoveAttribute(attr.Name);

                if (!tag_to_delete.HasAttributes)
                    tag_to_delete.ParentNode.RemoveChild(tag_to_delete);
            }
            else
            {
                tag_to_delete.ParentNode.RemoveChild(tag_to_delete);
            }

            return otpr;
        }

        /// <summary>
        /// A null data is carried over as null, because a delete may target a whole element without
        /// data.
        /// </summary>
        internal override CorrectAction_v1_3 Clone()
        {
            CorrectAction_v1_3 clone = new DeleteAction_v1_3();
            clone.target = this.target;
            if (data != null)
            {
                clone.data = OTPR_v1_3.DeserializeTag(data.Serialize(Encoding.UTF8));
            }

            return clone;
        }
    }


    public class UpdateAction_v1_3 : CorrectAction_v1_3
    {

        /// <summary>
        /// Unlike the delete clone, this one requires data to be non-null.
        /// </summary>
        internal override CorrectAction_v1_3 Clone()
        {
            CorrectAction_v1_3 clone = new UpdateAction_v1_3();
            clone.target = this.target;

            clone.data = OTPR_v1_3.DeserializeTag(this.data.Serialize(Encoding.UTF8));

            return clone;
        }

        /// <summary>
        /// The target must match exactly one node. The data root's attributes overwrite those of
        /// the target. Then, one level deep, each data child updates the first child of the target
        /// with the same local name. Data children with no match are ignored and not created, and
        /// deeper levels are never visited.
        /// </summary>
        internal override XmlDocument Apply(XmlDocument otpr)
        {
            XmlNamespaceManager xml_nm = new XmlNamespaceManager(otpr.NameTable);
            xml_nm.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

            XmlNodeList list = otpr.SelectNodes(CorrectTarget(this.target), xml_nm);

            if (list.Count == 0)
                throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + this.target + "'");

            if (list.Count != 1)
                throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + this.target + "'");

            XmlElement for_update = (XmlElement)list.Item(0);

            XmlDocument update_data = new XmlDocument();

            using (MemoryStream ms = new MemoryStream(data.Serialize(Encoding.UTF8)))
            {
                update_data.Load(ms);
            }

            XmlElement new_data = update_data.DocumentElement;
            Apply(otpr, for_update, new_data);

            if (new_data.HasChildNodes)
            {
                // Each child is cast to XmlElement, so a data tag with text content throws here.
                foreach (XmlElement data_tag in new_data.ChildNodes)
                {
                    // The indexer returns only the first child with that name in the target's
                    // namespace, so repeated siblings past the first are never updated.
                    XmlElement child_for_update = for_update[data_tag.LocalName, for_update.NamespaceURI];
                    if (child_for_update != null)
                    {
                        Apply(otpr, child_for_update, data_tag);
                    }
                }

            }

            return otpr;
        }

        /// <summary>
        /// Each attribute is removed and appended again, so an updated attribute moves to the end
        /// of the attribute list. Attributes absent from change_tag keep their values, and new
        /// attributes are created without a namespace.
        /// </summary>
        private void Apply(XmlDocument otpr_doc, XmlElement otpr_tag, XmlElement change_tag)
        {
            //Copy all attributes
            if (change_tag.HasAttributes)
            {
                foreach (XmlAttribute attr in change_tag.Attributes)
                {
                    otpr_tag.RemoveAttribute(attr.Name);
                    XmlAttribute new_attr = otpr_doc.CreateAttribute(attr.Name);
                    new_attr.Value = attr.Value;

                    otpr_tag.Attributes.Append(new_attr);
                }
            }
        }
    }

    public class InsertAction_v1_3 : CorrectAction_v1_3
    {
        internal override CorrectAction_v1_3 Clone()
        {
            // Requires non-null data, like the update clone.
            CorrectAction_v1_3 clone = new InsertAction_v1_3();
            clone.target = this.target;

            clone.data = OTPR_v1_3.DeserializeTag(data.Serialize(Encoding.UTF8));

            return clone;
        }

        /// <summary>
        /// Builds a copy of data under the root's namespace, then places it by target. If the
        /// target equals the root's name, only the root's attributes are merged and the copy's
        /// children are dropped. Otherwise the parent path must match exactly once. The copy is
        /// appended when the target itself matches nothing, or placed before the first match. Any
        /// exception is caught, so a path that cannot be resolved leaves the document without the
        /// new element and raises no error.
        /// </summary>
        internal override XmlDocument Apply(XmlDocument otpr)
        {
            try
            {
                XmlNamespaceManager xml_nm = new XmlNamespaceManager(otpr.NameTable);
                xml_nm.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

                XmlNodeList target_for_insert = otpr.SelectNodes(CorrectTarget(this.target), xml_nm);

                XmlDocument target_data = new XmlDocument();

                using (MemoryStream ms = new MemoryStream(data.Serialize(Encoding.UTF8)))
                {
                    target_data.Load(ms);
                }

                XmlElement target_data_element = target_data.DocumentElement;

                // Creating the copy in the root's namespace lets later actions reach it through
                // the same "target:" prefix.
                XmlElement inserted = otpr.CreateElement(target_data_element.Name, otpr.DocumentElement.NamespaceURI);
                CopyTag(target_data_element, inserted, otpr);

                //If insert to root
                if (this.target.Equals(otpr.DocumentElement.Name))
                {
                    if (target_data_element.HasAttributes)
                    {
                        foreach (XmlAttribute attr in target_data_element.Attributes)
                        {
                            otpr.DocumentElement.RemoveAttribute(attr.Name);
                            XmlAttribute new_attr = otpr.CreateAttribute(attr.Name);
                            new_attr.Value = attr.Value;

                            otpr.DocumentElement.Attributes.Append(new_attr);
                        }
                    }

                    return otpr;
                }


                // The parent path is the target minus its last step. When the target is not found,
                // the new element is appended as the last child of that parent.
                string target_parent_data = GetParentTarget(this.target);

                XmlNodeList list = otpr.SelectNodes(CorrectTarget(target_parent_data), xml_nm);

                // Zero or several parent matches both throw here. The catch below then absorbs the
                // error.
                if (list.Count != 1)
                    throw new Exception("не найден родительский тег, в который выполняется вставка.");

                XmlNode parent_node = list.Item(0);

                if (target_for_insert.Count == 0)
                {
                    if (list.Count == 0)
                        throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + target_parent_data + "'");

                    if (list.Count != 1)
                        throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + target_parent_data + "'");

                    parent_node.AppendChild(inserted);
                }
                else
                {
                    // When the target path already exists, the new element goes before its first
                    // match, so it sits ahead of existing siblings with the same name.
                    parent_node.InsertBefore(inserted, target_for_insert.Item(0));
                }
            }
            catch (Exception)
            {
            }
            return otpr;
        }

        /// <summary>
        /// Example: "OTPR/CLIENT/CLIENT_LOC" gives "OTPR/CLIENT". A target with no slash gives an
        /// empty string.
        /// </summary>
        private string GetParentTarget(string target)
        {
            int index_of_splitter = target.LastIndexOf('/');

            if (index_of_splitter != -1)
                return target.Substring(0, index_of_splitter);
            else
                return "";
        }

        /// <summary>
        /// Copies recursively, keeping each element's Name but forcing the root's namespace on
        /// every level. Only attributes and element children are copied. Each child is cast to
        /// XmlElement, so text content causes a throw.
        /// </summary>
        private void CopyTag(XmlElement change_tag, XmlElement new_tag, XmlDocument otpr)
        {
            CopyAttributes(change_tag, new_tag, otpr);

            foreach (XmlElement data_tag in change_tag.ChildNodes)
            {
                XmlElement new_data_tag = otpr.CreateElement(data_tag.Name, otpr.DocumentElement.NamespaceURI);
                new_tag.AppendChild(new_data_tag);
                CopyTag(data_tag, new_data_tag, otpr);
            }
        }

        /// <summary>
        /// Values are copied as strings onto new attributes created without a namespace in new_doc.
        /// This keeps the attributes owned by the document they are appended to.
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

    public abstract class BaseOTPRTag_v1_3
    {
        /// <summary>
        /// Chooses the default namespace by exact runtime type, so a document-level tag serializes
        /// under its document's namespace. Any other tag, such as CLIENT, gets an empty default
        /// namespace. The literals repeat the constants in BaseChange_v1_3 and must be kept in step
        /// with them.
        /// </summary>
        public byte[] Serialize(Encoding encoding)
        {
            XmlSerializerNamespaces ns_ = new XmlSerializerNamespaces();

            string owner_ns = "";

            if (this.GetType().Equals(typeof(OTPR_As_AcceptedDoc_v1_3)))
                owner_ns = "uz:rwc:document:accepted:1.3";
            else if (this.GetType().Equals(typeof(OTPR_As_ProjectDoc_v1_3)))
                owner_ns = "uz:rwc:document:project:1.3";
            else if (this.GetType().Equals(typeof(OTPR_As_ResendDoc_v1_3)))
                owner_ns = "uz:rwc:document:resend:1.3";
            else if (this.GetType().Equals(typeof(OTPR_As_ReviewedDoc_v1_3)))
                owner_ns = "uz:rwc:document:reviewed:1.3";
            else if (this.GetType().Equals(typeof(OTPR_As_ArrivedDoc_v1_3)))
                owner_ns = "uz:rwc:document:arrived:1.3";
            else if (this.GetType().Equals(typeof(OTPR_As_UncreditedDoc_v1_3)))
                owner_ns = "uz:rwc:document:uncredited:1.3";
            else if (this.GetType().Equals(typeof(OTPR_As_ForeignDoc_v1_3)))
                owner_ns = "uz:rwc:document::foreign:1.3";
            else if (this.GetType().Equals(typeof(OTPR_As_EnteredDoc_v1_3)))
                owner_ns = "uz:rwc:document::entered:1.3";
            else if (this.GetType().Equals(typeof(OTPR_As_ExitedDoc_v1_3)))
                owner_ns = "uz:rwc_document::exited:1.3";

            ns_.Add("", owner_ns);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = false;

            settings.Encoding = encoding;

            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter xw = XmlWriter.Create(ms, settings))
                {
                    Type of_this = this.GetType();

                    // The serializer is built without a default namespace, so the namespace used
                    // comes only from the type's own attributes and ns_.
                    XmlSerializer xs = new XmlSerializer(this.GetType());

                    xs.Serialize(xw, this, ns_);

                    return ms.ToArray();
                }
            }
        }
    }

    [XmlRootAttribute("CLIENT")]
    public class OTPR_CLIENT_v1_3 : BaseOTPRTag_v1_3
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
        [XmlElement("CLIENT_LOC")]
        public List<OTPR_CLIENT_LOC_v1_3> CLIENT_LOC;

        /// <summary>
        /// Equal only when both CLIENT_LOC lists are null, or both are non-null with the same count
        /// and match pair by pair in order, and every attribute string is equal. An empty list and
        /// a null list count as different, and so do an empty string and null.
        /// </summary>
        public bool Compare(OTPR_CLIENT_v1_3 client)
        {
            if (client == null)
                return false;

            if (this.CLIENT_LOC != null && client.CLIENT_LOC == null ||
                this.CLIENT_LOC == null && client.CLIENT_LOC != null)
                return false;

            if (this.CLIENT_LOC != null && client.CLIENT_LOC != null)
            {
                if (this.CLIENT_LOC.Count != client.CLIENT_LOC.Count)
                    return false;

                for (int counter = 0; counter < this.CLIENT_LOC.Count; counter++)
                {
                    if (!this.CLIENT_LOC[(int)counter].Compare(client.CLIENT_LOC[(int)counter]))
                        return false;
                }
            }

            return this.account == client.account &&
                   this.adress == client.adress &&
                   this.bank == client.bank &&
                   this.city == client.city &&
                   this.email == client.email &&
                   this.fax == client.fax &&
                   this.kod == client.kod &&
                   this.mfo == client.mfo &&
                   this.name == client.name &&
                   this.nds_pay_code == client.nds_pay_code &&
                   this.okpo == client.okpo &&
                   this.phone == client.phone &&
                   this.representative_pib == client.representative_pib &&
                   this.type == client.type;
        }
    }

    [XmlRootAttribute("CLIENT_LOC")]
    public class OTPR_CLIENT_LOC_v1_3 : BaseOTPRTag_v1_3
    {
        [XmlAttribute]
        public string adress;
        [XmlAttribute]
        public string lang;
        [XmlAttribute]
        public string name;

        /// <summary>
        /// Equal when all three attribute strings match exactly. A null argument counts as not
        /// equal.
        /// </summary>
        public bool Compare(OTPR_CLIENT_LOC_v1_3 client_loc)
        {
            if (client_loc == null)
                return false;

            return this.adress == client_loc.adress && this.lang == client_loc.lang && this.name == client_loc.name;
        }
    }
}
