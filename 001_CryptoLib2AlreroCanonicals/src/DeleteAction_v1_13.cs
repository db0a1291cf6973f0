/*
 * Removes either the whole element at its target, or only the attributes named in the payload's
 * root tag. In the second case the element itself is also dropped once it has no attributes left.
 * The path must match exactly one element.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    public class DeleteAction_v1_13 : CorrectAction_v1_13
    {
        internal override XmlDocument Apply(XmlDocument otpr)
        {
            XmlNamespaceManager ns = new XmlNamespaceManager(otpr.NameTable);
            // Binds the prefix that CorrectTarget adds to the root's namespace URI, so the
            // prefixed path resolves against this document.
            ns.AddNamespace("target", otpr.DocumentElement.NamespaceURI);
            XmlNodeList targets = otpr.SelectNodes(this.CorrectTarget(target), ns);
            // Both no match and more than one match stop the action before the document is
            // changed.
            if (targets.Count == 0)
            {
                throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + target + "'");
            }
            if (targets.Count != 1)
            {
                throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + target + "'");
            }

            XmlElement to_change = (XmlElement)targets.Item(0);

            //если указано, какие атрибуты нужно удалить у указанного тега
            XmlElement change_tag = null;
            // The payload is written to UTF-8 and reloaded so that its root attributes can be read
            // as DOM nodes; only their names matter, and their values are ignored.
            if (data != null)
            {
                XmlDocument change_doc = new XmlDocument();
                using (MemoryStream ms = new MemoryStream(data.Serialize(Encoding.UTF8))) { change_doc.Load(ms); }

                change_tag = change_doc.DocumentElement;
            }
            // For example, with <VAGON a="1" b="2">, a payload carrying a leaves b in place, while
            // a payload carrying both a and b removes the element.
            if (change_tag != null && change_tag.HasAttributes)
            {
                foreach (XmlAttribute attribute in change_tag.Attributes)
                {
                    to_change.RemoveAttribute(attribute.Name);
                }
                if (!to_change.HasAttributes)
                {
                    to_change.ParentNode.RemoveChild(to_change);
                }
            }
            else
            {//иначе удаляем тег целиком
                to_change.ParentNode.RemoveChild(to_change);
            }

            return otpr;
        }

        internal override CorrectAction_v1_13 Clone()
        {
            CorrectAction_v1_13 n = new DeleteAction_v1_13();
            n.target = target;
            // The serialize and deserialize round trip gives the clone its own payload object; a
            // null payload stays null.
            if (data != null) { n.data = OTPR_v1_13.DeserializeTag(data.Serialize(Encoding.UTF8)); }
            return n;
        }
    }
}
