/*
 * Reads, writes and replays version 1.11 change sets for an OTPR XML document. A change set is a
 * list of insert, update and delete actions, and its concrete subclass fixes the XML namespace of
 * its "changes" root. Serialize writes that namespace as the default one; Deserialize tries each
 * subclass in turn until one accepts the bytes. CreateOrderedList moves each delete's matching
 * insert right behind it. Each action's Apply then edits an XmlDocument in place, resolving its
 * slash-separated target path through XPath bound to the document root's namespace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
	#region Описание изменений
	/// <summary>
	/// Base for every v1.11 change-set kind. Subclasses differ only in their XmlRoot namespace and
	/// in the kind returned by GetOperation, so the namespace is the only thing that tells the
	/// kinds apart in XML.
	/// </summary>
	public abstract class BaseChange_v1_11:QualeNixDocChanges
	{
		/// <summary>
		/// Each constant is referenced both by a subclass's XmlRoot attribute and by GetNamespace,
		/// so changing one keeps serialization and deserialization in step.
		/// </summary>
		public const string
			ns_project_changes_v1_11="uz:rwc:document:project:1.11",
			ns_accept_changes_v1_11="uz:rwc:document:accepted:1.11",
			ns_resend_changes_v1_11="uz:rwc:document:resend:1.11",
			ns_arrived_changes_v1_11="uz:rwc:document:arrived:1.11",
			ns_reviewed_changes_v1_11="uz:rwc:document:reviewed:1.11",
			ns_uncredited_changes_v1_11="uz:rwc:document:uncredited:1.11",

			ns_foreign_changes_v1_11="uz:rwc:document::foreign:1.11",
			ns_entered_changes_v1_11="uz:rwc:document::entered:1.11",
			ns_exited_changes_v1_11="uz:rwc_document::exited:1.11";


		/// <summary>
		/// The element name chooses the concrete action type when reading and writing, so the list
		/// keeps the document order of insert, update and delete elements.
		/// </summary>
		[XmlElement("insert", Type=typeof(InsertAction_v1_11))]
		[XmlElement("update", Type=typeof(UpdateAction_v1_11))]
		[XmlElement("delete", Type=typeof(DeleteAction_v1_11))]
		public List<CorrectAction_v1_11> actions;
		
		#region Загрузка и сериализация
		/// <summary>
		/// Looks up the namespace of the runtime subclass and binds it to the empty prefix, so the
		/// output carries it as a default xmlns on the root. A change set whose type is not one of
		/// the nine listed in GetNamespace throws there before anything is written.
		/// </summary>
		public byte[] Serialize(Encoding encoding, bool omitXmlDeclaration)
		{
			string ns=GetNamespace(GetType());

			XmlSerializerNamespaces namespaces=new XmlSerializerNamespaces();
			namespaces.Add("", ns);

			XmlWriterSettings settings=new XmlWriterSettings();
			settings.Indent=true;
			settings.OmitXmlDeclaration=omitXmlDeclaration;
			settings.Encoding=encoding;
			
			using (MemoryStream ms=new MemoryStream())
			{
				using (XmlWriter xw=XmlWriter.Create(ms, settings))
				{
					XmlSerializer ser=XmlParser.GetXmlSerializer(GetType(), ns);

					ser.Serialize(xw, this, namespaces);
					return ms.ToArray();
				}
			}
		}

		/// <summary>
		/// Every subclass uses the same "changes" root name, so the root's namespace decides which
		/// serializer accepts the bytes. The candidates are tried in array order.
		/// </summary>
		public static BaseChange_v1_11 Deserialize(byte[] bytes)
		{
			Type[] model_types=new Type[]{
			                             	typeof(ProjectChanges_v1_11),
			                             	typeof(AcceptChanges_v1_11),
			                             	typeof(ResendChanges_v1_11),
			                             	typeof(ArrivedChanges_v1_11),
			                             	typeof(ReviewedChanges_v1_11),
			                             	typeof(UncreditChanges_v1_11),
			                             	
			                             	typeof(ForeignChanges_v1_11),
			                             	typeof(EnteredChanges_v1_11),
			                             	typeof(ExitedChanges_v1_11),
			                             };
			
			using (MemoryStream ms=new MemoryStream(bytes))
			{
				foreach (Type model_type in model_types)
				{
					// Each failed attempt may have consumed part of the stream, so it is rewound
					// before the next serializer reads it.
					ms.Seek(0, SeekOrigin.Begin);
					XmlSerializer ser=XmlParser.GetXmlSerializer(model_type, null);
					
					try
					{
						return (BaseChange_v1_11)ser.Deserialize(ms);
					}
					catch
					{
						// Failures are swallowed for every candidate except the last. The
						// exception from the final attempt reaches the caller, so a document
						// matching no kind reports the last type's error.
						if (model_type==model_types[model_types.Length-1])
							throw;
					}
				}
			}
			
			throw new Exception("Can't deserialize qualenix_doc changes");
		}

		/// <summary>
		/// Exact type comparison, so only the nine concrete subclasses listed here are accepted,
		/// and any other type, including a further derived one, throws.
		/// </summary>
		public static string GetNamespace(Type type_of_change)
		{
			if (type_of_change==typeof(ProjectChanges_v1_11))
				return ns_project_changes_v1_11;

			if (type_of_change==typeof(AcceptChanges_v1_11))
				return ns_accept_changes_v1_11;

			if (type_of_change==typeof(ResendChanges_v1_11))
				return ns_resend_changes_v1_11;

			if (type_of_change==typeof(ArrivedChanges_v1_11))
				return ns_arrived_changes_v1_11;

			if (type_of_change==typeof(ReviewedChanges_v1_11))
				return ns_reviewed_changes_v1_11;

			if (type_of_change==typeof(UncreditChanges_v1_11))
				return ns_uncredited_changes_v1_11;






			if (type_of_change==typeof(ForeignChanges_v1_11))
				return ns_foreign_changes_v1_11;

			if (type_of_change==typeof(EnteredChanges_v1_11))
				return ns_entered_changes_v1_11;

			if (type_of_change==typeof(ExitedChanges_v1_11))
				return ns_exited_changes_v1_11;


			throw new Exception("unknown kind of change");
		}


		internal void Optimize()
		{
			if (actions!=null&&actions.Count<2)
				return;
		}

		#endregion

		/// <summary>
		/// Returns the index of the first InsertAction_v1_11 at or after start_pos whose target
		/// string equals the delete's target, or -1. The GetType comparison skips anything not of
		/// exactly that type.
		/// </summary>
		private int FindCorrespondedInsert(DeleteAction_v1_11 delete, List<CorrectAction_v1_11> actions, int start_pos)
		{
			for (int i = start_pos; i<actions.Count; i++)
			{
				if (actions[i].GetType()==typeof(InsertAction_v1_11))
				{
					InsertAction_v1_11 insert=(InsertAction_v1_11)actions[i];

					if (delete.target==insert.target)
						return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Both payloads are round-tripped through UTF-8 XML so that their root elements can be
		/// compared node by node. A null data on either action throws a NullReferenceException.
		/// </summary>
		private bool HasOnlyNewOrUpdatedData(DeleteAction_v1_11 delete, InsertAction_v1_11 insert)
		{
			XmlDocument prev_data_doc=new XmlDocument();
			XmlDocument new_data_doc=new XmlDocument();

			using (MemoryStream ms=new MemoryStream(delete.data.Serialize(Encoding.UTF8)))
			{
				prev_data_doc.Load(ms);
			}
			using (MemoryStream ms=new MemoryStream(insert.data.Serialize(Encoding.UTF8)))
			{
				new_data_doc.Load(ms);
			}

			return HasOnlyNewOrUpdatedTags(prev_data_doc.DocumentElement, new_data_doc.DocumentElement, true);
		}

		/// <summary>
		/// Walks both child lists in parallel. A child with a matching name is checked recursively
		/// and both positions advance; otherwise only the new position advances, so new children
		/// may be interleaved. The result is true when every previous child was matched in order.
		/// </summary>
		private bool HasOnlyNewOrUpdatedTags(XmlElement prev_tag, XmlElement new_tag, bool strong_check)
		{
			if (prev_tag.Name!=new_tag.Name)
				return false;
			
			if (!HasOnlyNewOrUpdatedAttributes(prev_tag, new_tag, strong_check))
				return false;

			int prev_pos=0;
			int new_pos=0;

			prev_pos=0;
			new_pos=0;

			// With strong_check, the child counts must also be equal. Both calls in this file pass
			// true, including the recursive one.
			while (prev_pos<prev_tag.ChildNodes.Count&&new_pos<new_tag.ChildNodes.Count)
			{
				if (strong_check)
				{
					if (prev_tag.ChildNodes.Count!=new_tag.ChildNodes.Count)
						return false;
				}
				else
				{
					
					if (prev_pos>=prev_tag.ChildNodes.Count&&new_pos<new_tag.ChildNodes.Count)
						return true;

					if (new_pos>=new_tag.ChildNodes.Count&&prev_pos<prev_tag.ChildNodes.Count)
						return false;
				}

				XmlElement prev_child=(XmlElement)prev_tag.ChildNodes[prev_pos];
				XmlElement new_child=(XmlElement)new_tag.ChildNodes[new_pos];

				// Example: previous children A,C and new children A,B,C. A matches; B is skipped
				// on the new side; C matches; prev_pos reaches 2, the full count. Under
				// strong_check the 2 versus 3 count mismatch returns false first.
				if (prev_child.Name==new_child.Name)
				{
					if (!HasOnlyNewOrUpdatedTags(prev_child, new_child, true))
						return false;
					
					prev_pos++;
					new_pos++;
				}
				else
					new_pos++;
			}

			return prev_pos==prev_tag.ChildNodes.Count;
		}

		/// <summary>
		/// The same in-order name walk, applied to attributes; attribute values are not compared.
		/// </summary>
		private bool HasOnlyNewOrUpdatedAttributes(XmlElement prev_tag, XmlElement new_tag, bool strong_check)
		{
			//если нет аттрибутов в данных, то ничего не удалено, аттрибутов может и не быть
			if (!prev_tag.HasAttributes)
				return true;

			//если есть удаленные аттрибуты, но не их нет а новых данных, то это не изменение документа:
			if (!new_tag.HasAttributes)
				return false;

			//если количество аттрибутов различается, то это может быть
			//ошибкой записи исправлений, потому что таких изменений не было в версиях
			if (strong_check&&prev_tag.Attributes.Count!=new_tag.Attributes.Count)
				return false;
			

			int prev_pos=0;
			int new_pos=0;

			prev_pos=0;
			new_pos=0;

			// The walk is order-sensitive. Previous (a,b) against new (b,a) gives a vs b, a skip,
			// then a vs a; the loop ends with prev_pos 1 and new_pos 2.
			while (prev_pos<prev_tag.Attributes.Count&&new_pos<new_tag.Attributes.Count)
			{
				if (prev_pos>=prev_tag.Attributes.Count&&new_pos<new_tag.Attributes.Count)
					return true;

				if (new_pos>=new_tag.Attributes.Count&&prev_pos<prev_tag.Attributes.Count)
					return false;

				XmlAttribute prev_child=prev_tag.Attributes[prev_pos];
				XmlAttribute new_child=new_tag.Attributes[new_pos];

				if (prev_child.Name==new_child.Name)
				{
					prev_pos++;
					new_pos++;
				}
				else
					new_pos++;
			}

			// With equal counts this is true only when each pair matched at the same position. In
			// the (a,b)/(b,a) example, 1 != 2 gives false.
			if (strong_check)
				return prev_pos==new_pos;

			return prev_pos==prev_tag.Attributes.Count;
		}


		/// <summary>
		/// For each delete, moves the first later insert with the same target to the slot directly
		/// after it. Example: [delete X, update Y, insert X] becomes [delete X, insert X, update
		/// Y]. A null action list throws on Count.
		/// </summary>
		internal List<CorrectAction_v1_11> CreateOrderedList(bool create_new_if_will_be_modified)
		{
			// When the caller asks for a new list, is_created starts false so the first move
			// copies the list. this.actions is then left untouched; otherwise it is reordered in
			// place.
			bool is_created=!create_new_if_will_be_modified;

			List<CorrectAction_v1_11> actions2=this.actions;


			for (int i = 0; i<actions2.Count; i++)
			{
				DeleteAction_v1_11 delete=actions2[i] as DeleteAction_v1_11;

				if (delete!=null)
				{
					int code=FindCorrespondedInsert(delete, actions2, i+1);

					if (code!=-1)
					{
						
						InsertAction_v1_11 insert=(InsertAction_v1_11)actions2[code];

						if (delete.target==insert.target)
						{
							// An insert already sitting right after its delete needs no move and
							// never triggers the copy.
							if (code!=i+1)
							{
								// The copy is taken from this.actions, which is still unmodified
								// at this point, and every action is cloned so the caller's action
								// objects are not shared.
								if (!is_created)
								{
									actions2=new List<CorrectAction_v1_11>();
									foreach (var action in actions)
									{
										actions2.Add(action.Clone());
									}

									is_created=true;
								}

								// Removing at code first keeps index i+1 valid, because code is
								// greater than i+1 here.
								actions2.RemoveAt(code);
								actions2.Insert(i+1, ((CorrectAction_v1_11)insert).Clone());
							}
						}
					}
				}
			}

			return actions2;
		}
	}

	#region Объекты различных типа
	/// <summary>
	/// Root element name and namespace for project change sets; Deserialize picks this type when
	/// the root carries this namespace.
	/// </summary>
	[XmlRoot("changes", Namespace=BaseChange_v1_11.ns_project_changes_v1_11)]
	public class ProjectChanges_v1_11:BaseChange_v1_11
	{
		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Project;
		}
		
	}

	[XmlRoot("changes", Namespace=BaseChange_v1_11.ns_accept_changes_v1_11)]
	public class AcceptChanges_v1_11:BaseChange_v1_11
	{
		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Accept;
		}
	}

	[XmlRoot("changes", Namespace=BaseChange_v1_11.ns_resend_changes_v1_11)]
	public class ResendChanges_v1_11:BaseChange_v1_11
	{
		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Resend;
		}
	}

	[XmlRoot("changes", Namespace=BaseChange_v1_11.ns_arrived_changes_v1_11)]
	public class ArrivedChanges_v1_11:BaseChange_v1_11
	{
		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Arrive;
		}
	}

	[XmlRoot("changes", Namespace=BaseChange_v1_11.ns_reviewed_changes_v1_11)]
	public class ReviewedChanges_v1_11:BaseChange_v1_11
	{
		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Review;
		}
	}

	[XmlRoot("changes", Namespace=BaseChange_v1_11.ns_uncredited_changes_v1_11)]
	public class UncreditChanges_v1_11:BaseChange_v1_11
	{
		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Uncredit;
		}
	}

	[XmlRoot("changes", Namespace=BaseChange_v1_11.ns_foreign_changes_v1_11)]
	public class ForeignChanges_v1_11:BaseChange_v1_11
	{
		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Foreign;
		}
	}

	[XmlRoot("changes", Namespace=BaseChange_v1_11.ns_entered_changes_v1_11)]
	public class EnteredChanges_v1_11:BaseChange_v1_11
	{
		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Entered;
		}
	}

	[XmlRoot("changes", Namespace=BaseChange_v1_11.ns_exited_changes_v1_11)]
	public class ExitedChanges_v1_11:BaseChange_v1_11
	{
		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Exited;
		}
	}
	#endregion

	#endregion

	#region CorrectAction
	/// <summary>
	/// One edit against an OTPR document: target names the element by a slash-separated path, and
	/// data holds the tag whose attributes and children describe the edit.
	/// </summary>
	public abstract class CorrectAction_v1_11
	{
		static string m_slash="/";
		/// <summary>
		/// Used by CorrectTarget to put the "target" prefix on every path step after the first.
		/// </summary>
		static string m_slash_with_target="/target:";

		[XmlAttribute]
		public string target;
		
		/// <summary>
		/// The element name inside an action selects which OTPR tag type is created for data.
		/// </summary>
		[XmlElement("PL", Type=typeof(OTPR_PL_v1_11))]
		[XmlElement("OTPR", Type=typeof(OTPR_v1_11))]
		[XmlElement("ACTS", Type=typeof(OTPR_ACT_v1_11))]
		[XmlElement("CARRIER", Type=typeof(OTPR_CARRIER_v1_11))]
		[XmlElement("CLIENT", Type=typeof(OTPR_CLIENT_v1_11))]
		[XmlElement("CLIENT_LOC", Type=typeof(OTPR_CLIENT_LOC_v1_11))]
		[XmlElement("CONT", Type=typeof(OTPR_CONTAINER_v1_11))]
		[XmlElement("COM_COND", Type=typeof(OTPR_COMMERCIAL_CONDITION_v1_11))]
		[XmlElement("COLLECT_K", Type=typeof(OTPR_COLLECT_K_v1_11))]
		[XmlElement("COLLECT_V", Type=typeof(OTPR_COLLECT_V_v1_11))]
		[XmlElement("CIM_INFO", Type=typeof(OTPR_CIM_INFO_v1_11))]
		[XmlElement("FRONTIER_MARK", Type=typeof(OTPR_FRONTIER_MARK_v1_11))]
		[XmlElement("JOINT", Type=typeof(OTPR_JOINT_v1_11))]
		[XmlElement("JOINT_LOC", Type=typeof(OTPR_JOINT_LOC_v1_11))]
		[XmlElement("OTPRDP", Type=typeof(OTPR_DP_v1_11))]
		[XmlElement("OTPRDP_LOC", Type=typeof(OTPR_DP_LOC_v1_11))]
		[XmlElement("PAC", Type=typeof(OTPR_PAC_v1_11))]
		[XmlElement("PASS_MARK", Type=typeof(OTPR_PASS_MARK_v1_11))]
		[XmlElement("PAY", Type=typeof(OTPR_PAY_v1_11))]
		[XmlElement("PAY_K", Type=typeof(OTPR_PAY_K_v1_11))]
		[XmlElement("PAY_V", Type=typeof(OTPR_PAY_V_v1_11))]
		[XmlElement("PEREADR_INFO", Type=typeof(OTPR_PEREADR_INFO_v1_11))]
		[XmlElement("PROLONGATION", Type=typeof(OTPR_PROLONGATION_v1_11))]
		[XmlElement("ROUTE", Type=typeof(OTPR_ROUTE_v1_11))]
		[XmlElement("ROUTE_LOC", Type=typeof(OTPR_ROUTE_LOC_v1_11))]
		[XmlElement("RW_STAT", Type=typeof(OTPR_RW_STATMENT_v1_11))]
		[XmlElement("PL_LOC", Type=typeof(OTPR_PL_LOC_v1_11))]
		[XmlElement("REFUSE_EPD", Type=typeof(OTPR_REFUSE_EPD_v1_11))]
		[XmlElement("REISSUE_INFO", Type=typeof(OTPR_REISSUE_v1_11))]
		[XmlElement("ZPU_K", Type=typeof(OTPR_ZPU_K_v1_11))]
		[XmlElement("ZPU_V", Type=typeof(OTPR_ZPU_V_v1_11))]
		[XmlElement("SCHEMA", Type=typeof(OTPR_SCHEMA_v1_11))]
		[XmlElement("SENDER_DOC", Type=typeof(OTPR_SENDER_DOC_v1_11))]
		[XmlElement("SEND_STAT", Type=typeof(OTPR_SENDER_STATMENT_v1_11))]
		[XmlElement("SPEC_COND", Type=typeof(OTPR_SPEC_COND_v1_11))]
		[XmlElement("SHTEMPEL", Type=typeof(OTPR_SHTEMPEL_v1_11))]
		[XmlElement("VAGON", Type=typeof(OTPR_WAGON_v1_11))]
		[XmlElement("TAKS", Type=typeof(OTPR_TAKS_v1_11))]
		[XmlElement("TEXT", Type=typeof(OTPR_TEXT_v1_11))]
		[XmlElement("TOOLS", Type=typeof(OTPR_TOOLS_v1_11))]
		[XmlElement("PEREGR_V", Type=typeof(OTPR_PEREGR_v1_11))]
		public BaseOTPRTag_v1_11 data;
		
		

		internal abstract XmlDocument Apply(XmlDocument otpr);

		internal abstract CorrectAction_v1_11 Clone();
		
		/// <summary>
		/// Example: "OTPR/VAGON" becomes "target:OTPR/target:VAGON". Each Apply maps the prefix to
		/// the document root's namespace, so the XPath matches namespaced elements.
		/// </summary>
		protected string CorrectTarget(string target)
		{
			return "target:"+target.Replace(m_slash, m_slash_with_target);
		}
	}

	#region DeleteAction
	/// <summary>
	/// Removes the target element, or only some of its attributes when the data tag carries
	/// attributes.
	/// </summary>
	public class DeleteAction_v1_11:CorrectAction_v1_11
	{
		/// <summary>
		/// The target must resolve to exactly one node; none or several throw.
		/// </summary>
		internal override XmlDocument Apply(XmlDocument otpr)
		{
			XmlNamespaceManager ns_man=new XmlNamespaceManager(otpr.NameTable);
			ns_man.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

			XmlNodeList list=otpr.SelectNodes(CorrectTarget(target), ns_man);

			if (list.Count==0)
				throw new Exception("Не возможно наложить изменения в документе: не найден XPath '"+target+"'");
			
			if (list.Count!=1)
				throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '"+target+"'");
			
			XmlElement delete_tag=(XmlElement)list.Item(0);

			XmlElement tag_to_delete=null;

			// data is optional for a delete; without it the whole element is removed.
			if (data!=null)
			{
				XmlDocument data_doc=new XmlDocument();
				
				using (MemoryStream ms=new MemoryStream(data.Serialize(Encoding.UTF8)))
				{
					data_doc.Load(ms);
				}

				tag_to_delete=data_doc.DocumentElement;
			}

			// Example: target has a="1" b="2" and data has a; only a is removed and the element
			// stays. The element itself goes only once its last attribute has been removed this
			// way.
			if (tag_to_delete!=null&&tag_to_delete.HasAttributes)
			{
				foreach (XmlAttribute attr in tag_to_delete.Attributes)
				{
					delete_tag.RemoveAttribute(attr.Name);
				}
				
				//решили удалять, только аттрибуты
				if (!delete_tag.HasAttributes)
					delete_tag.ParentNode.RemoveChild(delete_tag);
			}
			else
				delete_tag.ParentNode.RemoveChild(delete_tag);
			
			
			return otpr;
		}

		/// <summary>
		/// Deep copy: data is round-tripped through serialization, so the clone shares no tag
		/// object with the original.
		/// </summary>
		internal override CorrectAction_v1_11 Clone()
		{
			CorrectAction_v1_11 action=new DeleteAction_v1_11();
			action.target=target;
			
			if (data!=null)
				action.data=OTPR_v1_11.DeserializeTag(data.Serialize(Encoding.UTF8));

			return action;
		}
	}
	#endregion

	#region UpdateAction
	public class UpdateAction_v1_11:CorrectAction_v1_11
	{
		/// <summary>
		/// Unlike the delete clone, data is serialized unconditionally, so an update without data
		/// throws here.
		/// </summary>
		internal override CorrectAction_v1_11 Clone()
		{
			CorrectAction_v1_11 action=new UpdateAction_v1_11();
			action.target=target;
			action.data=OTPR_v1_11.DeserializeTag(data.Serialize(Encoding.UTF8));
			return action;
		}


		/// <summary>
		/// Overwrites attributes on the target element and on its direct children. Attributes not
		/// named in data are kept, and grandchildren are not visited.
		/// </summary>
		internal override XmlDocument Apply(XmlDocument otpr)
		{
			XmlNamespaceManager ns_man=new XmlNamespaceManager(otpr.NameTable);
			ns_man.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

			XmlNodeList list=otpr.SelectNodes(CorrectTarget(target), ns_man);
			
			// A missing target is handled as an insert of the same data at that path; the data
			// object is shared with the temporary insert, not copied.
			if (list.Count==0)
			{
				//если тега не существует, то this находится в парент
				//тег и дочерние тга необходимо переписать:
				
				InsertAction_v1_11 insert=new InsertAction_v1_11{target=target, data=data};
				return insert.Apply(otpr);
			}
			
			if (list.Count!=1)
				throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '"+target+"'");
			
			XmlElement update_tag=(XmlElement)list.Item(0);
			XmlDocument data_doc=new XmlDocument();
			
			using (MemoryStream ms=new MemoryStream(data.Serialize(Encoding.UTF8)))
			{
				data_doc.Load(ms);
			}
			
			XmlElement change_tag=data_doc.DocumentElement;
			
			// Root-level attributes are applied first; then each child element of data is matched
			// to the first child of the target with the same local name in the target's namespace.
			Apply(otpr, update_tag, change_tag);
			
			if (change_tag.HasChildNodes)
			{
				// A data child with no counterpart in the target is ignored and nothing new is
				// created for it.
				foreach (XmlElement child in change_tag.ChildNodes)
				{
					XmlElement update_child=update_tag[child.LocalName, update_tag.NamespaceURI];
					if (update_child!=null)
					{
						Apply(otpr, update_child, child);
					}
				}

			}
			
			return otpr;
		}
		
		/// <summary>
		/// Each attribute is removed and appended again, so an existing attribute ends up last in
		/// the element's attribute list with the new value.
		/// </summary>
		void Apply(XmlDocument otpr_doc,XmlElement otpr_tag, XmlElement change_tag)
		{
			if (change_tag.HasAttributes)
			{
				foreach (XmlAttribute attr in change_tag.Attributes)
				{
					otpr_tag.RemoveAttribute(attr.Name);

					XmlAttribute attr_new=otpr_doc.CreateAttribute(attr.Name);
					attr_new.Value=attr.Value;

					otpr_tag.Attributes.Append(attr_new);
				}
			}
		}
	}
	#endregion
	
	#region InsertAction
	/// <summary>
	/// Adds a copy of the data tag at the target path, or merges attributes into the root when the
	/// target is the root's name.
	/// </summary>
	public class InsertAction_v1_11:CorrectAction_v1_11
	{
		internal override CorrectAction_v1_11 Clone()
		{
			CorrectAction_v1_11 action=new InsertAction_v1_11();
			action.target=target;
			action.data=OTPR_v1_11.DeserializeTag(data.Serialize(Encoding.UTF8));
			return action;
		}


		/// <summary>
		/// Any exception inside the try is discarded and the document is returned in whatever state
		/// it reached.
		/// </summary>
		internal override XmlDocument Apply(XmlDocument otpr)
		{
			try
			{
				XmlNamespaceManager ns_man=new XmlNamespaceManager(otpr.NameTable);
				ns_man.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

				XmlNodeList list=otpr.SelectNodes(CorrectTarget(target), ns_man);

				XmlDocument data_doc=new XmlDocument();
				
				using (MemoryStream ms=new MemoryStream(data.Serialize(Encoding.UTF8)))
				{
					data_doc.Load(ms);
				}
				
				XmlElement change_tag=data_doc.DocumentElement;
				
				// The copy is built with otpr's factory and root namespace, so it can be attached
				// to otpr even though data was parsed into a separate document.
				XmlElement new_tag=otpr.CreateElement(change_tag.Name, otpr.DocumentElement.NamespaceURI);
				CopyTag(change_tag, new_tag, otpr);

				// Target equal to the root's qualified name: only root attributes are replaced,
				// the same way UpdateAction overwrites them, and the copied new_tag is not used.
				if (target==otpr.DocumentElement.Name)
				{
					//обменяем атрибуты корня, если они есть
					if (change_tag.HasAttributes)
					{
						foreach (XmlAttribute attr in change_tag.Attributes)
						{
							otpr.DocumentElement.RemoveAttribute(attr.Name);
							
							XmlAttribute attr_new=otpr.CreateAttribute(attr.Name);
							attr_new.Value=attr.Value;
							
							otpr.DocumentElement.Attributes.Append(attr_new);
						}
					}
					
					return otpr;
				}


				// The parent path is the target with its last step removed; exactly one parent
				// node must match it.
				string target_parent=GetParentTarget(target);


				XmlNodeList parents=otpr.SelectNodes(CorrectTarget(target_parent), ns_man);

				if (parents.Count!=1)
					throw new Exception("не найден родительский тег, в который выполняется вставка.");

				XmlNode node_parent=parents.Item(0);

				// No existing element at the target means the copy is appended as the parent's
				// last child; otherwise it goes before the first match, shifting that element
				// back.
				if (list.Count==0)
				{
					if (parents.Count==0)
						throw new Exception("Не возможно наложить изменения в документе: не найден XPath '"+target_parent+"'");
				
					if (parents.Count!=1)
						throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '"+target_parent+"'");

					
					node_parent.AppendChild(new_tag);
				}
				else
					node_parent.InsertBefore(new_tag, list.Item(0));
			}
			catch (Exception)
			{
			}
			
			return otpr;
		}
		
		/// <summary>
		/// Example: "OTPR/VAGON/PAC" gives "OTPR/VAGON"; a path without '/' gives an empty string.
		/// </summary>
		string GetParentTarget(string target)
		{
			int pos=target.LastIndexOf('/');
			
			if (pos!=-1)
				return target.Substring(0, pos);

			return "";
		}
		
		/// <summary>
		/// Depth-first copy: each child is appended before its own subtree is filled, and every
		/// created element takes the document root's namespace, whatever namespace the source had.
		/// </summary>
		void CopyTag(XmlElement change_tag, XmlElement new_tag, XmlDocument otpr)
		{
			CopyAttributes(change_tag, new_tag, otpr);

			foreach (XmlElement child_tag in change_tag.ChildNodes)
			{
				XmlElement new_child_tag=otpr.CreateElement(child_tag.Name, otpr.DocumentElement.NamespaceURI);
				new_tag.AppendChild(new_child_tag);
				
				CopyTag(child_tag, new_child_tag, otpr);
			}
		}
		
		/// <summary>
		/// Copies attribute names and values only; the new attributes belong to new_doc, so they
		/// can be attached to new_tag.
		/// </summary>
		void CopyAttributes(XmlElement change_tag, XmlElement new_tag, XmlDocument new_doc)
		{
			if (!change_tag.HasAttributes)
				return;
			
			foreach (XmlAttribute attr in change_tag.Attributes)
			{
				XmlAttribute attr_new=new_doc.CreateAttribute(attr.Name);
				attr_new.Value=attr.Value;
				
				new_tag.Attributes.Append(attr_new);
			}
		}
	}
	#endregion
	#endregion
	
}
