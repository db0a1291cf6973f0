/*
 * Applies one recorded edit (delete, update or insert) to an XML document package. Each edit names
 * its spot with a relative XPath in target and carries the changed tag in data; XmlSerializer
 * picks data's element name from its runtime type, and on reading picks the subclass from that
 * name. Every Apply binds the prefix "target" to the root element's namespace, rewrites the path
 * with CorrectTarget, and selects nodes from the document. The data tag is serialized to UTF-8 and
 * reloaded into a scratch XmlDocument, and its attributes and child elements are then removed
 * from, written onto or recreated in the real document. An update that finds no node hands its
 * target and data to an insert.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
	/// <summary>
	/// Базовый класс действия изменения документа типа УЗ (вставка, удаление, обновление).
	/// </summary>
	public abstract class CorrectAction_v1_6
	{
		/// <summary>
		/// Атрибут с XPATH выражением, указывающим на корневой элемент, где нужно сделать изменения.
		/// </summary>
		[XmlAttribute]
		public string target;

        /// <summary>
        /// Тег с данными изменения; перечислены все возможные варианты xml-элементов изменений
        /// </summary>
        [XmlElement("REISSUE_INFO",  Type=typeof(OTPR_REISSUE_v1_6))]
        [XmlElement("PAY_K", Type = typeof(OTPR_PAY_K_v1_6))]
        [XmlElement("PAY", Type = typeof(OTPR_PAY_v1_6))]
        [XmlElement("ROUTE_LOC", Type = typeof(OTPR_ROUTE_LOC_v1_6))]
        [XmlElement("RW_STAT", Type = typeof(OTPR_RW_STATMENT_v1_6))]
        [XmlElement("PL", Type = typeof(OTPR_PL_v1_6))]
        [XmlElement("PL_LOC", Type = typeof(OTPR_PL_LOC_v1_6))]
        [XmlElement("REFUSE_EPD", Type = typeof(OTPR_REFUSE_EPD_v1_6))]
        [XmlElement("OTPR", Type = typeof(OTPR_v1_6))]
        [XmlElement("ZPU_K", Type = typeof(OTPR_ZPU_K_v1_6))]
        [XmlElement("ZPU_V", Type = typeof(OTPR_ZPU_V_v1_6))]
        [XmlElement("SCHEMA", Type = typeof(OTPR_SCHEMA_v1_6))]
        [XmlElement("SENDER_DOC", Type = typeof(OTPR_SENDER_DOC_v1_6))]
        [XmlElement("SEND_STAT", Type = typeof(OTPR_SENDER_STATMENT_v1_6))]
        [XmlElement("SPEC_COND", Type = typeof(OTPR_SPEC_COND_v1_6))]
        [XmlElement("SHTEMPEL", Type = typeof(OTPR_SHTEMPEL_v1_6))]
        [XmlElement("VAGON", Type = typeof(OTPR_WAGON_v1_6))]
        [XmlElement("TAKS", Type = typeof(OTPR_TAKS_v1_6))]
        [XmlElement("TEXT", Type = typeof(OTPR_TEXT_v1_6))]
        [XmlElement("TOOLS", Type = typeof(OTPR_TOOLS_v1_6))]
        [XmlElement("PEREGR_V", Type = typeof(OTPR_PEREGR_v1_6))]
        [XmlElement("ACTS", Type = typeof(OTPR_ACT_v1_6))]
        [XmlElement("ROUTE", Type = typeof(OTPR_ROUTE_v1_6))]
        [XmlElement("PAY_V", Type = typeof(OTPR_PAY_V_v1_6))]
        [XmlElement("PEREADR_INFO", Type = typeof(OTPR_PEREADR_INFO_v1_6))]
        [XmlElement("CARRIER", Type = typeof(OTPR_CARRIER_v1_6))]
        [XmlElement("PROLONGATION", Type = typeof(OTPR_PROLONGATION_v1_6))]
        [XmlElement("CLIENT", Type = typeof(OTPR_CLIENT_v1_6))]
        [XmlElement("CLIENT_LOC", Type = typeof(OTPR_CLIENT_LOC_v1_6))]
        [XmlElement("CONT", Type = typeof(OTPR_CONTAINER_v1_6))]
        [XmlElement("COM_COND", Type = typeof(OTPR_COMMERCIAL_CONDITION_v1_6))]
        [XmlElement("COLLECT_K", Type = typeof(OTPR_COLLECT_K_v1_6))]
        [XmlElement("COLLECT_V", Type = typeof(OTPR_COLLECT_V_v1_6))]
        [XmlElement("CIM_INFO", Type = typeof(OTPR_CIM_INFO_v1_6))]
        [XmlElement("FRONTIER_MARK", Type = typeof(OTPR_FRONTIER_MARK_v1_6))]
        [XmlElement("JOINT", Type = typeof(OTPR_JOINT_v1_6))]
        [XmlElement("JOINT_LOC", Type = typeof(OTPR_JOINT_LOC_v1_6))]
        [XmlElement("OTPRDP", Type = typeof(OTPR_DP_v1_6))]
        [XmlElement("OTPRDP_LOC", Type = typeof(OTPR_DP_LOC_v1_6))]
        [XmlElement("PAC", Type = typeof(OTPR_PAC_v1_6))]
        [XmlElement("PASS_MARK", Type = typeof(OTPR_PASS_MARK_v1_6))]
		public BaseOTPRTag_v1_6 data;

        #region methods
        /// <summary>
        /// These two strings drive CorrectTarget: each "/" of a path becomes "/target:", so every
        /// step after the first gets the namespace prefix.
        /// </summary>
        private static string m_slash = "/";
        private static string m_slash_with_target = "/target:";

        /// <summary>
        /// Применяет действие изменения к документу
        /// </summary>
        /// <param name="otpr">XML-Пакет документов в формате XmlDocument</param> 
        internal abstract System.Xml.XmlDocument Apply(System.Xml.XmlDocument otpr);

        /// <summary>
        /// Метод добавляет префикс к XPATH выражению, указывающему узел, к котором нужно применить изменения.
        /// </summary>
        /// <remarks>
        /// Префикс "target:" добавляется к каждому шагу XPATH выражения, где "target" - 
        /// префикс корневого пространства имен документа.
        /// </remarks>
        protected string CorrectTarget(string target)
        {
            // Example: "OTPR/SPEC_COND[2]" becomes "target:OTPR/target:SPEC_COND[2]"; the leading
            // "target:" covers the first step, which has no slash before it. Without a prefix,
            // XPath 1.0 matches only elements in no namespace, while the document's elements live
            // in the root's namespace.
            return "target:" + target.Replace(m_slash, m_slash_with_target);
        }

        /// <summary>
        /// Возвращает глубокую копию текущего действия по изменению
        /// <para>Для копирования в общем случае используется сериалайзер и десериализация</para>
        /// </summary>
        /// <returns></returns>
        internal abstract CorrectAction_v1_6 Clone();

        #endregion
    }


    /// <summary>
    /// Removes the one element the target selects, or only the attributes or child elements that
    /// data names on it.
    /// </summary>
    public class  DeleteAction_v1_6 : CorrectAction_v1_6
    {
        #region methods

        internal override System.Xml.XmlDocument Apply(System.Xml.XmlDocument otpr)
        {
            XmlNamespaceManager namespaces = new XmlNamespaceManager(otpr.NameTable);
            // Binding "target" to the root's namespace URI is what lets the prefixed path from
            // CorrectTarget match the document's elements.
            namespaces.AddNamespace("target", otpr.DocumentElement.NamespaceURI);
            XmlNodeList elts = otpr.SelectNodes(CorrectTarget(target), namespaces);

            // A missing node and an ambiguous path both stop the delete with an exception, so
            // target must pick exactly one element, e.g. "OTPR/SPEC_COND[2]".
            if (elts.Count == 0)
            {
                throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + target + "'");
            }

            if (elts.Count != 1)
            {
                throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + target + "'");
            }

            var t_target_tag = (System.Xml.XmlElement)(elts.Item(0));

            System.Xml.XmlElement t_source_tag = null;
            // Null data means the whole element goes; otherwise data is serialized and reloaded so
            // its attributes and children can be read as DOM nodes, used here only for their
            // names.
            if (data != null)
            {
                var t_tmp_doc = new System.Xml.XmlDocument();
                using (MemoryStream stream = new MemoryStream(data.Serialize(System.Text.Encoding.UTF8)))
                {
                    t_tmp_doc.Load(stream);
                }
                t_source_tag = t_tmp_doc.DocumentElement;
            }

            // Если изменяемый тег содержит какие-либо свойства или вложенные теги, 
            // то при изменении удаляем только набор свойств в тегу или его дочерних тегов
            // если свойство или тег не указаны - удаляем весь тег.
            if (t_source_tag != null && t_source_tag.HasAttributes)
            {
                // Only names matter: each attribute named in data is removed from the target
                // whatever value data gives it.
                foreach (System.Xml.XmlAttribute prop in t_source_tag.Attributes)
                {
                    t_target_tag.RemoveAttribute(prop.Name);
                }

                // When removing the listed attributes leaves the element with none, the element
                // itself is dropped from its parent.
                if (!t_target_tag.HasAttributes)
                {
                    t_target_tag.ParentNode.RemoveChild(t_target_tag);
                }
            }
            else if (t_source_tag != null && t_source_tag.HasChildNodes)
            {
                // Reached only when data has no attributes, so data's child elements are ignored
                // whenever it has any attribute.
                foreach (System.Xml.XmlElement t_source_child in t_source_tag.ChildNodes)
                {
                    // The XmlElement indexer gives the first child with that local name in the
                    // target's namespace, so each child in data removes at most one match:
                    // <OTPR><VAGON /></OTPR> removes the first of two VAGON elements and keeps the
                    // root.
                    var t_target_child = t_target_tag[t_source_child.LocalName, t_target_tag.NamespaceURI];
                    if (t_target_child != null)
                    {
                        t_target_tag.RemoveChild(t_target_child);
                    }
                }
            }
            else
            {
               // Reached when data is null or has neither attributes nor children: the whole
               // element is removed.
               t_target_tag.ParentNode.RemoveChild(t_target_tag);
            }

            return otpr;
        }

        #endregion

        /// <summary>
        /// The copy takes target as is and gets data rebuilt from its serialized bytes through
        /// OTPR_v1_6.DeserializeTag instead of sharing the reference.
        /// </summary>
        internal override CorrectAction_v1_6 Clone()
        {
            CorrectAction_v1_6 delete = new DeleteAction_v1_6();
            delete.target = this.target;
			if (this.data != null)
			{
				delete.data = OTPR_v1_6.DeserializeTag(this.data.Serialize(System.Text.Encoding.UTF8));
			}
            return delete;
        }
    }
	
	
	/// <summary>
	/// Overwrites attributes on the one element the target selects and on those of its direct
	/// children that data names; a target with no match becomes an insert.
	/// </summary>
	public class UpdateAction_v1_6 : CorrectAction_v1_6
	{
		internal override CorrectAction_v1_6 Clone()
		{
			CorrectAction_v1_6 change = new UpdateAction_v1_6();
			change.target = this.target;
			change.data = OTPR_v1_6.DeserializeTag(this.data.Serialize(System.Text.Encoding.UTF8));
			return change;
		}

        internal override System.Xml.XmlDocument Apply(System.Xml.XmlDocument otpr)
        {
            XmlNamespaceManager namespaces = new XmlNamespaceManager(otpr.NameTable);
            namespaces.AddNamespace("target", otpr.DocumentElement.NamespaceURI);
            XmlNodeList elts = otpr.SelectNodes(CorrectTarget(target), namespaces);

            // No match means the tag doesn't exist yet, so an insert with the same target and the
            // same data object creates it instead of failing.
            if (elts.Count == 0)
            {		
				InsertAction_v1_6 insert = new InsertAction_v1_6()
				{
					target = this.target,
					data = this.data
				};

                return insert.Apply(otpr);
            }

            // More than one match is still an error; only the no-match case falls back.
            if (elts.Count != 1)
            {
                throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + target + "'");
            }

            // Находим тег подлежащий изменению
            var t_target_tag = (System.Xml.XmlElement)(elts.Item(0));

			// Находим тег с изменениями
			var t_tmp_doc = new System.Xml.XmlDocument();
			using (MemoryStream stream = new MemoryStream(this.data.Serialize(System.Text.Encoding.UTF8)))
			{
				t_tmp_doc.Load(stream);
			}
            var t_source_tag = t_tmp_doc.DocumentElement;
            
            // The data root's attributes go onto the target element first; then each child element
            // of data updates the first target child with the same local name, one level deep
            // only, and children without a match are skipped.
            Apply(otpr, t_target_tag, t_source_tag);
            if (t_source_tag.HasChildNodes)
            {
                foreach (XmlElement tag_element in t_source_tag.ChildNodes)
                {
                    var t_child_tag = t_target_tag[tag_element.LocalName, t_target_tag.NamespaceURI];
                    if (t_child_tag != null)
                    {
                        Apply(otpr, t_child_tag, tag_element);
                    }
                }
            }

            return otpr;
        }

        /// <summary>
        /// Copies each attribute of change_tag onto otpr_tag, replacing any attribute of that name;
        /// the new attribute is created by otpr_doc because change_tag belongs to the scratch
        /// document. Attributes the change doesn't name stay as they are.
        /// </summary>
        private void Apply(XmlDocument otpr_doc, XmlElement otpr_tag, XmlElement change_tag) 
        {
           if (change_tag.HasAttributes)
            {
                foreach (System.Xml.XmlAttribute prop in change_tag.Attributes)
                {
                    // Removing first and then appending means a replaced attribute moves to the
                    // end of the attribute list.
                    otpr_tag.RemoveAttribute(prop.Name);
                    var new_prop = otpr_doc.CreateAttribute(prop.Name);
                    new_prop.Value = prop.Value;
                    otpr_tag.Attributes.Append(new_prop);
                }
            }
        }
	}


	/// <summary>
	/// Creates a new element from data at the target path, or, when the target is the root's name,
	/// writes data's attributes onto the root.
	/// </summary>
	public class InsertAction_v1_6 : CorrectAction_v1_6
	{
		internal override CorrectAction_v1_6 Clone()
		{
			CorrectAction_v1_6 change = new InsertAction_v1_6();
            change.target = this.target;
			change.data = OTPR_v1_6.DeserializeTag(this.data.Serialize(System.Text.Encoding.UTF8));
			return change;
		}

        internal override System.Xml.XmlDocument Apply(System.Xml.XmlDocument otpr)
        {
            try
            {
                XmlNamespaceManager namespaces = new XmlNamespaceManager(otpr.NameTable);
                namespaces.AddNamespace("target", otpr.DocumentElement.NamespaceURI);
                XmlNodeList elts = otpr.SelectNodes(CorrectTarget(target), namespaces);

                // Проверим, не ссылается ли изменение на тег, который будет вставлен в документ.
                // В случае если изменение действует на какую-то часть тега из исходного документа, то такого тега нет.
                var t_tmp_doc = new System.Xml.XmlDocument();
                // The reloaded data is rebuilt with CopyTag inside otpr, in the root's namespace,
                // because nodes of one XmlDocument can't be appended to another.
                using (MemoryStream stream = new MemoryStream(this.data.Serialize(System.Text.Encoding.UTF8)))
                {
                    t_tmp_doc.Load(stream);
                }
                var t_source_tag = t_tmp_doc.DocumentElement;
                var insert_tag = otpr.CreateElement(t_source_tag.Name, otpr.DocumentElement.NamespaceURI);
                CopyTag(t_source_tag, insert_tag, otpr);

                // Подмена корневого тега OTPR, когда его целиком заменили
                if (target == otpr.DocumentElement.Name)
                {
                    if (t_source_tag.HasAttributes)
                    {
                        foreach (System.Xml.XmlAttribute prop in t_source_tag.Attributes)
                        {
                            otpr.DocumentElement.RemoveAttribute(prop.Name);
                            var new_prop = otpr.CreateAttribute(prop.Name);
                            new_prop.Value = prop.Value;
                            otpr.DocumentElement.Attributes.Append(new_prop);    
                        }
                    }

                    return otpr;
                }

                // Example: "OTPR/VAGON[2]" gives the parent path "OTPR".
                var parent_target = GetParentTarget(target);
                XmlNodeList parents = otpr.SelectNodes(CorrectTarget(parent_target), namespaces);

                // The parent path must select exactly one element.
                if (parents.Count != 1)
                {
                    throw new Exception("не найден родительский тег, в который выполняется вставка.");
                }

                var parent = parents.Item(0);

                //// Если тег, относительно которого производится медификация может быть меньше, чем 1, то все он таки должен (или не должен) быть
                if (elts.Count == 0)
                {
                    if (parents.Count == 0)
                    {
                        throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + parent_target + "'");
                    }
                    if (parents.Count != 1)
                    {
                        throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + parent_target + "'");
                    }

                    // No node sits at the target path yet, e.g. "OTPR/VAGON[2]" with one VAGON
                    // present, so the new element goes last under the parent.
                    parent.AppendChild(insert_tag);
                }
                else
                {
                    // A node already sits at the target path, so the new element takes its place
                    // and the existing one moves one step later: inserting at VAGON[1] makes the
                    // new tag the first VAGON.
                    parent.InsertBefore(insert_tag, elts.Item(0));
                }
            }
            catch (Exception)
            {
            }

            return otpr;
        }

        /// <summary>
        /// Cuts the last step off the path: "OTPR/VAGON[2]" gives "OTPR", and a path without a
        /// slash gives the empty string.
        /// </summary>
        private String GetParentTarget(String target)
        {
            var pos = target.LastIndexOf('/');
            if (pos != -1)
            {
                return target.Substring(0, pos);
            }

            return "";
        }

        /// <summary>
        /// Recursively rebuilds change_tag under new_tag: attributes first, then each child element
        /// recreated by otpr in the root's namespace and appended in source order.
        /// </summary>
        private void CopyTag(XmlElement change_tag, XmlElement new_tag, XmlDocument otpr)
        {
			CopyAttributes(change_tag, new_tag, otpr);

            foreach (XmlElement child_tag in change_tag.ChildNodes)
            {
               var xml_child_tag = otpr.CreateElement(child_tag.Name, otpr.DocumentElement.NamespaceURI);
               new_tag.AppendChild(xml_child_tag);
               CopyTag(child_tag, xml_child_tag, otpr);
            }
        }

        /// <summary>
        /// new_tag is freshly created by CopyTag, so appended attributes have nothing of the same
        /// name to clash with.
        /// </summary>
        private void CopyAttributes(XmlElement change_tag, XmlElement new_tag, XmlDocument new_doc) 
        {
			if (!change_tag.HasAttributes)
			{
				return;
			}
			
			foreach (System.Xml.XmlAttribute prop in change_tag.Attributes)
			{
				var new_prop = new_doc.CreateAttribute(prop.Name);
				new_prop.Value = prop.Value;
				new_tag.Attributes.Append(new_prop);
			}
        }

    }
}
