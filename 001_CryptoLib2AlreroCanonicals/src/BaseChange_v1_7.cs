/*
 * Defines change packages: XML documents with a "changes" root in one of nine namespaces, each
 * holding an ordered list of delete, insert and update actions. Every action names a
 * slash-separated element path and carries one payload element. Serialize writes a package with
 * its kind's namespace as the default xmlns. Deserialize finds the kind by trying each of the nine
 * classes until one accepts the root. Each action's Apply edits an XmlDocument in place, resolving
 * its path as an XPath qualified with the document root's namespace; CreateOrderedList reorders
 * actions so that an insert directly follows the delete on the same path.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    #region ChangeClassesDefinition

    #region Base Classes Definition

    /// <summary>
    /// Base of the nine change kinds; a subclass differs only by its XmlRoot namespace and the
    /// QualeNixDocChangeKind its GetOperation returns.
    /// </summary>
    public abstract class BaseChange_v1_7 : QualeNixDocChanges
    {

        #region Constants

        /// <summary>
        /// Each constant is the namespace of one change kind. The subclasses' XmlRoot attributes
        /// and GetNamespace both use these constants, so editing one value changes writing and
        /// reading together.
        /// </summary>
        public const string ns_project_changes_v1_7 = "uz:rwc:document:project:1.7";
        public const string ns_accept_changes_v1_7 = "uz:rwc:document:accepted:1.7";
        public const string ns_resend_changes_v1_7 = "uz:rwc:document:resend:1.7";
        public const string ns_arrived_changes_v1_7 = "uz:rwc:document:arrived:1.7";
        public const string ns_reviewed_changes_v1_7 = "uz:rwc:document:reviewed:1.7";
        public const string ns_uncredited_changes_v1_7 = "uz:rwc:document:uncredited:1.7";
        public const string ns_foreign_changes_v1_7 = "uz:rwc:document::foreign:1.7";
        public const string ns_entered_changes_v1_7 = "uz:rwc:document::entered:1.7";
        public const string ns_exited_changes_v1_7 = "uz:rwc_document::exited:1.7";

        #endregion

        #region Fields

        /// <summary>
        /// The element name picks the action class when reading and writing: delete, insert or
        /// update, kept in document order.
        /// </summary>
        [XmlElement("delete", Type = typeof(DeleteAction_v1_7))]
        [XmlElement("insert", Type = typeof(InsertAction_v1_7))]
        [XmlElement("update", Type = typeof(UpdateAction_v1_7))]
        public List<CorrectAction_v1_7> actions;

        #endregion

        #region Serialize Methods

        /// <summary>
        /// Writes indented XML in the given encoding. The namespace comes from GetNamespace, so
        /// calling this on a class other than the nine throws before anything is written.
        /// </summary>
        public byte[] Serialize(Encoding encoding, bool omitXmlDeclaration)
        {
            string ns = GetNamespace(GetType());

            // Mapping the empty prefix to the kind's namespace makes the output declare it as a
            // default xmlns instead of a generated prefix.
            XmlSerializerNamespaces ns2 = new XmlSerializerNamespaces();
            ns2.Add("", ns);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = omitXmlDeclaration;
            settings.Encoding = encoding;

            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter w = XmlWriter.Create(ms, settings))
                {
                    // Giving ns to the serializer as its default namespace puts members without
                    // their own namespace into the same namespace as the subclass's XmlRoot.
                    XmlSerializer xs = new XmlSerializer(GetType(), ns);
                    xs.Serialize(w, this, ns2);
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Finds the kind by trial. Every subclass has the root name "changes" but a different
        /// namespace, and XmlSerializer rejects a root whose namespace differs, so the first class
        /// that succeeds is the one whose namespace the bytes declare. Example: bytes declaring
        /// ns_resend_changes_v1_7 fail as ProjectChanges_v1_7 and AcceptChanges_v1_7, then return a
        /// ResendChanges_v1_7.
        /// </summary>
        public static BaseChange_v1_7 Deserialize(byte[] bytes)
        {
            Type[] cs = new Type[]{
                typeof(ProjectChanges_v1_7),
                typeof(AcceptChanges_v1_7),
                typeof(ResendChanges_v1_7),
                typeof(ArrivedChanges_v1_7),
                typeof(ReviewedChanges_v1_7),
                typeof(UncreditChanges_v1_7),
                typeof(ForeignChanges_v1_7),
                typeof(EnteredChanges_v1_7),
                typeof(ExitedChanges_v1_7)};

            using (MemoryStream ms = new MemoryStream(bytes))
            {
                foreach (Type c in cs)
                {
                    // Rewind before each attempt, because a failed attempt may already have
                    // consumed part of the stream.
                    ms.Seek(0, SeekOrigin.Begin);
                    XmlSerializer xs = new XmlSerializer(c);
                    try
                    {
                        return (BaseChange_v1_7)xs.Deserialize(ms);
                    }
                    catch
                    {
                        // Failures are swallowed for every candidate except the last. Input that
                        // matches none of the nine, or is not well-formed, therefore surfaces as
                        // the exception raised while reading it as ExitedChanges_v1_7.
                        if (c == cs[cs.Length - 1])
                            throw;
                    }
                }
            }

            throw new Exception("Can't deserialize qualenix_doc changes");
        }

        #endregion

        /// <summary>
        /// Compares exact types, so a class derived from one of the nine is not matched and reaches
        /// the exception.
        /// </summary>
        public static String GetNamespace(Type type_of_change)
        {
            if (type_of_change == typeof(ProjectChanges_v1_7))
                return ns_project_changes_v1_7;
            if (type_of_change == typeof(AcceptChanges_v1_7))
                return ns_accept_changes_v1_7;
            if (type_of_change == typeof(ResendChanges_v1_7))
                return ns_resend_changes_v1_7;
            if (type_of_change == typeof(ArrivedChanges_v1_7))
                return ns_arrived_changes_v1_7;
            if (type_of_change == typeof(ReviewedChanges_v1_7))
                return ns_reviewed_changes_v1_7;
            if (type_of_change == typeof(UncreditChanges_v1_7))
                return ns_uncredited_changes_v1_7;
            if (type_of_change == typeof(ForeignChanges_v1_7))
                return ns_foreign_changes_v1_7;
            if (type_of_change == typeof(EnteredChanges_v1_7))
                return ns_entered_changes_v1_7;
            if (type_of_change == typeof(ExitedChanges_v1_7))
                return ns_exited_changes_v1_7;
            throw new Exception("unknown kind of change");
        }

        #region Optimization

        internal void Optimize()
        {
            if ((actions != null) && (actions.Count < 2))
            {
            }
        }

        // metod поищет insert. Если insert не нашел возвратит -1.
        private int FindCorrespondedInsert(DeleteAction_v1_7 delete, List<CorrectAction_v1_7> actions, int start_pos)
        {
            // The caller passes the index after the delete, so only later actions are searched and
            // the first match wins. Example: for [delete a, update b, insert a] with start_pos 1,
            // the result is 2.
            for (int i = start_pos; i < actions.Count; i++)
            {
                // Only exact InsertAction_v1_7 instances count. Targets are compared as plain
                // strings, so "otpr/A" and "otpr/A/" are different.
                if (actions[i].GetType() == typeof(InsertAction_v1_7))
                {
                    InsertAction_v1_7 insert = (InsertAction_v1_7)actions[i];
                    if (delete.target == insert.target)
                        return i;
                }
            }
            return -1;
        }

        // метод проверяет в delete были изменены какие то данные (атрибуты или дочерние теги), а не просто добалены.
        private bool HasOnlyNewOrUpdatedData(DeleteAction_v1_7 delete, InsertAction_v1_7 insert)
        {
            // Both payloads are serialized to UTF-8 and reparsed so they can be compared as DOM
            // trees; delete.data and insert.data must both be set.
            XmlDocument prev_data = new XmlDocument();
            XmlDocument new_data = new XmlDocument();
            using (MemoryStream mem_prev = new MemoryStream(delete.data.Serialize(Encoding.UTF8)))
                prev_data.Load(mem_prev);
            using (MemoryStream mem_new = new MemoryStream(insert.data.Serialize(Encoding.UTF8)))
                new_data.Load(mem_new);

            return HasOnlyNewOrUpdatedTags(prev_data.DocumentElement, new_data.DocumentElement, true);
        }

        // strong_check - строгая проверка. Это означает, что в этом случае не одного отличия быть не должно.
        private bool HasOnlyNewOrUpdatedTags(XmlElement prev_tag, XmlElement new_tag, bool strong_check)
        {
            // Name includes any prefix, so the same element written with different prefixes counts
            // as different.
            if (prev_tag.Name != new_tag.Name)
                return false;
            if (!HasOnlyNewOrUpdatedAttributes(prev_tag, new_tag, strong_check))
                return false;

            // Two cursors walk the child lists together. Children with equal names are compared
            // recursively and both cursors advance; a new child with another name is treated as
            // added, and only the new cursor moves.
            int number_of_prev_childeren = 0;
            int number_of_new_childeren = 0;

            number_of_prev_childeren = 0;
            number_of_new_childeren = 0;
            while ((number_of_prev_childeren < prev_tag.ChildNodes.Count) && (number_of_new_childeren < new_tag.ChildNodes.Count))
            {
                if ((strong_check) && (prev_tag.ChildNodes.Count != new_tag.ChildNodes.Count))
                    return false;

                if (number_of_prev_childeren >= prev_tag.ChildNodes.Count &&
                   number_of_new_childeren < new_tag.ChildNodes.Count)
                    return true; // тут идут только вновь создаваемые тэги  - они разрешены
                if (number_of_new_childeren >= new_tag.ChildNodes.Count &&
                    number_of_prev_childeren < prev_tag.ChildNodes.Count)
                    return false; // тут идет удаленные  - они запрещены

                // тут значит оба индекса не выходят за диапазон.
                XmlElement prev_child = (XmlElement)prev_tag.ChildNodes[number_of_prev_childeren];
                // Children are cast to XmlElement, so a text or comment child raises
                // InvalidCastException. Whitespace-only text from the indented output is not
                // loaded, because XmlDocument drops it by default.
                XmlElement new_child = (XmlElement)new_tag.ChildNodes[number_of_new_childeren];

                // проверяем равны ли наименования  
                if (prev_child.Name == new_child.Name)
                {
                    // если имянование равно, то выполняет проверки. Если не проходит проверку, то вернет false.
                    if (!HasOnlyNewOrUpdatedTags(prev_child, new_child, true))
                        return false;

                    number_of_prev_childeren++;
                    number_of_new_childeren++;
                }
                else
                {
                    number_of_new_childeren++;
                }
            }

            // True only when every child of prev_tag was matched in order. Example: prev [A, B]
            // and new [A, X, B] go (1,1), then (1,2), then (2,3), and 2 == 2; under the strict
            // check the counts 2 and 3 fail first. If only prev_tag has children the loop never
            // runs and the result is false; if only new_tag has them, the result is true.
            return number_of_prev_childeren == prev_tag.ChildNodes.Count;
        }

        // metod поищет все атрибуты, которые есть в prev_tag, если хоть адин атрибут будет отказутствовать
        // в new_tag. метод вернет false.
        private bool HasOnlyNewOrUpdatedAttributes(XmlElement prev_tag, XmlElement new_tag, bool strong_check)
        {
            // An element with no attributes imposes no condition, so it passes against any new
            // element.
            if (!prev_tag.HasAttributes)
                return true;
            if (!new_tag.HasAttributes)
                return false;

            // The strict check demands equal attribute counts before any names are compared.
            if (strong_check && prev_tag.Attributes.Count != new_tag.Attributes.Count)
                return false;

            int number_of_prev_attributes = 0;
            int number_of_new_attributes = 0;

            number_of_prev_attributes = 0;
            number_of_new_attributes = 0;
            // Attributes are matched by position and qualified name, the same way children are: an
            // equal name advances both cursors, any other name advances only the new one. Values
            // are never compared.
            while ((number_of_prev_attributes < prev_tag.Attributes.Count) && (number_of_new_attributes < new_tag.Attributes.Count))
            {
                if (number_of_prev_attributes >= prev_tag.Attributes.Count &&
                   number_of_new_attributes < new_tag.Attributes.Count)
                    return true; // тут идут только вновь создаваемые тэги  - они разрешены
                if (number_of_new_attributes >= new_tag.Attributes.Count &&
                    number_of_prev_attributes < prev_tag.Attributes.Count)
                    return false; // тут идет удаленные  - они запрещены

                XmlAttribute prev_attr = prev_tag.Attributes[number_of_prev_attributes];
                XmlAttribute new_attr = new_tag.Attributes[number_of_new_attributes];

                if (prev_attr.Name == new_attr.Name)
                {
                    number_of_prev_attributes++;
                    number_of_new_attributes++;
                }
                else
                {
                    number_of_new_attributes++;
                }
            }

            // Under the strict check every new attribute must have been paired. Example: prev [a,
            // b] and new [b, a]: a vs b skips to (0,1), a vs a gives (1,2), the loop ends and 1 !=
            // 2 returns false, so attribute order matters.
            if (strong_check)
                return number_of_prev_attributes == number_of_new_attributes;

            // Non-strict: passes when every prev attribute was found in order, whatever extra
            // attributes new_tag has.
            return number_of_prev_attributes == prev_tag.Attributes.Count;
        }

        /// <summary>
        /// Moves each insert that shares its target with an earlier delete to the position right
        /// after that delete. Example: [delete x, update y, insert x] becomes [delete x, insert x,
        /// update y]. actions must not be null.
        /// </summary>
        internal List<CorrectAction_v1_7> CreateOrderedList(bool create_new_if_will_be_modified)
        {
            // With create_new_if_will_be_modified true, the first move switches to a new list of
            // clones and actions keeps its order; with false, actions itself is reordered and
            // returned. If nothing has to move, actions is returned in both cases.
            bool new_list = !create_new_if_will_be_modified;
            List<CorrectAction_v1_7> result_list = actions;
            for (int i = 0; i < result_list.Count; i++)
                if (result_list[i] is DeleteAction_v1_7)
                {
                    DeleteAction_v1_7 delete = (DeleteAction_v1_7)result_list[i];
                    // Only positions after i are searched, so an insert that comes before its
                    // delete stays where it is.
                    int response_insert_position = FindCorrespondedInsert(delete, result_list, i + 1);
                    if (response_insert_position != -1)
                    {
                        //  нашли соответствующий delete'у - insert
                        InsertAction_v1_7 response_insert = (InsertAction_v1_7)result_list[response_insert_position];

                        // если insert находится не сразу за delete, его нужно сдвинуть
                        if ((delete.target == response_insert.target) && (response_insert_position != i + 1))
                        {
                            if (!new_list)
                            {
                                result_list = new List<CorrectAction_v1_7>();
                                foreach (CorrectAction_v1_7 act in actions)
                                {
                                    result_list.Add(act.Clone());
                                }
                                new_list = true;
                            }
                            // The old position is always greater than i + 1, so removing it first
                            // does not shift the index the clone is inserted at; the list length
                            // is unchanged, so i remains valid.
                            result_list.RemoveAt(response_insert_position);
                            result_list.Insert(i + 1, response_insert.Clone());
                        }
                    }
                }

            return result_list;
        }

        #endregion
    }

    /// <summary>
    /// All nine kinds share the root name "changes" and differ only in namespace, which is what
    /// Deserialize relies on to tell them apart.
    /// </summary>
    [XmlRoot("changes", Namespace = BaseChange_v1_7.ns_project_changes_v1_7)]
    public class ProjectChanges_v1_7 : BaseChange_v1_7
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Project;
        }
    }

    [XmlRoot("changes", Namespace = BaseChange_v1_7.ns_accept_changes_v1_7)]
    public class AcceptChanges_v1_7 : BaseChange_v1_7
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Accept;
        }
    }

    [XmlRoot("changes", Namespace = BaseChange_v1_7.ns_resend_changes_v1_7)]
    public class ResendChanges_v1_7 : BaseChange_v1_7
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Resend;
        }
    }

    [XmlRoot("changes", Namespace = BaseChange_v1_7.ns_arrived_changes_v1_7)]
    public class ArrivedChanges_v1_7 : BaseChange_v1_7
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Arrive;
        }
    }

    [XmlRoot("changes", Namespace = BaseChange_v1_7.ns_reviewed_changes_v1_7)]
    public class ReviewedChanges_v1_7 : BaseChange_v1_7
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Review;
        }
    }

    [XmlRoot("changes", Namespace = BaseChange_v1_7.ns_uncredited_changes_v1_7)]
    public class UncreditChanges_v1_7 : BaseChange_v1_7
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Uncredit;
        }
    }

    [XmlRoot("changes", Namespace = BaseChange_v1_7.ns_foreign_changes_v1_7)]
    public class ForeignChanges_v1_7 : BaseChange_v1_7
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Foreign;
        }
    }

    [XmlRoot("changes", Namespace = BaseChange_v1_7.ns_entered_changes_v1_7)]
    public class EnteredChanges_v1_7 : BaseChange_v1_7
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Entered;
        }
    }

    [XmlRoot("changes", Namespace = BaseChange_v1_7.ns_exited_changes_v1_7)]
    public class ExitedChanges_v1_7 : BaseChange_v1_7
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Exited;
        }
    }

    #region CorrectActions

    /// <summary>
    /// One edit step. target is a slash-separated element path and data is the payload element;
    /// Apply on each subclass returns the same XmlDocument it was given, after editing it.
    /// </summary>
    public abstract class CorrectAction_v1_7
    {
        #region Const members

        /// <summary>
        /// Used by CorrectTarget to put the prefix in front of each path step.
        /// </summary>
        private static string m_slash = "/";
        private static string m_slash_with_target = "/target:";

        #endregion

        [XmlAttribute]
        public string target;

        /// <summary>
        /// The XML element name selects the payload class when reading, and the object's class
        /// selects the element name when writing.
        /// </summary>
        [XmlElement("SPEC_COND", Type = typeof(OTPR_SPEC_COND_v1_7))]
        [XmlElement("CLIENT_LOC", Type = typeof(OTPR_CLIENT_LOC_v1_7))]
        [XmlElement("CLIENT", Type = typeof(OTPR_CLIENT_v1_7))]
        [XmlElement("COM_COND", Type = typeof(OTPR_COMMERCIAL_CONDITION_v1_7))]
        [XmlElement("COLLECT_K", Type = typeof(OTPR_COLLECT_K_v1_7))]
        [XmlElement("COLLECT_V", Type = typeof(OTPR_COLLECT_V_v1_7))]
        [XmlElement("CIM_INFO", Type = typeof(OTPR_CIM_INFO_v1_7))]
        [XmlElement("CARRIER", Type = typeof(OTPR_CARRIER_v1_7))]
        [XmlElement("JOINT", Type = typeof(OTPR_JOINT_v1_7))]
        [XmlElement("JOINT_LOC", Type = typeof(OTPR_JOINT_LOC_v1_7))]
        [XmlElement("OTPRDP", Type = typeof(OTPR_DP_v1_7))]
        [XmlElement("OTPRDP_LOC", Type = typeof(OTPR_DP_LOC_v1_7))]
        [XmlElement("PAC", Type = typeof(OTPR_PAC_v1_7))]
        [XmlElement("PASS_MARK", Type = typeof(OTPR_PASS_MARK_v1_7))]
        [XmlElement("PAY", Type = typeof(OTPR_PAY_v1_7))]
        [XmlElement("PAY_K", Type = typeof(OTPR_PAY_K_v1_7))]
        [XmlElement("PAY_V", Type = typeof(OTPR_PAY_V_v1_7))]
        [XmlElement("PEREADR_INFO", Type = typeof(OTPR_PEREADR_INFO_v1_7))]
        [XmlElement("PROLONGATION", Type = typeof(OTPR_PROLONGATION_v1_7))]
        [XmlElement("ROUTE", Type = typeof(OTPR_ROUTE_v1_7))]
        [XmlElement("ROUTE_LOC", Type = typeof(OTPR_ROUTE_LOC_v1_7))]
        [XmlElement("RW_STAT", Type = typeof(OTPR_RW_STATMENT_v1_7))]
        [XmlElement("PL", Type = typeof(OTPR_PL_v1_7))]
        [XmlElement("PL_LOC", Type = typeof(OTPR_PL_LOC_v1_7))]
        [XmlElement("REFUSE_EPD", Type = typeof(OTPR_REFUSE_EPD_v1_7))]
        [XmlElement("REISSUE_INFO", Type = typeof(OTPR_REISSUE_v1_7))]
        [XmlElement("ZPU_K", Type = typeof(OTPR_ZPU_K_v1_7))]
        [XmlElement("ZPU_V", Type = typeof(OTPR_ZPU_V_v1_7))]
        [XmlElement("SCHEMA", Type = typeof(OTPR_SCHEMA_v1_7))]
        [XmlElement("SENDER_DOC", Type = typeof(OTPR_SENDER_DOC_v1_7))]
        [XmlElement("SEND_STAT", Type = typeof(OTPR_SENDER_STATMENT_v1_7))]
        [XmlElement("SHTEMPEL", Type = typeof(OTPR_SHTEMPEL_v1_7))]
        [XmlElement("VAGON", Type = typeof(OTPR_WAGON_v1_7))]
        [XmlElement("TAKS", Type = typeof(OTPR_TAKS_v1_7))]
        [XmlElement("TEXT", Type = typeof(OTPR_TEXT_v1_7))]
        [XmlElement("TOOLS", Type = typeof(OTPR_TOOLS_v1_7))]
        [XmlElement("PEREGR_V", Type = typeof(OTPR_PEREGR_v1_7))]
        [XmlElement("FRONTIER_MARK", Type = typeof(OTPR_FRONTIER_MARK_v1_7))]
        [XmlElement("OTPR", Type = typeof(OTPR_v1_7))]
        [XmlElement("ACTS", Type = typeof(OTPR_ACT_v1_7))]
        [XmlElement("CONT", Type = typeof(OTPR_CONTAINER_v1_7))]
        public BaseOTPRTag_v1_7 data;

        internal abstract XmlDocument Apply(XmlDocument otpr);

        internal abstract CorrectAction_v1_7 Clone();

        /// <summary>
        /// Prefixes every path step with "target", which each Apply binds to the root's namespace;
        /// unprefixed XPath steps would only match elements in no namespace. Example: "otpr/PARAMS"
        /// becomes "target:otpr/target:PARAMS".
        /// </summary>
        protected string CorrectTarget(string target)
        {
            return "target:" + target.Replace(m_slash, m_slash_with_target);
        }
    }

    public class DeleteAction_v1_7 : CorrectAction_v1_7
    {
        /// <summary>
        /// Removes the single element at target, or only some of its attributes.
        /// </summary>
        internal override XmlDocument Apply(XmlDocument otpr)
        {
            // The root's namespace URI is bound to the prefix that CorrectTarget adds, so lookups
            // match elements in the document's default namespace.
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(otpr.NameTable);
            nsmgr.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

            XmlNodeList changeNodes = otpr.SelectNodes(CorrectTarget(target), nsmgr);

            // Exactly one match is required; zero or several matches throw before the document is
            // changed.
            if (changeNodes.Count == 0)
                throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + target + "'");

            if (changeNodes.Count != 1)
                throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + target + "'");
            // удаляем элемент

            XmlElement changeElement = (XmlElement)changeNodes.Item(0);
            XmlElement dataElement = null;
            // Only the names of the payload root's attributes are used; their values and any child
            // elements do not affect what is removed.
            if (data != null)
            {


                XmlDocument dataDoc = new XmlDocument();
                using (MemoryStream ms = new MemoryStream(data.Serialize(Encoding.UTF8)))
                    dataDoc.Load(ms);

                dataElement = dataDoc.DocumentElement;
            }

            //	<delete target="/otpr/PARAMS">
            //		<paramters />	
            //	</delete>

            if ((dataElement != null) && (dataElement.HasAttributes))
            {
                // удаляем только атрибуты
                foreach (XmlAttribute attr in dataElement.Attributes)
                    changeElement.RemoveAttribute(attr.Name);
                // An element left with no attributes is removed as well. Example: with attributes
                // a and b on the target, a payload carrying a removes only a, while one carrying a
                // and b removes the whole element.
                if (!changeElement.HasAttributes)
                    changeElement.ParentNode.RemoveChild(changeElement);
            }
            else
                // удаляем весь элемент
                changeElement.ParentNode.RemoveChild(changeElement);
            return otpr;
        }

        /// <summary>
        /// Null data stays null; otherwise the clone's data is built by OTPR_v1_7.DeserializeTag
        /// from the original serialized to UTF-8.
        /// </summary>
        internal override CorrectAction_v1_7 Clone()
        {
            CorrectAction_v1_7 result = new DeleteAction_v1_7();
            result.target = target;
            if (!(data is null))
                result.data = OTPR_v1_7.DeserializeTag(data.Serialize(Encoding.UTF8));

            return result;
        }
    }

    public class UpdateAction_v1_7 : CorrectAction_v1_7
    {
        /// <summary>
        /// Same as DeleteAction_v1_7.Clone, but data is serialized without a null check, so it must
        /// be set.
        /// </summary>
        internal override CorrectAction_v1_7 Clone()
        {
            CorrectAction_v1_7 result = new UpdateAction_v1_7();
            result.target = target;
            result.data = OTPR_v1_7.DeserializeTag(data.Serialize(Encoding.UTF8));

            return result;
        }

        internal override XmlDocument Apply(XmlDocument otpr)
        {
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(otpr.NameTable);
            nsmgr.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

            XmlNodeList changeNodes = otpr.SelectNodes(CorrectTarget(target), nsmgr);

            // If nothing exists at target, the update becomes an insert with the same target and
            // the same data object.
            if (changeNodes.Count == 0)
                return new InsertAction_v1_7() { target = target, data = this.data }.Apply(otpr);

            // Several matches throw; otherwise exactly one element is updated.
            if (changeNodes.Count != 1)
                throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + target + "'");

            //	<update target="/otpr/PARAMS/TYPE">
            //		<STAN>
            //			<Field num=""0"" title=""Накладная"" value=""ЭН""/>
            //		</STAN>
            //	</update>
            XmlElement otpr_tag = (XmlElement)changeNodes.Item(0);
            // именно все child-теги, которые указаны в update-tag необходимо вставить в результирующий список.

            XmlDocument dataDoc = new XmlDocument();
            using (MemoryStream ms = new MemoryStream(data.Serialize(Encoding.UTF8)))
                dataDoc.Load(ms);

            XmlElement dataElement = dataDoc.DocumentElement;
            // First the payload root's attributes are written onto the target element. Then each
            // payload child's attributes are written onto the first child of the target with the
            // same local name in the target's namespace. Payload children without such a
            // counterpart are skipped, and nothing below that level is touched.
            Apply(otpr, otpr_tag, dataElement);
            if (dataElement.HasChildNodes)
                foreach (XmlElement change_tag in dataElement.ChildNodes)
                {
                    // The indexer returns the first matching child element, or null when there is
                    // none.
                    XmlElement otpr_child = otpr_tag[change_tag.LocalName, otpr_tag.NamespaceURI];
                    if (otpr_child != null)
                        Apply(otpr, otpr_child, change_tag);
                }

            return otpr;
        }

        /// <summary>
        /// Removing before appending replaces the value and moves the attribute to the end of the
        /// list. Attributes that the payload does not name stay as they are.
        /// </summary>
        private void Apply(XmlDocument otpr_doc, XmlElement otpr_tag, XmlElement change_tag)
        {
            if (change_tag.HasAttributes)
                foreach (XmlAttribute attr in change_tag.Attributes)
                {
                    otpr_tag.RemoveAttribute(attr.Name);
                    XmlAttribute new_attr = otpr_doc.CreateAttribute(attr.Name);
                    new_attr.Value = attr.Value;
                    otpr_tag.Attributes.Append(new_attr);
                }
        }
    }

    public class InsertAction_v1_7 : CorrectAction_v1_7
    {
        /// <summary>
        /// Requires data to be set; the clone's data comes from DeserializeTag applied to the
        /// serialized original.
        /// </summary>
        internal override CorrectAction_v1_7 Clone()
        {
            CorrectAction_v1_7 result = new InsertAction_v1_7();
            result.target = target;
            result.data = OTPR_v1_7.DeserializeTag(data.Serialize(Encoding.UTF8));

            return result;
        }

        /// <summary>
        /// Adds the payload as a new element under the parent of target, or merges its attributes
        /// into the root when target is the root's name.
        /// </summary>
        internal override XmlDocument Apply(XmlDocument otpr)
        {
            try
            {
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(otpr.NameTable);
                nsmgr.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

                XmlNodeList changeNodes = otpr.SelectNodes(CorrectTarget(target), nsmgr);

                XmlDocument tagDocument = new XmlDocument();
                using (MemoryStream ms = new MemoryStream(data.Serialize(Encoding.UTF8)))
                    tagDocument.Load(ms);

                // новый тэг, если нужно вставить в корневой тэг, его следует добавить
                XmlElement new_tag = tagDocument.DocumentElement;
                // The payload is rebuilt in the root's namespace so later lookups with the target
                // prefix find it. CopyTag copies attributes and nested elements but no text
                // content.
                XmlElement new_tag_with_ns = otpr.CreateElement(new_tag.Name, otpr.DocumentElement.NamespaceURI);
                CopyTag(new_tag, new_tag_with_ns, otpr); // копируем все
                // In the root case only attributes are merged, overwriting those with the same
                // name, and the rebuilt element is never attached.
                if (target == otpr.DocumentElement.Name)
                {
                    // вставить в корневой тэг
                    if (new_tag.HasAttributes)
                    {
                        // удаляем у существующего тэга all атрибуты
                        foreach (XmlAttribute attr_for_copy in new_tag.Attributes)
                        {
                            otpr.DocumentElement.RemoveAttribute(attr_for_copy.Name);
                            XmlAttribute new_attr = otpr.CreateAttribute(attr_for_copy.Name);
                            new_attr.Value = attr_for_copy.Value;
                            otpr.DocumentElement.Attributes.Append(new_attr);
                        }
                    }
                }
                else
                {
                    // вставить в определенный тэг
                    string parentNodePath = GetParentTarget(target);
                    // The parent path must match exactly one element, otherwise the insert throws.
                    XmlNodeList parentNodes = otpr.SelectNodes(CorrectTarget(parentNodePath), nsmgr);

                    if (parentNodes.Count != 1)
                        throw new Exception("не найден родительский тег, в который выполняется вставка.");
                    XmlNode parentNode = parentNodes.Item(0);
                    // With no element yet at target, the new one is appended last in the parent.
                    // Otherwise it goes before the first existing match; for example, inserting at
                    // otpr/PARAMS/TYPE while a TYPE exists puts the new element ahead of it.
                    if (changeNodes.Count == 0)
                    {
                        if (parentNodes.Count == 0)
                            throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + parentNodePath + "'");
                        if (parentNodes.Count != 1)
                            throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + parentNodePath + "'");

                        // если перед этим узлом нет такого тега - то вставьте в конец
                        parentNode.AppendChild(new_tag_with_ns);
                    }
                    else
                    {
                        // тут значит вставить непосредственно перед данным тэгом. Тобиш пока не проверяем пути 
                        // на однозначность
                        parentNode.InsertBefore(new_tag_with_ns, changeNodes.Item(0));
                    }
                }
            }
            catch (Exception) { }

            return otpr;
        }

        /// <summary>
        /// Example: "otpr/PARAMS/TYPE" gives "otpr/PARAMS"; a path without any slash gives an empty
        /// string.
        /// </summary>
        private string GetParentTarget(string target)
        {
            int pos = target.LastIndexOf('/');
            if (pos != -1)
                return target.Substring(0, pos); //  substring берет подстроку до  последнего элемента не включая его.
            else
                return "";
        }

        /// <summary>
        /// Builds the copy from elements created by otpr so they can be attached to that document.
        /// ChildNodes is iterated as XmlElement, so the payload must contain only element children.
        /// </summary>
        private void CopyTag(XmlElement change_tag, XmlElement new_tag, XmlDocument otpr)
        {
            // копируем все тэги текущего
            CopyAttributes(change_tag, new_tag, otpr);
            foreach (XmlElement change_tag_child in change_tag.ChildNodes)
            {
                XmlElement new_tag_child = otpr.CreateElement(change_tag_child.Name, otpr.DocumentElement.NamespaceURI);
                new_tag.AppendChild(new_tag_child);

                // копируем подчиненные теги
                CopyTag(change_tag_child, new_tag_child, otpr);
            }
        }

        /// <summary>
        /// Attributes are recreated by qualified name in new_doc, and their values are copied as
        /// strings.
        /// </summary>
        private void CopyAttributes(XmlElement change_tag, XmlElement new_tag, XmlDocument new_doc)
        {
            if (!change_tag.HasAttributes)
                return;
            foreach (XmlAttribute attr_for_copy in change_tag.Attributes)
            {
                XmlAttribute new_attr = new_doc.CreateAttribute(attr_for_copy.Name);
                new_attr.Value = attr_for_copy.Value;
                new_tag.Attributes.Append(new_attr);
            }
        }
    }

    #endregion

    #endregion

    #endregion

}
