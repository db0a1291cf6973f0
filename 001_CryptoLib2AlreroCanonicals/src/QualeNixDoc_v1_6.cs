/*
 * Models one version in a chain of document versions and rebuilds the OTPR record it stands for.
 * AddChange makes each new version embed a full copy of the previous one plus a change set.
 * GetChanges derives that set by loading two OTPR records as XML trees and diffing them:
 * WriteChangesInTag walks child elements with two cursors and records path-addressed insert and
 * delete actions, while WriteChangesInAttributes records attribute updates and deletions per
 * element. ToOTPR goes the other way, walking the embedded chain back to a version that holds a
 * full record and replaying each change set forward in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Security;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    [XmlRoot("qualenix-doc", Namespace = "uz:rwc:document:1.6")]
    public class QualeNixDoc_v1_6 : QualeNixDoc
    {
        [XmlElement("document-data", Namespace = "uz:rwc:document:1.6")]
        public DocumentData_v1_6 data;
        /// <summary>
        /// XmlSerializer writes this byte array as base64 text.
        /// </summary>
        [XmlElement("signature")]
        public byte[] signature;

        public static QualeNixDoc_v1_6 Deserialize(byte[] bytes)
        {
            XmlSerializer ser = new XmlSerializer(typeof(QualeNixDoc_v1_6));
            using (MemoryStream ms = new MemoryStream(bytes))
            using (XmlTextReader ss = new XmlTextReader(ms))
            {
                // With no resolver, external DTDs and entities named in the input are not fetched.
                ss.XmlResolver = null;
                return (QualeNixDoc_v1_6)ser.Deserialize(ss);
            }
        }

        /// <summary>
        /// Returns null on any failure, including malformed XML or a root element other than
        /// qualenix-doc.
        /// </summary>
        public static QualeNixDoc_v1_6 DeserializeWithoutExceptions(byte[] bytes)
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
        /// Builds a change set that turns prev_doc into last_doc; the kind only chooses the
        /// subtype, and so the namespace, the set is stored under. Both records are serialized and
        /// loaded as DOMs so they can be compared node by node.
        /// </summary>
        public static BaseChange_v1_6 GetChanges(OTPR_v1_6 prev_doc, OTPR_v1_6 last_doc, QualeNixDocChangeKind modification_kind)
        {
            BaseChange_v1_6 result;
            switch (modification_kind)
            {
                case QualeNixDocChangeKind.Project:
                    result = new ProjectChanges_v1_6();
                    break;
                case QualeNixDocChangeKind.Accept:
                    result = new AcceptChanges_v1_6();
                    break;
                case QualeNixDocChangeKind.Resend:
                    result = new ResendChanges_v1_6();
                    break;
                case QualeNixDocChangeKind.Arrive:
                    result = new ArrivedChanges_v1_6();
                    break;
                case QualeNixDocChangeKind.Review:
                    result = new ReviewedChanges_v1_6();
                    break;
                case QualeNixDocChangeKind.Uncredit:
                    result = new UncreditChanges_v1_6();
                    break;
                case QualeNixDocChangeKind.Foreign:
                    result = new ForeignChanges_v1_6();
                    break;
                case QualeNixDocChangeKind.Entered:
                    result = new EnteredChanges_v1_6();
                    break;
                case QualeNixDocChangeKind.Exited:
                    result = new ExitedChanges_v1_6();
                    break;
                default:
                    // Any kind not listed, including a value outside the enum, stops here before
                    // any comparison is done.
                    throw new Exception("Unknown kind of changes");
            }

            XmlDocument last_doc_dom = new XmlDocument();
            XmlDocument prev_doc_dom = new XmlDocument();

            using (var ms = new System.IO.MemoryStream(last_doc.Serialize(System.Text.Encoding.UTF8)))
            {
                last_doc_dom.Load(ms);
            }

            using (var ms = new System.IO.MemoryStream(prev_doc.Serialize(System.Text.Encoding.UTF8)))
            {
                prev_doc_dom.Load(ms);
            }

            // The root's default-namespace declaration is removed from both trees so it is not
            // compared as an ordinary attribute and reported as a change; element comparison below
            // uses names, not namespace URIs.
            if (last_doc_dom.DocumentElement.HasAttributes)
                last_doc_dom.DocumentElement.RemoveAttribute("xmlns");

            if (prev_doc_dom.DocumentElement.HasAttributes)
                prev_doc_dom.DocumentElement.RemoveAttribute("xmlns");

            // The older record is the source and the newer one the destination; a null target
            // makes every path start with the source root's name.
            WriteChangesInTag(result, last_doc_dom.DocumentElement, prev_doc_dom.DocumentElement, null);

            return result;
        }

        public override void CreateNewData(IOTPR otpr)
        {
            // Starts a payload that holds a full record with no earlier version and no changes; an
            // otpr of another IOTPR type becomes null through the as cast.
            data = new DocumentData_v1_6();
            data.OTPR = otpr as OTPR_v1_6;
        }

        public override IOTPR ToOTPR()
        {
            if (data == null)
                return null;

            // The stored record is rebuilt from its own bytes first, so applying changes works on
            // a new object and leaves data.OTPR as it was.
            if (data.OTPR != null)
            {
                OTPR_v1_6 otpr = OTPR_v1_6.Deserialize(data.OTPR.Serialize(Encoding.UTF8));

                var result = ApplyChanges(otpr, data.changes);

                return result;
            }
            else
            {
                // Without a stored record the state comes from the earlier versions. For a chain
                // v3 -> v2 -> v1 where only v1 holds a record R, this call yields R with v1's and
                // then v2's changes applied, and the next line adds v3's changes.
                var otpr = ApplyChanges(null, data.prev_doc);

                var result = ApplyChanges(otpr, data.changes);

                return result;
            }
        }

        public override List<IOTPR> ToAllStatesOTPR()
        {
            throw new Exception("method 'ToAllStatesOTPR' is not implemented.");
        }

        public override QualeNixDoc AddChange(QualeNixDocChanges changes, byte[] signature)
        {
            // Casts to the v1_6 change type; a change set of any other type throws
            // InvalidCastException here.
            return AddChange((BaseChange_v1_6)changes, signature);
        }

        /// <summary>
        /// Returns a new version instead of changing this one: its payload holds no record, only a
        /// copy of this whole version, signature included, plus the given changes and signature.
        /// </summary>
        public QualeNixDoc_v1_6 AddChange(BaseChange_v1_6 changes, byte[] signature)
        {
            QualeNixDoc_v1_6 new_doc = new QualeNixDoc_v1_6();

            new_doc.data = new DocumentData_v1_6();
            new_doc.data.OTPR = null;
            // The round trip through this document's own bytes yields a separate object, so later
            // edits to this instance do not reach the new version.
            new_doc.data.prev_doc = Deserialize(Serialize(Encoding.UTF8));

            new_doc.data.changes = changes;

            new_doc.signature = signature;

            return new_doc;
        }

        protected override byte[] GetCanonicalData()
        {
            // Only the payload goes into the canonical bytes; the signature field sits beside data
            // and is left out.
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

        protected override QualeNixDocChangeKind GetState()
        {
            // A version with no payload reports Project.
            if (data == null)
                return QualeNixDocChangeKind.Project;

            // With no changes the state comes from the previous version when there is one, and
            // only otherwise from the stored record.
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
        /// One attribute name and value collected while diffing; the subclass decides whether it
        /// goes into the update action or the delete action.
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
        /// Compares the children of source (older) and destination (newer) in order with two
        /// cursors, adds actions to changes, and recurses into pairs that line up. Example: source
        /// children [a, b] and destination [c, a, b]; a and c differ in name, a is found one step
        /// ahead, so c is inserted as .../c[1], then a and b pair up and are compared recursively.
        /// </summary>
        public static void WriteChangesInTag(BaseChange_v1_6 changes,
                XmlElement destination,
                XmlElement source, string target)
        {
            // Attribute differences of this element are recorded before anything about its
            // children.
            WriteChangesInAttributes(changes, destination, source, target);

            if ((source.HasChildNodes == false) && (destination.HasChildNodes == false))
                return;

            int loc_pos = 0;
            int transcript_pos = 0;

            while ((loc_pos < source.ChildNodes.Count) || (transcript_pos < destination.ChildNodes.Count))
            {
                // The destination children are used up, so each remaining source child is deleted.
                if ((transcript_pos >= destination.ChildNodes.Count) && (loc_pos < source.ChildNodes.Count))
                {
                    DeleteAction_v1_6 action = new DeleteAction_v1_6();

                    action.target = (target != null) ? target : source.Name;
                    // Paths are the parent target, or the source root's name at the top, followed
                    // by /name[n]; delete paths count positions in the source list.
                    action.target = action.target + "/" + source.ChildNodes[loc_pos].Name + TagNumInCollection(source.ChildNodes, loc_pos);

                    if (changes.actions == null)
                        changes.actions = new System.Collections.Generic.List<CorrectAction_v1_6>();

                    // Deletes go to the front of the list, so they end up ahead of all other
                    // actions and in reverse of the order they were found.
                    changes.actions.Insert(0, action);

                    loc_pos++;

                    continue;
                }

                // The source children are used up, so each remaining destination child is inserted
                // with a copy of its whole subtree.
                if ((loc_pos >= source.ChildNodes.Count) && (transcript_pos < destination.ChildNodes.Count))
                {
                    InsertAction_v1_6 action = new InsertAction_v1_6();

                    action.target = (target != null) ? target : destination.Name;
                    // Insert paths count positions in the destination list.
                    action.target = action.target + "/" + destination.ChildNodes[transcript_pos].Name + TagNumInCollection(destination.ChildNodes, transcript_pos);

                    action.data = XmlElement2OTPRTag((XmlElement)destination.ChildNodes[transcript_pos]);

                    if (changes.actions == null)
                        changes.actions = new System.Collections.Generic.List<CorrectAction_v1_6>();

                    changes.actions.Add(action);

                    transcript_pos++;

                    continue;
                }

                XmlElement loc = (XmlElement)source.ChildNodes[loc_pos];
                XmlElement new_ = (XmlElement)destination.ChildNodes[transcript_pos];

                // With check_child_tags false this compares only names and attributes; differences
                // deeper down are found by the recursion.
                if (IsEqualTags(loc, new_, false))
                {
                    string target_ = (target != null) ? target : source.Name;

                    target_ = target_ + "/";

                    // The recursive target counts the position of the pair in the source list.
                    target_ = target_ + loc.Name + TagNumInCollection(source.ChildNodes, loc_pos);

                    WriteChangesInTag(changes, new_, loc, target_);

                    loc_pos++;
                    transcript_pos++;

                    continue;
                }

                // Same name but different attributes still counts as the same element, so the
                // recursion records the attribute update instead of a delete and insert.
                if (loc.Name == new_.Name)
                {
                    string target_ = (target != null) ? target : source.Name;
                    target_ = target_ + "/";
                    target_ = target_ + loc.Name + TagNumInCollection(source.ChildNodes, loc_pos);

                    WriteChangesInTag(changes, new_, loc, target_);
                    loc_pos++;
                    transcript_pos++;

                    continue;
                }
                else
                {
                    // Names differ: look ahead in the destination for this source child, first as
                    // an exact name-and-attribute match, then by name alone.
                    int edpos;

                    edpos = FindTag(loc, destination.ChildNodes, transcript_pos, false);

                    if (edpos == -1)
                    {
                        edpos = FindTagByName(loc.Name, destination.ChildNodes, transcript_pos);
                    }

                    // edpos is the number of destination children between the cursor and the
                    // match; it cannot be 0 here because the names at the cursor differ, so it is
                    // either -1 or at least 1.
                    if (edpos > 0)
                    {
                        // Every destination child skipped over is new and is inserted.
                        for (int i = 0; i < edpos; i++)
                        {
                            InsertAction_v1_6 action = new InsertAction_v1_6();

                            action.target = (target != null) ? target : destination.Name;
                            action.target = action.target + "/" + ((XmlElement)destination.ChildNodes[transcript_pos + i]).Name + TagNumInCollection(destination.ChildNodes, transcript_pos + i);

                            action.data = XmlElement2OTPRTag((XmlElement)destination.ChildNodes[transcript_pos + i]);

                            if (changes.actions == null)
                                changes.actions = new List<CorrectAction_v1_6>();

                            changes.actions.Add(action);
                        }
                        // Leaves the cursor on the match so the next pass pairs it with the same
                        // source child.
                        transcript_pos = transcript_pos + edpos;
                    }
                    else
                    {
                        // No match ahead, so this source child is gone from the newer record.
                        DeleteAction_v1_6 action = new DeleteAction_v1_6();

                        action.target = (target != null) ? target : source.Name;
                        action.target = action.target + "/" + ((XmlElement)source.ChildNodes[loc_pos]).Name + TagNumInCollection(source.ChildNodes, loc_pos);

                        if (changes.actions == null)
                            changes.actions = new List<CorrectAction_v1_6>();

                        changes.actions.Insert(0, action);

                        loc_pos++;
                    }
                }
            }
        }

        /// <summary>
        /// Diffs the attribute lists of one element pair in order with the same two-cursor walk as
        /// the child elements, and emits at most one DeleteAction and one UpdateAction aimed at the
        /// element's path. New and changed attributes go into the update, removed ones into the
        /// delete.
        /// </summary>
        private static void WriteChangesInAttributes(BaseChange_v1_6 changes,
                XmlElement destination, XmlElement source, string target)
        {
            if ((!source.HasAttributes) && (!destination.HasAttributes))
                return;

            List<ModifiedAttribute> list = new List<ModifiedAttribute>();

            int loc_pos = 0;
            int transcript_pos = 0;

            while ((loc_pos < source.Attributes.Count) || (transcript_pos < destination.Attributes.Count))
            {
                if ((transcript_pos >= destination.Attributes.Count) && (loc_pos < source.Attributes.Count))
                {
                    DeletedAttribute new_deleted_attr = new DeletedAttribute();

                    new_deleted_attr.name = ((XmlAttribute)source.Attributes[loc_pos]).Name;
                    new_deleted_attr.value = ((XmlAttribute)source.Attributes[loc_pos]).Value;

                    list.Add(new_deleted_attr);
                    loc_pos++;

                    continue;
                }

                if ((loc_pos >= source.Attributes.Count) && (transcript_pos < destination.Attributes.Count))
                {
                    UpdatedAttribute attr = new UpdatedAttribute();

                    attr.name = ((XmlAttribute)destination.Attributes[transcript_pos]).Name;
                    attr.value = ((XmlAttribute)destination.Attributes[transcript_pos]).Value;

                    list.Add(attr);
                    transcript_pos++;

                    continue;
                }

                // Same name at both cursors: only a changed value is recorded.
                if (((XmlAttribute)(source.Attributes[loc_pos])).Name == ((XmlAttribute)destination.Attributes[transcript_pos]).Name)
                {
                    if (((XmlAttribute)(source.Attributes[loc_pos])).Value != ((XmlAttribute)destination.Attributes[transcript_pos]).Value)
                    {
                        UpdatedAttribute attr = new UpdatedAttribute();

                        attr.name = ((XmlAttribute)destination.Attributes[transcript_pos]).Name;
                        attr.value = ((XmlAttribute)destination.Attributes[transcript_pos]).Value;

                        list.Add(attr);
                    }

                    loc_pos++;
                    transcript_pos++;

                    continue;
                }

                int edpos;

                edpos = FindAttr(((XmlAttribute)source.Attributes[loc_pos]).Name, destination.Attributes, transcript_pos);

                // As with child elements, edpos is -1 or at least 1 here; the destination
                // attributes skipped over are new and become updates.
                if (edpos > 0)
                {
                    for (int i = 0; i < edpos; i++)
                    {
                        UpdatedAttribute attr = new UpdatedAttribute();

                        attr.name = destination.Attributes[transcript_pos + i].Name;
                        attr.value = destination.Attributes[transcript_pos + i].Value;

                        list.Add(attr);
                    }
                    transcript_pos = transcript_pos + edpos;
                }
                else
                {
                    DeletedAttribute new_deleted_attr = new DeletedAttribute();

                    new_deleted_attr.name = ((XmlAttribute)source.Attributes[loc_pos]).Name;
                    new_deleted_attr.value = ((XmlAttribute)source.Attributes[loc_pos]).Value;

                    list.Add(new_deleted_attr);

                    loc_pos++;
                }
            }

            // The collected attributes are placed on bare elements named like the source element,
            // then serialized and read back as OTPR tags to form each action's data.
            XmlDocument deleted_doc = new XmlDocument();
            XmlDocument updated_doc = new XmlDocument();

            deleted_doc.AppendChild(deleted_doc.CreateElement(source.Name));
            updated_doc.AppendChild(updated_doc.CreateElement(source.Name));

            foreach (ModifiedAttribute attr_ in list)
            {
                if (attr_.GetType() == typeof(DeletedAttribute))
                {
                    XmlAttribute new_attr = deleted_doc.CreateAttribute(attr_.name);

                    new_attr.Value = attr_.value;

                    deleted_doc.DocumentElement.Attributes.Append(new_attr);
                }
                else if (attr_.GetType() == typeof(UpdatedAttribute))
                {
                    XmlAttribute new_attr = updated_doc.CreateAttribute(attr_.name);

                    new_attr.Value = attr_.value;

                    updated_doc.DocumentElement.Attributes.Append(new_attr);
                }
            }

            if (deleted_doc.DocumentElement.HasAttributes)
            {
                DeleteAction_v1_6 action = new DeleteAction_v1_6();

                action.target = (target == null) ? source.Name : target;

                action.data = OTPR_v1_6.DeserializeTag(SerializeXml(deleted_doc));

                if (changes.actions == null)
                    changes.actions = new List<CorrectAction_v1_6>();
                changes.actions.Add(action);
            }

            if (updated_doc.DocumentElement.HasAttributes)
            {
                UpdateAction_v1_6 action = new UpdateAction_v1_6();

                action.target = (target == null) ? source.Name : target;
                action.data = OTPR_v1_6.DeserializeTag(SerializeXml(updated_doc));

                if (changes.actions == null)
                    changes.actions = new List<CorrectAction_v1_6>();
                changes.actions.Add(action);
            }
        }

        /// <summary>
        /// Copies an element's name, attributes and child elements by name into a fresh document
        /// and reads the result back as an OTPR tag; insert actions carry this as their data.
        /// </summary>
        internal static BaseOTPRTag_v1_6 XmlElement2OTPRTag(XmlElement element)
        {
            XmlDocument new_doc = new XmlDocument();

            XmlElement new_tag = (XmlElement)new_doc.AppendChild(new_doc.CreateElement(element.Name));

            XmlElement2OTPRTag(element, new_tag, new_doc);

            return OTPR_v1_6.DeserializeTag(SerializeXml(new_doc));
        }

        /// <summary>
        /// Compares name and attributes pair by pair in position order; children are compared only
        /// when check_child_tags is set, which every call in this file leaves false.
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
                    if (!IsEqualTags((XmlElement)elem1.ChildNodes[i], (XmlElement)elem2.ChildNodes[i], check_child_tags))
                        return false;
            }

            return true;
        }

        /// <summary>
        /// Recursive worker: copies the attributes onto new_tag, then for each child creates a new
        /// element, appends it and fills it the same way.
        /// </summary>
        private static void XmlElement2OTPRTag(XmlElement element, XmlElement new_tag, XmlDocument new_doc)
        {
            if (element.HasAttributes)
                foreach (XmlAttribute attr in element.Attributes)
                    new_tag.Attributes.Append(new_doc.CreateAttribute(attr.Name)).Value = attr.Value;

            if (element.HasChildNodes)
                foreach (XmlElement elem in element.ChildNodes)
                {
                    XmlElement new_elem = new_doc.CreateElement(elem.Name);

                    new_tag.AppendChild(new_elem);
                    XmlElement2OTPRTag(elem, new_elem, new_doc);
                }
        }

        /// <summary>
        /// Returns the offset of the first matching attribute counted from collection_start_pos,
        /// not its absolute index, or -1 when there is none.
        /// </summary>
        private static int FindAttr(string looking_attr_name, XmlAttributeCollection xmlAttributeCollection,
            int collection_start_pos)
        {
            for (int i = collection_start_pos; i < xmlAttributeCollection.Count; i++)
                if (xmlAttributeCollection[i].Name == looking_attr_name)
                    return i - collection_start_pos;

            return -1;
        }

        private static int FindTag(XmlElement lookind_tag, XmlNodeList node_collection,
            int collection_start_pos, bool check_child_tags)
        {
            for (int i = collection_start_pos; i < node_collection.Count; i++)
                if (IsEqualTags(lookind_tag, (XmlElement)node_collection[i], check_child_tags))
                    return i - collection_start_pos;

            return -1;
        }

        /// <summary>
        /// Name-only fallback for FindTag, with the same offset result.
        /// </summary>
        private static int FindTagByName(string looking_tag, XmlNodeList node_collection, int collection_start_pos)
        {
            for (int i = collection_start_pos; i < node_collection.Count; i++)
                if (looking_tag == node_collection[i].Name)
                    return i - collection_start_pos;

            return -1;
        }

        /// <summary>
        /// Gives the 1-based position of the tag among earlier siblings of the same name, itself
        /// included, in brackets. Example: for children a, b, a, position 2 gives "[2]" and
        /// position 1 gives "[1]".
        /// </summary>
        private static string TagNumInCollection(XmlNodeList list, int zero_based_pos_of_tag)
        {
            int j = 0;
            string name = list[zero_based_pos_of_tag].Name;

            for (int i = 0; (i < list.Count && i <= zero_based_pos_of_tag); i++)
                if (((XmlElement)list[i]).Name == name)
                    j++;

            return "[" + j.ToString("D") + "]";
        }

        /// <summary>
        /// Indented UTF-8 without BOM, with an XML declaration; used only to hand temporary
        /// documents to DeserializeTag.
        /// </summary>
        private static byte[] SerializeXml(XmlDocument doc)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = false;
            settings.Encoding = new UTF8Encoding(false);

            using (MemoryStream strm = new MemoryStream())
            using (XmlWriter writer = XmlWriter.Create(strm, settings))
            {
                doc.Save(writer);

                return strm.ToArray();
            }
        }

        /// <summary>
        /// Replays one change set on a record through a DOM, with each action taking the current
        /// document and returning the next one in the order CreateOrderedList gives. A null change
        /// set returns the input record unchanged.
        /// </summary>
        private OTPR_v1_6 ApplyChanges(OTPR_v1_6 cumulative_otpr, BaseChange_v1_6 changes)
        {
            if (changes != null)
            {
                XmlDocument temp_doc = new XmlDocument();

                using (MemoryStream ms = new MemoryStream(cumulative_otpr.Serialize(System.Text.Encoding.UTF8)))
                {
                    temp_doc.Load(ms);
                }

                List<CorrectAction_v1_6> changes_order = changes.CreateOrderedList(true);

                foreach (CorrectAction_v1_6 action in changes_order)
                {
                    // An action that throws is skipped and the remaining actions still run, so the
                    // result then lacks that step.
                    try
                    {
                        temp_doc = action.Apply(temp_doc);
                    }
                    catch
                    {

                    }
                }

                // When the root is in another namespace, the whole tree is rebuilt under the
                // namespace BaseChange_v1_6 gives for this change type.
                string main_ns = BaseChange_v1_6.GetNamespace(changes.GetType());

                if (temp_doc.DocumentElement.NamespaceURI != main_ns)
                {
                    XmlDocument new_temp_doc = CloneDocument(temp_doc, main_ns);

                    temp_doc = new_temp_doc;
                }

                XmlWriterSettings settings = new XmlWriterSettings();

                // Written without indentation so no whitespace is added before the record is read
                // back.
                settings.Indent = false;
                settings.OmitXmlDeclaration = false;
                settings.Encoding = System.Text.Encoding.UTF8;

                using (MemoryStream strm = new MemoryStream())
                using (XmlWriter writer = XmlWriter.Create(strm, settings))
                {
                    temp_doc.Save(writer);

                    OTPR_v1_6 otpr_ = OTPR_v1_6.Deserialize(strm.ToArray());

                    return otpr_;
                }
            }

            return cumulative_otpr;
        }

        /// <summary>
        /// Rebuilds every element under new_namespace with the same names and attributes;
        /// CopyAttributes skips old xmlns attributes so they cannot clash with the new namespace.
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
            foreach (XmlElement loc in from_element.ChildNodes)
            {
                XmlElement new_ = to_dom.CreateElement(loc.Name, ns);

                to_element.AppendChild(new_);

                CopyAttributes(to_dom, new_, loc);

                CopyElements(to_dom, new_, loc, ns);
            }
        }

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
        /// Rebuilds the record one earlier version stands for: if it holds its own record, that
        /// record is copied and its changes applied; otherwise its own prev_doc is resolved first
        /// and then its changes. A null version or payload returns cumulative_otpr unchanged.
        /// </summary>
        private OTPR_v1_6 ApplyChanges(OTPR_v1_6 cumulative_otpr, QualeNixDoc_v1_6 prev_doc)
        {
            if (prev_doc == null)
                return cumulative_otpr;

            if (prev_doc.data == null)
                return cumulative_otpr;

            if (prev_doc.data.OTPR != null)
            {
                OTPR_v1_6 otpr = OTPR_v1_6.Deserialize(prev_doc.data.OTPR.Serialize(System.Text.Encoding.UTF8));

                return ApplyChanges(otpr, prev_doc.data.changes);
            }
            else
            {
                // When a record is passed in, only this version's changes are applied on top and
                // its chain is not walked.
                if (cumulative_otpr != null)
                {
                    var otpr = ApplyChanges(cumulative_otpr, prev_doc.data.changes);

                    return otpr;
                }

                var cumulative = ApplyChanges(cumulative_otpr, prev_doc.data.prev_doc);

                return ApplyChanges(cumulative, prev_doc.data.changes);
            }
        }
    }
}
