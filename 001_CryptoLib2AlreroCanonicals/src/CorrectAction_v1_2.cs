/*
 * Defines the edit actions that a change set applies to an OTPR XML document, and the tag classes
 * whose serialized form carries each action's data. Every action addresses a node by an XPath
 * string in target, and CorrectTarget prefixes each step so the Apply methods can bind that prefix
 * to the root's namespace. A delete removes a node or some of its attributes, an update overwrites
 * attributes on a node and its direct children, and an insert places a copy of the data tree under
 * the target's parent. Each Apply edits the given XmlDocument and returns that same instance. Data
 * tags become DOM trees by passing them through BaseOTPRTag_v1_2.Serialize and loading the bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;

using System.Xml.Serialization;
using System.IO;






namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    #region CorrectAction + ActType
    // операции внесения изменений в документ ОТПР
    public abstract class CorrectAction_v1_2
    {
        #region поля
        // Для вставки или обновления - определяет, куда именно вставить тег или куда присвоить атрибуты.
        // Данное поле содержит XPath выражение, которое указывает тег документа ОТПР, родительский для вставляемого или обновляемого
        //      если последним является имя атрибута, то это означает, что атрибут необходимо назначить родителю (такой XPath указывает на имя атрибута)
        // Для удаления - определяет элемент, который необходимо удалить.
        //      данное поля содержит XPath выражение, указывающее на тег либо атрибут
        [XmlAttribute]
        public string target;

        /// <summary>
        /// This element name, not the class's own XmlRoot, decides how data appears inside an
        /// action; XmlRoot applies only when a tag is serialized on its own, as in
        /// BaseOTPRTag_v1_2.Serialize.
        /// </summary>
        [XmlElement("SEND_STAT", typeof(OTPR_SENDER_STATMENT_v1_2))]
        [XmlElement("CLIENT", typeof(OTPR_CLIENT_v1_2))]
        [XmlElement("CONT", typeof(OTPR_CONTAINER_v1_2))]
        [XmlElement("OTPR", typeof(OTPR_v1_2))]
        [XmlElement("CLIENT_LOC", typeof(OTPR_CLIENT_LOC_v1_2))]
        [XmlElement("COM_COND", typeof(OTPR_COMMERCIAL_CONDITION_v1_2))]
        [XmlElement("COLLECT_K", typeof(OTPR_COLLECT_K_v1_2))]
        [XmlElement("COLLECT_V", typeof(OTPR_COLLECT_V_v1_2))]
        [XmlElement("CIM_INFO", typeof(OTPR_CIM_INFO_v1_2))]
        [XmlElement("FROM_TO_LOC", typeof(OTPR_FROM_TO_LOC_v1_2))]
        [XmlElement("JOINT", typeof(OTPR_JOINT_v1_2))]
        [XmlElement("JOINT_LOC", typeof(OTPR_JOINT_LOC_v1_2))]
        [XmlElement("OTPRDP", typeof(OTPR_DP_v1_2))]
        [XmlElement("PAC", typeof(OTPR_PAC_v1_2))]
        [XmlElement("PAY", typeof(OTPR_PAY_v1_2))]
        [XmlElement("PAY_K", typeof(OTPR_PAY_K_v1_2))]
        [XmlElement("PAY_V", typeof(OTPR_PAY_V_v1_2))]
        [XmlElement("PEREADR_OLD", typeof(OTPR_PEREADR_OLD_v1_2))]
        [XmlElement("RW_STAT", typeof(OTPR_RW_STATMENT_v1_2))]
        [XmlElement("PL", typeof(OTPR_PL_v1_2))]
        [XmlElement("PL_LOC", typeof(OTPR_PL_LOC_v1_2))]
        [XmlElement("ZPU_K", typeof(OTPR_ZPU_K_v1_2))]
        [XmlElement("ZPU_V", typeof(OTPR_ZPU_V_v1_2))]
        [XmlElement("READR_CLIENT", typeof(OTPR_READR_CLIENT_v1_2))]
        [XmlElement("READR_INFO", typeof(OTPR_READR_INFO_v1_2))]
        [XmlElement("SCHEMA", typeof(OTPR_SCHEMA_v1_2))]
        [XmlElement("SENDER_DOC", typeof(OTPR_SENDER_DOC_v1_2))]
        [XmlElement("SPEC_COND", typeof(OTPR_SPEC_COND_v1_2))]
        [XmlElement("SHTEMPEL", typeof(OTPR_SHTEMPEL_v1_2))]
        [XmlElement("STN_NAZN", typeof(OTPR_READR_STN_NAZN_v1_2))]
        [XmlElement("STN_OTPR", typeof(OTPR_READR_STN_OTPR_v1_2))]
        [XmlElement("VAGON", typeof(OTPR_WAGON_v1_2))]
        [XmlElement("TAKS", typeof(OTPR_TAKS_v1_2))]
        [XmlElement("TEXT", typeof(OTPR_TEXT_v1_2))]
        [XmlElement("TOOLS", typeof(OTPR_TOOLS_v1_2))]
        [XmlElement("PEREGR_V", typeof(OTPR_PEREGR_v1_2))]
        [XmlElement("ACTS", typeof(OTPR_ACT_v1_2))]
        public BaseOTPRTag_v1_2 data;
        #endregion поля


        #region внесение изменения в ОТПР
        /// <summary>
        /// Implementations edit otpr in place and return the same instance, so callers can chain
        /// actions on one document.
        /// </summary>
        internal abstract XmlDocument Apply(XmlDocument otpr);
        #endregion внесение изменения в ОТПР


        #region функции для работы с полем target

        // данная футкция добавляет к целе интересующего места префикс узла, и заменяет декларации узлов на паттерн "declaration:nameNode"
        // замена символа / делается во избежание неверной интерпретации полного пути до узла при выборке по XPath
        // пример исходной строки: "/OTPR//XXX[@YYY ='001']/ZZZ"
        // пример итоговой строки: "target:/target:OTPR/target:/target:XXX[@YYY ='001']/target:ZZZ"
        private static string m_slash = "/";
        private static string m_slash_with_target = "/target:";
        /// <summary>
        /// In XPath 1.0, an unprefixed name matches only elements in no namespace, while OTPR
        /// elements sit in the root's default namespace. The Apply methods bind target to that
        /// namespace so every prefixed step matches. Attribute names in predicates keep no prefix,
        /// which fits because unprefixed attributes have no namespace. Example: 'OTPR/VAGON'
        /// becomes 'target:OTPR/target:VAGON'. target must not be null.
        /// </summary>
        protected string CorrectTarget(string target)
        {
            return "target:" + target.Replace(m_slash, m_slash_with_target);
        }
        #endregion функции для работы с полем target

        /// <summary>
        /// Used by CreateOrderedList when it copies the list before reordering.
        /// </summary>
        internal abstract CorrectAction_v1_2 Clone();
    }


    // удаление 
    public class DeleteAction_v1_2 : CorrectAction_v1_2
    {

        /// <summary>
        /// Requires exactly one match for target and throws if there are none or several. If data
        /// has attributes, only attributes with those names are removed, and the element goes only
        /// when none are left. Example: an element with a and b, and data holding only a, keeps b
        /// and stays. Without data attributes the whole element is removed. Attribute values are
        /// ignored, and child elements do not keep an element alive.
        /// </summary>
        internal override XmlDocument Apply(XmlDocument otpr)
        {
            XmlNamespaceManager nmspmgr = new XmlNamespaceManager(otpr.NameTable);
            // Binds the prefix that CorrectTarget adds to the root element's namespace.
            nmspmgr.AddNamespace("target", otpr.DocumentElement.NamespaceURI);
            XmlNodeList nodes = otpr.SelectNodes(CorrectTarget(target), nmspmgr);
            if (nodes.Count == 0) throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + target + "'");
            if (nodes.Count != 1) throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + target + "'");

            // The cast requires the single match to be an element, not an attribute.
            XmlElement root_el = (XmlElement)nodes.Item(0);

            XmlElement delete_data = null;
            // A delete may have no data, which means the whole element is removed.
            if (data != null)
            {
                XmlDocument data_doc = new XmlDocument();
                using (MemoryStream ms = new MemoryStream(data.Serialize(Encoding.UTF8)))
                {
                    data_doc.Load(ms);
                }
                delete_data = data_doc.DocumentElement;
            }

            if (delete_data!= null && delete_data.HasAttributes)
            {
                foreach (XmlAttribute delete_attr in delete_data.Attributes)
                {
                    root_el.RemoveAttribute(delete_attr.Name);
                }
                // если на текуций момент у тега не осталось атрибутов - необходимо удалить и сам тег
                if (!root_el.HasAttributes)
                {
                    root_el.ParentNode.RemoveChild(root_el);
                }
            }
            else
            {
                root_el.ParentNode.RemoveChild(root_el);
            }

            return otpr;
        }

        /// <summary>
        /// Copies target and rebuilds data from its UTF-8 bytes through OTPR_v1_2.DeserializeTag. A
        /// null data stays null.
        /// </summary>
        internal override CorrectAction_v1_2 Clone()
        {
            CorrectAction_v1_2 clone = new DeleteAction_v1_2();
            clone.target = target;
            if (data != null)
            {
                clone.data = OTPR_v1_2.DeserializeTag(data.Serialize(Encoding.UTF8));
            };

            return clone;
        }
    }


    // обновление
    public class UpdateAction_v1_2 : CorrectAction_v1_2
    {
        /// <summary>
        /// Unlike the delete clone, this one calls data.Serialize unguarded, so data must not be
        /// null.
        /// </summary>
        internal override CorrectAction_v1_2 Clone()
        {
            CorrectAction_v1_2 clone = new UpdateAction_v1_2();
            clone.target = target;
            clone.data = OTPR_v1_2.DeserializeTag(data.Serialize(Encoding.UTF8));
            return clone;
        }

        /// <summary>
        /// Requires exactly one match for target. It writes the data root's attributes onto that
        /// element. One level down, each data child's attributes go onto the element's first child
        /// with the same local name in the element's namespace. Data children without such a
        /// counterpart are skipped; nothing is created, and deeper data levels are ignored.
        /// Attributes not named in data keep their values.
        /// </summary>
        internal override XmlDocument Apply(XmlDocument otpr)
        {
            XmlNamespaceManager nmspmgr = new XmlNamespaceManager(otpr.NameTable);
            nmspmgr.AddNamespace("target", otpr.DocumentElement.NamespaceURI);
            XmlNodeList nodes = otpr.SelectNodes(CorrectTarget(target), nmspmgr);
            if (nodes.Count == 0) throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + target + "'");
            if (nodes.Count != 1) throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + target + "'");


            XmlElement root_el = (XmlElement)nodes.Item(0);


            XmlDocument changes_doc = new XmlDocument();
            using (MemoryStream ms = new MemoryStream(data.Serialize(Encoding.UTF8)))
            {
                changes_doc.Load(ms);
            }

            {
                // работаем с корневым элементом
                XmlElement changes_root = changes_doc.DocumentElement;
                Apply(otpr, root_el, changes_root);

                // работаем с прочерми
                if (changes_root.HasChildNodes)
                {
                    // Each child is cast to XmlElement. XmlDocument.Load drops insignificant
                    // whitespace by default, so the indentation written by Serialize does not show
                    // up here as text nodes.
                    foreach (XmlElement change_el in changes_root.ChildNodes)
                    {
                        XmlElement child_el = root_el[change_el.LocalName, root_el.NamespaceURI];
                        if (child_el != null)
                        {
                            Apply(otpr, child_el, change_el);
                        }
                    }

                }
            }

            return otpr;
        }

        /// <summary>
        /// Every attribute is removed and then appended again with the new value, so an updated
        /// attribute moves to the end. Example: a=1 b=2 updated with a=3 ends as b=2 a=3.
        /// </summary>
        private void Apply(XmlDocument otpr_doc, XmlElement otpr_tag, XmlElement change_tag)
        {
            // перенос атрибутов тега изменений в тег документа
            if (change_tag.HasAttributes)
            {

                foreach (XmlAttribute target_attr_node in change_tag.Attributes)
                {
                    otpr_tag.RemoveAttribute(target_attr_node.Name);
                    XmlAttribute attr = otpr_doc.CreateAttribute(target_attr_node.Name);
                    attr.Value = target_attr_node.Value;
                    otpr_tag.Attributes.Append(attr);
                }
            }
        }
    }


    // вставка
    public class InsertAction_v1_2 : CorrectAction_v1_2
    {
        internal override CorrectAction_v1_2 Clone()
        {
            CorrectAction_v1_2 clone = new InsertAction_v1_2();
            clone.target = target;
            clone.data = OTPR_v1_2.DeserializeTag(data.Serialize(Encoding.UTF8));
            return clone;
        }

        /// <summary>
        /// Builds a copy of the data tree in the document's namespace and places it. If target
        /// equals the root's name, only the data root's attributes are copied onto the root, and
        /// the built copy is dropped. Otherwise the parent path must select exactly one node. The
        /// copy is appended there when target selects nothing, or inserted before the first node
        /// that target selects. Any exception in the body is caught, and otpr is returned to the
        /// caller.
        /// </summary>
        internal override XmlDocument Apply(XmlDocument otpr)
        {
            try
            {
                // XML-qualified name should be used in order to locate a node
                // otherwise a node in namespace "uz:rwc:document:project:1.2" will be found (if target XPath string is ok)
                XmlNamespaceManager nmspmgr = new XmlNamespaceManager(otpr.NameTable);
                nmspmgr.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

                // These matches serve only as the insertion anchor, so an empty result is not an
                // error here.
                XmlNodeList existing_nodes = otpr.SelectNodes(CorrectTarget(target), nmspmgr);

                // создание
                XmlDocument changes_doc = new XmlDocument();
                using (MemoryStream ms = new MemoryStream(data.Serialize(Encoding.UTF8)))
                {
                    changes_doc.Load(ms);
                }
                XmlElement change_root_el = changes_doc.DocumentElement;

                // Creating the element through otpr with the root's namespace makes the new nodes
                // belong to otpr and to its default namespace.
                XmlElement placed_tag = otpr.CreateElement(change_root_el.Name, otpr.DocumentElement.NamespaceURI);
                CopyTag(change_root_el, placed_tag, otpr);

                // проверяем ситуацию, когда вставка выполняется в документ (т.е. производится замена всего содержимого документа)
                if (target == otpr.DocumentElement.Name)
                {
                    // переносим атрибуты из исходного файла
                    if (change_root_el.HasAttributes)
                    {
                        // The check above is a plain string comparison: target 'OTPR' matches a
                        // root named OTPR, but '/OTPR' does not and goes on to the parent lookup.
                        foreach (XmlAttribute attr in change_root_el.Attributes)
                        {
                            otpr.DocumentElement.RemoveAttribute(attr.Name);
                            XmlAttribute new_attr = otpr.CreateAttribute(attr.Name);
                            new_attr.Value = attr.Value;
                            otpr.DocumentElement.Attributes.Append(new_attr);
                        }
                    }

                    return otpr;
                }


                // пытаемся найти узел, в который добавлять новый тег
                string parent_target = GetParentTarget(target);
                // Example: target '/OTPR/VAGON' gives the parent '/OTPR'.
                XmlNodeList parent_nodes = otpr.SelectNodes(CorrectTarget(parent_target), nmspmgr);
                if (parent_nodes.Count != 1)
                {
                    throw new Exception("не найден родительский тег, в который выполняется вставка.");
                }

                // вставка
                XmlNode parent_el = parent_nodes.Item(0);
                if (existing_nodes.Count == 0)
                {

                    if (parent_nodes.Count == 0) throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + parent_target + "'");
                    if (parent_nodes.Count != 1) throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + parent_target + "'");


                    parent_el.AppendChild(placed_tag);
                }
                else
                {
                    // Example: if target already selects two VAGON elements, the new one goes
                    // before the first of them.
                    parent_el.InsertBefore(placed_tag, existing_nodes.Item(0));
                }
            }
            catch (Exception)
            {
            }

            return otpr;
        }


        /// <summary>
        /// Cuts at the last '/', even one inside a predicate. A target without '/' yields an empty
        /// string.
        /// </summary>
        private string GetParentTarget(string target)
        {
            int search_pos = target.LastIndexOf('/');
            return search_pos != -1 ? target.Substring(0, search_pos) : "";
        }

        // копирование тега 
        private void CopyTag(XmlElement change_tag, XmlElement new_tag, XmlDocument otpr)
        {
            // Recurses through the whole data tree. Every child node is cast to XmlElement, so
            // data must contain element children only.
            CopyAttributes(change_tag, new_tag, otpr);
            if (change_tag.HasChildNodes)
            {
                foreach (XmlElement change_child_tag in change_tag.ChildNodes)
                {
                    XmlElement new_child_tag = otpr.CreateElement(change_child_tag.Name, otpr.DocumentElement.NamespaceURI);
                    new_tag.AppendChild(new_child_tag);
                    CopyTag(change_child_tag, new_child_tag, otpr);
                }
            }
        }

        /// <summary>
        /// new_tag is freshly created, so attributes are appended without removing any first.
        /// </summary>
        private void CopyAttributes(XmlElement change_tag, XmlElement new_tag, XmlDocument new_doc)
        {
            if (!change_tag.HasAttributes) return;

            foreach (XmlAttribute attr in change_tag.Attributes)
            {
                XmlAttribute new_attr = new_doc.CreateAttribute(attr.Name);
                new_attr.Value = attr.Value;
                new_tag.Attributes.Append(new_attr);
            }
        }
    }
    #endregion CorrectAction + ActType



    #region objects of tags
    // блок данных с подписями 
    public class SignBlock
    {
        /// <summary>
        /// Groups a byte block with a signature byte array and the kind of change. All three are
        /// public fields, which XmlSerializer can read and write.
        /// </summary>
        public QualeNixDocChangeKind change_kind;
        // блок изменений 
        public byte[] data;
        public byte[] signature;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances on read.
        /// </summary>
        public SignBlock() { }
        public SignBlock(byte[] _data, byte[] _signature, QualeNixDocChangeKind _change_kind)
        {
            data = _data;
            signature = _signature;
            change_kind = _change_kind;
        }
    }
    #endregion
























    /// <summary>
    /// Base of the OTPR tag classes that fill CorrectAction_v1_2.data. The actions call Serialize
    /// to get a DOM view of a tag and to clone it.
    /// </summary>
    public abstract class BaseOTPRTag_v1_2
    {
        #region сериализация/десериализация тегов документа
        /// <summary>
        /// Only the six exact OTPR_As_*Doc types get a namespace from the chain below. Every other
        /// tag maps the empty prefix to an empty namespace, which also keeps XmlSerializer from
        /// adding its default xsi and xsd declarations. Output is indented and always carries an
        /// XML declaration.
        /// </summary>
        public byte[] Serialize(Encoding encoding)
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            string ns_str = "";
            if (GetType() == typeof(OTPR_As_AcceptedDoc_v1_2))
            {
                ns_str = "uz:rwc:document:accepted:1.2";
            }
            else if(GetType() == typeof(OTPR_As_ProjectDoc_v1_2))
            {
                ns_str = "uz:rwc:document:project:1.2";
            }
            else if (GetType() == typeof(OTPR_As_ResendDoc_v1_2))
            {
                ns_str = "uz:rwc:document:resend:1.2";
            }
            else if (GetType() == typeof(OTPR_As_ReviewedDoc_v1_2))
            {
                ns_str = "uz:rwc:document:reviewed:1.2";
            }
            else if (GetType() == typeof(OTPR_As_ArrivedDoc_v1_2))
            {
                ns_str = "uz:rwc:document:arrived:1.2";
            }
            else if (GetType() == typeof(OTPR_As_UncreditedDoc_v1_2))
            {
                ns_str = "uz:rwc:document:uncredited:1.2";
            }

            ns.Add("", ns_str);


            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = false;
            settings.Encoding = encoding;
            using (MemoryStream ms = new MemoryStream())
            {
                using (System.Xml.XmlWriter xw = System.Xml.XmlWriter.Create(ms, settings))
                {
                    Type type = GetType();
                    XmlSerializer s = new XmlSerializer(GetType());
                    s.Serialize(xw, this, ns);
                    return ms.ToArray();
                }
            }
        }
        #endregion сериализация/десериализация тегов документа
    }








    #region OTPR_CLIENT
    // сведения о заказчике/получателе/плательщике; филиалы клиента в других странах указываются в CLIENT_LOC
    [XmlRoot("CLIENT")]
    public class OTPR_CLIENT_v1_2 : BaseOTPRTag_v1_2
    {
        // рассчетный счет
        [XmlAttribute]
        public string account;
        // адрес
        [XmlAttribute]
        public string adress;

        // название банка – обязательный
        [XmlAttribute]
        public string bank;
        // город – обязательный
        [XmlAttribute]
        public string city;
        // адрес электронной почты
        [XmlAttribute]
        public string email;
        // номер факса
        [XmlAttribute]
        public string fax;
        // код в базе данных заказчика – обязательный
        [XmlAttribute]
        public string kod; 
        /* МФО – обязательный
         * здесь КОД банка, который используется для оформления платежных документов
         */
        [XmlAttribute]
        public string mfo; 
        // название получателя – обязательный
        [XmlAttribute]
        public string name; 
        // код НДС
        [XmlAttribute]
        public string nds_pay_code; 
        // код по ОКПО
        [XmlAttribute]
        public string okpo; 
        // номер телефона
        [XmlAttribute]
        public string phone; 
        // ФИО руководителя
        [XmlAttribute]
        public string representative_pib; 
        // код страны – обязательный
        [XmlAttribute]
        public string type; 

        // если у компании, обладающей кодом type отличным от 'uz' есть филиалы, работающUе в других странах, то сведения об этих локациях должны быть урказаны здесь
        [XmlElement("CLIENT_LOC")]
        public List<OTPR_CLIENT_LOC_v1_2> CLIENT_LOC;

        /// <summary>
        /// Equal only if client is not null and both CLIENT_LOC lists are null, or have the same
        /// length with pairwise equal entries. All fourteen string attributes must also match.
        /// String == compares by ordinal value, so null differs from empty and case matters.
        /// </summary>
        public bool Compare(OTPR_CLIENT_v1_2 client)
        {
            if (client == null) return false;

            if ((CLIENT_LOC != null && client.CLIENT_LOC == null) || (CLIENT_LOC == null && client.CLIENT_LOC != null)) return false;
            if ((CLIENT_LOC != null && client.CLIENT_LOC != null))
            {
                // Entries are compared by position, so the same locations listed in a different
                // order are unequal.
                if (CLIENT_LOC.Count != client.CLIENT_LOC.Count) return false;
                for (int i = 0; i < CLIENT_LOC.Count; ++i)
                {
                    if (!CLIENT_LOC[i].Compare(client.CLIENT_LOC[i])) return false;
                }
            }

            return account == client.account
                && adress == client.adress
                && bank == client.bank
                && city == client.city
                && email == client.email
                && fax == client.fax
                && kod == client.kod
                && mfo == client.mfo
                && name == client.name
                && nds_pay_code == client.nds_pay_code
                && okpo == client.okpo
                && phone == client.phone
                && representative_pib == client.representative_pib
                && type == client.type;
        }
    }

    #endregion OTPR_CLIENT



    #region OTPR_CLIENT_LOC
    /* сведения о филиалах указанного заказчика, действующих на территории других стран
     * страна указывается в CLIENT.type
     */
    [XmlRoot("CLIENT_LOC")]
    public class OTPR_CLIENT_LOC_v1_2 : BaseOTPRTag_v1_2
    {
        // адрес на указанном языке
        [XmlAttribute]
        public string adress;
        // язык. используемый для указанных сведений – обязательный
        [XmlAttribute]
        public string lang; 
        // имя, которое указывается на другом языке
        [XmlAttribute]
        public string name;

        /// <summary>
        /// Equal when client_loc is not null and adress, lang and name match by ordinal comparison;
        /// null and empty strings differ.
        /// </summary>
        public bool Compare(OTPR_CLIENT_LOC_v1_2 client_loc)
        {
            if (client_loc == null) return false;

            return adress == client_loc.adress
                && lang == client_loc.lang
                && name == client_loc.name;
        }
    }
    #endregion OTPR__CLIENT_LOC
}
