/*
 * Represents a set of corrections to a document's XML and applies them to an XmlDocument. Each
 * concrete change class serializes as a changes element in its own namespace and holds an ordered
 * list of insert, delete and update actions. Each action carries a slash-separated target path and
 * one tag object. Serialize and Deserialize convert whole change sets to and from bytes, with
 * Deserialize trying each document kind in turn. CreateOrderedList moves every insert up to sit
 * directly after the delete with the same target. Each action's Apply edits the document in place,
 * resolving its target against the document root's namespace.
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
    /// Элемент ответа ЦСИ: Корректировка документа для приёма груза
    /// </summary>
    public abstract class BaseChange_v1_8 : QualeNixDocChanges
    {
        /// <summary>
        /// These constants are used both by the XmlRoot attributes of the concrete classes and by
        /// GetNamespace, so writing and reading agree on the namespace strings.
        /// </summary>
        public const string ns_project_changes_v1_8 = "uz:rwc:document:project:1.8";
        public const string ns_accept_changes_v1_8 = "uz:rwc:document:accepted:1.8";
        public const string ns_resend_changes_v1_8 = "uz:rwc:document:resend:1.8";
        public const string ns_arrived_changes_v1_8 = "uz:rwc:document:arrived:1.8";
        public const string ns_reviewed_changes_v1_8 = "uz:rwc:document:reviewed:1.8";
        public const string ns_uncredited_changes_v1_8 = "uz:rwc:document:uncredited:1.8";
        public const string ns_foreign_changes_v1_8 = "uz:rwc:document::foreign:1.8";
        public const string ns_entered_changes_v1_8 = "uz:rwc:document::entered:1.8";
        public const string ns_exited_changes_v1_8 = "uz:rwc_document::exited:1.8";

        /// <summary>
        /// Polymorphic list. The element name insert, delete or update chooses the action subclass,
        /// and the actions' order in the XML is kept in this one list.
        /// </summary>
        [XmlElement("insert", typeof(InsertAction_v1_8))]
        [XmlElement("delete", typeof(DeleteAction_v1_8))]
        [XmlElement("update", typeof(UpdateAction_v1_8))]
        public List<CorrectAction_v1_8> actions;

        #region serialization
        /// <summary>
        /// Writes the change set with the namespace of the concrete class, both as the serializer's
        /// default namespace and as the unprefixed xmlns, so the root becomes changes in that
        /// namespace. GetNamespace throws for any other subclass before anything is written. Unlike
        /// the tag Serialize methods, the XML declaration can be omitted here.
        /// </summary>
        public byte[] Serialize(Encoding encoding, bool omitXmlDeclaration)
        {
            string name_space = GetNamespace(GetType());

            //remove xmlns:xsi xmlns:xsd from document root tag
            System.Xml.Serialization.XmlSerializerNamespaces namespaces = new System.Xml.Serialization.XmlSerializerNamespaces();
            namespaces.Add("", name_space);

            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = omitXmlDeclaration, Encoding = encoding };
            using (MemoryStream memory_stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(memory_stream, settings))
                {
                    XmlSerializer serializer = new XmlSerializer(GetType(), name_space);
                    serializer.Serialize(writer, this, namespaces);
                    return memory_stream.ToArray();
                }
            }
        }

        /// <summary>
        /// десериализует массив байт в один из доступных типов DocChange_v1_8
        /// </summary>
        public static BaseChange_v1_8 Deserialize(byte[] bytes)
        {
            // Candidate types in the order they are tried. The first serializer that reads the
            // bytes without throwing gives the result.
            Type[] types = new Type[]
            {
                typeof(ProjectChanges_v1_8),
                typeof(AcceptChanges_v1_8),
                typeof(ResendChanges_v1_8),
                typeof(ArrivedChanges_v1_8),
                typeof(ReviewedChanges_v1_8),
                typeof(UncreditChanges_v1_8),
                typeof(ForeignChanges_v1_8),
                typeof(EnteredChanges_v1_8),
                typeof(ExitedChanges_v1_8)
            };

            using (MemoryStream memory_stream = new MemoryStream(bytes))
            {
                foreach (var type in types)
                {
                    // Rewinds before each attempt, because a failed Deserialize leaves the stream
                    // position wherever it stopped.
                    memory_stream.Seek(0, SeekOrigin.Begin);
                    // Each serializer expects changes in its own class's namespace, so a document
                    // of another kind throws and the next type is tried. Example: bytes in the
                    // reviewed namespace fail for Project, Accept, Resend and Arrived, and succeed
                    // on the fifth attempt.
                    XmlSerializer serializer = new XmlSerializer(type);
                    try
                    {
                        return (BaseChange_v1_8)serializer.Deserialize(memory_stream);
                    }
                    catch
                    {
                        // Exceptions from earlier candidates are discarded. Only the failure of
                        // the last type, ExitedChanges_v1_8, reaches the caller, so that is the
                        // error message the caller sees.
                        if (type == types[types.Length - 1])
                            throw;
                    }
                }
            }

            throw new Exception("Can't deserialize qualenix_doc changes");
        }

        /// <summary>
        /// Maps a change class to its namespace constant by exact type equality. Any other type,
        /// including a subclass of a listed class, throws.
        /// </summary>
        public static string GetNamespace(Type type_of_change)
        {
            if (type_of_change == typeof(ProjectChanges_v1_8))
                return ns_project_changes_v1_8;
            if (type_of_change == typeof(AcceptChanges_v1_8))
                return ns_accept_changes_v1_8;
            if (type_of_change == typeof(ResendChanges_v1_8))
                return ns_resend_changes_v1_8;
            if (type_of_change == typeof(ArrivedChanges_v1_8))
                return ns_arrived_changes_v1_8;
            if (type_of_change == typeof(ReviewedChanges_v1_8))
                return ns_reviewed_changes_v1_8;
            if (type_of_change == typeof(UncreditChanges_v1_8))
                return ns_uncredited_changes_v1_8;
            if (type_of_change == typeof(ForeignChanges_v1_8))
                return ns_foreign_changes_v1_8;
            if (type_of_change == typeof(EnteredChanges_v1_8))
                return ns_entered_changes_v1_8;
            if (type_of_change == typeof(ExitedChanges_v1_8))
                return ns_exited_changes_v1_8;
            throw new Exception("unknown kind of change");
        }
        #endregion

        internal void Optimize()
        {
            if (actions == null || actions.Count < 2)
                return;
        }

        /// <summary>
        /// Scans forward from start_pos for the first InsertAction_v1_8 whose target string equals
        /// the delete's, and returns its index or -1. The comparison is ordinal, so "A/B" and
        /// "A/B/" do not match.
        /// </summary>
        private int FindCorrespondedInsert(DeleteAction_v1_8 delete, List<CorrectAction_v1_8> actions, int start_pos)
        {
            for (int i = start_pos; i < actions.Count; i++)
            {
                if (actions[i].GetType() == typeof(InsertAction_v1_8))
                {
                    InsertAction_v1_8 ia = (InsertAction_v1_8)actions[i];
                    if (delete.target == ia.target)
                        return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Serializes both tag objects to UTF-8 XML, loads each into its own XmlDocument, and
        /// compares the two root elements with the strict check. Both data fields must be non-null.
        /// </summary>
        private bool HasOnlyNewOrUpdatedData(DeleteAction_v1_8 delete, InsertAction_v1_8 insert)
        {
            XmlDocument pre_changed_tag = new XmlDocument();
            XmlDocument new_changed_tag = new XmlDocument();

            using (MemoryStream pre_tag_memory_stream = new MemoryStream(delete.data.Serialize(Encoding.UTF8)))
            {
                pre_changed_tag.Load(pre_tag_memory_stream);
            }
            using (MemoryStream pre_tag_memory_stream = new MemoryStream(insert.data.Serialize(Encoding.UTF8)))
            {
                new_changed_tag.Load(pre_tag_memory_stream);
            }

            return HasOnlyNewOrUpdatedTags(pre_changed_tag.DocumentElement, new_changed_tag.DocumentElement, true);
        }

        //возвращает true, если в prev_tag структура такая же как и в new_tag и
        //  для ВСЕХ связанных дочерних ТАГОВ хранят только новые или измененныые атрибуты (те они моут быть равны вместо того что бы не оказаться в new_tag)
        private bool HasOnlyNewOrUpdatedTags(XmlElement prev_tag, XmlElement new_tag, bool strong_check)
        {
            if (prev_tag.Name != new_tag.Name)
                return false;

            if (!HasOnlyNewOrUpdatedAttributes(prev_tag, new_tag, strong_check))
                return false;

            int i_prev = 0, i_new = 0;

            for (i_prev = 0, i_new = 0; i_prev < prev_tag.ChildNodes.Count && i_new < new_tag.ChildNodes.Count; )
            {
                // This check sits inside the loop, so it runs only when both sides have children.
                // If prev_tag has no children the method returns true; if only new_tag has none it
                // returns false.
                if (strong_check && prev_tag.ChildNodes.Count != new_tag.ChildNodes.Count)
                    return false;

                if (i_prev >= prev_tag.ChildNodes.Count && i_new < new_tag.ChildNodes.Count)
                    return true;

                if (i_new >= new_tag.ChildNodes.Count && i_prev < prev_tag.ChildNodes.Count)
                    return false;

                var prev_child = (XmlElement)prev_tag.ChildNodes[i_prev];
                var new_child = (XmlElement)new_tag.ChildNodes[i_new];

                if (prev_child.Name == new_child.Name)
                {
                    if (!HasOnlyNewOrUpdatedTags(prev_child, new_child, true))
                        return false;
                    i_prev++;
                    i_new++;
                }
                else
                    i_new++;
            }

            return i_prev == prev_tag.ChildNodes.Count;
        }

        //возвращает true, если есть ВСЕ атрибуты из prev_tag или если их нет им это элемент хранит только новые или изменяемые атрибуты (те атрибуты с повторяющимися названиями в новом ТАГе равны)
        private bool HasOnlyNewOrUpdatedAttributes(XmlElement prev_tag, XmlElement new_tag, bool strong_check)
        {
            if (!prev_tag.HasAttributes)
                return true;
            if (!new_tag.HasAttributes)
                return false;

            if (strong_check && prev_tag.Attributes.Count != new_tag.Attributes.Count)
                return false;

            int i_prev = 0, i_new = 0;

            for (i_prev = 0, i_new = 0; i_prev < prev_tag.Attributes.Count && i_new < new_tag.Attributes.Count; )
            {
                if (i_prev >= prev_tag.Attributes.Count && i_new < new_tag.Attributes.Count)
                    return true;

                if (i_new >= new_tag.Attributes.Count && i_prev < prev_tag.Attributes.Count)
                    return false;

                var prev_attr = prev_tag.Attributes[i_prev] as XmlAttribute;
                var new_attr = new_tag.Attributes[i_new] as XmlAttribute;

                if (prev_attr.Name == new_attr.Name)
                {
                    i_prev++;
                    i_new++;
                }
                else
                    i_new++;
            }

            return strong_check ? i_prev == i_new : i_prev == prev_tag.Attributes.Count;
        }

        /// <summary>
        /// Returns the actions with each insert moved up to sit directly after an earlier delete of
        /// the same target. Example: [delete X, update Y, insert X] becomes [delete X, insert X,
        /// update Y]. When create_new_if_will_be_modified is true, the first move replaces list
        /// with clones of every action, so the actions field is left untouched. When it is false,
        /// the moves happen in actions itself. If nothing needs to move, the original list is
        /// returned either way.
        /// </summary>
        internal List<CorrectAction_v1_8> CreateOrderedList(bool create_new_if_will_be_modified)
        {
            bool creation_has_done = !create_new_if_will_be_modified;
            List<CorrectAction_v1_8> list = actions;

            for (int i = 0; i < list.Count; i++)
            {
                var delete = list[i] as DeleteAction_v1_8;
                if (delete != null)
                {
                    // The search starts after the delete, so an insert placed before its delete is
                    // never moved.
                    int next_pos = FindCorrespondedInsert(delete, list, i + 1);
                    if (next_pos != -1)
                    {
                        InsertAction_v1_8 insert = (InsertAction_v1_8)list[next_pos];
                        // The condition next_pos != i + 1 skips inserts that already follow their
                        // delete, so a list that is already ordered never triggers the copy.
                        if (delete.target == insert.target && next_pos != i + 1)
                        {
                            if (!creation_has_done)
                            {
                                // Cloning keeps the original order, so next_pos and i still point
                                // at the same actions in the new list.
                                list = new List<CorrectAction_v1_8>();
                                foreach (var item in actions)
                                    list.Add(item.Clone());

                                creation_has_done = true;
                            }
                            // Removal comes first. Because next_pos is greater than i + 1,
                            // removing it does not shift the slot at i + 1. Example: with i = 0
                            // and next_pos = 2, the insert at 2 ends up at 1 and the old item at 1
                            // moves to 2.
                            list.RemoveAt(next_pos);
                            list.Insert(i + 1, insert.Clone());
                        }
                    }
                }
            }
            return list;
        }
    }

    /// <summary>
    /// Проектный документ
    /// </summary>
    [XmlRoot("changes", Namespace = ns_project_changes_v1_8)]
    public class ProjectChanges_v1_8 : BaseChange_v1_8
    {
        /// <summary>
        /// Every change subclass differs only in the namespace of its XmlRoot and the kind it
        /// reports to the base class.
        /// </summary>
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Project;
        }
    }

    /// <summary>
    /// Электронный документ, сформированный на станции отправителя
    /// </summary>
    [XmlRoot("changes", Namespace = ns_accept_changes_v1_8)]
    public class AcceptChanges_v1_8 : BaseChange_v1_8
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Accept;
        }
    }

    /// <summary>
    /// Запрос на пересылку сообщения
    /// </summary>
    [XmlRoot("changes", Namespace = ns_resend_changes_v1_8)]
    public class ResendChanges_v1_8 : BaseChange_v1_8
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Resend;
        }
    }

    /// <summary>
    /// Электронный документ, сформированный при перевозке
    /// </summary>
    [XmlRoot("changes", Namespace = ns_arrived_changes_v1_8)]
    public class ArrivedChanges_v1_8 : BaseChange_v1_8
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Arrive;
        }
    }

    /// <summary>
    /// Электронный документ, сформированный на станции получателя
    /// </summary>
    [XmlRoot("changes", Namespace = ns_reviewed_changes_v1_8)]
    public class ReviewedChanges_v1_8 : BaseChange_v1_8
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Review;
        }
    }

    /// <summary>
    /// Неоприходованный документ
    /// </summary>
    [XmlRoot("changes", Namespace = ns_uncredited_changes_v1_8)]
    public class UncreditChanges_v1_8 : BaseChange_v1_8
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Uncredit;
        }
    }

    /// <summary>
    /// Документ на ГУ31-ВЭД получение
    /// </summary>
    [XmlRoot("changes", Namespace = ns_foreign_changes_v1_8)]
    public class ForeignChanges_v1_8 : BaseChange_v1_8
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Foreign;
        }
    }

    /// <summary>
    /// Документ на ГУ31-ВЭД
    /// </summary>
    [XmlRoot("changes", Namespace = ns_entered_changes_v1_8)]
    public class EnteredChanges_v1_8 : BaseChange_v1_8
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Entered;
        }
    }

    /// <summary>
    /// Документ на ГУ31-ВЭД убытие
    /// </summary>
    [XmlRoot("changes", Namespace = ns_exited_changes_v1_8)]
    public class ExitedChanges_v1_8 : BaseChange_v1_8
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Exited;
        }
    }

    /// <summary>
    /// Действие с накладной по коррекции
    /// </summary>
    public abstract class CorrectAction_v1_8
    {
        /// <summary>
        /// Used by CorrectTarget to add the XPath prefix to every step of a target path.
        /// </summary>
        private static string m_slash = "/";
        private static string m_slash_with_target = "/target:";

        /// <summary>
        /// Slash-separated path of element names that locates the tag to change, for example
        /// "A/B/C". Paths are resolved with XPath after CorrectTarget has processed them.
        /// </summary>
        [XmlAttribute]
        public string target;

        /// <summary>
        /// Действие с накладной по коррекции
        /// </summary>
        [XmlElement("COLLECT_K", Type = typeof(OTPR_COLLECT_K_v1_8))]
        [XmlElement("CLIENT", Type = typeof(OTPR_CLIENT_v1_8))]
        [XmlElement("CLIENT_LOC", Type = typeof(OTPR_CLIENT_LOC_v1_8))]
        [XmlElement("CONT", Type = typeof(OTPR_CONTAINER_v1_8))]
        [XmlElement("COM_COND", Type = typeof(OTPR_COMMERCIAL_CONDITION_v1_8))]
        [XmlElement("COLLECT_V", Type = typeof(OTPR_COLLECT_V_v1_8))]
        [XmlElement("CIM_INFO", Type = typeof(OTPR_CIM_INFO_v1_8))]
        [XmlElement("REISSUE_INFO", Type = typeof(OTPR_REISSUE_v1_8))]
        [XmlElement("SENDER_DOC", Type = typeof(OTPR_SENDER_DOC_v1_8))]
        [XmlElement("CARRIER", Type = typeof(OTPR_CARRIER_v1_8))]
        [XmlElement("JOINT", Type = typeof(OTPR_JOINT_v1_8))]
        [XmlElement("JOINT_LOC", Type = typeof(OTPR_JOINT_LOC_v1_8))]
        [XmlElement("OTPRDP", Type = typeof(OTPR_DP_v1_8))]
        [XmlElement("OTPRDP_LOC", Type = typeof(OTPR_DP_LOC_v1_8))]
        [XmlElement("PAC", Type = typeof(OTPR_PAC_v1_8))]
        [XmlElement("PASS_MARK", Type = typeof(OTPR_PASS_MARK_v1_8))]
        [XmlElement("PAY", Type = typeof(OTPR_PAY_v1_8))]
        [XmlElement("PAY_K", Type = typeof(OTPR_PAY_K_v1_8))]
        [XmlElement("PAY_V", Type = typeof(OTPR_PAY_V_v1_8))]
        [XmlElement("PEREADR_INFO", Type = typeof(OTPR_PEREADR_INFO_v1_8))]
        [XmlElement("PROLONGATION", Type = typeof(OTPR_PROLONGATION_v1_8))]
        [XmlElement("ROUTE", Type = typeof(OTPR_ROUTE_v1_8))]
        [XmlElement("ROUTE_LOC", Type = typeof(OTPR_ROUTE_LOC_v1_8))]
        [XmlElement("RW_STAT", Type = typeof(OTPR_RW_STATMENT_v1_8))]
        [XmlElement("PL", Type = typeof(OTPR_PL_v1_8))]
        [XmlElement("PL_LOC", Type = typeof(OTPR_PL_LOC_v1_8))]
        [XmlElement("REFUSE_EPD", Type = typeof(OTPR_REFUSE_EPD_v1_8))]
        [XmlElement("ACTS", Type = typeof(OTPR_ACT_v1_8))]
        [XmlElement("ZPU_V", Type = typeof(OTPR_ZPU_V_v1_8))]
        [XmlElement("SCHEMA", Type = typeof(OTPR_SCHEMA_v1_8))]
        [XmlElement("FRONTIER_MARK", Type = typeof(OTPR_FRONTIER_MARK_v1_8))]
        [XmlElement("SEND_STAT", Type = typeof(OTPR_SENDER_STATMENT_v1_8))]
        [XmlElement("SPEC_COND", Type = typeof(OTPR_SPEC_COND_v1_8))]
        [XmlElement("SHTEMPEL", Type = typeof(OTPR_SHTEMPEL_v1_8))]
        [XmlElement("VAGON", Type = typeof(OTPR_WAGON_v1_8))]
        [XmlElement("TAKS", Type = typeof(OTPR_TAKS_v1_8))]
        [XmlElement("TEXT", Type = typeof(OTPR_TEXT_v1_8))]
        [XmlElement("TOOLS", Type = typeof(OTPR_TOOLS_v1_8))]
        [XmlElement("PEREGR_V", Type = typeof(OTPR_PEREGR_v1_8))]
        [XmlElement("ZPU_K", Type = typeof(OTPR_ZPU_K_v1_8))]
        [XmlElement("OTPR", Type = typeof(OTPR_v1_8))]
        public BaseOTPRTag_v1_8 data;

        /// <summary>
        /// Applies this action to the document, changing it in place, and returns the same
        /// document.
        /// </summary>
        internal abstract XmlDocument Apply(XmlDocument otpr);

        internal abstract CorrectAction_v1_8 Clone();

        /// <summary>
        /// Puts "target:" in front of every path step so XPath looks for names in the namespace
        /// bound to that prefix, which is the document root's namespace. Without the prefix XPath
        /// matches names in no namespace. Example: "A/B/C" becomes "target:A/target:B/target:C".
        /// </summary>
        protected string CorrectTarget(string target)
        {
            return "target:" + target.Replace(m_slash, m_slash_with_target);
        }
    }

    /// <summary>
    /// Удалить
    /// </summary>
    public class DeleteAction_v1_8 : CorrectAction_v1_8
    {
        /// <summary>
        /// The target must match exactly one element, otherwise the method throws. If data has
        /// attributes, only those attribute names are removed; values are ignored. The element
        /// itself is removed only when none of its attributes remain. With null data, or data
        /// without attributes, the whole element is removed. Example: data PAY with kod="1" removes
        /// kod from the matched PAY, and if kod was PAY's only attribute, PAY is removed too.
        /// </summary>
        internal override XmlDocument Apply(XmlDocument otpr)
        {
            XmlNamespaceManager xnm = new XmlNamespaceManager(otpr.NameTable);
            // Binds the prefix used by CorrectTarget to whatever namespace the loaded document's
            // root element has.
            xnm.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

            var nl = otpr.SelectNodes(CorrectTarget(target), xnm);
            if (nl.Count == 0)
                throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + target + "'");

            if (nl.Count != 1)
                throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + target + "'");

            XmlElement tag = (XmlElement)nl.Item(0);

            XmlElement data_tag = null;
            if (data != null)
            {
                XmlDocument new_doc = new XmlDocument();
                using (var otpr_stream = new MemoryStream(data.Serialize(Encoding.UTF8)))
                {
                    new_doc.Load(otpr_stream);
                }
                data_tag = new_doc.DocumentElement;
            }

            if (data_tag != null && data_tag.HasAttributes)
            {
                foreach (XmlAttribute attr in data_tag.Attributes)
                    tag.RemoveAttribute(attr.Name);

                // An element whose last attribute was just removed is dropped together with any
                // children it has.
                if (!tag.HasAttributes)
                    tag.ParentNode.RemoveChild(tag);
            }
            else
                tag.ParentNode.RemoveChild(tag);

            return otpr;
        }

        /// <summary>
        /// Makes a deep copy by turning data into UTF-8 XML bytes and reading it back with
        /// OTPR_v1_8.DeserializeTag. Null data stays null.
        /// </summary>
        internal override CorrectAction_v1_8 Clone()
        {
            CorrectAction_v1_8 res = new DeleteAction_v1_8();
            res.target = this.target;
            if (data != null)
                res.data = OTPR_v1_8.DeserializeTag(data.Serialize(Encoding.UTF8));
            return res;
        }
    }

    /// <summary>
    /// Обновить - заменить атрибуты тега новыми значениями этих атрибутов, если ТАГ не найден то создать ТАГ со всеми атрибутами
    /// </summary>
    public class UpdateAction_v1_8 : CorrectAction_v1_8
    {
        /// <summary>
        /// Unlike the delete clone, this one serializes data without a null check, so an update is
        /// expected to always carry data.
        /// </summary>
        internal override CorrectAction_v1_8 Clone()
        {
            CorrectAction_v1_8 res = new UpdateAction_v1_8();
            res.target = this.target;
            res.data = OTPR_v1_8.DeserializeTag(this.data.Serialize(Encoding.UTF8));
            return res;
        }

        /// <summary>
        /// If nothing matches the target, the update becomes an insert of the same data. If several
        /// elements match, it throws. Otherwise the data's attributes overwrite the matched
        /// element's attributes, and each direct child of the data updates the first child of the
        /// same name in the document. Children of the data that are missing from the document, and
        /// anything nested deeper, are ignored.
        /// </summary>
        internal override XmlDocument Apply(XmlDocument otpr)
        {
            XmlNamespaceManager xnm = new XmlNamespaceManager(otpr.NameTable);
            xnm.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

            var nl = otpr.SelectNodes(CorrectTarget(target), xnm);
            if (nl.Count == 0)
            {
                return new InsertAction_v1_8() { target = target, data = data }.Apply(otpr);
            }

            if (nl.Count != 1)
                throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + target + "'");
            else
            {
                XmlElement otpr_tag = (XmlElement)nl.Item(0);
                XmlElement change_tag = null;
                XmlDocument change_doc = new XmlDocument();
                using (var change_stream = new MemoryStream(data.Serialize(Encoding.UTF8)))
                {
                    change_doc.Load(change_stream);
                }
                change_tag = change_doc.DocumentElement;

                Apply(otpr, otpr_tag, change_tag);
                if (change_tag.HasChildNodes)
                {
                    // Iterates as XmlElement, so a text child in the serialized data would throw
                    // an InvalidCastException.
                    foreach (XmlElement tag in change_tag.ChildNodes)
                    {
                        // The indexer returns only the first child with this local name in the
                        // element's namespace, so when children repeat, only the first one is
                        // updated.
                        XmlElement otpr_child = otpr_tag[tag.LocalName, otpr_tag.NamespaceURI];
                        if (otpr_child != null)
                            Apply(otpr, otpr_child, tag);
                    }
                }
                return otpr;
            }
        }

        /// <summary>
        /// Each attribute is removed and then appended again, so changed attributes move to the end
        /// of the element. Example: an element with a="1" b="2", updated with a="9", ends up as
        /// b="2" a="9".
        /// </summary>
        private void Apply(XmlDocument otpr_doc, XmlElement otpr_tag, XmlElement change_tag)
        {
            if (change_tag.HasAttributes)
            {
                foreach (XmlAttribute attr in change_tag.Attributes)
                {
                    otpr_tag.RemoveAttribute(attr.Name);
                    var new_attr = otpr_doc.CreateAttribute(attr.Name);
                    new_attr.Value = attr.Value;
                    otpr_tag.Attributes.Append(new_attr);
                }
            }
        }
    }

    /// <summary>
    /// Вставить
    /// </summary>
    public class InsertAction_v1_8 : CorrectAction_v1_8
    {
        internal override CorrectAction_v1_8 Clone()
        {
            CorrectAction_v1_8 res = new InsertAction_v1_8();
            res.target = this.target;
            res.data = OTPR_v1_8.DeserializeTag(data.Serialize(Encoding.UTF8));
            return res;
        }

        /// <summary>
        /// If the target equals the root element's name, the data's attributes are merged into the
        /// root and its child elements are ignored. Otherwise the parent path must match exactly
        /// one element. The new tag is appended there if the target matches nothing, or placed
        /// before the first existing match. Any exception inside, including the ones thrown here,
        /// is caught, and the document is returned in whatever state it had reached.
        /// </summary>
        internal override XmlDocument Apply(XmlDocument otpr)
        {
            try
            {
                XmlNamespaceManager xnm = new XmlNamespaceManager(otpr.NameTable);
                xnm.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

                var nl = otpr.SelectNodes(CorrectTarget(target), xnm);


                XmlElement change_tag = null;
                XmlDocument change_doc = new XmlDocument();
                using (var change_stream = new MemoryStream(data.Serialize(Encoding.UTF8)))
                {
                    change_doc.Load(change_stream);
                }
                change_tag = change_doc.DocumentElement;

                // The copy is built in the document root's namespace, because the serialized data
                // has no namespace and a plain import would not match the target document's
                // elements.
                XmlElement new_tag = otpr.CreateElement(change_tag.Name, otpr.DocumentElement.NamespaceURI);
                CopyTag(change_tag, new_tag, otpr);

                if (target == otpr.DocumentElement.Name)
                {
                 if (change_tag.HasAttributes)
                 {
                        foreach (XmlAttribute attr in change_tag.Attributes)
                        {
                            otpr.DocumentElement.RemoveAttribute(attr.Name);
                            var new_attr = otpr.CreateAttribute(attr.Name);
                            new_attr.Value = attr.Value;
                            otpr.DocumentElement.Attributes.Append(new_attr);
                        }
                    }
                    return otpr;
                }
                else
                {
                    // Parent path for the insert. Example: target "A/B/C" gives "A/B", which is
                    // then looked up with the same prefix rules.
                    string parent_target = GetParentTarget(target);

                    var parent_nl = otpr.SelectNodes(CorrectTarget(parent_target), xnm);

                    if (parent_nl.Count != 1)
                        throw new Exception("не найден родительский тег, в который выполняется вставка.");

                    XmlNode parent_node = parent_nl.Item(0);

                    if (nl.Count == 0)
                    {
                        if (parent_nl.Count == 0)
                            throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + parent_target + "'");

                        if (parent_nl.Count != 1)
                            throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + parent_target + "'");

                        parent_node.AppendChild(new_tag);
                    }
                    else
                    {
                        // Placing the new element before the first existing match makes it the
                        // first sibling of that name. Example: with two PAY elements already
                        // present, the new PAY goes in front of both.
                        parent_node.InsertBefore(new_tag, nl.Item(0));
                    }
                }
            }
            catch(Exception)
            {
            }
            return otpr;
        }

        /// <summary>
        /// Drops the last step of the path at the final slash. "A/B/C" gives "A/B", and a target
        /// with no slash gives the empty string.
        /// </summary>
        private string GetParentTarget(string target)
        {
            int p = target.LastIndexOf('/');
            if (p != -1)
                return target.Substring(0, p);
            return "";
        }

        /// <summary>
        /// Recursively rebuilds the data element's subtree in the target document, copying
        /// attributes and child elements. Text content is not copied.
        /// </summary>
        private void CopyTag(XmlElement change_tag, XmlElement new_tag, XmlDocument otpr)
        {
            CopyAttributes(change_tag, new_tag, otpr);
            foreach (XmlElement ch in change_tag.ChildNodes)
            {
                XmlElement new_el = otpr.CreateElement(ch.Name, otpr.DocumentElement.NamespaceURI);
                new_tag.AppendChild(new_el);
                CopyTag(ch, new_el, otpr);
            }
        }

        /// <summary>
        /// Attributes are created by qualified name, with no namespace URI, and their values are
        /// copied as they are.
        /// </summary>
        private void CopyAttributes(XmlElement change_tag, XmlElement new_tag, XmlDocument new_doc)
        {
            if (!change_tag.HasAttributes)
                return;

            foreach (XmlAttribute attr in change_tag.Attributes)
            {
                var new_attr = new_doc.CreateAttribute(attr.Name);
                new_attr.Value = attr.Value;
                new_tag.Attributes.Append(new_attr);
            }
        }
    }
}
