/*
 * Serializes and parses XML change sets for an OTPR document, and reorders their actions. Each
 * concrete subclass writes a root named changes in its own namespace. Serialize looks that
 * namespace up through GetNamespace, and Deserialize finds the right subclass by trying the six
 * candidates in turn. The actions list holds delete, update and insert steps in list order.
 * CreateOrderedList moves each insert next to the delete with the same target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Xml.XPath;



namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    public abstract class BaseChange_v1_2: QualeNixDocChanges
    {
        // пространства имен
        public const string ns_project_changes_v1_2 = "uz:rwc:document:project:1.2";
        /// <summary>
        /// Each namespace constant is tied to one subclass, both by GetNamespace and by that
        /// subclass's XmlRoot, so the namespace alone tells the six change kinds apart in the XML.
        /// </summary>
        public const string ns_accept_changes_v1_2 = "uz:rwc:document:accepted:1.2";
        public const string ns_resend_changes_v1_2 = "uz:rwc:document:resend:1.2";
        public const string ns_arrived_changes_v1_2 = "uz:rwc:document:arrived:1.2";
        public const string ns_reviewed_changes_v1_2 = "uz:rwc:document:reviewed:1.2";
        public const string ns_uncredited_changes_v1_2 = "uz:rwc:document:uncredited:1.2";


        /// <summary>
        /// On write, XmlSerializer picks the element name from each item's runtime type; on read,
        /// it picks the subclass from the element name. A delete, update or insert therefore keeps
        /// its kind and its position through a round trip.
        /// </summary>
        [XmlElement("delete", typeof(DeleteAction_v1_2))]
        [XmlElement("update", typeof(UpdateAction_v1_2))]
        [XmlElement("insert", typeof(InsertAction_v1_2))]
        public List<CorrectAction_v1_2> actions;



        #region сериализация


        /// <summary>
        /// Writes this change set as indented XML in the given encoding. The namespace from
        /// GetNamespace serves as the serializer's default namespace and is also bound to the empty
        /// prefix. An AcceptChanges_v1_2 instance, for example, comes out as a changes root with
        /// the accept namespace as its unprefixed xmlns.
        /// </summary>
        public byte[] Serialize(Encoding encoding, bool omitXmlDeclaration)
        {
            string ns = GetNamespace(this.GetType());
            XmlSerializerNamespaces xs = new XmlSerializerNamespaces();
            xs.Add("", ns);


            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = omitXmlDeclaration;
            settings.Encoding = encoding; ;

            using (MemoryStream ms = new MemoryStream())
            {
                using (System.Xml.XmlWriter xw = System.Xml.XmlWriter.Create(ms, settings))
                {
                    XmlSerializer s = new XmlSerializer(this.GetType(), ns);
                    s.Serialize(xw, this, xs);
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Parses bytes into whichever subclass matches the root element. XmlSerializer throws
        /// InvalidOperationException when the root's name or namespace differs from the type's
        /// XmlRoot, so the first type that parses wins. Failures on every candidate but the last
        /// are swallowed, and a failure on UncreditChanges_v1_2 is rethrown. Example: a root in the
        /// resend namespace fails twice and parses on the third try.
        /// </summary>
        public static BaseChange_v1_2 Deserialize(byte[] bytes)
        {
            Type[] changes_type = new Type[]{
                typeof(ProjectChanges_v1_2),
                typeof(AcceptChanges_v1_2),
                typeof(ResendChanges_v1_2),
                typeof(ArrivedChanges_v1_2),
                typeof(ReviewedChanges_v1_2),
                typeof(UncreditChanges_v1_2) };



            using (MemoryStream ms = new MemoryStream(bytes))
            {
                foreach (Type type_of_change in changes_type)
                {
                    // A failed attempt has already read from the stream, so each try must start
                    // again from the beginning.
                    ms.Seek(0, SeekOrigin.Begin);
                    XmlSerializer serializer = new XmlSerializer(type_of_change);
                    try
                    {
                        return (BaseChange_v1_2)(serializer.Deserialize(ms));
                    }
                    catch
                    {
                        if (type_of_change == changes_type[changes_type.Length - 1])
                        {
                            throw;
                        }
                    }
                }

            }
            throw new Exception("Can't deserialize qualenix_doc changes");
        }
        #endregion сериализации

        #region namespace's helper


        /// <summary>
        /// Matches the exact runtime type only. A subclass of one of these types, or any other
        /// type, throws.
        /// </summary>
        public static string GetNamespace(Type type_of_change)
        {
            if (type_of_change == typeof(ProjectChanges_v1_2))
            {
                return ns_project_changes_v1_2;
            }
            else if (type_of_change == typeof(AcceptChanges_v1_2))
            {
                return ns_accept_changes_v1_2;
            }
            else if (type_of_change == typeof(ResendChanges_v1_2))
            {
                return ns_resend_changes_v1_2;
            }
            else if (type_of_change == typeof(ArrivedChanges_v1_2))
            {
                return ns_arrived_changes_v1_2;
            }
            else if (type_of_change == typeof(ReviewedChanges_v1_2))
            {
                return ns_reviewed_changes_v1_2;
            }
            else if (type_of_change == typeof(UncreditChanges_v1_2))
            {
                return ns_uncredited_changes_v1_2;
            }
            else throw new Exception("unknown kind of change");
        }
        #endregion namespace's helper

        #region оптимизация списка изменений: пытаемся объединить пары удаление-вставка в одну операцию обновления

        internal void Optimize()
        {
            if (actions != null && actions.Count < 2) return;
        }

        /// <summary>
        /// Returns the index of the first InsertAction_v1_2 at or after start_pos whose target
        /// string equals the delete's target, or -1 if there is none. Targets are compared as plain
        /// strings, so two XPath strings that select the same node but are written differently do
        /// not pair up.
        /// </summary>
        private int FindCorrespondedInsert(DeleteAction_v1_2 delete, List<CorrectAction_v1_2> actions, int start_pos)
        {
            for (int i = start_pos; i < actions.Count; i++)
            {
                if (actions[i].GetType() == typeof(InsertAction_v1_2))
                {
                    InsertAction_v1_2 insert = (InsertAction_v1_2)actions[i];
                    if (delete.target == insert.target)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Turns both data tags into DOM trees by serializing them to UTF-8 and loading the bytes,
        /// then compares the roots with the strict check. Both data fields must be non-null.
        /// </summary>
        private bool HasOnlyNewOrUpdatedData(DeleteAction_v1_2 delete, InsertAction_v1_2 insert)
        {

            XmlDocument delete_data = new XmlDocument();
            XmlDocument insert_data = new XmlDocument();
            using (MemoryStream ms = new MemoryStream(delete.data.Serialize(Encoding.UTF8)))
            {
                delete_data.Load(ms);
            }
            using (MemoryStream ms = new MemoryStream(insert.data.Serialize(Encoding.UTF8)))
            {
                insert_data.Load(ms);
            }

            return HasOnlyNewOrUpdatedTags(delete_data.DocumentElement, insert_data.DocumentElement, true);
        }


        /// <summary>
        /// True when new_tag has prev_tag's name and keeps all its attributes and children.
        /// Children are matched in order by name, recursing into each matched pair; a differing new
        /// child is skipped as an addition. Every previous child must end up matched. Example
        /// without the count check: A,B against A,X,B returns true. With strong_check, 2 against 3
        /// children returns false. Each child node is cast to XmlElement.
        /// </summary>
        private bool HasOnlyNewOrUpdatedTags(XmlElement prev_tag, XmlElement new_tag, bool strong_check)
        {
            if (prev_tag.Name != new_tag.Name)
            {
                return false;
            }

            if (!HasOnlyNewOrUpdatedAttributes(prev_tag, new_tag, strong_check)) return false;

            {
                int prev_ind = 0;
                int new_ind = 0;

                prev_ind = 0;
                new_ind = 0;
                while (prev_ind < prev_tag.ChildNodes.Count && new_ind < new_tag.ChildNodes.Count)
                {
                    // This count check sits inside the loop, so it applies only when both tags
                    // have children; a previous tag with no children passes against any new tag.
                    if (strong_check && prev_tag.ChildNodes.Count != new_tag.ChildNodes.Count) return false;

                    if (prev_ind >= prev_tag.ChildNodes.Count && new_ind < new_tag.ChildNodes.Count)
                    {
                        return true;
                    }

                    if (new_ind >= new_tag.ChildNodes.Count && prev_ind < prev_tag.ChildNodes.Count)
                    {
                        return false;
                    }


                    XmlElement prev_el = (XmlElement)prev_tag.ChildNodes[prev_ind];
                    XmlElement new_el = (XmlElement)new_tag.ChildNodes[new_ind];

                    if (prev_el.Name == new_el.Name)
                    {
                        if (!HasOnlyNewOrUpdatedTags(prev_el, new_el, true)) return false;

                        ++prev_ind;
                        ++new_ind;
                    }
                    else
                    {
                        ++new_ind;
                    }

                }



                return prev_ind == prev_tag.ChildNodes.Count;
            }

        }

        /// <summary>
        /// Compares attribute names only, in order, so changed values count as updates. A previous
        /// tag with no attributes always passes. In the strict case, the counts must be equal and
        /// no new attribute may be skipped. Example: a,b against a,c matches a, skips c and stops
        /// at 1 against 2, so it fails.
        /// </summary>
        private bool HasOnlyNewOrUpdatedAttributes(XmlElement prev_tag, XmlElement new_tag, bool strong_check)
        {
            if (!prev_tag.HasAttributes) return true;
            if (!new_tag.HasAttributes) return false;

            if (strong_check && prev_tag.Attributes.Count != new_tag.Attributes.Count) return false;

            {
                int prev_ind = 0;
                int new_ind = 0;
                prev_ind = 0;
                new_ind = 0;
                while (prev_ind < prev_tag.Attributes.Count && new_ind < new_tag.Attributes.Count)
                {
                    if (prev_ind >= prev_tag.Attributes.Count && new_ind < new_tag.Attributes.Count)
                    {
                        return true;
                    }

                    if (new_ind >= new_tag.Attributes.Count && prev_ind < prev_tag.Attributes.Count)
                    {
                        return false;
                    }


                    XmlAttribute prev_a = prev_tag.Attributes[prev_ind];
                    XmlAttribute new_a = new_tag.Attributes[new_ind];

                    if (prev_a.Name == new_a.Name)
                    {
                        ++prev_ind;
                        ++new_ind;
                    }
                    else
                    {
                        ++new_ind;
                    }

                }
                return strong_check ? (prev_ind == new_ind) : (prev_ind == prev_tag.Attributes.Count);
            }

        }


        /// <summary>
        /// Returns the actions with each insert moved to sit directly after the earlier delete that
        /// has the same target. If create_new_if_will_be_modified is true, the first needed move
        /// builds a copy from each action's Clone, and actions stays untouched. Otherwise actions
        /// is edited in place and returned. actions must not be null.
        /// </summary>
        internal List<CorrectAction_v1_2> CreateOrderedList(bool create_new_if_will_be_modified)
        {
            List<CorrectAction_v1_2> tmp_actions = actions;

            // Starting at true when in-place edits are allowed is what skips the copy step below.
            bool was_list_modified = !create_new_if_will_be_modified;

            for (int i = 0; i < tmp_actions.Count; i++)
            {
                DeleteAction_v1_2 delete = tmp_actions[i] as DeleteAction_v1_2;
                if (delete != null)
                {
                    int ins = FindCorrespondedInsert(delete, tmp_actions, i + 1);
                    if (ins != -1)
                    {
                        InsertAction_v1_2 insert = (InsertAction_v1_2)tmp_actions[ins];
                        if (delete.target == insert.target)
                        {
                            // Example: for [delete x, update y, insert x] and i = 0, ins is 2, so
                            // the insert is removed at 2 and placed at 1, giving [delete x, insert
                            // x, update y]. An insert already at i + 1 stays where it is.
                            if (ins != i + 1)
                            {
                                if (!was_list_modified)
                                {
                                    // создать копию оригинального списка, в ней будем вносить изменения
                                    tmp_actions = new List<CorrectAction_v1_2>();
                                    // The copy keeps the original order, so i and ins still point
                                    // at the same positions in tmp_actions.
                                    foreach (CorrectAction_v1_2 action in actions)
                                    {
                                        tmp_actions.Add(action.Clone());
                                    }

                                    was_list_modified = true;
                                }

                                // переставить операцию вставки на место сразу после операции удаления
                                tmp_actions.RemoveAt(ins);
                                tmp_actions.Insert(i + 1, insert.Clone());
                            }
                        }
                    }
                }
            }


            return tmp_actions;
        }
        #endregion

    }
}
