/*
 * Stores an OTPR history as a chain of documents and rebuilds states from it. Each document's data
 * either holds a full OTPR snapshot or points to the previous document, plus an optional change
 * set; ToOTPR and ToAllStatesOTPR walk down to the snapshot and replay change sets on the way back
 * up, each replay serializing the state into an XmlDocument, running its actions and deserializing
 * the result. GetChanges produces such a change set by diffing two states as DOM trees:
 * WriteChangesInTag pairs child elements in order, WriteChangesInAttributes compares attributes,
 * and both emit insert, delete and update actions addressed by paths like root/child[2]. AddChange
 * wraps a copy of the current document as the previous one of a new document.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{    
    /// <summary>
    /// Link in a document chain: data carries the state or the change step, and signature is stored
    /// beside it and read back through GetSignature.
    /// </summary>
    [XmlRoot(ElementName = "qualenix-doc", Namespace = "uz:rwc:document:1.13")]
    public class QualeNixDoc_v1_13 : QualeNixDoc
    {      
        [XmlElement(ElementName = "document-data", Namespace = "uz:rwc:document:1.13")]
        public DocumentData_v1_13 data = null;

        /// <summary>
        /// Written as an element; XmlSerializer stores a byte array as base64 text.
        /// </summary>
        [XmlElement(ElementName = "signature")]
        public byte[] signature = null;

        /// <summary>
        /// Reads a document from raw XML bytes; malformed input throws from the serializer.
        /// </summary>
        public static QualeNixDoc_v1_13 Deserialize(byte[] bytes)
        {
            XmlSerializer serializer = XmlParser.GetXmlSerializer(typeof(QualeNixDoc_v1_13), null);

            using (System.IO.MemoryStream memStream = new System.IO.MemoryStream(bytes))
            using (XmlReader xmlreader = new XmlTextReader(memStream) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })
            {
                return (QualeNixDoc_v1_13)serializer.Deserialize(xmlreader);
            }
        }

        /// <summary>
        /// Catches every exception, including the one a null array raises in MemoryStream, and
        /// returns null instead, so callers must check the result for null.
        /// </summary>
        public static QualeNixDoc_v1_13 DeserializeWithoutExceptions(byte[] bytes)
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
        /// Builds the change set that turns prev_doc into last_doc. The kind only picks which empty
        /// subclass gets filled; the actions come from a DOM diff in which the older state is the
        /// source and the newer state the destination.
        /// </summary>
        public static BaseChange_v1_13 GetChanges(OTPR_v1_13 prev_doc, OTPR_v1_13 last_doc, QualeNixDocChangeKind modification_kind)
        {
            BaseChange_v1_13 changes = null;

            switch (modification_kind)
            {
                case QualeNixDocChangeKind.Project:
                    changes = new ProjectChanges_v1_13();
                    break;
                case QualeNixDocChangeKind.Accept:
                    changes = new AcceptChanges_v1_13();
                    break;
                case QualeNixDocChangeKind.Resend:
                    changes = new ResendChanges_v1_13();
                    break;
                case QualeNixDocChangeKind.Arrive:
                    changes = new ArrivedChanges_v1_13();
                    break;
                case QualeNixDocChangeKind.Review:
                    changes = new ReviewedChanges_v1_13();
                    break;
                case QualeNixDocChangeKind.Uncredit:
                    changes = new UncreditChanges_v1_13();
                    break;
                case QualeNixDocChangeKind.Foreign:
                    changes = new ForeignChanges_v1_13();
                    break;
                case QualeNixDocChangeKind.Entered:
                    changes = new EnteredChanges_v1_13();
                    break;
                case QualeNixDocChangeKind.Exited:
                    changes = new ExitedChanges_v1_13();
                    break;
                // A kind outside the nine handled values throws before anything is serialized.
                default:
                    throw new Exception("Unknown kind of changes");
            }

            XmlDocument DOM_last = new XmlDocument();
            XmlDocument DOM_prev = new XmlDocument();

            // Both states are reparsed from their UTF-8 serialization so the diff works on element
            // and attribute nodes.
            using (MemoryStream memStream = new MemoryStream(last_doc.Serialize(UTF8Encoding.UTF8)))
                DOM_last.Load(memStream);

            using (MemoryStream memStream = new MemoryStream(prev_doc.Serialize(UTF8Encoding.UTF8)))
                DOM_prev.Load(memStream);

            // In the DOM the root's xmlns declaration is an attribute; removing it keeps the
            // attribute diff from reporting a namespace difference between two change kinds as an
            // update. ApplyChanges sets the namespace when replaying instead.
            if (DOM_last.DocumentElement.HasAttributes)
                DOM_last.DocumentElement.RemoveAttribute("xmlns");
            if (DOM_prev.DocumentElement.HasAttributes)
                DOM_prev.DocumentElement.RemoveAttribute("xmlns");

            // A null target makes the root's own name the first segment of every action path.
            WriteChangesInTag(changes, DOM_last.DocumentElement, DOM_prev.DocumentElement, null);

            return changes;
        }


        /// <summary>
        /// Starts a chain: the new data holds only the snapshot, with no previous document and no
        /// changes. The as cast leaves OTPR null when otpr is some other IOTPR implementation.
        /// </summary>
        public override void CreateNewData(IOTPR otpr)
        {
            this.data = new DocumentData_v1_13();
            this.data.OTPR = otpr as OTPR_v1_13;
        }

        
        /// <summary>
        /// Returns the latest state. With a snapshot, a serialize-and-deserialize copy gets this
        /// document's changes, so the stored snapshot is not altered; without one, the state of
        /// prev_doc is rebuilt first. Example: this → B → A with snapshot S in A gives S +
        /// A.changes + B.changes + this.changes.
        /// </summary>
        public override IOTPR ToOTPR()
        {
            if (data == null)
                return null;
            if (data.OTPR != null)
            {
                OTPR_v1_13 curr_otpr = OTPR_v1_13.Deserialize(data.OTPR.Serialize(UTF8Encoding.UTF8));
                return ApplyChanges(curr_otpr, data.changes);
            }
            else
            {
                OTPR_v1_13 cumulative = ApplyChanges(null, data.prev_doc);
                return ApplyChanges(cumulative, data.changes);
            }
        }

        /// <summary>
        /// Lists the states from the snapshot up to this document, oldest first; the list is empty
        /// when data is null.
        /// </summary>
        public override List<IOTPR> ToAllStatesOTPR()
        {
            List<IOTPR> result = new List<IOTPR>();

            if (data == null)
                return result;

            GetAllStatesDoc(ref result, this);

            return result;            
        }

        /// <summary>
        /// Recurses to the oldest document first, then each level on the way back appends the last
        /// list entry with its own changes applied. For this → B → A with snapshot S in A the list
        /// becomes [S, S + B.changes, S + B.changes + this.changes]; the snapshot document adds its
        /// OTPR copy without applying its own changes.
        /// </summary>
        private void GetAllStatesDoc(ref List<IOTPR> list, QualeNixDoc_v1_13 prev_doc)
        {
            if (prev_doc == null)
                return;

            if (prev_doc.data == null)
                return;

            // A document with a snapshot ends the descent; nothing below it is visited.
            if (prev_doc.data.OTPR != null)
            {
                OTPR_v1_13 curr_otpr = OTPR_v1_13.Deserialize(prev_doc.data.OTPR.Serialize(UTF8Encoding.UTF8));
                list.Add((IOTPR)curr_otpr);
                return;
            }

            if (prev_doc.data.prev_doc != null)
            {
                GetAllStatesDoc(ref list, prev_doc.data.prev_doc);
                // If the chain below ended without a snapshot, the list stays empty and this level
                // adds nothing either.
                if (list.Count > 0)
                {
                    OTPR_v1_13 result = ApplyChanges((OTPR_v1_13)list[list.Count - 1], prev_doc.data.changes);
                    list.Add((IOTPR)result);
                }
            }
        }

        /// <summary>
        /// Replays one change set onto a state and returns a new OTPR; with null changes the same
        /// instance comes back unchanged. Actions run in the order that CreateOrderedList(true)
        /// gives, on a DOM loaded from the state's UTF-8 serialization.
        /// </summary>
        private OTPR_v1_13 ApplyChanges(OTPR_v1_13 cumulative_otpr, BaseChange_v1_13 changes)
        {
            if (changes != null)
            {
                XmlDocument dom = new XmlDocument();
                using (MemoryStream document_data = new MemoryStream(cumulative_otpr.Serialize(UTF8Encoding.UTF8)))
                    dom.Load(document_data);

                List<CorrectAction_v1_13> queue = changes.CreateOrderedList(true);
                foreach (var change in queue)
                {
                    // An action that throws is skipped and the remaining ones still run, so a
                    // partly failing change set yields a partly updated state without any error.
                    try
                    {
                        dom = change.Apply(dom);
                    }
                    catch
                    {
                    }
                }

                // If the root is not in the namespace BaseChange_v1_13.GetNamespace returns for
                // this change type, the tree is rebuilt in that namespace, so the state takes the
                // namespace of its latest change kind, which DocumentData_v1_13 maps to its own
                // OTPR subclass.
                string changes_namespace = BaseChange_v1_13.GetNamespace(changes.GetType());
                if (dom.DocumentElement.NamespaceURI != changes_namespace)
                    dom = CloneDocument(dom, changes_namespace);

                // The edited DOM is written out with a declaration and read back to turn it into
                // an OTPR_v1_13 again.
                using (MemoryStream memStream = new MemoryStream())
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = false;
                    settings.OmitXmlDeclaration = false;
                    settings.Encoding = UTF8Encoding.UTF8;

                    using (XmlWriter writer = XmlWriter.Create(memStream, settings))
                    {
                        dom.Save(writer);
                        OTPR_v1_13 tmp = OTPR_v1_13.Deserialize(memStream.ToArray());

                        return tmp;
                    }
                }
            }

            return cumulative_otpr;
        }

        /// <summary>
        /// Rebuilds the tree with every element moved into new_namespace, keeping names and
        /// attributes other than xmlns. The copy walks elements only: each child node is cast to
        /// XmlElement, so a text or comment node would make the loop throw.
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
            foreach (XmlElement child_element in from_element.ChildNodes)
            {
                XmlElement new_child = to_dom.CreateElement(child_element.Name, ns);
                to_element.AppendChild(new_child);
                CopyAttributes(to_dom, new_child, child_element);
                CopyElements(to_dom, new_child, child_element, ns);
            }
        }

        private void CopyAttributes(XmlDocument to_dom, XmlElement to_element, XmlElement from_element)
        {
            if (!from_element.HasAttributes)
                return;

            foreach (XmlAttribute attr in from_element.Attributes)
            {
                // The old namespace declaration is dropped because the new element's namespace is
                // already set by CreateElement.
                if (attr.Name == "xmlns")
                    continue;

                XmlAttribute item = to_dom.CreateAttribute(attr.Name);
                item.Value = attr.Value;
                to_element.Attributes.Append(item);
            }
        }
       
        /// <summary>
        /// Rebuilds the state of prev_doc. A snapshot document restarts from a copy of its snapshot
        /// and ignores cumulative_otpr; otherwise a non-null cumulative_otpr gets prev_doc's
        /// changes directly, and a null one first descends to the earlier document.
        /// </summary>
        private OTPR_v1_13 ApplyChanges(OTPR_v1_13 cumulative_otpr, QualeNixDoc_v1_13 prev_doc)
        {
            if (prev_doc == null)
                return cumulative_otpr;

            if (prev_doc.data == null)
                return cumulative_otpr;

            if (prev_doc.data.OTPR != null)
            {
                OTPR_v1_13 curr_otpr = OTPR_v1_13.Deserialize(prev_doc.data.OTPR.Serialize(UTF8Encoding.UTF8));
                return ApplyChanges(curr_otpr, prev_doc.data.changes);
            }
            else
            {
                if (cumulative_otpr != null)
                {
                    OTPR_v1_13 result = ApplyChanges(cumulative_otpr, prev_doc.data.changes);
                    return result;
                }
                else
                {
                    OTPR_v1_13 cumulative = ApplyChanges(cumulative_otpr, prev_doc.data.prev_doc);
                    return ApplyChanges(cumulative, prev_doc.data.changes);
                }
            }
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException when changes is any other
        /// QualeNixDocChanges type.
        /// </summary>
        public override QualeNixDoc AddChange(QualeNixDocChanges changes, byte[] signature)
        {
            return AddChange((BaseChange_v1_13)changes, signature);
        }

        /// <summary>
        /// Returns a new document whose previous document is a serialize-and-deserialize copy of
        /// this one, so later edits to this instance do not reach the chain; this instance is not
        /// modified. The new data has no snapshot, so its state is rebuilt through prev_doc.
        /// </summary>
        public QualeNixDoc_v1_13 AddChange(BaseChange_v1_13 changes, byte[] signature)
        {
            QualeNixDoc_v1_13 updated_doc = new QualeNixDoc_v1_13();
            updated_doc.data = new DocumentData_v1_13();
            updated_doc.data.OTPR = null;
            updated_doc.data.prev_doc = QualeNixDoc_v1_13.Deserialize(this.Serialize(UTF8Encoding.UTF8));
            updated_doc.data.changes = changes;
            updated_doc.signature = signature;

            return updated_doc;
        }

        /// <summary>
        /// Requires data: a document with null data throws here.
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
        /// A change set's Operation wins; without one comes the previous document's state, and with
        /// neither the snapshot's own State, which needs data.OTPR to be set. Null data counts as
        /// Project.
        /// </summary>
        protected override QualeNixDocChangeKind GetState()
        {
            if (data == null)
                return QualeNixDocChangeKind.Project;
            else
            {
                if (data.changes == null)
                {
                    if (data.prev_doc == null)
                        return data.OTPR.State;
                    else
                        return data.prev_doc.State;
                }
                else
                    return data.changes.Operation;
            }
        }
        
        protected override void SetSignature(byte[] signature)
        {
            this.signature = signature;
        }

        /// <summary>
        /// Diffs source (older) against destination (newer) element trees and adds actions to
        /// changes. The pair's attributes are compared first, then the children are walked with two
        /// cursors; target is the path of this pair and is null only for the roots, where the
        /// source name is used.
        /// </summary>
        public static void WriteChangesInTag(BaseChange_v1_13 changes, System.Xml.XmlElement destination, System.Xml.XmlElement source, string target)
        {
            WriteChangesInAttributes(changes, destination, source, target);
            if (!source.HasChildNodes && !destination.HasChildNodes)
                return;

            // Each pass advances at least one cursor, so the loop ends after at most the sum of
            // both child counts.
            int child_src = 0, child_dest = 0;
            while(child_src < source.ChildNodes.Count || child_dest < destination.ChildNodes.Count)
            {
                // Destination children used up: each remaining source child becomes a delete.
                // Deletes are inserted at the front of the list, so among deletes the last one
                // found comes first, while inserts and attribute actions are appended in the order
                // found.
                if (child_dest >= destination.ChildNodes.Count && child_src < source.ChildNodes.Count)
                {
                    DeleteAction_v1_13 action = new DeleteAction_v1_13();
                    if (target == null)
                        action.target = source.Name;
                    else
                        action.target = target;
                    // A child is named by its tag and its 1-based rank among same-named siblings,
                    // counted in the source list for deletes and in the destination list for
                    // inserts.
                    action.target = action.target + "/" + source.ChildNodes[child_src].Name + TagNumInCollection(source.ChildNodes, child_src);
                    if (changes.actions == null)
                        changes.actions = new List<CorrectAction_v1_13>();
                    changes.actions.Insert(0, action);
                    child_src++;
                }
                else if (child_src >= source.ChildNodes.Count && child_dest < destination.ChildNodes.Count)
                {
                    InsertAction_v1_13 action = new InsertAction_v1_13();
                    if (target == null)
                        action.target = destination.Name;
                    else
                        action.target = target;
                    action.target = action.target + "/" + destination.ChildNodes[child_dest].Name + TagNumInCollection(destination.ChildNodes, child_dest);
                    action.data = XmlElement2OTPRTag((XmlElement)destination.ChildNodes[child_dest]);
                    if (changes.actions == null)
                        changes.actions = new List<CorrectAction_v1_13>();
                    changes.actions.Add(action);
                    child_dest++;
                }
                else
                {
                    XmlElement element_from_source = (XmlElement)source.ChildNodes[child_src];
                    XmlElement element_from_dest = (XmlElement)destination.ChildNodes[child_dest];

                    // Tags with the same name are paired and recursed into whether or not their
                    // attributes match; the attribute diff in the recursion records any
                    // difference.
                    if (IsEqualTags(element_from_source, element_from_dest, false))
                    {
                        string new_target = target == null ? source.Name : target;
                        new_target = new_target + "/";
                        new_target = new_target + element_from_source.Name + TagNumInCollection(source.ChildNodes, child_src);

                        WriteChangesInTag(changes, element_from_dest, element_from_source, new_target);
                        child_src++;
                        child_dest++;
                    }
                    else if (element_from_source.Name == element_from_dest.Name)
                    {
                        string new_target = target == null ? source.Name : target;
                        new_target = new_target + "/";
                        new_target = new_target + element_from_source.Name + TagNumInCollection(source.ChildNodes, child_src);

                        WriteChangesInTag(changes, element_from_dest, element_from_source, new_target);
                        child_src++;
                        child_dest++;
                    }
                    else
                    {
                        // Names differ, so look ahead in the destination for a tag equal to the
                        // source child, then for any tag with its name. Offset 0 can't occur
                        // because the tag at child_dest has another name, so a positive offset
                        // means found. Example: source [x, y], destination [x, z, y]: at y against
                        // z the offset is 1, z is inserted as root/z[1], and both cursors then
                        // meet at y.
                        int found_in_dest = FindTag(element_from_source, destination.ChildNodes, child_dest);
                        if (found_in_dest == -1 )
                            found_in_dest = FindTagByName(element_from_source.Name, destination.ChildNodes, child_dest);
                        if (found_in_dest > 0)
                        {
                            for (int i=0; i<found_in_dest; i++)
                            {
                                InsertAction_v1_13 action = new InsertAction_v1_13();
                                if (target == null)
                                    action.target = destination.Name;
                                else
                                    action.target = target;
                                action.target = action.target + "/" + ((XmlElement)destination.ChildNodes[child_dest + i]).Name + TagNumInCollection(destination.ChildNodes, child_dest + i);
                                action.data = XmlElement2OTPRTag((XmlElement)destination.ChildNodes[child_dest + i]);
                                if (changes.actions == null)
                                    changes.actions = new List<CorrectAction_v1_13>();
                                changes.actions.Add(action);
                            }
                            child_dest += found_in_dest;
                        }
                        else
                        {
                            // No later match: the source child counts as removed, and the
                            // destination cursor stays in place.
                            DeleteAction_v1_13 action = new DeleteAction_v1_13();
                            if (target == null)
                                action.target = source.Name;
                            else
                                action.target = target;
                            action.target = action.target + "/" + ((XmlElement)source.ChildNodes[child_src]).Name + TagNumInCollection(source.ChildNodes, child_src);
                            if (changes.actions == null)
                                changes.actions = new List<CorrectAction_v1_13>();
                            changes.actions.Insert(0,action);

                            child_src++;
                        }
                    }
                }              
            }
        }        
        
        /// <summary>
        /// Attribute difference found while walking; only the subclass marks whether it goes into
        /// the delete or the update action, and the base type itself is never recorded.
        /// </summary>
        class ModifiedAttribute
        {
            internal string name;
            internal string value;
        }

        class UpdatedAttribute : ModifiedAttribute
        {

        }

        class DeletedAttribute : ModifiedAttribute
        {

        }

        /// <summary>
        /// Compares attributes by position with the same two-cursor scheme as WriteChangesInTag and
        /// emits at most one delete and one update action for the element. New and changed
        /// attributes are both updates carrying the new value; removed ones are deletes carrying
        /// the old value. Example: source a=1 b=2 against destination a=1 c=3 gives delete b=2 and
        /// update c=3, both aimed at this element's path.
        /// </summary>
        private static void WriteChangesInAttributes(BaseChange_v1_13 changes, System.Xml.XmlElement destination, System.Xml.XmlElement source, string target)
        {
            if (!source.HasAttributes && !destination.HasAttributes)
                return;

            List<ModifiedAttribute> modified_attributes = new List<ModifiedAttribute>();
            
            int attr_src = 0, attr_dest = 0;

            while (attr_src < source.Attributes.Count || attr_dest < destination.Attributes.Count)
            {
                if (attr_dest >= destination.Attributes.Count && attr_src < source.Attributes.Count)
                {
                    DeletedAttribute deleted_attribute = new DeletedAttribute();
                    deleted_attribute.name = source.Attributes[attr_src].Name;
                    deleted_attribute.value = source.Attributes[attr_src].Value;
                    modified_attributes.Add(deleted_attribute);
                    attr_src++;
                }
                else if (attr_src >= source.Attributes.Count && attr_dest < destination.Attributes.Count)
                {
                    UpdatedAttribute updated_attribute = new UpdatedAttribute();
                    updated_attribute.name = destination.Attributes[attr_dest].Name;
                    updated_attribute.value = destination.Attributes[attr_dest].Value;
                    modified_attributes.Add(updated_attribute);
                    attr_dest++;
                }
                else if (source.Attributes[attr_src].Name == destination.Attributes[attr_dest].Name)
                {
                    if (source.Attributes[attr_src].Value != destination.Attributes[attr_dest].Value)
                    {
                        UpdatedAttribute updated_attribute = new UpdatedAttribute();
                        updated_attribute.name = destination.Attributes[attr_dest].Name;
                        updated_attribute.value = destination.Attributes[attr_dest].Value;
                        modified_attributes.Add(updated_attribute);
                    }
                    attr_src++;
                    attr_dest++;
                }
                else
                {
                    // Offset 0 can't occur because the names at the cursors differ; a positive
                    // offset means the source attribute appears later, so the destination
                    // attributes before it are treated as new.
                    int found_in_dest = FindAttr(source.Attributes[attr_src].Name, destination.Attributes, attr_dest);
                    if (found_in_dest > 0)
                    {
                        for (int i = 0; i < found_in_dest; i++)
                        {
                            UpdatedAttribute updated_attribute = new UpdatedAttribute();
                            updated_attribute.name = destination.Attributes[attr_dest + i].Name;
                            updated_attribute.value = destination.Attributes[attr_dest + i].Value;
                            modified_attributes.Add(updated_attribute);
                        }
                        attr_dest += found_in_dest;
                    }
                    else
                    {
                        DeletedAttribute deleted_attribute = new DeletedAttribute();
                        deleted_attribute.name = source.Attributes[attr_src].Name;
                        deleted_attribute.value = source.Attributes[attr_src].Value;
                        modified_attributes.Add(deleted_attribute);
                        attr_src++;
                    }
                }
            }

            // Each kind is gathered as attributes on a bare element named like the source element,
            // which DeserializeTag then turns into the action's data.
            XmlDocument delete_doc = new XmlDocument();
            XmlDocument update_doc = new XmlDocument();
            delete_doc.AppendChild(delete_doc.CreateElement(source.Name));
            update_doc.AppendChild(update_doc.CreateElement(source.Name));

            foreach (ModifiedAttribute modified_attribute in modified_attributes)
            {
                if (modified_attribute.GetType() == typeof(DeletedAttribute))
                {
                    XmlAttribute item = delete_doc.CreateAttribute(modified_attribute.name);
                    item.Value = modified_attribute.value;
                    delete_doc.DocumentElement.Attributes.Append(item);
                }
                else if (modified_attribute.GetType() == typeof(UpdatedAttribute))
                {
                    XmlAttribute item = update_doc.CreateAttribute(modified_attribute.name);
                    item.Value = modified_attribute.value;
                    update_doc.DocumentElement.Attributes.Append(item);
                }
            }

            // An action is added only when it holds at least one attribute, so an element whose
            // attributes all match contributes nothing here.
            if (delete_doc.DocumentElement.HasAttributes)
            {
                DeleteAction_v1_13 action = new DeleteAction_v1_13();
                action.target = target == null ? source.Name : target;                
                action.data = OTPR_v1_13.DeserializeTag(SerializeXml(delete_doc));
                if (changes.actions == null)
                    changes.actions = new List<CorrectAction_v1_13>();
                changes.actions.Add(action);
            }

            if (update_doc.DocumentElement.HasAttributes)
            {
                UpdateAction_v1_13 action = new UpdateAction_v1_13();
                action.target = target == null ? source.Name : target;
                action.data = OTPR_v1_13.DeserializeTag(SerializeXml(update_doc));                
                if (changes.actions == null)
                    changes.actions = new List<CorrectAction_v1_13>();
                changes.actions.Add(action);
            }
        }

        /// <summary>
        /// Copies an element subtree into a fresh document without namespaces and parses it as an
        /// OTPR tag; only element names and attributes are carried over.
        /// </summary>
        internal static BaseOTPRTag_v1_13 XmlElement2OTPRTag(XmlElement element)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement new_elem = (XmlElement)doc.AppendChild(doc.CreateElement(element.Name));
            XmlElement2OTPRTag(element, new_elem, doc);

            return OTPR_v1_13.DeserializeTag(SerializeXml(doc));
        }

        /// <summary>
        /// Compares name and attributes by position, so the same attributes in another order count
        /// as different; two elements without attributes are equal when names match. Children are
        /// compared only when check_child_tags is true, and every call in this file passes false,
        /// directly or through FindTag's default.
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

            for (int i=0; i<elem1.Attributes.Count; i++)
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

                for(int i = 0; i<elem2.ChildNodes.Count;i++)
                {
                    if (!IsEqualTags((XmlElement)elem1.ChildNodes[i], (XmlElement)elem2.ChildNodes[i], check_child_tags))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Recursive copy that creates every element without a namespace; child nodes are cast to
        /// XmlElement, so a text node would throw.
        /// </summary>
        private static void XmlElement2OTPRTag(XmlElement element, XmlElement new_tag, XmlDocument new_doc)
        {
            if (element.HasAttributes)
            {
                foreach (XmlAttribute attr in element.Attributes)
                {
                    XmlAttribute item = new_doc.CreateAttribute(attr.Name);
                    item.Value = attr.Value;
                    new_tag.Attributes.Append(item);
                }
            }

            if(element.HasChildNodes)
            {
                foreach (XmlElement child_element in element.ChildNodes)
                {
                    XmlElement new_child = new_doc.CreateElement(child_element.Name);
                    new_tag.AppendChild(new_child);
                    XmlElement2OTPRTag(child_element, new_child, new_doc);
                }
            }
        }


        
        /// <summary>
        /// Returns the offset from collection_start_pos, not the absolute index, or -1 when the
        /// name is absent; callers add the offset to their cursor.
        /// </summary>
        private static int FindAttr(string looking_attr_name, XmlAttributeCollection xmlAttributeCollection, int collection_start_pos)
        {
            for (int i = collection_start_pos; i < xmlAttributeCollection.Count; i++)
            {
                if (xmlAttributeCollection[i].Name == looking_attr_name)
                {
                    return i - collection_start_pos;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same offset convention, matching with IsEqualTags.
        /// </summary>
        private static int FindTag(XmlElement lookind_tag, XmlNodeList node_collection, int collection_start_pos, bool check_child_tags = false)
        {
            for(int i = collection_start_pos;i<node_collection.Count;i++)
            {
                if (IsEqualTags(lookind_tag, (XmlElement)node_collection[i], check_child_tags))
                {
                    return i - collection_start_pos;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same offset convention, matching by name only.
        /// </summary>
        private static int FindTagByName(string looking_tag, XmlNodeList node_collection, int collection_start_pos )
        {
            for (int i = collection_start_pos; i < node_collection.Count; i++)
            {
                if (looking_tag == node_collection[i].Name)
                {
                    return i - collection_start_pos;
                }
            }
            return -1;
        }

        /// <summary>
        /// Gives the 1-based rank of the tag among same-named elements up to and including its
        /// position, as "[n]". Example: children a, b, a give "[2]" at position 2 and "[1]" at
        /// position 1.
        /// </summary>
        private static string TagNumInCollection(XmlNodeList list, int zero_based_pos_of_tag)
        {
            int found_count = 0;
            string tag_name = list[zero_based_pos_of_tag].Name;
            for (int i = 0; i < list.Count && i <= zero_based_pos_of_tag; i++)
            {
                XmlElement elem = ((XmlElement)list[i]);

                if (elem.Name == tag_name)
                    found_count++;
            }
            return "[" + found_count.ToString("D") + "]";
        }

        /// <summary>
        /// Writes an indented UTF-8 document with a declaration and no byte-order mark, used as
        /// input for OTPR_v1_13.DeserializeTag.
        /// </summary>
        private static byte[] SerializeXml(XmlDocument doc)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = false;
            settings.Encoding = new UTF8Encoding(false);

            using (MemoryStream memStream = new MemoryStream())
            using (XmlWriter writer = XmlWriter.Create(memStream, settings))
            {
                doc.Save(writer);
                return memStream.ToArray();
            }
        }        
    }
}
