/*
 * Overwrites attribute values on the single element at its target, and one level down on the first
 * child bearing each payload child's name. When nothing matches the target, it falls back to an
 * insert with the same target and payload.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    public class UpdateAction_v1_13 : CorrectAction_v1_13
    {
        internal override CorrectAction_v1_13 Clone()
        {
            CorrectAction_v1_13 n = new UpdateAction_v1_13();
            n.target = target;
            // Requires a non-null payload; the round trip gives the clone its own payload object.
            n.data = OTPR_v1_13.DeserializeTag(data.Serialize(Encoding.UTF8));
            return n;
        }
        internal override XmlDocument Apply(XmlDocument otpr)
        {
            XmlNamespaceManager ns = new XmlNamespaceManager(otpr.NameTable);
            ns.AddNamespace("target", otpr.DocumentElement.NamespaceURI);
            XmlNodeList targets = otpr.SelectNodes(this.CorrectTarget(target), ns);
            if (targets.Count == 0)
            {
                // The fallback insert shares this action's payload object rather than a copy.
                return new InsertAction_v1_13() { target = target, data = this.data }.Apply(otpr);
            }
            if (targets.Count != 1)
            {
                throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + target + "'");
            }

            XmlElement to_change = (XmlElement)targets.Item(0);

            XmlDocument change_doc = new XmlDocument();
            using (MemoryStream ms = new MemoryStream(data.Serialize(Encoding.UTF8))) { change_doc.Load(ms); }

            XmlElement change_tag = change_doc.DocumentElement;
            Apply(otpr, to_change, change_tag);
            if (change_tag.HasChildNodes)
            {
                // Only direct payload children are applied; deeper levels are ignored, and a
                // payload child with no matching child in the document is not created.
                foreach (XmlElement tag in change_tag.ChildNodes)
                {
                    // The indexer returns the first child with that local name in the target
                    // element's namespace, so payload names are matched against the document's
                    // namespace.
                    XmlElement child = to_change[tag.LocalName, to_change.NamespaceURI];
                    if (child != null)
                    {
                        Apply(otpr, child, tag);
                    }
                }
            }

            return otpr;
        }

        /// <summary>
        /// Each payload attribute is removed and re-appended, which moves it to the end of the
        /// attribute list. Attributes absent from the payload keep their values, and none are
        /// deleted.
        /// </summary>
        private void Apply(XmlDocument otpr_doc, XmlElement otpr_tag, XmlElement change_tag)
        {
            if (change_tag.HasAttributes)
            {
                foreach (XmlAttribute attribute in change_tag.Attributes)
                {
                    otpr_tag.RemoveAttribute(attribute.Name);
                    XmlAttribute new_attribute = otpr_doc.CreateAttribute(attribute.Name);
                    new_attribute.Value = attribute.Value;
                    otpr_tag.Attributes.Append(new_attribute);
                }
            }
        }
    }
}
