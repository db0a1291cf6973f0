/*
 * Stores a document as a chain of layers: the innermost layer holds a full OTPR, and each outer
 * layer holds the previous layer, a change set and a signature byte array. GetChanges compares two
 * OTPR states as XML trees. It records element inserts and deletes plus attribute updates and
 * deletes, each addressed by a slash path with per-name sibling indices. AddChange wraps a copy of
 * the current document in a new outer layer. ToOTPR and ToAllStatesOTPR walk the chain to its root
 * and replay each layer's changes through ApplyChanges, moving each rebuilt DOM into the namespace
 * tied to the change type. DocumentData_v1_11 is the serialized payload of one layer and supplies
 * the canonical bytes returned by GetCanonicalData.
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
    /// Root element of one layer; data carries the payload, and signature holds the bytes given to
    /// AddChange or SetSignature.
    /// </summary>
    [XmlRootAttribute("qualenix-doc", Namespace = "uz:rwc:document:1.11")]
    public class QualeNixDoc_v1_11 : QualeNixDoc
    {
        /// <summary>
        /// Payload of this layer; null in a freshly constructed instance, which GetState reports as
        /// Project and ToOTPR reports as null.
        /// </summary>
        [XmlElement("document-data", Namespace = "uz:rwc:document:1.11")]
        public DocumentData_v1_11 data;
        /// <summary>
        /// XmlSerializer writes a byte array element as base64 text.
        /// </summary>
        [XmlElement("signature")]
        public byte[] signature;

        /// <summary>
        /// Reads one layer, including its nested prev_doc chain, from XML bytes; any parse or type
        /// error propagates as an exception.
        /// </summary>
        public static QualeNixDoc_v1_11 Deserialize(byte[] bytes)
        {
            var serializer = XmlParser.GetXmlSerializer(typeof(QualeNixDoc_v1_11), null);
            // XmlResolver is null, so external resources the input refers to are not fetched while
            // reading.
            using (var ms = new MemoryStream(bytes))
            using (System.Xml.XmlReader xml_reader = new System.Xml.XmlTextReader(ms) { XmlResolver = null })
            {
                var out_object = (QualeNixDoc_v1_11)serializer.Deserialize(xml_reader);
                return out_object;
            }
        }

        /// <summary>
        /// Same as Deserialize, but any exception yields null instead.
        /// </summary>
        public static QualeNixDoc_v1_11 DeserializeWithoutExceptions(byte[] bytes)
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
        /// Builds the change set that turns prev_doc into last_doc. The concrete subclass is chosen
        /// by modification_kind, for example Accept gives AcceptChanges_v1_11; a kind without a
        /// case throws before any XML work is done.
        /// </summary>
        public static BaseChange_v1_11 GetChanges(OTPR_v1_11 prev_doc, OTPR_v1_11 last_doc, QualeNixDocChangeKind modification_kind)
        {
            BaseChange_v1_11 result;
            switch (modification_kind)
            {
                case QualeNixDocChangeKind.Project:
                    result = new ProjectChanges_v1_11();
                    break;
                case QualeNixDocChangeKind.Accept:
                    result = new AcceptChanges_v1_11();
                    break;
                case QualeNixDocChangeKind.Resend:
                    result = new ResendChanges_v1_11();
                    break;
                case QualeNixDocChangeKind.Arrive:
                    result = new ArrivedChanges_v1_11();
                    break;
                case QualeNixDocChangeKind.Review:
                    result = new ReviewedChanges_v1_11();
                    break;
                case QualeNixDocChangeKind.Uncredit:
                    result = new UncreditChanges_v1_11();
                    break;
                case QualeNixDocChangeKind.Foreign:
                    result = new ForeignChanges_v1_11();
                    break;
                case QualeNixDocChangeKind.Entered:
                    result = new EnteredChanges_v1_11();
                    break;
                case QualeNixDocChangeKind.Exited:
                    result = new ExitedChanges_v1_11();
                    break;
                default:
                    throw new Exception("Unknown kind of changes");
            }

            // Both states are round-tripped through their UTF-8 serialization into DOMs so the
            // diff works on plain XML nodes; last_dom is loaded from last_doc and next_dom from
            // prev_doc.
            var last_dom = new XmlDocument();
            var next_dom = new XmlDocument();
            using (var ms1 = new System.IO.MemoryStream(last_doc.Serialize(Encoding.UTF8)))
                last_dom.Load(ms1);
            using (var ms2 = new System.IO.MemoryStream(prev_doc.Serialize(Encoding.UTF8)))
                next_dom.Load(ms2);
            if (last_dom.DocumentElement.HasAttributes)
            {
                last_dom.DocumentElement.RemoveAttribute("xmlns"); //Убираем, так как не нужен и добавляет только к вычесленной длине подписи
            }
            if (next_dom.DocumentElement.HasAttributes)
            {
                next_dom.DocumentElement.RemoveAttribute("xmlns"); //Убираем, так как не нужен и добавляет только к вычесленной длине подписи
            }
            // last_dom is passed as destination (the new state) and next_dom as source (the old
            // state); a null target makes every path start with the source root's name.
            WriteChangesInTag(result, last_dom.DocumentElement, next_dom.DocumentElement, null);

            return result;
        }

        /// <summary>
        /// Makes this a root layer holding otpr directly; an IOTPR that is not an OTPR_v1_11 leaves
        /// data.OTPR null through the as cast.
        /// </summary>
        public override void CreateNewData(IOTPR otpr)
        {
            data = new DocumentData_v1_11();
            data.OTPR = otpr as OTPR_v1_11;
        }

        /// <summary>
        /// Rebuilds the newest state. A root layer returns a fresh copy of its OTPR with its own
        /// changes applied; otherwise the whole prev_doc chain is replayed from its root and this
        /// layer's changes are applied last.
        /// </summary>
        public override IOTPR ToOTPR()
        {
            if (data == null)
                return null;

            if (data.OTPR != null)
            {
                // Deserialize builds a new object from the bytes, so applying changes does not
                // touch the stored OTPR.
                var base_otpr = OTPR_v1_11.Deserialize(data.OTPR.Serialize(Encoding.UTF8));
                var normal_otpr = ApplyChanges(base_otpr, data.changes); // Для того чтобы нормализовать пространство имен. Ресурсоемко.
                return normal_otpr;
            }
            // ApplyChanges with a null start descends prev_doc until it reaches the layer holding
            // an OTPR, then applies each layer's changes on the way back out.
            var former_otpr = ApplyChanges(null, data.prev_doc);
            var latter_otpr = ApplyChanges(former_otpr, data.changes);
            return latter_otpr;
        }

        /// <summary>
        /// States come back oldest first: the root OTPR copy, then one entry per outer layer after
        /// its changes; the list is empty when data is null.
        /// </summary>
        public override List<IOTPR> ToAllStatesOTPR()
        {
            var list = new List<IOTPR>();
            if (data == null)
                return list;
            GetAllStatesDoc(ref list, this);
            return list;
        }

        /// <summary>
        /// Base-class entry point; the cast throws InvalidCastException if changes is not a
        /// BaseChange_v1_11.
        /// </summary>
        public override QualeNixDoc AddChange(QualeNixDocChanges changes, byte[] signature)
        {
            return AddChange((BaseChange_v1_11)changes, signature);
        }

        /// <summary>
        /// Returns a new outer layer and leaves this instance as it is; the new layer has no OTPR,
        /// so its state can only be derived by replaying changes.
        /// </summary>
        public QualeNixDoc_v1_11 AddChange(BaseChange_v1_11 changes, byte[] signature)
        {
            var new_doc = new QualeNixDoc_v1_11();
            new_doc.data = new DocumentData_v1_11();
            new_doc.data.OTPR = null;
            // The previous layer is a freshly deserialized copy of this document's own
            // serialization, so later edits to this instance do not reach the new layer.
            new_doc.data.prev_doc = Deserialize(Serialize(Encoding.UTF8));
            new_doc.data.changes = changes;
            new_doc.signature = signature;
            return new_doc;
        }

        /// <summary>
        /// The canonical bytes come from data alone, so the signature field is not part of them;
        /// data must be non-null here.
        /// </summary>
        protected override byte[] GetCanonicalData()
        {
            return data.CanonicalSerialize();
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

        protected override byte[] GetSignature()
        {
            return signature;
        }

        /// <summary>
        /// Reports the operation of this layer's change set; a layer without changes falls back to
        /// the root OTPR's State or the previous layer's State, and a layer without data counts as
        /// Project.
        /// </summary>
        protected override QualeNixDocChangeKind GetState()
        {
            if (data == null)
                return QualeNixDocChangeKind.Project;
            if (data.changes == null)
            {
                if (data.prev_doc == null)
                    return data.OTPR.State;
                return data.prev_doc.State;
            }
            return data.changes.Operation;
        }

        protected override void SetSignature(byte[] signature)
        {
            this.signature = signature;
        }

        /// <summary>
        /// Recursive tree diff between source (old) and destination (new) children, walked with two
        /// cursors i and j. Paired children recurse, leftover old children become deletes, and
        /// leftover new children become inserts carrying a full copy of the element. Paths are
        /// built as parent/name[n], where n counts same-name siblings up to and including that
        /// child.
        /// </summary>
        public static void WriteChangesInTag(BaseChange_v1_11 changes, XmlElement destination, XmlElement source, string target)
        {
            // destination - "новый" документ
            WriteChangesInAttributes(changes, destination, source, target);
            // Attributes are compared first, so this element's attribute actions are appended
            // before any insert actions of its children.
            if (!source.HasChildNodes && !destination.HasChildNodes)
                return;

            int i = 0;
            int j = 0;
            // The loop ends only when both cursors pass their lists; every branch advances i, j or
            // both, and the lookahead branch moves j by found_pos.
            while (i < source.ChildNodes.Count || j < destination.ChildNodes.Count)
            {
                // The new side is exhausted, so each remaining old child is deleted.
                if (j >= destination.ChildNodes.Count && i < source.ChildNodes.Count)
                {
                    DeleteAction_v1_11 d_act = new DeleteAction_v1_11();
                    // Delete paths use the old child's index among old siblings, for example
                    // children (a, b, a) with i = 2 give parent/a[2]. Insert(0) also reverses the
                    // deletes, so a later sibling such as a[3] comes before a[2] in the list.
                    d_act.target = target != null ? target : source.Name;
                    d_act.target = d_act.target + "/"
                        + source.ChildNodes[i].Name + TagNumInCollection(source.ChildNodes, i);
                    if (changes.actions == null)
                        changes.actions = new List<CorrectAction_v1_11>();
                    changes.actions.Insert(0, d_act);// Insert(0) для того чтобы удаления выполнялись прежде чем вставки.
                                                     // Так как меняется нумерация и тег, который был раньше под таким номером уже удален
                    i++;
                    continue;
                }

                // The old side is exhausted, so each remaining new child is inserted with its
                // whole subtree, addressed by its index among new siblings.
                if (i >= source.ChildNodes.Count && j < destination.ChildNodes.Count)
                {
                    InsertAction_v1_11 i_act = new InsertAction_v1_11();
                    i_act.target = target != null ? target : destination.Name;
                    i_act.target = i_act.target + "/"
                        + destination.ChildNodes[j].Name + TagNumInCollection(destination.ChildNodes, j);

                    // Only the element name, attributes and element children are copied; text
                    // content is not carried.
                    i_act.data = XmlElement2OTPRTag((XmlElement)destination.ChildNodes[j]);
                    if (changes.actions == null)
                        changes.actions = new List<CorrectAction_v1_11>();
                    changes.actions.Add(i_act);
                    j++;
                    continue;
                }

                // The casts assume every child node is an element; a text or comment child throws
                // InvalidCastException here.
                var source_tag = (XmlElement)source.ChildNodes[i];
                var dest_tag = (XmlElement)destination.ChildNodes[j];
                // Shallow comparison of name and attributes in order. This branch and the
                // same-name branch both pair the two children and recurse, and the recursive call
                // records attribute changes and deeper differences.
                if (IsEqualTags(source_tag, dest_tag, false))
                {
                    string target_child = target != null ? target : source.Name;
                    target_child += "/";
                    target_child += source_tag.Name + TagNumInCollection(source.ChildNodes, i);
                    WriteChangesInTag(changes, dest_tag, source_tag, target_child);
                    i++;
                    j++;
                    continue;
                }
                else if (source_tag.Name == dest_tag.Name)
                {
                    string target_child = target != null ? target : source.Name;
                    target_child += "/";
                    target_child += source_tag.Name + TagNumInCollection(source.ChildNodes, i);
                    WriteChangesInTag(changes, dest_tag, source_tag, target_child);
                    i++;
                    j++;
                    continue;
                }
                else
                {
                    // The names differ, so the new children are searched ahead for the old child,
                    // first by name and attributes, then by name alone. found_pos is an offset
                    // from j, and -1 means not found.
                    int found_pos = FindTag(source_tag, destination.ChildNodes, j, false);
                    if (found_pos == -1)
                    {
                        found_pos = FindTagByName(source_tag.Name, destination.ChildNodes, j);
                    }
                    // A positive offset means the new children before the match were added.
                    // Example: old (x, y), new (x, z, y); at i = 1, j = 1 FindTag returns 1, so z
                    // becomes an insert at parent/z[1] and j moves on to the y that pairs with the
                    // old y.
                    if (found_pos > 0)
                    {
                        for (int position = 0; position < found_pos; position++)
                        {
                            InsertAction_v1_11 actInsert = new InsertAction_v1_11();
                            actInsert.target = target != null ? target : destination.Name;
                            actInsert.target = actInsert.target + "/" + ((XmlElement)destination.ChildNodes[j + position]).Name
                                + TagNumInCollection(destination.ChildNodes, j + position);
                            actInsert.data = XmlElement2OTPRTag((XmlElement)destination.ChildNodes[j + position]);
                            if (changes.actions == null)
                                changes.actions = new List<CorrectAction_v1_11>();
                            changes.actions.Add(actInsert);
                        }
                        j += found_pos;
                    }
                    else
                    {
                        // Otherwise the old child is treated as removed: i advances while j stays
                        // in place.
                        DeleteAction_v1_11 d_act = new DeleteAction_v1_11();
                        d_act.target = target != null ? target : source.Name;
                        d_act.target = d_act.target + "/"
                            + ((XmlElement)source.ChildNodes[i]).Name + TagNumInCollection(source.ChildNodes, i);
                        if (changes.actions == null)
                            changes.actions = new List<CorrectAction_v1_11>();
                        changes.actions.Insert(0, d_act);// Insert(0) для того чтобы удаления выполнялись прежде чем вставки.
                                                         // Так как меняется нумерация и тег, который был раньше под таким номером уже удален
                        i++;
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Compares the attribute lists of one element pair in document order and emits at most one
        /// DeleteAction_v1_11 and one UpdateAction_v1_11, both targeting target or, at the root,
        /// the source name. Added attributes and changed values both count as updates.
        /// </summary>
        private static void WriteChangesInAttributes(BaseChange_v1_11 changes, XmlElement destination, XmlElement source, string target)
        {
            // destination - "новый" документ

            if (!source.HasAttributes && !destination.HasAttributes)
                return;

            // Создаем список всех перечней изменений в аттрибутах. 
            // Из этого списка нужно будет создать два самостоятельных СД.
            // В один СД записать все аттрибуты которые были обновлены в новом документе по сравнению со старым.
            // Именно в таком порядке переданных в списке. Это важно, так как .Net строит аттрибуты в том порядке в котором они были добавлены в дом.
            // Во второй СД записать все аттрибуты, которые были удалены. При этом их тоже нужно перебрать в порядке в котором они идут в списке.
            List<ModifiedAttribute> attr_modifications = new List<ModifiedAttribute>();
            int i = 0;
            int j = 0;
            // Merge walk like the child walk: when both cursors show the same name the values are
            // compared; otherwise FindAttr looks for the old name further along the new list.
            while (i < source.Attributes.Count || j < destination.Attributes.Count)
            {
                if (j >= destination.Attributes.Count && i < source.Attributes.Count)
                {
                    DeletedAttribute deleted_attr = new DeletedAttribute();
                    deleted_attr.name = source.Attributes[i].Name;
                    deleted_attr.value = source.Attributes[i].Value;
                    attr_modifications.Add(deleted_attr);
                    i++;
                    continue;
                }

                if (i >= source.Attributes.Count && j < destination.Attributes.Count)
                {
                    UpdatedAttribute updated_attr = new UpdatedAttribute();
                    updated_attr.name = destination.Attributes[j].Name;
                    updated_attr.value = destination.Attributes[j].Value;
                    attr_modifications.Add(updated_attr);
                    j++;
                    continue;
                }

                // Example: old (a=1, b=2), new (a=1, c=3, b=5). a matches unchanged; at b against
                // c FindAttr gives offset 1, so c=3 becomes an update and j moves to b; then b=5
                // differs and is also an update. Result: one update action carrying c=3 and b=5.
                if (source.Attributes[i].Name == destination.Attributes[j].Name)
                {
                    if (source.Attributes[i].Value != destination.Attributes[j].Value)
                    {
                        UpdatedAttribute updated_attr = new UpdatedAttribute();
                        updated_attr.name = destination.Attributes[j].Name;
                        updated_attr.value = destination.Attributes[j].Value;
                        attr_modifications.Add(updated_attr);
                    }
                    i++;
                    j++;
                    continue;
                }
                else
                {
                    int found_pos = FindAttr(source.Attributes[i].Name, destination.Attributes, j);
                    // An offset of 0 cannot occur here because the names at j differ, so the else
                    // branch covers a name missing from the rest of the new list.
                    if (found_pos > 0)
                    {
                        for (int position = 0; position < found_pos; position++)
                        {
                            UpdatedAttribute updated_attr = new UpdatedAttribute();
                            updated_attr.name = destination.Attributes[j + position].Name;
                            updated_attr.value = destination.Attributes[j + position].Value;
                            attr_modifications.Add(updated_attr);
                        }
                        j += found_pos;
                    }
                    else
                    {
                        DeletedAttribute deleted_attr = new DeletedAttribute();
                        deleted_attr.name = source.Attributes[i].Name;
                        deleted_attr.value = source.Attributes[i].Value;
                        attr_modifications.Add(deleted_attr);
                        i++;
                        continue;
                    }
                }
            }
            // Two scratch documents, each with a root named like the old element, collect deleted
            // and updated attributes separately in list order.
            XmlDocument dom_update_attrs = new XmlDocument();
            XmlDocument dom_delete_attrs = new XmlDocument();
            dom_update_attrs.AppendChild(dom_update_attrs.CreateElement(source.Name));
            dom_delete_attrs.AppendChild(dom_delete_attrs.CreateElement(source.Name));
            foreach (var attribute in attr_modifications)
            {
                // An exact type comparison selects the bucket; every entry is one of the two
                // subclasses.
                if (attribute.GetType() == typeof(DeletedAttribute))
                {
                    XmlAttribute del_attr = dom_delete_attrs.CreateAttribute(attribute.name);
                    del_attr.Value = attribute.value;
                    dom_delete_attrs.DocumentElement.Attributes.Append(del_attr);
                }
                else if (attribute.GetType() == typeof(UpdatedAttribute))
                {
                    XmlAttribute upd_attr = dom_update_attrs.CreateAttribute(attribute.name);
                    upd_attr.Value = attribute.value;
                    dom_update_attrs.DocumentElement.Attributes.Append(upd_attr);
                }
            }
            if (dom_delete_attrs.DocumentElement.HasAttributes)
            {
                // For the same element, the delete action is appended before the update action.
                var action = new DeleteAction_v1_11();
                action.target = target == null ? source.Name : target;
                // The scratch XML is serialized and parsed back with DeserializeTag, so the action
                // stores a BaseOTPRTag_v1_11 instead of a DOM.
                action.data = OTPR_v1_11.DeserializeTag(SerializeXml(dom_delete_attrs));
                if (changes.actions == null)
                    changes.actions = new List<CorrectAction_v1_11>();
                changes.actions.Add(action);
            }
            if (dom_update_attrs.DocumentElement.HasAttributes)
            {
                var action = new UpdateAction_v1_11();
                action.target = target == null ? source.Name : target;
                action.data = OTPR_v1_11.DeserializeTag(SerializeXml(dom_update_attrs));
                if (changes.actions == null)
                    changes.actions = new List<CorrectAction_v1_11>();
                changes.actions.Add(action);
            }
        }

        #region Helpers

        /// <summary>
        /// Name and value of one attribute difference; the subclass records whether it was deleted
        /// or updated.
        /// </summary>
        private class ModifiedAttribute
        {
            internal string name;
            internal string value;
        }

        private class UpdatedAttribute : ModifiedAttribute
        {

        }

        private class DeletedAttribute : ModifiedAttribute
        {
        }

        #endregion

        #region Support methods

        /// <summary>
        /// Copies element into a new document with no namespace (name, attributes and element
        /// children) and parses the result into an OTPR tag.
        /// </summary>
        internal static BaseOTPRTag_v1_11 XmlElement2OTPRTag(XmlElement element)
        {
            XmlDocument dom = new XmlDocument();
            XmlElement dom_el = (XmlElement)dom.AppendChild(dom.CreateElement(element.Name));
            XmlElement2OTPRTag(element, dom_el, dom);
            return OTPR_v1_11.DeserializeTag(SerializeXml(dom));
        }

        /// <summary>
        /// Two elements are equal when their names match and their attributes match in the same
        /// order by name and value. With check_child_tags, they also need the same number of
        /// children, each equal recursively. Every call in this file passes false, so only the
        /// element itself is compared. Two elements with the same name and no attributes are equal.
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
        /// Recursive copy helper: attributes are recreated by name without a namespace, and foreach
        /// casts each child node to XmlElement, so a text child throws.
        /// </summary>
        private static void XmlElement2OTPRTag(XmlElement element, XmlElement new_tag, XmlDocument new_doc)
        {
            if (element.HasAttributes)
            {
                foreach (XmlAttribute attr in element.Attributes)
                {
                    XmlAttribute new_attr = new_doc.CreateAttribute(attr.Name);
                    new_attr.Value = attr.Value;
                    new_tag.Attributes.Append(new_attr);
                }
            }

            if (element.HasChildNodes)
            {
                foreach (XmlElement child in element.ChildNodes)
                {
                    XmlElement new_elem = new_doc.CreateElement(child.Name);
                    new_tag.AppendChild(new_elem);
                    XmlElement2OTPRTag(child, new_elem, new_doc);
                }
            }
        }

        /// <summary>
        /// Returns the offset from collection_start_pos of the first attribute with that name, or
        /// -1. Example: names (a, c, b) searched for b from start 1 give 1.
        /// </summary>
        private static int FindAttr(string looking_attr_name, XmlAttributeCollection xmlAttributeCollection, int collection_start_pos)
        {
            for (int i = collection_start_pos; i < xmlAttributeCollection.Count; i++)
            {
                if (xmlAttributeCollection[i].Name == looking_attr_name)
                    return i - collection_start_pos;
            }
            return -1;
        }

        /// <summary>
        /// Uses the same offset convention as FindAttr, matching elements with IsEqualTags.
        /// </summary>
        private static int FindTag(XmlElement lookind_tag, XmlNodeList node_collection, int collection_start_pos, bool check_child_tags)
        {
            for (int i = collection_start_pos; i < node_collection.Count; i++)
            {
                if (IsEqualTags(lookind_tag, (XmlElement)node_collection[i], check_child_tags))
                    return i - collection_start_pos;
            }
            return -1;
        }

        /// <summary>
        /// Uses the same offset convention, matching by node name only.
        /// </summary>
        private static int FindTagByName(string looking_tag, XmlNodeList node_collection, int collection_start_pos)
        {
            for (int i = collection_start_pos; i < node_collection.Count; i++)
            {
                if (looking_tag == node_collection[i].Name)
                    return i - collection_start_pos;
            }
            return -1;
        }

        /// <summary>
        /// Returns the 1-based position among same-name siblings, formatted like an XPath
        /// predicate. Example: list (a, b, a, a) at position 2 counts the a at 0 and the a at 2,
        /// giving [2].
        /// </summary>
        private static string TagNumInCollection(XmlNodeList list, int zero_based_pos_of_tag)
        {
            int num = 0;
            string name = list[zero_based_pos_of_tag].Name;
            for (int i = 0; i < list.Count && i <= zero_based_pos_of_tag; i++)
            {
                var current = (XmlElement)list[i];
                if (current.Name == name)
                    num++;
            }
            return ("[" + num.ToString("D") + "]");
        }

        /// <summary>
        /// Writes indented UTF-8 without a byte order mark but with an XML declaration; every call
        /// in this file hands the result to OTPR_v1_11.DeserializeTag.
        /// </summary>
        private static byte[] SerializeXml(XmlDocument doc)
        {
            var settings = new XmlWriterSettings()
            {
                Indent = true,
                OmitXmlDeclaration = false,
                Encoding = new UTF8Encoding(false)
            };
            using (var ms = new MemoryStream())
            using (var xw = XmlWriter.Create(ms, settings))
            {
                doc.Save(xw);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Recurses to the root first, so states are added oldest first. The root adds a copy of
        /// its OTPR, and each outer layer then applies its changes to the last list entry and
        /// appends the result. If the chain ends in a layer without data, the Count check stops
        /// every level from adding anything.
        /// </summary>
        private void GetAllStatesDoc(ref List<IOTPR> list, QualeNixDoc_v1_11 prev_doc)
        {
            if (prev_doc == null)
                return;
            if (prev_doc.data == null)
                return;
            if (prev_doc.data.OTPR != null)
            {
                var otpr = OTPR_v1_11.Deserialize(prev_doc.data.OTPR.Serialize(Encoding.UTF8));
                list.Add(otpr);
                return;
            }
            if (prev_doc.data.prev_doc != null)
            {
                GetAllStatesDoc(ref list, prev_doc.data.prev_doc);
                if (list.Count > 0)
                {
                    var otpr = ApplyChanges((OTPR_v1_11)list[list.Count - 1], prev_doc.data.changes);
                    list.Add(otpr);
                }
            }
        }

        /// <summary>
        /// Replays one change set onto a DOM loaded from cumulative_otpr and returns a new OTPR;
        /// with null changes the input is returned as it is. changes.CreateOrderedList(true) sets
        /// the order in which actions run.
        /// </summary>
        private OTPR_v1_11 ApplyChanges(OTPR_v1_11 cumulative_otpr, BaseChange_v1_11 changes)
        {
            // Основной алгоритм восстановления текущего состояния документа
            if (changes != null)
            {
                var current_state_otpr = new XmlDocument();
                using (MemoryStream ms = new MemoryStream(cumulative_otpr.Serialize(Encoding.UTF8)))
                    current_state_otpr.Load(ms);

                var actions = changes.CreateOrderedList(true);
                foreach (var act in actions)
                {
                    // Each action replaces the working DOM; an action that throws is skipped, and
                    // the rest still run on the last DOM produced.
                    try
                    {
                        current_state_otpr = act.Apply(current_state_otpr);
                    }
                    catch { }
                }

                // The target namespace is looked up from the change type, so a change of one kind
                // moves the rebuilt state into that kind's namespace.
                var _namespace = BaseChange_v1_11.GetNamespace(changes.GetType());
                // Нужно проверить и если нужно, то обновить namespace нового документа
                if (current_state_otpr.DocumentElement.NamespaceURI != _namespace)
                {
                    var cloned_doc = CloneDocument(current_state_otpr, _namespace);
                    current_state_otpr = cloned_doc;
                }

                // The DOM is written without indentation and parsed back into OTPR_v1_11, so the
                // result is a new object independent of the working DOM.
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = false;
                settings.OmitXmlDeclaration = false;
                settings.Encoding = Encoding.UTF8;
                using (var stream = new MemoryStream())
                using (var xml_writer = XmlWriter.Create(stream, settings))
                {
                    current_state_otpr.Save(xml_writer);
                    OTPR_v1_11 restored = OTPR_v1_11.Deserialize(stream.ToArray());
                    return restored;
                }
            }
            return cumulative_otpr;
        }

        /// <summary>
        /// Rebuilds the DOM with the same names, attributes and element structure, placing the root
        /// and every element in new_namespace; text nodes are not copied.
        /// </summary>
        private XmlDocument CloneDocument(XmlDocument orig_dom, string new_namespace)
        {
            // Replace DOM
            XmlDocument new_dom = new XmlDocument();
            new_dom.AppendChild(new_dom.CreateElement(orig_dom.DocumentElement.Name, new_namespace));
            CopyAttributes(new_dom, new_dom.DocumentElement, orig_dom.DocumentElement);
            CopyElements(new_dom, new_dom.DocumentElement, orig_dom.DocumentElement, new_namespace);
            return new_dom;
        }

        private void CopyElements(XmlDocument to_dom, XmlElement to_element, XmlElement from_element, string ns)
        {
            foreach (XmlElement el in from_element.ChildNodes)
            {
                var new_elem = to_dom.CreateElement(el.Name, ns);
                to_element.AppendChild(new_elem);
                CopyAttributes(to_dom, new_elem, el);
                CopyElements(to_dom, new_elem, el, ns);
            }
        }

        /// <summary>
        /// Copies attributes by name and value, skipping xmlns because each new element already
        /// gets its namespace from CreateElement.
        /// </summary>
        private void CopyAttributes(XmlDocument to_dom, XmlElement to_element, XmlElement from_element)
        {
            if (!from_element.HasAttributes)
                return;
            foreach (XmlAttribute attr in from_element.Attributes)
            {
                if (attr.Name == "xmlns")
                    continue;
                var new_attr = to_dom.CreateAttribute(attr.Name);
                new_attr.Value = attr.Value;
                to_element.Attributes.Append(new_attr);
            }
        }

        /// <summary>
        /// Walks the layer chain. A layer with an OTPR restarts from a copy of it plus its changes.
        /// When a start state is given, only this layer's changes are applied. With a null start it
        /// first recurses into the previous layer and then applies this layer's changes, so a call
        /// from ToOTPR replays the chain from the root outward.
        /// </summary>
        private OTPR_v1_11 ApplyChanges(OTPR_v1_11 cumulative_otpr, QualeNixDoc_v1_11 prev_doc)
        {
            if (prev_doc == null)
                return cumulative_otpr;
            if (prev_doc.data == null)
                return cumulative_otpr;
            if (prev_doc.data.OTPR != null)
            {
                var new_otpr = OTPR_v1_11.Deserialize(prev_doc.data.OTPR.Serialize(Encoding.UTF8));
                return ApplyChanges(new_otpr, prev_doc.data.changes);
            }
            else
            {
                if (cumulative_otpr != null)
                {
                    var result_otpr = ApplyChanges(cumulative_otpr, prev_doc.data.changes);
                    return result_otpr;
                }
                else
                {

                    var former_otpr = ApplyChanges(cumulative_otpr, prev_doc.data.prev_doc);
                    return ApplyChanges(former_otpr, prev_doc.data.changes);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Payload of one layer: either a root OTPR or a previous layer plus the changes applied on top
    /// of it.
    /// </summary>
    [XmlRootAttribute("document-data", Namespace = "uz:rwc:document:1.11")]
    public class DocumentData_v1_11
    {
        [XmlElement("qualenix-doc", Namespace = "uz:rwc:document:1.11")]
        public QualeNixDoc_v1_11 prev_doc;

        /// <summary>
        /// When writing, XmlSerializer picks the element namespace from the runtime type; when
        /// reading, it picks the type from the namespace. Every variant uses the element name OTPR.
        /// </summary>
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:project:1.11", Type = typeof(OTPR_As_ProjectDoc_v1_11))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:accepted:1.11", Type = typeof(OTPR_As_AcceptedDoc_v1_11))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:resend:1.11", Type = typeof(OTPR_As_ResendDoc_v1_11))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:reviewed:1.11", Type = typeof(OTPR_As_ReviewedDoc_v1_11))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:arrived:1.11", Type = typeof(OTPR_As_ArrivedDoc_v1_11))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:uncredited:1.11", Type = typeof(OTPR_As_UncreditedDoc_v1_11))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document::foreign:1.11", Type = typeof(OTPR_As_ForeignDoc_v1_11))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document::entered:1.11", Type = typeof(OTPR_As_EnteredDoc_v1_11))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc_document::exited:1.11", Type = typeof(OTPR_As_ExitedDoc_v1_11))]
        public OTPR_v1_11 OTPR;

        /// <summary>
        /// The same scheme applies to changes: the concrete change class and its namespace
        /// determine each other.
        /// </summary>
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:project:1.11", Type = typeof(ProjectChanges_v1_11))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:accepted:1.11", Type = typeof(AcceptChanges_v1_11))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:resend:1.11", Type = typeof(ResendChanges_v1_11))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:reviewed:1.11", Type = typeof(ReviewedChanges_v1_11))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:arrived:1.11", Type = typeof(ArrivedChanges_v1_11))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:uncredited:1.11", Type = typeof(UncreditChanges_v1_11))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document::foreign:1.11", Type = typeof(ForeignChanges_v1_11))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document::entered:1.11", Type = typeof(EnteredChanges_v1_11))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc_document::exited:1.11", Type = typeof(ExitedChanges_v1_11))]
        public BaseChange_v1_11 changes;
        /// <summary>
        /// UTF-8 without a byte order mark; the second false means invalid bytes are replaced
        /// instead of raising an exception.
        /// </summary>
        private static System.Text.Encoding m_canonical_encoding = new UTF8Encoding(false, false);

        /// <summary>
        /// Produces the bytes returned by GetCanonicalData, with no declaration and no indentation.
        /// The document namespace is bound as the default, so no prefix is written. Nested layers
        /// and changes are included through the serialized fields.
        /// </summary>
        public byte[] CanonicalSerialize()
        {
            var xml_namespaces = new System.Xml.Serialization.XmlSerializerNamespaces();
            xml_namespaces.Add("", "uz:rwc:document:1.11");

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = false;
            settings.OmitXmlDeclaration = true;
            settings.Encoding = m_canonical_encoding;
            using (var stream = new MemoryStream())
            using (var xml_writer = XmlWriter.Create(stream, settings))
            {
                // The serializer is requested for the runtime type together with the document
                // namespace.
                System.Xml.Serialization.XmlSerializer serializer = XmlParser.GetXmlSerializer(GetType(), "uz:rwc:document:1.11");
                serializer.Serialize(xml_writer, this, xml_namespaces);
                return stream.ToArray();
            }
        }
    }
}
