/*
 * Defines version 1.5 change sets, each a root element named changes whose XML namespace tells its
 * kind, holding an ordered list of delete, insert and update actions. Serialize writes a set with
 * its kind's namespace as the unprefixed default, and Deserialize gets the kind back by trying
 * every concrete subclass in turn on the same bytes. CreateOrderedList moves each insert that
 * targets the same path as an earlier delete to sit directly after that delete. It can reorder the
 * stored list in place or work on a deep copy made through the actions' Clone methods. The private
 * tag and attribute walkers compare two serialized data tags position by position.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
	/// <summary>
	/// Base of the nine change kinds below; each subclass adds only its XmlRoot namespace and the
	/// kind returned by GetOperation.
	/// </summary>
	public abstract class BaseChange_v1_5 : QualeNixDocChanges
	{
		/// <summary>
		/// One namespace per change kind; GetNamespace and the subclasses' XmlRoot attributes use
		/// these same constants, so a serialized set's kind is carried only by its root namespace.
		/// </summary>
		public const string ns_project_changes_v1_5 = "uz:rwc:document:project:1.5";
		public const string ns_accept_changes_v1_5 = "uz:rwc:document:accepted:1.5";
		public const string ns_resend_changes_v1_5 = "uz:rwc:document:resend:1.5";
		public const string ns_arrived_changes_v1_5 = "uz:rwc:document:arrived:1.5";
		public const string ns_reviewed_changes_v1_5 = "uz:rwc:document:reviewed:1.5";
		public const string ns_uncredited_changes_v1_5 = "uz:rwc:document:uncredited:1.5";
		public const string ns_foreign_changes_v1_5 = "uz:rwc:document::foreign:1.5";
		public const string ns_entered_changes_v1_5 = "uz:rwc:document::entered:1.5";
		public const string ns_exited_changes_v1_5 = "uz:rwc_document::exited:1.5";


		/// <summary>
		/// изменения в документе XML
		/// </summary>		
		[XmlElement("delete", Type = typeof(DeleteAction_v1_5))]
		[XmlElement("insert", Type = typeof(InsertAction_v1_5))]
		[XmlElement("update", Type = typeof(UpdateAction_v1_5))]
		public List<CorrectAction_v1_5> actions;

		/// <summary>
		/// Writes indented XML in the given encoding, with the kind's namespace bound to the empty
		/// prefix. GetNamespace throws for any type other than the nine subclasses, so calling this
		/// on another derived type fails before anything is written.
		/// </summary>
		public byte[] Serialize(Encoding encoding, bool omitXmlDeclaration)
		{
			string XML_NS = GetNamespace(this.GetType());

			XmlSerializerNamespaces serializerNs = new XmlSerializerNamespaces();
			serializerNs.Add("", XML_NS);

			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.OmitXmlDeclaration = omitXmlDeclaration;
			settings.Encoding = encoding;
						
			using (MemoryStream ms = new MemoryStream())
			{
				using (XmlWriter writer = XmlWriter.Create(ms, settings))
				{
					// The namespace is also passed as the serializer's default, so members without
					// a namespace of their own are written into it.
					XmlSerializer serializer = new XmlSerializer(this.GetType(),XML_NS);
					serializer.Serialize(writer, this, serializerNs);
					return ms.ToArray();
				}
			}
		}

		/// <summary>
		/// Every kind shares the root name changes, so only the XmlRoot namespace lets a type
		/// accept the bytes; types are tried in the array order and the first that parses wins. For
		/// example, a root in the accepted namespace fails as ProjectChanges_v1_5 and then parses
		/// as AcceptChanges_v1_5. Failures are swallowed except on the last type, where the
		/// exception is rethrown.
		/// </summary>
		public static BaseChange_v1_5 Deserialize(byte[] bytes)
		{
			System.Type[] arrTypes = new System.Type[] {	typeof(ProjectChanges_v1_5),
															typeof(AcceptChanges_v1_5),
															typeof(ResendChanges_v1_5),
															typeof(ArrivedChanges_v1_5),
															typeof(ReviewedChanges_v1_5),
															typeof(UncreditChanges_v1_5),
															typeof(ForeignChanges_v1_5),
															typeof(EnteredChanges_v1_5),
															typeof(ExitedChanges_v1_5)
														 };
			System.IO.MemoryStream stream = new System.IO.MemoryStream(bytes);			
			try
			{
				foreach (System.Type type in arrTypes)
				{
					// Rewinds before every attempt, because a failed attempt may have read part of
					// the stream.
					stream.Seek(0, System.IO.SeekOrigin.Begin);
					XmlSerializer serializer = new XmlSerializer(type);
					try
					{
						return (BaseChange_v1_5)serializer.Deserialize(stream);						
					}
					catch
					{
						// Only the last candidate's failure reaches the caller; earlier failures
						// just move on to the next type.
						if (type == arrTypes[arrTypes.Length - 1])
						{
							throw;
						}
					}
				}
			}
			finally
			{
				if (stream != null)
				{
					stream.Dispose();
				}
			}
			// Reached only if the loop ends without returning or rethrowing, which needs an empty
			// type array.
			throw new System.Exception("Can't deserialize qualenix_doc changes");
		}


		/// <summary>
		/// Matches by exact type, so the abstract base, or any class derived from one of these
		/// subclasses, falls through to the exception.
		/// </summary>
		public static string GetNamespace(System.Type type_of_change)
		{
			if (type_of_change == typeof(ProjectChanges_v1_5))
			{
				return ns_project_changes_v1_5;
			}

			if (type_of_change == typeof(AcceptChanges_v1_5))
			{
				return ns_accept_changes_v1_5;
			}

			if (type_of_change == typeof(ResendChanges_v1_5))
			{
				return ns_resend_changes_v1_5;
			}

			if (type_of_change == typeof(ArrivedChanges_v1_5))
			{
				return ns_arrived_changes_v1_5;
			}

			if (type_of_change == typeof(ReviewedChanges_v1_5))
			{
				return ns_reviewed_changes_v1_5;
			}

			if (type_of_change == typeof(UncreditChanges_v1_5))
			{
				return ns_uncredited_changes_v1_5;
			}

			if (type_of_change == typeof(ForeignChanges_v1_5))
			{
				return ns_foreign_changes_v1_5;
			}

			if (type_of_change == typeof(EnteredChanges_v1_5))
			{
				return ns_entered_changes_v1_5;
			}

			if (type_of_change == typeof(ExitedChanges_v1_5))
			{
				return ns_exited_changes_v1_5;
			}

			throw new System.Exception("unknown kind of change");
		}


		internal void Optimize()
		{
			if (actions != null && actions.Count < 2)
			{
				return;
			}
		}


		/// <summary>
		/// Scans forward from start_pos and returns the index of the first action whose exact type
		/// is InsertAction_v1_5 and whose target string equals the delete's, or -1 if there is
		/// none.
		/// </summary>
		private int FindCorrespondedInsert(DeleteAction_v1_5 delete, List<CorrectAction_v1_5> actions, int start_pos)
		{
			for (int i = start_pos; i < actions.Count; i++)
			{
				if (actions[i].GetType() == typeof(InsertAction_v1_5))
				{
					InsertAction_v1_5 insert = (InsertAction_v1_5)actions[i];

					if (delete.target == insert.target)
					{
						return i;
					}
				}
			}

			return -1;
		}


		/// <summary>
		/// Serializes both data tags to UTF-8, loads each into its own XmlDocument and compares the
		/// two roots with the strict check on; a null data on either action throws
		/// NullReferenceException.
		/// </summary>
		private bool HasOnlyNewOrUpdatedData(DeleteAction_v1_5 delete, InsertAction_v1_5 insert)
		{
			XmlDocument prev_doc = new XmlDocument();
			XmlDocument new_doc = new XmlDocument();
			using (System.IO.MemoryStream stream = new System.IO.MemoryStream(delete.data.Serialize(Encoding.UTF8)))
			{
				prev_doc.Load(stream);
			}
			using (System.IO.MemoryStream stream = new System.IO.MemoryStream(insert.data.Serialize(Encoding.UTF8)))
			{
				new_doc.Load(stream);
			}

			return HasOnlyNewOrUpdatedTags(prev_doc.DocumentElement, new_doc.DocumentElement, true);
		}


		/// <summary>
		/// Requires equal element names and passing attributes, then walks both child lists. A
		/// previous child is consumed only when the next new child has the same name, and new
		/// children in between are skipped as additions. The result is true only if every previous
		/// child is matched. Example with strong_check false: previous children (a, b) and new
		/// children (a, x, b) match a, skip x, match b, giving true. With strong_check true,
		/// differing child counts return false on the first pass.
		/// </summary>
		private bool HasOnlyNewOrUpdatedTags(XmlElement prev_tag, XmlElement new_tag, bool strong_check)
		{
			if (prev_tag.Name != new_tag.Name)
			{
				return false;
			}

			if (!HasOnlyNewOrUpdatedAttributes(prev_tag, new_tag, strong_check))
			{
				return false;
			}

			int prev_index, new_index;

			prev_index = 0;
			new_index = 0;
			while (prev_index < prev_tag.ChildNodes.Count && new_index < new_tag.ChildNodes.Count)
			{
				if (strong_check)
				{
					if (prev_tag.ChildNodes.Count != new_tag.ChildNodes.Count)
					{
						return false;
					}
				}

				if (prev_index >= prev_tag.ChildNodes.Count && new_index < new_tag.ChildNodes.Count)
				{
					return true;
				}

				if (new_index >= new_tag.ChildNodes.Count && prev_index < prev_tag.ChildNodes.Count)
				{
					return false;
				}

				// Both casts assume every child node is an element; a text or comment child throws
				// InvalidCastException.
				XmlElement prev_sub_tag = (XmlElement)prev_tag.ChildNodes[prev_index];
				XmlElement new_sub_tag = (XmlElement)new_tag.ChildNodes[new_index];

				if (prev_sub_tag.Name == new_sub_tag.Name)
				{
					// Nested levels are always compared strictly, whatever strong_check was at the
					// top.
					if (!HasOnlyNewOrUpdatedTags(prev_sub_tag, new_sub_tag, true))
					{
						return false;
					}
					prev_index++;
					new_index++;
					continue;
				}
				// The names differ, so the new child counts as added and the same previous child
				// waits for a later match.
				new_index++;
			}

			// An element with no previous children passes; previous children against none in the
			// new tag fail.
			return (prev_index == prev_tag.ChildNodes.Count);
		}


		/// <summary>
		/// Attributes are matched by name and position, never by value, so order matters. A
		/// previous tag with no attributes always passes. Example, strict: previous (a, b) and new
		/// (a, c) have equal counts; a matches (1, 1), b against c skips c (1, 2); the loop ends
		/// and 1 != 2 gives false.
		/// </summary>
		private bool HasOnlyNewOrUpdatedAttributes(XmlElement prev_tag, XmlElement new_tag, bool strong_check)
		{
			if (!prev_tag.HasAttributes)
			{
				return true;
			}
			if (!new_tag.HasAttributes)
			{
				return false;
			}

			if (strong_check)
			{
				if (prev_tag.Attributes.Count != new_tag.Attributes.Count)
				{
					return false;
				}
			}

			int prev_index, new_index;

			prev_index = 0;
			new_index = 0;
			while (prev_index < prev_tag.Attributes.Count && new_index < new_tag.Attributes.Count)
			{
				if (prev_index >= prev_tag.Attributes.Count && new_index < new_tag.Attributes.Count)
				{
					return true;
				}

				if (new_index >= new_tag.Attributes.Count && prev_index < prev_tag.Attributes.Count)
				{
					return false;
				}

				XmlAttribute prev_attribute = prev_tag.Attributes[prev_index];
				XmlAttribute new_attribute = new_tag.Attributes[new_index];

				if (prev_attribute.Name == new_attribute.Name)
				{
					prev_index++;
					new_index++;
					continue;
				}
				new_index++;
			}

			// In strict mode every new attribute must have been paired, so a skipped new attribute
			// makes the indices differ.
			if (strong_check)
			{
				return prev_index == new_index;
			}
			return (prev_index == prev_tag.Attributes.Count);
		}


		/// <summary>
		/// For each delete, finds the first later insert with the same target and moves it to
		/// directly after that delete. Example: (delete A, update B, insert A) becomes (delete A,
		/// insert A, update B). When create_new_if_will_be_modified is true, the first move
		/// switches to a cloned copy and this.actions keeps its order. When it is false, the stored
		/// list itself is reordered. With no move needed, the stored list is returned either way. A
		/// null actions list throws.
		/// </summary>
		internal List<CorrectAction_v1_5> CreateOrderedList(bool create_new_if_will_be_modified)
		{
			bool need_to_create_new = !create_new_if_will_be_modified;

			List<CorrectAction_v1_5> ResultActions = this.actions;

			for (int i = 0; i < ResultActions.Count; i++)
			{
				DeleteAction_v1_5 delete = ResultActions[i] as DeleteAction_v1_5;
				if (delete != null)
				{
					int insert_index = FindCorrespondedInsert(delete, ResultActions, i + 1);

					if (insert_index == -1)
					{
						continue;
					}

					InsertAction_v1_5 insert = (InsertAction_v1_5)ResultActions[insert_index];
					if (delete.target != insert.target)
					{
						continue;
					}

					// The insert already follows the delete, so nothing moves.
					if (insert_index == i + 1)
					{
						continue;
					}

					if (!need_to_create_new)
					{
						// The copy keeps the same order, so insert_index and i found in the old
						// list still point to the same positions.
						ResultActions = new List<CorrectAction_v1_5>();
						foreach (CorrectAction_v1_5 action in this.actions)
						{
							ResultActions.Add(action.Clone());
						}
						need_to_create_new = true;
					}
					ResultActions.RemoveAt(insert_index);
					// insert_index is greater than i + 1, so removing it first does not shift slot
					// i + 1; the moved entry is a clone of the insert, not the same object.
					ResultActions.Insert(i + 1, insert.Clone());
				}
			}

			return ResultActions;
		}

	}


	/// <summary>
	/// The subclasses below differ only in root namespace and reported kind; all share the root
	/// name changes, which is why Deserialize must try them one by one.
	/// </summary>
	[XmlRoot("changes", Namespace = BaseChange_v1_5.ns_project_changes_v1_5)]
	public class ProjectChanges_v1_5 : BaseChange_v1_5
	{
		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Project;
		}
	}

	[XmlRoot("changes", Namespace = BaseChange_v1_5.ns_accept_changes_v1_5)]
	public class AcceptChanges_v1_5 : BaseChange_v1_5
	{
		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Accept;
		}
	}

	[XmlRoot("changes", Namespace = BaseChange_v1_5.ns_resend_changes_v1_5)]
	public class ResendChanges_v1_5 : BaseChange_v1_5
	{
		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Resend;
		}
	}

	[XmlRoot("changes", Namespace = BaseChange_v1_5.ns_arrived_changes_v1_5)]
	public class ArrivedChanges_v1_5 : BaseChange_v1_5
	{
		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Arrive;
		}
	}

	[XmlRoot("changes", Namespace = BaseChange_v1_5.ns_reviewed_changes_v1_5)]
	public class ReviewedChanges_v1_5 : BaseChange_v1_5
	{
		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Review;
		}
	}

	[XmlRoot("changes", Namespace = BaseChange_v1_5.ns_uncredited_changes_v1_5)]
	public class UncreditChanges_v1_5 : BaseChange_v1_5
	{
		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Uncredit;
		}
	}

	[XmlRoot("changes", Namespace = BaseChange_v1_5.ns_foreign_changes_v1_5)]
	public class ForeignChanges_v1_5 : BaseChange_v1_5
	{
		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Foreign;
		}
	}

	[XmlRoot("changes", Namespace = BaseChange_v1_5.ns_entered_changes_v1_5)]
	public class EnteredChanges_v1_5 : BaseChange_v1_5
	{
		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Entered;
		}
	}

	[XmlRoot("changes", Namespace = BaseChange_v1_5.ns_exited_changes_v1_5)]
	public class ExitedChanges_v1_5 : BaseChange_v1_5
	{
		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Exited;
		}
	}
}
