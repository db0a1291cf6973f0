/*
 * Models a version 1.12 change set: a list of delete, insert and update actions under a root
 * element whose namespace tells which of nine change kinds it is. Serialize writes the concrete
 * subclass with that namespace as the default one. Deserialize reverses this by trying each
 * subclass serializer in turn until one accepts the bytes. GetNamespace ties each subclass type to
 * its namespace constant, the same constant its XmlRoot attribute names, so writing and reading
 * agree. CreateOrderedList reorders the actions so that each delete is directly followed by the
 * insert for the same target, using the private search helper. The tag and attribute comparison of
 * a delete's and an insert's data is built from the same helpers.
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
    /// Base of every concrete change kind; subclasses add only their root namespace through XmlRoot
    /// and the kind they report through GetOperation.
    /// </summary>
    public abstract class BaseChange_v1_12 : QualeNixDocChanges
    {
       /// <summary>
       /// One namespace per concrete subclass; each is used both in that subclass's XmlRoot and in
       /// GetNamespace, so the two must be kept equal when one is edited.
       /// </summary>
       public const string ns_project_changes_v1_12 = @"uz:rwc:document:project:1.12";
       public const string ns_accept_changes_v1_12 = @"uz:rwc:document:accepted:1.12";
       public const string ns_resend_changes_v1_12 = @"uz:rwc:document:resend:1.12";
       public const string ns_arrived_changes_v1_12 = @"uz:rwc:document:arrived:1.12";
       public const string ns_reviewed_changes_v1_12 = @"uz:rwc:document:reviewed:1.12";
       public const string ns_uncredited_changes_v1_12 = @"uz:rwc:document:uncredited:1.12";
       public const string ns_foreign_changes_v1_12 = @"uz:rwc:document::foreign:1.12";
       public const string ns_entered_changes_v1_12 = @"uz:rwc:document::entered:1.12";
       public const string ns_exited_changes_v1_12 = @"uz:rwc_document::exited:1.12";
       
       
        /// <summary>
        /// The element name picks the action class on read and write, and the list keeps the
        /// document order of the elements, which CreateOrderedList depends on.
        /// </summary>
        [XmlElement(Type = typeof(DeleteAction_v1_12), ElementName = "delete")]
        [XmlElement(Type = typeof(InsertAction_v1_12), ElementName = "insert")]
        [XmlElement(Type = typeof(UpdateAction_v1_12), ElementName = "update")]
        public List<CorrectAction_v1_12> actions;

        /// <summary>
        /// Returns the whole XML as bytes in the given encoding, indented, with the declaration
        /// left out when asked.
        /// </summary>
        public byte[] Serialize(Encoding encoding, bool omitXmlDeclaration)
        {
            string changeNameSpace = GetNamespace(this.GetType());
            XmlSerializerNamespaces xsn = new XmlSerializerNamespaces();
            // The empty prefix makes the kind's namespace the default one, so the root and its
            // children are written without a prefix.
            xsn.Add("", changeNameSpace);

            var settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = omitXmlDeclaration;
            settings.Encoding = encoding;

            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(ms, settings))
                {
                    // The serializer is built for the runtime subclass, so the root gets that
                    // subclass's XmlRoot name and namespace rather than the abstract base's.
                    XmlSerializer ser = XmlParser.GetXmlSerializer(this.GetType(), changeNameSpace);
                    ser.Serialize(xmlWriter,this,xsn);

                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Finds the change kind by trial: each subclass serializer is tried on the same bytes, and
        /// the first that deserializes without throwing wins. XmlSerializer rejects a root whose
        /// name or namespace differs from its type's XmlRoot, which is what lets the root namespace
        /// select the subclass.
        /// </summary>
        public static BaseChange_v1_12 Deserialize(byte[] bytes)
        {
            // The order here is the order of the tries; since every subclass uses the same root
            // name "changes", only the namespace tells them apart.
            Type[] delegate_changes_v1_12 = new Type[]
            {
                typeof(ProjectChanges_v1_12),
                typeof(AcceptChanges_v1_12),
                typeof(ResendChanges_v1_12),
                typeof(ArrivedChanges_v1_12),
                typeof(ReviewedChanges_v1_12),
                typeof(UncreditChanges_v1_12),
                typeof(ForeignChanges_v1_12),
                typeof(EnteredChanges_v1_12),
                typeof(ExitedChanges_v1_12)
            };

            using (MemoryStream ms = new MemoryStream(bytes))
            {
                foreach (Type kind_change_v1_12 in delegate_changes_v1_12)
                {
                    // Each try rewinds the shared stream, because a failed try leaves it at an
                    // unknown position.
                    ms.Seek(0, SeekOrigin.Begin);
                    XmlSerializer ser = XmlParser.GetXmlSerializer(kind_change_v1_12, null);
                    try
                    {
                        BaseChange_v1_12 corr = (BaseChange_v1_12) ser.Deserialize(ms);
                        return corr;
                    }catch
                    {
                        // Failures are swallowed for every type but the last; if even the last
                        // serializer fails, its own exception is rethrown to the caller.
                        if (kind_change_v1_12 == delegate_changes_v1_12[delegate_changes_v1_12.Length-1])
                        { throw; }
                    }
                }
            }
            throw new Exception("Can't deserialize qualenix_doc changes");
        }


        /// <summary>
        /// Matches by exact type, so a class derived from one of the subclasses is not found and
        /// gets the "unknown kind of change" exception.
        /// </summary>
        public static string GetNamespace(Type type_of_change)
        {
            if (type_of_change == typeof(ProjectChanges_v1_12))
            { return ns_project_changes_v1_12; }
            if (type_of_change == typeof(AcceptChanges_v1_12))
            { return ns_accept_changes_v1_12; }
            if (type_of_change == typeof(ResendChanges_v1_12))
            { return ns_resend_changes_v1_12; }
            if (type_of_change == typeof(ArrivedChanges_v1_12))
            { return ns_arrived_changes_v1_12; }
            if (type_of_change == typeof(ReviewedChanges_v1_12))
            { return ns_reviewed_changes_v1_12; }
            if (type_of_change == typeof(UncreditChanges_v1_12))
            { return ns_uncredited_changes_v1_12; }
            if (type_of_change == typeof(ForeignChanges_v1_12))
            { return ns_foreign_changes_v1_12; }
            if (type_of_change == typeof(EnteredChanges_v1_12))
            { return ns_entered_changes_v1_12; }
            if (type_of_change == typeof(ExitedChanges_v1_12))
            { return ns_exited_changes_v1_12; }
            throw new Exception("unknown kind of change");
        }

        internal void Optimize()
        {
            if (actions == null || actions.Count < 2)
            { return; }
        }
        //возвращает позицию первой подходящей вставки после индекса start, -1 если вставка не найдена
        private int FindCorrespondedInsert(DeleteAction_v1_12 delete, List<CorrectAction_v1_12> actions, int start_pos)
        {
            for (var i = start_pos; i < actions.Count; i++)
            {
               if (actions[i].GetType() != typeof(InsertAction_v1_12))
               { continue; }
               var insert = (InsertAction_v1_12)actions[i];
               if (delete.target != insert.target)
               { continue; }
               return i;
            }
            return -1;
        }
        //возвращает true если нету удаленных атрибутов
        private bool HasOnlyNewOrUpdatedData(DeleteAction_v1_12 delete, InsertAction_v1_12 insert)
        {
            XmlDocument doc_for_delete = new XmlDocument();
            XmlDocument doc_for_insert = new XmlDocument();
            using (var fs = new MemoryStream(delete.data.Serialize(Encoding.UTF8)))
            {
                doc_for_delete.Load(fs);
            }
            using (var fs = new MemoryStream(insert.data.Serialize(Encoding.UTF8)))
            {
                doc_for_insert.Load(fs);
            }
            return HasOnlyNewOrUpdatedTags(doc_for_delete.DocumentElement, doc_for_insert.DocumentElement, true);
        }
        //если strong_check==true, то кол-во тегов должно быть равным, иначе нужно наличие батегов из предыдущего тега
        private bool HasOnlyNewOrUpdatedTags(XmlElement prev_tag, XmlElement new_tag, bool strong_check)
        {
            if (prev_tag.Name != new_tag.Name)
            { return false; }
            if (!HasOnlyNewOrUpdatedAttributes(prev_tag, new_tag, strong_check))
            { return false; }
            var prev_index = 0;
            var cur_index = 0;

            prev_index = 0;
            cur_index = 0;
            //все теги удаляемого должны быть и в добавляемом
            while (prev_index < prev_tag.ChildNodes.Count && cur_index < new_tag.ChildNodes.Count)
            {
                // The count check sits inside the loop, so it runs only when both tags have
                // children; a prev_tag with no children passes through to the final return and
                // yields true.
                if (strong_check && prev_tag.ChildNodes.Count != new_tag.ChildNodes.Count)
                { return false; }
                //все оставщиеся теги - новые, иначе ошибка
                if (prev_index >= prev_tag.ChildNodes.Count && cur_index < new_tag.ChildNodes.Count)
                { return true; } 
                //тегов больше не будет, а нужные не все найдены, то ошибка
                if (cur_index >= new_tag.ChildNodes.Count && prev_index < prev_tag.ChildNodes.Count )
                { return false; }
                var last_tag = (XmlElement)prev_tag.ChildNodes[prev_index];
                var cur_tag = (XmlElement)new_tag.ChildNodes[cur_index];
                // Children are paired by name only, in order, so a reordered child list fails even
                // when the same names are present.
                if (last_tag.Name == cur_tag.Name)
                {
                    if (!HasOnlyNewOrUpdatedTags(last_tag, cur_tag, true))
                    { 
                        return false; 
                    }
                    prev_index++;
                    cur_index++;
                    continue;
                }
                cur_index++;
            }
            // If new_tag runs out of children before every prev child is matched, prev_index stays
            // short and the result is false.
            return prev_index == prev_tag.ChildNodes.Count;
        }
        //если strong_check==true, то кол-во атрибутов должно быть равным, иначе нужно наличие атрибутов из предыдущего тега
        private bool HasOnlyNewOrUpdatedAttributes(XmlElement prev_tag, XmlElement new_tag, bool strong_check)
        {
            if (!prev_tag.HasAttributes)
            { return true; }
            if (!new_tag.HasAttributes)
            { return false; }
            if (strong_check && prev_tag.Attributes.Count != new_tag.Attributes.Count)
            { return false; }
            var prev_index = 0;
            var cur_index = 0;

            //все теги удаляемого должны быть и в добавляемом
            while (prev_index < prev_tag.Attributes.Count && cur_index < new_tag.Attributes.Count)
            {
                if (prev_index >= prev_tag.Attributes.Count && cur_index < new_tag.Attributes.Count)
                { return true; } //все оставщиеся теги - новые, иначе ошибка
                if (cur_index >= new_tag.Attributes.Count && prev_index < prev_tag.Attributes.Count)
                { return false; } //тегов больше не будет, а нужные не все найдены, то ошибка
                var last_attribute = prev_tag.Attributes[prev_index];
                var cur_attribute = new_tag.Attributes[cur_index];
                // Only names are compared, so an attribute whose value changed still counts as
                // present.
                if (last_attribute.Name == cur_attribute.Name)
                {
                    prev_index++;
                    cur_index++;
                    continue;
                }
                cur_index++;
            }
            // Strict mode needs every step to have been a match. Example: prev (a, b) against new
            // (a, c) matches a, then moves past c, ending at prev_index 1 and cur_index 2, so
            // false. Non-strict mode only needs all prev attributes found: prev (a, b) against new
            // (a, c, b) ends with prev_index 2, so true.
            return strong_check ? prev_index == cur_index : prev_index == prev_tag.Attributes.Count;
        }

        //действия массы могут не быть упорядоченными, то конкретно УДАЛЕНИЯ и ВСТАВКИ. Они должны идти последовательно удаление-вставка,
        //но в массиве могут быть перемешаны страшно - как получилось. Мы записываем только упорядоченный массив.
        //если create_new_if_will_be_modified == true, то в случае неупорядоченного списка будет возвращен новый упорядоченный список, иначе упорядочивается исходный список.
        internal List<CorrectAction_v1_12> CreateOrderedList(bool create_new_if_will_be_modified)
        {
            // needs_copy true means no copy has to be made before changing the list, either
            // because the caller allows in-place edits or because the copy already exists.
            bool needs_copy = !create_new_if_will_be_modified;
            List<CorrectAction_v1_12> ordered_actions = this.actions;
            for (int i = 0; i < ordered_actions.Count; i++)
            {
                if (!(ordered_actions[i] is DeleteAction_v1_12))
                { continue; }
                var delete = ordered_actions[i] as DeleteAction_v1_12;
                var pos_correposponded_insert = FindCorrespondedInsert(delete, ordered_actions, i + 1);
                if (pos_correposponded_insert == -1)
                { continue; }
                var insert = (InsertAction_v1_12)ordered_actions[pos_correposponded_insert];
                if (delete.target != insert.target)
                { continue; }
                if (pos_correposponded_insert == i + 1)
                { continue; } //не трогаем если данные пары идут последовательно
                if (!needs_copy)
                {
                    // The copy is made once, at the first move, and clones every action, so the
                    // caller's list and its actions stay untouched in this mode.
                    ordered_actions = new List<CorrectAction_v1_12>();
                    foreach (CorrectAction_v1_12 a in this.actions)
                    { ordered_actions.Add(a.Clone());}
                    needs_copy = true;
                }
                // The insert always lies after i + 1 here, so removing it first does not shift
                // position i + 1 before the insertion.
                ordered_actions.RemoveAt(pos_correposponded_insert);
                // The loop then steps onto the moved insert, which is not a delete, and carries on
                // with the rest of the list.
                ordered_actions.Insert(i + 1, insert.Clone());
            }
            return ordered_actions;
        }
    }

    //описывает набор действий по исправлениям в документе
    [XmlRoot("changes", Namespace = ns_project_changes_v1_12)]
    public class ProjectChanges_v1_12 : BaseChange_v1_12
    {
        /// <summary>
        /// Project kind; its root namespace is ns_project_changes_v1_12.
        /// </summary>
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Project;
        }
    }

    [XmlRoot("changes", Namespace = ns_accept_changes_v1_12)]
    public class AcceptChanges_v1_12 : BaseChange_v1_12
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Accept;
        }
    }

    [XmlRoot("changes", Namespace = ns_resend_changes_v1_12)]
    public class ResendChanges_v1_12 : BaseChange_v1_12
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Resend;
        }
    }

    [XmlRoot("changes", Namespace = ns_arrived_changes_v1_12)]
    public class ArrivedChanges_v1_12 : BaseChange_v1_12
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Arrive;
        }
    }

    [XmlRoot("changes", Namespace = ns_reviewed_changes_v1_12)]
    public class ReviewedChanges_v1_12 : BaseChange_v1_12
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Review;
        }
    }

    [XmlRoot("changes", Namespace = ns_uncredited_changes_v1_12)]
    public class UncreditChanges_v1_12 : BaseChange_v1_12
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Uncredit;
        }
    }

    [XmlRoot("changes", Namespace = ns_foreign_changes_v1_12)]
    public class ForeignChanges_v1_12 : BaseChange_v1_12
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Foreign;
        }
    }

    [XmlRoot("changes", Namespace = ns_entered_changes_v1_12)]
    public class EnteredChanges_v1_12 : BaseChange_v1_12
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Entered;
        }
    }

    /// <summary>
    /// Last subclass tried by Deserialize, so a failure to read as this kind ends the search with
    /// an exception.
    /// </summary>
    [XmlRoot("changes", Namespace = ns_exited_changes_v1_12)]
    public class ExitedChanges_v1_12 : BaseChange_v1_12
    {
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Exited;
        }
    }


}
