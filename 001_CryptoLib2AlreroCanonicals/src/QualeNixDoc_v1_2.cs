/*
 * Models one step in a chain of OTPR documents, and both rebuilds and diffs their XML state. A
 * document holds either a base OTPR with optional changes, or a copy of the previous document plus
 * the changes this step made. AddChange builds the second form. ToOTPR replays the chain from its
 * base outward: it serializes each state into a DOM, applies the actions and reads the result
 * back. GetChanges goes the other way, walking two OTPR trees in parallel and recording attribute
 * updates, deletions and child inserts as path-addressed actions. Canonical bytes come from the
 * data part only, so the signature field never enters them.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2 {
    [XmlRoot(ElementName = "qualenix-doc", Namespace = "uz:rwc:document:1.2")]
    public class QualeNixDoc_v1_2 : QualeNixDoc 
	{        
        [XmlElement(ElementName = "document-data", Namespace = "uz:rwc:document:1.2")]
        public DocumentData_v1_2 data;
        /// <summary>
        /// This field lives outside data, so the bytes returned by GetCanonicalData do not contain
        /// it.
        /// </summary>
        [XmlElement(ElementName = "signature")]
        public byte[] signature;

        /// <summary>
        /// Reads a document from XML bytes; malformed input or a root that does not match the type
        /// makes XmlSerializer throw.
        /// </summary>
        public static QualeNixDoc_v1_2 Deserialize(byte[] bytes) {
            XmlSerializer ser = new XmlSerializer(typeof(QualeNixDoc_v1_2));
            using (MemoryStream mem = new MemoryStream(bytes))
            using (XmlTextReader dec = new XmlTextReader(mem)) 
			{
                // With no resolver, external entities and DTD references in the input are not
                // fetched.
                dec.XmlResolver = null;
                return (QualeNixDoc_v1_2)ser.Deserialize(dec);
            }
        }

        /// <summary>
        /// Behaves like Deserialize, but every failure, including a null array, becomes a null
        /// result.
        /// </summary>
        public static QualeNixDoc_v1_2 DeserializeWithoutExceptions(byte[] bytes) {
            try {
                return Deserialize(bytes);
            } catch {
                return null;
            }
        }
        
        /// <summary>
        /// Builds the change block that turns prev_doc into last_doc. The kind only chooses the
        /// concrete change class; the actions come from a structural diff of the two serialized
        /// OTPRs. Both OTPR arguments must be non-null.
        /// </summary>
        public static BaseChange_v1_2 GetChanges(OTPR_v1_2 prev_doc, OTPR_v1_2 last_doc, QualeNixDocChangeKind modification_kind)
        {
            BaseChange_v1_2 new_changes;
            switch (modification_kind)
            {
                case QualeNixDocChangeKind.Project:
                    new_changes = new ProjectChanges_v1_2();
                    break;
                case QualeNixDocChangeKind.Accept:
                    new_changes = new AcceptChanges_v1_2();
                    break;
                case QualeNixDocChangeKind.Resend:
                    new_changes = new ResendChanges_v1_2();
                    break;
                case QualeNixDocChangeKind.Arrive:
                    new_changes = new ArrivedChanges_v1_2();
                    break;
                case QualeNixDocChangeKind.Review:
                    new_changes = new ReviewedChanges_v1_2();
                    break;
                case QualeNixDocChangeKind.Uncredit:
                    new_changes = new UncreditChanges_v1_2();
                    break;
                // A kind outside the six listed is rejected before any serialization work is done.
                default:
                    throw new Exception("Unknown kind of changes");
            }

            XmlDocument last_dom = new XmlDocument();
            XmlDocument prev_dom = new XmlDocument();

            using (MemoryStream new_stream = new MemoryStream(last_doc.Serialize(Encoding.UTF8)))
                last_dom.Load(new_stream);
            using (MemoryStream prev_stream = new MemoryStream(prev_doc.Serialize(Encoding.UTF8)))
                prev_dom.Load(prev_stream);
            // The root xmlns declaration is removed from both trees so the attribute diff does not
            // report it as a changed attribute, for example when the two states carry different
            // document namespaces.
            if (last_dom.DocumentElement.HasAttributes)
                last_dom.DocumentElement.RemoveAttribute("xmlns");
            if (prev_dom.DocumentElement.HasAttributes)
                prev_dom.DocumentElement.RemoveAttribute("xmlns");
            // A null target makes the root element's own name the start of every action path,
            // giving paths such as R/item[2], where R is that root name.
            WriteChangesInTag(new_changes, last_dom.DocumentElement, prev_dom.DocumentElement, null);
            return new_changes;
        }

        /// <summary>
        /// Starts a chain head: a base OTPR with no prev_doc and no changes. An otpr that is not an
        /// OTPR_v1_2 leaves OTPR null.
        /// </summary>
        public override void CreateNewData(IOTPR otpr) {
            data = new DocumentData_v1_2();
            data.OTPR = otpr as OTPR_v1_2;
        }

        /// <summary>
        /// Returns the current state. For a base document this is the OTPR with this step's
        /// changes; for a chained document it is the state replayed from prev_doc with this step's
        /// changes on top.
        /// </summary>
        public override IOTPR ToOTPR() {
            if (data == null)
                return null;

            if (data.OTPR != null)
            {
                //00193 - mutable object
                OTPR_v1_2 begin_data = OTPR_v1_2.Deserialize(data.OTPR.Serialize(Encoding.UTF8));
                OTPR_v1_2 result = ApplyChanges(begin_data, data.changes);
                return result;
            }
            else {
                // Passing null as the starting state makes the prev_doc overload walk down to the
                // base of the chain before it applies anything.
                OTPR_v1_2 tmp_begin_data = ApplyChanges(null, data.prev_doc);
                OTPR_v1_2 result = ApplyChanges(tmp_begin_data, data.changes);
                return result;
            }
        }

        public override List<IOTPR> ToAllStatesOTPR() {
            throw new Exception("method 'ToAllStatesOTPR' is not implemented.");
        }
        
        public override QualeNixDoc AddChange(QualeNixDocChanges changes, byte[] signature)
        {
            // The cast goes through object; any argument that is not a BaseChange_v1_2 fails here
            // with an InvalidCastException.
            return AddChange((BaseChange_v1_2)(object)changes, signature);
        }

        /// <summary>
        /// Returns a new document and leaves this one untouched. Its prev_doc is a copy of this
        /// document made by serializing it and reading it back, so later edits to this object do
        /// not reach the new one.
        /// </summary>
        public QualeNixDoc_v1_2 AddChange(BaseChange_v1_2 changes, byte[] signature)
        {
            QualeNixDoc_v1_2 new_doc = new QualeNixDoc_v1_2();
            new_doc.data = new DocumentData_v1_2();
            // A null OTPR marks a chained step; ToOTPR and the prev_doc overload of ApplyChanges
            // both branch on it.
            new_doc.data.OTPR = null;
            new_doc.data.prev_doc = QualeNixDoc_v1_2.Deserialize(Serialize(Encoding.UTF8));
            new_doc.data.changes = changes;
            new_doc.signature = signature;
            return new_doc;
        }
        
        /// <summary>
        /// Requires data to be set; only the DocumentData_v1_2 part is turned into canonical bytes.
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

        protected override byte[] GetSignature() {
            return signature;
        }

        /// <summary>
        /// A document without data counts as Project. A document without changes inherits the state
        /// of its prev_doc, or of its base OTPR. Otherwise the operation of its changes decides.
        /// </summary>
        protected override QualeNixDocChangeKind GetState()
        {
            if (data == null)
                return QualeNixDocChangeKind.Project;
            if (data.changes == null)
            {
                // With neither changes nor prev_doc present, data.OTPR must be set.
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

        //для сравнения принимаю, что element1 - последний документ в виде DOM дерева, element2 - предыдущий документ в виде DOM дерева
        //пусть у обоих деревьев есть root-узлы
        public static void WriteChangesInTag(BaseChange_v1_2 changes, XmlElement destination, XmlElement source, string target)
        {
            // Diffs one pair of elements: first their attributes, then their children by a
            // two-pointer walk in document order. target is the path of this element; it is null
            // at the root, where the element's own name is used instead. Each child is addressed
            // by its name and its 1-based rank among same-named siblings. Every child node is cast
            // to XmlElement, so the trees must contain element children only.
            WriteChangesInAttributes(changes, destination, source, target);
            if (!source.HasChildNodes && !(destination.HasChildNodes))
                //у обоих тэгов совсем нет дочерних тегов
                return;

            //хотя бы у одного тэга есть дочерние теги, теперь надо сравнить их
            int source_pos = 0;
            // source_pos indexes the children of the previous tree and destination_pos those of
            // the new tree. Each pass advances at least one of them, so the loop always ends.
            int destination_pos = 0;
            while (source_pos < source.ChildNodes.Count || destination_pos < destination.ChildNodes.Count)
            {
                if (destination_pos >= destination.ChildNodes.Count && source_pos < source.ChildNodes.Count)
                {
                    //в документе-источнике (предыдущем) остались дочерние теги, надо считывать их из источника
                    DeleteAction_v1_2 action = new DeleteAction_v1_2();
                    // Deletion paths use the child's rank in the previous tree.
                    action.target = target == null ? source.Name : target;
                    action.target += "/" + source.ChildNodes[source_pos].Name + TagNumInCollection(source.ChildNodes, source_pos);
                    if (changes.actions == null)
                        changes.actions = new List<CorrectAction_v1_2>();
                    // Deletions go to the front of the list, while all other actions are appended.
                    // The final list therefore starts with the deletions in reverse order of
                    // discovery, followed by everything else in order of discovery.
                    changes.actions.Insert(0, action);
                    source_pos++;
                }
                else if (source_pos >= source.ChildNodes.Count && destination_pos < destination.ChildNodes.Count)
                {
                    //в целевом документе (новом) остались дочерние теги, надо считывать их из него
                    InsertAction_v1_2 action = new InsertAction_v1_2();
                    action.target = target == null ? destination.Name : target;
                    // Insert paths use the child's rank in the new tree, and the action carries a
                    // full copy of the new child with its attributes and descendants.
                    action.target += "/" + destination.ChildNodes[destination_pos].Name + TagNumInCollection(destination.ChildNodes, destination_pos);
                    action.data = XmlElement2OTPRTag((XmlElement)destination.ChildNodes[destination_pos]);
                    if (changes.actions == null)
                        changes.actions = new List<CorrectAction_v1_2>();
                    changes.actions.Add(action);
                    destination_pos++;
                }
                else
                {
                    //остались теги как в источнике (предыдущем), так и в целевом документе (новом), их на отличие надо сравнивать уже
                    XmlElement source_tag = (XmlElement)source.ChildNodes[source_pos];
                    XmlElement destination_tag = (XmlElement)destination.ChildNodes[destination_pos];
                    // Only the name and the attributes are compared here. The children are handled
                    // by the recursive call, which runs for equal tags and same-named tags alike.
                    if(IsEqualTags(source_tag, destination_tag, false))
                    {
                        //их содержимое совпадает, скипаем дальше
                        //но надо нарисовать путь до внутренних тегов
                        string new_target = target == null ? source.Name : target; //source и destination не доезжают здесь до root-элемента
                        new_target += "/";
                        new_target += source_tag.Name + TagNumInCollection(source.ChildNodes, source_pos);
                        WriteChangesInTag(changes, destination_tag, source_tag, new_target);
                        source_pos++;
                        destination_pos++;
                    }
                    else if (source_tag.Name == destination_tag.Name)
                    {
                        //возможно, некоторые атрибуты изменились или какие-то добавились
                        //но надо нарисовать путь до внутренних тегов
                        string new_target = target == null ? source.Name : target; //source и destination не доезжают здесь до root-элемента
                        new_target += "/";
                        new_target += source_tag.Name + TagNumInCollection(source.ChildNodes, source_pos);
                        WriteChangesInTag(changes, destination_tag, source_tag, new_target);
                        source_pos++;
                        destination_pos++;
                    }
                    else
                    {
                        //содержимое не совпадает
                        //нужно бежать по тегам, 
                        int index = FindTag(source_tag, destination.ChildNodes, destination_pos, false);
                        if (index == -1)
                            index = FindTagByName(source_tag.Name, destination.ChildNodes, destination_pos); //на крайний с наиболее общим условием

                        // A distance of 0 cannot reach this point, because the current pair
                        // already differs in name. So -1 means the previous child is gone, and a
                        // positive distance means that many new children were inserted before it.
                        // Example: previous children a,b and new children a,x,b. At b against x, b
                        // is found one step ahead, so x gets one InsertAction and the walk then
                        // pairs b with b.
                        if (index > 0)
                        {
                            //считываем теги в количестве равному найденному расстоянию о текущей позиции
                            for (int i = 0; i < index; i++)
                            {
                                InsertAction_v1_2 action = new InsertAction_v1_2();
                                action.target = target == null ? destination.Name : target;
                                action.target += "/" + ((XmlElement)destination.ChildNodes[destination_pos + i]).Name +
                                    TagNumInCollection(destination.ChildNodes, destination_pos + i);
                                action.data = XmlElement2OTPRTag((XmlElement)destination.ChildNodes[destination_pos + i]);
                                if (changes.actions == null)
                                    changes.actions = new List<CorrectAction_v1_2>();
                                changes.actions.Add(action);
                            }
                            destination_pos += index;
                        }
                        else
                        {
                            //в новом документе (целевом) не нашли соответствий - удаляем в изменениях тег
                            DeleteAction_v1_2 action = new DeleteAction_v1_2();
                            action.target = target == null ? source.Name : target;
                            action.target += "/" + ((XmlElement)source.ChildNodes[source_pos]).Name +
                                TagNumInCollection(source.ChildNodes, source_pos);
                            if (changes.actions == null)
                                changes.actions = new List<CorrectAction_v1_2>();
                            changes.actions.Insert(0, action);
                            source_pos++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares the attributes of one element pair and emits at most one DeleteAction and one
        /// UpdateAction at target. Each action carries a bare element named like the source element
        /// that holds the affected attributes. New and changed attributes are both treated as
        /// updates, and removed attributes keep their old values in the delete action.
        /// </summary>
        private static void WriteChangesInAttributes(BaseChange_v1_2 changes, XmlElement destination, XmlElement source, string target)
        {
            if(!source.HasAttributes && !destination.HasAttributes)
                return;

            //короче, ищем изменения в атрибутах
            List<ModifiedAttribute> attrs = new List<ModifiedAttribute>();
            int source_pos = 0;
            int destination_pos = 0;
            // Uses the same two-pointer walk as for child tags. The comparison goes by position,
            // so the order of attributes affects the result.
            while (source_pos < source.Attributes.Count || destination_pos < destination.Attributes.Count)
            {
                if (destination_pos >= destination.Attributes.Count && source_pos < source.Attributes.Count)
                {
                    //в документе-источнике (предыдущем) остались атрибуты, надо считывать их из источника
                    DeletedAttribute action = new DeletedAttribute();
                    action.name = source.Attributes[source_pos].Name;
                    action.value = source.Attributes[source_pos].Value;
                    attrs.Add(action);
                    source_pos++;
                }
                else if (source_pos >= source.Attributes.Count && destination_pos < destination.Attributes.Count)
                {
                    //в целевом документе (новом) остались атрибуты, надо считывать их из него
                    UpdatedAttribute action = new UpdatedAttribute();
                    action.name = destination.Attributes[destination_pos].Name;
                    action.value = destination.Attributes[destination_pos].Value;
                    attrs.Add(action);
                    destination_pos++;
                }
                else
                {
                    //остались атрибуты как в источнике (предыдущем), так и в целевом документе (новом), их на отличие надо сравнивать уже
                    if (source.Attributes[source_pos].Name == destination.Attributes[destination_pos].Name)
                    {
                        if (source.Attributes[source_pos].Value != destination.Attributes[destination_pos].Value)
                        {
                            //разные значения
                            UpdatedAttribute action = new UpdatedAttribute();
                            action.name = destination.Attributes[destination_pos].Name;
                            action.value = destination.Attributes[destination_pos].Value;
                            attrs.Add(action);
                        }
                        source_pos++;
                        destination_pos++;
                    }
                    else
                    {
                        //возможно, некоторые атрибуты изменились или какие-то добавились
                        int index = FindAttr(source.Attributes[source_pos].Name, destination.Attributes, destination_pos);
                        if (index > 0)
                        {
                            //считываем атрибуты в количестве равному найденному расстоянию о текущей позиции
                            for (int i = 0; i < index; i++)
                            {
                                UpdatedAttribute action = new UpdatedAttribute();
                                action.name = destination.Attributes[destination_pos + i].Name;
                                action.value = destination.Attributes[destination_pos + i].Value;
                                attrs.Add(action);
                            }
                            destination_pos += index;
                        }
                        else
                        {
                            //в новом документе (целевом) не нашли соответствий - удаляем в изменениях атрибут
                            DeletedAttribute action = new DeletedAttribute();
                            action.name = source.Attributes[source_pos].Name;
                            action.value = source.Attributes[source_pos].Value;
                            attrs.Add(action);
                            source_pos++;
                        }
                    }
                }
            }

            // The collected attributes are grouped onto two temporary root elements named after
            // the source element, one for deletions and one for updates, and each group becomes
            // the data of a single action.
            XmlDocument updated_attrs_doc = new XmlDocument();
            XmlDocument deleted_attrs_doc = new XmlDocument();
            updated_attrs_doc.AppendChild(updated_attrs_doc.CreateElement(source.Name));
            deleted_attrs_doc.AppendChild(deleted_attrs_doc.CreateElement(source.Name));
            foreach (ModifiedAttribute attr in attrs)
            {
                // Exact type checks; only the two subclasses are ever created, never the base
                // class itself.
                if (attr.GetType() == typeof(DeletedAttribute))
                {
                    XmlAttribute xml_attr = deleted_attrs_doc.CreateAttribute(attr.name);
                    xml_attr.Value = attr.value;
                    deleted_attrs_doc.DocumentElement.Attributes.Append(xml_attr);
                }
                else if (attr.GetType() == typeof(UpdatedAttribute))
                {
                    XmlAttribute xml_attr = updated_attrs_doc.CreateAttribute(attr.name);
                    xml_attr.Value = attr.value;
                    updated_attrs_doc.DocumentElement.Attributes.Append(xml_attr);
                }
            }
            if (deleted_attrs_doc.DocumentElement.HasAttributes)
            {
                // Attribute actions are appended after whatever the list already holds, at this
                // element's own path.
                DeleteAction_v1_2 act = new DeleteAction_v1_2();
                act.target = (target == null ? source.Name : target);
                act.data = OTPR_v1_2.DeserializeTag(QualeNixDoc_v1_2.SerializeXml(deleted_attrs_doc));
                if (changes.actions == null)
                    changes.actions = new List<CorrectAction_v1_2>();
                changes.actions.Add(act);
            }
            if (updated_attrs_doc.DocumentElement.HasAttributes)
            {
                UpdateAction_v1_2 act = new UpdateAction_v1_2();
                act.target = (target == null ? source.Name : target);
                act.data = OTPR_v1_2.DeserializeTag(QualeNixDoc_v1_2.SerializeXml(updated_attrs_doc));
                if (changes.actions == null)
                    changes.actions = new List<CorrectAction_v1_2>();
                changes.actions.Add(act);
            }
        }

        /// <summary>
        /// Copies an element's name, attributes and element descendants into a new document without
        /// namespaces, then reads that XML back as the tag type used in action data.
        /// </summary>
        internal static BaseOTPRTag_v1_2 XmlElement2OTPRTag(XmlElement element) {
            XmlDocument new_doc = new XmlDocument();
            XmlElement new_tag = (XmlElement)new_doc.AppendChild(new_doc.CreateElement(element.Name));
            XmlElement2OTPRTag(element, new_tag, new_doc);
            return OTPR_v1_2.DeserializeTag(QualeNixDoc_v1_2.SerializeXml(new_doc));
        }

        /// <summary>
        /// Name and value of one changed attribute; the subclass marks whether it was updated or
        /// deleted.
        /// </summary>
        private class ModifiedAttribute {
            internal string name;
            internal string value;
        }
        private class UpdatedAttribute : ModifiedAttribute { }
        private class DeletedAttribute : ModifiedAttribute { }

        /// <summary>
        /// Two elements match when their names, their attribute counts and each attribute's name
        /// and value agree position by position. Children count only when check_child_tags is set,
        /// which no caller in this file does; in that case every child must be an element.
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
        /// Recursive copy helper; new_tag must belong to new_doc. Only attributes and child
        /// elements are copied, and any child node that is not an element fails the cast in the
        /// foreach.
        /// </summary>
        private static void XmlElement2OTPRTag(XmlElement element, XmlElement new_tag, XmlDocument new_doc)
        {
            if (element.HasAttributes)
            {
                foreach (XmlAttribute attr in element.Attributes)
                {
                    XmlAttribute new_attr = (XmlAttribute)new_tag.Attributes.Append(new_doc.CreateAttribute(attr.Name));
                    new_attr.Value = attr.Value;
                }
            }
            if (element.HasChildNodes)
            {
                foreach (XmlElement child in element.ChildNodes)
                {
                    XmlElement new_child_tag = (XmlElement)new_doc.CreateElement(child.Name);
                    new_tag.AppendChild(new_child_tag);
                    XmlElement2OTPRTag(child, new_child_tag, new_doc);
                }
            }
        }

        /// <summary>
        /// Returns how far past collection_start_pos the named attribute first occurs, or -1 if it
        /// does not; for example, a start of 1 and a match at 3 gives 2.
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
        /// Uses the same distance convention as FindAttr, matching on name and attributes through
        /// IsEqualTags.
        /// </summary>
        private static int FindTag(XmlElement lookind_tag, XmlNodeList node_collection, int collection_start_pos, bool check_child_tags)
        {
            for (int i = collection_start_pos; i < node_collection.Count; i++) {
                if(IsEqualTags(lookind_tag, (XmlElement)node_collection[i], check_child_tags))
                    return i - collection_start_pos;
            }
            return -1;
        }

        /// <summary>
        /// Name-only fallback with the same distance convention.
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
        /// Builds the 1-based rank suffix by counting siblings with the same name up to and
        /// including the given position. For children a,b,a, the third child gives [2] and the
        /// second gives [1].
        /// </summary>
        private static string TagNumInCollection(XmlNodeList list, int zero_based_pos_of_tag) {
            int count = 0;
            string element_name = list[zero_based_pos_of_tag].Name;
            for(int i = 0; i < list.Count && i <= zero_based_pos_of_tag; i++){
                XmlElement cur_elem = (XmlElement)list[i];
                if (cur_elem.Name == element_name)
                    count++;
            }
            return "[" + count.ToString("D") + "]";
        }

        /// <summary>
        /// Writes indented UTF-8 with an XML declaration. In this file the output only feeds
        /// OTPR_v1_2.DeserializeTag; it is not the canonical byte form.
        /// </summary>
        private static byte[] SerializeXml(XmlDocument doc) {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = false;
            settings.Encoding = System.Text.Encoding.UTF8;
            using (MemoryStream stream = new MemoryStream())
            using (XmlWriter writer = XmlWriter.Create(stream, settings)) {
                doc.Save(writer);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Replays one change block on a state. With no changes, the same instance comes back.
        /// Otherwise the state is serialized into a DOM, the ordered actions are applied in turn,
        /// and a fresh OTPR_v1_2 is read from the result, so the input object itself is not
        /// changed.
        /// </summary>
        private OTPR_v1_2 ApplyChanges(OTPR_v1_2 cumulative_otpr, BaseChange_v1_2 changes)
        {
            if (changes != null)
            {
                XmlDocument result = new XmlDocument();
                using (MemoryStream st = new MemoryStream(cumulative_otpr.Serialize(Encoding.UTF8)))
                    result.Load(st);
                // The order comes from CreateOrderedList, and each Apply returns the document the
                // next action works on.
                List<CorrectAction_v1_2> actions = changes.CreateOrderedList(true);
                foreach (CorrectAction_v1_2 action in actions)
                {
                    try
                    {
                        // A failing action is skipped without notice and the document keeps its
                        // state from before that action; the remaining actions still run.
                        result = action.Apply(result);
                    }
                    catch { }
                }
                //к сожалению, нам нужно пересоздать DOM-дерево, и создать его с корректным namespace
                //а всё потому, что без этого к каждой записи будет добавлен префикс
                string result_namespace = BaseChange_v1_2.GetNamespace(changes.GetType());
                // The tree is rebuilt only when the root namespace differs from the one tied to
                // the change type; otherwise it is saved as it is.
                if (result.DocumentElement.NamespaceURI != result_namespace)
                {
                    XmlDocument result_dom = CloneDocument(result, result_namespace);
                    result = result_dom;
                }
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = false;
                settings.OmitXmlDeclaration = false;
                settings.Encoding = System.Text.Encoding.UTF8;
                using (MemoryStream ms = new MemoryStream())
                using (XmlWriter writer = XmlWriter.Create(ms, settings))
                {
                    result.Save(writer);
                    OTPR_v1_2 resulted_otpr = OTPR_v1_2.Deserialize(ms.ToArray());
                    return resulted_otpr;
                }
            }
            return cumulative_otpr;
        }

        /// <summary>
        /// Rebuilds a document with the same element names and attributes, placing every element in
        /// new_namespace. Only elements and attributes are carried over, and xmlns attributes from
        /// the old tree are not copied.
        /// </summary>
        private XmlDocument CloneDocument(XmlDocument orig_dom, string new_namespace)
        {
            XmlDocument new_dom = new XmlDocument();
            new_dom.AppendChild(new_dom.CreateElement(orig_dom.DocumentElement.Name, new_namespace));
            CopyAttributes(new_dom, new_dom.DocumentElement, orig_dom.DocumentElement);
            CopyElements(new_dom, new_dom.DocumentElement, orig_dom.DocumentElement, new_namespace);
            return new_dom;
        }

        private void CopyElements(XmlDocument to_dom, XmlElement to_element, XmlElement from_element, string ns)
        {
            foreach (XmlElement child in from_element.ChildNodes)
            {
                XmlElement new_child = to_dom.CreateElement(child.Name, ns);
                to_element.AppendChild(new_child);
                CopyAttributes(to_dom, new_child, child);
                CopyElements(to_dom, new_child, child, ns);
            }
        }

        private void CopyAttributes(XmlDocument to_dom, XmlElement to_element, XmlElement from_element)
        {
            if (!from_element.HasAttributes)
                return;
            foreach (XmlAttribute attr in from_element.Attributes)
            {
                // Only the plain xmlns attribute is skipped; the copied attributes are created
                // without a namespace.
                if (attr.Name == "xmlns")
                    continue;
                XmlAttribute new_attr = to_dom.CreateAttribute(attr.Name);
                new_attr.Value = attr.Value;
                to_element.Attributes.Append(new_attr);
            }
        }

        /// <summary>
        /// Rebuilds the state that a previous document stands for; a missing document or missing
        /// data leaves the state unchanged. A base document ignores cumulative_otpr and starts from
        /// a copy of its own OTPR. Example: for a chain C→B→A, ToOTPR on C calls this with B. B
        /// recurses to A, which yields A's OTPR with A's changes; B's changes follow, and ToOTPR
        /// then adds C's.
        /// </summary>
        private OTPR_v1_2 ApplyChanges(OTPR_v1_2 cumulative_otpr, QualeNixDoc_v1_2 prev_doc)
        {
            if (prev_doc == null)
                return cumulative_otpr;
            if (prev_doc.data == null)
                return cumulative_otpr;
            if (prev_doc.data.OTPR != null)
            {
                //00193 - mutable object
                OTPR_v1_2 begin_data = OTPR_v1_2.Deserialize(prev_doc.data.OTPR.Serialize(Encoding.UTF8));
                return ApplyChanges(begin_data, prev_doc.data.changes);
                
            }
            else {
                // When a state is already given, this document's own prev_doc is not visited, and
                // its changes go straight onto that state.
                if (cumulative_otpr != null)
                {
                    OTPR_v1_2 new_otpr_1 = ApplyChanges(cumulative_otpr, prev_doc.data.changes);
                    return new_otpr_1;
                }
                // With no state yet, the chain below this document is replayed first and this
                // document's changes are applied on top.
                OTPR_v1_2 new_otpr_2 = ApplyChanges(cumulative_otpr, prev_doc.data.prev_doc);
                return ApplyChanges(new_otpr_2, prev_doc.data.changes);
            }
        }
}
}
