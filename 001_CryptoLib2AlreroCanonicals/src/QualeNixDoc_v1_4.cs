/*
 * Keeps a document as a chain of versions, each carrying the changes made at that step and a
 * signature. A link made by CreateNewData holds a full OTPR; one made by AddChange holds a parsed
 * copy of the previous link. GetChanges diffs two OTPR states as XML trees and records the
 * difference as delete, insert and update actions addressed by slash paths. ToOTPR walks back to a
 * link with a full OTPR and replays each step's actions on the way forward.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Xsl;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
	[XmlRoot("qualenix-doc", Namespace="uz:rwc:document:1.4")]
	public class QualeNixDoc_v1_4:QualeNixDoc
	{
		/// <summary>
		/// GetCanonicalData serializes only data, so the signature bytes are outside the canonical
		/// form.
		/// </summary>
		[XmlElement("document-data", Namespace="uz:rwc:document:1.4")]public DocumentData_v1_4 data;
		[XmlElement("signature")] public byte[] signature;

		
		/// <summary>
		/// XmlResolver is null, so the reader does not resolve external resources such as external
		/// DTDs or entities. Malformed XML or another root element makes XmlSerializer throw
		/// InvalidOperationException.
		/// </summary>
		public static QualeNixDoc_v1_4 Deserialize(byte[] bytes)
		{
			XmlSerializer s = new XmlSerializer(typeof(QualeNixDoc_v1_4));
			using (MemoryStream ms = new MemoryStream(bytes))
			using (XmlReader xmlReader = new XmlTextReader(ms) { XmlResolver = null })
			{
				QualeNixDoc_v1_4 rez = (QualeNixDoc_v1_4)s.Deserialize(xmlReader);
				return rez;
			}
			
		}

		/// <summary>
		/// Any failure, including null input, yields null instead of an exception, so callers must
		/// check the result.
		/// </summary>
		public static QualeNixDoc_v1_4 DeserializeWithoutExceptions(byte[] bytes)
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

		private class ModifiedAttribute
		{
			internal string name;
			internal string value;
		}

		private class UpdatedAttribute:ModifiedAttribute
		{
		}

		private class DeletedAttribute:ModifiedAttribute
		{
		}

		/// <summary>
		/// The kind selects the change subtype, and that subtype's namespace tags the step when it
		/// is serialized. Both states are then loaded as XML and diffed, with the old state as
		/// source and the new one as destination. An unknown kind throws before anything is
		/// serialized.
		/// </summary>
		public static BaseChange_v1_4 GetChanges( OTPR_v1_4 prev_doc, OTPR_v1_4 last_doc, QualeNixDocChangeKind modification_kind  )
		{
			BaseChange_v1_4 changes;

			switch (modification_kind)
			{
				case QualeNixDocChangeKind.Project:
					changes = new ProjectChanges_v1_4();
					break;
				case QualeNixDocChangeKind.Accept:
					changes = new AcceptChanges_v1_4();
					break;
				case QualeNixDocChangeKind.Resend:
					changes = new ResendChanges_v1_4();
					break;
				case QualeNixDocChangeKind.Arrive:
					changes = new ArrivedChanges_v1_4();
					break;
				case QualeNixDocChangeKind.Review:
					changes = new ReviewedChanges_v1_4();
					break;
				case QualeNixDocChangeKind.Uncredit:
					changes = new UncreditChanges_v1_4();
					break;
				case QualeNixDocChangeKind.Foreign:
					changes = new ForeignChanges_v1_4();
					break;
				case QualeNixDocChangeKind.Entered:
					changes = new EnteredChanges_v1_4();
					break;
				case QualeNixDocChangeKind.Exited:
					changes = new ExitedChanges_v1_4();
					break;
				default:
					throw new Exception("Unknown kind of changes");
			}

			XmlDocument new_doc = new XmlDocument();
			XmlDocument old_doc = new XmlDocument();
			using (MemoryStream ms = new MemoryStream(last_doc.Serialize(Encoding.UTF8)))
				new_doc.Load(ms);
			using (MemoryStream ms = new MemoryStream(prev_doc.Serialize(Encoding.UTF8)))
				old_doc.Load(ms);

			// Drops the default-namespace declaration from both roots so WriteChangesInAttributes
			// never compares it as an ordinary attribute.
			if (new_doc.DocumentElement.HasAttributes)
				new_doc.DocumentElement.RemoveAttribute("xmlns");
			if (old_doc.DocumentElement.HasAttributes)
				old_doc.DocumentElement.RemoveAttribute("xmlns");

			WriteChangesInTag(changes, new_doc.DocumentElement, old_doc.DocumentElement, null);

			return changes;
		}

		/// <summary>
		/// The as cast leaves data.OTPR null, without an error, when otpr is not an OTPR_v1_4. Any
		/// earlier data, prev_doc and changes are discarded.
		/// </summary>
		public override void CreateNewData(IOTPR otpr)
		{
			this.data = new DocumentData_v1_4();
			this.data.OTPR = otpr as OTPR_v1_4;
		}

		/// <summary>
		/// Returns null without data. Example: C has prev B, B has prev A, and A holds OTPR o.
		/// C.ToOTPR yields o with A's, B's and C's actions applied in that order.
		/// </summary>
		public override IOTPR ToOTPR()
		{
			if (data == null)
				return null;

			if (data.OTPR != null)
			{
                OTPR_v1_4 first_otpr = OTPR_v1_4.Deserialize(data.OTPR.Serialize(Encoding.UTF8));
				OTPR_v1_4 final_otpr = this.ApplyChanges(first_otpr, data.changes);
				return final_otpr;
			}
			else
			{
				OTPR_v1_4 step1_otpr = this.ApplyChanges((OTPR_v1_4)null, this.data.prev_doc);
				OTPR_v1_4 final_otpr = this.ApplyChanges(step1_otpr, this.data.changes);
				return final_otpr;
			}
		}

        public override List<IOTPR> ToAllStatesOTPR()
        {
           throw new Exception("method 'ToAllStatesOTPR' is not implemented.");
        }

        public override QualeNixDoc AddChange(QualeNixDocChanges changes, byte[] signature)
        {
        	return AddChange((BaseChange_v1_4)changes, signature);
        }

		/// <summary>
		/// Leaves this document as is and builds a new link with no OTPR. The link carries this
		/// document as prev_doc plus the given changes and signature, stored exactly as passed.
		/// </summary>
		public QualeNixDoc_v1_4 AddChange(BaseChange_v1_4 changes, byte[] signature)
		{
			QualeNixDoc_v1_4 new_uz_doc = new QualeNixDoc_v1_4();
			new_uz_doc.data = new DocumentData_v1_4();
			new_uz_doc.data.OTPR = null;
			
			// Parsing this document's own bytes gives the new link a separate object, so later
			// edits to this instance do not change its history.
			new_uz_doc.data.prev_doc = Deserialize(this.Serialize(Encoding.UTF8));

			new_uz_doc.data.changes = changes;
			new_uz_doc.signature = signature;

			return new_uz_doc;
		}

		protected override byte[] GetCanonicalData()
		{
			return this.data.CanonicalSerialize();
		}

		protected override QualeNixDocChanges GetChanges()
		{
			if (data == null)
				return null;
			else
				return data.changes;
		}

		protected override QualeNixDoc GetPrevDoc()
		{
			if (data == null)
				return null;
			else
				return data.prev_doc;
		}

		protected override byte[] GetSignature()
		{
			return this.signature;
		}

		/// <summary>
		/// A document without data counts as Project. Without changes, the state comes from the
		/// stored snapshot when there is no previous link, and from the previous link otherwise.
		/// With changes, it is their operation.
		/// </summary>
		protected override QualeNixDocChangeKind GetState()
		{
			if (data == null)
				return QualeNixDocChangeKind.Project;

			if (data.changes == null)
			{
				if (data.prev_doc == null)
					return data.OTPR.State;
				else
					return  data.prev_doc.State;
			}
			else
				return data.changes.Operation;
		}
		
		protected override void SetSignature(byte[] signature)
		{
			this.signature = signature;
		}

		/// <summary>
		/// Recursive diff from source (old) to destination (new). The attributes of the pair are
		/// diffed first. Then both child lists are walked with one index each: a child gone from
		/// destination becomes a delete, an extra destination child becomes an insert, and
		/// same-named children are recursed into. Paths are parent path + "/" + name + "[n]". Every
		/// child node is cast to XmlElement, so both trees must hold elements only.
		/// </summary>
		public static void WriteChangesInTag(BaseChange_v1_4 changes, XmlElement destination, XmlElement source, string target)
		{
			WriteChangesInAttributes(changes, destination, source, target);
				
			if (source.HasChildNodes == false && destination.HasChildNodes == false)
					return;

			int i_source = 0, i_destination = 0;
			while (i_source < source.ChildNodes.Count || i_destination < destination.ChildNodes.Count)
			{
				if (i_destination >= destination.ChildNodes.Count && i_source < source.ChildNodes.Count)
				{
					//удалили в источнике
					DeleteAction_v1_4 action = new DeleteAction_v1_4();
					action.target = target == null ? source.Name : target;
					action.target += "/" + source.ChildNodes[i_source].Name + TagNumInCollection(source.ChildNodes, i_source);
				
					if (changes.actions == null) changes.actions = new List<CorrectAction_v1_4>();
					// Deletes go to the front of the list, so they end up in reverse of the order
					// found. Example: source [x, x, x] against destination [x] lists x[3] before
					// x[2].
					changes.actions.Insert(0, action);

					i_source++;
				}
				else
				if (i_source >= source.ChildNodes.Count && i_destination < destination.ChildNodes.Count)
				{
					//добавили в дествии
					InsertAction_v1_4 action = new InsertAction_v1_4();
					action.target = target == null ? destination.Name : target;
					action.target += "/" + destination.ChildNodes[i_destination].Name + TagNumInCollection(destination.ChildNodes, i_destination);
					// The insert carries a namespace-free copy of the whole new child, with its
					// attributes and nested elements.
					action.data = XmlElement2OTPRTag((XmlElement)destination.ChildNodes[i_destination]);
	
					if (changes.actions == null) changes.actions = new List<CorrectAction_v1_4>();
					changes.actions.Add(action);

					i_destination++;
				}
				else
				{
					XmlElement s_node = (XmlElement)source.ChildNodes[i_source];
					XmlElement d_node = (XmlElement)destination.ChildNodes[i_destination];
					
					if (IsEqualTags(s_node, d_node, false))
					{
						string new_target = target == null ? source.Name : target;
						new_target += "/";
						new_target += s_node.Name + TagNumInCollection(source.ChildNodes, i_source);

						//просто рекурсируем внутрь
						WriteChangesInTag(changes, d_node, s_node, new_target);
					
						i_source++;
						i_destination++;
					}
					else
					if(s_node.Name == d_node.Name)
					{
						string new_target = target == null ? source.Name : target;
						new_target += "/";
						new_target += s_node.Name + TagNumInCollection(source.ChildNodes, i_source);

						//просто рекурсируем внутрь
						WriteChangesInTag(changes, d_node, s_node, new_target);
					
						i_source++;
						i_destination++;
					}
					else
					{
							
							// Names differ, so look ahead in destination for the source child,
							// first by name and attributes, then by name alone. Offset 0 cannot
							// occur, because the names at i_destination already differ. Example:
							// source [a] against destination [b, c, a] gives look_res 2, emits
							// inserts b[1] and c[1], and matches a on the next pass.
							int look_res = FindTag(s_node, destination.ChildNodes, i_destination, false);

							if (look_res == -1)
								look_res = FindTagByName(s_node.Name, destination.ChildNodes, i_destination);

							if (look_res > 0)
							{
								for (int shift = 0; shift < look_res; shift++)
								{
									//добавили в дествии
									InsertAction_v1_4 action = new InsertAction_v1_4();
									action.target = target == null ? destination.Name : target;
									action.target += "/" + ((XmlElement)destination.ChildNodes[i_destination + shift]).Name + TagNumInCollection(destination.ChildNodes, i_destination + shift);
									action.data = XmlElement2OTPRTag((XmlElement)destination.ChildNodes[i_destination + shift]);
	
									if (changes.actions == null) changes.actions = new List<CorrectAction_v1_4>();
									changes.actions.Add(action);

								}					

								// i_source stays put, so the same source child is compared again
								// with the child just found.
								i_destination += look_res;
							}
							else
                            {
								//удалили в источнике
								DeleteAction_v1_4 action = new DeleteAction_v1_4();
								action.target = target == null ? source.Name : target;
								action.target += "/" + ((XmlElement)source.ChildNodes[i_source]).Name + TagNumInCollection(source.ChildNodes, i_source);

								if (changes.actions == null) changes.actions = new List<CorrectAction_v1_4>();
								changes.actions.Insert(0, action);

								i_source++;
							}
					}
				}
			}

		}

		/// <summary>
		/// Walks the attributes with the same two-index scheme, then emits at most one DeleteAction
		/// and one UpdateAction on the element path. Both new and changed attributes count as
		/// updates. Example: source a=1 b=2 against destination a=1 c=3 b=5 finds b one step ahead,
		/// so c=3 and then b=5 become one UpdateAction.
		/// </summary>
		private static void  WriteChangesInAttributes(BaseChange_v1_4 changes, XmlElement destination, XmlElement source, string target)
		{

			if (source.HasAttributes == false && destination.HasAttributes == false)
				return;

			List<ModifiedAttribute> modified_attrs = new List<ModifiedAttribute>();

			int i_source = 0, i_destination = 0;
			while (i_source < source.Attributes.Count || i_destination < destination.Attributes.Count)
			{
				if (i_destination >= destination.Attributes.Count && i_source < source.Attributes.Count)
				{
					//удалили в источнике
					DeletedAttribute attr = new DeletedAttribute();
					attr.name = source.Attributes[i_source].Name;
					attr.value = source.Attributes[i_source].Value;
                    

                    modified_attrs.Add(attr);
					i_source++;
				}
				else
				if (i_source >= source.Attributes.Count && i_destination < destination.Attributes.Count)
				{
					//добавили 
					UpdatedAttribute attr = new UpdatedAttribute();
					attr.name = destination.Attributes[i_destination].Name;
					attr.value = destination.Attributes[i_destination].Value;
					modified_attrs.Add(attr);

					
					i_destination++;
				}
				else if (source.Attributes[i_source].Name == destination.Attributes[i_destination].Name)
				{
					if (source.Attributes[i_source].Value != destination.Attributes[i_destination].Value)
					{
						UpdatedAttribute attr = new UpdatedAttribute();
						attr.name = destination.Attributes[i_destination].Name;
						attr.value = destination.Attributes[i_destination].Value;
						modified_attrs.Add(attr);
					}

					i_source++;
					i_destination++;
				}
				else
				{
					int find_result = FindAttr(source.Attributes[i_source].Name, destination.Attributes, i_destination);
					if (find_result > 0)
					{
						for (int shift = 0; shift < find_result; shift++)
						{
							UpdatedAttribute attr = new UpdatedAttribute();
							attr.name = destination.Attributes[i_destination + shift].Name;
							attr.value = destination.Attributes[i_destination + shift].Value;
							
							modified_attrs.Add(attr);

						}

						i_destination += find_result;

					}
					else
					{
						//удалили в источнике
						DeletedAttribute attr = new DeletedAttribute();
						attr.name = source.Attributes[i_source].Name;
						attr.value = source.Attributes[i_source].Value;
						modified_attrs.Add(attr);

						i_source++;
					}
				}
			}

			// Both carrier elements take the source element's name with no namespace, so the
			// action data names the element it targets.
			XmlDocument updates = new XmlDocument();
			XmlDocument deletes = new XmlDocument();
			updates.AppendChild(updates.CreateElement(source.Name));
			deletes.AppendChild(deletes.CreateElement(source.Name));

			foreach (ModifiedAttribute a in modified_attrs)
			{
				if (a.GetType() == typeof(DeletedAttribute))
				{
                    var attr = deletes.CreateAttribute(a.name);
                    attr.Value = a.value;
                    deletes.DocumentElement.Attributes.Append(attr);
				}
				else
				if (a.GetType() == typeof(UpdatedAttribute))
				{
                    var attr = updates.CreateAttribute(a.name);
                    attr.Value = a.value;
                    updates.DocumentElement.Attributes.Append(attr);
				}
			}

			if (deletes.DocumentElement.HasAttributes)
			{
				DeleteAction_v1_4 action = new DeleteAction_v1_4();
				action.target = target == null ? source.Name : target;
				action.data = OTPR_v1_4.DeserializeTag(SerializeXml(deletes));
				if (changes.actions == null) changes.actions = new List<CorrectAction_v1_4>();
				changes.actions.Add(action);
			}

			if (updates.DocumentElement.HasAttributes)
			{
				UpdateAction_v1_4 action = new UpdateAction_v1_4();
				action.target = target == null ? source.Name : target;
				action.data = OTPR_v1_4.DeserializeTag(SerializeXml(updates));
				if (changes.actions == null) changes.actions = new List<CorrectAction_v1_4>();
				changes.actions.Add(action);
			}
		}

		/// <summary>
		/// Copies the element into a fresh document without namespaces, keeping only names,
		/// attributes and nested elements. The serialized copy is then turned into an OTPR tag
		/// object.
		/// </summary>
		static internal BaseOTPRTag_v1_4 XmlElement2OTPRTag(XmlElement element)
		{
			XmlDocument new_doc = new XmlDocument();
			XmlElement new_tag = (XmlElement)new_doc.AppendChild(new_doc.CreateElement(element.Name));
			XmlElement2OTPRTag(element, new_tag, new_doc);
			return OTPR_v1_4.DeserializeTag(SerializeXml(new_doc));
		}

		/// <summary>
		/// Callers in this file always pass false, so only names and attributes are compared.
		/// Attributes are matched by position, so the same attributes in another order count as
		/// different.
		/// </summary>
		private static bool IsEqualTags(XmlElement elem1, XmlElement elem2, bool check_child_tags)
		{
			if (elem1.Name != elem2.Name)
				return false;

			if (elem1.HasAttributes != elem2.HasAttributes)
				return false;

			if (elem1.HasAttributes == false)
				return true;

			if (elem1.Attributes.Count != elem2.Attributes.Count)
				return false;

			for (int i = 0; i < elem1.Attributes.Count; i++)
			{
				if (elem1.Attributes[i].Name != elem2.Attributes[i].Name)
					return false;
				if (elem1.Attributes[i].Value != elem2.Attributes[i].Value)
					return false;
			}

			if (check_child_tags)
			{
				if (elem1.ChildNodes.Count != elem2.ChildNodes.Count)
					return false;

				for (int i = 0; i < elem2.ChildNodes.Count; i++)
				{
					if(false == IsEqualTags((XmlElement)elem1.ChildNodes[i], (XmlElement)elem2.ChildNodes[i], check_child_tags))
						return false;
				}
			}

			return true;
		}

		static private void XmlElement2OTPRTag(XmlElement element, XmlElement new_tag, XmlDocument new_doc)
		{
			if (element.HasAttributes)
			{
				foreach (XmlAttribute a in element.Attributes)
				{
					new_tag.Attributes.Append(new_doc.CreateAttribute(a.Name)).Value = a.Value;
				}
			}


			if (element.HasChildNodes)
			{
				foreach (XmlElement child in element.ChildNodes)
				{
                    XmlElement new_child_tag = new_doc.CreateElement(child.Name);
					new_tag.AppendChild(new_child_tag);
					XmlElement2OTPRTag(child, new_child_tag, new_doc);
				}
			}
		}

		/// <summary>
		/// Returns the offset from collection_start_pos, or -1 when absent. FindTag and
		/// FindTagByName use the same convention. Example: b in [a, c, b] from position 1 gives 1.
		/// </summary>
		private static int FindAttr(string looking_attr_name, XmlAttributeCollection xmlAttributeCollection, int collection_start_pos)
		{
			for (int i = collection_start_pos; i < xmlAttributeCollection.Count; i++)
			{
				if (xmlAttributeCollection[i].Name == looking_attr_name)
					return i - collection_start_pos;
			}

			return -1;
		}

		private static int FindTag(XmlElement lookind_tag, XmlNodeList node_collection, int collection_start_pos, bool check_child_tags)
		{
			for (int i = collection_start_pos; i < node_collection.Count; i++)
			{
				if (true == IsEqualTags(lookind_tag, (XmlElement)node_collection[i], check_child_tags))
					return i- collection_start_pos;
			}

			return -1;
		}

		private static int FindTagByName(string looking_tag, XmlNodeList node_collection, int collection_start_pos)
		{
			for (int i = collection_start_pos; i < node_collection.Count; i++)
			{
				if (looking_tag == node_collection[i].Name)
					return i - collection_start_pos;
			}

			return -1;
		}

		/// <summary>
		/// Gives the 1-based count of same-named siblings up to and including the position. For
		/// children [a, b, a], position 2 gives "[2]" and position 1 gives "[1]".
		/// </summary>
		private static string TagNumInCollection(XmlNodeList list, int zero_based_pos_of_tag)
		{
			int count = 0;
			string searching_tag = list[zero_based_pos_of_tag].Name;

			for (int i = 0; i < list.Count && i <= zero_based_pos_of_tag; i++)
			{
				XmlElement elem = (XmlElement)list[i];
			
				if (elem.Name == searching_tag)
					count++;
			}

			return "[" + count.ToString("D") + "]";
		}


		private static byte[] SerializeXml(XmlDocument doc)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.OmitXmlDeclaration = false;
			settings.Encoding = new UTF8Encoding(false);
			using (MemoryStream ms = new MemoryStream())
			using (XmlWriter xmlWriter = XmlWriter.Create(ms, settings))
			{
				doc.Save(xmlWriter);

				return ms.ToArray();
			}

		}

		/// <summary>
		/// Null changes return the input unchanged; otherwise cumulative_otpr must be non-null.
		/// Actions run in the order from CreateOrderedList(true), each receiving the document the
		/// previous one returned.
		/// </summary>
		private OTPR_v1_4 ApplyChanges(OTPR_v1_4 cumulative_otpr, BaseChange_v1_4 changes)
		{
			if (changes == null) return cumulative_otpr;

			XmlDocument otpr = new XmlDocument();
			using (MemoryStream ms = new MemoryStream(cumulative_otpr.Serialize(Encoding.UTF8)))
				otpr.Load(ms);

			List<CorrectAction_v1_4> ordered_list = changes.CreateOrderedList(true);

			foreach (CorrectAction_v1_4 action in ordered_list)
			{
            	// An action that throws is skipped: the document keeps the state left by the
            	// previous action, and the remaining actions still run.
            	try
                {
				    otpr = action.Apply(otpr);
			    }
			    catch {} //ПОЧЕМУ-ТО МОГУТ БЫТЬ ДРАННЫЕ AcceptChanges И КАЖУТ НАМ ОБ ЭТОМ ОШИБКАХ
			}

			// When the root is in a different namespace, the whole tree is rebuilt in the
			// namespace belonging to this step's change type before it is parsed back.
			string edited_ns = BaseChange_v1_4.GetNamespace(changes.GetType());
			if (otpr.DocumentElement.NamespaceURI != edited_ns)
			{

				XmlDocument copy_otpr = CloneDocument(otpr, edited_ns);
				otpr = copy_otpr;
			}




			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = false;
			settings.OmitXmlDeclaration = false;
			settings.Encoding = System.Text.Encoding.UTF8;

			using (MemoryStream ms = new MemoryStream())
			{
				using (XmlWriter xmlWriter = XmlWriter.Create(ms, settings))
				{
                	otpr.Save(xmlWriter);

					return OTPR_v1_4.Deserialize(ms.ToArray());
				}
			}
		}

		/// <summary>
		/// Only element names and attributes carry over, so text content is not copied.
		/// </summary>
		private XmlDocument CloneDocument(XmlDocument orig_dom, string new_namespace)
		{
			XmlDocument rez = new XmlDocument();

			rez.AppendChild(rez.CreateElement(orig_dom.DocumentElement.Name, new_namespace));

			CopyAttributes(rez, rez.DocumentElement, orig_dom.DocumentElement);

			CopyElements(rez, rez.DocumentElement, orig_dom.DocumentElement,  new_namespace);

			return rez;
		}

		private void CopyElements(XmlDocument to_dom, XmlElement to_element, XmlElement from_element, string ns)
		{
			foreach (XmlElement child in from_element.ChildNodes)
			{
				XmlElement new_child = to_dom.CreateElement(child.Name, ns);
				to_element.AppendChild(new_child);

				CopyAttributes(to_dom, new_child, child);

				CopyElements(to_dom, new_child, child, ns);
			}
		}

		private void CopyAttributes(XmlDocument to_dom, XmlElement to_element, XmlElement from_element)
		{
			if (from_element.HasAttributes == false)
				return;

			foreach (XmlAttribute a in from_element.Attributes)
			{
				// A copied xmlns attribute would contradict the namespace the element was just
				// created with.
				if (a.Name != "xmlns")
				{
					XmlAttribute copy_a = to_dom.CreateAttribute(a.Name);
					copy_a.Value = a.Value;
					to_element.Attributes.Append(copy_a);
				}

			}

		}

		/// <summary>
		/// Rebuilds the state up to and including prev_doc. A link with its own OTPR ignores
		/// cumulative_otpr and starts from that snapshot. A link without one applies its changes to
		/// cumulative_otpr; when that is null, it first recurses into its own previous link. A
		/// missing link or missing data returns cumulative_otpr unchanged.
		/// </summary>
		private OTPR_v1_4 ApplyChanges(OTPR_v1_4 cumulative_otpr, QualeNixDoc_v1_4 prev_doc)
		{
			if (prev_doc == null) return cumulative_otpr;
			
			if (prev_doc.data == null) return cumulative_otpr;

			if (prev_doc.data.OTPR != null)
			{
				OTPR_v1_4 first_otpr = OTPR_v1_4.Deserialize(prev_doc.data.OTPR.Serialize(Encoding.UTF8));

				return ApplyChanges(first_otpr, prev_doc.data.changes);
			}
			else
			{
				if (cumulative_otpr != null)
					return ApplyChanges(cumulative_otpr, prev_doc.data.changes);
				else
				{
					OTPR_v1_4 starting_otpr = this.ApplyChanges(cumulative_otpr, prev_doc.data.prev_doc);
					return this.ApplyChanges(starting_otpr, prev_doc.data.changes);
				}
			}
		}
	}
}
