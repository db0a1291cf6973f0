/*
 * Stores a signed document as a chain of links, and rebuilds and compares document states by
 * working on XML DOMs. Each link holds either a full OTPR snapshot or the previous document plus a
 * change set. GetChanges compares two OTPR states by loading both into XmlDocument and walking
 * their child elements and attributes in parallel. The result is a list of delete, insert and
 * update actions, each aimed at a slash-separated positional path. AddChange makes the current
 * document the prev_doc of a new link; ToOTPR and ToAllStatesOTPR walk back to a snapshot and
 * replay each link's changes forward. DocumentData_v1_10 holds a link's payload and produces the
 * canonical bytes returned by GetCanonicalData.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;
using LordaLia.CryptoLib2.Alrero;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    #region Base Charges

    #region Charges stuff

    /// <summary>
    /// Root element of every link; nested previous links are written under the same element name
    /// inside document-data.
    /// </summary>
    [XmlRoot("qualenix-doc", Namespace = "uz:rwc:document:1.10")]
    public class QualeNixDoc_v1_10 : QualeNixDoc
    {
        /// <summary>
        /// Payload of this link: either an OTPR snapshot, or prev_doc together with changes.
        /// </summary>
        [XmlElement(ElementName = "document-data", Namespace = "uz:rwc:document:1.10")]
        public DocumentData_v1_10 data;
        /// <summary>
        /// Signature bytes set by SetSignature or AddChange; XmlSerializer writes a byte array as
        /// base64 text.
        /// </summary>
        [XmlElement(ElementName = "signature")]
        public byte[] signature;

        /// <summary>
        /// One attribute difference found by WriteChangesInAttributes; only the subclass type says
        /// whether it is an update or a deletion.
        /// </summary>
        private class ModifiedAttribute 
        {
            internal string name;
            internal string value;
        }
        /// <summary>
        /// Marker subclasses; WriteChangesInAttributes groups entries by exact GetType(), so an
        /// entry of any other type would be left out of both actions.
        /// </summary>
        private class UpdatedAttribute : ModifiedAttribute {}
        private class DeletedAttribute : ModifiedAttribute {}

        public static QualeNixDoc_v1_10 Deserialize(byte[] bytes)
        {
            var ser = XmlParser.GetXmlSerializer(typeof(QualeNixDoc_v1_10), null);

            using (var stream = new MemoryStream(bytes))
            using (var reader = new XmlTextReader(stream))
            {
                // With no resolver, the reader does not fetch external resources such as DTDs
                // referenced by the input.
                reader.XmlResolver = null;
                var obj = (QualeNixDoc_v1_10)ser.Deserialize(reader);
                return obj;
            }
        }

        /// <summary>
        /// Same as Deserialize, but any exception, including malformed XML or a wrong root element,
        /// is turned into a null result that callers must check.
        /// </summary>
        public static QualeNixDoc_v1_10 DeserializeWithoutExceptions(byte[] bytes)
        {
            try
            {
                return Deserialize(bytes);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The kind chooses the concrete change-set type, and that type later decides, through
        /// BaseChange_v1_10.GetNamespace in ApplyChanges, which namespace the rebuilt OTPR is
        /// given.
        /// </summary>
        public static BaseChange_v1_10 GetChanges(OTPR_v1_10 prev_doc, OTPR_v1_10 last_doc, QualeNixDocChangeKind modification_kind)
        {
            BaseChange_v1_10 modifications;

            XmlDocument prev_dom;
            XmlDocument cur_dom;

            switch (modification_kind)
            {
                case QualeNixDocChangeKind.Project: modifications = new ProjectChanges_v1_10(); break;
                case QualeNixDocChangeKind.Accept: modifications = new AcceptChanges_v1_10(); break;
                case QualeNixDocChangeKind.Resend: modifications = new ResendChanges_v1_10(); break;
                case QualeNixDocChangeKind.Arrive: modifications = new ArrivedChanges_v1_10(); break;
                case QualeNixDocChangeKind.Review: modifications = new ReviewedChanges_v1_10(); break;
                case QualeNixDocChangeKind.Uncredit: modifications = new UncreditChanges_v1_10(); break;
                case QualeNixDocChangeKind.Foreign: modifications = new ForeignChanges_v1_10(); break;
                case QualeNixDocChangeKind.Entered: modifications = new EnteredChanges_v1_10(); break;
            	case QualeNixDocChangeKind.Exited : modifications = new ExitedChanges_v1_10(); break;
                
                // Kinds not listed throw here, before either document is serialized.
                default: throw new Exception("Unknown kind of changes");
            }

            cur_dom = new XmlDocument();
            prev_dom = new XmlDocument();

            // Both states are serialized to UTF-8 and loaded into fresh DOMs, so the comparison
            // never modifies the OTPR objects passed in.
            using (var last_stream = new MemoryStream(last_doc.Serialize(Encoding.UTF8)))
                cur_dom.Load(last_stream);

            using (var prev_stream = new MemoryStream(prev_doc.Serialize(Encoding.UTF8)))
                prev_dom.Load(prev_stream);

            //для оформления сравнения результат записывается без указания ns, поэтому удаляем аттрибут xmlns
            if (cur_dom.DocumentElement.HasAttributes)
                cur_dom.DocumentElement.RemoveAttribute("xmlns");
            if (prev_dom.DocumentElement.HasAttributes)
                prev_dom.DocumentElement.RemoveAttribute("xmlns");

            // The new state is the destination and the previous state is the source; a null target
            // makes every path start with the root element's name.
            WriteChangesInTag(modifications, cur_dom.DocumentElement, prev_dom.DocumentElement, null);

            return modifications;
        }

        /// <summary>
        /// Makes this a snapshot link; the `as` cast leaves OTPR null when the argument is not an
        /// OTPR_v1_10, and then data has neither a snapshot nor a prev_doc.
        /// </summary>
        public override void CreateNewData(IOTPR otpr)
        {
            data = new DocumentData_v1_10();
            data.OTPR = otpr as OTPR_v1_10;
        }

        /// <summary>
        /// Returns null when there is no data; otherwise the result is a new OTPR object built from
        /// serialized copies, so the stored snapshot is left as it is.
        /// </summary>
        public override IOTPR ToOTPR()
        {
            if (data == null)
                return null;

            if (data.OTPR != null)
            {
                //Копия из-за канонизации, в противном случае отпра канонизируется и будет невалидным (запись ns)
                var new_otpr = OTPR_v1_10.Deserialize(data.OTPR.Serialize(Encoding.UTF8)); 
                // Snapshot link: its own changes, if any, are applied on the copy.
                return ApplyChanges(new_otpr, data.changes);
            }
            else
            {
                // Chained link: the previous state is rebuilt recursively from a null start, then
                // this link's changes are applied on top.
                var prev_otpr = ApplyChanges(null, data.prev_doc);
                return ApplyChanges(prev_otpr, data.changes);
            }
        }

        /// <summary>
        /// Lists the states from oldest to newest; an empty list means there is no data or that no
        /// snapshot was reached.
        /// </summary>
        public override List<IOTPR> ToAllStatesOTPR()
        {
            List<IOTPR> list = new List<IOTPR>();

            if (data == null)
                return list;

            GetAllStatesDoc(ref list, this);

            return list;
        }

        /// <summary>
        /// Recurses down to the snapshot link first; as the calls unwind, each chained link appends
        /// the result of applying its changes to the last list entry. For a snapshot link only the
        /// copied snapshot is added.
        /// </summary>
        private void GetAllStatesDoc(ref List<IOTPR> list, QualeNixDoc_v1_10 prev_doc)
        {
            if (prev_doc == null) return;
            if (prev_doc.data == null) return;

            if (prev_doc.data.OTPR != null)
            {
                var new_otpr = OTPR_v1_10.Deserialize(prev_doc.data.OTPR.Serialize(Encoding.UTF8));
                list.Add(new_otpr);
            }
            else if (prev_doc.data.prev_doc != null)
            {
                GetAllStatesDoc(ref list, prev_doc.data.prev_doc);
                // If the chain below ended without a snapshot, the list is still empty, and this
                // level adds nothing either.
                if (list.Count > 0)
                {
                    var prev_otpr = list[list.Count-1];
                    var otpr = ApplyChanges((OTPR_v1_10)prev_otpr, prev_doc.data.changes);
                    list.Add(otpr);
                }
            }
        }

        /// <summary>
        /// Rebuilds the state after prev_doc. A snapshot takes precedence over cumulative_otpr;
        /// otherwise an accumulated state receives only this link's changes, and a null start
        /// recurses further back.
        /// </summary>
        private OTPR_v1_10 ApplyChanges(OTPR_v1_10 cumulative_otpr, QualeNixDoc_v1_10 prev_doc)
        {
            if (prev_doc == null)
                return cumulative_otpr;

            if (prev_doc.data == null)
                return cumulative_otpr;

            if (prev_doc.data.OTPR != null)
            {
                var new_otpr = OTPR_v1_10.Deserialize(prev_doc.data.OTPR.Serialize(Encoding.UTF8));
                return ApplyChanges(new_otpr, prev_doc.data.changes);
            }
            else if (cumulative_otpr != null)
                return ApplyChanges(cumulative_otpr, prev_doc.data.changes);
            else
            {
                // Here cumulative_otpr is null, so the state before this link comes from the chain
                // below it, and this link's changes are then applied to that state.
                var prev_otpr = ApplyChanges(cumulative_otpr, prev_doc.data.prev_doc);
                return ApplyChanges(prev_otpr, prev_doc.data.changes);
            }
        }

        /// <summary>
        /// Applies one change set: serialize to a DOM, run each action, move the tree into the
        /// change set's namespace, then serialize and deserialize into a new OTPR. Null changes
        /// return the input object itself. A non-null change set needs a non-null cumulative_otpr.
        /// </summary>
        private OTPR_v1_10 ApplyChanges(OTPR_v1_10 cumulative_otpr, BaseChange_v1_10 changes)
        {
            if (changes != null)
            {
                XmlDocument dom;

                using (var stream = new MemoryStream(cumulative_otpr.Serialize(Encoding.UTF8)))
                {
                    dom = new XmlDocument();
                    dom.Load(stream);
                }

                // Actions run in the order CreateOrderedList returns, and each Apply may return a
                // new document that replaces dom for the next action.
                var list = changes.CreateOrderedList(true);

                foreach (var ca in list)
                {
                    try
                    {
                        // An action that throws is skipped, and the remaining actions keep working
                        // on the last document that was produced.
                        dom = ca.Apply(dom);
                    }
                    catch { }
                }

                // When the namespace differs, the whole tree is rebuilt under the namespace of
                // this change-set type, so the result carries the namespace of the state this
                // change set produces.
                string ns = BaseChange_v1_10.GetNamespace(changes.GetType());
                if (dom.DocumentElement.NamespaceURI != ns)
                {
                    var newdom = CloneDocument(dom, ns);
                    dom = newdom;
                }

                //Применять адитивные изменения можно только на результат не канонизации (от нее летят постфиксы)
                var settings = new XmlWriterSettings();
                // Output is written without indentation and with an XML declaration, in UTF-8.
                settings.Indent = false;
                settings.OmitXmlDeclaration = false;
                settings.Encoding = Encoding.UTF8;

                using (var mem = new MemoryStream())
                using (var writer = XmlWriter.Create(mem, settings))
                {
                    dom.Save(writer);

                    var new_otpr = OTPR_v1_10.Deserialize(mem.ToArray());
                    return new_otpr;
                }
            }

            return cumulative_otpr;
        }

        /// <summary>
        /// Builds a new document whose elements keep their names and attributes but are all placed
        /// in new_namespace; xmlns declarations are not carried over.
        /// </summary>
        private XmlDocument CloneDocument(XmlDocument orig_dom, string new_namespace)
        {
            XmlDocument new_dom;
            new_dom = new XmlDocument();

            new_dom.AppendChild(new_dom.CreateElement(orig_dom.DocumentElement.Name, new_namespace));
            CopyAttributes(new_dom, new_dom.DocumentElement, orig_dom.DocumentElement);

            CopyElements(new_dom, new_dom.DocumentElement, orig_dom.DocumentElement, new_namespace);

            return new_dom;
        }

        /// <summary>
        /// Depth-first copy that keeps sibling order; each element is created with its qualified
        /// Name in namespace ns.
        /// </summary>
        private void CopyElements(XmlDocument to_dom, XmlElement to_element, XmlElement from_element, string ns)
        {
            foreach (XmlElement tag in from_element.ChildNodes)
            {
                var new_tag = to_dom.CreateElement(tag.Name, ns);
                to_element.AppendChild(new_tag);

                CopyAttributes(to_dom, new_tag, tag);
                CopyElements(to_dom, new_tag, tag, ns);
            }
        }

        /// <summary>
        /// Only an attribute named exactly "xmlns" is skipped, so it cannot clash with the new
        /// default namespace; prefixed declarations such as xmlns:x have a different Name and are
        /// copied.
        /// </summary>
        private void CopyAttributes(XmlDocument to_dom, XmlElement to_element, XmlElement from_element)
        {
            if (!from_element.HasAttributes)
                return;
            
            foreach (XmlAttribute a in from_element.Attributes)
            {
                if (a.Name != "xmlns")
                {
                    var new_attr = to_dom.CreateAttribute(a.Name);
                    new_attr.Value = a.Value;
                    to_element.Attributes.Append(new_attr);
                }
            }
        }

        /// <summary>
        /// Compares the children of the old element (source) with those of the new element
        /// (destination) using two indexes, i for source and j for destination, after recording
        /// attribute differences. Deletions are placed at the front of changes.actions, while
        /// insertions and attribute actions are appended. Paths look like "root/item[2]".
        /// </summary>
        public static void WriteChangesInTag(BaseChange_v1_10 changes, XmlElement destination, XmlElement source, string target)
        {
           
            WriteChangesInAttributes(changes, destination, source, target);
            if (!source.HasChildNodes && !destination.HasChildNodes)
                return;

            int i = 0;
            int j = 0;


            // Each pass moves i forward, or j forward, or both, so the loop ends once both child
            // lists are used up.
            while (i < source.ChildNodes.Count || j < destination.ChildNodes.Count)
            {
                // Only old children remain, so each one becomes a deletion.
                if (j >= destination.ChildNodes.Count && i < source.ChildNodes.Count)
                {
                    var del_act = new DeleteAction_v1_10();
                    del_act.target = (target != null ? target : source.Name);
                    // Example: source "root" with children a, b, a and i = 2 gives the target
                    // "root/a[2]".
                    del_act.target = del_act.target + "/" + source.ChildNodes[i].Name + TagNumInCollection(source.ChildNodes, i);

                    if (changes.actions == null)
                        changes.actions = new List<CorrectAction_v1_10>();

                    // Inserting at index 0 reverses the order in which deletions were found;
                    // applied in list order, a[2] is removed before a[1], so the index of a[1]
                    // still holds.
                    changes.actions.Insert(0, del_act);
                    i++;
                }
                else if (i >= source.ChildNodes.Count && j < destination.ChildNodes.Count)
                {
                    // Only new children remain, so each one becomes an insertion that carries a
                    // full copy of the new subtree.
                    var ins_act = new InsertAction_v1_10();
                    ins_act.target = (target != null ? target : destination.Name);
                    ins_act.target = ins_act.target + "/" + destination.ChildNodes[j].Name + TagNumInCollection(destination.ChildNodes, j);
                    ins_act.data = XmlElement2OTPRTag((XmlElement)destination.ChildNodes[j]);

                    if (changes.actions == null)
                        changes.actions = new List<CorrectAction_v1_10>();

                    changes.actions.Add(ins_act);
                    j++;
                }
                else
                {
                    var del_elem = (XmlElement)source.ChildNodes[i];
                    var new_elem = (XmlElement)destination.ChildNodes[j];

                    //весь тег (вместе с аттрибутами) равны
                    if (IsEqualTags(del_elem, new_elem, false))
                    {
                        // The tags are identical, so the recursive call only looks at their
                        // children; the path index is counted among the source siblings.
                        string targ = (target != null ? target : source.Name);
                        targ = targ + "/";
                        targ =  targ + del_elem.Name + TagNumInCollection(source.ChildNodes, i);

                        WriteChangesInTag(changes, new_elem, del_elem, targ);

                        i++;
                        j++;
                    }
                    else if (del_elem.Name == new_elem.Name)
                    {
                        // The name is the same but the attributes differ; the recursive call's
                        // WriteChangesInAttributes records the attribute changes, and then the
                        // children are compared.
                        string targ = (target != null ? target : source.Name);
                        targ = targ + "/";
                        targ = targ + del_elem.Name + TagNumInCollection(source.ChildNodes, i);
                        WriteChangesInTag(changes, new_elem, del_elem, targ);

                        i++;
                        j++;
                    }
                    else
                    {
                        //возможно между source и destination еще спрятались тэги равные по данным, пробуем найти их
                        int n = FindTag(del_elem, destination.ChildNodes, j, false);
                        //не усложняем
                        if (n == -1)
                            n = FindTagByName(del_elem.Name, destination.ChildNodes, j);

                        // n is an offset from j. Names differ at j, so n is either positive or -1.
                        // Example: old [a, b] and new [x, y, a, b], with i = 0 and j = 0: a is
                        // found at offset 2, so x[1] and y[1] are inserted and j becomes 2.
                        if (n > 0)
                        {
                            //для тэгов позиция которых не изменилась редактируются аттрибуты
                            //Обновление братьев при добавлении удалении тегов не учитывается
                            //Добавляем все теги от текущего до найденного (добавочный теги) идя по destination
                            for (var p=0;p<n;p++)
                            {
                                var ins_act = new InsertAction_v1_10();
                                ins_act.target = (target != null ? target : destination.Name);
                                // Insert paths count the index among destination siblings, while
                                // delete and recurse paths count among source siblings.
                                ins_act.target = ins_act.target + "/" + ((XmlElement)destination.ChildNodes[j + p]).Name + TagNumInCollection(destination.ChildNodes, j+p);
                                ins_act.data = XmlElement2OTPRTag((XmlElement)destination.ChildNodes[j+p]);

                                if (changes.actions == null)
                                    changes.actions = new List<CorrectAction_v1_10>();

                                changes.actions.Add(ins_act);
                            }

                            // i stays where it is, so on the next pass the same old element is
                            // compared with the element that was found.
                            j = j + n;
                        }
                        else
                        {
                            //считаем что тег был и он удален
                            //вставляем инструкцию удаления тэга текущего из source
                            var del_act = new DeleteAction_v1_10();
                            // No later new sibling matches the old element by content or name, so
                            // it is treated as removed and placed at the front of the list like
                            // the other deletions.
                            del_act.target = (target != null ? target : source.Name);
                            del_act.target = del_act.target + "/" + ((XmlElement)source.ChildNodes[i]).Name + TagNumInCollection(source.ChildNodes, i);

                            if (changes.actions == null)
                                changes.actions = new List<CorrectAction_v1_10>();

                            changes.actions.Insert(0, del_act);
                            i++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The new link has no snapshot; ToOTPR rebuilds its state from prev_doc plus changes. The
        /// copy made through serialization keeps later changes to this object out of the chain.
        /// </summary>
        public QualeNixDoc_v1_10 AddChange(BaseChange_v1_10 changes, byte[] signature)
        {
            QualeNixDoc_v1_10 new_doc = new QualeNixDoc_v1_10();
            new_doc.data = new DocumentData_v1_10();

            new_doc.data.OTPR = null;
            //Copy via serialization
            new_doc.data.prev_doc = Deserialize(Serialize(Encoding.UTF8));
            new_doc.data.changes = changes;
            new_doc.signature = signature;

            return new_doc;
        }

        /// <summary>
        /// The cast throws InvalidCastException when changes is not a BaseChange_v1_10.
        /// </summary>
        public override QualeNixDoc AddChange(QualeNixDocChanges changes, byte[] signature)
        {
            return AddChange ((BaseChange_v1_10)changes, signature);
        }

        /// <summary>
        /// Compares attributes by position, in the same way WriteChangesInTag compares children.
        /// Added attributes count as updates. The result is at most one DeleteAction and one
        /// UpdateAction for this target, each carrying a synthetic element that holds the affected
        /// attributes.
        /// </summary>
        private static void WriteChangesInAttributes(BaseChange_v1_10 changes, XmlElement destination, XmlElement source, string target)
        {
            if (!source.HasAttributes && !destination.HasAttributes)
                return;

            var modified_attrs = new List<ModifiedAttribute>();

            int i = 0; int j = 0;
            // Example: old a=1 b=2 and new a=1 c=3 b=5. The a attributes match; b against c finds
            // b at offset 1, so c=3 is recorded as an update and j moves on; b=5 against b=2 then
            // records b=5 as an update.
            while (i < source.Attributes.Count || j < destination.Attributes.Count)
            {
                if (j >= destination.Attributes.Count && i < source.Attributes.Count)
                {
                    var deleted = new DeletedAttribute();
                    deleted.name = source.Attributes[i].Name;
                    deleted.value = source.Attributes[i].Value;

                    modified_attrs.Add(deleted);
                    i++;
                }
                else if (i >= source.Attributes.Count && j < destination.Attributes.Count)
                {
                    var updated = new UpdatedAttribute();
                    updated.name = destination.Attributes[j].Name;
                    updated.value = destination.Attributes[j].Value;

                    modified_attrs.Add(updated);
                    j++;
                }
                else
                {
                    if (source.Attributes[i].Name == destination.Attributes[j].Name)
                    {
                        if (source.Attributes[i].Value != destination.Attributes[j].Value)
                        {
                            var updated = new UpdatedAttribute();
                            updated.name = destination.Attributes[j].Name;
                            updated.value = destination.Attributes[j].Value;

                            modified_attrs.Add(updated);
                        }

                        i++;
                        j++;
                    }
                    else
                    {
                        //имя изменилось
                        //может быть спрятались еще правильные аттрибуты, ищем
                        int n = FindAttr(source.Attributes[i].Name, destination.Attributes, j);
                        // Names differ at position j, so FindAttr returns a positive offset or -1;
                        // the attributes skipped over are new ones and are recorded as updates.
                        if (n > 0)
                        {
                            //добавляем аттрибуты которых не было в source
                            for (var p = 0; p < n; p++)
                            {
                                var updated = new UpdatedAttribute();
                                updated.name = destination.Attributes[j + p].Name;
                                updated.value = destination.Attributes[j + p].Value;

                                modified_attrs.Add(updated);
                            }

                            j = j + n;
                        }
                        else
                        {
                            //Считаем его удаленным
                            var deleted = new DeletedAttribute();
                            deleted.name = source.Attributes[i].Name;
                            deleted.value = source.Attributes[i].Value;

                            modified_attrs.Add(deleted);
                            i++;
                        }

                    }
                }
            }

            //Создаем операции по имеющемся группам
            XmlDocument deleted_attributes_dom = new XmlDocument();
            XmlDocument updated_attributes_dom = new XmlDocument();

            // The synthetic elements take the source element's name and have no namespace; each
            // only leads to an action if it received attributes.
            deleted_attributes_dom.AppendChild(deleted_attributes_dom.CreateElement(source.Name));
            updated_attributes_dom.AppendChild(updated_attributes_dom.CreateElement(source.Name));

            foreach (var ma in modified_attrs)
            {
                if (ma.GetType() == typeof(DeletedAttribute))
                {
                    var a = deleted_attributes_dom.CreateAttribute(ma.name);
                    a.Value = ma.value;
                    deleted_attributes_dom.DocumentElement.Attributes.Append(a);
                }
                else if (ma.GetType() == typeof(UpdatedAttribute))
                {
                    var a = updated_attributes_dom.CreateAttribute(ma.name);
                    a.Value = ma.value;
                    updated_attributes_dom.DocumentElement.Attributes.Append(a);
                }
            }

            if (deleted_attributes_dom.DocumentElement.HasAttributes)
            {
                var del_act = new DeleteAction_v1_10();
                del_act.target = (target == null ? source.Name : target);
                // Converted to the OTPR tag type by writing with SerializeXml and parsing with
                // DeserializeTag.
                del_act.data = OTPR_v1_10.DeserializeTag(SerializeXml(deleted_attributes_dom));

                if (changes.actions == null)
                    changes.actions = new List<CorrectAction_v1_10>();

                changes.actions.Add(del_act);
            }

            if (updated_attributes_dom.DocumentElement.HasAttributes)
            {
                var upd_act = new UpdateAction_v1_10();
                upd_act.target = (target == null ? source.Name : target);
                upd_act.data = OTPR_v1_10.DeserializeTag(SerializeXml(updated_attributes_dom));

                if (changes.actions == null)
                    changes.actions = new List<CorrectAction_v1_10>();


                changes.actions.Add(upd_act);
            }
        }

        /// <summary>
        /// Copies the element into a standalone document without a namespace, so the source
        /// element's namespace is dropped before DeserializeTag parses the copy.
        /// </summary>
        internal static BaseOTPRTag_v1_10 XmlElement2OTPRTag(XmlElement element)
        {
            var doc = new XmlDocument();
            var new_tag = (XmlElement)doc.AppendChild(doc.CreateElement(element.Name));

            XmlElement2OTPRTag(element, new_tag, doc);

            return OTPR_v1_10.DeserializeTag(SerializeXml(doc));
        }

        /// <summary>
        /// Compares name and attributes by position, so a="1" b="2" and b="2" a="1" count as
        /// different. Elements that both have no attributes return true before any child
        /// comparison. Every caller in this class passes false for check_child_tags.
        /// </summary>
        private static bool IsEqualTags(XmlElement elem1, XmlElement elem2, bool check_child_tags)
        {
            if (elem1.Name != elem2.Name)
                return false;

            if (elem1.HasAttributes != elem2.HasAttributes)
                return false;
            if (!elem1.HasAttributes)
                return true;

            if (elem1.Attributes.Count != elem2.Attributes.Count)
                return false;

            for (int i = 0; i < elem1.Attributes.Count; i++)
            {
                if (elem1.Attributes[i].Name != elem2.Attributes[i].Name)
                    return false;
                if (elem1.Attributes[i].Value != elem2.Attributes[i].Value)
                    return false;
            }

            if (check_child_tags)
            {
                if (elem1.ChildNodes.Count != elem2.ChildNodes.Count)
                    return false;

                for (int i = 0; i < elem2.ChildNodes.Count; i++)
                {
                    if (!IsEqualTags((XmlElement)elem1.ChildNodes[i], (XmlElement)elem2.ChildNodes[i], check_child_tags))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Recursive copy of attributes and child elements into new_doc; the new elements are
        /// created without a namespace.
        /// </summary>
        private static void XmlElement2OTPRTag(XmlElement element, XmlElement new_tag, XmlDocument new_doc)
        {
            if (element.HasAttributes)
            {
                foreach (XmlAttribute a in element.Attributes)
                {
                    var new_attribute = new_doc.CreateAttribute(a.Name);
                    new_attribute.Value = a.Value;
                    new_tag.Attributes.Append(new_attribute);
                }
            }

            if (element.HasChildNodes)
            {
                foreach (XmlElement el in element.ChildNodes)
                {
                    var new_el = new_doc.CreateElement(el.Name);
                    new_tag.AppendChild(new_el);
                    XmlElement2OTPRTag(el, new_el, new_doc);
                }
            }
        }

        /// <summary>
        /// Returns the offset from collection_start_pos rather than the absolute index, or -1 when
        /// no attribute has that name. Example: names [a, b, c] with start 1 and "c" gives 1.
        /// </summary>
        private static int FindAttr(string looking_attr_name, XmlAttributeCollection xmlAttributeCollection, int collection_start_pos)
        {
            for (int i = collection_start_pos; i < xmlAttributeCollection.Count; i++)
                if (xmlAttributeCollection[i].Name == looking_attr_name)
                    return i - collection_start_pos;
            return -1;
        }

        /// <summary>
        /// Returns the offset of the first element at or after the start that matches under
        /// IsEqualTags, or -1 if there is none.
        /// </summary>
        private static int FindTag(XmlElement lookind_tag, XmlNodeList node_collection, int collection_start_pos, bool check_child_tags)
        {
            for (int i = collection_start_pos; i < node_collection.Count; i++)
                if (IsEqualTags(lookind_tag, (XmlElement)node_collection[i], check_child_tags))
                    return i - collection_start_pos;
            return -1;
        }

        /// <summary>
        /// Returns the offset of the first node at or after the start with that name, or -1 if
        /// there is none.
        /// </summary>
        private static int FindTagByName(string looking_tag, XmlNodeList node_collection, int collection_start_pos)
        {
            for (int i = collection_start_pos; i < node_collection.Count; i++)
                if (looking_tag == node_collection[i].Name)
                    return i - collection_start_pos;
            return -1;
        }

        /// <summary>
        /// Counts same-named siblings up to and including the position, starting from 1. Example:
        /// [a, b, a] at position 2 gives "[2]" and at position 1 gives "[1]".
        /// </summary>
        private static string TagNumInCollection(XmlNodeList list, int zero_based_pos_of_tag)
        {
            int tagnum = 0;
            string tagname = list[zero_based_pos_of_tag].Name;
            for (int i = 0; i < list.Count && i <= zero_based_pos_of_tag; i++)
            {
                var elem = (XmlElement)list[i];
                if (elem.Name == tagname)
                    tagnum++;
            }

            return "[" + tagnum.ToString ("D") + "]";
        }

        /// <summary>
        /// Writes indented UTF-8 without a byte-order mark, with a declaration; used to pass
        /// synthetic DOMs to DeserializeTag.
        /// </summary>
        private static byte[] SerializeXml(XmlDocument doc)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = false;
            settings.Encoding = new UTF8Encoding(false);

            using (var mem = new MemoryStream())
            using (var writer = XmlWriter.Create(mem, settings))
            {
                doc.Save(writer);

                return mem.ToArray();
            }
        }

        protected override byte[] GetSignature()
        {
            return signature;
        }

        protected override void SetSignature(byte[] signature)
        {
            this.signature = signature;
        }

        /// <summary>
        /// Only data is covered, so the signature bytes are not part of the signed content; data
        /// must be set.
        /// </summary>
        protected override byte[] GetCanonicalData()
        {
            return data.CanonicalSerialize();
        }

        /// <summary>
        /// Returns Project when there is no data. A link with changes reports the change set's
        /// Operation; otherwise it reports the snapshot's State, or the State of prev_doc when
        /// prev_doc is set.
        /// </summary>
        protected override QualeNixDocChangeKind GetState()
        {
            if (data == null)
                return QualeNixDocChangeKind.Project;

            if (data.changes == null)
            {
                if (data.prev_doc == null)
                    return data.OTPR.State;
                else 
                    return data.prev_doc.State;
            }
            else
            {
                return data.changes.Operation;
            }
        }

        protected override QualeNixDocChanges GetChanges()
        {
            if (data == null)
                return null;

            return data.changes;
        }

        protected override QualeNixDoc GetPrevDoc()
        {
            if (data == null)
                return null;
            return data.prev_doc;
        }
    }
    #endregion

    #region Data stuff
    [XmlRoot("document-data", Namespace = "uz:rwc:document:1.10")]
    public class DocumentData_v1_10
    {
        /// <summary>
        /// The empty prefix maps to the document namespace, so these elements are written without a
        /// prefix. There is no declaration and no indentation, and the text is UTF-8 without a
        /// byte-order mark, which keeps the signed bytes the same from one call to the next.
        /// </summary>
        public byte[] CanonicalSerialize()
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "uz:rwc:document:1.10"); // first - prefix

            var settings = new XmlWriterSettings();
            settings.Indent = false;
            settings.OmitXmlDeclaration = true;
            settings.Encoding = m_canonical_encoding;

            using (var mem = new MemoryStream())
            using (var writer = XmlWriter.Create(mem, settings))
            {
                var ser = XmlParser.GetXmlSerializer(this.GetType(), "uz:rwc:document:1.10");
                
                ser.Serialize(writer, this,ns);
                return mem.ToArray();
            }
        }

        /// <summary>
        /// Each chained link embeds the whole previous document, including its signature and nested
        /// links.
        /// </summary>
        [XmlElement(ElementName = "qualenix-doc", Namespace = "uz:rwc:document:1.10")]
        public QualeNixDoc_v1_10 prev_doc;

        /// <summary>
        /// Every variant uses the element name OTPR, and the namespace chooses the concrete type on
        /// reading; on writing, the runtime type chooses the namespace, and a type that is not
        /// listed makes XmlSerializer throw.
        /// </summary>
        [XmlElement("OTPR", Type = typeof(OTPR_As_ProjectDoc_v1_10), Namespace = "uz:rwc:document:project:1.10")]
        [XmlElement("OTPR", Type = typeof(OTPR_As_ExitedDoc_v1_10), Namespace = "uz:rwc_document::exited:1.10")]
        [XmlElement("OTPR", Type = typeof(OTPR_As_AcceptedDoc_v1_10), Namespace = "uz:rwc:document:accepted:1.10")]
        [XmlElement("OTPR", Type = typeof(OTPR_As_ResendDoc_v1_10), Namespace = "uz:rwc:document:resend:1.10")]
        [XmlElement("OTPR", Type = typeof(OTPR_As_ReviewedDoc_v1_10), Namespace = "uz:rwc:document:reviewed:1.10")]
        [XmlElement("OTPR", Type = typeof(OTPR_As_ArrivedDoc_v1_10), Namespace = "uz:rwc:document:arrived:1.10")]
        [XmlElement("OTPR", Type = typeof(OTPR_As_UncreditedDoc_v1_10), Namespace = "uz:rwc:document:uncredited:1.10")]
        [XmlElement("OTPR", Type = typeof(OTPR_As_ForeignDoc_v1_10), Namespace = "uz:rwc:document::foreign:1.10")]
        [XmlElement("OTPR", Type = typeof(OTPR_As_EnteredDoc_v1_10), Namespace = "uz:rwc:document::entered:1.10")]
        public  OTPR_v1_10 OTPR;

        /// <summary>
        /// The change-set variants use the same per-state namespaces as the OTPR variants above.
        /// </summary>
        [XmlElement("changes", Type = typeof(ProjectChanges_v1_10), Namespace = "uz:rwc:document:project:1.10")]
        [XmlElement("changes", Type = typeof(ReviewedChanges_v1_10), Namespace = "uz:rwc:document:reviewed:1.10")]
        [XmlElement("changes", Type = typeof(ExitedChanges_v1_10), Namespace = "uz:rwc_document::exited:1.10")]
        [XmlElement("changes", Type = typeof(AcceptChanges_v1_10), Namespace = "uz:rwc:document:accepted:1.10")]
        [XmlElement("changes", Type = typeof(ResendChanges_v1_10), Namespace = "uz:rwc:document:resend:1.10")]
        [XmlElement("changes", Type = typeof(ArrivedChanges_v1_10), Namespace = "uz:rwc:document:arrived:1.10")]
        [XmlElement("changes", Type = typeof(UncreditChanges_v1_10), Namespace = "uz:rwc:document:uncredited:1.10")]
        [XmlElement("changes", Type = typeof(ForeignChanges_v1_10), Namespace = "uz:rwc:document::foreign:1.10")]
        [XmlElement("changes", Type = typeof(EnteredChanges_v1_10), Namespace = "uz:rwc:document::entered:1.10")]
        public BaseChange_v1_10 changes;
        /// <summary>
        /// The first false leaves out the byte-order mark; the second means invalid characters are
        /// replaced instead of raising an exception.
        /// </summary>
        private static Encoding m_canonical_encoding = new UTF8Encoding(false,false);

        

    }
    #endregion

    #endregion
}
