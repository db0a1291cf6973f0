using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
	/// <summary>
	/// Базовый класс для описания формата изменения документов типа УЗ.
	/// Используется для создания иерархии ядер изменения документов в зависимости от версии и формата - XML Пакет Данных или XML-схема.
	/// </summary>
	public abstract class BaseChange_v1_6 : QualeNixDocChanges
	{
        #region Namespaces

		/// <summary>
        /// пространство имен для корневого тега 'changes' изменений проекта XML-Пакет данных > 1.6.
        /// </summary>
        public const string ns_project_changes_v1_6 = "uz:rwc:document:project:1.6";

        /// <summary>
        /// пространство имен для корневого тега 'changes' изменений получателя XML-Пакет данных > 1.6.
        /// </summary>
        public const string ns_accept_changes_v1_6 = "uz:rwc:document:accepted:1.6";

        /// <summary>
        /// пространство имен для корневого тега 'changes' изменений перевозчика XML-Пакет данных > 1.6.
        /// </summary>
        public const string ns_resend_changes_v1_6 = "uz:rwc:document:resend:1.6";

        /// <summary>
        /// пространство имен для корневого тега 'changes' изменений прибытия XML-Пакет данных > 1.6.
        /// </summary>
        public const string ns_arrived_changes_v1_6 = "uz:rwc:document:arrived:1.6";

        /// <summary>
        /// пространство имен для корневого тега 'changes' изменений проворки групового сообщения о прибытии XML-Пакет данных > 1.6.
        /// </summary>
        public const string ns_reviewed_changes_v1_6 = "uz:rwc:document:reviewed:1.6";

        /// <summary>
        /// пространство имен для корневого тега 'changes' изменений зачисления со счета XML-Пакет данных > 1.6.
        /// </summary>
        public const string ns_uncredited_changes_v1_6 = "uz:rwc:document:uncredited:1.6";

        /// <summary>
        /// пространство имен для корневого тега 'changes' изменений зарубежного перевозчика XML-Пакет данных > 1.6.
        /// </summary>
        public const string ns_foreign_changes_v1_6 = "uz:rwc:document::foreign:1.6";

        /// <summary>
        /// пространство имен для корневого тега 'changes' изменений инициированного погранпоездом на станции примыкания XML-Пакет данных > 1.6.
        /// </summary>
        public const string ns_entered_changes_v1_6 = "uz:rwc:document::entered:1.6";

        /// <summary>
        /// пространство имен для корневого тега 'changes' изменений инициированные погранпоездом в пути следования XML-Пакет данных > 1.6.
        /// </summary>
        public const string ns_exited_changes_v1_6 = "uz:rwc_document::exited:1.6";
        #endregion

        /// <summary>
        /// список действий для версии 1.6;
        /// </summary>
        [XmlElement("insert", typeof(InsertAction_v1_6))]
		[XmlElement("delete", typeof(DeleteAction_v1_6))]
		[XmlElement("update", typeof(UpdateAction_v1_6))]
		public List<CorrectAction_v1_6> actions;

        #region methods

        /// <summary>
        /// Сериалазация изменений
        /// </summary>
        public Byte[] Serialize(System.Text.Encoding encoding, Boolean omitXmlDeclaration)
        {
            // GetNamespace matches the exact runtime type. A class derived from one of the nine
            // change kinds therefore throws here and does not inherit its parent's namespace.
            var type = this.GetType();
            string ns = GetNamespace(type);

            // The empty prefix makes the change namespace the default one, so the root 'changes'
            // tag is written unprefixed. Each value returned by GetNamespace must equal the
            // Namespace in that class's XmlRoot attribute.
            XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();
            // добавляем пустое пространство имен 
            xmlns.Add("", ns); 
            // указываем настройки создания xml-файла 
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = omitXmlDeclaration;
            settings.Encoding = encoding;

            using (MemoryStream stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlTextWriter.Create(stream, settings))
                {
                    XmlSerializer xml = new XmlSerializer(GetType(), ns);
                    xml.Serialize(writer, this, xmlns);

                    return stream.ToArray();
                }
            }
        }

        /// <summary>
        /// Метод предназначен для десериализации изменений в конкретную версию класса
        /// </summary>
        public static BaseChange_v1_6 Deserialize(Byte[] bytes) 
        {
			// The XmlRoot namespace of each class decides which type accepts the data. A
			// serializer rejects a root tag from another namespace, so the first type whose
			// namespace matches wins. A new change kind must be added here, in GetNamespace, and
			// given its own XmlRoot.
			Type[] types_of_change = new Type[] { 
                typeof(ProjectChanges_v1_6),
                typeof(AcceptChanges_v1_6), 
                typeof(ResendChanges_v1_6), 
                typeof(ArrivedChanges_v1_6), 
                typeof(ReviewedChanges_v1_6), 
                typeof(UncreditChanges_v1_6),
                typeof(ForeignChanges_v1_6), 
                typeof(EnteredChanges_v1_6), 
                typeof(ExitedChanges_v1_6) 
            };

			using (MemoryStream stream = new MemoryStream(bytes))
			{

				foreach (Type type_of_change in types_of_change)
				{
					// A failed attempt may have read part of the stream, so every type starts
					// again from the first byte.
					stream.Seek(0, SeekOrigin.Begin);
					XmlSerializer xml = new XmlSerializer(type_of_change);
					try
					{
						return (BaseChange_v1_6)(xml.Deserialize(stream));
					}
					catch
					{
						// Failures of every type except the last are swallowed. If nothing
						// matches, the caller gets the error from ExitedChanges_v1_6, even when
						// the data was meant for another type.
						if (type_of_change == types_of_change[types_of_change.Length - 1])
						{
							throw;
						}
					}
				}
			}

            throw new Exception("Can't deserialize qualenix_doc changes");
        }

        /// <summary>
        /// Возвращает пространство имен для корневого тега заданного типа изменений qualenix_doc
        /// </summary>
        public static String GetNamespace(Type type_of_change) 
        {
            // Types are compared exactly, and the order of the checks does not matter. The
            // returned strings must stay equal to the XmlRoot namespaces of the classes below.
            if (type_of_change == typeof(ProjectChanges_v1_6))
            {
                return ns_project_changes_v1_6;
            }

            if (type_of_change == typeof(AcceptChanges_v1_6))
            {
                return ns_accept_changes_v1_6;
            }

            if (type_of_change == typeof(ResendChanges_v1_6))
            {
                return ns_resend_changes_v1_6;
            }

            if (type_of_change == typeof(ArrivedChanges_v1_6))
            {
                return ns_arrived_changes_v1_6;
            }

            if (type_of_change == typeof(ReviewedChanges_v1_6))
            {
                return ns_reviewed_changes_v1_6;
            }

            if (type_of_change == typeof(UncreditChanges_v1_6))
            {
                return ns_uncredited_changes_v1_6;
            }

            if (type_of_change == typeof(ForeignChanges_v1_6))
            {
                return ns_foreign_changes_v1_6;
            }

            if (type_of_change == typeof(EnteredChanges_v1_6))
            {
                return ns_entered_changes_v1_6;
            }

            if (type_of_change == typeof(ExitedChanges_v1_6))
            {
                return ns_exited_changes_v1_6;
            }

            throw new Exception("unknown kind of change");
        }
		/// <summary>
		/// Оптимизирует ядро изменений (по возможности), чтобы документ правильно сформировался при наложении изменений
		/// </summary>
		internal void Optimize()
		{
            if (actions == null || actions.Count < 2)
            {
                return;
            }
        }

        /// <summary>
        /// Предназначен для поиска insert и delete действий, нацеленных на изменение одного и того же тега в документе
        /// </summary>
        /// <param name="delete"></param>
        /// <param name="actions"></param>
        /// <param name="start_pos"></param>
        /// <returns></returns>
        private int FindCorrespondedInsert(DeleteAction_v1_6 delete, List<CorrectAction_v1_6> actions, int start_pos)
        {
            // Returns the first insert at or after start_pos with the same target, or -1 if there
            // is none. Only exact InsertAction_v1_6 instances count, not derived types.
            for (int i = start_pos; i < actions.Count; i++)
            {
                if (actions[i].GetType() == typeof(InsertAction_v1_6))
                {
                    var insert = (InsertAction_v1_6)actions[i];
                    if (delete.target == insert.target)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        private Boolean HasOnlyNewOrUpdatedData(DeleteAction_v1_6 delete, InsertAction_v1_6 insert)
        {
            // Both payloads go through the same UTF-8 serialization and are loaded back as DOMs.
            // The comparison therefore sees the tag and attribute layout each one produces on
            // output.
            var t_prev_otpr = new XmlDocument();
            var t_new_otpr = new XmlDocument();
			using (MemoryStream stream = new MemoryStream(delete.data.Serialize(System.Text.Encoding.UTF8)))
			{
				t_prev_otpr.Load(stream);
			}
			using (MemoryStream stream = new MemoryStream(insert.data.Serialize(System.Text.Encoding.UTF8)))
			{
				t_new_otpr.Load(stream);
			}

            // Strong mode is used at the top level and in every nested step. Only tag and
            // attribute names are checked; values and text are never compared.
            return HasOnlyNewOrUpdatedTags(t_prev_otpr.DocumentElement, t_new_otpr.DocumentElement, true);
        }

        /// <summary>
        /// Возвращает true если new_tag содержит все дочерние теги и атрибуты prev_tag (с тем же именем)
        /// и может содержать дополнительные, иначе false
        /// </summary>
        /// <param name="prev_tag">исходный тег</param>
        /// <param name="new_tag">новый тег, дочерние узлы которого проверяются</param>
        /// <param name="strong_check">требовать одинаковое количество дочерних тегов и атрибутов</param>
        /// <returns></returns>
        private Boolean HasOnlyNewOrUpdatedTags(XmlElement prev_tag, XmlElement new_tag, Boolean strong_check)
        {
            if(prev_tag.Name != new_tag.Name)
            {
                return false;
            }

            if (!HasOnlyNewOrUpdatedAttributes(prev_tag, new_tag, strong_check))
            {
                return false;
            }

            Int32 i_pt = 0;
            Int32 i_nt = 0;

            // Теги неатомарны, то есть являются комплексными объектами и для описания это объекта нужно несколько тегов.
            // В таких случаях, каждый из вложенных тегов тоже нужно проверить на совпадение описываемого атрибута
            i_pt = 0;
            i_nt = 0;
            // Children are matched in order: a child of new_tag whose name differs from the
            // current child of prev_tag is skipped as an addition. Example: prev [a, b] against
            // new [a, x, b] finds both. Prev [a, b] against new [b, a] skips b, matches a and ends
            // with 1 of 2 found, so the result is false.
            while (i_pt < prev_tag.ChildNodes.Count && i_nt < new_tag.ChildNodes.Count)
            {
                // В строгом режиме требуем чтобы количество дочерних тегов и атрибутов было одинаковым у обоих тегов
                if (strong_check)
                {
                    // This count check runs only inside the loop, so it is not applied when either
                    // tag has no child nodes. A prev_tag with no children returns true whatever
                    // new_tag holds.
                    if (prev_tag.ChildNodes.Count != new_tag.ChildNodes.Count)
                    {
                        return false;
                    }
                }
                
                // Считаем корректным, если в новом теге понавысь какие-либо дополнительные аттрибуты или дочерние теги
                if (i_pt >= prev_tag.ChildNodes.Count && i_nt < new_tag.ChildNodes.Count)
                {
                    return true;
                }

                // Возвращаем ложь. т.к. уменьшились дочерние теги или атрибуты.
                if (i_nt >= new_tag.ChildNodes.Count && i_pt < prev_tag.ChildNodes.Count)
                {
                    return false;
                }

                // Every child node must be an element. A text or comment child makes these casts
                // throw InvalidCastException.
                var child_prev_tag = (XmlElement)(prev_tag.ChildNodes[i_pt]);
                var child_new_tag = (XmlElement)(new_tag.ChildNodes[i_nt]);
                if (child_prev_tag.Name == child_new_tag.Name)
                {
                    // Nested tags are always checked in strong mode, whatever strong_check is at
                    // this level.
                    if (!HasOnlyNewOrUpdatedTags(child_prev_tag, child_new_tag, true))
                    {
                        return false;
                    }
                    i_pt++;
                    i_nt++;
                }
                else
                {
                    i_nt++;
                }
            }

            // True only if every child of prev_tag found a same-named partner in new_tag.
            return i_pt == prev_tag.ChildNodes.Count;
        }

        private Boolean HasOnlyNewOrUpdatedAttributes(XmlElement prev_tag, XmlElement new_tag, Boolean strong_check)
        {
            // A tag with no attributes accepts any attributes in the new tag. A tag that had
            // attributes fails when the new tag has none.
            if (!prev_tag.HasAttributes) 
            {
                return true;
            }
            if (!new_tag.HasAttributes)
            {
                return false;
            }

            // В строгом режиме требуем чтобы количество дочерних тегов и атрибутов было одинаковым у обоих тегов
            if (strong_check)
            {
                if (prev_tag.Attributes.Count != new_tag.Attributes.Count)
                {
                    return false;
                }
            }

            Int32 i_pt = 0;
            Int32 i_nt = 0;

            i_pt = 0;
            i_nt = 0;
            // Attributes are matched by name in collection order, with the same skip rule as child
            // tags.
            while (i_pt < prev_tag.Attributes.Count && i_nt < new_tag.Attributes.Count)
            {
                // Считаем корректным, если в новом теге понавысь какие-либо дополнительные аттрибуты или дочерние теги
                if (i_pt >= prev_tag.Attributes.Count && i_nt < new_tag.Attributes.Count)
                {
                    return true;
                }

                // Возвращаем ложь. т.к. уменьшились дочерние теги или атрибуты.
                if (i_nt >= new_tag.Attributes.Count && i_pt < prev_tag.Attributes.Count)
                {
                    return false;
                }

                var child_prev_tag = (XmlAttribute)(prev_tag.Attributes[i_pt]);
                var child_new_tag = (XmlAttribute)(new_tag.Attributes[i_nt]);
                if (child_prev_tag.Name == child_new_tag.Name)
                {
                    i_pt++;
                    i_nt++;
                }
                else
                {
                    i_nt++;
                }
            }

            // In strong mode the counts are equal, so i_pt == i_nt holds only when no attribute
            // was skipped: the names match one to one and in order. In the other mode every
            // attribute of prev_tag must have been found.
            return strong_check ? i_pt == i_nt : i_pt == prev_tag.Attributes.Count; 
        }

		/// <summary>
		/// формирует упорядоченоый список ядер изменений применение которых соответствует порядку на диаграмме изменений 
		/// ЭТМ Документа УЗ
		/// </summary>
		internal List<CorrectAction_v1_6> CreateOrderedList(Boolean create_new_if_will_be_modified)
		{
            // need_new_copy is true when this.actions may be edited in place, or once the copy
            // exists. With create_new_if_will_be_modified true, the first move swaps in a list of
            // clones and leaves this.actions untouched. If nothing moves, this.actions itself is
            // returned. A null list throws NullReferenceException on Count.
            var need_new_copy = !create_new_if_will_be_modified;
            var actions = this.actions;

            // Среди изменений ищем удаления
			for (int i = 0; i < actions.Count; i++)
			{
                // After a move, the next index holds the moved insert. It is not a delete, so it
                // is never moved twice.
                var delete = actions[i] as DeleteAction_v1_6;
				
                if(delete != null)
                {
                    // Для каждого удаления ищем корреспондирующее ему вставление 
                    var pos = FindCorrespondedInsert(delete, actions, i+1);
                    // Only the first matching insert after the delete is moved, and one already
                    // right after it (pos == i + 1) stays put. Example: [delete x, update y,
                    // insert x] becomes [delete x, insert x, update y].
                    if(pos != -1)
                    {
                        var insert = (InsertAction_v1_6)(actions[pos]);

                        if(delete.target == insert.target && pos != i+1)
                        {
							if (!need_new_copy)
							{
								actions = new List<CorrectAction_v1_6>();
								foreach (var action in this.actions)
								{
									actions.Add(action.Clone());
								}
								need_new_copy = true;
							}

							// Переносим вставку сразу за соответствующее ей удаление
							actions.RemoveAt(pos);
							// The entry placed here is a clone, so even in-place editing leaves
							// the list without the original insert object.
							actions.Insert(i + 1, insert.Clone());
                        }
                    }
                }
			}

			return actions;
		}

        #endregion

	}

	/// <summary>
	/// Ядро изменений от Перевозчика к Грузоотправителю 
	/// </summary>
	[XmlRoot("changes", Namespace = ns_project_changes_v1_6)]
	public class ProjectChanges_v1_6 : BaseChange_v1_6
	{
		#region methods

		/// <summary>
		/// Each class ties one XmlRoot namespace to one QualeNixDocChangeKind. Deserialize picks
		/// the class by that namespace.
		/// </summary>
		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Project;
		}
		#endregion
	}

	/// <summary>
	/// Ядро изменений от Получателя к Перевозчику 
	/// </summary>
	[XmlRoot("changes", Namespace = ns_accept_changes_v1_6)]
	public class AcceptChanges_v1_6 : BaseChange_v1_6
	{
		#region methods

		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Accept;
		}
		#endregion
	}

	/// <summary>
	/// Ядро изменений ОТПР первого перевозчика 
	/// </summary>
	[XmlRoot("changes", Namespace = ns_resend_changes_v1_6)]
	public class ResendChanges_v1_6 : BaseChange_v1_6
	{
 		#region methods

		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Resend;
		}
		#endregion
	}

	/// <summary>
	/// Ядро изменений прибытия ОТПР перевозчика 
	/// </summary>
	[XmlRoot("changes", Namespace = ns_arrived_changes_v1_6)]
	public class ArrivedChanges_v1_6 : BaseChange_v1_6
	{
		#region methods

		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Arrive;
		}
		#endregion
	}

	/// <summary>
	/// Ядро изменений проверки получателем группового сообщения 
	/// </summary>
	[XmlRoot("changes", Namespace = ns_reviewed_changes_v1_6)]
	public class ReviewedChanges_v1_6 : BaseChange_v1_6
	{
		#region methods

		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Review;
		}
		#endregion
	}

	/// <summary>
	/// Ядро изменений зачисления со счета лицевого плательщика 
	/// </summary>
	[XmlRoot("changes", Namespace = ns_uncredited_changes_v1_6)]
	public class UncreditChanges_v1_6 : BaseChange_v1_6
	{
		#region methods

		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Uncredit;
		}
		#endregion
	}

	/// <summary>
	/// Ядро изменений Зарубежного перевозчика
	/// </summary>
	[XmlRoot("changes", Namespace = ns_foreign_changes_v1_6)]
	public class ForeignChanges_v1_6 : BaseChange_v1_6
	{
		#region methods

		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Foreign;
		}

		#endregion
	}

	/// <summary>
	/// Ядро изменений от ОТПР инициированного погранпоездом на станции примыкания.
	/// </summary>
	[XmlRoot("changes", Namespace = ns_entered_changes_v1_6)]
	public class EnteredChanges_v1_6 : BaseChange_v1_6
	{
		#region methods

		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Entered;
		}
		#endregion
	}

	/// <summary>
	/// Ядро изменений от ОТПР инициированного погранпоездом в пути следования.
	/// </summary>
	[XmlRoot("changes", Namespace = ns_exited_changes_v1_6)]
	public class ExitedChanges_v1_6 : BaseChange_v1_6
	{
		#region methods

		protected override QualeNixDocChangeKind GetOperation()
		{
			return QualeNixDocChangeKind.Exited;
		}
		#endregion
	}

}
