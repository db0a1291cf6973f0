/*
 * Builds a copy of the payload in the document's namespace and places it in the document. For the
 * root target it only overwrites root attributes. Otherwise it inserts the copy before the first
 * element already at the target path, or appends it under the parent path. Any exception raised
 * inside Apply is caught, and the document is returned as it stands at that point.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    public class InsertAction_v1_13 : CorrectAction_v1_13
    {
        /// <summary>
        /// Unlike the delete action, this needs a non-null payload, since the payload is serialized
        /// unconditionally.
        /// </summary>
        internal override CorrectAction_v1_13 Clone()
        {
            CorrectAction_v1_13 n = new InsertAction_v1_13();
            n.target = target;
            n.data = OTPR_v1_13.DeserializeTag(data.Serialize(Encoding.UTF8));
            return n;
        }
        internal override XmlDocument Apply(XmlDocument otpr)
        {
            try
            {
                XmlNamespaceManager ns = new XmlNamespaceManager(otpr.NameTable);
                ns.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

                XmlNodeList targets = otpr.SelectNodes(this.CorrectTarget(target), ns);

                XmlDocument change_doc = new XmlDocument();
                using (MemoryStream ms = new MemoryStream(data.Serialize(Encoding.UTF8))) { change_doc.Load(ms); }

                XmlElement change_tag = change_doc.DocumentElement;
                // The new element takes the root's namespace rather than the payload's, so it sits
                // in the same namespace as its siblings and later prefixed XPath lookups can find
                // it.
                XmlElement new_tag = otpr.CreateElement(change_tag.Name, otpr.DocumentElement.NamespaceURI);
                CopyTag(change_tag, new_tag, otpr);

                // The root case compares the raw target with the root's name, so a target of
                // "OTPR" on an OTPR root lands here.
                if (target == otpr.DocumentElement.Name)
                {
                    if (change_tag.HasAttributes)
                    {//при вставке корневого тега, удаляем атрибуты старого корневого тега и копируем с тега из изменений
                        // Each attribute is removed, then appended again with the payload value.
                        // Root attributes missing from the payload stay, and payload children are
                        // not applied on this branch.
                        foreach (XmlAttribute attribute in change_tag.Attributes)
                        {
                            otpr.DocumentElement.RemoveAttribute(attribute.Name);
                            XmlAttribute new_attribute = otpr.CreateAttribute(attribute.Name);
                            new_attribute.Value = attribute.Value;
                            otpr.DocumentElement.Attributes.Append(new_attribute);
                        }
                    }
                    return otpr;
                }
                string target_parent = GetParentTarget(target);
                XmlNodeList parents = otpr.SelectNodes(this.CorrectTarget(target_parent), ns);
                // The parent path must match exactly one node; both none and several end in this
                // exception.
                if (parents.Count != 1)
                {
                    throw new Exception("не найден родительский тег, в который выполняется вставка.");
                }

                XmlNode parent = parents.Item(0);
                // With no element at the target yet, the copy becomes the parent's last child;
                // otherwise it goes before the first existing match, ahead of elements with the
                // same path.
                if (targets.Count == 0)
                {
                    if (parents.Count == 0)
                    {
                        throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + target_parent + "'");
                    }
                    if (parents.Count != 1)
                    {
                        throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + target_parent + "'");
                    }
                    parent.AppendChild(new_tag);
                }
                else
                {
                    parent.InsertBefore(new_tag, targets.Item(0));
                }
            }
            catch (Exception)
            {
            }

            return otpr;
        }

        /// <summary>
        /// Cuts the path at its last slash: "OTPR/VAGON/CONT" gives "OTPR/VAGON", and a path
        /// without a slash gives "".
        /// </summary>
        private string GetParentTarget(string target)
        {
            int offset = target.LastIndexOf('/');
            if (offset != -1)
            {
                return target.Substring(0, offset);
            }
            return "";
        }

        /// <summary>
        /// Recreates attributes and element children recursively in the target document; text
        /// content in the payload is not copied.
        /// </summary>
        private void CopyTag(XmlElement change_tag, XmlElement new_tag, XmlDocument otpr)
        {
            CopyAttributes(change_tag, new_tag, otpr);
            foreach (XmlElement tag in change_tag.ChildNodes)
            {
                XmlElement new_child = otpr.CreateElement(tag.Name, otpr.DocumentElement.NamespaceURI);
                new_tag.AppendChild(new_child);
                CopyTag(tag, new_child, otpr);
            }
        }

        private void CopyAttributes(XmlElement change_tag, XmlElement new_tag, XmlDocument new_doc)
        {
            if (!change_tag.HasAttributes) { return; }

            foreach (XmlAttribute attribute in change_tag.Attributes)
            {
                // Attributes are created by name with no namespace, carrying over only the value.
                XmlAttribute new_attribute = new_doc.CreateAttribute(attribute.Name);
                new_attribute.Value = attribute.Value;
                new_tag.Attributes.Append(new_attribute);
            }
        }
    }
}
