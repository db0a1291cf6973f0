/*
 * Maps the elements of a versioned XML document format onto XmlSerializer classes. Each class
 * stands for one element: its public string fields become attributes, and its List or object
 * fields become nested child elements, so a document tree is built by filling fields and nesting
 * instances. A child's element name comes from the XmlElement attribute on the field that holds
 * it, while XmlRoot only names the top element when a class is serialized by itself. Every class
 * derives from BaseOTPRTag_v1_12, whose Serialize turns any instance into indented XML bytes and
 * picks a default namespace by the exact runtime type. Some classes add IsEmpty checks, Compare
 * equality tests, or constructors and helpers that fill a few fields. Instances share no state,
 * and all values stay plain strings that nothing here parses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// Common base that gives each tag class the same Serialize method. It declares no fields, so
    /// the output depends only on the derived class's members and attributes. Because Serialize
    /// looks up the runtime type, calling it on a CLIENT instance produces a CLIENT root, and
    /// calling it on a CONT instance produces a CONT root, with nothing to override in the
    /// subclasses.
    /// </summary>
    public abstract class BaseOTPRTag_v1_12
    {
        /// <summary>
        /// Writes this instance to a new byte array as a complete XML document in the given
        /// encoding. The root element name comes from the runtime class's XmlRoot, the attributes
        /// from its public fields, and the default namespace from the type checks below. Each call
        /// builds its own namespace table, stream and writer, so an instance can be serialized any
        /// number of times and calls on different instances do not affect each other.
        /// </summary>
        public byte[] Serialize(Encoding encoding)
        {
            // Namespace table passed to the serializer together with the instance. A single entry
            // under the empty prefix makes the chosen namespace the default xmlns of the root
            // element, instead of generated prefixes on each name.
            XmlSerializerNamespaces nms = new XmlSerializerNamespaces();
            // Holds the namespace to register under the empty prefix. It keeps this starting value
            // when the runtime type matches none of the checks below, and that is the case for
            // every class declared in this file, since none of them is one of the listed document
            // types.
            var ns = "";

            // GetType() == typeof(...) is an exact match, not an is-check. An instance of a class
            // derived from one of these document types does not match its parent's branch and
            // falls through the whole chain. The branches are tried in order and at most one of
            // them assigns ns.
            if (GetType() == typeof(OTPR_As_AcceptedDoc_v1_12))
            {
                // Each literal is copied as it stands into the xmlns value on the root element. A
                // consumer that selects elements by namespace must use exactly the same string,
                // character for character, so editing any of these literals changes which readers
                // accept the output.
                ns = "uz:rwc:document:accepted:1.12";
            }
            else if (GetType() == typeof(OTPR_As_ProjectDoc_v1_12))
            {
                ns = "uz:rwc:document:project:1.12";
            }
            else if (GetType() == typeof(OTPR_As_ResendDoc_v1_12))
            {
                ns = "uz:rwc:document:resend:1.12";
            }
            else if (GetType() == typeof(OTPR_As_ReviewedDoc_v1_12))
            {
                ns = "uz:rwc:document:reviewed:1.12";
            }
            else if (GetType() == typeof(OTPR_As_ArrivedDoc_v1_12))
            {
                ns = "uz:rwc:document:arrived:1.12";
            }
            else if (GetType() == typeof(OTPR_As_UncreditedDoc_v1_12))
            {
                ns = "uz:rwc:document:uncredited:1.12";
            }
            else if (GetType() == typeof(OTPR_As_ForeignDoc_v1_12))
            {
                ns = "uz:rwc:document::foreign:1.12";
            }
            else if (GetType() == typeof(OTPR_As_EnteredDoc_v1_12))
            {
                ns = "uz:rwc:document::entered:1.12";
            }
            else if (GetType() == typeof(OTPR_As_ExitedDoc_v1_12))
            {
                ns = "uz:rwc_document::exited:1.12";
            }

            // Registers ns as the default namespace. Supplying an explicit namespace table, rather
            // than none, also stops XmlSerializer from adding its usual xsi and xsd namespace
            // declarations to the root, which keeps the root element's attribute list to the
            // class's own fields plus this xmlns.
            nms.Add("", ns);

            // Indent = true puts line breaks and indentation between elements, so equal data gives
            // equal bytes, but the output is not the most compact form. OmitXmlDeclaration = false
            // writes an XML declaration naming the encoding. Handing the encoding to the settings
            // lets the writer encode straight into the byte stream.
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = false, Encoding = encoding };

            // The nested using blocks dispose the writer first and the stream second when the
            // method returns. MemoryStream.ToArray returns a copy of the written bytes, so the
            // returned array stays valid after the stream is disposed.
            using (MemoryStream output = new MemoryStream())
            using (var writer = XmlWriter.Create(output, xmlWriterSettings))
            {
                // The serializer is requested for the runtime type, not for BaseOTPRTag_v1_12, so
                // the derived class's fields and its XmlRoot name decide the output. The second
                // argument passed is null.
                var serializer = XmlParser.GetXmlSerializer(GetType(), null);

                // Writes the root element with one attribute per non-null string field and one
                // child element per item of each non-null list or object field. A field left null
                // produces no attribute or element at all, so an unset value is absent from the
                // XML rather than written as an empty attribute.
                serializer.Serialize(writer, this, nms);

                // The array holds the whole document written above, from the declaration down to
                // the closing root tag, in the requested encoding.
                return output.ToArray();
            }
        }
    }

    /// <summary>
    /// Record serialized as an ACTS element when it is the top-level object. All its data sits in
    /// string attributes. It also carries three fixed string constants, and an IsEmpty check that
    /// tells whether any of the record's tested attributes was set.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("ACTS")]
    public class OTPR_ACT_v1_12 : BaseOTPRTag_v1_12 {
        /// <summary>
        /// These three values are declared const, and const members are static. XmlSerializer
        /// writes only instance members, so these constants never appear as attributes in the
        /// output; they exist only for code that references them.
        /// </summary>
        public const string common_act = "common";
        public const string commercial_act = "commercial";
        public const string GY_23a_act = "GY-23a";

        /// <summary>
        /// XmlAttributeAttribute() with no name makes the attribute name equal to the field name,
        /// so this field is written as admin_akt="...". Renaming any such field in this file
        /// therefore changes the XML it reads and writes.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string admin_akt;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string carrier_kod;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string carrier_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string date_akt;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string date_dved;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string date_k;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string date_n;

        /// <summary>
        /// f1 through f5 are five separate attributes, and this class does not say what they hold.
        /// IsEmpty does test all five, so an ACT record with only f3 set counts as not empty.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f1;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f2;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f3;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f4;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f5;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string kod_prichina;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nom_akt;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nom_dved;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string oper_date;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_de;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string prichina_akt;

        /// <summary>
        /// IsEmpty does not test this field. An ACT record in which only responsible_person is set
        /// still reports itself as empty.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string responsible_person;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ser_dved;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stn_akt;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stn_name_akt;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string vagon_nom;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string zd_kod;

        /// <summary>
        /// An explicit public parameterless constructor. XmlSerializer needs one to create
        /// instances when it reads XML back into this class.
        /// </summary>
        public OTPR_ACT_v1_12() {
        }

        /// <summary>
        /// Returns true only when every tested field is null. An empty string counts as data here:
        /// setting nom_akt = "" makes the result false. OTPR_DP_v1_12.IsEmpty works the other way
        /// and treats zero-length strings as unset.
        /// </summary>
        public bool IsEmpty() {
            // The && chain stops at the first field that is not null, so the order of the tests
            // affects only speed, never the result. All five f fields are part of the test, and
            // responsible_person is the one field of this class that is left out.
            return
            this.carrier_kod == null &&
            this.carrier_name == null &&
            this.date_akt == null &&
            this.date_dved == null &&
            this.date_k == null &&
            this.date_n == null &&
            this.admin_akt == null &&
            this.stn_akt == null &&
            this.stn_name_akt == null &&
            this.kod_prichina == null &&
            this.nom_akt == null &&
            this.nom_dved == null &&
            this.oper_date == null &&
            this.place == null &&
            this.place_de == null &&
            this.prichina_akt == null &&
            this.ser_dved == null &&
            this.type == null &&
            this.vagon_nom == null &&
            this.zd_kod==null &&
            this.f1 == null &&
            this.f2 == null &&
            this.f3 == null &&
            this.f4 == null &&
            this.f5 == null ;
        }
    }

    /// <summary>
    /// Record written as a CARRIER element. Its fields are declared with String, which is the same
    /// type as string, so they serialize exactly like the string fields of the other classes. It
    /// has no constructor of its own, so the compiler-supplied parameterless constructor serves
    /// XmlSerializer.
    /// </summary>
    [XmlRoot("CARRIER")]
    public class OTPR_CARRIER_v1_12 : BaseOTPRTag_v1_12
    {
        [XmlAttribute]
        public String address;

        [XmlAttribute]
        public String f1;

        [XmlAttribute]
        public String f2;

        [XmlAttribute]
        public String f3;

        /// <summary>
        /// The in and out pairs (esr_in and esr_out, esr_name_in and esr_name_out, zd_kod_in and
        /// zd_kod_out) are independent attributes. Nothing in this class checks that both halves of
        /// a pair are set together.
        /// </summary>
        [XmlAttribute]
        public String esr_in;

        [XmlAttribute]
        public String esr_name_in;

        [XmlAttribute]
        public String esr_name_out;

        [XmlAttribute]
        public String esr_out;

        [XmlAttribute]
        public String kod;

        [XmlAttribute]
        public String name;

        [XmlAttribute]
        public String sector_num;

        [XmlAttribute]
        public String status;

        [XmlAttribute]
        public String zd_kod_in;

        [XmlAttribute]
        public String zd_kod_out;
    }

    /// <summary>
    /// Record written as a CIM_INFO element, holding about fifty string attributes. Its IsEmpty
    /// method tests only part of them, and the method below lists which ones are left out.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("CIM_INFO")]
    public class OTPR_CIM_INFO_v1_12 : BaseOTPRTag_v1_12 {
        /// <summary>
        /// IsEmpty does not test arc_code, so this value alone does not make the record count as
        /// non-empty.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string arc_code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string arr_agent_code_1;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string arr_agent_code_2;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string arr_agent_code_3;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string arr_agent_code_4;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string custom_stn_code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string custom_stn_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string custom_stn_name_de;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string cuv;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dep_agent_code_1;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dep_agent_code_2;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dep_agent_code_3;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dep_agent_code_4;

        /// <summary>
        /// export_mark is not among the fields IsEmpty tests.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string export_mark;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string extraordinarily;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f1;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f2;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f3;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f4;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f5;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string fr_fracht_max;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string fr_fracht_sum;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string incoterms_code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string incoterms_station;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string interest_currency;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string interest_value;

        /// <summary>
        /// mrn_code and mrn_condition are both outside the IsEmpty test.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string mrn_code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string mrn_condition;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nonexpert_system;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string others_agents;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string payment;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string payment_bill_date;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string payment_bill_num;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string payment_currency;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_date_from;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_from;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_name_from;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_name_from_de;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_name_to;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_rw_from;

        /// <summary>
        /// place_rw_smgs_from is not tested by IsEmpty, even though its neighbour place_rw_from is.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_rw_smgs_from;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_to;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_transhipment_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_transhipment_name_de;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_transhipment_rw;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_transhipment_stn;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string primary_agent;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string responsible_person;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string route_info;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sender_note;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string weight_name_de;

        /// <summary>
        /// Returns true when every tested field is null. The test leaves out arc_code, export_mark,
        /// f1 through f5, mrn_code, mrn_condition and place_rw_smgs_from. For example, an instance
        /// where only mrn_code = "X" is set returns true, while one where only cuv = "X" is set
        /// returns false.
        /// </summary>
        public bool IsEmpty()
        {
            // This is a null-only test: an empty string in any tested field counts as present and
            // makes the result false.
            return
            this.arr_agent_code_1 == null &&
            this.arr_agent_code_2 == null &&
            this.arr_agent_code_3 == null &&
            this.arr_agent_code_4 == null &&
            this.custom_stn_code == null &&
            this.custom_stn_name == null &&
            this.custom_stn_name_de == null &&
            this.cuv == null &&
            this.dep_agent_code_1 == null &&
            this.dep_agent_code_2 == null &&
            this.dep_agent_code_3 == null &&
            this.dep_agent_code_4 == null &&
            this.extraordinarily == null &&
            this.fr_fracht_sum ==null &&
            this.fr_fracht_max == null &&
            this.incoterms_code ==null &&
            this.incoterms_station ==null &&
            this.interest_currency == null &&
            this.interest_value== null &&
            this.nonexpert_system ==null &&
            this.others_agents == null &&
            this.payment == null &&
            this.payment_bill_date == null &&
            this.payment_bill_num == null &&
            this.payment_currency == null &&
            this.place_date_from == null &&
            this.place_from == null &&
            this.place_name_from == null &&
            this.place_name_from_de == null &&
            this.place_name_to == null &&
            this.place_rw_from == null &&
            this.place_to == null &&
            this.place_transhipment_name == null &&
            this.place_transhipment_name_de == null &&
            this.place_transhipment_rw == null &&
            this.place_transhipment_stn == null &&
            this.primary_agent == null &&
            this.responsible_person == null &&
            this.route_info == null &&
            this.sender_note == null &&
            this.weight_name_de==null;
        }
    }

    /// <summary>Грузоотправитель / грузополучатель / перевозчик</summary>
    [XmlRoot("CLIENT")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_CLIENT_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Расчётный счёт</summary>
        [XmlAttribute] public string account;
        /// <summary>Адрес</summary>
        [XmlAttribute] public string adress;
        /// <summary>Банк</summary>
        [XmlAttribute] public string bank;
        /// <summary>Номер структ. единицы в Прейскурантнике (FOR_OPER = 1)</summary>
        [XmlAttribute] public string business_unit_num;
        /// <summary>Код перевозчика (Перевозчик = 1)</summary>
        [XmlAttribute] public string carrier_kod;
        /// <summary>Перевозчик (Перевозчик = 1)</summary>
        [XmlAttribute] public string carrier_name;
        /// <summary>Город</summary>
        [XmlAttribute] public string city;
        /// <summary>e-mail</summary>
        [XmlAttribute] public string email;
        /// <summary>Факс</summary>
        [XmlAttribute] public string fax;
        /// <summary>Идентификатор фирмы - ЗД</summary>
        [XmlAttribute] public string kod;
        /// <summary>МФО</summary>
        [XmlAttribute] public string mfo;
        /// <summary>Название фирмы</summary>
        [XmlAttribute] public string name;
        /// <summary>Код признака плановости по НДС</summary>
        [XmlAttribute] public string nds_pay_code;
        /// <summary>Код по ОКПО</summary>
        [XmlAttribute] public string okpo;
        /// <summary>Телефон</summary>
        [XmlAttribute] public string phone;
        /// <summary>Представитель, ФИО</summary>
        [XmlAttribute] public string representative_pib;
        /// <summary>Тип</summary>
        [XmlAttribute] public string type;

        /// <summary>Локализация</summary>
        [XmlElement("CLIENT_LOC")] public List<OTPR_CLIENT_LOC_v1_12> CLIENT_LOC;

        /// <summary>Сравнить объекты</summary>
        /// <param name="client">Объект, с кем нужно сравнить</param>
        /// <returns>true, если данные свойств объектов равны</returns>
        public bool Compare(OTPR_CLIENT_v1_12 client)
        {
            // A null argument never compares equal, even though this instance exists. The method
            // therefore never throws for a missing argument; it simply returns false.
            if (client == null)
                return false;
            // Treats a null list and an empty list as different. If this CLIENT_LOC is null and
            // the other one is new List<>() with no items, the method returns false, even though
            // neither would write any CLIENT_LOC element.
            if ((CLIENT_LOC != null && client.CLIENT_LOC == null) || (CLIENT_LOC == null && client.CLIENT_LOC != null))
                return false;
            // Both lists are known to be non-null here, because the check above already returned
            // for the mixed cases.
            if (CLIENT_LOC != null && client.CLIENT_LOC != null)
            {
                // Counts are compared before the loop, so the loop can index client.CLIENT_LOC
                // with the same c and never read past the end of the other list.
                if (CLIENT_LOC.Count != client.CLIENT_LOC.Count) return false;
                // Compares the lists position by position with OTPR_CLIENT_LOC_v1_12.Compare. Two
                // lists holding the same items in another order, such as [ru, en] against [en,
                // ru], count as different. The first pair that differs returns false at once.
                for (var c = 0; c < CLIENT_LOC.Count; c++) if (!CLIENT_LOC[c].Compare(client.CLIENT_LOC[c])) return false;
            }
            // String == compares by value and treats two nulls as equal, so a field unset on both
            // sides passes the test. A null field on one side and "" on the other fails it. Every
            // one of the seventeen attributes must match for the result to be true.
            return (account == client.account &&
                adress == client.adress &&
                bank == client.bank &&
                business_unit_num == client.business_unit_num &&
                carrier_kod == client.carrier_kod &&
                carrier_name == client.carrier_name &&
                city == client.city &&
                email == client.email &&
                fax == client.fax &&
                kod == client.kod &&
                mfo == client.mfo &&
                name == client.name &&
                nds_pay_code == client.nds_pay_code &&
                okpo == client.okpo &&
                phone == client.phone &&
                representative_pib == client.representative_pib &&
                type == client.type);
        }
    }

    /// <summary>Грузоотправитель / грузополучатель / перевозчик - локализация</summary>
    [XmlRoot("CLIENT_LOC")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_CLIENT_LOC_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Адрес</summary>
        [XmlAttribute] public string adress;
        /// <summary>Код языка</summary>
        [XmlAttribute] public string lang;
        /// <summary>Название фирмы</summary>
        [XmlAttribute] public string name;

        /// <summary>Сравнить объекты</summary>
        /// <param name="client_loc">Объект, с кем нужно сравнить</param>
        /// <returns>true, если данные свойств объектов равны</returns>
        public bool Compare(OTPR_CLIENT_LOC_v1_12 client_loc)
        {
            // A null argument gives false, the same rule CLIENT.Compare uses for the whole client.
            if (client_loc == null)
                return false;
            // Value comparison of the three attributes. Null equals null, but null does not equal
            // "".
            return (adress == client_loc.adress &&
                lang == client_loc.lang &&
                name == client_loc.name);
        }
    }

    /// <summary>Груз</summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_COLLECT_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Балласт</summary>
        [XmlAttribute] public string ballast;
        /// <summary>Класс опасности</summary>
        [XmlAttribute] public string danger;
        /// <summary>Признак использования в смесевой коде опасности АКПГ</summary>
        [XmlAttribute] public string danger_ak_pr;
        /// <summary>Основной идентификационный номер</summary>
        [XmlAttribute] public string danger_ident;
        /// <summary>Идентификация</summary>
        [XmlAttribute] public string danger_info;
        /// <summary>Код опасности</summary>
        [XmlAttribute] public string danger_kod;
        /// <summary>Группа упаковки</summary>
        [XmlAttribute] public string danger_pack_group;
        /// <summary>Стандартное транспортное наименование</summary>
        [XmlAttribute] public string danger_proper_name;
        /// <summary>Специальные отличительные знаки</summary>
        [XmlAttribute] public string danger_signs;
        /// <summary>Идентификатор SNG</summary>
        [XmlAttribute] public string danger_sng;
        /// <summary>Название SNG</summary>
        [XmlAttribute] public string danger_sng_name;
        /// <summary>Полный текст</summary>
        [XmlAttribute] public string danger_text;
        /// <summary>Дата окончания страховки по договору</summary>
        [XmlAttribute] public string date_strah_dog;
        /// <summary>Плотность (кг/м3) при температуре</summary>
        [XmlAttribute] public string density;
        /// <summary>Плотность (кг/м3) при 20 град.</summary>
        [XmlAttribute] public string density20deg;
        /// <summary>Вес места брутто</summary>
        [XmlAttribute] public string f1;
        /// <summary>Дополнительный вес брутто</summary>
        [XmlAttribute] public string f2;
        /// <summary>Вес места нетто</summary>
        [XmlAttribute] public string f3;
        /// <summary>Масса пакетов груза</summary>
        [XmlAttribute] public string f4;
        /// <summary>Вес места нетто</summary>
        [XmlAttribute] public string f5;
        /// <summary>Код ЭТСНГ</summary>
        [XmlAttribute] public string kod_etsng;
        /// <summary>Код груза по ГНГ</summary>
        [XmlAttribute] public string kod_gng;
        /// <summary>Количество готовой продукции в местах</summary>
        [XmlAttribute] public string kol_devices;
        /// <summary>Количество мест</summary>
        [XmlAttribute] public string kol_pac;
        /// <summary>Количество пакетов</summary>
        [XmlAttribute] public string kol_packet;
        /// <summary>Клеймо Госгортехдезора</summary>
        [XmlAttribute] public string mark_gr;
        /// <summary>Метод грузоподачи</summary>
        [XmlAttribute] public string metod_gr;
        /// <summary>Название груза по ЭТСНГ (при наличии)</summary>
        [XmlAttribute] public string name_etsng;
        /// <summary>Название груза по ГНГ</summary>
        [XmlAttribute] public string name_gng;
        /// <summary>Фирма-составитель и № сертификата</summary>
        [XmlAttribute] public string name_komp;
        /// <summary>Негабарит</summary>
        [XmlAttribute] public string negab_gr;
        /// <summary>Классификация груза по НСТГ</summary>
        [XmlAttribute] public string nhm_id;
        /// <summary>Название груза по НСТГ</summary>
        [XmlAttribute] public string nhm_name;
        /// <summary>Название груза по НСТГ на немецком языке</summary>
        [XmlAttribute] public string nhm_name_de;
        /// <summary>Номер карточки</summary>
        [XmlAttribute] public string nom_card;
        /// <summary>Номер ООН</summary>
        [XmlAttribute] public string nom_oon;
        /// <summary>Полис</summary>
        [XmlAttribute] public string nom_polis;
        /// <summary>Номер переносного устройства</summary>
        [XmlAttribute] public string nomer_gr;
        /// <summary>Признак опасности груза</summary>
        [XmlAttribute] public string p_danger;
        /// <summary>Вес тары пакетов груза</summary>
        [XmlAttribute] public string pac;
        /// <summary>Группа упаковки</summary>
        [XmlAttribute] public string packing_group;
        /// <summary>Признак прикрепл. карточки</summary>
        [XmlAttribute] public string pr_attached_card;
        /// <summary>Признак пакетированности</summary>
        [XmlAttribute] public string pr_packet;
        /// <summary>Признак сдвоенного груза</summary>
        [XmlAttribute] public string sing_gr;
        /// <summary>Название собственника</summary>
        [XmlAttribute] public string sobst_name;
        /// <summary>Страхование груза</summary>
        [XmlAttribute] public string strah_komp;
        /// <summary>Уровень налива (в долях)</summary>
        [XmlAttribute] public string tank_level;
        /// <summary>Температура (град. С)</summary>
        [XmlAttribute] public string temp;
        /// <summary>Вес груза</summary>
        [XmlAttribute] public string vesg;
        /// <summary>Ограничение налива по уровню</summary>
        [XmlAttribute] public string waterlevel;
        /// <summary>Брутто места</summary>
        [XmlAttribute] public string weight_place_br_gr;
        /// <summary>Нетто места</summary>
        [XmlAttribute] public string weight_place_net_gr;
        /// <summary>Номер, присвоенный при передаче накладной в электронном виде</summary>
        [XmlAttribute] public string zvvt_num;
    }

    /// <summary>Груз - контейнер</summary>
    [XmlRoot("COLLECT_K")]
    public class OTPR_COLLECT_K_v1_12 : OTPR_COLLECT_v1_12 { }

    /// <summary>Груз - вагон</summary>
    [XmlRoot("COLLECT_V")]
    public class OTPR_COLLECT_V_v1_12 : OTPR_COLLECT_v1_12 { }

    /// <summary>Комер. условия</summary>
    [XmlRoot("COM_COND")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_COMMERCIAL_CONDITION_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Код коммерческого условия</summary>
        [XmlAttribute] public string code;
        /// <summary>Перевод на английский язык</summary>
        [XmlAttribute] public string f1;
        /// <summary>Перевод на немецкий язык</summary>
        [XmlAttribute] public string f2;
        /// <summary>Перевод на русский язык</summary>
        [XmlAttribute] public string f3;
        /// <summary>Перевод на украинский язык</summary>
        [XmlAttribute] public string f4;
        /// <summary>Перевод на азербайджанский язык</summary>
        [XmlAttribute] public string f5;
        /// <summary>Описание отметки коммерческого условия</summary>
        [XmlAttribute] public string param;
        /// <summary>Перевод на немецкий язык</summary>
        [XmlAttribute] public string param_de;

        /// <summary>Инициализация экземпляра класса</summary>
        public OTPR_COMMERCIAL_CONDITION_v1_12() { }

        /// <summary>Инициализация экземпляра класса</summary>
        /// <param name="_code">Код</param>
        /// <param name="_param">Параметр</param>
        /// <param name="_param_de">Параметр на немецком языке</param>
        public OTPR_COMMERCIAL_CONDITION_v1_12(string _code, string _param, string _param_de)
        {
            // Only code, param and param_de are set. The translation fields f1 through f5 stay
            // null, so they are left out of the XML until a caller fills them.
            code = _code;
            param = _param;
            param_de = _param_de;
        }
    }

    /// <summary>Единица подвижного состава (Контейнер)</summary>
    [XmlRoot("CONT")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_CONTAINER_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Код типоразмера контейнера в формате CIM</summary>
        [XmlAttribute] public string cim_size_type;
        /// <summary>Дата акцизной накладной</summary>
        [XmlAttribute] public string excise_date;
        /// <summary>Код ЕДРПОУ по акцизной накладной</summary>
        [XmlAttribute] public string excise_edrpou;
        /// <summary>Номер акцизной накладной</summary>
        [XmlAttribute] public string excise_num;
        /// <summary>Код охраны</summary>
        [XmlAttribute] public string f1;
        /// <summary>Флаг упаковки груза в крытые вагоны контейнеров</summary>
        [XmlAttribute] public string f2;
        /// <summary>Габарит</summary>
        [XmlAttribute] public string f3;
        /// <summary>Габарит (старый вариант)</summary>
        [XmlAttribute] public string f4;
        /// <summary>Сборный груз</summary>
        [XmlAttribute] public string f5;
        /// <summary>Грузоподъемность контейнера</summary>
        [XmlAttribute] public string gruzp;
        /// <summary>Информация о контейнере</summary>
        [XmlAttribute] public string info_cont;
        /// <summary>Код админ-ты получателя</summary>
        [XmlAttribute] public string kod_adm;
        /// <summary>Код типоразмера контейнера</summary>
        [XmlAttribute] public string kod_tiporazmer;
        /// <summary>Номер контейнера</summary>
        [XmlAttribute] public string nom_cont;
        /// <summary>Номер вагона на который поставлен контейнер</summary>
        [XmlAttribute] public string nom_vag;
        /// <summary>Признак собственности</summary>
        [XmlAttribute] public string pr_sobst;
        /// <summary>Признак</summary>
        [XmlAttribute] public string prizn;
        /// <summary>Название собственника</summary>
        [XmlAttribute] public string sobst_name;
        /// <summary>Типоразмер контейнера</summary>
        [XmlAttribute] public string tiporazmer;
        /// <summary>Вес тары</summary>
        [XmlAttribute] public string ves_tary_arc;

        /// <summary>Груз</summary>
        [XmlElement("COLLECT_K")] public List<OTPR_COLLECT_K_v1_12> CARGOS;
        /// <summary>Тариф по позиции</summary>
        [XmlElement("PAY_K")] public List<OTPR_PAY_K_v1_12> PAYS;
        /// <summary>Зав.пломба контейнера</summary>
        [XmlElement("ZPU_K")] public List<OTPR_ZPU_K_v1_12> ZPUS;
    }

    /// <summary>
    /// Record written as an OTPRDP element. It has seven attributes, a list of JOINT children and
    /// one optional OTPRDP_LOC child. Its IsEmpty looks only at the attributes.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("OTPRDP")]
    public class OTPR_DP_v1_12 : BaseOTPRTag_v1_12 {
        /// <summary>
        /// admin_otpr, stn_otpr, zd_nazn, zd_otpr, stn_name_otpr, nom_osn_doc and ser_osn_doc, all
        /// seven attributes, take part in IsEmpty.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string admin_otpr;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nom_osn_doc;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ser_osn_doc;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stn_name_otpr;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stn_otpr;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string zd_nazn;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string zd_otpr;

        /// <summary>
        /// XmlElement on a List writes each item as a JOINT element placed directly under OTPRDP,
        /// with no wrapper element around them. When reading, every JOINT child is gathered into
        /// this list. A null list writes nothing.
        /// </summary>
        [System.Xml.Serialization.XmlElement("JOINT")]
        public List<OTPR_JOINT_v1_12> JOINTS;

        /// <summary>
        /// A single child object written as OTPRDP_LOC. When it is null, no OTPRDP_LOC element is
        /// produced.
        /// </summary>
        [System.Xml.Serialization.XmlElement("OTPRDP_LOC")]
        public OTPR_DP_LOC_v1_12 LOCALIZATION;

        /// <summary>
        /// Treats a null field and a zero-length field alike. JOINTS and LOCALIZATION are not
        /// considered at all, so an instance that has joints but no attributes set still reports
        /// itself as empty.
        /// </summary>
        public bool IsEmpty()
        {
            // For example, admin_otpr = "" with every other field null gives true. admin_otpr = "
            // " (a single space) gives false, because its Length is 1.
            return
                ((admin_otpr == null || admin_otpr.Length == 0) &&
                 (stn_otpr == null || stn_otpr.Length == 0) &&
                 (zd_nazn == null || zd_nazn.Length == 0) &&
                 (zd_otpr == null || zd_otpr.Length == 0) &&
                 (stn_name_otpr == null || stn_name_otpr.Length == 0) &&
                 (nom_osn_doc == null || nom_osn_doc.Length == 0) &&
                 (ser_osn_doc == null || ser_osn_doc.Length == 0));
        }
    }

    /// <summary>
    /// Language-specific station name for an OTPRDP record. It is written as the OTPRDP_LOC child
    /// through the LOCALIZATION field, and it holds a lang code next to stn_name_otpr.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("OTPRDP_LOC")]
    public class OTPR_DP_LOC_v1_12 : BaseOTPRTag_v1_12 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lang;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stn_name_otpr;
    }

    /// <summary>Гран. переход</summary>
    [XmlRoot("FRONTIER_MARK")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_FRONTIER_MARK_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Код перевозчика</summary>
        [XmlAttribute] public string carrier_kod;
        /// <summary>Название организации - перевозчик</summary>
        [XmlAttribute] public string carrier_name;
        /// <summary>Дата пересечения границы</summary>
        [XmlAttribute] public string cross_date;
        /// <summary>Направление</summary>
        [XmlAttribute] public string direction;
        /// <summary>Код ESR ближайшей от границы станции</summary>
        [XmlAttribute] public string esr;
        /// <summary>Название ESR ближайшей от границы станции</summary>
        [XmlAttribute] public string esr_name;
        /// <summary>Есть отметка о доп.платах?</summary>
        [XmlAttribute] public string f1;
        /// <summary>Норматив доп.пл. перевозчика</summary>
        [XmlAttribute] public string f2;
        /// <summary>Код з.д.</summary>
        [XmlAttribute] public string f3;
        /// <summary>Код e.д. страны назначения</summary>
        [XmlAttribute] public string f4;
        /// <summary>Код e.д. страны пересечения гр.</summary>
        [XmlAttribute] public string f5;
        /// <summary>Код железной дороги</summary>
        [XmlAttribute] public string zd_kod;

        /// <summary>Проверка пустых атрибутов</summary>
        public bool IsEmpty()
        {
            // All twelve attributes of FRONTIER_MARK are tested, f1 through f5 included. Only null
            // counts as unset here, so an empty string in any of them makes the result false.
            return esr == null &&
                esr_name == null &&
                zd_kod == null &&
                carrier_kod == null &&
                carrier_name == null &&
                cross_date == null &&
                direction == null &&
                f1 == null &&
                f2 == null &&
                f3 == null &&
                f4 == null &&
                f5 == null;
        }
    }

    /// <summary>Стыковой пункт</summary>
    [XmlRoot("JOINT")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_JOINT_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Администрация</summary>
        [XmlAttribute] public string admin;
        /// <summary>Дата пересечения границы</summary>
        [XmlAttribute] public string cross_time;
        /// <summary>Направление - входящая или исходящая</summary>
        [XmlAttribute] public string direction;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f1;
        /// <summary>Флаг неоплаченного формирования</summary>
        [XmlAttribute] public string f2;
        /// <summary>Флаг определения длинны состава</summary>
        [XmlAttribute] public string f3;
        /// <summary>Код населенного пункта (КАТО)</summary>
        [XmlAttribute] public string f4;
        /// <summary>Флаг заявленного вагонами</summary>
        [XmlAttribute] public string f5;
        /// <summary>Название порта</summary>
        [XmlAttribute] public string port_name;
        /// <summary>Код станции</summary>
        [XmlAttribute] public string stn;
        /// <summary>Название станции</summary>
        [XmlAttribute] public string stn_name;
        /// <summary>Код заявки / заказа</summary>
        [XmlAttribute] public string zd_kod;

        /// <summary>Локализация</summary>
        [XmlElement("JOINT_LOC")] public OTPR_JOINT_LOC_v1_12 LOCALIZATION;

        /// <summary>Направление</summary>
        public enum JOINT_DIRECTION
        {
            /// <summary>Исходящая</summary>
            LEAVE = 0,
            /// <summary>Входящая</summary>
            ENTER = 1
        }
    }

    /// <summary>Локализация стыкового пункта</summary>
    [XmlRoot("JOINT_LOC")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_JOINT_LOC_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Код языка</summary>
        [XmlAttribute] public string lang;
        /// <summary>Название станции</summary>
        [XmlAttribute] public string stn_name;
    }

    /// <summary>Информация об упаковке</summary>
    [XmlRoot("PAC")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PAC_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Количество пакетов</summary>
        [XmlAttribute] public string kol_pac;
        /// <summary>Вес места брутто</summary>
        [XmlAttribute] public string weight_place_br;
        /// <summary>Вес места нетто</summary>
        [XmlAttribute] public string weight_place_net;

        /// <summary>Проверка пустых атрибутов</summary>
        public bool IsEmpty()
        {
            // All three attributes are tested for null. An instance with kol_pac = "0" is not
            // empty, because the value is not parsed and only null counts as unset.
            return kol_pac == null && weight_place_br == null && weight_place_net == null;
        }
    }

    /// <summary>Отметка о фактическом прохождении перевозки (ЖР)</summary>
    [XmlRoot("PASS_MARK")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PASS_MARK_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Код перевозчика</summary>
        [XmlAttribute] public string carrier_kod;
        /// <summary>Название организации - перевозчик</summary>
        [XmlAttribute] public string carrier_name;
        /// <summary>Код ESR ближайшей от границы станции</summary>
        [XmlAttribute] public string esr;
        /// <summary>Название ESR ближайшей от границы станции</summary>
        [XmlAttribute] public string esr_name;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f1;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f2;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f3;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f4;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f5;
        /// <summary>Дата и время передачи вагонов</summary>
        [XmlAttribute] public string pass_date;
        /// <summary>Код железной дороги</summary>
        [XmlAttribute] public string zd_kod;

        /// <summary>Проверка пустых атрибутов</summary>
        public bool IsEmpty()
        {
            // Tests esr, esr_name, zd_kod, carrier_kod, carrier_name and pass_date, but not the
            // reserve fields f1 through f5. A PASS_MARK with only f1 set therefore reports itself
            // as empty.
            return esr == null &&
                esr_name == null &&
                zd_kod == null &&
                carrier_kod == null &&
                carrier_name == null &&
                pass_date == null;
        }
    }

    /// <summary>Плательщик - плата</summary>
    [XmlRoot("PAY")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PAY_v1_12 : BaseOTPRTag_v1_12, ITagPayInitializer
    {
        /// <summary>Код сбора</summary>
        [XmlAttribute] public string kod;
        /// <summary>Код услуги</summary>
        [XmlAttribute] public string podkod;
        /// <summary>Сумма</summary>
        [XmlAttribute] public string summa;
        /// <summary>Номерной знак документа подтверждающего оплату по налоговой накладной</summary>
        [XmlAttribute] public string nom_doc;
        /// <summary>Серия документа подтверждающего оплату по налоговой накладной</summary>
        [XmlAttribute] public string ser_doc;
        /// <summary>Дата документа подтверждающего оплату по налоговой накладной</summary>
        [XmlAttribute] public string date;
        /// <summary>Сумма НДС</summary>
        [XmlAttribute] public string nds;
        /// <summary>Станция</summary>
        [XmlAttribute] public string stn;
        /// <summary>Тип валюты</summary>
        [XmlAttribute] public string currency;
        /// <summary>Тип</summary>
        [XmlAttribute] public string type;
        /// <summary>Номер строки тарифа</summary>
        [XmlAttribute] public string tarif_pos_num;
        /// <summary>Отметка об автоматическом признании</summary>
        [XmlAttribute] public string pr_avt;
        /// <summary>Курс гривны к доллару США</summary>
        [XmlAttribute] public string r_uah_usd;
        /// <summary>Сумма начислений в гривне</summary>
        [XmlAttribute] public string sum_pay;
        /// <summary>Сумма начислений в долларах США</summary>
        [XmlAttribute] public string sum_usd;

        /// <summary>Типы НДС</summary>
        public enum TYPE
        {
            /// <summary>Без НДС</summary>
            WITHOUT_NDS = 0,
            /// <summary>С НДС</summary>
            WITH_NDS = 1,
            /// <summary>Сумма НДС для учета</summary>
            NDS_FOR_PAYMENT = 2,
            /// <summary>Итого НДС</summary>
            TOTAL_NDS = 3
        }

        /// <summary>Типы признака ручного/автоматического выставления тарифа</summary>
        public enum PR_AVT
        {
            /// <summary>Ручной</summary>
            MANUAL = 0,
            /// <summary>Автоматический</summary>
            AUTOMATIC = 1
        }

        /// <summary>Инициализация экземпляра класса</summary>
        public OTPR_PAY_v1_12() { }

        /// <summary>Инициализация экземпляра класса</summary>
        /// <param name="_kod">Код сбора</param>
        /// <param name="_podkod">Код услуги</param>
        public OTPR_PAY_v1_12(string _kod, string _podkod)
        {
            // Sets the same two fields that init sets. An instance made through the parameterless
            // constructor, as XmlSerializer makes it, can be given the same values later by
            // calling init.
            kod = _kod;
            podkod = _podkod;
        }

        /// <summary>Установка параметров платежа</summary>
        /// <param name="_code">Код</param>
        /// <param name="_subcode">Подкод</param>
        public void init(string _code, string _subcode)
        {
            // init overwrites kod and podkod only. summa, nds and every other field keep their
            // current values, so reusing an instance for another charge code carries over the
            // earlier amounts unless they are reset as well.
            kod = _code;
            podkod = _subcode;
        }
    }

    /// <summary>Начисление контейнера</summary>
    [XmlRoot("PAY_K")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PAY_K_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Код сбора</summary>
        [XmlAttribute] public string kod;
        /// <summary>Код признака услуги</summary>
        [XmlAttribute] public string podkod;
        /// <summary>Сумма</summary>
        [XmlAttribute] public string summa;
    }

    /// <summary>Начисление</summary>
    [XmlRoot("PAY_V")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PAY_V_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Код сбора</summary>
        [XmlAttribute] public string kod;
        /// <summary>Код признака услуги</summary>
        [XmlAttribute] public string podkod;
        /// <summary>Сумма</summary>
        [XmlAttribute] public string summa;
    }

    /// <summary>
    /// Record written as a PEREADR_INFO element, holding only string attributes. OTPR_ROUTE_v1_12
    /// holds one of these as its PEREADR_INFO child, and no element is written when that field is
    /// null.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("PEREADR_INFO")]
    public class OTPR_PEREADR_INFO_v1_12 : BaseOTPRTag_v1_12 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string date_nakaz;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string date_pereadr;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string distance;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f1;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f2;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f3;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f4;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f5;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nakaz;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nom_perv_doc;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ser_perv_doc;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type_pay_old;
    }

    /// <summary>Перегрузки вагонов</summary>
    [XmlRoot("PEREGR_V")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PEREGR_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Код ESR станции перегрузки</summary>
        [XmlAttribute] public string esr_per;
        /// <summary>Количество готовой продукции в местах</summary>
        [XmlAttribute] public string kol_devices;
        /// <summary>Количество пакетов</summary>
        [XmlAttribute] public string kol_packet;
        /// <summary>Количество мест</summary>
        [XmlAttribute] public string kol_pac;
        /// <summary>Номер перегрузки</summary>
        [XmlAttribute] public string nom_pereg;
        /// <summary>Масса</summary>
        [XmlAttribute] public string vesg;
    }

    /// <summary>Плательщик</summary>
    [XmlRoot("PL")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PL_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Расчетный счет</summary>
        [XmlAttribute] public string account;
        /// <summary>Адрес</summary>
        [XmlAttribute] public string adress;
        /// <summary>Банк</summary>
        [XmlAttribute] public string bank;
        /// <summary>Код перевозчика</summary>
        [XmlAttribute] public string carrier_kod;
        /// <summary>Перевозчик</summary>
        [XmlAttribute] public string carrier_name;
        /// <summary>Город</summary>
        [XmlAttribute] public string city;
        /// <summary>Валюта</summary>
        [XmlAttribute] public string currency;
        /// <summary>Дата договора с перевозчиком</summary>
        [XmlAttribute] public string date_carrier_dog;
        /// <summary>e-mail</summary>
        [XmlAttribute] public string email;
        /// <summary>Факс</summary>
        [XmlAttribute] public string fax;
        /// <summary>Код администрации</summary>
        [XmlAttribute] public string kod_adm;
        /// <summary>Код плательщика</summary>
        [XmlAttribute] public string kod_plat;
        /// <summary>МФО</summary>
        [XmlAttribute] public string mfo;
        /// <summary>Название плательщика</summary>
        [XmlAttribute] public string name_plat;
        /// <summary>Номер договора с перевозчиком</summary>
        [XmlAttribute] public string num_carrier_dog;
        /// <summary>Код по ОКПО</summary>
        [XmlAttribute] public string okpo;
        /// <summary>Код услуги</summary>
        [XmlAttribute] public string podkod_exp;
        /// <summary>Номер сектора расчета ж.д. сборов</summary>
        [XmlAttribute] public string sector_num;
        /// <summary>Тип плательщика</summary>
        [XmlAttribute] public string type;

        /// <summary>Локализация</summary>
        [XmlElement("PL_LOC")] public List<OTPR_PL_LOC_v1_12> LOCALIZATION;
        /// <summary>Начисление</summary>
        [XmlElement("PAY")] public List<OTPR_PAY_v1_12> PAYS;

        /// <summary>Типы плательщиков</summary>
        public enum TYPE
        {
            /// <summary> Отправитель </summary>
            DEPARTURE_PAYER = 0,
            /// <summary> Получатель</summary>
            ARRIVAL_PAYER = 1,
            /// <summary> Плательщик за перевозку по транзиту </summary>
            TRANSIT_PAYER = 2,
            /// <summary> Плательщик по прибытию, указанный при входе </summary>
            ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ = 3
        }

        /// <summary>Добавить платеж</summary>
        /// <param name="pay">Информация о платеже</param>
        public void AddPay(OTPR_PAY_v1_12 pay)
        {
            // A null pay is ignored without an error, and the list is left untouched, so PAYS is
            // not created just because of a null call.
            if (pay == null)
                return;
            // The list is created on first use. Until a pay is added, PAYS stays null and no PAY
            // elements are written. An instance read from XML that contains PAY elements already
            // has a filled list.
            if (PAYS == null)
                PAYS = new List<OTPR_PAY_v1_12>();
            // Appends without checking for duplicates. Adding the same object twice writes two
            // identical PAY elements.
            PAYS.Add(pay);
        }
    }

    /// <summary>Плательщик - локализация</summary>
    [XmlRoot("PL_LOC")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PL_LOC_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Адрес</summary>
        [XmlAttribute] public string adress;
        /// <summary>Код языка</summary>
        [XmlAttribute] public string lang;
        /// <summary>Название плательщика</summary>
        [XmlAttribute] public string name;

        /// <summary>Начисление</summary>
        [XmlElement("PAY")] public List<OTPR_PAY_v1_12> PAYS;
    }

    /// <summary>Продление</summary>
    [XmlRoot("PROLONGATION")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PROLONGATION_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Код перевозчика</summary>
        [XmlAttribute] public string carrier_kod;
        /// <summary>Перевозчик</summary>
        [XmlAttribute] public string carrier_name;
        /// <summary>Дата окончания задержки</summary>
        [XmlAttribute] public string date_end_delay;
        /// <summary>Дата начала задержки</summary>
        [XmlAttribute] public string date_start_delay;
        /// <summary>Код ESR станции</summary>
        [XmlAttribute] public string esr;
        /// <summary>Название станции</summary>
        [XmlAttribute] public string esr_name;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f1;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f2;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f3;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f4;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f5;
        /// <summary>Краткий код причины задержки</summary>
        [XmlAttribute] public string reason;
        /// <summary>Тип задержки</summary>
        [XmlAttribute] public string type;
        /// <summary>Комментарий</summary>
        [XmlAttribute] public string user_reason_name;
        /// <summary>Код железной дороги</summary>
        [XmlAttribute] public string zd_kod;
    }

    /// <summary>
    /// Record written as a REFUSE_EPD element with six string attributes. It has no helper methods
    /// and only the compiler-supplied constructor.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("REFUSE_EPD")]
    public class OTPR_REFUSE_EPD_v1_12 : BaseOTPRTag_v1_12 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string act_date;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string act_nom;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string esr;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string info;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string pib;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string rang;
    }

    /// <summary>Повторные документы</summary>
    [XmlRoot("REISSUE_INFO")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_REISSUE_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Дата отправления повторного документа</summary>
        [XmlAttribute] public string date_otpr;
        /// <summary>Номер повторного документа</summary>
        [XmlAttribute] public string doc_num;
        /// <summary>Серия повторного документа</summary>
        [XmlAttribute] public string doc_seria;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f1;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f2;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f3;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f4;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f5;

        /// <summary>Проверка пустых атрибутов</summary>
        public bool IsEmpty()
        {
            // All eight attributes, the reserve fields included, must be null for the result to be
            // true. An empty string counts as present.
            return date_otpr == null &&
                doc_seria == null &&
                doc_num == null &&
                f1 == null &&
                f2 == null &&
                f3 == null &&
                f4 == null &&
                f5 == null;
        }
    }

    /// <summary>Маршрут</summary>
    [XmlRoot("ROUTE")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_ROUTE_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f1;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f2;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f3;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f4;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f5;
        /// <summary>Индекс</summary>
        [XmlAttribute] public string index;
        /// <summary>Название станции отправления</summary>
        [XmlAttribute] public string name_from;
        /// <summary>Название станции назначения</summary>
        [XmlAttribute] public string name_to;
        /// <summary>Железная дорога отправления</summary>
        [XmlAttribute] public string rw_from;
        /// <summary>Железная дорога назначения</summary>
        [XmlAttribute] public string rw_to;
        /// <summary>Код станции отправления</summary>
        [XmlAttribute] public string stn_from;
        /// <summary>Код станции назначения</summary>
        [XmlAttribute] public string stn_to;
        /// <summary>Код железной дороги назначения</summary>
        [XmlAttribute] public string zd_nazn;
        /// <summary>Код железной дороги отправления</summary>
        [XmlAttribute] public string zd_otpr;

        /// <summary>Стыковые пункты</summary>
        [XmlElement("JOINT")] public List<OTPR_JOINT_v1_12> JOINTS;
        /// <summary>Информация о переадресации</summary>
        [XmlElement("PEREADR_INFO")] public OTPR_PEREADR_INFO_v1_12 PEREADR_INFO;
        /// <summary>Локализация</summary>
        [XmlElement("ROUTE_LOC")] public OTPR_ROUTE_LOC_v1_12 LOCALIZATION;
    }

    /// <summary>Локализация маршрута</summary>
    [XmlRoot("ROUTE_LOC")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_ROUTE_LOC_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Код языка</summary>
        [XmlAttribute] public string lang;
        /// <summary>Название станции отправления</summary>
        [XmlAttribute] public string name_from;
        /// <summary>Название станции назначения</summary>
        [XmlAttribute] public string name_to;
    }

    /// <summary>
    /// Record written as a RW_STAT element. It has the same three attributes as the SEND_STAT and
    /// COM_COND elements, code, param and param_de, but only a parameterless constructor, so
    /// callers set the fields one by one.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("RW_STAT")]
    public class OTPR_RW_STATMENT_v1_12 : BaseOTPRTag_v1_12 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string param;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string param_de;

        /// <summary>
        /// A public parameterless constructor that XmlSerializer can use to create instances.
        /// </summary>
        public OTPR_RW_STATMENT_v1_12() {
        }
    }

    /// <summary>
    /// Record written as a SCHEMA element with two string attributes, together with a nested enum.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("SCHEMA")]
    public class OTPR_SCHEMA_v1_12 : BaseOTPRTag_v1_12 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string carry_sch;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string pr_sch;

        /// <summary>
        /// Nested types are not serialized, and pr_sch is a string, so nothing here converts
        /// between the enum and the attribute. The enum's numbering starts at 1, unlike the enums
        /// in OTPR_PAY_v1_12, which start at 0.
        /// </summary>
        public enum KIND_PR_SHC
        {
            MANUAL = 1,

            AUMOMATIC = 2,
        }
    }

    /// <summary>
    /// Record written as a SENDER_DOC element. It has three constructors that fill growing sets of
    /// its fields.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("SENDER_DOC")]
    public class OTPR_SENDER_DOC_v1_12 : BaseOTPRTag_v1_12 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string description;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string doc_date;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string doc_num;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string doc_type;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string doc_type_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f1;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f2;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f3;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f4;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f5;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string kod_zd_use;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string kol;

        /// <summary>
        /// The parameterless constructor has to be written out because the class declares other
        /// constructors; without it, XmlSerializer could not create instances of this class.
        /// </summary>
        public OTPR_SENDER_DOC_v1_12() {
        }

        /// <summary>
        /// Sets only id and description. The other fields stay null and are left out of the XML.
        /// </summary>
        public OTPR_SENDER_DOC_v1_12(string _id, string _desc) {
            this.id = _id;
            this.description = _desc;
        }

        /// <summary>
        /// Sets eight fields from the arguments, in their stated order. f1 through f5 stay null.
        /// </summary>
        public OTPR_SENDER_DOC_v1_12(string _id, string _desc, string _doc_date, string _doc_num, string _doc_type, string _doc_type_name, string _kod_zd_use, string _kol) {
            this.id = _id;
            this.description = _desc;
            this.doc_date = _doc_date;
            this.doc_num = _doc_num;
            this.doc_type = _doc_type;
            this.doc_type_name = _doc_type_name;
            this.kod_zd_use = _kod_zd_use;
            this.kol = _kol;
        }
    }

    /// <summary>
    /// Record written as a SEND_STAT element with code, param and param_de attributes.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("SEND_STAT")]
    public class OTPR_SENDER_STATMENT_v1_12 : BaseOTPRTag_v1_12 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string param;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string param_de;

        /// <summary>
        /// Kept next to the three-argument constructor so that XmlSerializer still finds a public
        /// parameterless one.
        /// </summary>
        public OTPR_SENDER_STATMENT_v1_12() {
        }

        /// <summary>
        /// Copies the three arguments as given. A null argument simply leaves that attribute out of
        /// the XML.
        /// </summary>
        public OTPR_SENDER_STATMENT_v1_12(string _code, string _param, string _param_de) {
            this.code = _code;
            this.param = _param;
            this.param_de = _param_de;
        }
    }

    /// <summary>
    /// Record written as a SHTEMPEL element with eight string attributes and no helper methods.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("SHTEMPEL")]
    public class OTPR_SHTEMPEL_v1_12 : BaseOTPRTag_v1_12 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string column_num;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f1;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f2;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f3;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f4;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f5;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string info_sht;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nom_sht;
    }

    /// <summary>Специальные условия перевозки</summary>
    [XmlRoot("SPEC_COND")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_SPEC_COND_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Код специального условия</summary>
        [XmlAttribute] public string code;
        /// <summary>Значение</summary>
        [XmlAttribute] public string val;
        /// <summary>Наименование металлолома</summary>
        [XmlAttribute] public string name_metal;
        /// <summary>Наименование значения</summary>
        [XmlAttribute] public string name_val;

        /// <summary>Инициализация экземпляра класса</summary>
        public OTPR_SPEC_COND_v1_12() { }

        /// <summary>Инициализация экземпляра класса</summary>
        /// <param name="_code">Код</param>
        /// <param name="_val">Значение</param>
        /// <param name="_name">Наименование (в каноническом документе не хранится)</param>
        /// <param name="_name_metal">Наименование металлолома</param>
        /// <param name="_name_val">Наименование значения</param>
        public OTPR_SPEC_COND_v1_12(string _code, string _val, string _name, string _name_metal, string _name_val)
        {
            // Only the four named fields are assigned, code and val first and then name_metal and
            // name_val. No other field of the instance is touched.
            code = _code;
            val = _val;
            name_metal = _name_metal;
            name_val = _name_val;
        }
    }

    /// <summary>
    /// Record written as a TAKS element with five string attributes. Three nested enums sit beside
    /// these attributes, and nothing here converts between them.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("TAKS")]
    public class OTPR_TAKS_v1_12 : BaseOTPRTag_v1_12 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string coeff_mode;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string coeff_type;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string coeff_value;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string iskl_mode;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string iskl_tar;

        /// <summary>
        /// Numbered from 1, like KIND_PR_SHC. The coeff_mode attribute is a string, so this enum is
        /// not written by XmlSerializer.
        /// </summary>
        public enum COEFF_MODE
        {
            MANUAL = 1,

            AUTOMATIC = 2,
        }

        /// <summary>
        /// Three coefficient kinds numbered 1 to 3. coeff_type is kept as a string with no link to
        /// these values in this class.
        /// </summary>
        public enum COEFF_TYPE
        {

            COEFF_TYPE1_DISCOUNT_BY_OPERATOR = 1,

            COEFF_TYPE2_BY_CARGO = 2,

            COEFF_TYPE3_UP_DOWN = 3,
        }

        /// <summary>
        /// Same numbering as COEFF_MODE: MANUAL is 1 and AUTOMATIC is 2.
        /// </summary>
        public enum ISKL_MODE
        {

            MANUAL = 1,

            AUTOMATIC = 2,
        }
    }

    /// <summary>
    /// Record written as a TEXT element holding text and reference attributes, with an IsEmpty test
    /// over most of them.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("TEXT")]
    public class OTPR_TEXT_v1_12 : BaseOTPRTag_v1_12 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string branch;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string calc_reason;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string carrier_from;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string create_place;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string create_place_de;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string date_permit;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string doc_grot;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f1;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f2;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f3;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f4;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f5;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string loader_fio;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string loader_position;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string marks;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string marks_gr;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string mount_chapter;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string mount_para;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name_gr;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name_tov;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nom_dog;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nom_gr;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nom_permit;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ot_tam;

        /// <summary>
        /// outside_payer_code and outside_payer_name are not tested by IsEmpty.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string outside_payer_code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string outside_payer_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string rw_mark;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string rw_note;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string rwc_doc_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sender_note;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sing;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stn_accum;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stn_name_accum;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string trans_plan;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string zayava;

        /// <summary>
        /// Returns true when every tested field is null. It leaves out f1 through f5,
        /// outside_payer_code and outside_payer_name, so a TEXT record holding only an outside
        /// payer still reports itself as empty.
        /// </summary>
        public bool IsEmpty() {

            // Null-only test: marks = "" counts as present and makes the result false.
            return
            this.branch == null &&
            this.carrier_from == null &&
            this.create_place == null &&
            this.create_place_de == null &&
            this.date_permit == null &&
            this.doc_grot == null &&
            this.loader_fio == null &&
            this.loader_position == null &&
            this.name_gr == null &&
            this.name_tov == null &&
            this.nom_dog == null &&
            this.nom_gr == null &&
            this.marks == null &&
            this.marks_gr == null &&
            this.mount_para == null &&
            this.mount_chapter == null &&
            this.nom_permit == null &&
            this.rw_mark == null &&
            this.rw_note == null &&
            this.rwc_doc_name == null &&
            this.sender_note == null &&
            this.sing == null &&
            this.stn_accum == null &&
            this.stn_name_accum == null &&
            this.zayava == null &&
            this.ot_tam == null &&
            this.trans_plan == null &&
            this.calc_reason == null;
        }
    }

    /// <summary>
    /// Record written as a TOOLS element with a single ves_tools attribute. OTPR_WAGON_v1_12 holds
    /// one of these in its TOOLS field, and no element is written when that field is null.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("TOOLS")]
    public class OTPR_TOOLS_v1_12 : BaseOTPRTag_v1_12 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ves_tools;

        /// <summary>
        /// A public parameterless constructor for XmlSerializer.
        /// </summary>
        public OTPR_TOOLS_v1_12() {
        }
    }

    /// <summary>Единица подвижного состава (Вагон, контейнер, цистерна и т.д.)</summary>
    [XmlRoot("VAGON")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_WAGON_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Расчетный вес</summary>
        [XmlAttribute] public string calc_weight;
        /// <summary>Двойная операция</summary>
        [XmlAttribute] public string double_oper;
        /// <summary>Дата акцизной накладной</summary>
        [XmlAttribute] public string excise_date;
        /// <summary>Код ЕДРПОУ по акцизной накладной</summary>
        [XmlAttribute] public string excise_edrpou;
        /// <summary>Номер акцизной накладной</summary>
        [XmlAttribute] public string excise_num;
        /// <summary>ЭТСНГ (до 07.01.2006)</summary>
        [XmlAttribute] public string etsng_old;
        /// <summary>Номер аукциона</summary>
        [XmlAttribute] public string f1;
        /// <summary>Доп.код по ЭТСНГ</summary>
        [XmlAttribute] public string f2;
        /// <summary>Габарит по грузу</summary>
        [XmlAttribute] public string f3;
        /// <summary>Габарит (старый вариант)</summary>
        [XmlAttribute] public string f4;
        /// <summary>Сборный груз</summary>
        [XmlAttribute] public string f5;
        /// <summary>ГНГ (до 07.01.2006)</summary>
        [XmlAttribute] public string gng_old;
        /// <summary>Грузоподъемность</summary>
        [XmlAttribute] public string gruzp;
        /// <summary>Признак снятия</summary>
        [XmlAttribute] public string is_removed;
        /// <summary>Код админ-ты получателя</summary>
        [XmlAttribute] public string kod_adm;
        /// <summary>Код собственника</summary>
        [XmlAttribute] public string kod_firm_owner;
        /// <summary>Количество проводников</summary>
        [XmlAttribute] public string kol_conductor;
        /// <summary>Количество осей</summary>
        [XmlAttribute] public string kol_os;
        /// <summary>Оператор</summary>
        [XmlAttribute] public string name_firm_operator;
        /// <summary>Собственник</summary>
        [XmlAttribute] public string name_firm_owner;
        /// <summary>Арендатор</summary>
        [XmlAttribute] public string name_firm_renter;
        /// <summary>Негабарит до 1-го габарита</summary>
        [XmlAttribute] public string negab_do;
        /// <summary>Негабарит РС</summary>
        [XmlAttribute] public string negab_rs;
        /// <summary>Негабарит по оси В</summary>
        [XmlAttribute] public string negab_v;
        /// <summary>Номер рефконтейнера</summary>
        [XmlAttribute] public string nom_ref;
        /// <summary>Номер вагона</summary>
        [XmlAttribute] public string nomer;
        /// <summary>Номер ОПУС</summary>
        [XmlAttribute] public string opus_num;
        /// <summary>Остаточное давление</summary>
        [XmlAttribute] public string ostat_davl;
        /// <summary>Дата слива</summary>
        [XmlAttribute] public string pour_off_date;
        /// <summary>Признак собственности</summary>
        [XmlAttribute] public string pr_sobst;
        /// <summary>Признак замены вагона</summary>
        [XmlAttribute] public string pr_zam;
        /// <summary>Условие перевозки - проведен ЦАВ</summary>
        [XmlAttribute] public string promoted_by;
        /// <summary>Масса снятого груза</summary>
        [XmlAttribute] public string remove_weight;
        /// <summary>Род вагона</summary>
        [XmlAttribute] public string rod_vag;
        /// <summary>Вес роликовой колесной пары</summary>
        [XmlAttribute] public string roller_weight;
        /// <summary>Название собственника</summary>
        [XmlAttribute] public string sobst_name;
        /// <summary>Состояние цистерны</summary>
        [XmlAttribute] public string tank_state;
        /// <summary>Уточненная тара</summary>
        [XmlAttribute] public string u_tara;
        /// <summary>Использование вагонов</summary>
        [XmlAttribute] public string use;
        /// <summary>Признак ВУ-45</summary>
        [XmlAttribute] public string usl_tip;
        /// <summary>Вес тары ж.д. вагона</summary>
        [XmlAttribute] public string ves_tary_arc;
        /// <summary>Проверенный вес тары ж.д. вагона</summary>
        [XmlAttribute] public string ves_tary_checked;
        /// <summary>Код заявки (заказа на перевозку)</summary>
        [XmlAttribute] public string zd_kod;

        /// <summary>Груз</summary>
        [XmlElement("COLLECT_V")] public List<OTPR_COLLECT_V_v1_12> CARGOS;
        /// <summary>Тариф по позиции</summary>
        [XmlElement("PAY_V")] public List<OTPR_PAY_V_v1_12> PAYS;
        /// <summary>Перегрузка вагона</summary>
        [XmlElement] public OTPR_PEREGR_v1_12 PEREGR_V;
        /// <summary>Принадлежности авторефрижераторного подвижного состава</summary>
        [XmlElement("TOOLS")] public OTPR_TOOLS_v1_12 TOOLS;
        /// <summary>Зав.пломба вагона (Вагон = 1)</summary>
        [XmlElement("ZPU_V")] public List<OTPR_ZPU_V_v1_12> ZPUS;
    }

    /// <summary>Запорно-пломбировочное устройство</summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_ZPU_v1_12 : BaseOTPRTag_v1_12
    {
        /// <summary>Код ESR станции наложения ЗПУ</summary>
        [XmlAttribute] public string esr_zpu;
        /// <summary>Номер ЗПУ</summary>
        [XmlAttribute] public string nom_zpu;
        /// <summary>Собственник ЗПУ</summary>
        [XmlAttribute] public string sobst_zpu;
        /// <summary>Код железной дороги</summary>
        [XmlAttribute] public string zd_kod;
        /// <summary>Тип ЗПУ</summary>
        [XmlAttribute] public string zpu;
    }

    /// <summary>ЗПУ - контейнер</summary>
    [XmlRoot("ZPU_K")]
    public class OTPR_ZPU_K_v1_12 : OTPR_ZPU_v1_12 { }

    /// <summary>ЗПУ - вагон</summary>
    [XmlRoot("ZPU_V")]
    public class OTPR_ZPU_V_v1_12 : OTPR_ZPU_v1_12 { }
}
