/*
 * Stores a signed document as a chain: the first link holds a full OTPR snapshot, and each later
 * link wraps a copy of the previous document plus a set of XML edit actions. ToOTPR rebuilds the
 * current state by descending to the snapshot and replaying each link's actions on the way back
 * out. GetChanges produces those actions by serializing two OTPR states to XmlDocument and walking
 * both trees side by side. It records tag deletes, tag inserts and attribute deletes or updates,
 * each with a slash-separated target such as OTPR/item[2]. AddChange extends the chain by
 * returning a new document rather than modifying this one, and DocumentData_v1_5 is the payload
 * whose CanonicalSerialize bytes GetCanonicalData returns.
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
    /// Root element of every link in the chain; the same element name also appears nested inside
    /// document-data as prev_doc.
    /// </summary>
    [XmlRoot("qualenix-doc", Namespace = "uz:rwc:document:1.5")]
    public class QualeNixDoc_v1_5 : QualeNixDoc
    {
        /// <summary>
        /// Payload of this link: either an OTPR snapshot or a previous document plus changes. It
        /// stays null until CreateNewData or AddChange fills it, and most getters treat null as an
        /// empty document.
        /// </summary>
        [XmlElement("document-data", Namespace = "uz:rwc:document:1.5")]
        public DocumentData_v1_5 data;

        /// <summary>
        /// Kept outside data, so the canonical bytes of this link never cover its own signature,
        /// while a nested prev_doc carries its signature into the enclosing link's canonical bytes.
        /// XmlSerializer writes the array as base64 text.
        /// </summary>
        [XmlElement("signature")]
        public byte[] signature;

        /// <summary>
        /// Parses bytes with XmlSerializer; malformed input or a root that doesn't match this type
        /// surfaces as an exception.
        /// </summary>
        public static QualeNixDoc_v1_5 Deserialize(byte[] bytes)
        {
            XmlSerializer xs = new XmlSerializer(typeof(QualeNixDoc_v1_5));
            using (MemoryStream ms = new MemoryStream(bytes))
            using (XmlTextReader xtr = new XmlTextReader(ms))
            {
                // With no resolver, external DTDs and entities referenced by the input are not
                // fetched.
                xtr.XmlResolver = null;
                QualeNixDoc_v1_5 doc = (QualeNixDoc_v1_5)xs.Deserialize(xtr);
                return doc;
            }
        }

        /// <summary>
        /// Same as Deserialize, except that any exception, including the one from null bytes,
        /// becomes a null return, so callers must check for null.
        /// </summary>
        public static QualeNixDoc_v1_5 DeserializeWithoutExceptions(byte[] bytes)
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
        /// Record of one attribute difference found by WriteChangesInAttributes; the exact subclass
        /// decides whether the name/value pair goes into the Delete or the Update action.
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

        /// <summary>
        /// Diffs prev_doc (old) against last_doc (new) and returns a change container of the
        /// requested kind, whose actions turn the old XML into the new one. The kind only picks the
        /// container type; the diff itself is the same for every kind.
        /// </summary>
        public static BaseChange_v1_5 GetChanges(OTPR_v1_5 prev_doc, OTPR_v1_5 last_doc, QualeNixDocChangeKind modification_kind)
        {
            BaseChange_v1_5 changes;
            switch (modification_kind)
            {
                case QualeNixDocChangeKind.Project: changes = new ProjectChanges_v1_5(); break;
                case QualeNixDocChangeKind.Accept: changes = new AcceptChanges_v1_5(); break;
                case QualeNixDocChangeKind.Resend: changes = new ResendChanges_v1_5(); break;
                case QualeNixDocChangeKind.Arrive: changes = new ArrivedChanges_v1_5(); break;
                case QualeNixDocChangeKind.Review: changes = new ReviewedChanges_v1_5(); break;
                case QualeNixDocChangeKind.Uncredit: changes = new UncreditChanges_v1_5(); break;
                case QualeNixDocChangeKind.Foreign: changes = new ForeignChanges_v1_5(); break;
                case QualeNixDocChangeKind.Entered: changes = new EnteredChanges_v1_5(); break;
                case QualeNixDocChangeKind.Exited: changes = new ExitedChanges_v1_5(); break;
                default: throw new Exception("Unknown kind of changes");
            }

            // Both states are round-tripped through UTF-8 bytes so the diff works on the DOM
            // rather than on the object model.
            XmlDocument xml_last_doc = new XmlDocument();
            XmlDocument xml_prev_doc = new XmlDocument();
            using (MemoryStream ms = new MemoryStream(last_doc.Serialize(Encoding.UTF8)))
            {
                xml_last_doc.Load(ms);
            }
            using (MemoryStream ms = new MemoryStream(prev_doc.Serialize(Encoding.UTF8)))
            {
                xml_prev_doc.Load(ms);
            }

            // fix
            if (xml_last_doc.DocumentElement.HasAttributes)
                xml_last_doc.DocumentElement.RemoveAttribute("xmlns");
            if (xml_prev_doc.DocumentElement.HasAttributes)
                xml_prev_doc.DocumentElement.RemoveAttribute("xmlns");

            // The root xmlns declarations were removed above, so WriteChangesInAttributes never
            // compares them as plain attributes. last_doc is the destination and prev_doc the
            // source, and a null target makes the root's own name the first segment of every
            // action path.
            WriteChangesInTag(changes, xml_last_doc.DocumentElement, xml_prev_doc.DocumentElement, null);
            return changes;
        }

        /// <summary>
        /// Starts a chain link holding a full snapshot. The as cast leaves OTPR null if otpr is not
        /// an OTPR_v1_5.
        /// </summary>
        public override void CreateNewData(IOTPR otpr)
        {
            this.data = new DocumentData_v1_5();
            this.data.OTPR = otpr as OTPR_v1_5;
        }

        /// <summary>
        /// Rebuilds the state this link represents; returns null when data is unset.
        /// </summary>
        public override IOTPR ToOTPR()
        {
            if (data == null)
                return null;
            if (data.OTPR != null)
            {
                // ApplyChanges returns its input untouched when changes is null, so this
                // round-trip copy keeps callers from receiving the stored OTPR object itself.
                OTPR_v1_5 clone = OTPR_v1_5.Deserialize(data.OTPR.Serialize(Encoding.UTF8));
                return ApplyChanges(clone, data.changes);
            }
            else
            {
                // A null accumulator makes ApplyChanges descend to the snapshot link. Its result
                // is the previous state, onto which this link's own changes go next.
                OTPR_v1_5 prev_otpr = ApplyChanges(null, data.prev_doc);
                return ApplyChanges(prev_otpr, data.changes);
            }
        }

        /// <summary>
        /// Always throws; intermediate states cannot be listed through this type.
        /// </summary>
        public override List<IOTPR> ToAllStatesOTPR()
        {
            throw new Exception("method 'ToAllStatesOTPR' is not implemented.");
        }

        /// <summary>
        /// Direct cast: a QualeNixDocChanges that is not a BaseChange_v1_5 throws
        /// InvalidCastException.
        /// </summary>
        public override QualeNixDoc AddChange(QualeNixDocChanges changes, byte[] signature)
        {
            return AddChange((BaseChange_v1_5)changes, signature);
        }

        /// <summary>
        /// Returns a new link and leaves this document unchanged. The serialize/deserialize round
        /// trip gives the new link its own deep copy of this document, signature included, so later
        /// edits to this object don't reach the chain.
        /// </summary>
        public QualeNixDoc_v1_5 AddChange(BaseChange_v1_5 changes, byte[] signature)
        {
            QualeNixDoc_v1_5 doc = new QualeNixDoc_v1_5();
            doc.data = new DocumentData_v1_5();
            // A null OTPR is what sends ToOTPR and GetState down the prev_doc path.
            doc.data.OTPR = null;
            doc.data.prev_doc = Deserialize(Serialize(Encoding.UTF8));
            doc.data.changes = changes;
            doc.signature = signature;

            return doc;
        }

        #region QualeNixDoc methods
        /// <summary>
        /// Bytes of the payload only; the outer signature field is not part of them.
        /// </summary>
        protected override byte[] GetCanonicalData()
        {
            return data.CanonicalSerialize();
        }

        protected override QualeNixDocChanges GetChanges()
        {
            if (this.data == null)
                return null;
            return this.data.changes;
        }

        protected override QualeNixDoc GetPrevDoc()
        {
            if (this.data == null)
                return null;
            return this.data.prev_doc;
        }

        protected override byte[] GetSignature()
        {
            return this.signature;
        }

        /// <summary>
        /// Reports the kind of the latest step. No data counts as Project; a link without changes
        /// reports its snapshot's State, or the previous document's State when it has one;
        /// otherwise the changes' Operation wins.
        /// </summary>
        protected override QualeNixDocChangeKind GetState()
        {
            if (this.data == null)
                return QualeNixDocChangeKind.Project;
            if (this.data.changes == null)
            {
                if (this.data.prev_doc == null)
                {
                    // Reached only for a link with neither changes nor prev_doc, so OTPR must be
                    // set here.
                    return this.data.OTPR.State;
                }
                return this.data.prev_doc.State;
            }
            return this.data.changes.Operation;
        }

        protected override void SetSignature(byte[] signature)
        {
            this.signature = signature;
        }
        #endregion

        #region FUNCTIONS FOR GENERATING CHANGIN DOCUMENT

        /// <summary>
        /// Replays one change set on the XML form of cumulative_otpr and parses the result back
        /// into a new OTPR_v1_5. With null changes it returns cumulative_otpr as is, even when
        /// null; otherwise cumulative_otpr must be non-null.
        /// </summary>
        private OTPR_v1_5 ApplyChanges(OTPR_v1_5 cumulative_otpr, BaseChange_v1_5 changes)
        {
            if (changes != null)
            {
                XmlDocument xml_doc = new XmlDocument();
                using (MemoryStream ms = new MemoryStream(cumulative_otpr.Serialize(Encoding.UTF8)))
                    xml_doc.Load(ms);

                // Actions run in the order CreateOrderedList(true) returns, each one receiving the
                // document produced by the one before.
                List<CorrectAction_v1_5> c_actions = changes.CreateOrderedList(true);
                foreach (CorrectAction_v1_5 action in c_actions)
                {
                    // A failing action is skipped rather than aborting the replay, so the later
                    // actions still run on the last document that was produced.
                    try
                    {
                        xml_doc = action.Apply(xml_doc);
                    }
                    catch { }
                }

                // fix for invalid namespaces
                string namespc = BaseChange_v1_5.GetNamespace(changes.GetType());
                // GetNamespace maps the change's runtime type to a namespace. When the replayed
                // root is in a different one, the whole tree is rebuilt in that namespace before
                // parsing.
                if (xml_doc.DocumentElement.NamespaceURI != namespc)
                {
                    XmlDocument clone_doc = this.CloneDocument(xml_doc, namespc);
                    xml_doc = clone_doc;
                }

                // Written unindented with an XML declaration; Encoding.UTF8 also puts a byte order
                // mark at the start of the stream.
                XmlWriterSettings writer_settings = new XmlWriterSettings();
                writer_settings.Indent = false;
                writer_settings.OmitXmlDeclaration = false;
                writer_settings.Encoding = Encoding.UTF8;
                using (MemoryStream ms = new MemoryStream())
                using (XmlWriter x_writer = XmlWriter.Create(ms, writer_settings))
                {
                    xml_doc.Save(x_writer);
                    return OTPR_v1_5.Deserialize(ms.ToArray());
                }
            }
            return cumulative_otpr;
        }

        /// <summary>
        /// Rebuilds the tree with every element placed in new_namespace, keeping qualified names
        /// and attribute values. Children are walked as XmlElement, so the tree is expected to hold
        /// elements and attributes only, and no text is carried over.
        /// </summary>
        private XmlDocument CloneDocument(XmlDocument orig_dom, string new_namespace)
        {
            XmlDocument clone = new XmlDocument();
            clone.AppendChild(clone.CreateElement(orig_dom.DocumentElement.Name, new_namespace));
            CopyAttributes(clone, clone.DocumentElement, orig_dom.DocumentElement);
            CopyElements(clone, clone.DocumentElement, orig_dom.DocumentElement, new_namespace);
            return clone;
        }

        private void CopyElements(XmlDocument to_dom, XmlElement to_element, XmlElement from_element, string ns)
        {
            foreach (XmlElement elem in from_element.ChildNodes)
            {
                XmlElement new_elem = to_dom.CreateElement(elem.Name, ns);
                to_element.AppendChild(new_elem);
                CopyAttributes(to_dom, new_elem, elem);
                CopyElements(to_dom, new_elem, elem, ns);
            }
        }

        /// <summary>
        /// Copies attributes by qualified name and value. Only the exact name xmlns is skipped, so
        /// the old default namespace declaration doesn't reappear on the rebuilt element.
        /// </summary>
        private void CopyAttributes(XmlDocument to_dom, XmlElement to_element, XmlElement from_element)
        {
            if (!from_element.HasAttributes)
                return;
            foreach (XmlAttribute attr in from_element.Attributes)
            {
                if (attr.Name == "xmlns")
                    continue;
                XmlAttribute new_attr = to_dom.CreateAttribute(attr.Name);
                new_attr.Value = attr.Value;
                to_element.Attributes.Append(new_attr);
            }
        }

        /// <summary>
        /// Walks the prev_doc chain recursively. A snapshot link ignores the accumulator and
        /// restarts from a copy of its OTPR plus its own changes. Trace for ToOTPR on C, whose prev
        /// is B, whose prev is A holding snapshot P: the call (null, B) recurses into (null, A),
        /// which returns a copy of P with A's changes. B's changes are applied to that, and ToOTPR
        /// then applies C's.
        /// </summary>
        private OTPR_v1_5 ApplyChanges(OTPR_v1_5 cumulative_otpr, QualeNixDoc_v1_5 prev_doc)
        {
            // базовый случай
            if (prev_doc == null)
                return cumulative_otpr;
            if (prev_doc.data == null)
                return cumulative_otpr;

            if (prev_doc.data.OTPR != null)
            {
                // если дошли до проекта, то работаем с объектной моделью XmlDocument
                // т.к. описанные классы имеют сигнатуры и могут повредиться при работе в приведенном коде,
                // поэтому клонируем объект и работаем с клоном
                OTPR_v1_5 clone_otpr = OTPR_v1_5.Deserialize(prev_doc.data.OTPR.Serialize(Encoding.UTF8));
                return ApplyChanges(clone_otpr, prev_doc.data.changes);
            }
            else
            {
                // With an accumulator already built, the previous link's changes are applied on
                // top without descending further.
                if (cumulative_otpr != null)
                    return ApplyChanges(cumulative_otpr, prev_doc.data.changes);
                else
                {
                    OTPR_v1_5 new_curr_otpr = ApplyChanges(cumulative_otpr, prev_doc.data.prev_doc);
                    return ApplyChanges(new_curr_otpr, prev_doc.data.changes);
                }
            }
        }
        #endregion

        #region  METHODS FOR COMPARE XML-DOCUMENTS

        /// <summary>
        /// Compares source (older) and destination (newer) and appends actions to changes. The
        /// attributes of the pair are diffed first. Then cursor i over source children and cursor j
        /// over destination children advance together, matching children by name or by look-ahead.
        /// target is the slash path of this pair from the root, or null at the root.
        /// </summary>
        public static void WriteChangesInTag(BaseChange_v1_5 changes, XmlElement destination, XmlElement source, string target)
        {
            WriteChangesInAttributes(changes, destination, source, target);

            // Leaf pair: there is nothing to walk below.
            if (!source.HasChildNodes && !destination.HasChildNodes)
                return;

            int i = 0, j = 0;
            while (i < source.ChildNodes.Count || j < destination.ChildNodes.Count)
            {
                // Destination is exhausted, so each remaining source child is deleted.
                if ((j >= destination.ChildNodes.Count) && (i < source.ChildNodes.Count))
                {
                    DeleteAction_v1_5 action = new DeleteAction_v1_5();
                    action.target = (target != null ? target : source.Name);
                    action.target += "/" + source.ChildNodes[i].Name + TagNumInCollection(source.ChildNodes, i);
                    if (changes.actions == null)
                        changes.actions = new List<CorrectAction_v1_5>();
                    // Tag deletions are prepended, so each one precedes every action recorded
                    // before it, and later deletions come first; for example, one for item[2] ends
                    // up ahead of one for item[1].
                    changes.actions.Insert(0, action);
                    i++;
                    continue;
                }
                // Source is exhausted, so each remaining destination child is inserted with a copy
                // of its subtree as data, numbered by its position in destination.
                if ((i >= source.ChildNodes.Count) && (j < destination.ChildNodes.Count))
                {
                    InsertAction_v1_5 action = new InsertAction_v1_5();
                    action.target = (target != null ? target : destination.Name);
                    action.target += "/" + destination.ChildNodes[j].Name + TagNumInCollection(destination.ChildNodes, j);
                    action.data = XmlElement2OTPRTag((XmlElement)destination.ChildNodes[j]);
                    if (changes.actions == null)
                        changes.actions = new List<CorrectAction_v1_5>();
                    changes.actions.Add(action);
                    j++;
                    continue;
                }
                XmlElement source_elem = (XmlElement)source.ChildNodes[i];
                XmlElement dest_elem = (XmlElement)destination.ChildNodes[j];
                // Equal here means same name and the same attributes in the same order. Children
                // are not compared, so the pair is recursed into to find their differences.
                if (IsEqualTags(source_elem, dest_elem, false))
                {
                    string new_target = target != null ? target : source.Name;
                    new_target += "/";
                    new_target += source_elem.Name + TagNumInCollection(source.ChildNodes, i);
                    WriteChangesInTag(changes, dest_elem, source_elem, new_target);
                    i++;
                    j++;
                    continue;
                }

                // Same name but different attributes: still treated as the same element, and the
                // recursion records the attribute update.
                if (source_elem.Name == dest_elem.Name)
                {
                    string new_target = target != null ? target : source.Name;
                    new_target += "/";
                    new_target += source_elem.Name + TagNumInCollection(source.ChildNodes, i);
                    WriteChangesInTag(changes, dest_elem, source_elem, new_target);
                    i++;
                    j++;
                    continue;
                }

                // Looks ahead in destination for the source child, first as an exact tag match,
                // then by name alone. Offset 0 cannot occur, since both checks above already
                // failed at j. Example: source [a,c], destination [a,b,c]: at i=1, j=1, c is found
                // at offset 1, so b is inserted and j moves on to c.
                int next_num_elements = FindTag(source_elem, destination.ChildNodes, j, false);
                if (next_num_elements == -1)
                    next_num_elements = FindTagByName(source_elem.Name, destination.ChildNodes, j);
                if (next_num_elements > 0)
                {
                    for (int k = 0; k < next_num_elements; k++)
                    {
                        InsertAction_v1_5 action = new InsertAction_v1_5();
                        action.target = (target != null ? target : destination.Name);
                        action.target += "/" + ((XmlElement)destination.ChildNodes[j + k]).Name + TagNumInCollection(destination.ChildNodes, j + k);
                        action.data = XmlElement2OTPRTag((XmlElement)destination.ChildNodes[j + k]);
                        if (changes.actions == null)
                            changes.actions = new List<CorrectAction_v1_5>();
                        changes.actions.Add(action);
                    }
                    j += next_num_elements;
                    continue;
                }
                // Not found anywhere ahead, so the source child was removed. j stays where it is
                // and is compared with the next source child.
                DeleteAction_v1_5 action2 = new DeleteAction_v1_5();
                action2.target = (target != null ? target : source.Name);
                action2.target += "/" + ((XmlElement)source.ChildNodes[i]).Name + TagNumInCollection(source.ChildNodes, i);
                if (changes.actions == null)
                    changes.actions = new List<CorrectAction_v1_5>();
                changes.actions.Insert(0, action2);
                i++;
                continue;
            }
        }

        /// <summary>
        /// Diffs attributes positionally, the same way as children, then collapses the result into
        /// at most two actions on the element's path. A Delete's data carries the removed
        /// attributes with their old values, and an Update carries new or changed attributes with
        /// their new values; the Delete is added first.
        /// </summary>
        private static void WriteChangesInAttributes(BaseChange_v1_5 changes, XmlElement destination, XmlElement source, string target)
        {
            if (!source.HasAttributes && !destination.HasAttributes)
                return;

            List<ModifiedAttribute> attributes = new List<ModifiedAttribute>();
            int i = 0, j = 0;
            while (i < source.Attributes.Count || j < destination.Attributes.Count)
            {
                if ((j >= destination.Attributes.Count) && (i < source.Attributes.Count))
                {
                    DeletedAttribute deleted_attr = new DeletedAttribute();
                    deleted_attr.name = source.Attributes[i].Name;
                    deleted_attr.value = source.Attributes[i].Value;
                    attributes.Add(deleted_attr);
                    i++;
                    continue;
                }
                if ((i >= source.Attributes.Count) && (j < destination.Attributes.Count))
                {
                    UpdatedAttribute updated_attr = new UpdatedAttribute();
                    updated_attr.name = destination.Attributes[j].Name;
                    updated_attr.value = destination.Attributes[j].Value;
                    attributes.Add(updated_attr);
                    j++;
                    continue;
                }
                // Same name: a changed value becomes an update, and an unchanged one produces
                // nothing.
                if (source.Attributes[i].Name == destination.Attributes[j].Name)
                {
                    if (source.Attributes[i].Value != destination.Attributes[j].Value)
                    {
                        UpdatedAttribute updated_attr = new UpdatedAttribute();
                        updated_attr.name = destination.Attributes[j].Name;
                        updated_attr.value = destination.Attributes[j].Value;
                        attributes.Add(updated_attr);
                    }
                    i++;
                    j++;
                    continue;
                }
                // Example: source (a=1, b=2), destination (c=3, a=1). a is found one step ahead,
                // so c=3 is recorded as updated. a=1 then matches unchanged, and the leftover b is
                // recorded as deleted with value 2.
                int next_num_elements = FindAttr(source.Attributes[i].Name, destination.Attributes, j);
                if (next_num_elements > 0)
                {
                    for (int k = 0; k < next_num_elements; k++)
                    {
                        UpdatedAttribute updated_attr = new UpdatedAttribute();
                        updated_attr.name = destination.Attributes[j + k].Name;
                        updated_attr.value = destination.Attributes[j + k].Value;
                        attributes.Add(updated_attr);
                    }
                    j += next_num_elements;
                    continue;
                }
                DeletedAttribute deleted_attr2 = new DeletedAttribute();
                deleted_attr2.name = source.Attributes[i].Name;
                deleted_attr2.value = source.Attributes[i].Value;
                attributes.Add(deleted_attr2);
                i++;
                continue;
            }
            // Scratch documents rooted at an element named like source only carry attributes: doc1
            // gathers updated ones and doc2 deleted ones. Each is parsed into a tag through
            // OTPR_v1_5.DeserializeTag.
            XmlDocument doc1 = new XmlDocument();
            XmlDocument doc2 = new XmlDocument();
            doc1.AppendChild(doc1.CreateElement(source.Name));
            doc2.AppendChild(doc2.CreateElement(source.Name));
            foreach (ModifiedAttribute attr in attributes)
            {
                if (attr.GetType() == typeof(DeletedAttribute))
                {
                    XmlAttribute new_xml_attr = doc2.CreateAttribute(attr.name);
                    new_xml_attr.Value = attr.value;
                    doc2.DocumentElement.Attributes.Append(new_xml_attr);
                }
                if (attr.GetType() == typeof(UpdatedAttribute))
                {
                    XmlAttribute new_xml_attr = doc1.CreateAttribute(attr.name);
                    new_xml_attr.Value = attr.value;
                    doc1.DocumentElement.Attributes.Append(new_xml_attr);
                }
            }
            if (doc2.DocumentElement.HasAttributes)
            {
                DeleteAction_v1_5 action = new DeleteAction_v1_5();
                action.target = target == null ? source.Name : target;
                action.data = OTPR_v1_5.DeserializeTag(SerializeXml(doc2));
                if (changes.actions == null)
                    changes.actions = new List<CorrectAction_v1_5>();
                changes.actions.Add(action);
            }
            if (doc1.DocumentElement.HasAttributes)
            {
                UpdateAction_v1_5 action = new UpdateAction_v1_5();
                action.target = target == null ? source.Name : target;
                action.data = OTPR_v1_5.DeserializeTag(SerializeXml(doc1));
                if (changes.actions == null)
                    changes.actions = new List<CorrectAction_v1_5>();
                changes.actions.Add(action);
            }
        }

        /// <summary>
        /// Copies the element's name, attributes and element children into a fresh document without
        /// a namespace and parses that into a tag. This gives Insert actions a detached copy of the
        /// subtree.
        /// </summary>
        internal static BaseOTPRTag_v1_5 XmlElement2OTPRTag(XmlElement element)
        {
            XmlDocument new_doc = new XmlDocument();
            XmlElement element1 = new_doc.AppendChild(new_doc.CreateElement(element.Name)) as XmlElement;
            XmlElement2OTPRTag(element, element1, new_doc);
            return OTPR_v1_5.DeserializeTag(SerializeXml(new_doc)); ;
        }

        /// <summary>
        /// Compares names, then attributes position by position, so the same attributes in another
        /// order count as different. Every caller in this file passes false for check_child_tags,
        /// so children are never compared here.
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
                    if (!IsEqualTags(elem1.ChildNodes[i] as XmlElement, elem2.ChildNodes[i] as XmlElement, check_child_tags))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Recursive copy used by XmlElement2OTPRTag; like CopyElements, it walks children as
        /// XmlElement and expects element children only.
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
                foreach (XmlElement childElement in element.ChildNodes)
                {
                    XmlElement new_element = new_doc.CreateElement(childElement.Name);
                    new_tag.AppendChild(new_element);
                    XmlElement2OTPRTag(childElement, new_element, new_doc);
                }
            }
        }

        /// <summary>
        /// Returns the distance from collection_start_pos to the first attribute with that name, or
        /// -1 when none follows. FindTag and FindTagByName use the same convention for child nodes.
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

        private static int FindTag(XmlElement lookind_tag, XmlNodeList node_collection, int collection_start_pos, bool check_child_tags)
        {
            for (int i = collection_start_pos; i < node_collection.Count; i++)
            {
                if (IsEqualTags(lookind_tag, node_collection[i] as XmlElement, check_child_tags))
                    return i - collection_start_pos;
            }
            return -1;
        }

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
        /// Builds the 1-based occurrence index used in target paths by counting same-named siblings
        /// up to and including the position. Example: for children [a, b, a], position 2 gives [2]
        /// and position 1 gives [1].
        /// </summary>
        private static string TagNumInCollection(XmlNodeList list, int zero_based_pos_of_tag)
        {
            int num = 0;
            string looking_name = list[zero_based_pos_of_tag].Name;
            for (int i = 0; i < list.Count && i <= zero_based_pos_of_tag; i++)
            {
                XmlElement elem = list[i] as XmlElement;
                if (elem.Name == looking_name)
                    num++;
            }
            return "[" + num.ToString("D") + "]";
        }

        /// <summary>
        /// Indented output with a declaration, in UTF-8 without a byte order mark; used only to
        /// feed scratch documents into OTPR_v1_5.DeserializeTag.
        /// </summary>
        private static byte[] SerializeXml(XmlDocument doc)
        {
            XmlWriterSettings xml_settings = new XmlWriterSettings();
            xml_settings.Indent = true;
            xml_settings.OmitXmlDeclaration = false;
            xml_settings.Encoding = new UTF8Encoding(false);
            using (MemoryStream ms = new MemoryStream())
            using (XmlWriter writer = XmlWriter.Create(ms, xml_settings))
            {
                doc.Save(writer);
                return ms.ToArray();
            }
        }

        #endregion
    }

    /// <summary>
    /// Payload of one link. OTPR and changes are each polymorphic: the serializer picks the
    /// concrete type from the namespace of the OTPR or changes element, so the namespace alone
    /// identifies the kind of state or step.
    /// </summary>
    [XmlRoot("document-data", Namespace = "uz:rwc:document:1.5")]
    public class DocumentData_v1_5
    {
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:project:1.5", Type = typeof(OTPR_As_ProjectDoc_v1_5))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:accepted:1.5", Type = typeof(OTPR_As_AcceptedDoc_v1_5))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:resend:1.5", Type = typeof(OTPR_As_ResendDoc_v1_5))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:reviewed:1.5", Type = typeof(OTPR_As_ReviewedDoc_v1_5))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:arrived:1.5", Type = typeof(OTPR_As_ArrivedDoc_v1_5))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:uncredited:1.5", Type = typeof(OTPR_As_UncreditedDoc_v1_5))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document::foreign:1.5", Type = typeof(OTPR_As_ForeignDoc_v1_5))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document::entered:1.5", Type = typeof(OTPR_As_EnteredDoc_v1_5))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc_document::exited:1.5", Type = typeof(OTPR_As_ExitedDoc_v1_5))]
        public OTPR_v1_5 OTPR;

        /// <summary>
        /// Nesting the previous link here makes each serialized document carry the whole history
        /// down to the snapshot.
        /// </summary>
        [XmlElement(ElementName = "qualenix-doc", Namespace = "uz:rwc:document:1.5")]
        public QualeNixDoc_v1_5 prev_doc; // prev doc not as QualeNixDoc because it must be serialized

        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:project:1.5", Type = typeof(ProjectChanges_v1_5))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:accepted:1.5", Type = typeof(AcceptChanges_v1_5))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:resend:1.5", Type = typeof(ResendChanges_v1_5))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:reviewed:1.5", Type = typeof(ReviewedChanges_v1_5))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:arrived:1.5", Type = typeof(ArrivedChanges_v1_5))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:uncredited:1.5", Type = typeof(UncreditChanges_v1_5))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document::foreign:1.5", Type = typeof(ForeignChanges_v1_5))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document::entered:1.5", Type = typeof(EnteredChanges_v1_5))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc_document::exited:1.5", Type = typeof(ExitedChanges_v1_5))]
        public BaseChange_v1_5 changes;

        /// <summary>
        /// UTF-8 without a byte order mark, which does not throw on invalid bytes.
        /// </summary>
        private static Encoding m_canonical_encoding = new UTF8Encoding(false, false);

        /// <summary>
        /// Produces compact bytes: no indentation and no declaration, with the document namespace
        /// bound as the default so no prefix is generated for it.
        /// </summary>
        public byte[] CanonicalSerialize()
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "uz:rwc:document:1.5");
            XmlWriterSettings xml_settings = new XmlWriterSettings();
            xml_settings.Indent = false;
            xml_settings.OmitXmlDeclaration = true;
            xml_settings.Encoding = m_canonical_encoding;
            using (MemoryStream ms = new MemoryStream())
            using (XmlWriter writer = XmlWriter.Create(ms, xml_settings))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(this.GetType(), "uz:rwc:document:1.5");
                xmlSerializer.Serialize(writer, this, ns);
                return ms.ToArray();
            }
        }
    }
}
