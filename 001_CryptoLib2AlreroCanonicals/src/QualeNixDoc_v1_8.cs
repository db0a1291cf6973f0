/*
 * Stores one link of a signed document chain: either a complete OTPR object, or a copy of the
 * previous link plus the changes made since, together with this link's signature. AddChange builds
 * a new link on top of the current one. ToOTPR rebuilds the current OTPR by walking prev_doc down
 * to the link holding a full OTPR, cloning it, and then applying each link's changes on the way
 * back up. GetChanges produces such changes by serializing two OTPRs into DOM trees and diffing
 * them: elements get insert and delete actions with path targets, and attributes get delete and
 * update actions. DocumentData_v1_8 holds a link's content and produces the canonical bytes that
 * are signed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    [XmlRoot("qualenix-doc", Namespace = "uz:rwc:document:1.8")]
    public class QualeNixDoc_v1_8 : QualeNixDoc
    {
        /// <summary>
        /// In practice this holds either OTPR (a starting link) or prev_doc plus changes (a
        /// follow-up link, as built by AddChange); ToOTPR and GetState branch on which one is set.
        /// </summary>
        [XmlElement(ElementName = "document-data", Namespace = "uz:rwc:document:1.8")]
        public DocumentData_v1_8 data;
        
        /// <summary>
        /// XmlSerializer writes a byte array as base64 text inside this element.
        /// </summary>
        [XmlElement(ElementName = "signature")]
        public byte[] signature;

        /// <summary>
        /// A new XmlSerializer is built on every call. The reader has no resolver, and parse or
        /// mapping errors propagate to the caller.
        /// </summary>
        public static QualeNixDoc_v1_8 Deserialize(byte[] bytes)
        {
            XmlSerializer ser = new XmlSerializer(typeof(QualeNixDoc_v1_8));
            using (var ms = new MemoryStream(bytes))
            using (XmlReader xtw = new XmlTextReader(ms) { XmlResolver = null })
            {
                var res = (QualeNixDoc_v1_8)ser.Deserialize(xtw);
                return res;
            }
        }

        /// <summary>
        /// Swallows every exception from Deserialize and reports it only as a null result.
        /// </summary>
        public static QualeNixDoc_v1_8 DeserializeWithoutExceptions(byte[] bytes)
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
        /// The kind only selects which empty change class receives the actions; the diff itself is
        /// the same for every kind, and an unlisted kind throws before either OTPR is serialized.
        /// </summary>
        public static BaseChange_v1_8 GetChanges(OTPR_v1_8 prev_doc, OTPR_v1_8 last_doc, QualeNixDocChangeKind modification_kind)
        {
            BaseChange_v1_8 res;
            switch (modification_kind)
            {
                case QualeNixDocChangeKind.Project:
                    res = new ProjectChanges_v1_8();
                    break;
                case QualeNixDocChangeKind.Accept:
                    res = new AcceptChanges_v1_8();
                    break;
                case QualeNixDocChangeKind.Resend:
                    res = new ResendChanges_v1_8();
                    break;
                case QualeNixDocChangeKind.Arrive:
                    res = new ArrivedChanges_v1_8();
                    break;
                case QualeNixDocChangeKind.Review:
                    res = new ReviewedChanges_v1_8();
                    break;
                case QualeNixDocChangeKind.Uncredit:
                    res = new UncreditChanges_v1_8();
                    break;
                case QualeNixDocChangeKind.Foreign:
                    res = new ForeignChanges_v1_8();
                    break;
                case QualeNixDocChangeKind.Entered:
                    res = new EnteredChanges_v1_8();
                    break;
                case QualeNixDocChangeKind.Exited:
                    res = new ExitedChanges_v1_8();
                    break;
                default:
                    throw new Exception("Unknown kind of changes");
            }

            // Both objects are serialized to UTF-8 and reparsed so the diff works on plain DOM
            // trees instead of on the object model.
            XmlDocument last_doc_dom = new XmlDocument();
            XmlDocument prev_doc_dom = new XmlDocument();
            using (var ms = new MemoryStream(last_doc.Serialize(System.Text.Encoding.UTF8)))
            {
                last_doc_dom.Load(ms);

            }
            using (var ms = new MemoryStream(prev_doc.Serialize(System.Text.Encoding.UTF8)))
            {
                prev_doc_dom.Load(ms);
            }
            // Removing the root xmlns attribute keeps the namespace declaration out of the
            // attribute diff. Without this, two OTPRs of different document kinds would yield an
            // update action for xmlns on the root.
            if (last_doc_dom.DocumentElement.HasAttributes)
            {
                last_doc_dom.DocumentElement.RemoveAttribute("xmlns");
            }
            if (prev_doc_dom.DocumentElement.HasAttributes)
            {
                prev_doc_dom.DocumentElement.RemoveAttribute("xmlns");
            }
            // The new state is passed as destination and the old one as source. A null target
            // makes every path start with the root element name, e.g. "OTPR/child[1]".
            WriteChangesInTag(res, last_doc_dom.DocumentElement, prev_doc_dom.DocumentElement, null);
            return res;
        }

        /// <summary>
        /// Because of the `as` cast, an IOTPR that is not an OTPR_v1_8 leaves data.OTPR null, and
        /// prev_doc and changes are left unset.
        /// </summary>
        public override void CreateNewData(IOTPR otpr)
        {
            data = new DocumentData_v1_8();
            data.OTPR = otpr as OTPR_v1_8;
        }

        /// <summary>
        /// A null data yields null. A link holding its own OTPR needs only its own changes; any
        /// other link must first rebuild the state from its previous documents.
        /// </summary>
        public override IOTPR ToOTPR()
        {
            if (data == null)
            {
                return null;
            }
            if (data.OTPR != null)
            {
                var clone = OTPR_v1_8.Deserialize(data.OTPR.Serialize(System.Text.Encoding.UTF8));
                // as clone objecy will be modified. If it's not cloned, then original object will be changed
                var result = ApplyChanges(clone, data.changes);
                return result;
            }
            else
            {
                OTPR_v1_8 res1 = ApplyChanges(null, data.prev_doc);
                var res2 = ApplyChanges(res1, data.changes);
                return res2;
            }
        }

        public override System.Collections.Generic.List<IOTPR> ToAllStatesOTPR()
        {
            throw new Exception("method 'ToAllStatesOTPR' is not implemented.");
        }

        /// <summary>
        /// The cast throws InvalidCastException for a non-null change object of another version; a
        /// null passes through.
        /// </summary>
        public override QualeNixDoc AddChange(QualeNixDocChanges changes, byte[] signature)
        {
            return AddChange((BaseChange_v1_8)changes, signature);
        }

        /// <summary>
        /// The new link has no OTPR of its own, so its state and content come from changes and
        /// prev_doc.
        /// </summary>
        public QualeNixDoc_v1_8 AddChange(BaseChange_v1_8 changes, byte[] signature)
        {
            var res = new QualeNixDoc_v1_8();
            res.data = new DocumentData_v1_8();
            res.data.OTPR = null;
            // Round-tripping through Serialize and Deserialize gives the new link its own copy of
            // this document, so later edits to this object do not reach the stored previous link.
            res.data.prev_doc = Deserialize(Serialize(System.Text.Encoding.UTF8));
            res.data.changes = changes;
            // The signature is stored as given; nothing here checks it against the new link's
            // CanonicalData.
            res.signature = signature;
            return res;
        }

        /// <summary>
        /// Only data is serialized, so the signature element never takes part in the signed bytes;
        /// a null data makes this throw NullReferenceException.
        /// </summary>
        protected override byte[] GetCanonicalData()
        {
            return data.CanonicalSerialize();
        }

        protected override QualeNixDocChanges GetChanges()
        {
            if (data == null)
            {
                return null;
            }
            return data.changes;
        }

        protected override QualeNixDoc GetPrevDoc()
        {
            if (data == null)
            {
                return null;
            }
            return data.prev_doc;
        }

        protected override byte[] GetSignature()
        {
            return signature;
        }

        /// <summary>
        /// The state is resolved in this order: a link with no data counts as Project; otherwise
        /// the operation of its own changes; otherwise the state inherited from prev_doc,
        /// recursively; otherwise the state reported by the stored OTPR.
        /// </summary>
        protected override QualeNixDocChangeKind GetState()
        {
            if (data == null)
            {
                return QualeNixDocChangeKind.Project;
            }
            else if (data.changes != null)
            {
                return data.changes.Operation;
            }
            else
            {
                if (data.prev_doc != null)
                {
                    return data.prev_doc.State;
                }
                else
                {
                    return data.OTPR.State;
                }
            }
        }

        protected override void SetSignature(byte[] signature)
        {
            this.signature = signature;
        }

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
        /// Merges the child lists of the old (source) and new (destination) elements with one
        /// cursor on each, roughly like a line diff. Surplus old children become deletes, surplus
        /// new children become inserts, and same-named pairs are matched and recursed into. Before
        /// its children, the attributes of this element pair are compared. Every child is cast to
        /// XmlElement, so the walk expects elements only.
        /// </summary>
        public static void WriteChangesInTag(BaseChange_v1_8
            changes, System.Xml.XmlElement destination, System.Xml.XmlElement source, String target)
        {
            WriteChangesInAttributes(changes, destination, source, target);
            if (!source.HasChildNodes && !destination.HasChildNodes)
            {
                return;
            }
            // orig_pos indexes source.ChildNodes and new_pos indexes destination.ChildNodes; each
            // iteration advances at least one of them, so the loop ends.
            int orig_pos = 0;
            int new_pos = 0;
            while (orig_pos < source.ChildNodes.Count || new_pos < destination.ChildNodes.Count)
            {
                // The new element has no children left, so every remaining old child is reported
                // as deleted.
                if (new_pos >= destination.ChildNodes.Count && orig_pos < source.ChildNodes.Count)
                {
                    var delete_action = new DeleteAction_v1_8();
                    delete_action.target = (target != null ? target : source.Name);
                    delete_action.target += "/"+
                        source.ChildNodes[orig_pos].Name+
                        TagNumInCollection(source.ChildNodes, orig_pos);
                    if (changes.actions == null)
                    {
                        changes.actions = new System.Collections.Generic.List<CorrectAction_v1_8>();
                    }
                    // Deletes are put at the front of the list, and inserts and attribute actions
                    // are appended. As a result, all element deletes precede other actions, and
                    // siblings found later come first: deleting [1] and then [3] is stored as [3],
                    // [1].
                    changes.actions.Insert(0, delete_action);
                    orig_pos++;
                }
                else if (orig_pos >= source.ChildNodes.Count && new_pos < destination.ChildNodes.Count)
                {
                    // The old element has no children left, so every remaining new child is
                    // inserted. Its path index comes from the destination list.
                    var insert_action = new InsertAction_v1_8();
                    insert_action.target = (target != null ? target : destination.Name);
                    insert_action.target += "/" +
                        destination.ChildNodes[new_pos].Name +
                        TagNumInCollection(destination.ChildNodes, new_pos);
                    // Inserts carry a full copy of the new subtree (attributes and element
                    // children) as their data.
                    insert_action.data = XmlElement2OTPRTag((System.Xml.XmlElement)destination.ChildNodes[new_pos]);
                    if (changes.actions == null)
                    {
                        changes.actions = new System.Collections.Generic.List<CorrectAction_v1_8>();
                    }
                    changes.actions.Add(insert_action);
                    new_pos++;
                }
                else
                {
                    // Both cursors are in range here.
                    System.Xml.XmlElement orig_node = (System.Xml.XmlElement)source.ChildNodes[orig_pos];
                    System.Xml.XmlElement new_node = (System.Xml.XmlElement)destination.ChildNodes[new_pos];
                    // Same name and identical attributes in the same order: the pair is matched,
                    // and only deeper differences are looked for.
                    if (IsEqualTags(orig_node, new_node, false))
                    {
                        String target_looking_for = target != null ? target : source.Name;
                        target_looking_for += "/";
                        target_looking_for += orig_node.Name + TagNumInCollection(source.ChildNodes, orig_pos);
                        WriteChangesInTag(changes, new_node, orig_node, target_looking_for);
                        orig_pos++;
                        new_pos++;
                    }
                    else if (orig_node.Name == new_node.Name)
                    {
                        // Same name but different attributes: the pair is still matched, and the
                        // recursive call's attribute pass records the differences. The path uses
                        // the source index, e.g. the second "car" among siblings gives
                        // ".../car[2]".
                        String target_looking_for = target != null ? target : source.Name;
                        target_looking_for += "/";
                        target_looking_for += orig_node.Name + TagNumInCollection(source.ChildNodes, orig_pos);
                        WriteChangesInTag(changes, new_node, orig_node, target_looking_for);
                        orig_pos++;
                        new_pos++;
                    }
                    else
                    {
                        // The names differ, so the old node is searched for further ahead in the
                        // new list: first as an exact tag (same name and attributes), then by name
                        // alone. The returned value is an offset from new_pos.
                        int find_res = FindTag(orig_node, destination.ChildNodes, new_pos, false);
                        if (find_res == -1)
                        {
                            find_res = FindTagByName(orig_node.Name, destination.ChildNodes, new_pos);
                        }
                        // The offset cannot be 0 here, since the node at new_pos has a different
                        // name. A positive offset k means the k new nodes before the match are
                        // inserts, e.g. k = 2 inserts destination[new_pos] and
                        // destination[new_pos+1], and the next iteration pairs the match.
                        if (find_res > 0)
                        {
                            for (int pos = 0; pos < find_res; pos++)
                            {
                                var insert_action = new InsertAction_v1_8();
                                insert_action.target = (target != null ? target : destination.Name);
                                insert_action.target += "/" +
                                    ((System.Xml.XmlElement)destination.ChildNodes[new_pos + pos]).Name +
                                    TagNumInCollection(destination.ChildNodes, new_pos + pos);
                                insert_action.data =
                                    XmlElement2OTPRTag(
                                        (System.Xml.XmlElement)destination.ChildNodes[new_pos + pos]);
                                if (changes.actions == null)
                                {
                                    changes.actions = new System.Collections.Generic.List<CorrectAction_v1_8>();
                                }
                                changes.actions.Add(insert_action);
                            }
                            // orig_pos is not advanced, so the old node is compared again with the
                            // node it was found at.
                            new_pos += find_res;
                        }
                        else
                        {
                            // The old node's name appears nowhere from new_pos onward, so it is
                            // taken as removed.
                            var delete_action = new DeleteAction_v1_8();
                            delete_action.target = (target != null ? target : source.Name);
                            delete_action.target += "/" +
                                ((System.Xml.XmlElement)source.ChildNodes[orig_pos]).Name +
                                TagNumInCollection(source.ChildNodes, orig_pos);
                            if (changes.actions == null)
                            {
                                changes.actions = new System.Collections.Generic.List<CorrectAction_v1_8>();
                            }
                            changes.actions.Insert(0, delete_action);
                            orig_pos++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares the attributes of one element pair by position and name, and turns the result
        /// into at most one DeleteAction and one UpdateAction for the element's path. Example: old
        /// x a="1" b="2" and new x a="3" c="4" b="2" give a updated to 3; then b against c finds b
        /// one step ahead, so c is taken as new; then b matches. The result is a single
        /// UpdateAction carrying a="3" c="4" and no delete.
        /// </summary>
        private static void WriteChangesInAttributes(BaseChange_v1_8
            changes, System.Xml.XmlElement destination, System.Xml.XmlElement source, String target)
        {
            // Without attributes on either side nothing is emitted.
            if (!source.HasAttributes && !destination.HasAttributes)
            {
                return;
            }
            System.Collections.Generic.List<ModifiedAttribute> changed_attrs =
                new System.Collections.Generic.List<ModifiedAttribute>();
            int orig_pos = 0;
            int new_pos = 0;
            // The same two-cursor merge as for child elements, over attribute lists.
            while (orig_pos < source.Attributes.Count || new_pos < destination.Attributes.Count)
            {
                // Old attributes left over after the new list ends are deletions and keep their
                // old value.
                if (new_pos >= destination.Attributes.Count && orig_pos < source.Attributes.Count)
                {
                    var attr = new DeletedAttribute();
                    attr.name = source.Attributes[orig_pos].Name;
                    attr.value = source.Attributes[orig_pos].Value;
                    changed_attrs.Add(attr);
                    orig_pos++;
                }
                else if (orig_pos >= source.Attributes.Count && new_pos < destination.Attributes.Count)
                {
                    // New attributes left over after the old list ends are additions, which are
                    // recorded as updates.
                    var attr = new UpdatedAttribute();
                    attr.name = destination.Attributes[new_pos].Name;
                    attr.value = destination.Attributes[new_pos].Value;
                    changed_attrs.Add(attr);
                    new_pos++;
                }
                else
                {
                    // A same-named pair with an equal value produces nothing.
                    if (source.Attributes[orig_pos].Name == destination.Attributes[new_pos].Name)
                    {
                        // attribute exists
                        if (source.Attributes[orig_pos].Value != destination.Attributes[new_pos].Value)
                        {
                            // attribute was modified
                            var attr = new UpdatedAttribute();
                            attr.name = destination.Attributes[new_pos].Name;
                            attr.value = destination.Attributes[new_pos].Value;
                            changed_attrs.Add(attr);
                        }
                        orig_pos++;
                        new_pos++;
                    }
                    else
                    {
                        // The lookahead only searches forward from new_pos, and it returns an
                        // offset from there.
                        int find_res = FindAttr(source.Attributes[orig_pos].Name, 
                            destination.Attributes, new_pos);
                        // The offset is never 0 here, since the names at the two cursors differ.
                        // Attributes before the match are new and are reported as updates.
                        if (find_res > 0)
                        {
                            for (int pos = 0; pos < find_res; pos++)
                            {
                                var attr = new UpdatedAttribute();
                                attr.name = destination.Attributes[new_pos + pos].Name;
                                attr.value = destination.Attributes[new_pos + pos].Value;
                                changed_attrs.Add(attr);
                            }
                            new_pos += find_res;
                        }
                        else
                        {
                            // The old attribute does not reappear ahead in the new list, so it is
                            // recorded as deleted.
                            var attr = new DeletedAttribute();
                            attr.name = source.Attributes[orig_pos].Name;
                            attr.value = source.Attributes[orig_pos].Value;
                            changed_attrs.Add(attr);
                            orig_pos++;
                        }
                    }
                }
            }

            // The collected pairs are placed as attributes on two scratch elements named like the
            // source element, so each group can be turned into one tag object for its action's
            // data.
            var removed_dom = new XmlDocument();
            var appended_dom = new XmlDocument();
            removed_dom.AppendChild(removed_dom.CreateElement(source.Name));
            appended_dom.AppendChild(appended_dom.CreateElement(source.Name));
            // Attributes of the same name may appear only once on an element, so a repeated name
            // here replaces the earlier attribute.
            foreach (var attr in changed_attrs)
            {
                if (attr.GetType() == typeof(DeletedAttribute))
                {
                    var tmp = removed_dom.CreateAttribute(attr.name);
                    tmp.Value = attr.value;
                    removed_dom.DocumentElement.Attributes.Append(tmp);
                }
                else
                {
                    if (attr.GetType() == typeof(UpdatedAttribute))
                    {
                        var tmp = appended_dom.CreateAttribute(attr.name);
                        tmp.Value = attr.value;
                        appended_dom.DocumentElement.Attributes.Append(tmp);
                    }
                }
            }
            // Deletes are emitted only if at least one attribute was removed, and they carry the
            // old values.
            if (removed_dom.DocumentElement.HasAttributes)
            {
                var action = new DeleteAction_v1_8();
                // A null target means the root element, so the bare element name is used as the
                // path.
                action.target = (target == null ? source.Name : target);
                action.data = OTPR_v1_8.DeserializeTag(SerializeXml(removed_dom));
                if (changes.actions == null)
                {
                    changes.actions = new System.Collections.Generic.List<CorrectAction_v1_8>();
                }
                changes.actions.Add(action);
            }

            // Updates cover both changed values and newly added attributes, and they carry the new
            // values.
            if (appended_dom.DocumentElement.HasAttributes)
            {
                var action = new UpdateAction_v1_8();
                action.target = (target == null ? source.Name : target);
                action.data = OTPR_v1_8.DeserializeTag(SerializeXml(appended_dom));
                if (changes.actions == null)
                {
                    changes.actions = new System.Collections.Generic.List<CorrectAction_v1_8>();
                }
                changes.actions.Add(action);
            }
        }

        /// <summary>
        /// Copies the element into a fresh document and converts it to an OTPR tag object through
        /// XML text. Elements are recreated without a namespace URI, and only attributes and
        /// element children are copied.
        /// </summary>
        internal static BaseOTPRTag_v1_8 XmlElement2OTPRTag(System.Xml.XmlElement element)
        {
            var new_doc = new XmlDocument();
            var new_root_node = (XmlElement)new_doc.AppendChild(new_doc.CreateElement(element.Name));
            XmlElement2OTPRTag(element, new_root_node, new_doc);
            return OTPR_v1_8.DeserializeTag(SerializeXml(new_doc));
        }

        /// <summary>
        /// Elements are equal when they have the same name and the same attributes, with names and
        /// values matched pair by pair in the same order; a reordered but otherwise identical
        /// attribute set counts as different. With check_child_tags, child counts and children are
        /// compared recursively as well.
        /// </summary>
        private static bool IsEqualTags(System.Xml.XmlElement elem1, System.Xml.XmlElement elem2, bool check_child_tags)
        {
            if (elem1.Name != elem2.Name)
            {
                return false;
            }

            if (elem1.HasAttributes != elem2.HasAttributes)
            {
                return false;
            }
            if (!elem1.HasAttributes)
            {
                return true;
            }

            if (elem1.Attributes.Count != elem2.Attributes.Count)
            {
                return false;
            }

            for (int i = 0; i < elem1.Attributes.Count; i++)
            {
                if (elem1.Attributes[i].Name != elem2.Attributes[i].Name)
                {
                    return false;
                }
                if (elem1.Attributes[i].Value != elem2.Attributes[i].Value)
                {
                    return false;
                }
            }

            if (check_child_tags)
            {
                if (elem1.ChildNodes.Count != elem2.ChildNodes.Count)
                {
                    return false;
                }
                for (int i = 0; i < elem2.ChildNodes.Count; i++)
                {
                    if (!IsEqualTags(
                            (System.Xml.XmlElement)elem1.ChildNodes[i], 
                            (System.Xml.XmlElement)elem2.ChildNodes[i], 
                            check_child_tags))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Recursively rebuilds the element's attributes and child elements under new_tag inside
        /// new_doc; nodes must be created by new_doc to be appended there.
        /// </summary>
        private static void XmlElement2OTPRTag(XmlElement element, XmlElement new_tag, XmlDocument new_doc)
        {
            if (element.HasAttributes)
            {
                foreach (XmlAttribute attr in element.Attributes)
                {
                    // Append returns the attribute it added, so its value is set in the same
                    // statement.
                    new_tag.Attributes.Append(new_doc.CreateAttribute(attr.Name)).Value = attr.Value;
                }
            }
            if (element.HasChildNodes)
            {
                // The foreach casts every child to XmlElement, so a text child makes it throw
                // InvalidCastException.
                foreach (XmlElement child in element.ChildNodes)
                {
                    var new_child = new_doc.CreateElement(child.Name);
                    new_tag.AppendChild(new_child);
                    XmlElement2OTPRTag(child, new_child, new_doc);
                }
            }
        }

        /// <summary>
        /// Returns the distance from collection_start_pos to the first attribute with that name, or
        /// -1. For example, start 1 and a match at index 3 give 2.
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
        /// Like FindAttr, but it matches whole tags with IsEqualTags and returns an offset from
        /// collection_start_pos, or -1.
        /// </summary>
        private static int FindTag(XmlElement lookind_tag, XmlNodeList node_collection, int collection_start_pos, bool check_child_tags)
        {
            for (int i = collection_start_pos; i < node_collection.Count; i++)
            {
                if (IsEqualTags(
                            lookind_tag,
                            (System.Xml.XmlElement)node_collection[i],
                            check_child_tags))
                {
                    return i - collection_start_pos;
                }
            }
            return -1;
        }

        /// <summary>
        /// Matches on the element name only; this is the fallback when no exact tag is found ahead.
        /// </summary>
        private static int FindTagByName(string looking_tag, XmlNodeList node_collection, int collection_start_pos)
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
        /// Builds the 1-based position among same-named siblings, used as the path suffix. Children
        /// a, b, a give "[1]" for index 0, "[1]" for index 1 and "[2]" for index 2.
        /// </summary>
        private static string TagNumInCollection(System.Xml.XmlNodeList list, int zero_based_pos_of_tag)
        {
            int num = 0;
            string looking_tag = list[zero_based_pos_of_tag].Name;
            // Counting includes the node itself, so the result is at least 1.
            for (int i = 0; i < list.Count && i <= zero_based_pos_of_tag; i++)
            {
                System.Xml.XmlElement curr_tag = (System.Xml.XmlElement)list[i];
                if (curr_tag.Name == looking_tag)
                {
                    num++;
                }
            }
            // "D" formats plain decimal digits without separators.
            return "[" + num.ToString("D") + "]";
        }

        /// <summary>
        /// Writes an indented document with an XML declaration; the bytes feed
        /// OTPR_v1_8.DeserializeTag.
        /// </summary>
        private static byte[] SerializeXml(XmlDocument doc)
        {
            XmlWriterSettings wrt_set = new XmlWriterSettings();
            wrt_set.Indent = true;
            wrt_set.OmitXmlDeclaration = false;
            // UTF8Encoding(false) writes no byte order mark.
            wrt_set.Encoding = new System.Text.UTF8Encoding(false);
            using (var mem_stream = new System.IO.MemoryStream())
            using (var writer = System.Xml.XmlWriter.Create(mem_stream, wrt_set))
            {
                doc.Save(writer);
                return mem_stream.ToArray();
            }
        }

        /// <summary>
        /// применяет изменения к базовому ОТПР
        /// </summary>
        /// <param name="cumulative_otpr">базовый ОТПР</param>
        /// <param name="changes">изменения</param>
        /// <returns>результат</returns>
        private OTPR_v1_8 ApplyChanges(OTPR_v1_8 cumulative_otpr, BaseChange_v1_8 changes)
        {
            // Null changes return the input object itself, not a copy. Otherwise the input is
            // serialized, so cumulative_otpr must be non-null here; the actions run in the order
            // given by CreateOrderedList(true), and each one returns the document that the next
            // one works on.
            if (changes != null)
            {
                XmlDocument cumulative_doc = new XmlDocument();
                using (var stream = new MemoryStream(cumulative_otpr.Serialize(System.Text.Encoding.UTF8)))
                {
                    cumulative_doc.Load(stream);
                }
                var ops = changes.CreateOrderedList(true);
                foreach (var e in ops)
                {
                    try
                    {
                        cumulative_doc = e.Apply(cumulative_doc);
                    }
                    catch
                    {
                        // if cumulative_doc can not be changed it must be stored "as is"
                    }
                }
                // After the actions, the document is moved into the namespace that belongs to this
                // change class, so applying, for example, accept changes to a project OTPR yields
                // an OTPR in the namespace for accepted documents.
                var ns = BaseChange_v1_8.GetNamespace(changes.GetType());
                if (cumulative_doc.DocumentElement.NamespaceURI != ns)
                {
                    var tmp_doc = CloneDocument(cumulative_doc, ns);
                    cumulative_doc = tmp_doc;
                }

                // save changed XML document as OTPR object
                var wrt_set = new XmlWriterSettings();
                // The result is written without indentation and read back, so the returned OTPR is
                // a new object built from the changed XML.
                wrt_set.Indent = false;
                wrt_set.OmitXmlDeclaration = false;
                wrt_set.Encoding = System.Text.Encoding.UTF8;
                using (var mem_stream = new System.IO.MemoryStream())
                using (var writer = System.Xml.XmlWriter.Create(mem_stream, wrt_set))
                {
                    cumulative_doc.Save(writer);
                    return OTPR_v1_8.Deserialize(mem_stream.ToArray());
                }
            }
            return cumulative_otpr;
        }

        /// <summary>
        /// Rebuilds the whole tree with every element in new_namespace. Only elements and
        /// attributes are copied, and the plain xmlns attribute is dropped so that it cannot clash
        /// with the new namespace.
        /// </summary>
        private XmlDocument CloneDocument(XmlDocument orig_dom, String new_namespace)
        {
            var new_dom = new XmlDocument();
            new_dom.AppendChild(new_dom.CreateElement(orig_dom.DocumentElement.Name, new_namespace));
            CopyAttributes(new_dom, new_dom.DocumentElement, orig_dom.DocumentElement);
            CopyElements(new_dom, new_dom.DocumentElement, orig_dom.DocumentElement, new_namespace);
            return new_dom;
        }

        /// <summary>
        /// Each child is created in ns, so nested elements do not keep their old namespace; this
        /// recurses depth-first in document order.
        /// </summary>
        private void CopyElements(XmlDocument to_dom, XmlElement to_element, XmlElement from_element, String ns)
        {
            foreach (XmlElement orig_tag in from_element.ChildNodes)
            {
                XmlElement new_child = to_dom.CreateElement(orig_tag.Name, ns);
                to_element.AppendChild(new_child);
                CopyAttributes(to_dom, new_child, orig_tag);
                CopyElements(to_dom, new_child, orig_tag, ns);
            }
        }

        private void CopyAttributes(XmlDocument to_dom, XmlElement to_element, XmlElement from_element)
        {
            if (from_element.HasAttributes)
            {
                foreach(XmlAttribute attr in from_element.Attributes)
                {
                    // Only the attribute named exactly "xmlns" is skipped, so prefixed
                    // declarations such as xmlns:p are still copied.
                    if (attr.Name != "xmlns")
                    {
                        var new_attr = to_dom.CreateAttribute(attr.Name);
                        new_attr.Value = attr.Value;
                        to_element.Attributes.Append(new_attr);
                    }
                }
            }
        }

        /// <summary>
        /// Восстановление ОТПР по цепочке предыдущих документов. Рекурсивный метод.
        /// Если в глубине цепочки встречается документ с заполненным otpr, то есть документ проектный,
        /// то к его копии применяются его изменения.
        /// </summary>
        /// <param name="cumulative_otpr">базовый отпр</param>
        /// <param name="prev_doc">документ из глубины</param>
        /// <returns>результат</returns>
        private OTPR_v1_8 ApplyChanges(OTPR_v1_8 cumulative_otpr, QualeNixDoc_v1_8 prev_doc)
        {
            // The end of the chain, or a link without data, returns what has been built so far,
            // which is null when nothing was given.
            if (prev_doc == null)
            {
                return cumulative_otpr;
            }
            if (prev_doc.data == null)
            {
                return cumulative_otpr;
            }
            // A link holding a full OTPR is where the rebuild starts: its clone receives that
            // link's own changes, and older links are not visited.
            if (prev_doc.data.OTPR != null)
            {
                // do not change the prev_doc.data.OTPR itself, make clone!
                var clone = OTPR_v1_8.Deserialize(prev_doc.data.OTPR.Serialize(System.Text.Encoding.UTF8));
                return ApplyChanges(clone, prev_doc.data.changes);
            }

            // если cumulative_otpr заполнен то применяем changes к нему.
            OTPR_v1_8 otpr_rec;
            // When a base is already given, only this link's changes are applied to it, and its
            // previous documents are not visited.
            if (cumulative_otpr != null)
            {
                otpr_rec = ApplyChanges(cumulative_otpr, prev_doc.data.changes);
                return otpr_rec;
            }

            // иначе сначала восстанавливаем предыдущий документ цепочки
            var result_otpr_recursive = ApplyChanges(cumulative_otpr, prev_doc.data.prev_doc);
            return ApplyChanges(result_otpr_recursive, prev_doc.data.changes);
        }
    }

    /// <summary>
    /// Holds the content of one chain link; CanonicalSerialize turns it into the bytes that are
    /// signed.
    /// </summary>
    [XmlRoot("document-data", Namespace = "uz:rwc:document:1.8")]
    public class DocumentData_v1_8
    {
        /// <summary>
        /// The previous link is nested inside this element, so a chain of n links is serialized n
        /// levels deep.
        /// </summary>
        [XmlElement(ElementName = "qualenix-doc", Namespace = "uz:rwc:document:1.8")]
        public QualeNixDoc_v1_8 prev_doc;
        
        /// <summary>
        /// Every namespace maps the same OTPR element name to its own class. XmlSerializer uses the
        /// element's namespace to pick the class when reading, and the object's runtime type to
        /// pick the namespace when writing.
        /// </summary>
        [XmlElement(
            ElementName = "OTPR", Namespace = "uz:rwc:document:project:1.8", Type = typeof(OTPR_As_ProjectDoc_v1_8)),
        XmlElement(
            ElementName = "OTPR", Namespace = "uz:rwc:document:accepted:1.8", Type = typeof(OTPR_As_AcceptedDoc_v1_8)),
        XmlElement(
            ElementName = "OTPR", Namespace = "uz:rwc:document:resend:1.8", Type = typeof(OTPR_As_ResendDoc_v1_8)),
        XmlElement(
            ElementName = "OTPR", Namespace = "uz:rwc:document:arrived:1.8", Type = typeof(OTPR_As_ArrivedDoc_v1_8)),
        XmlElement(
            ElementName = "OTPR", Namespace = "uz:rwc:document:reviewed:1.8", Type = typeof(OTPR_As_ReviewedDoc_v1_8)),
        XmlElement(
            ElementName = "OTPR", Namespace = "uz:rwc:document:uncredited:1.8", Type = typeof(OTPR_As_UncreditedDoc_v1_8)),
        XmlElement(
            ElementName = "OTPR", Namespace = "uz:rwc:document::foreign:1.8", Type = typeof(OTPR_As_ForeignDoc_v1_8)),
        XmlElement(
            ElementName = "OTPR", Namespace = "uz:rwc:document::entered:1.8", Type = typeof(OTPR_As_EnteredDoc_v1_8)),
        XmlElement(
            ElementName = "OTPR", Namespace = "uz:rwc_document::exited:1.8", Type = typeof(OTPR_As_ExitedDoc_v1_8))]
        public OTPR_v1_8 OTPR;
        
        /// <summary>
        /// The same namespace-to-class mapping as for OTPR, here for the change set of this link.
        /// </summary>
        [XmlElement(
            ElementName = "changes", Namespace = "uz:rwc:document:project:1.8", Type = typeof(ProjectChanges_v1_8)),
        XmlElement(
            ElementName = "changes", Namespace = "uz:rwc:document:accepted:1.8", Type = typeof(AcceptChanges_v1_8)),
        XmlElement(
            ElementName = "changes", Namespace = "uz:rwc:document:resend:1.8", Type = typeof(ResendChanges_v1_8)),
        XmlElement(
            ElementName = "changes", Namespace = "uz:rwc:document:arrived:1.8", Type = typeof(ArrivedChanges_v1_8)),
        XmlElement(
            ElementName = "changes", Namespace = "uz:rwc:document:reviewed:1.8", Type = typeof(ReviewedChanges_v1_8)),
        XmlElement(
            ElementName = "changes", Namespace = "uz:rwc:document:uncredited:1.8", Type = typeof(UncreditChanges_v1_8)),
        XmlElement(
            ElementName = "changes", Namespace = "uz:rwc:document::foreign:1.8", Type = typeof(ForeignChanges_v1_8)),
        XmlElement(
            ElementName = "changes", Namespace = "uz:rwc:document::entered:1.8", Type = typeof(EnteredChanges_v1_8)),
        XmlElement(
            ElementName = "changes", Namespace = "uz:rwc_document::exited:1.8", Type = typeof(ExitedChanges_v1_8))]
        public BaseChange_v1_8 changes;
        
        /// <summary>
        /// No byte order mark; the second false means invalid byte sequences are replaced instead
        /// of raising an exception.
        /// </summary>
        private static System.Text.Encoding m_canonical_encoding = new System.Text.UTF8Encoding(false, false);
        
        /// <summary>
        /// Produces the bytes that a signature covers: no XML declaration, no indentation and no
        /// BOM, so the same object always yields the same bytes.
        /// </summary>
        public byte[] CanonicalSerialize()
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Binding the empty prefix to the document namespace makes it the default namespace,
            // so the serializer does not add its own prefixes or xsi/xsd declarations to the root.
            ns.Add("", "uz:rwc:document:1.8");

            var stream = new MemoryStream();
            var settings = new XmlWriterSettings();
            settings.Indent = false;
            settings.OmitXmlDeclaration = true;
            settings.Encoding = m_canonical_encoding;
            System.Xml.XmlWriter w = System.Xml.XmlWriter.Create(stream, settings);
            // Serializing this.GetType() handles subclasses of DocumentData_v1_8 as their actual
            // type.
            XmlSerializer ser = new XmlSerializer(this.GetType(), "uz:rwc:document:1.8");
            ser.Serialize(w, this, ns);
            // Close flushes the buffered writer; without it, ToArray could return incomplete
            // output.
            w.Close();
            return stream.ToArray();
        }
    }
}
