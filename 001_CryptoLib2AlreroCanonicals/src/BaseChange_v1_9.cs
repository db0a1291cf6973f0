/*
 * Describes a set of corrections to a transport document as a list of insert, delete and update
 * actions, and converts it to and from XML. Nine concrete subclasses differ only in their XmlRoot
 * namespace and the change kind they return. GetNamespace maps each type to its namespace for
 * Serialize, and Deserialize picks the subclass by trying each one in turn until one accepts the
 * root element. CreateOrderedList reorders the actions so that each delete is directly followed by
 * the insert with the same target, either in place or on a deep copy. The private comparison
 * helpers check, using element and attribute names only, whether one serialized tag's structure is
 * contained in another's.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Xml;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2 {
    /// <summary>
    /// Элемент ответа ЦСИ: Корректировка документа для приёма груза
    /// </summary>
    public abstract class BaseChange_v1_9: QualeNixDocChanges {
        /// <summary>
        /// Namespace URIs that identify each kind of change; the same strings appear on the
        /// subclasses' XmlRoot attributes, and Serialize and Deserialize only agree while both stay
        /// identical.
        /// </summary>
        public const string ns_project_changes_v1_9 = "uz:rwc:document:project:1.9";
        public const string ns_accept_changes_v1_9 = "uz:rwc:document:accepted:1.9";
        public const string ns_resend_changes_v1_9 = "uz:rwc:document:resend:1.9";
        public const string ns_arrived_changes_v1_9 = "uz:rwc:document:arrived:1.9";
        public const string ns_reviewed_changes_v1_9 = "uz:rwc:document:reviewed:1.9";
        public const string ns_uncredited_changes_v1_9 = "uz:rwc:document:uncredited:1.9";
        public const string ns_foreign_changes_v1_9 = "uz:rwc:document::foreign:1.9";
        public const string ns_entered_changes_v1_9 = "uz:rwc:document::entered:1.9";
        public const string ns_exited_changes_v1_9 = "uz:rwc_document::exited:1.9";

        /// <summary>
        /// The element name of each list entry selects the concrete action type, e.g.
        /// &lt;delete&gt; becomes DeleteAction_v1_9; with no XmlArray attribute the entries sit
        /// directly under the root rather than in a wrapper element.
        /// </summary>
        [XmlElement("insert", typeof(InsertAction_v1_9))]
        [XmlElement("delete", typeof(DeleteAction_v1_9))]
        [XmlElement("update", typeof(UpdateAction_v1_9))]
        public List<CorrectAction_v1_9> actions;

        #region serialization
        /// <summary>
        /// Writes this object as indented XML in the given encoding; throws from GetNamespace if
        /// the runtime type is not one of the nine known subclasses.
        /// </summary>
        public byte[] Serialize(Encoding encoding, bool omitXmlDeclaration) {
            string name_space = GetNamespace(GetType());

            //remove xmlns:xsi xmlns:xsd from document root tag
            System.Xml.Serialization.XmlSerializerNamespaces namespaces = new System.Xml.Serialization.XmlSerializerNamespaces();
            // Binding the empty prefix to the type's namespace writes it as the root's default
            // xmlns, so elements carry no prefix.
            namespaces.Add("", name_space);

            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = omitXmlDeclaration, Encoding = encoding };
            using(MemoryStream memory_stream = new MemoryStream()) {
                using(XmlWriter writer = XmlWriter.Create(memory_stream, settings)) {
                    // The default namespace passed here matches the subclass's XmlRoot namespace,
                    // so both routes put the root in the same namespace.
                    XmlSerializer serializer = new XmlSerializer(GetType(), name_space);
                    serializer.Serialize(writer, this, namespaces);
                    return memory_stream.ToArray();
                }
            }
        }

        /// <summary>
        /// десериализует массив байт в один из доступных типов DocChange_v1_9
        /// </summary>
        public static BaseChange_v1_9 Deserialize(byte[] bytes) {
            // Candidate order only decides which exception is reported: a root whose namespace
            // belongs to none of these types fails every attempt, and the last type's exception is
            // rethrown.
            Type[] types = new Type[]{
                typeof(ProjectChanges_v1_9),
                typeof(AcceptChanges_v1_9),
                typeof(ResendChanges_v1_9),
                typeof(ArrivedChanges_v1_9),
                typeof(ReviewedChanges_v1_9),
                typeof(UncreditChanges_v1_9),
                typeof(ForeignChanges_v1_9),
                typeof(EnteredChanges_v1_9),
                typeof(ExitedChanges_v1_9)
            };

            using(MemoryStream memory_stream = new MemoryStream(bytes)) {
                foreach(var type in types) {
                    // Each attempt rewinds the shared stream, since a failed Deserialize leaves
                    // its position somewhere past the start.
                    memory_stream.Seek(0, SeekOrigin.Begin);
                    XmlSerializer serializer = new XmlSerializer(type);
                    try {
                        // XmlSerializer rejects a root element whose name or namespace differs
                        // from the type's XmlRoot, so the namespace URI of the changes element is
                        // what chooses the subclass.
                        return (BaseChange_v1_9)serializer.Deserialize(memory_stream);
                    } catch {
                        if(type == types[types.Length - 1])
                            throw;
                    }
                }
            }

            throw new Exception("Can't deserialize qualenix_doc changes");
        }

        /// <summary>
        /// Compares exact runtime types, so a class derived from one of these subclasses is not
        /// matched and reaches the exception below.
        /// </summary>
        public static string GetNamespace(Type type_of_change) {
            if(type_of_change == typeof(ProjectChanges_v1_9))
                return ns_project_changes_v1_9;
            if(type_of_change == typeof(AcceptChanges_v1_9))
                return ns_accept_changes_v1_9;
            if(type_of_change == typeof(ResendChanges_v1_9))
                return ns_resend_changes_v1_9;
            if(type_of_change == typeof(ArrivedChanges_v1_9))
                return ns_arrived_changes_v1_9;
            if(type_of_change == typeof(ReviewedChanges_v1_9))
                return ns_reviewed_changes_v1_9;
            if(type_of_change == typeof(UncreditChanges_v1_9))
                return ns_uncredited_changes_v1_9;
            if(type_of_change == typeof(ForeignChanges_v1_9))
                return ns_foreign_changes_v1_9;
            if(type_of_change == typeof(EnteredChanges_v1_9))
                return ns_entered_changes_v1_9;
            if(type_of_change == typeof(ExitedChanges_v1_9))
                return ns_exited_changes_v1_9;
            throw new Exception("unknown kind of change");
        }
        #endregion

        internal void Optimize() {
            if (actions == null || actions.Count < 2)
                return;
        }
        
        /// <summary>
        /// Returns the index of the first InsertAction_v1_9 at or after start_pos whose target
        /// equals the delete's target by ordinal string comparison, or -1 if there is none; actions
        /// of a type derived from InsertAction_v1_9 fail the exact type test and are skipped.
        /// </summary>
        private int FindCorrespondedInsert(DeleteAction_v1_9 delete, List<CorrectAction_v1_9> actions, int start_pos) {
            for (int i = start_pos; i < actions.Count; i++) {
                if (actions[i].GetType() == typeof(InsertAction_v1_9)) {
                    InsertAction_v1_9 ia = (InsertAction_v1_9)actions[i];
                    if (delete.target == ia.target)
                        return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Round-trips both data tags through UTF-8 XML so they can be compared as DOM elements;
        /// delete.data and insert.data must both be non-null.
        /// </summary>
        private bool HasOnlyNewOrUpdatedData(DeleteAction_v1_9 delete, InsertAction_v1_9 insert) {
            XmlDocument pre_changed_tag = new XmlDocument();
            XmlDocument new_changed_tag = new XmlDocument();

            using(MemoryStream pre_tag_memory_stream = new MemoryStream(delete.data.Serialize(Encoding.UTF8))) {
                pre_changed_tag.Load(pre_tag_memory_stream);
            }
            using(MemoryStream pre_tag_memory_stream = new MemoryStream(insert.data.Serialize(Encoding.UTF8))) {
                new_changed_tag.Load(pre_tag_memory_stream);
            }

            return HasOnlyNewOrUpdatedTags(pre_changed_tag.DocumentElement, new_changed_tag.DocumentElement, true);
        }

        //возвращает true, если в prev_tag структура такая же как и в new_tag и
        //  для ВСЕХ связанных дочерних ТАГОВ хранят только новые или измененныые атрибуты (те они моут быть равны вместо того что бы не оказаться в new_tag)
        private bool HasOnlyNewOrUpdatedTags(XmlElement prev_tag, XmlElement new_tag, bool strong_check) {
            // Values are never compared, only names: prev_tag matches when the names agree, its
            // attributes pass HasOnlyNewOrUpdatedAttributes, and its children can be matched in
            // order among new_tag's children.
            if (prev_tag.Name != new_tag.Name)
                return false;

            if (!HasOnlyNewOrUpdatedAttributes(prev_tag, new_tag, strong_check))
                return false;

            int i_prev = 0, i_new = 0;

            // Children are walked in parallel; a same-named pair recurses and advances both
            // indexes, while an unmatched new child is skipped. Example: prev children A,B against
            // new A,X,B go A=A, skip X, B=B, ending with i_prev 2 equal to the count, so true
            // without strong_check; with strong_check the counts 2 and 3 differ and the result is
            // false.
            for (i_prev = 0, i_new = 0; i_prev < prev_tag.ChildNodes.Count && i_new < new_tag.ChildNodes.Count; ) {
                if (strong_check && prev_tag.ChildNodes.Count != new_tag.ChildNodes.Count)
                    return false;

                if (i_prev >= prev_tag.ChildNodes.Count && i_new < new_tag.ChildNodes.Count)
                    return true;

                if (i_new >= new_tag.ChildNodes.Count && i_prev < prev_tag.ChildNodes.Count)
                    return false;

                // The casts assume every child node is an element; a text or comment child raises
                // InvalidCastException.
                var prev_child = (XmlElement)prev_tag.ChildNodes[i_prev];
                var new_child = (XmlElement)new_tag.ChildNodes[i_new];

                if (prev_child.Name == new_child.Name) {
                    // Nested children are always compared strictly, whatever strong_check was at
                    // this level.
                    if (!HasOnlyNewOrUpdatedTags(prev_child, new_child, true))
                        return false;
                    i_prev++;
                    i_new++;
                } else
                    i_new++;
            }

            // True only when every child of prev_tag found a same-named partner; leftover new
            // children are allowed.
            return i_prev == prev_tag.ChildNodes.Count;
        }

        //возвращает true, если есть ВСЕ атрибуты из prev_tag или если их нет им это элемент хранит только новые или изменяемые атрибуты (те атрибуты с повторяющимися названиями в новом ТАГе равны)
        private bool HasOnlyNewOrUpdatedAttributes(XmlElement prev_tag, XmlElement new_tag, bool strong_check) {
            // An element with no attributes imposes no condition, while attributes on prev_tag
            // cannot be matched against an element that has none.
            if (!prev_tag.HasAttributes)
                return true;
            if (!new_tag.HasAttributes)
                return false;

            if (strong_check && prev_tag.Attributes.Count != new_tag.Attributes.Count)
                return false;

            int i_prev = 0, i_new = 0;

            // Attributes are matched by name in document order, skipping extra ones in new_tag, so
            // order matters: prev a,b against new b,a under strong_check skips b, matches a, ends
            // with i_prev 1 and i_new 2, and fails.
            for (i_prev = 0, i_new = 0; i_prev < prev_tag.Attributes.Count && i_new < new_tag.Attributes.Count; ) {
                if (i_prev >= prev_tag.Attributes.Count && i_new < new_tag.Attributes.Count)
                    return true;

                if (i_new >= new_tag.Attributes.Count && i_prev < prev_tag.Attributes.Count)
                    return false;
                
                var prev_attr = prev_tag.Attributes[i_prev] as XmlAttribute;
                var new_attr = new_tag.Attributes[i_new] as XmlAttribute;

                if (prev_attr.Name == new_attr.Name) {
                    i_prev++;
                    i_new++;
                } else
                    i_new++;
            }

            // Under strong_check the counts already agree, so i_prev equal to i_new means all
            // pairs matched without a skip; otherwise every prev attribute must have been found.
            return strong_check ? i_prev == i_new : i_prev == prev_tag.Attributes.Count;
        }

        /// <summary>
        /// Moves each insert that has the same target as an earlier delete to the position right
        /// after that delete. Example: [delete X, update Y, insert X] becomes [delete X, insert X,
        /// update Y]. actions must be non-null; an empty list comes back unchanged.
        /// </summary>
        internal List<CorrectAction_v1_9> CreateOrderedList(bool create_new_if_will_be_modified) {
            // When create_new_if_will_be_modified is true, the first needed move replaces list
            // with clones of every action, so the caller's actions stay untouched; when it is
            // false, actions itself is reordered.
            bool creation_has_done = !create_new_if_will_be_modified;
            List<CorrectAction_v1_9> list = actions;

            for (int i = 0; i < list.Count; i++) {
                var delete = list[i] as DeleteAction_v1_9;
                if (delete != null) {
                    int next_pos = FindCorrespondedInsert(delete, list, i + 1);
                    if (next_pos != -1) {
                        InsertAction_v1_9 insert = (InsertAction_v1_9)list[next_pos];
                        // An insert that is already adjacent to its delete is left where it is, so
                        // no copy is made for a list that needs no moves.
                        if (delete.target == insert.target && next_pos != i + 1) {
                            if (!creation_has_done) {
                                list = new List<CorrectAction_v1_9>();
                                foreach (var item in actions)
                                    list.Add(item.Clone());

                                creation_has_done = true;
                            }
                            // Removing first and then inserting at i + 1 works because next_pos is
                            // greater than i + 1, so the removal does not shift the delete at i.
                            list.RemoveAt(next_pos);
                            // The moved entry is a clone of the insert, in in-place mode too, so
                            // the list no longer holds the original insert object.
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
    [XmlRoot("changes", Namespace = ns_project_changes_v1_9)]
    public class ProjectChanges_v1_9 : BaseChange_v1_9 {
        /// <summary>
        /// Each subclass pairs its XmlRoot namespace with the change kind it reports through this
        /// override; the root element name is changes for all of them.
        /// </summary>
        protected override QualeNixDocChangeKind GetOperation() {
            return QualeNixDocChangeKind.Project;
        }
    }

    /// <summary>
    /// Электронный документ, сформированный на станции отправителя
    /// </summary>
    [XmlRoot("changes", Namespace = ns_accept_changes_v1_9)]
    public class AcceptChanges_v1_9 : BaseChange_v1_9 {
        protected override QualeNixDocChangeKind GetOperation() {
            return QualeNixDocChangeKind.Accept;
        }
    }

    /// <summary>
    /// Запрос на пересылку сообщения
    /// </summary>
    [XmlRoot("changes", Namespace = ns_resend_changes_v1_9)]
    public class ResendChanges_v1_9 : BaseChange_v1_9 {
        protected override QualeNixDocChangeKind GetOperation() {
            return QualeNixDocChangeKind.Resend;
        }
    }

    /// <summary>
    /// Электронный документ, сформированный при перевозке
    /// </summary>
    [XmlRoot("changes", Namespace = ns_arrived_changes_v1_9)]
    public class ArrivedChanges_v1_9 : BaseChange_v1_9 {
        protected override QualeNixDocChangeKind GetOperation() {
            return QualeNixDocChangeKind.Arrive;
        }
    }

    /// <summary>
    /// Электронный документ, сформированный на станции получателя
    /// </summary>
    [XmlRoot("changes", Namespace = ns_reviewed_changes_v1_9)]
    public class ReviewedChanges_v1_9 : BaseChange_v1_9 {
        protected override QualeNixDocChangeKind GetOperation() {
            return QualeNixDocChangeKind.Review;
        }
    }

    /// <summary>
    /// Неоприходованный документ
    /// </summary>
    [XmlRoot("changes", Namespace = ns_uncredited_changes_v1_9)]
    public class UncreditChanges_v1_9 : BaseChange_v1_9 {
        protected override QualeNixDocChangeKind GetOperation() {
            return QualeNixDocChangeKind.Uncredit;
        }
    }

    /// <summary>
    /// Документ на ГУ31-ВЭД получение
    /// </summary>
    [XmlRoot("changes", Namespace = ns_foreign_changes_v1_9)]
    public class ForeignChanges_v1_9 : BaseChange_v1_9 {
        protected override QualeNixDocChangeKind GetOperation() {
            return QualeNixDocChangeKind.Foreign;
        }
    }

    /// <summary>
    /// Документ на ГУ31-ВЭД
    /// </summary>
    [XmlRoot("changes", Namespace = ns_entered_changes_v1_9)]
    public class EnteredChanges_v1_9 : BaseChange_v1_9 {
        protected override QualeNixDocChangeKind GetOperation() {
            return QualeNixDocChangeKind.Entered;
        }
    }

    /// <summary>
    /// Документ на ГУ31-ВЭД убытие
    /// </summary>
    [XmlRoot("changes", Namespace = ns_exited_changes_v1_9)]
    public class ExitedChanges_v1_9 : BaseChange_v1_9 {
        protected override QualeNixDocChangeKind GetOperation() {
            return QualeNixDocChangeKind.Exited;
        }
    }
}
