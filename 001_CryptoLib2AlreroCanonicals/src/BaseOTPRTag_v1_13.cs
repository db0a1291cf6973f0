/*
 * Defines XML-serializable tag classes for a shipment document format at level 1.13, plus a
 * reflection helper that calls a method overload chosen from runtime argument values. Every tag
 * class derives from BaseOTPRTag_v1_13. Its Serialize method picks a default namespace from the
 * exact runtime type, gets a serializer from XmlParser.GetXmlSerializer and returns the bytes
 * written to a memory stream. Tag classes map public string fields to XML attributes and child
 * objects or lists to nested elements, so a wagon, container or route tree is written in one call
 * from its root. A few tags add Compare or IsEmpty checks over their attribute values.
 * OverloadDispatcher stands apart from the tags: it resolves a method by name through reflection
 * and uses a separate search when some arguments are null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using System.Linq;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    #region Overload methods

    /// <summary>
    /// Resolves overloads at run time from argument values, for callers that hold only object-typed
    /// arguments but need the same-named method whose parameter types fit them.
    /// </summary>
    public class OverloadDispatcher
    {
        /// <summary>
        /// Looks up methodName on typeof(T), the compile-time type and not the runtime type of
        /// target, then invokes it with args. A null target selects static methods and a non-null
        /// target selects instance methods; public and non-public methods are both searched. For
        /// example, Dispatch(obj, "Add", "x", 5) asks for Add(string, int), while Dispatch(obj,
        /// "Add", "x", null) goes through the null-aware search instead. The return value is
        /// whatever Invoke returns: boxed for value types and null for void methods.
        /// </summary>
        public static object Dispatch<T>(T target, string methodName, params object[] args) where T : class
        {
            // A null params array, as when a single untyped null is passed in place of the array,
            // is treated as no arguments, so the lookup asks for a parameterless overload.
            if (args == null) { args = new object[0]; }

            // A null argument gets a null slot in this array, because a null has no runtime type
            // to match against.
            Type[] types = GetTypes(args);

            // The static or instance choice depends only on whether target is null, so an instance
            // method can be reached only with a non-null target.
            BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.NonPublic | ((target != null) ? BindingFlags.Instance : BindingFlags.Static);

            // Type.GetMethod cannot take null entries in its type array, so any null argument
            // sends the lookup to FindMethodForNullArgs. Otherwise the default binder matches the
            // runtime types, which also accepts parameters declared as base or interface types.
            MethodInfo targetMethod = types.Contains(null) ? FindMethodForNullArgs(typeof(T), methodName, bindingFlags, types) : typeof(T).GetMethod(methodName, bindingFlags, null, types, null);

            // Both lookup paths report failure as null. The message gives only the argument count,
            // not the argument types.
            if (targetMethod == null) { throw new InvalidOperationException(string.Format("Can't match overloaded method '{0}.{1}' with specified '{2}' parameter(s)", typeof(T).Name, methodName, args.Length)); }

            // An exception thrown inside the invoked method reaches the caller wrapped in
            // TargetInvocationException.
            return targetMethod.Invoke(target, args);
        }

        /// <summary>
        /// Scans every method found with the given flags and keeps those whose name and parameter
        /// count match and whose every parameter accepts its argument. A null slot fits a reference
        /// type or a Nullable&lt;T&gt;; a typed slot must be assignable to the parameter type. With
        /// overloads M(string) and M(int?), a single null argument fits both, so the result is null
        /// rather than a guess.
        /// </summary>
        private static MethodInfo FindMethodForNullArgs(Type type, string methodName, BindingFlags bindingFlags, Type[] types)
        {
            MethodInfo[] matches = type.GetMethods(bindingFlags).Where(m => m.Name == methodName && m.GetParameters().Length == types.Length
                && m.GetParameters().Select((p, i) => types[i] == null
                    ? (!p.ParameterType.IsValueType || Nullable.GetUnderlyingType(p.ParameterType) != null)
                    : p.ParameterType.IsAssignableFrom(types[i])).All(b => b)).ToArray();

            // Only a unique candidate is returned. Zero or several matches both yield null, which
            // Dispatch turns into InvalidOperationException.
            return (matches.Length == 1) ? matches[0] : null;
        }

        /// <summary>
        /// Produces one entry per argument, in the same order. Each entry is the argument's exact
        /// runtime type, or null for a null argument, and an empty array yields an empty result. A
        /// null array throws here, which Dispatch rules out before calling.
        /// </summary>
        public static Type[] GetTypes(object[] args)
        {
            Type[] types = new Type[args.Length];

            for (int i = 0; i < types.Length; i++)
            {
                types[i] = (args[i] != null) ? args[i].GetType() : null;
            }

            return types;
        }
    }
    #endregion
    /// <summary>
    /// Common base for every tag, so any element can be serialized on its own as well as a full
    /// document; the base holds no data itself.
    /// </summary>
    public abstract class BaseOTPRTag_v1_13
    {
        /// <summary>
        /// Writes the current object as an indented XML document with a declaration, encoded with
        /// the caller's encoding, and returns the bytes held in the memory stream.
        /// </summary>
        public byte[] Serialize(Encoding encoding)
        {
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();

            // Keeps its initial value for every runtime type not matched below, which includes
            // each element-level tag in this file, such as CARRIER or VAGON.
            string attributeValue = "";

            // Matching uses exact type equality, so a subclass of one of these document types
            // would not receive its parent's namespace.
            if (this.GetType() == typeof(OTPR_As_AcceptedDoc_v1_13))
                attributeValue = "uz:rwc:document:accepted:1.13";
            else if (this.GetType() == typeof(OTPR_As_ProjectDoc_v1_13))
                attributeValue = "uz:rwc:document:project:1.13";
            else if (this.GetType() == typeof(OTPR_As_ResendDoc_v1_13))
                attributeValue = "uz:rwc:document:resend:1.13";
            else if (this.GetType() == typeof(OTPR_As_ReviewedDoc_v1_13))
                attributeValue = "uz:rwc:document:reviewed:1.13";
            else if (this.GetType() == typeof(OTPR_As_ArrivedDoc_v1_13))
                attributeValue = "uz:rwc:document:arrived:1.13";
            else if (this.GetType() == typeof(OTPR_As_UncreditedDoc_v1_13))
                attributeValue = "uz:rwc:document:uncredited:1.13";
            else if (this.GetType() == typeof(OTPR_As_ForeignDoc_v1_13))
                attributeValue = "uz:rwc:document::foreign:1.13";
            else if (this.GetType() == typeof(OTPR_As_EnteredDoc_v1_13))
                attributeValue = "uz:rwc:document::entered:1.13";
            else if (this.GetType() == typeof(OTPR_As_ExitedDoc_v1_13))
                attributeValue = @"uz:rwc_document::exited:1.13";

            // Registered under the empty prefix, the chosen value becomes the default namespace
            // mapping handed to the serializer.
            namespaces.Add("", attributeValue);

            // Each call builds fresh settings and a fresh namespace table, so Serialize keeps no
            // state between calls.
            XmlWriterSettings settings = new XmlWriterSettings();

            // Changing Indent or the encoding changes the returned bytes even when the object's
            // data is the same.
            settings.Indent = true;
            settings.OmitXmlDeclaration = false;
            settings.Encoding = encoding;

            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(memoryStream, settings))
                {
                    Type type = this.GetType();

                    // The serializer is requested for the runtime type, so a derived class is
                    // written with its own XmlRoot name and its own fields.
                    XmlSerializer serializer = XmlParser.GetXmlSerializer(this.GetType(), null);
                    // Passing namespaces makes the serializer use this mapping in place of its
                    // default xsi and xsd prefix declarations.
                    serializer.Serialize(xmlWriter, this, namespaces);

                    return memoryStream.ToArray();
                }
            }
        }
    }

    /// <summary>
    /// CARRIER element holding the carrier code and name plus entry and exit station data. All
    /// values are kept as text, so no format check happens on read or write, and a null field is
    /// left out of the element.
    /// </summary>
    [XmlRoot("CARRIER")]
    public class OTPR_CARRIER_v1_13 : BaseOTPRTag_v1_13
    {
        [XmlAttribute]
        public string address;

        [XmlAttribute]
        public string f1;

        [XmlAttribute]
        public string f2;

        [XmlAttribute]
        public string f3;

        /// <summary>
        /// Код станції, на якій договір на переробку набуває чинності
        /// <OTPR_As_EnteredDoc_v1_13>
        /// </summary>
        [XmlAttribute]
        public string esr_in;

        /// <summary> 
        /// Назва станції, на якій договір на переробку набуває чинності
        /// <OTPR_As_EnteredDoc_v1_13>
        /// </summary> 
        [XmlAttribute]
        public string esr_name_in;

        /// <summary> 
        /// Назва станції, на якій договір на переробку діє до моменту передачі на іншу станцію
        /// (на наступні згідно маршруту) у разі натурної передачі документів, або до моменту закінчення
        /// роботи вагонів за габаритом «С», у разі електронної передачі;
        /// <OTPR_As_ExitedDoc_v1_13>
        /// </summary>
        [XmlAttribute]
        public string esr_name_out;

        /// <summary> 
        /// Код станції, на якій договір на переробку діє до моменту передачі на іншу
        /// станцію (на наступні згідно маршруту) у разі натурної передачі документів, або до моменту закінчення
        /// роботи вагонів за габаритом «С», у разі електронної передачі;
        /// <OTPR_As_ExitedDoc_v1_13>
        /// </summary>
        [XmlAttribute]
        public string esr_out;

        /// <summary> 
        /// Код перевізника
        /// </summary>
        [XmlAttribute]
        public string kod;

        /// <summary>
        /// Найменування перевізника
        /// </summary>
        [XmlAttribute]
        public string name;

        /// <summary>
        /// Код дирекції (залізниці)
        /// </summary>
        [XmlAttribute]
        public string sector_num;

        [XmlAttribute]
        public string status;

        [XmlAttribute]
        public string zd_kod_in;

        /// <summary>
        /// Код залізниці
        /// <OTPR_As_ExitedDoc_v1_13>
        /// </summary>
        [XmlAttribute]
        public string zd_kod_out;
    }

    /// <summary>
    /// CLIENT element holding party details as attributes, plus any number of CLIENT_LOC children
    /// written as repeated sibling elements without a wrapper.
    /// </summary>
    [XmlRoot("CLIENT")]
    public class OTPR_CLIENT_v1_13 : BaseOTPRTag_v1_13
    {
        [XmlAttribute]
        public string account;

        [XmlAttribute]
        public string adress;

        [XmlAttribute]
        public string bank;

        [XmlAttribute]
        public string business_unit_num;

        [XmlAttribute]
        public string carrier_kod;

        [XmlAttribute]
        public string carrier_name;

        [XmlAttribute]
        public string city;

        [XmlAttribute]
        public string email;

        [XmlAttribute]
        public string fax;

        [XmlAttribute]
        public string kod;

        [XmlAttribute]
        public string mfo;

        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string nds_pay_code;

        [XmlAttribute]
        public string okpo;

        [XmlAttribute]
        public string phone;

        [XmlAttribute]
        public string representative_pib;

        [XmlAttribute]
        public string type;

        [XmlElement("CLIENT_LOC")]
        public List<OTPR_CLIENT_LOC_v1_13> CLIENT_LOC;

        /// <summary>
        /// Value equality used in place of Equals. The result is false for a null argument. Then
        /// the localized entries must be present on both sides or absent on both, with equal
        /// counts, and must match pairwise in order. Finally all 17 attributes must match by
        /// ordinal, case-sensitive comparison. A null list and an empty list count as different,
        /// while two null values in the same attribute count as equal.
        /// </summary>
        public bool Compare(OTPR_CLIENT_v1_13 client)
        {
            if (client == null)
                return false;

            if ((CLIENT_LOC != null && client.CLIENT_LOC == null) ||
                (CLIENT_LOC == null && client.CLIENT_LOC != null))
                return false;
            else if (CLIENT_LOC != null && client.CLIENT_LOC != null)
            {
                if (CLIENT_LOC.Count != client.CLIENT_LOC.Count)
                    return false;
                // Order matters: the same two localizations listed in swapped order make the
                // clients unequal.
                for (int i = 0; i < CLIENT_LOC.Count; i++)
                {
                    if (!CLIENT_LOC[i].Compare(client.CLIENT_LOC[i]))
                        return false;
                }
            }

            return
                this.account == client.account &&
                this.adress == client.adress &&
                this.bank == client.bank &&
                this.business_unit_num == client.business_unit_num &&
                this.carrier_kod == client.carrier_kod &&
                this.carrier_name == client.carrier_name &&
                this.city == client.city &&
                this.email == client.email &&
                this.fax == client.fax &&
                this.kod == client.kod &&
                this.mfo == client.mfo &&
                this.name == client.name &&
                this.nds_pay_code == client.nds_pay_code &&
                this.okpo == client.okpo &&
                this.phone == client.phone &&
                this.representative_pib == client.representative_pib &&
                this.type == client.type;
        }
    }

    /// <summary>
    /// Localized address and name of a client, tagged with lang.
    /// </summary>
    [XmlRoot("CLIENT_LOC")]
    public class OTPR_CLIENT_LOC_v1_13 : BaseOTPRTag_v1_13
    {

        [XmlAttribute]
        public string adress;

        [XmlAttribute]
        public string lang;

        [XmlAttribute]
        public string name;

        /// <summary>
        /// True only when client_loc is non-null and adress, lang and name all match by ordinal
        /// string comparison; null matches null.
        /// </summary>
        public bool Compare(OTPR_CLIENT_LOC_v1_13 client_loc)
        {
            if (client_loc == null)
                return false;
            return
                this.adress == client_loc.adress &&
                this.lang == client_loc.lang &&
                this.name == client_loc.name;
        }
    }

    /// <summary>
    /// EORDER element carrying a single load_num attribute.
    /// </summary>
    [XmlRoot("EORDER")]
    public class OTPR_EORDER_v1_13 : BaseOTPRTag_v1_13
    {
        [XmlAttribute]
        public string load_num;

        /// <summary>
        /// Reports empty when load_num is null or zero-length; a whitespace-only value counts as
        /// present.
        /// </summary>
        public bool IsEmpty()
        {
            if (string.IsNullOrEmpty(this.load_num))
                return true;

            return false;
        }
    }

    //Дополнительные сведения
    [XmlRoot("FORWARD_PAY")]
    public class OTPR_FDOC_FORWARD_PAY_v1_13 : BaseOTPRTag_v1_13
    {

        [XmlAttribute]
        public string code;

        [XmlAttribute]
        public string currency;

        [XmlAttribute]
        public string doc_date;

        [XmlAttribute]
        public string doc_num;

        [XmlAttribute]
        public string nds;

        [XmlAttribute]
        public string subcode;

        [XmlAttribute]
        public string sum;
    }

    //Данные о сверхнормативном грузе
    [XmlRoot("SURPLUS")]
    public class OTPR_FDOC_SURPLUS_v1_13 : BaseOTPRTag_v1_13
    {

        [XmlAttribute]
        public string doc_date;

        [XmlAttribute]
        public string doc_num;

        [XmlAttribute]
        public string surplus_count;

        [XmlAttribute]
        public string surplus_date;

        [XmlAttribute]
        public string surplus_weight;

        [XmlAttribute]
        public string wagon_num;
    }

    /// <summary>
    /// FORWARD_SURPLUS has the same surplus attributes as SURPLUS minus wagon_num. It hangs
    /// directly under a wagon, whereas SURPLUS sits inside a forwarding document.
    /// </summary>
    [XmlRoot("FORWARD_SURPLUS")]
    public class OTPR_VAGON_FORWARD_SURPLUS_v1_13 : BaseOTPRTag_v1_13
    {
        [XmlAttribute]
        public string doc_date;

        [XmlAttribute]
        public string doc_num;

        [XmlAttribute]
        public string surplus_count;

        [XmlAttribute]
        public string surplus_date;

        [XmlAttribute]
        public string surplus_weight;
    }

    //Квитанция на получение
    [XmlRoot("REVIEWED")]
    public class OTPR_FDOC_REVIEWED_v1_13 : BaseOTPRTag_v1_13
    {

        [XmlAttribute]
        public string apartam;

        [XmlAttribute]
        public string arrival_date;

        [XmlAttribute]
        public string city;


        [XmlAttribute]
        public string date_sign;

        [XmlAttribute]
        public string delivery_date;

        [XmlAttribute]
        public string enotification;

        [XmlAttribute]
        public string house;

        [XmlAttribute]
        public string passp_num;

        [XmlAttribute]
        public string passp_ser;

        [XmlAttribute]
        public string signer;

        [XmlAttribute]
        public string street;

        [XmlAttribute]
        public string surplus_doc_date;

        [XmlAttribute]
        public string surplus_doc_num;

        [XmlAttribute]
        public string uncredited_cashier;

        [XmlAttribute]
        public string uncredited_date;

        [XmlAttribute]
        public string warrant_date;

        [XmlAttribute]
        public string warrant_num;

        [XmlAttribute]
        public string warrant_type;
    }

    //Сопроводительный документ
    [XmlRoot("FORWARD_DOC")]
    public class OTPR_VAGON_FORWARD_DOC_v1_13 : BaseOTPRTag_v1_13
    {

        [XmlAttribute]
        public string act_adm;

        [XmlAttribute]
        public string act_carrier_code;

        [XmlAttribute]
        public string act_carrier_name;

        [XmlAttribute]
        public string act_date;

        [XmlAttribute]
        public string act_emr;

        [XmlAttribute]
        public string act_num;

        [XmlAttribute]
        public string act_reason;

        [XmlAttribute]
        public string doc_date;

        [XmlAttribute]
        public string doc_num;

        /// <summary>
        /// Each of these child elements is optional: a null reference produces no FORWARD_PAY,
        /// REVIEWED or SURPLUS element.
        /// </summary>
        [XmlElement("FORWARD_PAY")]
        public OTPR_FDOC_FORWARD_PAY_v1_13 FORWARD_PAY;

        [XmlElement("REVIEWED")]
        public OTPR_FDOC_REVIEWED_v1_13 REVIEWED;

        [XmlElement("SURPLUS")]
        public OTPR_FDOC_SURPLUS_v1_13 SURPLUS;
    }

    /// <summary>
    /// VAGON element: one wagon with its own attributes and nested COLLECT_V cargo, PAY_V, ZPU_V,
    /// TOOLS, PEREGR_V, FORWARD_DOC and FORWARD_SURPLUS elements.
    /// </summary>
    [XmlRoot("VAGON")]
    public class OTPR_WAGON_v1_13 : BaseOTPRTag_v1_13
    {
        [XmlAttribute]
        public string auction_num;

        [XmlAttribute]
        public string calc_weight;

        [XmlAttribute]
        public string double_oper;

        [XmlAttribute]
        public string edrpou_firm_operator;

        [XmlAttribute]
        public string edrpou_firm_owner;

        [XmlAttribute]
        public string edrpou_firm_renter;

        [XmlAttribute]
        public string property_sign_eorder;

        [XmlAttribute]
        public string excise_date;

        [XmlAttribute]
        public string excise_edrpou;

        [XmlAttribute]
        public string excise_num;

        [XmlAttribute]
        public string etsng_old;

        [XmlAttribute]
        public string field1;

        [XmlAttribute]
        public string field2;

        [XmlAttribute]
        public string field3;

        [XmlAttribute]
        public string field4;

        [XmlAttribute]
        public string field5;

        [XmlAttribute]
        public string field6;

        [XmlAttribute]
        public string gng_old;

        [XmlAttribute]
        public string gruzp;

        [XmlAttribute]
        public string is_removed;

        [XmlAttribute]
        public string kod_adm;

        [XmlAttribute]
        public string kod_firm_operator;

        [XmlAttribute]
        public string kod_firm_owner;

        [XmlAttribute]
        public string kod_firm_renter;

        [XmlAttribute]
        public string kol_conductor;

        [XmlAttribute]
        public string kol_os;

        [XmlAttribute]
        public string load_num;


        [XmlAttribute]
        public string name_firm_operator;

        [XmlAttribute]
        public string name_firm_owner;

        [XmlAttribute]
        public string name_firm_renter;


        [XmlAttribute]
        public string negab_do;

        [XmlAttribute]
        public string negab_rs;

        [XmlAttribute]
        public string negab_v;

        [XmlAttribute]
        public string nom_ref;

        [XmlAttribute]
        public string nomer;

        [XmlAttribute]
        public string opus_num;

        [XmlAttribute]
        public string ostat_davl;

        [XmlAttribute]
        public string pour_off_date;

        [XmlAttribute]
        public string pr_sobst;

        [XmlAttribute]
        public string pr_zam;

        [XmlAttribute]
        public string promoted_by;

        [XmlAttribute]
        public string remove_weight;

        [XmlAttribute]
        public string rod_vag;

        [XmlAttribute]
        public string roller_weight;

        [XmlAttribute]
        public string sobst_name;

        [XmlAttribute]
        public string tank_state;

        [XmlAttribute]
        public string u_tara;

        [XmlAttribute]
        public string use;

        [XmlAttribute]
        public string usl_tip;

        [XmlAttribute]
        public string ves_tary_arc;

        [XmlAttribute]
        public string ves_tary_checked;

        [XmlAttribute]
        public string zd_kod;

        /// <summary>
        /// The element name given here overrides the item type's XmlRoot, so each cargo appears as
        /// a repeated COLLECT_V sibling; a null list writes no cargo at all.
        /// </summary>
        [XmlElement("COLLECT_V")]
        public List<OTPR_COLLECT_V_v1_13> CARGOS;

        [XmlElement("FORWARD_DOC")]
        public OTPR_VAGON_FORWARD_DOC_v1_13 FORWARD_DOC;

        [XmlElement("FORWARD_SURPLUS")]
        public OTPR_VAGON_FORWARD_SURPLUS_v1_13 FORWARD_SURPLUS;

        [XmlElement("PAY_V")]
        public List<OTPR_PAY_V_v1_13> PAYS;

        /// <summary>
        /// With no name given, the element takes the field name PEREGR_V.
        /// </summary>
        [XmlElement]
        public OTPR_PEREGR_v1_13 PEREGR_V;

        [XmlElement("TOOLS")]
        public OTPR_TOOLS_v1_13 TOOLS;

        [XmlElement("ZPU_V")]
        public List<OTPR_ZPU_V_v1_13> ZPUS;
    }

    /// <summary>
    /// CONT follows the wagon layout for containers, with COLLECT_K, PAY_K and ZPU_K child lists
    /// written without wrappers.
    /// </summary>
    [XmlRoot("CONT")]
    public class OTPR_CONTAINER_v1_13 : BaseOTPRTag_v1_13
    {

        [XmlAttribute]
        public string cim_size_type;

        [XmlAttribute]
        public string cont_cnt_by_sender;

        [XmlAttribute]
        public string cont_cnt_by_uz;

        [XmlAttribute]
        public string cont_pn_cnt_by_sender;

        [XmlAttribute]
        public string cont_pn_cnt_by_uz;

        [XmlAttribute]
        public string excise_date;

        [XmlAttribute]
        public string excise_edrpou;

        [XmlAttribute]
        public string excise_num;

        [XmlAttribute]
        public string field1;

        [XmlAttribute]
        public string field2;

        [XmlAttribute]
        public string field3;

        [XmlAttribute]
        public string field4;

        [XmlAttribute]
        public string field5;

        [XmlAttribute]
        public string field6;

        [XmlAttribute]
        public string gruzp;

        [XmlAttribute]
        public string info_cont;

        [XmlAttribute]
        public string kod_adm;

        [XmlAttribute]
        public string kod_tiporazmer;

        [XmlAttribute]
        public string nom_cont;

        [XmlAttribute]
        public string nom_vag;

        [XmlAttribute]
        public string pr_sobst;

        [XmlAttribute]
        public string prizn;

        [XmlAttribute]
        public string sobst_name;

        [XmlAttribute]
        public string tiporazmer;

        [XmlAttribute]
        public string ves_tary_arc;

        [XmlElement("COLLECT_K")]
        public List<OTPR_COLLECT_K_v1_13> CARGOS;

        [XmlElement("PAY_K")]
        public List<OTPR_PAY_K_v1_13> PAYS;

        [XmlElement("ZPU_K")]
        public List<OTPR_ZPU_K_v1_13> ZPUS;
    }


    /// <summary>
    /// Shared cargo attribute set with no XmlRoot of its own. It is used through COLLECT_K and
    /// COLLECT_V, which differ only in element name, so a field added here appears in both
    /// container and wagon cargo.
    /// </summary>
    public class OTPR_COLLECT_v1_13 : BaseOTPRTag_v1_13
    {

        [XmlAttribute]
        public string ballast;

        [XmlAttribute]
        public string danger;

        [XmlAttribute]
        public string danger_ak_pr;

        [XmlAttribute]
        public string danger_ident;

        [XmlAttribute]
        public string danger_info;

        [XmlAttribute]
        public string danger_kod;

        [XmlAttribute]
        public string danger_pack_group;

        [XmlAttribute]
        public string danger_proper_name;

        [XmlAttribute]
        public string danger_signs;

        [XmlAttribute]
        public string danger_sng;

        [XmlAttribute]
        public string danger_sng_name;

        [XmlAttribute]
        public string danger_text;

        [XmlAttribute]
        public string date_strah_dog;

        [XmlAttribute]
        public string density;

        [XmlAttribute]
        public string density20deg;

        [XmlAttribute]
        public string f1;

        [XmlAttribute]
        public string f2;

        [XmlAttribute]
        public string f3;

        [XmlAttribute]
        public string f4;

        [XmlAttribute]
        public string f5;

        [XmlAttribute]
        public string kod_etsng;

        [XmlAttribute]
        public string kod_gng;

        [XmlAttribute]
        public string kol_devices;

        [XmlAttribute]
        public string kol_pac;

        [XmlAttribute]
        public string kol_packet;

        [XmlAttribute]
        public string mark_gr;

        [XmlAttribute]
        public string metod_gr;

        [XmlAttribute]
        public string name_etsng;

        [XmlAttribute]
        public string name_gng;

        [XmlAttribute]
        public string name_komp;

        [XmlAttribute]
        public string negab_gr;

        [XmlAttribute]
        public string nhm_id;

        [XmlAttribute]
        public string nhm_name;

        [XmlAttribute]
        public string nhm_name_de;

        [XmlAttribute]
        public string nom_card;

        [XmlAttribute]
        public string nom_oon;

        [XmlAttribute]
        public string nom_polis;

        [XmlAttribute]
        public string nomer_gr;

        [XmlAttribute]
        public string p_danger;

        [XmlAttribute]
        public string pac;

        [XmlAttribute]
        public string packing_group;

        [XmlAttribute]
        public string remaining_count;

        [XmlAttribute]
        public string remaining_weight;

        [XmlAttribute]
        public string pr_attached_card;

        [XmlAttribute]
        public string pr_packet;

        [XmlAttribute]
        public string sing_gr;

        [XmlAttribute]
        public string sobst_name;

        [XmlAttribute]
        public string strah_komp;


        [XmlAttribute]
        public string tank_level;

        [XmlAttribute]
        public string temp;

        [XmlAttribute]
        public string vesg;

        [XmlAttribute]
        public string vesg_kind;

        [XmlAttribute]
        public string vesg_rw;

        [XmlAttribute]
        public string vesg_sender;

        [XmlAttribute]
        public string waterlevel;

        [XmlAttribute]
        public string weight_place_br_gr;

        [XmlAttribute]
        public string weight_place_net_gr;

        [XmlAttribute]
        public string zvvt_num;
    }

    /// <summary>
    /// Empty subclass whose XmlRoot gives container cargo the COLLECT_K element name.
    /// </summary>
    [XmlRoot("COLLECT_K")]
    public class OTPR_COLLECT_K_v1_13 : OTPR_COLLECT_v1_13
    {

    }

    /// <summary>
    /// Empty subclass whose XmlRoot gives wagon cargo the COLLECT_V element name.
    /// </summary>
    [XmlRoot("COLLECT_V")]
    public class OTPR_COLLECT_V_v1_13 : OTPR_COLLECT_v1_13
    {

    }

    ////отметки для торговой(см. параметры табл. №СТ-290, № СТ-510, приложение № 18 к СТ-281/2)
    [XmlRoot("COM_COND")]
    public class OTPR_COMMERCIAL_CONDITION_v1_13 : BaseOTPRTag_v1_13
    {

        [XmlAttribute]
        public string code;

        [XmlAttribute]
        public string f1;

        [XmlAttribute]
        public string f2;

        [XmlAttribute]
        public string f3;

        [XmlAttribute]
        public string f4;

        [XmlAttribute]
        public string f5;

        [XmlAttribute]
        public string param;

        [XmlAttribute]
        public string param_de;

        /// <summary>
        /// Public parameterless constructor, which XmlSerializer needs in order to create instances
        /// when reading.
        /// </summary>
        public OTPR_COMMERCIAL_CONDITION_v1_13() { }

        /// <summary>
        /// Fills only code, param and param_de. f1 to f5 stay null and are therefore omitted when
        /// the object is serialized.
        /// </summary>
        public OTPR_COMMERCIAL_CONDITION_v1_13(string _code, string _param, string _param_de)
        {
            this.code = _code;
            this.param = _param;
            this.param_de = _param_de;
        }
    }


    /// <summary>
    /// FRONTIER_MARK element with station, carrier, cross_date and direction attributes, plus f1 to
    /// f5.
    /// </summary>
    [XmlRoot("FRONTIER_MARK")]
    public class OTPR_FRONTIER_MARK_v1_13 : BaseOTPRTag_v1_13
    {

        [XmlAttribute]
        public string carrier_kod;

        [XmlAttribute]
        public string carrier_name;

        [XmlAttribute]
        public string cross_date;

        [XmlAttribute]
        public string direction;

        [XmlAttribute]
        public string esr;

        [XmlAttribute]
        public string esr_name;


        [XmlAttribute]
        public string f1;

        [XmlAttribute]
        public string f2;


        [XmlAttribute]
        public string f3;

        [XmlAttribute]
        public string f4;

        [XmlAttribute]
        public string f5;

        [XmlAttribute]
        public string zd_kod;

        /// <summary>
        /// Empty means every one of the 12 attributes is null. An empty string in any of them makes
        /// the mark non-empty, unlike OTPR_EORDER_v1_13.IsEmpty, which also treats an empty string
        /// as absent.
        /// </summary>
        public bool IsEmpty()
        {
            return this.esr == null && this.esr_name == null && this.zd_kod == null && this.carrier_kod == null && this.carrier_name == null && this.cross_date == null && this.direction == null
                && this.f1 == null && this.f2 == null && this.f3 == null && this.f4 == null && this.f5 == null;
        }
    }

    //участки маршрута
    [XmlRoot("ROUTE")]
    public class OTPR_ROUTE_v1_13 : BaseOTPRTag_v1_13
    {
        [XmlAttribute]
        public string f1;

        [XmlAttribute]
        public string f2;

        [XmlAttribute]
        public string f3;

        [XmlAttribute]
        public string f4;

        [XmlAttribute]
        public string f5;

        [XmlAttribute]
        public string index;

        [XmlAttribute]
        public string name_from;

        [XmlAttribute]
        public string name_to;

        [XmlAttribute]
        public string rw_from;

        [XmlAttribute]
        public string rw_to;

        [XmlAttribute]
        public string stn_from;

        [XmlAttribute]
        public string stn_to;

        [XmlAttribute]
        public string zd_nazn;

        [XmlAttribute]
        public string zd_otpr;

        //станции стыкования
        [XmlElement("JOINT")]
        public List<OTPR_JOINT_v1_13> JOINTS;

        /// <summary>
        /// A single optional PEREADR_INFO child; null writes no element.
        /// </summary>
        [XmlElement("PEREADR_INFO")]
        public OTPR_PEREADR_INFO_v1_13 PEREADR_INFO;

        /// <summary>
        /// The field name differs from the element name: LOCALIZATION is written and read as
        /// ROUTE_LOC.
        /// </summary>
        [XmlElement("ROUTE_LOC")]
        public OTPR_ROUTE_LOC_v1_13 LOCALIZATION;
    }

    /// <summary>
    /// ROUTE_LOC element holding localized from and to names for a route segment, tagged with lang.
    /// </summary>
    [XmlRoot("ROUTE_LOC")]
    public class OTPR_ROUTE_LOC_v1_13 : BaseOTPRTag_v1_13
    {

        [XmlAttribute]
        public string lang;

        [XmlAttribute]
        public string name_from;

        [XmlAttribute]
        public string name_to;
    }
}
