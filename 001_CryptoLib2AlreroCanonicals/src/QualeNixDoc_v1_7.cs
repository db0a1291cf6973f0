/*
 * Models a signed document chain. Each document holds either a starting OTPR record, or a copy of
 * the previous document together with a change set and a signature. GetChanges diffs two OTPR
 * records by loading their XML into DOMs and walking attributes and child elements in step. It
 * emits delete, insert and update actions addressed by slash paths with per-name indexes, such as
 * root/item[2]. AddChange wraps the current document as the previous one of a new document. ToOTPR
 * replays the chain from its base record, applying each change set in turn and moving the root
 * into the namespace tied to the change kind, to recover the latest record.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.IO;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// The signature sits beside the data element rather than inside it, so the canonical bytes
    /// from GetCanonicalData cover data only and not the signature.
    /// </summary>
    [XmlRoot("qualenix-doc", Namespace = "uz:rwc:document:1.7")]
    public class QualeNixDoc_v1_7 : QualeNixDoc
    {
        [XmlElement("document-data", Namespace = "uz:rwc:document:1.7")]
        public DocumentData_v1_7 data = null;
        [XmlElement("signature")]
        public byte[] signature = null;

        /// <summary>
        /// Parses a document from XML bytes; with XmlResolver set to null, the reader does not
        /// fetch external entities or DTD references while parsing.
        /// </summary>
        public static QualeNixDoc_v1_7 Deserialize(byte[] bytes)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(QualeNixDoc_v1_7));
            using (MemoryStream document_stream = new MemoryStream(bytes))
            {
                using (XmlReader xmlReader = new XmlTextReader(document_stream) { XmlResolver = null })
                {
                    return (QualeNixDoc_v1_7)xmlSerializer.Deserialize(xmlReader);
                }
            }
        }

        /// <summary>
        /// Any failure, including null bytes or malformed XML, gives null instead of an exception.
        /// </summary>
        public static QualeNixDoc_v1_7 DeserializeWithoutExceptions(byte[] bytes)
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
        /// The content bytes of this document are the canonical form of data alone; a null data
        /// makes this throw.
        /// </summary>
        protected override byte[] GetCanonicalData()
        {
            return data.CanonicalSerialize();
        }



        /// <summary>
        /// The kind only picks the concrete change class, and that class's type later fixes the
        /// namespace used when serializing and when ApplyChanges moves the root. The actions
        /// themselves come from diffing the two records, and any kind outside the nine listed
        /// throws.
        /// </summary>
        public static BaseChange_v1_7 GetChanges(OTPR_v1_7 prev_doc, OTPR_v1_7 last_doc, QualeNixDocChangeKind modification_kind)
        {
            BaseChange_v1_7 changes;
            switch (modification_kind)
            {
                case QualeNixDocChangeKind.Project: 
                    changes = new ProjectChanges_v1_7();
                    break;
                case QualeNixDocChangeKind.Accept:
                    changes = new AcceptChanges_v1_7();
                    break;
                case QualeNixDocChangeKind.Resend:
                    changes = new ResendChanges_v1_7();
                    break;
                case QualeNixDocChangeKind.Arrive:
                    changes = new ArrivedChanges_v1_7();
                    break;
                case QualeNixDocChangeKind.Review:
                    changes = new ReviewedChanges_v1_7();
                    break;
                case QualeNixDocChangeKind.Uncredit:
                    changes = new UncreditChanges_v1_7();
                    break;
                case QualeNixDocChangeKind.Foreign:
                    changes = new ForeignChanges_v1_7();
                    break;
                case QualeNixDocChangeKind.Entered:
                    changes = new EnteredChanges_v1_7();
                    break;
                case QualeNixDocChangeKind.Exited:
                    changes = new ExitedChanges_v1_7();
                    break;
                default:
                    throw new Exception("Unknown kind of changes");
            }

            // Both records are serialized to UTF-8 and reparsed, so the diff runs on the same XML
            // text the OTPR serializer produces.
            XmlDocument xmlDocumentDest = new XmlDocument();
            XmlDocument xmlDocumentSrc = new XmlDocument();
            using (MemoryStream document_stream = new MemoryStream(last_doc.Serialize(Encoding.UTF8)))
            {
                xmlDocumentDest.Load(document_stream);
            }
            using (MemoryStream document_stream = new MemoryStream(prev_doc.Serialize(Encoding.UTF8)))
            {
                xmlDocumentSrc.Load(document_stream);
            }

            // The root's xmlns declaration is removed on both sides, so records whose roots differ
            // only in namespace do not show an attribute update or delete at the root.
            if (xmlDocumentDest.DocumentElement.HasAttributes)
            {
                xmlDocumentDest.DocumentElement.RemoveAttribute("xmlns");
            }

            if (xmlDocumentSrc.DocumentElement.HasAttributes)
            {
                xmlDocumentSrc.DocumentElement.RemoveAttribute("xmlns");
            }

            // A null target makes every generated path start with the root element's own name.
            WriteChangesInTag(changes, xmlDocumentDest.DocumentElement, xmlDocumentSrc.DocumentElement, null);

            return changes;
        }

        /// <summary>
        /// One attribute difference found by the merge walk; the subclass alone tells whether it
        /// was removed or added or changed.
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
        /// Walks the attributes of one element pair in document order with two cursors and produces
        /// at most one delete action and one update action for target. Example: source a,b against
        /// destination a,c,b matches a, then finds b one step ahead in destination. That records c
        /// as an update and resumes with b against b, so nothing is deleted.
        /// </summary>
        private static void WriteChangesInAttributes(BaseChange_v1_7 changes, XmlElement destination, XmlElement source, string target)
        {
            if (!source.HasAttributes && !destination.HasAttributes)
            {
                return;
            }

            List<ModifiedAttribute> modified_attrs = new List<ModifiedAttribute>();
            int pos_src = 0, pos_dst = 0;
            while (pos_src < source.Attributes.Count || pos_dst < destination.Attributes.Count)
            {
                // Destination ran out, so every remaining source attribute was removed.
                if (pos_dst >= destination.Attributes.Count && pos_src < source.Attributes.Count)
                {
                    DeletedAttribute deleted_attr = new DeletedAttribute();
                    deleted_attr.name = source.Attributes[pos_src].Name;
                    deleted_attr.value = source.Attributes[pos_src].Value;
                    modified_attrs.Add(deleted_attr);
                    ++pos_src;
                }
                else if (pos_src >= source.Attributes.Count && pos_dst < destination.Attributes.Count)
                {
                    UpdatedAttribute updated_attr = new UpdatedAttribute();
                    updated_attr.name = destination.Attributes[pos_dst].Name;
                    updated_attr.value = destination.Attributes[pos_dst].Value;
                    modified_attrs.Add(updated_attr);
                    ++pos_dst;
                }
                else
                {
                    // Same name at both cursors: only a changed value is recorded, and both
                    // cursors advance.
                    if (source.Attributes[pos_src].Name == destination.Attributes[pos_dst].Name)
                    {
                        if (source.Attributes[pos_src].Value != destination.Attributes[pos_dst].Value)
                        {
                            UpdatedAttribute updated_attr = new UpdatedAttribute();
                            updated_attr.name = destination.Attributes[pos_dst].Name;
                            updated_attr.value = destination.Attributes[pos_dst].Value;
                            modified_attrs.Add(updated_attr);
                        }
                        ++pos_src;
                        ++pos_dst;
                    }
                    else
                    {
                        // FindAttr returns an offset from pos_dst or -1, and it cannot return 0
                        // here because the names at the cursors differ. A positive offset means
                        // the destination attributes in between were added, so they become updates
                        // and pos_dst jumps to the match; -1 means the source attribute is gone.
                        int found_pos = FindAttr(source.Attributes[pos_src].Name, destination.Attributes, pos_dst);
                        if (found_pos > 0)
                        {
                            for (int ins_attr_pos = 0; ins_attr_pos < found_pos; ++ins_attr_pos)
                            {
                                UpdatedAttribute updated_attr = new UpdatedAttribute();
                                updated_attr.name = destination.Attributes[pos_dst + ins_attr_pos].Name;
                                updated_attr.value = destination.Attributes[pos_dst + ins_attr_pos].Value;
                                modified_attrs.Add(updated_attr);
                            }
                            pos_dst += found_pos;
                        }
                        else
                        {
                            DeletedAttribute deleted_attr = new DeletedAttribute();
                            deleted_attr.name = source.Attributes[pos_src].Name;
                            deleted_attr.value = source.Attributes[pos_src].Value;
                            modified_attrs.Add(deleted_attr);
                            ++pos_src;
                        }
                    }
                }
            }

            // Deleted and updated attributes are gathered on two scratch roots named like the
            // source element. Each root that ends up with attributes becomes an OTPR tag through
            // SerializeXml and DeserializeTag.
            XmlDocument mod_delete = new XmlDocument();
            XmlDocument mod_update = new XmlDocument();
            mod_delete.AppendChild(mod_delete.CreateElement(source.Name));
            mod_update.AppendChild(mod_update.CreateElement(source.Name));
            foreach (ModifiedAttribute mod in modified_attrs)
            {
                if (mod.GetType() == typeof(DeletedAttribute))
                {
                    var new_attr = mod_delete.CreateAttribute(mod.name);
                    new_attr.Value = mod.value;
                    mod_delete.DocumentElement.Attributes.Append(new_attr);
                }
                else if (mod.GetType() == typeof(UpdatedAttribute))
                {
                    var new_attr = mod_update.CreateAttribute(mod.name);
                    new_attr.Value = mod.value;
                    mod_update.DocumentElement.Attributes.Append(new_attr);
                }
            }

            if (mod_delete.DocumentElement.HasAttributes)
            {
                DeleteAction_v1_7 delete = new DeleteAction_v1_7();

                // With no target, the element's own name is the path, which is the case for the
                // root.
                delete.target = target == null ? source.Name : target;
                delete.data = OTPR_v1_7.DeserializeTag(SerializeXml(mod_delete));
                if (changes.actions == null)
                {
                    changes.actions = new List<CorrectAction_v1_7>();
                }
                changes.actions.Add(delete);
            }
            if (mod_update.DocumentElement.HasAttributes)
            {
                UpdateAction_v1_7 update = new UpdateAction_v1_7();

                update.target = target == null ? source.Name : target;
                update.data = OTPR_v1_7.DeserializeTag(SerializeXml(mod_update));

                if (changes.actions == null)
                {
                    changes.actions = new List<CorrectAction_v1_7>();
                }
                changes.actions.Add(update);
            }
        }

        /// <summary>
        /// Diffs one element pair recursively, attributes first, then child elements with two
        /// cursors. Paired children recurse with the path extended by name and per-name index;
        /// added children become inserts carrying a copy of the new element, and removed ones
        /// become deletes. Children are cast to XmlElement, so both sides must hold element
        /// children only, or the cast throws.
        /// </summary>
        public static void WriteChangesInTag(BaseChange_v1_7 changes, XmlElement destination, XmlElement source, string target)
        {
            WriteChangesInAttributes(changes, destination, source, target);

            if (!source.HasChildNodes && !destination.HasChildNodes)
            {
                return;
            }

            int pos_src = 0, pos_dst = 0;
            while (pos_src < source.ChildNodes.Count || pos_dst < destination.ChildNodes.Count)
            {
                // Destination ran out, so the remaining source children were removed. Each delete
                // goes to the front of the list, so deletes found later, which sit further along
                // the same parent, come before earlier ones.
                if (pos_dst >= destination.ChildNodes.Count && pos_src < source.ChildNodes.Count)
                {
                    DeleteAction_v1_7 delete = new DeleteAction_v1_7();
                    delete.target = target != null ? target : source.Name;
                    delete.target += "/" + source.ChildNodes[pos_src].Name + TagNumInCollection(source.ChildNodes, pos_src);

                    if (changes.actions == null)
                    {
                        changes.actions = new List<CorrectAction_v1_7>();
                    }
                    changes.actions.Insert(0, delete);

                    ++pos_src;
                }
                else if (pos_src >= source.ChildNodes.Count && pos_dst < destination.ChildNodes.Count)
                {
                    // Source ran out, so each remaining destination child is an insert at its
                    // destination path with a full copy of it as data; inserts are appended in the
                    // order found.
                    InsertAction_v1_7 insert = new InsertAction_v1_7();
                    insert.target = target != null ? target : destination.Name;
                    insert.target += "/" + destination.ChildNodes[pos_dst].Name + TagNumInCollection(destination.ChildNodes, pos_dst);
                    insert.data = XmlElement2OTPRTag(((XmlElement)destination.ChildNodes[pos_dst]));

                    if (changes.actions == null)
                    {
                        changes.actions = new List<CorrectAction_v1_7>();
                    }
                    changes.actions.Add(insert);

                    ++pos_dst;
                }
                else
                {
                    // With check_child_tags false, only names and attributes are compared;
                    // differences among children are left to the recursion.
                    XmlElement xmlElementSrc = (XmlElement)source.ChildNodes[pos_src];
                    XmlElement xmlElementDest = (XmlElement)destination.ChildNodes[pos_dst];
                    if (IsEqualTags(xmlElementSrc, xmlElementDest, false))
                    {
                        // The path uses the source-side index; for example, the second child named
                        // item gives target/item[2].
                        string to_target = target != null ? target : source.Name;
                        to_target += "/";
                        to_target += xmlElementSrc.Name + TagNumInCollection(source.ChildNodes, pos_src);

                        WriteChangesInTag(changes, xmlElementDest, xmlElementSrc, to_target);
                        ++pos_src;
                        ++pos_dst;
                    }
                    else
                    {
                        // если имена совпадают, то нужно углубиться в детали.
                        if (xmlElementSrc.Name == xmlElementDest.Name)
                        {
                            // Same name with different attributes still pairs the two elements,
                            // and the recursion records the attribute delete or update.
                            string to_target = target != null ? target : source.Name;
                            to_target += "/";
                            to_target += xmlElementSrc.Name + TagNumInCollection(source.ChildNodes, pos_src);

                            WriteChangesInTag(changes, xmlElementDest, xmlElementSrc, to_target);
                            ++pos_src;
                            ++pos_dst;
                        }
                        else
                        {
                            //2. найти этот тэг по всей коллекции. в случае неудачи найти тэг по имени. в случае не-
                            //удачи сделать удаление
                            int found_pos = FindTag(xmlElementSrc, destination.ChildNodes, pos_dst, false);
                            if (found_pos == -1)
                            {
                                found_pos = FindTagByName(xmlElementSrc.Name, destination.ChildNodes, pos_dst);
                            }
                            // The offset counts from pos_dst and cannot be 0 here, since the name
                            // there differs. Example: source p against destination q,r,p gives 2,
                            // so q and r become inserts and the walk resumes with p against p.
                            if (found_pos > 0)
                            {
                                for (int ins_tag_pos = 0; ins_tag_pos < found_pos; ++ins_tag_pos)
                                {
                                    InsertAction_v1_7 insert = new InsertAction_v1_7();
                                    insert.target = target != null ? target : destination.Name;
                                    insert.target += "/" + ((XmlElement)destination.ChildNodes[pos_dst + ins_tag_pos]).Name + TagNumInCollection(destination.ChildNodes, pos_dst + ins_tag_pos);
                                    insert.data = XmlElement2OTPRTag((XmlElement)destination.ChildNodes[pos_dst + ins_tag_pos]);

                                    if (changes.actions == null)
                                    {
                                        changes.actions = new List<CorrectAction_v1_7>();
                                    }
                                    changes.actions.Add(insert);
                                }
                                pos_dst += found_pos;
                            }
                            else
                            {
                                // Nothing matches ahead, so the source child counts as removed,
                                // and its delete also goes to the front of the list.
                                DeleteAction_v1_7 delete = new DeleteAction_v1_7();
                                delete.target = target != null ? target : source.Name;
                                delete.target += "/" + ((XmlElement)source.ChildNodes[pos_src]).Name + TagNumInCollection(source.ChildNodes, pos_src);

                                if (changes.actions == null)
                                {
                                    changes.actions = new List<CorrectAction_v1_7>();
                                }
                                changes.actions.Insert(0, delete);

                                ++pos_src;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies element's name, attributes and child elements into a fresh document and reads the
        /// copy back as an OTPR tag, using the same bytes path as the attribute actions.
        /// </summary>
        internal static BaseOTPRTag_v1_7 XmlElement2OTPRTag(XmlElement element)
        {
            XmlDocument new_doc = new XmlDocument();
            XmlElement new_element = (XmlElement)new_doc.AppendChild(new_doc.CreateElement(element.Name));
            XmlElement2OTPRTag(element, new_element, new_doc);

            return OTPR_v1_7.DeserializeTag(SerializeXml(new_doc));
        }

        /// <summary>
        /// Compares names and the ordered list of attribute names and values; the same attributes
        /// in a different order count as different. Two elements with the same name and no
        /// attributes are equal at once.
        /// </summary>
        private static bool IsEqualTags(XmlElement elem1, XmlElement elem2, bool check_child_tags)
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
            for (int pos = 0; pos < elem1.Attributes.Count; ++pos)
            {
                if (elem1.Attributes[pos].Name != elem2.Attributes[pos].Name)
                {
                    return false;
                }
                else if (elem1.Attributes[pos].Value != elem2.Attributes[pos].Value)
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
                for (int pos = 0; pos < elem2.ChildNodes.Count; ++pos)
                {
                    if (!IsEqualTags((XmlElement)elem1.ChildNodes[pos], (XmlElement)elem2.ChildNodes[pos], check_child_tags))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Appends copies of the attributes, then of each child element in order, recursing per
        /// child; each child must be an element, since the foreach casts to XmlElement.
        /// </summary>
        private static void XmlElement2OTPRTag(XmlElement element, XmlElement new_tag, XmlDocument new_doc)
        {
            if (element.HasAttributes)
            {
                foreach (XmlAttribute attr_src in element.Attributes)
                {
                    new_tag.Attributes.Append(new_doc.CreateAttribute(attr_src.Name)).Value = attr_src.Value;
                }
            }
            if (element.HasChildNodes)
            {
                foreach (XmlElement elem_src in element.ChildNodes)
                {
                    XmlElement new_elem = new_doc.CreateElement(elem_src.Name);
                    new_tag.AppendChild(new_elem);
                    XmlElement2OTPRTag(elem_src, new_elem, new_doc);
                }
            }
        }

        /// <summary>
        /// Returns the distance from collection_start_pos to the first attribute with that name, or
        /// -1; for example, a start of 1 and a match at index 3 give 2.
        /// </summary>
        private static int FindAttr(string looking_attr_name, XmlAttributeCollection xmlAttributeCollection, int collection_start_pos)
        {
            for (int pos = collection_start_pos; pos < xmlAttributeCollection.Count; ++pos)
            {
                if (xmlAttributeCollection[pos].Name == looking_attr_name)
                {
                    return pos - collection_start_pos;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same offset convention as FindAttr, with a match requiring the name and attributes that
        /// IsEqualTags compares.
        /// </summary>
        private static int FindTag(XmlElement lookind_tag, XmlNodeList node_collection, int collection_start_pos, bool check_child_tags)
        {
            for (int pos = collection_start_pos; pos < node_collection.Count; ++pos)
            {
                if (IsEqualTags(lookind_tag, (XmlElement)node_collection[pos], check_child_tags))
                {
                    return pos - collection_start_pos;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same offset convention as FindAttr, matching on the element name only.
        /// </summary>
        private static int FindTagByName(string looking_tag, XmlNodeList node_collection, int collection_start_pos)
        {
            for (int pos = collection_start_pos; pos < node_collection.Count; ++pos)
            {
                if (looking_tag == node_collection[pos].Name)
                {
                    return pos - collection_start_pos;
                }
            }
            return -1;
        }

        /// <summary>
        /// Builds the path suffix holding the 1-based position of the tag among same-named siblings
        /// up to and including it. Example: children a,b,a give "[2]" for position 2 and "[1]" for
        /// the b at position 1.
        /// </summary>
        private static string TagNumInCollection(XmlNodeList list, int zero_based_pos_of_tag)
        {
            int num = 0;
            string name = list[zero_based_pos_of_tag].Name;
            for (int pos = 0; pos < list.Count && pos <= zero_based_pos_of_tag; ++pos)
            {
                XmlElement el = (XmlElement)list[pos];
                if (el.Name == name)
                {
                    ++num;
                }
            }
            return "[" + num.ToString("D") + "]";
        }

        /// <summary>
        /// Writes the document as indented UTF-8 without a byte order mark and with an XML
        /// declaration; the bytes feed OTPR_v1_7.DeserializeTag.
        /// </summary>
        private static byte[] SerializeXml(XmlDocument doc)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = false;
            settings.Encoding = new UTF8Encoding(false);

            using (MemoryStream byte_stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(byte_stream, settings))
                {
                    doc.Save(writer);
                    return byte_stream.ToArray();
                }
            }
        }

        /// <summary>
        /// Builds the next document in the chain. Its data holds a copy of this whole document,
        /// signature included, as prev_doc, plus the given changes and signature, and no OTPR. The
        /// copy comes from a serialize and deserialize round trip, so later edits to this instance
        /// do not reach the new document.
        /// </summary>
        public QualeNixDoc_v1_7 AddChange(BaseChange_v1_7 changes, byte[] signature)
        {
            QualeNixDoc_v1_7 res_doc = new QualeNixDoc_v1_7();
            res_doc.data = new DocumentData_v1_7();
            res_doc.data.OTPR = null;
            res_doc.data.prev_doc = Deserialize(this.Serialize(Encoding.UTF8));
            res_doc.data.changes = changes;
            res_doc.signature = signature;

            return res_doc;
        }

        /// <summary>
        /// Starts a chain from otpr; an IOTPR that is not an OTPR_v1_7 leaves OTPR null because of
        /// the as cast.
        /// </summary>
        public override void CreateNewData(IOTPR otpr)
        {
            this.data = new DocumentData_v1_7();
            this.data.OTPR = otpr as OTPR_v1_7;
        }

        /// <summary>
        /// The cast throws InvalidCastException for change objects that are not a BaseChange_v1_7.
        /// </summary>
        public override QualeNixDoc AddChange(QualeNixDocChanges changes, byte[] signature)
        {
            return AddChange((BaseChange_v1_7)changes, signature);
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

        protected override void SetSignature(byte[] signature)
        {
            this.signature = signature;
        }

        /// <summary>
        /// Gives the latest known state, checked in this order: the kind of this document's
        /// changes, then the starting OTPR's state, then the previous document's state. With no
        /// data the document counts as a project.
        /// </summary>
        protected override QualeNixDocChangeKind GetState()
        {
            if (data == null)
            {
                return QualeNixDocChangeKind.Project;
            } 
            if (data.changes == null)
            {
                if (data.prev_doc == null)
                {
                    return data.OTPR.State;
                }
                else
                {
                    return data.prev_doc.State;
                }
            }
            else
            {
                return data.changes.Operation;
            }
        }

        /// <summary>
        /// Rebuilds the latest record. A document with a starting OTPR applies its own changes to a
        /// copy of it; a later document first replays the documents before it and then applies its
        /// own changes.
        /// </summary>
        public override IOTPR ToOTPR()
        {
            if (data == null)
            {
                return null;
            }

            if (data.OTPR != null)
            {
                // The round trip gives a separate object, so the caller never receives the stored
                // starting record itself, even when there are no changes.
                OTPR_v1_7 cumulative_otpr = OTPR_v1_7.Deserialize(data.OTPR.Serialize(Encoding.UTF8));
                OTPR_v1_7 last_otpr = this.ApplyChanges(cumulative_otpr, data.changes);
                return last_otpr;
            }
            else
            {
                OTPR_v1_7 start_otpr = ApplyChanges(null, this.data.prev_doc);
                OTPR_v1_7 last_otpr = ApplyChanges(start_otpr, this.data.changes);
                return last_otpr;
            }
        }

        public override List<IOTPR> ToAllStatesOTPR()
        {
            throw new Exception("method 'ToAllStatesOTPR' is not implemented.");
        }

        /// <summary>
        /// Loads the record into a DOM and applies the actions from CreateOrderedList(true) in
        /// order, each action returning the document used next. It then reads the result back as an
        /// OTPR; null changes return the record as given.
        /// </summary>
        private OTPR_v1_7 ApplyChanges(OTPR_v1_7 cumulative_otpr, BaseChange_v1_7 changes)
        {
            if (changes != null)
            {
                XmlDocument xmlDocument = new XmlDocument();
                using (MemoryStream document_stream = new MemoryStream(cumulative_otpr.Serialize(Encoding.UTF8)))
                {
                    xmlDocument.Load(document_stream);
                }
                List<CorrectAction_v1_7> apply_actions = changes.CreateOrderedList(true);
                foreach (CorrectAction_v1_7 action in apply_actions)
                {
                    try 
                    {
                        xmlDocument = action.Apply(xmlDocument);
                    }
                    catch
                    {
                    }
                }
                // The root moves into the namespace tied to the change type whenever it differs,
                // so the reread record carries the namespace of its latest state.
                string new_namespace = BaseChange_v1_7.GetNamespace(changes.GetType());
                if (xmlDocument.DocumentElement.NamespaceURI != new_namespace)
                {
                    XmlDocument copy_document = this.CloneDocument(xmlDocument, new_namespace);
                    xmlDocument = copy_document;
                }
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = false;
                settings.OmitXmlDeclaration = false;
                settings.Encoding = Encoding.UTF8;
                using (MemoryStream document_stream = new MemoryStream())
                {
                    using (XmlWriter writer = XmlWriter.Create(document_stream, settings))
                    {
                        xmlDocument.Save(writer);
                        return OTPR_v1_7.Deserialize(document_stream.ToArray());
                    }
                }
            }
            return cumulative_otpr;
        }

        /// <summary>
        /// Rebuilds the whole tree with every element in new_namespace, because an existing
        /// XmlElement's NamespaceURI cannot be changed. Attribute names and values carry over,
        /// except those named exactly xmlns.
        /// </summary>
        private XmlDocument CloneDocument(XmlDocument orig_dom, string new_namespace)
        {
            XmlDocument copy_document = new XmlDocument();
            copy_document.AppendChild(copy_document.CreateElement(orig_dom.DocumentElement.Name, new_namespace));
            CopyAttributes(copy_document, (XmlElement)copy_document.DocumentElement, orig_dom.DocumentElement);
            CopyElements(copy_document, (XmlElement)copy_document.DocumentElement, orig_dom.DocumentElement, new_namespace);
            return copy_document;
        }

        /// <summary>
        /// Recurses through child elements in order, creating each one in ns; children must be
        /// elements because the foreach casts to XmlElement.
        /// </summary>
        private void CopyElements(XmlDocument to_dom, XmlElement to_element, XmlElement from_element, string ns)
        {
            foreach (XmlElement from_el in from_element.ChildNodes)
            {
                XmlElement new_el = to_dom.CreateElement(from_el.Name, ns);
                to_element.AppendChild(new_el);
                CopyAttributes(to_dom, new_el, from_el);
                CopyElements(to_dom, new_el, from_el, ns);
            }
        }

        private void CopyAttributes(XmlDocument to_dom, XmlElement to_element, XmlElement from_element)
        {
            if (!from_element.HasAttributes)
            {
                return;
            }
            foreach (XmlAttribute attr in from_element.Attributes)
            {
                if (attr.Name != "xmlns")
                {
                    XmlAttribute new_attr = to_dom.CreateAttribute(attr.Name);
                    new_attr.Value = attr.Value;
                    to_element.Attributes.Append(new_attr);
                }
            }
        }

        /// <summary>
        /// Returns the record as it stands after prev_doc's changes, recursing back to the document
        /// that holds a starting OTPR and applying each change set on the way forward. Example:
        /// D3's prev is D2, whose prev is D1 with an OTPR. ToOTPR on D3 calls this with null and
        /// D2, so D1 is replayed first (a copy of its OTPR plus D1's changes), then D2's changes
        /// are applied, and ToOTPR adds D3's.
        /// </summary>
        private OTPR_v1_7 ApplyChanges(OTPR_v1_7 cumulative_otpr, QualeNixDoc_v1_7 prev_doc)
        {
            if (prev_doc == null)
            {
                return cumulative_otpr;
            }
            if (prev_doc.data == null)
            {
                return cumulative_otpr;
            }
            if (prev_doc.data.OTPR != null)
            {
                OTPR_v1_7 new_otpr = OTPR_v1_7.Deserialize(prev_doc.data.OTPR.Serialize(Encoding.UTF8));
                return ApplyChanges(new_otpr, prev_doc.data.changes);
            }
            else if (cumulative_otpr != null)
            {
                // A record already in hand is only advanced by this document's own changes.
                return ApplyChanges(cumulative_otpr, prev_doc.data.changes);
            }
            else
            {
                OTPR_v1_7 new_otpr_otpr = ApplyChanges(cumulative_otpr, prev_doc.data.prev_doc);
                return ApplyChanges(new_otpr_otpr, prev_doc.data.changes);
            }
        }
    }
}
