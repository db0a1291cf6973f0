/*
 * Defines the three kinds of action a change set holds and how each is applied to a document held
 * as an XmlDocument. Each action names an element through target, a slash-separated path that
 * CorrectTarget turns into a prefixed XPath bound to the document root's namespace. Each also
 * carries data, a tag object that is serialized and parsed into its own DOM before use. Delete
 * removes the matched element, or only the attributes listed in data. Update overwrites attributes
 * on the matched element and on its matching direct children. Insert copies data into the document
 * under the target's parent. Clone rebuilds an action from its data's serialized bytes, which the
 * change set's ordering code uses when it copies the action list.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    public abstract class CorrectAction_v1_12
    {
        /// <summary>
        /// Path of element names starting at the root element, for example OTPR/VAGON;
        /// CorrectTarget shows how it becomes an XPath.
        /// </summary>
        [XmlAttribute]
        public string target;

        /// <summary>
        /// The element name picks the concrete tag class on read and write, so a tag type missing
        /// from this list cannot be carried by an action.
        /// </summary>
        [XmlElement(Type = typeof(OTPR_PL_v1_12), ElementName = "PL")]
        [XmlElement(Type = typeof(OTPR_ZPU_K_v1_12), ElementName = "ZPU_K")]
        [XmlElement(Type = typeof(OTPR_SENDER_STATMENT_v1_12), ElementName = "SEND_STAT")]
        [XmlElement(Type = typeof(OTPR_SPEC_COND_v1_12), ElementName = "SPEC_COND")]
        [XmlElement(Type = typeof(OTPR_SHTEMPEL_v1_12), ElementName = "SHTEMPEL")]
        [XmlElement(Type = typeof(OTPR_WAGON_v1_12), ElementName = "VAGON")]
        [XmlElement(Type = typeof(OTPR_TAKS_v1_12), ElementName = "TAKS")]
        [XmlElement(Type = typeof(OTPR_TEXT_v1_12), ElementName = "TEXT")]
        [XmlElement(Type = typeof(OTPR_TOOLS_v1_12), ElementName = "TOOLS")]
        [XmlElement(Type = typeof(OTPR_PEREGR_v1_12), ElementName = "PEREGR_V")]
        [XmlElement(Type = typeof(OTPR_ACT_v1_12), ElementName = "ACTS")]
        [XmlElement(Type = typeof(OTPR_COLLECT_V_v1_12), ElementName = "COLLECT_V")]
        [XmlElement(Type = typeof(OTPR_CIM_INFO_v1_12), ElementName = "CIM_INFO")]
        [XmlElement(Type = typeof(OTPR_REISSUE_v1_12), ElementName = "REISSUE_INFO")]
        [XmlElement(Type = typeof(OTPR_ZPU_V_v1_12), ElementName = "ZPU_V")]
        [XmlElement(Type = typeof(OTPR_SCHEMA_v1_12), ElementName = "SCHEMA")]
        [XmlElement(Type = typeof(OTPR_CLIENT_v1_12), ElementName = "CLIENT")]
        [XmlElement(Type = typeof(OTPR_CLIENT_LOC_v1_12), ElementName = "CLIENT_LOC")]
        [XmlElement(Type = typeof(OTPR_CONTAINER_v1_12), ElementName = "CONT")]
        [XmlElement(Type = typeof(OTPR_COMMERCIAL_CONDITION_v1_12), ElementName = "COM_COND")]
        [XmlElement(Type = typeof(OTPR_COLLECT_K_v1_12), ElementName = "COLLECT_K")]
        [XmlElement(Type = typeof(OTPR_PAY_v1_12), ElementName = "PAY")]
        [XmlElement(Type = typeof(OTPR_REFUSE_EPD_v1_12), ElementName = "REFUSE_EPD")]
        [XmlElement(Type = typeof(OTPR_FRONTIER_MARK_v1_12), ElementName = "FRONTIER_MARK")]
        [XmlElement(Type = typeof(OTPR_JOINT_v1_12), ElementName = "JOINT")]
        [XmlElement(Type = typeof(OTPR_SENDER_DOC_v1_12), ElementName = "SENDER_DOC")]
        [XmlElement(Type = typeof(OTPR_JOINT_LOC_v1_12), ElementName = "JOINT_LOC")]
        [XmlElement(Type = typeof(OTPR_DP_v1_12), ElementName = "OTPRDP")]
        [XmlElement(Type = typeof(OTPR_DP_LOC_v1_12), ElementName = "OTPRDP_LOC")]
        [XmlElement(Type = typeof(OTPR_PAC_v1_12), ElementName = "PAC")]
        [XmlElement(Type = typeof(OTPR_PASS_MARK_v1_12), ElementName = "PASS_MARK")]
        [XmlElement(Type = typeof(OTPR_CARRIER_v1_12), ElementName = "CARRIER")]
        [XmlElement(Type = typeof(OTPR_PAY_K_v1_12), ElementName = "PAY_K")]
        [XmlElement(Type = typeof(OTPR_PAY_V_v1_12), ElementName = "PAY_V")]
        [XmlElement(Type = typeof(OTPR_PEREADR_INFO_v1_12), ElementName = "PEREADR_INFO")]
        [XmlElement(Type = typeof(OTPR_PROLONGATION_v1_12), ElementName = "PROLONGATION")]
        [XmlElement(Type = typeof(OTPR_ROUTE_v1_12), ElementName = "ROUTE")]
        [XmlElement(Type = typeof(OTPR_ROUTE_LOC_v1_12), ElementName = "ROUTE_LOC")]
        [XmlElement(Type = typeof(OTPR_RW_STATMENT_v1_12), ElementName = "RW_STAT")]
        [XmlElement(Type = typeof(OTPR_v1_12), ElementName = "OTPR")]
        [XmlElement(Type = typeof(OTPR_PL_LOC_v1_12), ElementName = "PL_LOC")]
        public BaseOTPRTag_v1_12 data;

        internal abstract XmlDocument Apply(XmlDocument otpr);
        internal abstract CorrectAction_v1_12 Clone();
        /// <summary>
        /// Used by CorrectTarget to put the prefix in front of every path step after the first.
        /// </summary>
        private static string m_slash = @"/";
        private static string m_slash_with_target = @"/target:";
        /// <summary>
        /// Example: "OTPR/VAGON" becomes "target:OTPR/target:VAGON". An unprefixed XPath step
        /// matches only elements in no namespace, so every step gets the prefix that the Apply
        /// methods bind to the root's namespace URI. The path is relative to the document node, so
        /// its first step must name the root element.
        /// </summary>
        protected string CorrectTarget(string target)
        {
            return "target:" + target.Replace(m_slash, m_slash_with_target);
        }
       
    }

    public class DeleteAction_v1_12:CorrectAction_v1_12
    {
        /// <summary>
        /// Needs exactly one element at target; it either strips the attributes listed in data from
        /// that element or removes the element outright.
        /// </summary>
        internal override XmlDocument Apply(XmlDocument otpr)
        {
            XmlNamespaceManager xmlnsManager = new XmlNamespaceManager(otpr.NameTable);
            // Binds the prefix added by CorrectTarget to the namespace of this particular
            // document's root.
            xmlnsManager.AddNamespace("target", otpr.DocumentElement.NamespaceURI);
            var nodeList = otpr.SelectNodes(CorrectTarget(this.target), xmlnsManager);
            if (nodeList.Count == 0)
            {
                throw new Exception(
                    "Не возможно наложить изменения в документе: не найден XPath '" + target +
                    "'");
            }
            // Two or more matches are refused rather than picking one, so a target must be unique
            // in the document.
            if (nodeList.Count != 1)
            {
                throw new Exception(
                    "Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" +
                    target + "'");
            }
            var deleted_tag = (XmlElement)nodeList.Item(0);
            XmlElement changed_data = null;
            // Data is optional for a delete; without it, or with a data tag that has no
            // attributes, the whole element goes.
            if (this.data != null)
            {
                XmlDocument doc_for_delete = new XmlDocument();
                using (var fs = new MemoryStream(data.Serialize(Encoding.UTF8)))
                {
                    doc_for_delete.Load(fs);
                }
                changed_data = doc_for_delete.DocumentElement;
            }
                //Если заданы атрибуты, то удаляем только эти атрибуты
                if (changed_data!=null && changed_data.HasAttributes)
                {
                    foreach (XmlAttribute attr in changed_data.Attributes)
                    {
                        // Attributes are removed by name only; a name the element does not carry
                        // is ignored.
                        deleted_tag.RemoveAttribute(attr.Name);
                    }
                    //Если после удаления атрибутов у тега их не осталось, то удаляем и сам тег.
                    if (!deleted_tag.HasAttributes)
                    {
                        deleted_tag.ParentNode.RemoveChild(deleted_tag);
                    }
                }
                else //Если атрибутов не задано, то удаляем весь тег точно по target.
                   deleted_tag.ParentNode.RemoveChild(deleted_tag);
            return otpr;
        }

        /// <summary>
        /// Data is copied only when present, since a delete may have none; it is rebuilt from its
        /// UTF-8 bytes through OTPR_v1_12.DeserializeTag rather than assigned by reference.
        /// </summary>
        internal override CorrectAction_v1_12 Clone()
        {
            var result = new DeleteAction_v1_12();
            result.target = target;
            if (data != null)
            {

                result.data = OTPR_v1_12.DeserializeTag(data.Serialize(Encoding.UTF8));
            }
            return result;
            
        }
    }

    public class UpdateAction_v1_12 : CorrectAction_v1_12
    {
        /// <summary>
        /// Rebuilds data from its serialized bytes like the other clones, but reads data without a
        /// null check.
        /// </summary>
        internal override CorrectAction_v1_12 Clone()
        {
            var result = new UpdateAction_v1_12();
            result.target = target;
            result.data = OTPR_v1_12.DeserializeTag(data.Serialize(Encoding.UTF8));
            return result;
        }

        /// <summary>
        /// With no element at target the update acts as an insert; with one, it overwrites
        /// attributes on that element and on same-named direct children. Two or more matches throw.
        /// </summary>
        internal override XmlDocument Apply(XmlDocument otpr)
        {
            XmlNamespaceManager xmlnsManager = new XmlNamespaceManager(otpr.NameTable);
            xmlnsManager.AddNamespace("target", otpr.DocumentElement.NamespaceURI);
            var nodeList = otpr.SelectNodes(CorrectTarget(target), xmlnsManager);
            if (nodeList.Count == 0)
            {
                return new InsertAction_v1_12{target=this.target, data=this.data}.Apply(otpr);
            }
            if (nodeList.Count != 1)
            {
                throw new Exception(
                    "Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" +
                    target +
                    "'");
            }

            var changed_tag = (XmlElement)nodeList.Item(0);
            {
                XmlDocument doc_for_update = new XmlDocument();
                using (var fs = new MemoryStream(data.Serialize(Encoding.UTF8)))
                {
                    doc_for_update.Load(fs);
                }
                var add_obj = doc_for_update.DocumentElement;
                // Root-level attributes of data go onto the matched element first.
                Apply(otpr, changed_tag, add_obj);
                if (add_obj.HasChildNodes)
                {
                    // Each direct child of data updates the first child of the matched element
                    // with the same local name in that element's namespace. Children with no
                    // counterpart are skipped, and deeper levels are not visited. Example: data
                    // VAGON with child TEXT updates the attributes of the first TEXT under the
                    // matched VAGON.
                    foreach (XmlElement add_tag in add_obj.ChildNodes)
                    {
                        var changed_child = changed_tag[add_tag.LocalName, changed_tag.NamespaceURI];
                        if (changed_child != null)
                        {
                            Apply(otpr, changed_child, add_tag);
                        }
                    }

                }
                return otpr;
            }
        }

        /// <summary>
        /// Copies only attributes, replacing any with the same name; element content and child
        /// elements of otpr_tag are left as they are.
        /// </summary>
        private void Apply(XmlDocument otpr_doc, XmlElement otpr_tag, XmlElement change_tag)
        {
            if (change_tag.HasAttributes)
            {
                foreach (XmlAttribute attr in change_tag.Attributes)
                {
                    otpr_tag.RemoveAttribute(attr.Name); //даже если аттрибута нет - ошибки быть не должно.
                    XmlAttribute new_attr = otpr_doc.CreateAttribute(attr.Name);
                    new_attr.Value = attr.Value;
                    otpr_tag.Attributes.Append(new_attr);
                }
            }
        }
    }

    public class InsertAction_v1_12 : CorrectAction_v1_12
    {
        internal override CorrectAction_v1_12 Clone()
        {
            var result = new InsertAction_v1_12();
            result.target = target;
            result.data = OTPR_v1_12.DeserializeTag(data.Serialize(Encoding.UTF8));
            return result;
        }

        /// <summary>
        /// Builds a copy of data in the document's namespace and places it under the element that
        /// target's parent path selects. When target is the root's own name, the data's attributes
        /// are merged into the root instead.
        /// </summary>
        internal override XmlDocument Apply(XmlDocument otpr)
        {
            try
            {
                XmlNamespaceManager xmlnsManager = new XmlNamespaceManager(otpr.NameTable);
                xmlnsManager.AddNamespace("target", otpr.DocumentElement.NamespaceURI);
                // Elements already at the target path decide the position: the new element goes
                // before the first of them, or last under the parent when there are none.
                var nodeList = otpr.SelectNodes(CorrectTarget(target), xmlnsManager);
                XmlDocument doc_for_insert = new XmlDocument();
                using (var fs = new MemoryStream(data.Serialize(Encoding.UTF8)))
                {
                    doc_for_insert.Load(fs);
                }
                var insert_tag = doc_for_insert.DocumentElement;

                // The copy is made with the document's own CreateElement so it belongs to otpr and
                // takes the root's namespace; nodes from doc_for_insert cannot be appended to otpr
                // directly.
                var insert_new_target = otpr.CreateElement(insert_tag.Name, otpr.DocumentElement.NamespaceURI);
                CopyTag(insert_tag, insert_new_target, otpr);
                // When the target is the root itself, only the data's root attributes are merged
                // and the copy built above is not used, so child elements of data are not added.
                if (target == otpr.DocumentElement.Name)
                {
                    if (insert_tag.HasAttributes)
                    {
                        foreach (XmlAttribute attr in insert_tag.Attributes)
                        {
                            otpr.DocumentElement.RemoveAttribute(attr.Name); //даже если аттрибута нет - ошибки быть не должно.
                            XmlAttribute new_attr = otpr.CreateAttribute(attr.Name);
                            new_attr.Value = attr.Value;
                            otpr.DocumentElement.Attributes.Append(new_attr);
                        }
                    }
                    return otpr;
                }


                //Узнаем контейнер в корне которого будет вставляться тег
                var parent_target = GetParentTarget(target);
                // Example: target "OTPR/VAGON/TEXT" gives parent "OTPR/VAGON", which must select
                // exactly one element or the next line throws.
                var nodeListParent = otpr.SelectNodes(CorrectTarget(parent_target), xmlnsManager);
                if (nodeListParent.Count != 1)
                { throw new Exception("не найден родительский тег, в который выполняется вставка."); }
                var parent = nodeListParent.Item(0);
                if (nodeList.Count == 0)
                {
                    if (nodeListParent.Count == 0)
                    {
                        throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" +
                            parent_target + "'");
                    }
                    if (nodeListParent.Count != 1)
                    {
                        throw new Exception(
                            "Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" +
                            parent_target + "'");
                    }
                    parent.AppendChild(insert_new_target);
                }
                else
                {
                    // Putting the new element before the first existing one makes it precede any
                    // older elements with the same path.
                    parent.InsertBefore(insert_new_target, nodeList.Item(0));
                }
                
            }
            catch (Exception)
            {
            }
            // Exceptions thrown inside the try block, including the missing-parent one, are caught
            // without action, so the caller gets the document back with no error either way.
            return otpr;
        }

        /// <summary>
        /// Drops the last path step; a target with no slash gives the empty string.
        /// </summary>
        private string GetParentTarget(string target)
        {
            var index = target.LastIndexOf('/');
            if (index != -1)
            {
                return target.Substring(0, index); 
            }
            return "";
        }

        /// <summary>
        /// Recurses through the child elements, creating each in otpr under the root's namespace
        /// and copying attributes at every level.
        /// </summary>
        private void CopyTag(XmlElement change_tag, XmlElement new_tag, XmlDocument otpr)
        {
            //сначала скопируем все атрибуты
            CopyAttributes(change_tag, new_tag, otpr);
            foreach (XmlElement addTag in change_tag.ChildNodes)
            {
                var new_child = otpr.CreateElement(addTag.Name, otpr.DocumentElement.NamespaceURI);
                new_tag.AppendChild(new_child);
                CopyTag(addTag, new_child, otpr);
            }

        }
        /// <summary>
        /// Attributes are recreated by name in the target document and get the source values.
        /// </summary>
        private void CopyAttributes(XmlElement change_tag, XmlElement new_tag, XmlDocument new_doc)
        {
            if (!change_tag.HasAttributes)
            { return; }
            foreach(XmlAttribute attr in change_tag.Attributes)
            {
                var new_attr = new_doc.CreateAttribute(attr.Name);
                new_attr.Value = attr.Value;
                new_tag.Attributes.Append(new_attr);
            }
        }
    }
}
