/*
 * Holds a signed OTPR document as a chain: each QualeNixDoc_v1_3 carries data (a base OTPR or the
 * previous signed document, plus a change set) and a signature. GetChanges compares two OTPR
 * states as XML trees and turns the differences into insert, delete and update actions addressed
 * by paths. AddChange wraps a deep copy of the current document as prev_doc under a new change set
 * and signature. ToOTPR rebuilds the current state: it walks prev_doc links back to a document
 * with a base OTPR, then replays each change set forward through ApplyChanges.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
	/// <summary>
	/// Часть XML-док-та, постоянная для всех версий.<br/>
	/// Содержит в себе XML-док-ты разных версий...
	/// </summary>
	[XmlRoot("qualenix-doc", Namespace = "uz:rwc:document:1.3")]
	public class QualeNixDoc_v1_3 : QualeNixDoc
	{
		// Все тэги в той их последовательности, как должны идти в документе

		[XmlElement("document-data", Namespace = "uz:rwc:document:1.3")]
		public DocumentData_v1_3 data;

		/// <summary>
		/// The signature lives outside document-data, and GetCanonicalData serializes only data, so
		/// the signature is never part of the bytes it covers.
		/// </summary>
		[XmlElement("signature")]
		public byte[] signature;

		/// <summary>
		/// XmlResolver is set to null so the reader does not fetch external resources such as DTDs
		/// while parsing.
		/// </summary>
		public static QualeNixDoc_v1_3 Deserialize(byte[] bytes)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(QualeNixDoc_v1_3));
			using (var stream = new MemoryStream(bytes))
			using (XmlReader reader = new XmlTextReader(stream) { XmlResolver = null })
				return (QualeNixDoc_v1_3)(serializer.Deserialize(reader));
		}

		/// <summary>
		/// Any parse failure gives null instead of an exception. This suits callers that only need
		/// to know whether the bytes form a valid document.
		/// </summary>
		public static QualeNixDoc_v1_3 DeserializeWithoutExceptions(byte[] bytes)
		{
			try
			{
				return Deserialize(bytes);
			}
			catch {} // Меня интересует лишь разбирается или нет XML-документ
			return null;
		}

		/// <summary>
		/// Creates an empty change set of the subclass that modification_kind selects, and throws
		/// for any kind not listed. Both OTPRs are serialized to UTF-8 and loaded as XmlDocuments,
		/// and the differences are written into that change set.
		/// </summary>
		public static BaseChange_v1_3 GetChanges(OTPR_v1_3 prev_doc, OTPR_v1_3 last_doc, QualeNixDocChangeKind modification_kind)
		{
			BaseChange_v1_3 cur_changes;
			switch (modification_kind)
			{
				case QualeNixDocChangeKind.Project:
					cur_changes = new ProjectChanges_v1_3 ();
					break;
				case QualeNixDocChangeKind.Accept:
					cur_changes = new AcceptChanges_v1_3 ();
					break;
				case QualeNixDocChangeKind.Resend:
					cur_changes = new ResendChanges_v1_3 ();
					break;
				case QualeNixDocChangeKind.Arrive:
					cur_changes = new ArrivedChanges_v1_3 ();
					break;
				case QualeNixDocChangeKind.Review:
					cur_changes = new ReviewedChanges_v1_3 ();
					break;
				case QualeNixDocChangeKind.Uncredit:
					cur_changes = new UncreditChanges_v1_3 ();
					break;
				case QualeNixDocChangeKind.Foreign:
					cur_changes = new ForeignChanges_v1_3 ();
					break;
				case QualeNixDocChangeKind.Entered:
					cur_changes = new EnteredChanges_v1_3 ();
					break;
				case QualeNixDocChangeKind.Exited:
					cur_changes = new ExitedChanges_v1_3 ();
					break;
				default:
					throw new Exception("Unknown kind of changes");
			}
			XmlDocument last_xmldoc = new XmlDocument();
			XmlDocument prev_xmldoc = new XmlDocument();
			using (var last_stm = new MemoryStream(last_doc.Serialize(Encoding.UTF8)))
				last_xmldoc.Load(last_stm);
			using (var prev_stm = new MemoryStream(prev_doc.Serialize(Encoding.UTF8)))
				prev_xmldoc.Load(prev_stm);

			// The xmlns attribute is removed from both roots. Otherwise a namespace difference
			// between OTPR subtypes would be reported by WriteChangesInAttributes as an attribute
			// change.
			if (last_xmldoc.DocumentElement.HasAttributes)
				last_xmldoc.DocumentElement.RemoveAttribute("xmlns");
			if (prev_xmldoc.DocumentElement.HasAttributes)
				prev_xmldoc.DocumentElement.RemoveAttribute("xmlns");

			// The null target makes every path start at the root element's name. prev_doc is the
			// old side (source) and last_doc the new side (destination).
			WriteChangesInTag(cur_changes, last_xmldoc.DocumentElement, prev_xmldoc.DocumentElement, null);

			return cur_changes;
		}

		/// <summary>
		/// The 'as' cast stores null when otpr is not an OTPR_v1_3. Any earlier prev_doc and
		/// changes are discarded.
		/// </summary>
		public override void CreateNewData(IOTPR otpr)
		{
			data = new DocumentData_v1_3();
			data.OTPR = otpr as OTPR_v1_3;
		}

		/// <summary>
		/// Returns null when there is no data block.
		/// </summary>
		public override IOTPR ToOTPR()
		{
			if (data == null) return null;
			else
			{
				if (data.OTPR != null)
				{
					// The base OTPR goes through a serialize/deserialize round trip, so the caller
					// gets a separate object rather than data.OTPR itself.
					OTPR_v1_3 otpr = OTPR_v1_3.Deserialize(data.OTPR.Serialize(Encoding.UTF8));
					return ApplyChanges(otpr, data.changes);
				}
				else
				{
					// With no base OTPR here, the prev_doc chain is folded into one cumulative
					// OTPR first, and then this document's own changes are applied.
					var cumulative_otpr = ApplyChanges(null as OTPR_v1_3, data.prev_doc);
					return ApplyChanges(cumulative_otpr, data.changes);
				}
			}
		}

		public override List<IOTPR> ToAllStatesOTPR()
		{
			throw new Exception("method 'ToAllStatesOTPR' is not implemented.");
		}

		/// <summary>
		/// This casts to BaseChange_v1_3, so any other QualeNixDocChanges type throws
		/// InvalidCastException.
		/// </summary>
		public override QualeNixDoc AddChange(QualeNixDocChanges changes, byte[] signature)
		{
			return AddChange((BaseChange_v1_3)changes, signature);
		}

		/// <summary>
		/// Returns a new document and leaves this one unchanged. The current document is
		/// deep-copied into prev_doc through a serialize/deserialize round trip, and OTPR stays
		/// null so ToOTPR must walk the chain. For example, calling it twice from a base document
		/// D0 gives D2, whose prev_doc is D1, whose prev_doc is D0.
		/// </summary>
		public QualeNixDoc_v1_3 AddChange(BaseChange_v1_3 changes, byte[] signature)
		{
			QualeNixDoc_v1_3 doc = new QualeNixDoc_v1_3 ();
			doc.data = new DocumentData_v1_3 ();
			doc.data.OTPR = null;
			doc.data.prev_doc = QualeNixDoc_v1_3.Deserialize (this.Serialize (Encoding.UTF8));
			doc.data.changes = changes;
			doc.signature = signature;
			return doc;
		}

		#region ==========  QualeNixDoc  ==========

		protected override byte[] GetCanonicalData()
		{
			return data.CanonicalSerialize();
		}

		protected override QualeNixDocChanges GetChanges()
		{
			if (data == null) return null;
			return data.changes;
		}

        protected override QualeNixDoc GetPrevDoc()
        {
            if (data == null) return null;
            return data.prev_doc;
        }

		protected override byte[] GetSignature()
		{
			return signature;
		}

		/// <summary>
		/// The state is chosen in this order: no data means Project; otherwise the operation of
		/// changes; without changes, the state of prev_doc; and with neither, the state stored in
		/// the base OTPR.
		/// </summary>
		protected override QualeNixDocChangeKind GetState()
		{
			if (data == null)
				return QualeNixDocChangeKind.Project;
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

		#endregion ==========  QualeNixDoc  ==========

		#region ==========  XmlDocument  ==========

		/// <summary>
		/// Записать различия в случаях IsEqual=false
		/// </summary>
		/// <param name="changes">Фрагмент XML-документа с изменениями</param>
		/// <param name="destination">Изменённый тэг</param>
		/// <param name="source">Оригинальный тэг</param>
		/// <param name="target">Путь к элементу относительно корня</param>
		public static void WriteChangesInTag (BaseChange_v1_3 changes,
            										XmlElement destination,
													XmlElement source, 
													string target)
		{
				// Attribute differences of this element pair are recorded first. Its children are
				// then walked with two cursors, one over source (old) and one over destination
				// (new).
				WriteChangesInAttributes(changes, destination, source, target);
				if (!source.HasChildNodes && !destination.HasChildNodes)
					return;
				// The cursors advance independently. This lets inserted or removed children be
				// stepped over without losing the alignment of the rest.
				int source_child_i = 0, 
						destination_child_i = 0;

				while (source_child_i < source.ChildNodes.Count ||
					destination_child_i < destination.ChildNodes.Count)
				{
					// Элементы dst куда-то исчезли
					if (destination_child_i >= destination.ChildNodes.Count &&
						source_child_i < source.ChildNodes.Count)
					{
						// Destination is exhausted while source still has children, so each
						// remaining old child is recorded as deleted. Insert(0) puts deletions
						// found later ahead of earlier ones, so deletes end up in reverse document
						// order.
						DeleteAction_v1_3 del_act = new DeleteAction_v1_3();
						// A path is the parent path (or the root name at top level), then '/', the
						// child name and its 1-based index among same-named siblings, for example
						// root/item[2].
						del_act.target = ((target != null) ? (target) : (source.Name)) +
							"/" + source.ChildNodes[source_child_i].Name +
							TagNumInCollection(source.ChildNodes, source_child_i);
						if (changes.actions == null)
							changes.actions = new List<CorrectAction_v1_3> ();
						changes.actions.Insert(0, del_act);
						source_child_i++;
						continue;
					}
					// В элементе dst появились новые данные
					if (source_child_i >= source.ChildNodes.Count &&
						destination_child_i < destination.ChildNodes.Count)
					{
						// Source is exhausted while destination has more children. Each extra new
						// child becomes an insert carrying a copy of the element, appended in
						// document order.
						InsertAction_v1_3 insert_act = new InsertAction_v1_3();
						insert_act.target = ((target != null) ? (target) : (destination.Name)) +
							"/" + destination.ChildNodes[destination_child_i].Name +
							TagNumInCollection(destination.ChildNodes, destination_child_i);
						insert_act.data = XmlElement2OTPRTag((destination.ChildNodes[destination_child_i] as XmlElement));
						if (changes.actions == null)
							changes.actions = new List<CorrectAction_v1_3> ();
						changes.actions.Add(insert_act);
						destination_child_i++;
						continue;
					}
					// Далее идёт общий случай || если теги равны, то продолжаем просматривать их
					XmlElement source_child = source.ChildNodes[source_child_i] as XmlElement;
					XmlElement destination_child = destination.ChildNodes[destination_child_i] as XmlElement;
					// Same name and identical attributes (children are not compared here): recurse
					// to diff the subtrees, then advance both cursors.
					if (IsEqualTags(source_child, destination_child, false))
					{
						string cur_target_path = ((target != null) ? (target) : (source.Name)) +
							"/" + source_child.Name + 
							TagNumInCollection(source.ChildNodes, source_child_i);
						WriteChangesInTag(changes, destination_child, source_child, cur_target_path);
						source_child_i++;
						destination_child_i++;
						continue;
					}
					// Если имена тегов равны, но содержание различно.
					if (source_child.Name == destination_child.Name)
					{
						// Same name but different attributes is handled like the equal case. The
						// recursive call's attribute pass records the update or delete for this
						// element.
						string cur_target_path = ((target != null) ? (target) : (source.Name)) +
							"/" + source_child.Name +
							TagNumInCollection(source.ChildNodes, source_child_i);
						WriteChangesInTag(changes, destination_child, source_child, cur_target_path);
						source_child_i++;
						destination_child_i++;
						continue;
					}
				 	// Иначе мы смотрим где мы могли бы найти источник тэга.
					int pos_of_source_child_in_dst_nodes = QualeNixDoc_v1_3.FindTag(source_child, destination.ChildNodes, destination_child_i, false);
					if (pos_of_source_child_in_dst_nodes == -1)
						pos_of_source_child_in_dst_nodes = QualeNixDoc_v1_3.FindTagByName(
							source_child.Name, destination.ChildNodes, destination_child_i);
					// с именем данного тэга изменения не коснулись - вставляем данное значение вместо элемента
					if (pos_of_source_child_in_dst_nodes > 0)
					{
						// A positive offset means that many new elements were inserted before the
						// old child's match. Each one is recorded as an insert, and the
						// destination cursor jumps to the match for the next pass. Example: old
						// [a,b], new [x,y,a,b]: comparing a with x gives offset 2, so x and y
						// become inserts.
						for (int i = 0; i < pos_of_source_child_in_dst_nodes; i++)
						{
							InsertAction_v1_3 insert_act = new InsertAction_v1_3();
							insert_act.target = ((target != null) ? (target) : (destination.Name)) +
								"/" + ((XmlElement)(destination.ChildNodes[destination_child_i + i])).Name +
								TagNumInCollection(destination.ChildNodes, destination_child_i + i);
							insert_act.data = QualeNixDoc_v1_3.XmlElement2OTPRTag(
								((XmlElement)(destination.ChildNodes[destination_child_i + i])));
							if (changes.actions == null)
								changes.actions = new List<CorrectAction_v1_3> ();
							changes.actions.Add(insert_act);
						}
						destination_child_i += pos_of_source_child_in_dst_nodes;
					}
					// Сделаем вывод, что данные вообще удалили
					else
					{
						// Offset -1 lands here: the old child is recorded as deleted and only the
						// source cursor moves. Offset 0 cannot occur, because a match at the
						// cursor is already taken by one of the earlier branches.
						DeleteAction_v1_3 del_act = new DeleteAction_v1_3();
						del_act.target = ((target != null) ? (target) : (source.Name)) +
							"/" + ((XmlElement)(source.ChildNodes[source_child_i])).Name +
							TagNumInCollection(source.ChildNodes, source_child_i);
						if (changes.actions == null)
							changes.actions = new List<CorrectAction_v1_3> ();
						changes.actions.Insert(0, del_act);
						source_child_i++;
					}
				}
		}

		/// <summary>
		/// Записать разницу в атрибутах
		/// </summary>
		private static void WriteChangesInAttributes(BaseChange_v1_3 changes,
            												XmlElement destination,
															XmlElement source, string target)
		{
			// Если нет атрибутов у такого тега, то вернём без обработки.
			if (!source.HasAttributes && !destination.HasAttributes)
			{
				return;
			}

			// Attributes are paired by position, like child elements. Old ones with no counterpart
			// become DeletedAttribute with the old value, and new or changed ones become
			// UpdatedAttribute with the new value.
			List<ModifiedAttribute> m_list = new List<ModifiedAttribute> ();

			int source_child_i = 0,
				destination_child_i = 0;

			while (source_child_i < source.Attributes.Count ||
				destination_child_i < destination.Attributes.Count)
			{
				// Old attributes still left after the new list ends have been removed.
				if (destination_child_i >= destination.Attributes.Count && source_child_i < source.Attributes.Count)
				{
					DeletedAttribute del_attr = new DeletedAttribute();
					del_attr.name = source.Attributes[source_child_i].Name;
					del_attr.value = source.Attributes[source_child_i].Value;
					m_list.Add(del_attr);
					source_child_i++;
					continue;
				}

				// Extra new attributes are recorded as updates, so added and changed attributes
				// end up as the same kind.
				if (source_child_i >= source.Attributes.Count && destination_child_i < destination.Attributes.Count)
				{
					UpdatedAttribute upd_attr = new UpdatedAttribute();
					upd_attr.name = destination.Attributes[destination_child_i].Name;
					upd_attr.value = destination.Attributes[destination_child_i].Value;
					m_list.Add(upd_attr);
					destination_child_i++;
					continue;
				}

				// Атрибуты с одинаковым именем - определим по значению
				if (source.Attributes[source_child_i].Name == destination.Attributes[destination_child_i].Name)
				{
					// Equal names with equal values produce no entry.
					if (source.Attributes[source_child_i].Value != destination.Attributes[destination_child_i].Value)
					{
						UpdatedAttribute upd_attr = new UpdatedAttribute();
						upd_attr.name = destination.Attributes[destination_child_i].Name;
						upd_attr.value = destination.Attributes[destination_child_i].Value;
						m_list.Add(upd_attr);
					}
					source_child_i++;
					destination_child_i++;
					continue;
				}

				// Иначе нужно определить: либо атрибут был изменён, либо их добавили/удалили
				int pos_of_source_attr_in_dst = QualeNixDoc_v1_3.FindAttr(source.Attributes[source_child_i].Name, destination.Attributes, destination_child_i);
				// атрибут с таким именем содержится в dst
				if (pos_of_source_attr_in_dst > 0)
				{
					// The old name appears later in destination, so the attributes in between are
					// new and recorded as updates, and the cursor moves to the match. Offset 0 is
					// impossible here because equal names were handled above, so -1 falls through
					// to the delete branch.
					for (int i = 0; i < pos_of_source_attr_in_dst; i++)
					{
						UpdatedAttribute upd_attr = new UpdatedAttribute();
						upd_attr.name = destination.Attributes[destination_child_i + i].Name;
						upd_attr.value = destination.Attributes[destination_child_i + i].Value;
						m_list.Add(upd_attr);
					}
					destination_child_i += pos_of_source_attr_in_dst;
				}
				// то данные были вероятно удалены.
				else
				{
					DeletedAttribute del_attr = new DeletedAttribute();
					del_attr.name = source.Attributes[source_child_i].Name;
					del_attr.value = source.Attributes[source_child_i].Value;
					m_list.Add(del_attr);
					source_child_i++;
				}

			}

			// Deletions and updates are collected onto two bare elements named after the source
			// tag. This yields at most one delete action and one update action for this element.
			XmlDocument update_doc = new XmlDocument ();
			XmlDocument delete_doc = new XmlDocument ();
			update_doc.AppendChild (update_doc.CreateElement (source.Name));
			delete_doc.AppendChild (delete_doc.CreateElement (source.Name));

			foreach (ModifiedAttribute attr in m_list)
			{
				// An exact type check is enough, since only the two subclasses are ever added to
				// m_list.
				if (attr.GetType() == typeof(DeletedAttribute))
				{
					XmlAttribute n_atr = delete_doc.CreateAttribute(attr.name);
					n_atr.Value = attr.value;
					delete_doc.DocumentElement.Attributes.Append(n_atr);
				}
				else if (attr.GetType() == typeof(UpdatedAttribute))
				{
					XmlAttribute n_atr = update_doc.CreateAttribute(attr.name);
					n_atr.Value = attr.value;
					update_doc.DocumentElement.Attributes.Append(n_atr);
				}
			}

			// Удалить элементы.
			if (delete_doc.DocumentElement.HasAttributes)
			{
				// An attribute delete targets the element itself rather than a child path. Unlike
				// child deletes, it is appended at the end instead of placed at the front.
				DeleteAction_v1_3 del_act = new DeleteAction_v1_3 ();
				del_act.target = (target == null ? source.Name : target);
				del_act.data = OTPR_v1_3.DeserializeTag(QualeNixDoc_v1_3.SerializeXml(delete_doc));
                if (changes.actions == null) changes.actions = new List<CorrectAction_v1_3> ();
                changes.actions.Add(del_act);
			}
			//  Регистрация изменённых элементов
			if (update_doc.DocumentElement.HasAttributes)
			{
				UpdateAction_v1_3 upd_act = new UpdateAction_v1_3();
				upd_act.target = (target == null ? source.Name : target);
				upd_act.data = OTPR_v1_3.DeserializeTag(QualeNixDoc_v1_3.SerializeXml(update_doc));
				if (changes.actions == null)
					changes.actions = new List<CorrectAction_v1_3> ();
				changes.actions.Add(upd_act);
			}
		}

		// Перевести содержание XmlElement в OTPRTag_v1_3
		internal static BaseOTPRTag_v1_3 XmlElement2OTPRTag(XmlElement element)
		{
			// The copy is rebuilt into a fresh document, then serialized and parsed back as an
			// OTPR tag through DeserializeTag.
			XmlDocument new_doc = new XmlDocument ();
			XmlElement new_elem = new_doc.AppendChild (new_doc.CreateElement (element.Name)) as XmlElement;
			XmlElement2OTPRTag (element, new_elem, new_doc);

			return OTPR_v1_3.DeserializeTag (SerializeXml (new_doc));
		}

		/// <summary>
		/// Compares names and attributes pairwise by position, so the same attributes in a
		/// different order count as unequal. Children are compared only when check_child_tags is
		/// true, and every call in this file passes false.
		/// </summary>
		private static bool IsEqualTags(XmlElement elem1, XmlElement elem2, bool check_child_tags)
		{
			if (elem1.Name != elem2.Name) return false;
			if (elem1.HasAttributes != elem2.HasAttributes) return false;
			// When neither element has attributes, matching names are enough.
			if (!elem1.HasAttributes) return true;
			if (elem1.Attributes.Count != elem2.Attributes.Count) return false;
			for (int i = 0; i < elem1.Attributes.Count; i++)
			{
				if (elem1.Attributes[i].Name != elem2.Attributes[i].Name)
					return false;
				if (elem1.Attributes[i].Value != elem2.Attributes[i].Value)
					return false;
			}

			if (check_child_tags)
			{
				if (elem1.ChildNodes.Count != elem2.ChildNodes.Count) return false;
				for (int i = 0; i < elem2.ChildNodes.Count; i++)
				{
					if (!IsEqualTags(elem1.ChildNodes[i] as XmlElement, elem2.ChildNodes[i] as XmlElement, check_child_tags))
						return false;
				}
			}
			return true;
		}

		// Внутренняя функция, для XmlElement2OTPRTag(XmlElement)
		private static void XmlElement2OTPRTag (XmlElement element, XmlElement new_tag, XmlDocument new_doc)
		{
			// Elements and attributes are recreated from their names alone, without namespace
			// URIs. Child nodes are walked recursively as elements.
			if (element.HasAttributes)
			{
				foreach (XmlAttribute attr in element.Attributes)
					new_tag.Attributes.Append (new_doc.CreateAttribute (attr.Name)).Value = attr.Value;
			}
			if (element.HasChildNodes)
			{
				foreach (XmlElement child in element.ChildNodes)
				{
					XmlElement new_child = new_doc.CreateElement (child.Name);
					new_tag.AppendChild(new_child);
					XmlElement2OTPRTag (child, new_child, new_doc);
				}
			}
		}

		/// <summary>
		/// Returns the offset from collection_start_pos of the first attribute with that name, or
		/// -1. For example, starting at 2 with a match at 5 gives 3.
		/// </summary>
		private static int FindAttr(string looking_attr_name,
			XmlAttributeCollection xmlAttributeCollection, int collection_start_pos)
		{
			for (int i = collection_start_pos; i < xmlAttributeCollection.Count; i++)
			{
				if (xmlAttributeCollection[i].Name == looking_attr_name)
					return (i - collection_start_pos);
			}
			return -1;
		}

		/// <summary>
		/// Поиск тэга, содержащегося в коллекции, начиная с определённой номер элемента.
		/// </summary>
		/// <param name="lookind_tag">Существующее имя</param>
		/// <param name="node_collection">Колекция элементов, в которой ищем</param>
		/// <param name="collection_start_pos">Номер элемента, с которого ищем</param>
		/// <returns>Позиция найденного элемента относительно элемента с collection_start_pos, иначе -1</returns>
		private static int FindTag(XmlElement lookind_tag, XmlNodeList node_collection, int collection_start_pos, bool check_child_tags)
		{
			// The result is relative to the start position, so WriteChangesInTag can add it
			// straight to its cursor.
			for (int i = collection_start_pos; i < node_collection.Count; i++)
			{
				if (IsEqualTags(lookind_tag, node_collection[i] as XmlElement, check_child_tags))
					return (i - collection_start_pos);
			}
			return -1;
		}

		/// <summary>
		/// Works like FindTag but matches on the element name only.
		/// </summary>
		private static int FindTagByName(string looking_tag, XmlNodeList node_collection, int collection_start_pos)
		{
			for (int i = collection_start_pos; i < node_collection.Count; i++)
			{
				if (looking_tag == node_collection[i].Name)
					return (i - collection_start_pos);
			}
			return -1;
		}

		/// <summary>
		/// Определить порядковый номер конкретного тэга в списке тегов с одинаковым именем
		/// </summary>
		/// <param name="list">список тегов</param>
		/// <param name="zero_based_pos_of_tag">номер SELECT-тега в списке (неважно, какой он в списке с одинаковым именем)</param>
		/// <returns>Номер тэга в коллекции тэгов с одинаковым именем</returns>
		private static string TagNumInCollection(XmlNodeList list, int zero_based_pos_of_tag)
		{
			// Counts same-named elements from the start up to and including the given position, so
			// the result is 1-based. For example, in [a,b,a] position 2 gives "[2]".
			int n = 0;
			string tag_name = list[zero_based_pos_of_tag].Name;
			for (int i = 0; i < list.Count && i <= zero_based_pos_of_tag; i++)
			{
				XmlElement elem = list[i] as XmlElement;
				if (elem.Name == tag_name)
					n++;
			}
			return "[" + n.ToString("D") + "]";
		}

		// Сериализировать и вернуть массив байтов XML-представления документа
		private static byte[] SerializeXml(XmlDocument doc)
		{
			// Unlike CanonicalSerialize, this output is indented and has a declaration. In this
			// file it is only passed to DeserializeTag and never signed.
			XmlWriterSettings write_settings = new XmlWriterSettings ();
			write_settings.Indent = true;
			write_settings.OmitXmlDeclaration = false;
			write_settings.Encoding = new UTF8Encoding(false);
			using (var stream = new MemoryStream ())
			using (XmlWriter writer = XmlWriter.Create(stream, write_settings))
			{
				doc.Save(writer);
				return stream.ToArray ();
			}
		}

		/// <summary>
		/// Holds one attribute's name and value; the subclass records whether it was removed or
		/// set.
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

		#endregion ==========  XmlDocument  ==========

		/// <summary>
		/// Применить изменения <paramref name="changes"/> к кумулятивному OTPR.
		/// </summary>
		/// <returns>OTPR с применёнными изменениями.</returns>
		private OTPR_v1_3 ApplyChanges(OTPR_v1_3 cumulative_otpr, BaseChange_v1_3 changes)
		{
			// Replays one change set on an OTPR. The OTPR is loaded as XML, each action from
			// CreateOrderedList(true) is applied, and the result is parsed back as OTPR_v1_3. A
			// null change set returns the input object unchanged.
			if (changes != null)
			{
				XmlDocument signed_data = new XmlDocument ();
				using (MemoryStream stm = new MemoryStream(cumulative_otpr.Serialize(Encoding.UTF8)))
					signed_data.Load (stm);

				var actions = changes.CreateOrderedList(true);
				foreach (CorrectAction_v1_3 act in actions)
				{
					try
					{
						// Apply returns the document to use for the next action, which need not be
						// the instance passed in.
						signed_data = act.Apply(signed_data);
					}
					catch {} // при обработке ошибок при обработке корректирующих документов нужно продолжить их обработку
				}

				// Проверим, совпадает ли namespace корневого XML-тэга с данными (который приходит в node), если нет, то нужно его заменить.
				string send_namespace = BaseChange_v1_3.GetNamespace (changes.GetType ());
				if (signed_data.DocumentElement.NamespaceURI != send_namespace)
				{
					XmlDocument new_doc = CloneDocument(signed_data, send_namespace);
					signed_data = new_doc;
				}

				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = false;
				settings.OmitXmlDeclaration = false;
				settings.Encoding = Encoding.UTF8;
				using (var stm = new MemoryStream())
				using (var writer = XmlWriter.Create(stm, settings))
				{
					signed_data.Save(writer);
					var new_otpr = OTPR_v1_3.Deserialize(stm.ToArray ());
					return new_otpr;
				}
			}
			return cumulative_otpr;
		}

		/// <summary>
		/// Rebuilds the tree with every element in new_namespace, copying names and attribute
		/// values. xmlns attributes are dropped so they cannot contradict the new namespace.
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
			foreach (XmlElement element in from_element.ChildNodes)
			{
				XmlElement new_elem = to_dom.CreateElement(element.Name, ns);
				to_element.AppendChild(new_elem);
				CopyAttributes(to_dom, new_elem, element);
				CopyElements(to_dom, new_elem, element, ns);
			}
		}

		private void CopyAttributes(XmlDocument to_dom, XmlElement to_element, XmlElement from_element)
		{
			if (!from_element.HasAttributes)
				return;
			foreach (XmlAttribute attr in from_element.Attributes)
			{
				if (attr.Name=="xmlns")
					continue;
				XmlAttribute new_atr = to_dom.CreateAttribute(attr.Name);
				new_atr.Value = attr.Value;
				to_element.Attributes.Append (new_atr);
			}
		}

		/// <summary>
		/// Folds a prev_doc chain into one OTPR. A link with a base OTPR starts from a copy of it
		/// and ignores the incoming value, and a link without one first recurses into its own
		/// prev_doc. Example: ToOTPR on D3 passes null and D2; D2 recurses to D1, and D1 to D0. D0
		/// returns base plus its changes, D1 and D2 each add theirs, and ToOTPR then applies D3's
		/// changes.
		/// </summary>
		private OTPR_v1_3 ApplyChanges(OTPR_v1_3 cumulative_otpr, QualeNixDoc_v1_3 prev_doc)
		{
			if (prev_doc == null) return cumulative_otpr;
			if (prev_doc.data == null) return cumulative_otpr;
			if (prev_doc.data.OTPR != null)
			{
				var otpr = OTPR_v1_3.Deserialize(prev_doc.data.OTPR.Serialize(Encoding.UTF8));
				return ApplyChanges (otpr, prev_doc.data.changes);
			}
			if (cumulative_otpr != null)
			{
				var new_otpr = ApplyChanges (cumulative_otpr, prev_doc.data.changes);
				return new_otpr;
			}
			// Если мы попали сюда, то обработаем 'рекурсивно' документ с более ранним документом с OTPR
			var propagated_otpr = ApplyChanges(cumulative_otpr, prev_doc.data.prev_doc);
			return ApplyChanges(propagated_otpr, prev_doc.data.changes);
		}
	}
}
