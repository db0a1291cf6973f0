/*
 * Represents one signed version of a document as a chain: the first version stores a whole OTPR,
 * and each later version wraps a copy of the previous version plus a set of changes. GetChanges
 * builds those changes by turning two OTPRs into DOM trees and walking both trees in parallel,
 * through WriteChangesInTag and WriteChangesInAttributes. It records insert, delete and update
 * actions addressed by paths such as root/child[2]. ToOTPR and ToAllStatesOTPR rebuild states by
 * going recursively to the first version and replaying each version's actions on a DOM. After each
 * replay the DOM is moved into the namespace of that version's changes type. AddChange makes the
 * next link in the chain, and the signature bytes are stored as given.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// The data field is written inside this root under the same element name and namespace that
    /// DocumentData_v1_12 uses as its own root.
    /// </summary>
    [XmlRootAttribute("qualenix-doc", Namespace = "uz:rwc:document:1.12")]
	public class QualeNixDoc_v1_12 : QualeNixDoc
	{
		[XmlElement("document-data", Namespace = "uz:rwc:document:1.12")]
		public DocumentData_v1_12 data;
        [XmlElement("signature")]
        public byte[] signature;

        /// <summary>
        /// A null XmlResolver keeps the reader from fetching external resources that the XML points
        /// to.
        /// </summary>
        public static QualeNixDoc_v1_12 Deserialize(byte[] bytes)
        {
            XmlSerializer ser = XmlParser.GetXmlSerializer(typeof(QualeNixDoc_v1_12), null);
            using (MemoryStream ms = new MemoryStream(bytes))
            using (XmlReader xr = new XmlTextReader(ms) { XmlResolver = null })
                return (QualeNixDoc_v1_12)ser.Deserialize(xr);
        }

        public static QualeNixDoc_v1_12 DeserializeWithoutExceptions(byte[] bytes)
        {
            // Any parse failure, including null or malformed bytes, becomes a null result.
            try { return QualeNixDoc_v1_12.Deserialize(bytes); } catch { return null; }
        }

        /// <summary>
        /// If otpr is not an OTPR_v1_12, the 'as' cast gives null, and the new data then has
        /// neither OTPR nor prev_doc.
        /// </summary>
        public override void CreateNewData(IOTPR otpr) 
        {
            this.data = new DocumentData_v1_12();
            this.data.OTPR = otpr as OTPR_v1_12;
        }

        #region Атрибуты
        /// <summary>
        /// One attribute difference; the subclass (updated or deleted) decides whether it goes into
        /// the update action or the delete action.
        /// </summary>
        private class ModifiedAttribute
        {
            internal string name;
            internal string value;
        }

        private class UpdatedAttribute : ModifiedAttribute { }
        private class DeletedAttribute : ModifiedAttribute { }
        #endregion
        /// <summary>
        /// Получить перечень действий, которые необходимо применить, чтобы перевести документ из "старого" (prev_doc) состояния в "новое" (last_doc)
        /// </summary>
        /// <param name="prev_doc">Документ до внесения изменений</param>
        /// <param name="last_doc">Документ после внесения изменений</param>
        /// <returns>Перечень действий, которые необходимо совершить для того, чтобы перевести документ в последнее состояние</returns>
        public static BaseChange_v1_12 GetChanges(OTPR_v1_12 prev_doc, OTPR_v1_12 last_doc, QualeNixDocChangeKind modification_kind)
        {
            // The change kind picks the subclass, and the subclass later fixes the namespace the
            // changes are written in and the namespace ApplyChanges moves the result into.
            BaseChange_v1_12 changes;
            // Определить тип изменений
            switch (modification_kind)
            {
                case QualeNixDocChangeKind.Project:
                    changes = new ProjectChanges_v1_12();
                    break;
                case QualeNixDocChangeKind.Accept:
                    changes = new AcceptChanges_v1_12();
                    break;
                case QualeNixDocChangeKind.Resend:
                    changes = new ResendChanges_v1_12();
                    break;
                case QualeNixDocChangeKind.Arrive:
                    changes = new ArrivedChanges_v1_12();
                    break;
                case QualeNixDocChangeKind.Review:
                    changes = new ReviewedChanges_v1_12();
                    break;
                case QualeNixDocChangeKind.Uncredit:
                    changes = new UncreditChanges_v1_12();
                    break;
                case QualeNixDocChangeKind.Foreign:
                    changes = new ForeignChanges_v1_12();
                    break;
                case QualeNixDocChangeKind.Entered:
                    changes = new EnteredChanges_v1_12();
                    break;
                case QualeNixDocChangeKind.Exited:
                    changes = new ExitedChanges_v1_12();
                    break;
                default: throw new Exception("Unknown kind of changes");
            }

            // Both OTPRs are serialized and loaded as DOMs, so the comparison works on XML
            // structure and not on object fields.
            XmlDocument new_doc = new XmlDocument();
            XmlDocument old_doc = new XmlDocument();
            using (MemoryStream ms_last_doc = new MemoryStream(last_doc.Serialize(Encoding.UTF8))) new_doc.Load(ms_last_doc);
            using (MemoryStream ms_prev_doc = new MemoryStream(prev_doc.Serialize(Encoding.UTF8))) old_doc.Load(ms_prev_doc);

            // Удалить ненужные атрибуты
            if (new_doc.DocumentElement.HasAttributes) new_doc.DocumentElement.RemoveAttribute("xmlns");
            // Both roots drop their xmlns attribute, so the namespace declaration is not compared
            // as an ordinary attribute.
            if (old_doc.DocumentElement.HasAttributes) old_doc.DocumentElement.RemoveAttribute("xmlns");
            
            // The new tree is the destination and the old tree is the source; a null target makes
            // paths start at the root element's name.
            WriteChangesInTag(changes, new_doc.DocumentElement, old_doc.DocumentElement, null);
            return changes;
        }

        /// <summary>
        /// Only the data part is canonicalized; the signature field is not part of these bytes.
        /// </summary>
        protected override byte[] GetCanonicalData() { return this.data.CanonicalSerialize(); }

        /// <summary>
        /// With no changes, the state comes from the stored OTPR on a first version, or from the
        /// previous version otherwise; with changes, it is the operation the changes carry.
        /// </summary>
        protected override QualeNixDocChangeKind GetState()
        {
            if (this.data == null) return QualeNixDocChangeKind.Project;
            if (this.data.changes == null)
            {
                if (this.data.prev_doc == null)
                    return this.data.OTPR.State;
                else
                    return this.data.prev_doc.State;
            }
            else
                return this.data.changes.Operation;
        }

        protected override QualeNixDocChanges GetChanges()
        {
            if (this.data == null) return null;
            return this.data.changes;
        }

        public override IOTPR ToOTPR()
        {
            if (this.data == null) return null;
            // First version: the OTPR is copied through a serialize/deserialize round trip, so the
            // result is never the stored data.OTPR object itself, even when changes is null.
            if (this.data.OTPR != null)
            {
                // Первая версия документа
                OTPR_v1_12 tmp = OTPR_v1_12.Deserialize(this.data.OTPR.Serialize(Encoding.UTF8));
                var otpr = ApplyChanges(tmp, this.data.changes);
                return otpr;
            }
            else
            {
                // Последующие версии документа
                var prev_otpr = ApplyChanges((OTPR_v1_12)null, this.data.prev_doc);
                var otpr = ApplyChanges(prev_otpr, this.data.changes);
                return otpr;
            }
        }

        /// <summary>
        /// Returns one OTPR per version, ordered oldest first; with no data the list is empty.
        /// </summary>
        public override List<IOTPR> ToAllStatesOTPR()
        {
            var states = new List<IOTPR>();
            if (this.data == null) return states;
            GetAllStatesDoc(ref states, this);
            return states;
        }

        /// <summary>
        /// Recursion reaches the first version before anything is added, so each later version
        /// appends its state on top of the last entry.
        /// </summary>
        private void GetAllStatesDoc(ref List<IOTPR> list, QualeNixDoc_v1_12 prev_doc)
        {
            if (prev_doc == null) return;
            if (prev_doc.data == null) return;
            // The first version adds a copy of its stored OTPR without applying its own changes.
            if (prev_doc.data.OTPR != null)
            {
                var tmp = OTPR_v1_12.Deserialize(prev_doc.data.OTPR.Serialize(System.Text.Encoding.UTF8));
                list.Add(tmp);
            }
            else if (prev_doc.data.prev_doc != null)
            {
                GetAllStatesDoc(ref list, prev_doc.data.prev_doc);
                // If nothing came back from deeper in the chain, this version adds nothing either.
                if (list.Count > 0)
                {
                    var item = ApplyChanges((OTPR_v1_12)list[list.Count - 1], prev_doc.data.changes);
                    list.Add(item);
                }
            }
        }

        /// <summary>
        /// Replays one version's actions on a DOM copy of cumulative_otpr; if changes is null, the
        /// same object is returned untouched.
        /// </summary>
        private OTPR_v1_12 ApplyChanges(OTPR_v1_12 cumulative_otpr, BaseChange_v1_12 changes)
        {
            if (changes == null) return cumulative_otpr;

            XmlDocument dom = new XmlDocument();
            using (MemoryStream ms_otpr = new MemoryStream(cumulative_otpr.Serialize(Encoding.UTF8))) dom.Load(ms_otpr);

            // The order comes from CreateOrderedList(true); GetChanges itself puts deletes at the
            // front of the list and appends inserts and updates.
            List<CorrectAction_v1_12> actions = changes.CreateOrderedList(true);
            foreach (CorrectAction_v1_12 action in actions)
            {
                // An action that throws is skipped and the DOM keeps its previous state, so the
                // remaining actions still run.
                try { dom = action.Apply(dom); } catch { }
            }

            // Привести пространство имен документа к пространству имен изменений
            string ns = BaseChange_v1_12.GetNamespace(changes.GetType());
            // The result is moved into the namespace that GetNamespace returns for this changes
            // type; for example, after AcceptChanges_v1_12 the tree carries the accepted
            // namespace.
            if (dom.DocumentElement.NamespaceURI != ns)
            {
                XmlDocument cloned = CloneDocument(dom, ns);
                dom = cloned;
            }

            // The DOM is written out and parsed back, so the caller gets a new OTPR_v1_12 built
            // from the updated XML.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = false;
            settings.OmitXmlDeclaration = false;
            settings.Encoding = Encoding.UTF8;
            using (MemoryStream ms = new MemoryStream())
            using (XmlWriter xw = XmlWriter.Create(ms, settings))
            {
                dom.Save(xw);
                return OTPR_v1_12.Deserialize(ms.ToArray());
            }
        }

        /// <summary>
        /// Rebuilds the tree with the root and every descendant element created in new_namespace,
        /// because a DOM element's namespace cannot be changed in place.
        /// </summary>
        private XmlDocument CloneDocument(XmlDocument orig_dom, string new_namespace)
        {
            XmlDocument dom = new XmlDocument();
            dom.AppendChild(dom.CreateElement(orig_dom.DocumentElement.Name, new_namespace));
            CopyAttributes(dom, dom.DocumentElement, orig_dom.DocumentElement);
            CopyElements(dom, dom.DocumentElement, orig_dom.DocumentElement, new_namespace);
            return dom;
        }

        private void CopyElements(XmlDocument to_dom, XmlElement to_element, XmlElement from_element, string ns)
        {
            foreach (XmlElement child in from_element.ChildNodes)
            {
                // child.Name is the qualified name, so any prefix is kept while the namespace is
                // replaced.
                XmlElement new_child = to_dom.CreateElement(child.Name, ns);
                to_element.AppendChild(new_child);
                CopyAttributes(to_dom, new_child, child);
                CopyElements(to_dom, new_child, child, ns);
            }
        }

        private void CopyAttributes(XmlDocument to_dom, XmlElement to_element, XmlElement from_element)
        {
            if (!from_element.HasAttributes) return;
            foreach (XmlAttribute att in from_element.Attributes)
            {
                // The old default declaration is dropped so it cannot contradict the namespace
                // each new element was created with; prefixed declarations such as xmlns:p are
                // still copied.
                if (att.Name == "xmlns") continue;
                XmlAttribute n = to_dom.CreateAttribute(att.Name);
                n.Value = att.Value;
                to_element.Attributes.Append(n);
            }
        }

        /// <summary>
        /// Example for chain C→B→A, where A is first: ToOTPR(C) calls this with (null, B); B goes
        /// deeper with (null, A); A returns a copy of its OTPR with A's changes applied; B's
        /// changes are applied next, and ToOTPR then applies C's.
        /// </summary>
        private OTPR_v1_12 ApplyChanges(OTPR_v1_12 cumulative_otpr, QualeNixDoc_v1_12 prev_doc)
        {
            if (prev_doc == null) return cumulative_otpr;
            if (prev_doc.data == null) return cumulative_otpr;
            if (prev_doc.data.OTPR != null)
            {
                // Первая версия документа
                OTPR_v1_12 tmp = OTPR_v1_12.Deserialize(prev_doc.data.OTPR.Serialize(Encoding.UTF8));
                return ApplyChanges(tmp, prev_doc.data.changes);
            }
            // With a state already in hand, only this version's changes are applied and the chain
            // is not descended further.
            if (cumulative_otpr != null)
            {
                var otpr = ApplyChanges(cumulative_otpr, prev_doc.data.changes);
                return otpr;
            }
            var prev_otpr = ApplyChanges(cumulative_otpr, prev_doc.data.prev_doc);
            return ApplyChanges(prev_otpr, prev_doc.data.changes);
        }

        public override QualeNixDoc AddChange(QualeNixDocChanges changes, byte[] signature)
        {
            // The cast throws InvalidCastException if changes is not a BaseChange_v1_12.
            return this.AddChange((BaseChange_v1_12)changes, signature);
        }

        /// <summary>
        /// Returns a new version and leaves this one unchanged; the signature is stored as passed
        /// and is not computed here.
        /// </summary>
        public QualeNixDoc_v1_12 AddChange(BaseChange_v1_12 changes, byte[] signature)
        {
            QualeNixDoc_v1_12 next = new QualeNixDoc_v1_12();
            next.data = new DocumentData_v1_12();
            // A null OTPR marks a later version; GetState, ToOTPR and both ApplyChanges paths
            // branch on this.
            next.data.OTPR = null;
            // A serialize/deserialize round trip stores a separate copy, so later edits to this
            // object do not reach the new version.
            next.data.prev_doc = QualeNixDoc_v1_12.Deserialize(this.Serialize(Encoding.UTF8));
            next.data.changes = changes;
            next.signature = signature;
            return next;
        }

        protected override QualeNixDoc GetPrevDoc() 
        { 
            if (this.data == null) return null; 
            return this.data.prev_doc; 
        }
        protected override byte[] GetSignature() { return this.signature; }
        protected override void SetSignature(byte[] signature) { this.signature = signature; }

        /// <summary>
        /// Преобразование содержимого xml-тэга xml-документа в список действий, необходимых для перехода к новому состоянию файла
        /// </summary>
        public static void WriteChangesInTag(BaseChange_v1_12 changes, XmlElement destination, XmlElement source, string target)
        {
            // Attribute differences of this element are recorded before its children are compared.
            WriteChangesInAttributes(changes, destination, source, target);

            if ((!source.HasChildNodes) && (!destination.HasChildNodes)) return;
            // old_index walks the source (old) children and new_index walks the destination (new)
            // children; each branch below advances at least one of them.
            int old_index = 0;
            int new_index = 0;

            while ((old_index < source.ChildNodes.Count) || (new_index < destination.ChildNodes.Count))
            {
                // Old children left over after the new list is used up are deleted; each delete
                // goes to the front of the list, so deletes found later come before deletes found
                // earlier.
                if (new_index >= destination.ChildNodes.Count && old_index < source.ChildNodes.Count)
                {
                    DeleteAction_v1_12 action_del = new DeleteAction_v1_12();
                    action_del.target = target != null ? target : source.Name;
                    action_del.target += "/" + source.ChildNodes[old_index].Name;
                    action_del.target += TagNumInCollection(source.ChildNodes, old_index);
                    if (changes.actions == null) changes.actions = new List<CorrectAction_v1_12>();
                    changes.actions.Insert(0, action_del);
                    old_index++;
                }
                else if (old_index >= source.ChildNodes.Count && new_index < destination.ChildNodes.Count)
                {
                    // New children left over after the old list is used up become inserts, which
                    // carry a full copy of the element and are addressed by their position among
                    // the new siblings.
                    InsertAction_v1_12 action_ins = new InsertAction_v1_12();
                    action_ins.target = target != null ? target : destination.Name;
                    action_ins.target += "/" + destination.ChildNodes[new_index].Name;
                    action_ins.target += TagNumInCollection(destination.ChildNodes, new_index);
                    action_ins.data = XmlElement2OTPRTag((XmlElement)destination.ChildNodes[new_index]);
                    if (changes.actions == null) changes.actions = new List<CorrectAction_v1_12>();
                    changes.actions.Add(action_ins);
                    new_index++;
                }
                // Если тэги равны, то перейти к следующему тэгу
                else if (IsEqualTags((XmlElement)source.ChildNodes[old_index], (XmlElement)destination.ChildNodes[new_index], false))
                {
                    // IsEqualTags here compares only names and attributes, so the children still
                    // have to be compared one level down; the path uses the element's rank among
                    // the old siblings.
                    string new_target = (target != null) ? target : source.Name;
                    new_target += "/";
                    new_target += ((XmlElement)source.ChildNodes[old_index]).Name;
                    new_target += TagNumInCollection(source.ChildNodes, old_index);
                    WriteChangesInTag(changes, (XmlElement)destination.ChildNodes[new_index], (XmlElement)source.ChildNodes[old_index], new_target);
                    old_index++;
                    new_index++;
                }
                // Если имена тэгов совпадают, то сравнить их содержимое на следующем уровне
                else if (((XmlElement)source.ChildNodes[old_index]).Name == ((XmlElement)destination.ChildNodes[new_index]).Name)
                {
                    // Same name but different attributes: the pair is still matched, and the
                    // attribute differences are recorded by the recursive call.
                    string new_target = (target != null) ? target : source.Name;
                    new_target += "/";
                    new_target += ((XmlElement)source.ChildNodes[old_index]).Name;
                    new_target += TagNumInCollection(source.ChildNodes, old_index);
                    WriteChangesInTag(changes, (XmlElement)destination.ChildNodes[new_index], (XmlElement)source.ChildNodes[old_index], new_target);
                    old_index++;
                    new_index++;
                }
                else
                {
                    // Ищем такой-же тэг в списке new
                    int step_to_missing_tag = FindTag((XmlElement)source.ChildNodes[old_index], destination.ChildNodes, new_index, false);
                    // The search ahead first looks for an exact match by name and attributes, then
                    // for the name alone; neither can return 0, because those cases were handled
                    // above.
                    if (step_to_missing_tag == -1) step_to_missing_tag = FindTagByName(((XmlElement)source.ChildNodes[old_index]).Name, destination.ChildNodes, new_index);
                    // Example: old children a,b and new children a,x,b. At b vs x, FindTag finds b
                    // one step ahead, so x is inserted as root/x[1] and new_index jumps to b.
                    if (step_to_missing_tag > 0)
                    {
                        for (int t = 0; t < step_to_missing_tag; t++)
                        {
                            InsertAction_v1_12 action_ins = new InsertAction_v1_12();
                            action_ins.target = target != null ? target : destination.Name;
                            action_ins.target += "/" + ((XmlElement)destination.ChildNodes[new_index + t]).Name;
                            action_ins.target += TagNumInCollection(destination.ChildNodes, new_index + t);
                            action_ins.data = XmlElement2OTPRTag((XmlElement)destination.ChildNodes[new_index + t]);
                            if (changes.actions == null) changes.actions = new List<CorrectAction_v1_12>();
                            changes.actions.Add(action_ins);
                        }
                        new_index += step_to_missing_tag;
                    }
                    else
                    {
                        // The old child does not occur anywhere ahead in the new list, so it is
                        // deleted and only old_index moves on.
                        DeleteAction_v1_12 action_del = new DeleteAction_v1_12();
                        action_del.target = target != null ? target : source.Name;
                        action_del.target += "/" + ((XmlElement)source.ChildNodes[old_index]).Name;
                        action_del.target += TagNumInCollection(source.ChildNodes, old_index);
                        if (changes.actions == null) changes.actions = new List<CorrectAction_v1_12>();
                        changes.actions.Insert(0, action_del);
                        old_index++;
                    }
                }
            }
        }

        /// <summary>
        /// Compares attributes by position with the same two-index walk that is used for children.
        /// Old-only attributes are recorded as deleted, while new attributes and changed values are
        /// both recorded as updated. The result is at most one delete action and one update action
        /// for the element.
        /// </summary>
        private static void WriteChangesInAttributes(BaseChange_v1_12 changes, XmlElement destination, XmlElement source, string target)
        {
            if ((!source.HasAttributes) && (!destination.HasAttributes)) return;

            List<ModifiedAttribute> changed_attributes = new List<ModifiedAttribute>();
            int old_index = 0;
            int new_index = 0;
            while ((old_index < source.Attributes.Count) || (new_index < destination.Attributes.Count))
            {
                if (new_index >= destination.Attributes.Count && old_index < source.Attributes.Count)
                {
                    DeletedAttribute attr = new DeletedAttribute();
                    attr.name = source.Attributes[old_index].Name;
                    attr.value = source.Attributes[old_index].Value;
                    changed_attributes.Add(attr);
                    old_index++;
                }
                else if (old_index >= source.Attributes.Count && new_index < destination.Attributes.Count)
                {
                    UpdatedAttribute attr = new UpdatedAttribute();
                    attr.name = destination.Attributes[new_index].Name;
                    attr.value = destination.Attributes[new_index].Value;
                    changed_attributes.Add(attr);
                    new_index++;
                }
                else if (source.Attributes[old_index].Name == destination.Attributes[new_index].Name)
                {
                    // Same name at the same position: only a different value produces an update;
                    // equal values produce nothing.
                    if (source.Attributes[old_index].Value != destination.Attributes[new_index].Value)
                    {
                        UpdatedAttribute attr = new UpdatedAttribute();
                        attr.name = destination.Attributes[new_index].Name;
                        attr.value = destination.Attributes[new_index].Value;
                        changed_attributes.Add(attr);
                    }
                    old_index++;
                    new_index++;
                }
                else
                {
                    // Значит, отсутствует некий атрибут. Ищем его на n шагов впереди
                    int next_poz = FindAttr(source.Attributes[old_index].Name, destination.Attributes, new_index);
                    if (next_poz > 0)
                    {
                        for (int t = 0; t < next_poz; t++)
                        {
                            UpdatedAttribute attr = new UpdatedAttribute();
                            attr.name = destination.Attributes[new_index + t].Name;
                            attr.value = destination.Attributes[new_index + t].Value;
                            changed_attributes.Add(attr);
                        }
                        new_index += next_poz;
                    }
                    else
                    {
                        DeletedAttribute attr = new DeletedAttribute();
                        attr.name = source.Attributes[old_index].Name;
                        attr.value = source.Attributes[old_index].Value;
                        changed_attributes.Add(attr);
                        old_index++;
                    }
                }
            }

            // Сконвертировать итоги в xml-документ
            XmlDocument dom_new_attributes = new XmlDocument();
            XmlDocument dom_del_attributes = new XmlDocument();
            dom_new_attributes.AppendChild(dom_new_attributes.CreateElement(source.Name));
            dom_del_attributes.AppendChild(dom_del_attributes.CreateElement(source.Name));

            foreach (ModifiedAttribute attr in changed_attributes)
            {
                if (attr.GetType() == typeof(DeletedAttribute))
                {
                    var n = dom_del_attributes.CreateAttribute(attr.name);
                    n.Value = attr.value;
                    dom_del_attributes.DocumentElement.Attributes.Append(n);
                }
                else if (attr.GetType() == typeof(UpdatedAttribute))
                {
                    var n = dom_new_attributes.CreateAttribute(attr.name);
                    n.Value = attr.value;
                    dom_new_attributes.DocumentElement.Attributes.Append(n);
                }
            }

            if (dom_del_attributes.DocumentElement.HasAttributes)
            {
                DeleteAction_v1_12 action_del = new DeleteAction_v1_12();
                // A null target means this is the root, so the element's own name is the path.
                action_del.target = (target == null) ? source.Name : target;
                action_del.data = OTPR_v1_12.DeserializeTag(SerializeXml(dom_del_attributes));
                if (changes.actions == null) changes.actions = new List<CorrectAction_v1_12>();
                changes.actions.Add(action_del);
            }

            if (dom_new_attributes.DocumentElement.HasAttributes)
            {
                UpdateAction_v1_12 action_upd = new UpdateAction_v1_12();
                action_upd.target = (target == null) ? source.Name : target;
                action_upd.data = OTPR_v1_12.DeserializeTag(SerializeXml(dom_new_attributes));
                if (changes.actions == null) changes.actions = new List<CorrectAction_v1_12>();
                changes.actions.Add(action_upd);
            }
        }

        /// <summary>
        /// Copies an element's attributes and element children into a fresh document with no
        /// namespace, then converts it into the tag object that insert actions carry.
        /// </summary>
        internal static BaseOTPRTag_v1_12 XmlElement2OTPRTag(XmlElement element)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement(element.Name));
            XmlElement2OTPRTag(element, root, doc);
            return OTPR_v1_12.DeserializeTag(QualeNixDoc_v1_12.SerializeXml(doc));
        }
        #region Анализ отдельных тегов и их атрибутов
        /// <summary>
        /// Сравнить два xml-тега
        /// </summary>
        /// <param name="elem1">Первый элемент</param>
        /// <param name="elem2">Второй элемент</param>
        private static bool IsEqualTags(XmlElement elem1, XmlElement elem2, bool check_child_tags)
        {
            // Проверка на совпадение имен тегов
            if (elem1.Name != elem2.Name) return false;
            // Проверка на совпадение наличия атрибутов  
            if (elem1.HasAttributes != elem2.HasAttributes) return false;
            // Order matters below: the same attributes in a different order count as different
            // tags.
            if (!elem1.HasAttributes) return true; // Если у обоих тегов отсутствуют атрибуты, значит последующие проверки не нужны
            // Проверка на совпадение количества атрибутов
            if (elem1.Attributes.Count != elem2.Attributes.Count) return false;
            // Проверка на совпадение имен и значений атрибутов
            for (int i = 0; i < elem1.Attributes.Count; i++)
            {
                if (elem1.Attributes[i].Name != elem2.Attributes[i].Name) return false;
                if (elem1.Attributes[i].Value != elem2.Attributes[i].Value) return false;
            }
            // Every call in this class passes false, so here tags are compared by name and
            // attributes only.
            if (check_child_tags)
            {
                if (elem1.ChildNodes.Count != elem2.ChildNodes.Count) return false;
                for (int i = 0; i < elem2.ChildNodes.Count; i++)
                    if (!IsEqualTags((XmlElement)elem1.ChildNodes[i], (XmlElement)elem2.ChildNodes[i], check_child_tags)) return false;
            }
            return true;
        }

        private static void XmlElement2OTPRTag(XmlElement element, XmlElement new_tag, XmlDocument new_doc)
        {
            // Работа с атрибутами
            if (element.HasAttributes)
            {
                foreach (XmlAttribute att in element.Attributes)
                {
                    XmlAttribute n = new_doc.CreateAttribute(att.Name);
                    new_tag.Attributes.Append(n).Value = att.Value;
                }
            }

            // Перебор дочерних тегов
            if (element.HasChildNodes)
                foreach (XmlElement ch_tag in element.ChildNodes)
                {
                    XmlElement child_tag = new_doc.CreateElement(ch_tag.Name);
                    new_tag.AppendChild(child_tag);
                    XmlElement2OTPRTag(ch_tag, child_tag, new_doc);
                }
        }
        #endregion
        #region Поиск тегов и атрибутов в xml-документа
        /// <summary>
        /// Returns the offset from collection_start_pos, not the absolute index: 0 when the match
        /// is at the start, -1 when there is no match.
        /// </summary>
        private static int FindAttr(string looking_attr_name, XmlAttributeCollection xmlAttributeCollection, int collection_start_pos)
        {
            for (int t = collection_start_pos; t < xmlAttributeCollection.Count; t++)
                if (xmlAttributeCollection[t].Name == looking_attr_name) return t - collection_start_pos;
            return -1;
        }

        /// <summary>
        /// Offset works as in FindAttr: for example, a match at index 4 with a start of 2 returns
        /// 2.
        /// </summary>
        private static int FindTag(XmlElement lookind_tag, XmlNodeList node_collection, int collection_start_pos, bool check_child_tags)
        {
            for (int t = collection_start_pos; t < node_collection.Count; t++)
                if (IsEqualTags(lookind_tag, (XmlElement)node_collection[t], check_child_tags)) return t - collection_start_pos;
            return -1;
        }

        private static int FindTagByName(string looking_tag, XmlNodeList node_collection, int collection_start_pos)
        {
            for (int t = collection_start_pos; t < node_collection.Count; t++)
                if (looking_tag == node_collection[t].Name) return t - collection_start_pos;
            return -1;
        }

        /// <summary>
        /// Gives the 1-based rank of the node among earlier siblings with the same name; for
        /// children a,b,a and position 2 the rank is 2, giving "[2]".
        /// </summary>
        private static string TagNumInCollection(XmlNodeList list, int zero_based_pos_of_tag)
        {
            int rank = 0;
            string target_name = list[zero_based_pos_of_tag].Name;

            for (int i = 0; i < list.Count && i <= zero_based_pos_of_tag; i++)
            {
                XmlElement el = (XmlElement)list[i];
                if (el.Name == target_name) rank++;
            }
            return "[" + rank.ToString("D") + "]";
        }

        /// <summary>
        /// Output is indented, has an XML declaration and is BOM-less UTF-8; it is used only as
        /// input to DeserializeTag, not as canonical data.
        /// </summary>
        private static byte[] SerializeXml(XmlDocument doc)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = false;
            settings.Encoding = new UTF8Encoding(false);
            using (MemoryStream ms = new MemoryStream())
            using (XmlWriter xw = XmlWriter.Create(ms, settings))
            {
                doc.Save(xw); return ms.ToArray();
            }
        }
        #endregion
    }
}
