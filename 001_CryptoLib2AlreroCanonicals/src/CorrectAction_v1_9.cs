/*
 * Models one correction to an XML transport document: a target path plus a data tag, applied to an
 * XmlDocument that Apply changes in place and returns. Delete removes named attributes or the
 * whole element. Update overwrites attribute values and falls back to Insert when the target is
 * absent. Insert builds a copy of the data tag in the document's namespace under the target's
 * parent. Every subclass resolves its target through CorrectTarget against the root element's
 * namespace, and each Clone deep-copies data by serializing it and reading it back with
 * OTPR_v1_9.DeserializeTag.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Text;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2 {
    /// <summary>
    /// Действие с накладной по коррекции
    /// </summary>
    public abstract class CorrectAction_v1_9 {
        private static string m_slash = "/";
        private static string m_slash_with_target = "/target:";

        /// <summary>
        /// A slash-separated path of element names, e.g. OTPR/VAGON, that CorrectTarget turns into
        /// an XPath.
        /// </summary>
        [XmlAttribute]
        public string target;

        /// <summary>
        /// Действие с накладной по коррекции
        /// </summary>
        [XmlElement("COLLECT_K", Type = typeof(OTPR_COLLECT_K_v1_9))]
        [XmlElement("CLIENT", Type = typeof(OTPR_CLIENT_v1_9))]
        [XmlElement("CLIENT_LOC", Type = typeof(OTPR_CLIENT_LOC_v1_9))]
        [XmlElement("CONT", Type = typeof(OTPR_CONTAINER_v1_9))]
        [XmlElement("COM_COND", Type = typeof(OTPR_COMMERCIAL_CONDITION_v1_9))]
        [XmlElement("COLLECT_V", Type = typeof(OTPR_COLLECT_V_v1_9))]
        [XmlElement("CIM_INFO", Type = typeof(OTPR_CIM_INFO_v1_9))]
        [XmlElement("REISSUE_INFO", Type = typeof(OTPR_REISSUE_v1_9))]
        [XmlElement("SENDER_DOC", Type = typeof(OTPR_SENDER_DOC_v1_9))]
        [XmlElement("CARRIER", Type = typeof(OTPR_CARRIER_v1_9))]
        [XmlElement("JOINT", Type = typeof(OTPR_JOINT_v1_9))]
        [XmlElement("JOINT_LOC", Type = typeof(OTPR_JOINT_LOC_v1_9))]
        [XmlElement("OTPRDP", Type = typeof(OTPR_DP_v1_9))]
        [XmlElement("OTPRDP_LOC", Type = typeof(OTPR_DP_LOC_v1_9))]
        [XmlElement("PAC", Type = typeof(OTPR_PAC_v1_9))]
        [XmlElement("PASS_MARK", Type = typeof(OTPR_PASS_MARK_v1_9))]
        [XmlElement("PAY", Type = typeof(OTPR_PAY_v1_9))]
        [XmlElement("PAY_K", Type = typeof(OTPR_PAY_K_v1_9))]
        [XmlElement("PAY_V", Type = typeof(OTPR_PAY_V_v1_9))]
        [XmlElement("PEREADR_INFO", Type = typeof(OTPR_PEREADR_INFO_v1_9))]
        [XmlElement("PROLONGATION", Type = typeof(OTPR_PROLONGATION_v1_9))]
        [XmlElement("ROUTE", Type = typeof(OTPR_ROUTE_v1_9))]
        [XmlElement("ROUTE_LOC", Type = typeof(OTPR_ROUTE_LOC_v1_9))]
        [XmlElement("RW_STAT", Type = typeof(OTPR_RW_STATMENT_v1_9))]
        [XmlElement("PL", Type = typeof(OTPR_PL_v1_9))]
        [XmlElement("PL_LOC", Type = typeof(OTPR_PL_LOC_v1_9))]
        [XmlElement("REFUSE_EPD", Type = typeof(OTPR_REFUSE_EPD_v1_9))]
        [XmlElement("ACTS", Type = typeof(OTPR_ACT_v1_9))]
        [XmlElement("ZPU_V", Type = typeof(OTPR_ZPU_V_v1_9))]
        [XmlElement("SCHEMA", Type = typeof(OTPR_SCHEMA_v1_9))]
        [XmlElement("FRONTIER_MARK", Type = typeof(OTPR_FRONTIER_MARK_v1_9))]
        [XmlElement("SEND_STAT", Type = typeof(OTPR_SENDER_STATMENT_v1_9))]
        [XmlElement("SPEC_COND", Type = typeof(OTPR_SPEC_COND_v1_9))]
        [XmlElement("SHTEMPEL", Type = typeof(OTPR_SHTEMPEL_v1_9))]
        [XmlElement("VAGON", Type = typeof(OTPR_WAGON_v1_9))]
        [XmlElement("TAKS", Type = typeof(OTPR_TAKS_v1_9))]
        [XmlElement("TEXT", Type = typeof(OTPR_TEXT_v1_9))]
        [XmlElement("TOOLS", Type = typeof(OTPR_TOOLS_v1_9))]
        [XmlElement("PEREGR_V", Type = typeof(OTPR_PEREGR_v1_9))]
        [XmlElement("ZPU_K", Type = typeof(OTPR_ZPU_K_v1_9))]
        [XmlElement("OTPR", Type = typeof(OTPR_v1_9))]
        public BaseOTPRTag_v1_9 data;

        /// <summary>
        /// Implementations change the passed document in place and return the same instance.
        /// </summary>
        internal abstract XmlDocument Apply(XmlDocument otpr);

        internal abstract CorrectAction_v1_9 Clone();

        /// <summary>
        /// Prefixes each step with target: so the path matches elements in the root's namespace,
        /// which unprefixed XPath cannot match. Example: OTPR/VAGON becomes
        /// target:OTPR/target:VAGON, a path relative to the document node.
        /// </summary>
        protected string CorrectTarget(string target) {
            return "target:" + target.Replace(m_slash, m_slash_with_target);
        }
    }

    /// <summary>
    /// Удалить
    /// </summary>
    public class DeleteAction_v1_9 : CorrectAction_v1_9 {
        internal override XmlDocument Apply(XmlDocument otpr) {
            XmlNamespaceManager xnm = new XmlNamespaceManager(otpr.NameTable);
            // Binding target to the root's namespace lets the prefixed path find elements that are
            // in the document's default namespace.
            xnm.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

            var nl = otpr.SelectNodes(CorrectTarget(target), xnm);
            // Exactly one match is required; zero or several matches throw, with the raw target in
            // the message.
            if (nl.Count == 0)
                throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + target + "'");

            if (nl.Count != 1)
                throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + target + "'");

            XmlElement tag = (XmlElement)nl.Item(0);

            XmlElement data_tag = null;
            if (data != null) {
                XmlDocument new_doc = new XmlDocument();
                using(var otpr_stream = new MemoryStream(data.Serialize(Encoding.UTF8))) {
                    new_doc.Load(otpr_stream);
                }
                data_tag = new_doc.DocumentElement;
            }

            // If data carries attributes, only those attribute names are removed from the target
            // (values are ignored), and the element itself is removed once it has no attributes
            // left; with null data, or a data tag without attributes, the whole element is
            // removed.
            if (data_tag != null && data_tag.HasAttributes) {
                foreach (XmlAttribute attr in data_tag.Attributes)
                    tag.RemoveAttribute(attr.Name);

                if (!tag.HasAttributes)
                    tag.ParentNode.RemoveChild(tag);
            } else
                tag.ParentNode.RemoveChild(tag);

            return otpr;
        }

        internal override CorrectAction_v1_9 Clone() {
            CorrectAction_v1_9 res = new DeleteAction_v1_9();
            res.target = this.target;
            // A null data stays null in the copy.
            if (data != null)
                res.data = OTPR_v1_9.DeserializeTag(data.Serialize(Encoding.UTF8));
            return res;
        }
    }

    /// <summary>
    /// Обновить - заменить атрибуты тега новыми значениями этих атрибутов, если ТАГ не найден то создать ТАГ со всеми атрибутами
    /// </summary>
    public class UpdateAction_v1_9 : CorrectAction_v1_9 {
        internal override CorrectAction_v1_9 Clone() {
            CorrectAction_v1_9 res = new UpdateAction_v1_9();
            res.target = this.target;
            // data must be non-null here, unlike in DeleteAction_v1_9.Clone.
            res.data = OTPR_v1_9.DeserializeTag(this.data.Serialize(Encoding.UTF8));
            return res;
        }

        internal override XmlDocument Apply(XmlDocument otpr) {
            XmlNamespaceManager xnm = new XmlNamespaceManager(otpr.NameTable);
            xnm.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

            var nl = otpr.SelectNodes(CorrectTarget(target), xnm);
            // A target with no match is created instead: the fallback InsertAction_v1_9 shares
            // this action's data object and follows the insert rules.
            if (nl.Count == 0) {
                return new InsertAction_v1_9() { target = target, data = data }.Apply(otpr);
            }

            if (nl.Count != 1)
                throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + target + "'");
            else {
                XmlElement otpr_tag = (XmlElement)nl.Item(0);
                XmlElement change_tag = null;
                XmlDocument change_doc = new XmlDocument();
                using (var change_stream = new MemoryStream(data.Serialize(Encoding.UTF8))) {
                    change_doc.Load(change_stream);
                }
                change_tag = change_doc.DocumentElement;
                    
                // The matched element gets the data root's attribute values first; then, one level
                // down only, each child of the data tag updates the first same-named child of the
                // target. Children absent from the document are not created, and deeper levels are
                // not visited.
                Apply(otpr, otpr_tag, change_tag);
                if (change_tag.HasChildNodes) {
                    foreach (XmlElement tag in change_tag.ChildNodes) {
                        // The lookup takes the local name from the data tag but the namespace from
                        // the matched document element.
                        XmlElement otpr_child = otpr_tag[tag.LocalName, otpr_tag.NamespaceURI];
                        if (otpr_child != null)
                            Apply(otpr, otpr_child, tag);
                    }

                }
                return otpr;
            }
        }

        /// <summary>
        /// Attributes of otpr_tag that change_tag lacks are kept; each one change_tag has is
        /// removed and appended again, so updated attributes move to the end of the attribute list.
        /// </summary>
        private void Apply(XmlDocument otpr_doc, XmlElement otpr_tag, XmlElement change_tag) {
            if (change_tag.HasAttributes) {
                foreach (XmlAttribute attr in change_tag.Attributes) {
                    otpr_tag.RemoveAttribute(attr.Name);
                    var new_attr = otpr_doc.CreateAttribute(attr.Name);
                    new_attr.Value = attr.Value;
                    otpr_tag.Attributes.Append(new_attr);
                }
            }
        }
    }

    /// <summary>
    /// Вставить
    /// </summary>
    public class InsertAction_v1_9 : CorrectAction_v1_9 {
        internal override CorrectAction_v1_9 Clone() {
            CorrectAction_v1_9 res = new InsertAction_v1_9();
            res.target = this.target;
            // data must be non-null.
            res.data = OTPR_v1_9.DeserializeTag(data.Serialize(Encoding.UTF8));
            return res;
        }

        internal override XmlDocument Apply(XmlDocument otpr) {
            // Every exception below, including those thrown explicitly in this method, is caught
            // at the end, so the method returns otpr, and leaves it unchanged when the parent path
            // does not match exactly one element.
            try {
                XmlNamespaceManager xnm = new XmlNamespaceManager(otpr.NameTable);
                xnm.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

                var nl = otpr.SelectNodes(CorrectTarget(target), xnm);


                XmlElement change_tag = null;
                XmlDocument change_doc = new XmlDocument();
                using (var change_stream = new MemoryStream(data.Serialize(Encoding.UTF8))) {
                    change_doc.Load(change_stream);
                }
                change_tag = change_doc.DocumentElement;

                // The copy is built in the target document's root namespace, whatever namespace
                // the serialized data had, so later prefixed lookups find it.
                XmlElement new_tag = otpr.CreateElement(change_tag.Name, otpr.DocumentElement.NamespaceURI);
                CopyTag(change_tag, new_tag, otpr);

                // A target equal to the root element name merges the data's attributes into the
                // root, overwriting same-named ones, and adds no element; the data's children are
                // ignored in this case.
                if (target == otpr.DocumentElement.Name) {
                 if (change_tag.HasAttributes) {
                        foreach (XmlAttribute attr in change_tag.Attributes) {
                            otpr.DocumentElement.RemoveAttribute(attr.Name);
                            var new_attr = otpr.CreateAttribute(attr.Name);
                            new_attr.Value = attr.Value;
                            otpr.DocumentElement.Attributes.Append(new_attr);
                        }
                    }
                    return otpr;
                } else {
                    // Example: target OTPR/VAGON gives parent OTPR, which must match exactly one
                    // element.
                    string parent_target = GetParentTarget(target);

                    var parent_nl = otpr.SelectNodes(CorrectTarget(parent_target), xnm);

                    if (parent_nl.Count != 1)
                        throw new Exception("не найден родительский тег, в который выполняется вставка.");

                    XmlNode parent_node = parent_nl.Item(0);

                    // With no existing element at the target, the copy is appended as the parent's
                    // last child; otherwise it goes just before the first existing match, ahead of
                    // its same-named siblings.
                    if (nl.Count == 0) {
                        if (parent_nl.Count == 0)
                            throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + parent_target + "'");

                        if (parent_nl.Count != 1)
                            throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + parent_target + "'");

                        parent_node.AppendChild(new_tag);
                    } else {
                        parent_node.InsertBefore(new_tag, nl.Item(0));
                    }
                }
            } catch(Exception) { 
            }
            return otpr;
        }

        /// <summary>
        /// Cuts at the last slash: OTPR/VAGON/PL gives OTPR/VAGON, and a path without a slash gives
        /// the empty string.
        /// </summary>
        private string GetParentTarget(string target) {
            int p = target.LastIndexOf('/');
            if (p != -1)
                return target.Substring(0, p);
            return "";
        }

        /// <summary>
        /// Copies attributes and child elements recursively; text content is not copied, and every
        /// child node must be an element for the foreach cast.
        /// </summary>
        private void CopyTag(XmlElement change_tag, XmlElement new_tag, XmlDocument otpr) {
            CopyAttributes(change_tag, new_tag, otpr);
            foreach (XmlElement ch in change_tag.ChildNodes) {
                XmlElement new_el = otpr.CreateElement(ch.Name, otpr.DocumentElement.NamespaceURI);
                new_tag.AppendChild(new_el);
                CopyTag(ch, new_el, otpr);
            }
        }

        /// <summary>
        /// Appends without removing first, since new_tag is freshly created and has no attributes
        /// yet.
        /// </summary>
        private void CopyAttributes(XmlElement change_tag, XmlElement new_tag, XmlDocument new_doc) {
            if (!change_tag.HasAttributes)
                return;

            foreach (XmlAttribute attr in change_tag.Attributes) {
                var new_attr = new_doc.CreateAttribute(attr.Name);
                new_attr.Value = attr.Value;
                new_tag.Attributes.Append(new_attr);
            }
        }
    }
}
