/*
 * Defines the three actions a change set applies to an OTPR XML document; each names an element by
 * a slash-separated path in target and carries an OTPR tag in data. Apply turns target into an
 * XPath whose steps all use the prefix target, bound to the document root's namespace, then
 * deletes, updates or inserts in place and returns the same XmlDocument. Data is read by
 * serializing it to UTF-8 and loading it into a temporary document. Clone makes deep copies by the
 * same round trip through OTPR_v1_5.DeserializeTag.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
	public abstract class CorrectAction_v1_5
	{
		/// <summary>
		/// путь к тегу в ОТПР, к которому применяется данное изменение
		/// </summary>
		[XmlAttribute]
		public string target;
		/// <summary>
		/// Used by CorrectTarget to put the target: prefix on every path step.
		/// </summary>
		private static string m_slash = "/";
		private static string m_slash_with_target = "/target:";


		/// <summary>
		/// Применить изменения к ОТПР
		/// </summary>
		/// <param name="otpr"></param>
		/// <returns></returns>
		internal abstract XmlDocument Apply(XmlDocument otpr);
		/// <summary>
		/// Deep copy used by CreateOrderedList when it builds a reordered list, so the copy shares
		/// no data objects with the original.
		/// </summary>
		internal abstract CorrectAction_v1_5 Clone();


		/// <summary>
		/// Корректировать параметр - полный путь к tag-у в ОТПР
		/// </summary>
		/// <param name="target"></param>
		/// <returns></returns>
		protected string CorrectTarget(string target)
		{
			// "OTPR/VAGON" becomes "target:OTPR/target:VAGON"; a null target throws
			// NullReferenceException.
			return "target:" + target.Replace(m_slash, m_slash_with_target);
		}


		/// <summary>
		/// действия по изменению отпр
		/// </summary>
		[XmlElement("SPEC_COND", Type = typeof(OTPR_SPEC_COND_v1_5))]
		[XmlElement("ZPU_V", Type = typeof(OTPR_ZPU_V_v1_5))]
		[XmlElement("VAGON", Type = typeof(OTPR_WAGON_v1_5))]
		[XmlElement("SEND_STAT", Type = typeof(OTPR_SENDER_STATMENT_v1_5))]
		[XmlElement("SHTEMPEL", Type = typeof(OTPR_SHTEMPEL_v1_5))]
		[XmlElement("TAKS", Type = typeof(OTPR_TAKS_v1_5))]
		[XmlElement("CONT", Type = typeof(OTPR_CONTAINER_v1_5))]
		[XmlElement("ZPU_K", Type = typeof(OTPR_ZPU_K_v1_5))]
		[XmlElement("PEREGR_V", Type = typeof(OTPR_PEREGR_v1_5))]
		[XmlElement("SENDER_DOC", Type = typeof(OTPR_SENDER_DOC_v1_5))]
		[XmlElement("TEXT", Type = typeof(OTPR_TEXT_v1_5))]
		[XmlElement("TOOLS", Type = typeof(OTPR_TOOLS_v1_5))]
		[XmlElement("SCHEMA", Type = typeof(OTPR_SCHEMA_v1_5))]
		[XmlElement("OTPR", Type = typeof(OTPR_v1_5))]
		[XmlElement("ACTS", Type = typeof(OTPR_ACT_v1_5))]
		[XmlElement("CARRIER", Type = typeof(OTPR_CARRIER_v1_5))]
		[XmlElement("CLIENT", Type = typeof(OTPR_CLIENT_v1_5))]
		[XmlElement("CLIENT_LOC", Type = typeof(OTPR_CLIENT_LOC_v1_5))]
		[XmlElement("COM_COND", Type = typeof(OTPR_COMMERCIAL_CONDITION_v1_5))]
		[XmlElement("COLLECT_K", Type = typeof(OTPR_COLLECT_K_v1_5))]
		[XmlElement("COLLECT_V", Type = typeof(OTPR_COLLECT_V_v1_5))]
		[XmlElement("CIM_INFO", Type = typeof(OTPR_CIM_INFO_v1_5))]
		[XmlElement("FRONTIER_MARK", Type = typeof(OTPR_FRONTIER_MARK_v1_5))]
		[XmlElement("JOINT", Type = typeof(OTPR_JOINT_v1_5))]
		[XmlElement("JOINT_LOC", Type = typeof(OTPR_JOINT_LOC_v1_5))]
		[XmlElement("OTPRDP", Type = typeof(OTPR_DP_v1_5))]
		[XmlElement("OTPRDP_LOC", Type = typeof(OTPR_DP_LOC_v1_5))]
		[XmlElement("PAC", Type = typeof(OTPR_PAC_v1_5))]
		[XmlElement("PASS_MARK", Type = typeof(OTPR_PASS_MARK_v1_5))]
		[XmlElement("PAY", Type = typeof(OTPR_PAY_v1_5))]
		[XmlElement("PAY_K", Type = typeof(OTPR_PAY_K_v1_5))]
		[XmlElement("PAY_V", Type = typeof(OTPR_PAY_V_v1_5))]
		[XmlElement("PEREADR_INFO", Type = typeof(OTPR_PEREADR_INFO_v1_5))]
		[XmlElement("PROLONGATION", Type = typeof(OTPR_PROLONGATION_v1_5))]
		[XmlElement("ROUTE", Type = typeof(OTPR_ROUTE_v1_5))]
		[XmlElement("ROUTE_LOC", Type = typeof(OTPR_ROUTE_LOC_v1_5))]
		[XmlElement("RW_STAT", Type = typeof(OTPR_RW_STATMENT_v1_5))]
		[XmlElement("PL", Type = typeof(OTPR_PL_v1_5))]
		[XmlElement("PL_LOC", Type = typeof(OTPR_PL_LOC_v1_5))]
		[XmlElement("REFUSE_EPD", Type = typeof(OTPR_REFUSE_EPD_v1_5))]
		public BaseOTPRTag_v1_5 data;
	}


	/// <summary>
	/// действие - удаление
	/// </summary>
	public class DeleteAction_v1_5 : CorrectAction_v1_5
	{
		internal override XmlDocument Apply(XmlDocument otpr)
		{
			// In XPath 1.0 an unprefixed step matches only elements in no namespace, so the root's
			// default namespace is bound to the prefix target for the rewritten path.
			XmlNamespaceManager man = new XmlNamespaceManager(otpr.NameTable);
			man.AddNamespace("target", otpr.DocumentElement.NamespaceURI);
			XmlNodeList nodes = otpr.SelectNodes(CorrectTarget(target), man);
			if (nodes.Count == 0)
			{
				throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + target + "'");
			}
			if (nodes.Count != 1)
			{
				throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + target + "'");
			}
			// Exactly one match is required: none and several both throw, each with its own
			// message.
			XmlElement otpr_tag = (XmlElement)nodes.Item(0);

			//	изменения, которыми надо отменить


			XmlElement change_tag = null;
			if (this.data != null)
			{
				XmlDocument changes = new XmlDocument();
				using (MemoryStream stream = new MemoryStream(this.data.Serialize(Encoding.UTF8)))
				{
					changes.Load(stream);
				}

				change_tag = changes.DocumentElement;
			}

			if (change_tag != null && change_tag.HasAttributes)
			{
				//	удаляем атрибуты, указанные в инструкции по изменению
				foreach (XmlAttribute attr in change_tag.Attributes)
				{
					// Only attribute names count here; the values carried in data are ignored.
					otpr_tag.RemoveAttribute(attr.Name);
				}

				//	если все атрибуты тега удалили, то аннулируем и сам тег
				if (otpr_tag.Attributes.Count == 0)
				{
					// The element goes even if it still has child elements.
					otpr_tag.ParentNode.RemoveChild(otpr_tag);
				}
			}
			else
			{
				//	если атрибуты не указаны - удаляем тег
				otpr_tag.ParentNode.RemoveChild(otpr_tag);
			}

			return otpr;
		}


		/// <summary>
		/// Null data stays null; otherwise data is copied by serializing and parsing it back.
		/// </summary>
		internal override CorrectAction_v1_5 Clone()
		{
			CorrectAction_v1_5 new_action = new DeleteAction_v1_5();

			new_action.target = this.target;
			if (this.data != null)
			{
				new_action.data = OTPR_v1_5.DeserializeTag(this.data.Serialize(Encoding.UTF8));
			}
			return new_action;
		}
	}


	/// <summary>
	/// действие - обновление
	/// </summary>
	public class UpdateAction_v1_5 : CorrectAction_v1_5
	{
		/// <summary>
		/// Unlike the delete clone, data is required here: null data throws NullReferenceException.
		/// </summary>
		internal override CorrectAction_v1_5 Clone()
		{
			CorrectAction_v1_5 new_action = new UpdateAction_v1_5();

			new_action.target = this.target;
			new_action.data = OTPR_v1_5.DeserializeTag(this.data.Serialize(Encoding.UTF8));
			return new_action;
		}

		/// <summary>
		/// No match falls back to an insert with the same target and data, and several matches
		/// throw. On one match, data's root attributes are set on the element. Each child element
		/// of data then updates the first same-named child of the element in the element's
		/// namespace. Children with no counterpart are ignored, nothing below that level is
		/// touched, and nothing is removed.
		/// </summary>
		internal override XmlDocument Apply(XmlDocument otpr)
		{
			XmlNamespaceManager man = new XmlNamespaceManager(otpr.NameTable);
			man.AddNamespace("target", otpr.DocumentElement.NamespaceURI);
			XmlNodeList nodes = otpr.SelectNodes(CorrectTarget(target), man);
			if (nodes.Count == 0)
			{
				//	если нет, то делаем вставку тега
				InsertAction_v1_5 action_i = new InsertAction_v1_5();
				action_i.target = this.target;
				action_i.data = this.data;
				return action_i.Apply(otpr);
			}
			if (nodes.Count != 1)
			{
				throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + target + "'");
			}
			XmlElement otpr_tag = (XmlElement)nodes.Item(0);


			XmlDocument changes = new XmlDocument();
			using (MemoryStream stream = new MemoryStream(this.data.Serialize(Encoding.UTF8)))
			{
				changes.Load(stream);
			}

			XmlElement change_tag = changes.DocumentElement;
			//	обновлыем атрибуты
			Apply(otpr, otpr_tag, change_tag);
			if (change_tag.HasChildNodes)
			{
				// Every child node of data must be an element, or the foreach cast throws
				// InvalidCastException.
				foreach (XmlElement tag in change_tag.ChildNodes)
				{
					XmlElement otpr_child = otpr_tag[tag.LocalName, otpr_tag.NamespaceURI];
					if (otpr_child != null)
					{
						Apply(otpr, otpr_child, tag);
					}
				}

			}

			return otpr;
		}


		/// <summary>
		/// Each attribute is removed and appended again, so updated attributes move to the end of
		/// the element's attribute list; the positional attribute walk in BaseChange_v1_5 depends
		/// on that order.
		/// </summary>
		private void Apply(XmlDocument otpr_doc, XmlElement otpr_tag, XmlElement change_tag)
		{
			if (change_tag.HasAttributes)
			{
				//	обновлыем атрибуты
				foreach (XmlAttribute attr in change_tag.Attributes)
				{
					otpr_tag.RemoveAttribute(attr.Name);
					XmlAttribute new_attr = otpr_doc.CreateAttribute(attr.Name);
					new_attr.Value = attr.Value;
					otpr_tag.Attributes.Append(new_attr);
				}
			}
		}
	}


	/// <summary>
	/// действие - вставка
	/// </summary>
	public class InsertAction_v1_5 : CorrectAction_v1_5
	{
		internal override CorrectAction_v1_5 Clone()
		{
			CorrectAction_v1_5 new_action = new InsertAction_v1_5();

			new_action.target = this.target;
			new_action.data = OTPR_v1_5.DeserializeTag(this.data.Serialize(Encoding.UTF8));
			return new_action;
		}


		/// <summary>
		/// Builds a copy of data in the root's namespace. When target is the root's name, only its
		/// attributes are merged into the root. Otherwise the single parent found from target
		/// receives the copy, appended at the end if target has no match or placed before the first
		/// existing match. Example: with two VAGON elements under OTPR, "OTPR/VAGON" puts the new
		/// one before the first. Every exception here is caught and dropped, and the document is
		/// returned as it stands.
		/// </summary>
		internal override XmlDocument Apply(XmlDocument otpr)
		{
			try
			{
				XmlNamespaceManager man = new XmlNamespaceManager(otpr.NameTable);
				man.AddNamespace("target", otpr.DocumentElement.NamespaceURI);
				XmlNodeList existed_nodes = otpr.SelectNodes(CorrectTarget(target), man);

				XmlDocument changes = new XmlDocument();
				using (MemoryStream stream = new MemoryStream(this.data.Serialize(Encoding.UTF8)))
				{
					changes.Load(stream);
				}

				XmlElement change_tag = changes.DocumentElement;
				
				// Created in the root's namespace, not the one data was serialized with, so later
				// target: lookups find it.
				XmlElement new_tag = otpr.CreateElement(change_tag.Name, otpr.DocumentElement.NamespaceURI);
				CopyTag(change_tag, new_tag, otpr);

				//	если вставляется корневой тег
				if (this.target == otpr.DocumentElement.Name)
				{
					if (change_tag.HasAttributes)
					{
						//	обновлыем атрибуты
						foreach (XmlAttribute attr in change_tag.Attributes)
						{
							otpr.DocumentElement.RemoveAttribute(attr.Name);
							XmlAttribute new_attr = otpr.CreateAttribute(attr.Name);
							new_attr.Value = attr.Value;
							otpr.DocumentElement.Attributes.Append(new_attr);
						}
					}

					return otpr;
				}

				// A one-step target that is not the root name gets an empty parent path; the
				// parent lookup then fails, the exception is swallowed, and the document is
				// returned unchanged.
				string parent_target = this.GetParentTarget(this.target);
				XmlNodeList nodes = otpr.SelectNodes(CorrectTarget(parent_target), man);
				if (nodes.Count != 1)
				{
					throw new Exception("не найден родительский тег, в который выполняется вставка.");
				}
				XmlNode parentNode = nodes.Item(0);


				if (existed_nodes.Count == 0)
				{
					if (nodes.Count == 0)
					{
						throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + parent_target + "'");
					}
					if (nodes.Count != 1)
					{
						throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + parent_target + "'");
					}

					//	добавляем тег в конец существующего
					parentNode.AppendChild(new_tag);
				}
				else
				{
					//	добавляем тег перед существующим
					parentNode.InsertBefore(new_tag, existed_nodes.Item(0));
				}
			}
			catch (Exception) {}

			return otpr;
		}


		/// <summary>
		/// возвращает xpath, указывающий на прямого родителя тега
		/// </summary>
		/// <param name="target"></param>
		/// <returns></returns>
		private string GetParentTarget(string target)
		{
			// Cuts at the last slash: "OTPR/VAGON/CONT" gives "OTPR/VAGON".
			int pos = target.LastIndexOf('/');
			if (pos != -1)
			{
				return target.Substring(0, pos);
			}

			return "";
		}


		/// <summary>
		/// Copies attributes, then nested elements depth first, creating every copy in the root
		/// namespace; only element children are expected, since a text child fails the foreach
		/// cast.
		/// </summary>
		private void CopyTag(XmlElement change_tag, XmlElement new_tag, XmlDocument otpr)
		{
			//	добавляем в новый тег атрибуты
			CopyAttributes(change_tag, new_tag, otpr);

			//	добавляем в новый тег все вложенные теги, с рекурсией
			foreach (XmlElement element in change_tag.ChildNodes)
			{
				XmlElement child_tag_new = otpr.CreateElement(element.Name, otpr.DocumentElement.NamespaceURI);
				new_tag.AppendChild(child_tag_new);
				CopyTag(element, child_tag_new, otpr);
			}
		}


		/// <summary>
		/// Attributes are copied by qualified name and value in source order; existing attributes
		/// on new_tag are not removed first.
		/// </summary>
		private void CopyAttributes(XmlElement change_tag, XmlElement new_tag, XmlDocument new_doc)
		{
			if (change_tag.HasAttributes)
			{
				//	добавляем в новый тег атрибуты
				foreach (XmlAttribute attr in change_tag.Attributes)
				{
					XmlAttribute new_attr = new_doc.CreateAttribute(attr.Name);
					new_attr.Value = attr.Value;
					new_tag.Attributes.Append(new_attr);
				}
			}
		}
	}
}
