/*
 * Maps the elements of a v1.8 document to plain classes for XmlSerializer, with one class per tag.
 * Every string field is written as an attribute, and list or object fields become nested child
 * elements. For example, VAGON holds cargo, payment and ZPU lists, and ROUTE holds JOINT items and
 * a localization. Each tag inherits Serialize from the abstract base, so any single tag can be
 * written on its own as a root element, which is how the change actions turn a tag into XML. A few
 * tags add Compare or IsEmpty helpers that test their attribute values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// Базовый тэг
    /// </summary>
    public abstract class BaseOTPRTag_v1_8
    {
        /// <summary>
        /// Writes this object as a standalone, indented XML document with a declaration in the
        /// given encoding. A default namespace is chosen only for the nine document classes. For
        /// the tag classes below every comparison fails, namespaceURI stays empty, and the root
        /// element is written in no namespace. Example: an OTPR_PAY_v1_8 with kod "1" comes out as
        /// a PAY element carrying only kod, because XmlSerializer skips attributes whose string
        /// value is null.
        /// </summary>
        public byte[] Serialize(Encoding encoding)
        {
            //remove xmlns:xsi xmlns:xsd from document root tag
            System.Xml.Serialization.XmlSerializerNamespaces namespaces = new System.Xml.Serialization.XmlSerializerNamespaces();
            string namespaceURI = "";
            // Exact type equality, so only these concrete classes receive a namespace and any
            // class derived from them does not.
            if (GetType() == typeof(OTPR_As_AcceptedDoc_v1_8))
                namespaceURI = "uz:rwc:document:accepted:1.8";
            else if (GetType() == typeof(OTPR_As_ProjectDoc_v1_8))
                namespaceURI = "uz:rwc:document:project:1.8";
            else if (GetType() == typeof(OTPR_As_ResendDoc_v1_8))
                namespaceURI = "uz:rwc:document:resend:1.8";
            else if (GetType() == typeof(OTPR_As_ReviewedDoc_v1_8))
                namespaceURI = "uz:rwc:document:reviewed:1.8";
            else if (GetType() == typeof(OTPR_As_ArrivedDoc_v1_8))
                namespaceURI = "uz:rwc:document:arrived:1.8";
            else if (GetType() == typeof(OTPR_As_UncreditedDoc_v1_8))
                namespaceURI = "uz:rwc:document:uncredited:1.8";
            else if (GetType() == typeof(OTPR_As_ForeignDoc_v1_8))
                namespaceURI = "uz:rwc:document::foreign:1.8";
            else if (GetType() == typeof(OTPR_As_EnteredDoc_v1_8))
                namespaceURI = "uz:rwc:document::entered:1.8";
            else if (GetType() == typeof(OTPR_As_ExitedDoc_v1_8))
                namespaceURI = "uz:rwc_document::exited:1.8";

            namespaces.Add("", namespaceURI);

            // OmitXmlDeclaration is fixed to false here, so every tag written this way starts with
            // an XML declaration naming the chosen encoding.
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = false, Encoding = encoding };
            using (MemoryStream memory_stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(memory_stream, settings))
                {
                    Type type = this.GetType();
                    // A serializer is created for the runtime type on each call, so the XmlRoot of
                    // the concrete class names the root element rather than the abstract base.
                    XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(type);
                    serializer.Serialize(writer, this, namespaces);
                    return memory_stream.ToArray();
                }
            }
        }
    }

    /// <summary>
    /// Информация о перевозчике
    /// </summary>
    [XmlRoot("CARRIER")]
    public class OTPR_CARRIER_v1_8 : BaseOTPRTag_v1_8
    {
        /// <summary>
        /// Код второго main'a (информация о перевозчике)
        /// </summary>
        [XmlAttribute]
        public string esr_in;//XmlAttribute
        /// <summary>
        /// Наименование въездной дороги (информация о перевозчике)
        /// </summary>
        [XmlAttribute]
        public string esr_name_in;//XmlAttribute
        /// <summary>
        /// Наименование исходящей дороги (информация о перевозчике)
        /// </summary>
        [XmlAttribute]
        public string esr_name_out;//XmlAttribute
        /// <summary>
        /// Код первого main'a (информация о перевозчике)
        /// </summary>
        [XmlAttribute]
        public string esr_out;//XmlAttribute
        /// <summary>
        /// Код дороги (информация о перевозчике)
        /// </summary>
        [XmlAttribute]
        public string kod;//XmlAttribute
        /// <summary>
        /// Наименование дороги (информация о перевозчике)
        /// </summary>
        [XmlAttribute]
        public string name;//XmlAttribute
        /// <summary>
        /// Номер участка (информация о перевозчике)
        /// </summary>
        [XmlAttribute]
        public string sector_num;//XmlAttribute
        /// <summary>
        /// Код второго main'a (информация о перевозчике)
        /// </summary>
        [XmlAttribute]
        public string zd_kod_in;//XmlAttribute
        /// <summary>
        /// Код первого main'a (информация о перевозчике)
        /// </summary>
        [XmlAttribute]
        public string zd_kod_out;//XmlAttribute
    }

    /// <summary>
    /// Client tag. Each of its seventeen string fields is written as an attribute of CLIENT, and
    /// each item of CLIENT_LOC is written as a repeated CLIENT_LOC child in list order.
    /// </summary>
    [XmlRoot("CLIENT")]
    public class OTPR_CLIENT_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string account;
        [XmlAttribute] public string adress;
        [XmlAttribute] public string bank;
        [XmlAttribute] public string business_unit_num;
        [XmlAttribute] public string carrier_kod;
        [XmlAttribute] public string carrier_name;
        [XmlAttribute] public string city;
        [XmlAttribute] public string email;
        [XmlAttribute] public string fax;
        [XmlAttribute] public string kod;
        [XmlAttribute] public string mfo;
        [XmlAttribute] public string name;
        [XmlAttribute] public string nds_pay_code;
        [XmlAttribute] public string okpo;
        [XmlAttribute] public string phone;
        [XmlAttribute] public string representative_pib;
        [XmlAttribute] public string type;

        /// <summary>
        /// A null list writes no CLIENT_LOC children at all.
        /// </summary>
        [XmlElement("CLIENT_LOC")]
        public List<OTPR_CLIENT_LOC_v1_8> CLIENT_LOC;

        /// <summary>
        /// Checks whether another client holds the same data. It returns false for a null argument.
        /// The two location lists must be both null, or both present with the same count and equal
        /// item by item in the same order. After that all seventeen attributes must match with
        /// ordinal string equality, where null equals only null. Example: lists [A, B] and [B, A]
        /// are unequal even though they hold the same items.
        /// </summary>
        public bool Compare(OTPR_CLIENT_v1_8 client)
        {
            if (client == null)
            {
                return false;
            }

            // Exactly one list missing means the clients differ, so an empty list and a null list
            // do not compare equal.
            if ((this.CLIENT_LOC != null && client.CLIENT_LOC == null) || (this.CLIENT_LOC == null && client.CLIENT_LOC != null))
            {
                return false;
            }

            if (this.CLIENT_LOC != null && client.CLIENT_LOC != null)
            {
                if (this.CLIENT_LOC.Count != client.CLIENT_LOC.Count)
                {
                    return false;
                }

                // Items are compared by position, with each pair delegated to
                // OTPR_CLIENT_LOC_v1_8.Compare.
                for (int i = 0; i < this.CLIENT_LOC.Count; i++)
                {
                    if (!this.CLIENT_LOC[i].Compare(client.CLIENT_LOC[i]))
                    {
                        return false;
                    }
                }
            }

            // An empty string and null count as different values here, so a field written as an
            // empty attribute never equals a field that was left unset.
            return this.account == client.account
                   && this.adress == client.adress
                   && this.bank == client.bank
                   && this.business_unit_num == client.business_unit_num
                   && this.carrier_kod == client.carrier_kod
                   && this.carrier_name == client.carrier_name
                   && this.city == client.city
                   && this.email == client.email
                   && this.fax == client.fax
                   && this.kod == client.kod
                   && this.mfo == client.mfo
                   && this.name == client.name
                   && this.nds_pay_code == client.nds_pay_code
                   && this.okpo == client.okpo
                   && this.phone == client.phone
                   && this.representative_pib == client.representative_pib
                   && this.type == client.type;
        }
    }

    [XmlRoot("CLIENT_LOC")]
    public class OTPR_CLIENT_LOC_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string adress;
        [XmlAttribute] public string lang;
        [XmlAttribute] public string name;

        /// <summary>
        /// Two locations are equal when the other one is not null and address, language and name
        /// match exactly, including null against null.
        /// </summary>
        public bool Compare(OTPR_CLIENT_LOC_v1_8 client_loc)
        {
            if (client_loc == null)
            {
                return false;
            }

            return this.adress == client_loc.adress
                   && this.lang == client_loc.lang
                   && this.name == client_loc.name;
        }
    }

    /// <summary>
    /// Wagon tag, written as VAGON. It has repeated COLLECT_V, PAY_V and ZPU_V children, plus at
    /// most one PEREGR_V child and one TOOLS child. Null children and null lists produce no output.
    /// </summary>
    [XmlRoot("VAGON")]
    public class OTPR_WAGON_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string calc_weight;
        [XmlAttribute] public string etsng_old;
        [XmlAttribute] public string gng_old;
        [XmlAttribute] public string gruzp;
        [XmlAttribute] public string is_removed;
        [XmlAttribute] public string kod_adm;
        [XmlAttribute] public string kod_firm_owner;
        [XmlAttribute] public string kol_conductor;
        [XmlAttribute] public string kol_os;
        [XmlAttribute] public string name_firm_owner;
        [XmlAttribute] public string negab_do;
        [XmlAttribute] public string negab_rs;
        [XmlAttribute] public string negab_v;
        [XmlAttribute] public string nom_ref;
        [XmlAttribute] public string nomer;
        [XmlAttribute] public string ostat_davl;
        [XmlAttribute] public string pour_off_date;
        [XmlAttribute] public string pr_sobst;
        [XmlAttribute] public string pr_zam;
        [XmlAttribute] public string promoted_by;
        [XmlAttribute] public string remove_weight;
        [XmlAttribute] public string rod_vag;
        [XmlAttribute] public string roller_weight;
        [XmlAttribute] public string sobst_name;
        [XmlAttribute] public string tank_state;
        [XmlAttribute] public string u_tara;
        [XmlAttribute] public string use;
        [XmlAttribute] public string usl_tip;
        [XmlAttribute] public string ves_tary_arc;
        [XmlAttribute] public string ves_tary_checked;
        [XmlAttribute] public string zd_kod;

        /// <summary>
        /// The field name CARGOS differs from the element name. The attribute fixes the XML name to
        /// COLLECT_V, so renaming the field does not change the XML.
        /// </summary>
        [XmlElement("COLLECT_V")] public List<OTPR_COLLECT_V_v1_8> CARGOS;

        [XmlElement("PAY_V")] public List<OTPR_PAY_V_v1_8> PAYS;

        /// <summary>
        /// With no name given, the element takes the field name PEREGR_V, which matches the XmlRoot
        /// of OTPR_PEREGR_v1_8. Renaming this field would therefore change the XML element name.
        /// </summary>
        [XmlElement] public OTPR_PEREGR_v1_8 PEREGR_V;

        [XmlElement("TOOLS")] public OTPR_TOOLS_v1_8 TOOLS;

        [XmlElement("ZPU_V")] public List<OTPR_ZPU_V_v1_8> ZPUS;
    }

    /// <summary>
    /// Container tag, written as CONT. It mirrors the wagon's child structure but uses the _K
    /// variants of the cargo, payment and ZPU tags.
    /// </summary>
    [XmlRoot("CONT")]
    public class OTPR_CONTAINER_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string cim_size_type;
        [XmlAttribute] public string gruzp;
        [XmlAttribute] public string info_cont;
        [XmlAttribute] public string kod_adm;
        [XmlAttribute] public string kod_tiporazmer;
        [XmlAttribute] public string nom_cont;
        [XmlAttribute] public string nom_vag;
        [XmlAttribute] public string pr_sobst;
        [XmlAttribute] public string prizn;
        [XmlAttribute] public string sobst_name;
        [XmlAttribute] public string tiporazmer;
        [XmlAttribute] public string ves_tary_arc;

        [XmlElement("COLLECT_K")] public List<OTPR_COLLECT_K_v1_8> CARGOS;

        [XmlElement("PAY_K")] public List<OTPR_PAY_K_v1_8> PAYS;
        
        [XmlElement("ZPU_K")] public List<OTPR_ZPU_K_v1_8> ZPUS;
    }

    /// <summary>
    /// Holds the cargo attributes shared by containers and wagons and has no XmlRoot of its own.
    /// The COLLECT_K and COLLECT_V subclasses add only the root name, so both elements carry
    /// exactly this attribute set.
    /// </summary>
    public class OTPR_COLLECT_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string ballast;
        [XmlAttribute] public string danger;
        [XmlAttribute] public string danger_ak_pr;
        [XmlAttribute] public string danger_ident;
        [XmlAttribute] public string danger_info;
        [XmlAttribute] public string danger_kod;
        [XmlAttribute] public string danger_pack_group;
        [XmlAttribute] public string danger_proper_name;
        [XmlAttribute] public string danger_signs;
        [XmlAttribute] public string danger_sng;
        [XmlAttribute] public string danger_sng_name;
        [XmlAttribute] public string danger_text;
        [XmlAttribute] public string date_strah_dog;
        [XmlAttribute] public string density;
        [XmlAttribute] public string density20deg;
        [XmlAttribute] public string kod_etsng;
        [XmlAttribute] public string kod_gng;
        [XmlAttribute] public string kol_devices;
        [XmlAttribute] public string kol_pac;
        [XmlAttribute] public string kol_packet;
        [XmlAttribute] public string mark_gr;
        [XmlAttribute] public string metod_gr;
        [XmlAttribute] public string name_etsng;
        [XmlAttribute] public string name_gng;
        [XmlAttribute] public string name_komp;
        [XmlAttribute] public string negab_gr;
        [XmlAttribute] public string nhm_id;
        [XmlAttribute] public string nhm_name;
        [XmlAttribute] public string nhm_name_de;
        [XmlAttribute] public string nom_card;
        [XmlAttribute] public string nom_oon;
        [XmlAttribute] public string nom_polis;
        [XmlAttribute] public string nomer_gr;
        [XmlAttribute] public string p_danger;
        [XmlAttribute] public string pac;
        [XmlAttribute] public string packing_group;
        [XmlAttribute] public string pr_attached_card;
        [XmlAttribute] public string pr_packet;
        [XmlAttribute] public string sing_gr;
        [XmlAttribute] public string sobst_name;
        [XmlAttribute] public string strah_komp;
        [XmlAttribute] public string tank_level;
        [XmlAttribute] public string temp;
        [XmlAttribute] public string vesg;
        [XmlAttribute] public string waterlevel;
        [XmlAttribute] public string weight_place_br_gr;
        [XmlAttribute] public string weight_place_net_gr;
        [XmlAttribute] public string zvvt_num;
    }

    /// <summary>
    /// Empty subclass whose only role is the COLLECT_K element name. Attributes added to the base
    /// class appear under both roots.
    /// </summary>
    [XmlRoot("COLLECT_K")]
    public class OTPR_COLLECT_K_v1_8 : OTPR_COLLECT_v1_8
    {
    }

    [XmlRoot("COLLECT_V")] public class OTPR_COLLECT_V_v1_8 : OTPR_COLLECT_v1_8
    {
    }

    /// <summary>
    /// Tag with a code and two parameter strings. The same shape is used by SEND_STAT below, under
    /// a different root name.
    /// </summary>
    [XmlRoot("COM_COND")]
    public class OTPR_COMMERCIAL_CONDITION_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string code;
        [XmlAttribute] public string param;
        [XmlAttribute] public string param_de;

        /// <summary>
        /// XmlSerializer needs a parameterless constructor to create instances when reading, so
        /// this one must stay even though it does nothing.
        /// </summary>
        public OTPR_COMMERCIAL_CONDITION_v1_8()
        {
        }

        /// <summary>
        /// Sets all three attributes at once, for code that builds conditions directly.
        /// </summary>
        public OTPR_COMMERCIAL_CONDITION_v1_8(string _code, string _param, string _param_de)
        {
            this.code = _code;
            this.param = _param;
            this.param_de = _param_de;
        }
    }

    [XmlRoot("FRONTIER_MARK")]
    public class OTPR_FRONTIER_MARK_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string carrier_kod;

        [XmlAttribute] public string carrier_name;

        [XmlAttribute] public string cross_date;

        [XmlAttribute] public string direction;

        [XmlAttribute] public string esr;

        [XmlAttribute] public string esr_name;

        [XmlAttribute] public string zd_kod;

        /// <summary>
        /// True only when all seven attributes are null. An empty string counts as set, so a mark
        /// read with esr="" is not empty.
        /// </summary>
        public bool IsEmpty()
        {
            return this.esr == null && this.esr_name == null && this.zd_kod == null && this.carrier_kod == null
                   && this.carrier_name == null && this.cross_date == null && this.direction == null;
        }
    }

    /// <summary>
    /// Joint tag inside ROUTE. Its attributes are plain strings, and its localization is a single
    /// optional JOINT_LOC child.
    /// </summary>
    [XmlRoot("JOINT")]
    public class OTPR_JOINT_v1_8 : BaseOTPRTag_v1_8
    {
        #region Inner Classes
        #region Enums

        public enum JOINT_DIRECTION
        {
            LEAVE,
            ENTER
        }
        #endregion
        #endregion

        #region Fields
        [XmlAttribute] public string admin;
        [XmlAttribute] public string cross_time;
        [XmlAttribute] public string direction;
        [XmlAttribute] public string port_name;
        [XmlAttribute] public string stn;
        [XmlAttribute] public string stn_name;
        [XmlAttribute] public string zd_kod;

        /// <summary>
        /// The field is named LOCALIZATION, but the XML element is JOINT_LOC because of this
        /// attribute.
        /// </summary>
        [XmlElement("JOINT_LOC")]
        public OTPR_JOINT_LOC_v1_8 LOCALIZATION;
        #endregion
    }

    /// <summary>
    /// Localized station name for a joint, keyed by the lang attribute.
    /// </summary>
    [XmlRoot("JOINT_LOC")]
    public class OTPR_JOINT_LOC_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string lang;
        [XmlAttribute] public string stn_name;
    }

    [XmlRoot("PAC")]
    public class OTPR_PAC_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string kol_pac;
        [XmlAttribute] public string weight_place_br;
        [XmlAttribute] public string weight_place_net;

        /// <summary>
        /// True only when all three attributes are null. A value of "0" or "" counts as present.
        /// </summary>
        public bool IsEmpty()
        {
            return this.kol_pac == null && this.weight_place_br == null && this.weight_place_net == null;
        }
    }

    [XmlRoot("PASS_MARK")]
    public class OTPR_PASS_MARK_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string carrier_kod;
        [XmlAttribute] public string carrier_name;
        [XmlAttribute] public string esr;
        [XmlAttribute] public string esr_name;
        [XmlAttribute] public string pass_date;
        [XmlAttribute] public string zd_kod;

        /// <summary>
        /// Same rule as the frontier mark, applied to six attributes with pass_date in place of
        /// cross_date and direction.
        /// </summary>
        public bool IsEmpty()
        {
            return this.esr == null && this.esr_name == null && this.zd_kod == null && this.carrier_kod == null
                   && this.carrier_name == null && this.pass_date == null;
        }
    }

    /// <summary>
    /// PAY_K and PAY_V below have identical attributes. Only their root names differ, so each one
    /// matches the list it sits in, in CONT or in VAGON.
    /// </summary>
    [XmlRoot("PAY_K")]
    public class OTPR_PAY_K_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string kod;
        [XmlAttribute] public string podkod;
        [XmlAttribute] public string summa;
    }

    [XmlRoot("PAY_V")]
    public class OTPR_PAY_V_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string kod;
        [XmlAttribute] public string podkod;
        [XmlAttribute] public string summa;
    }

    /// <summary>
    /// Single optional child of VAGON, written under the PEREGR_V name.
    /// </summary>
    [XmlRoot("PEREGR_V")]
    public class OTPR_PEREGR_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string esr_per;
        [XmlAttribute] public string kol_devices;
        [XmlAttribute] public string kol_pac;
        [XmlAttribute] public string kol_packet;
        [XmlAttribute] public string nom_pereg;
        [XmlAttribute] public string vesg;
    }

    /// <summary>
    /// Shared attribute set for the ZPU_K and ZPU_V subclasses, which add only the root name. Like
    /// the cargo base, it has no XmlRoot of its own.
    /// </summary>
    public class OTPR_ZPU_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string esr_zpu;
        [XmlAttribute] public string nom_zpu;
        [XmlAttribute] public string sobst_zpu;
        [XmlAttribute] public string zd_kod;
        [XmlAttribute] public string zpu;
    }

    [XmlRoot("ZPU_K")] public class OTPR_ZPU_K_v1_8 : OTPR_ZPU_v1_8
    {
    }

    [XmlRoot("ZPU_V")]
    public class OTPR_ZPU_V_v1_8 : OTPR_ZPU_v1_8
    {
    }

    /// <summary>
    /// Payer tag. It has localized variants in PL_LOC and a list of PAY children. The type
    /// attribute is a plain string, so the TYPE enum is not enforced by serialization.
    /// </summary>
    [XmlRoot("PL")]
    public class OTPR_PL_v1_8 : BaseOTPRTag_v1_8
    {
        public enum TYPE
        {
            DEPARTURE_PAYER,
            ARRIVAL_PAYER,
            TRANSIT_PAYER,
            ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ
        }

        [XmlAttribute] public string account;
        [XmlAttribute] public string adress;
        [XmlAttribute] public string bank;
        [XmlAttribute] public string carrier_kod;
        [XmlAttribute] public string carrier_name;
        [XmlAttribute] public string city;
        [XmlAttribute] public string currency;
        [XmlAttribute] public string date_carrier_dog;
        [XmlAttribute] public string email;
        [XmlAttribute] public string fax;
        [XmlAttribute] public string kod_adm;
        [XmlAttribute] public string kod_plat;
        [XmlAttribute] public string mfo;
        [XmlAttribute] public string name_plat;
        [XmlAttribute] public string num_carrier_dog;
        [XmlAttribute] public string okpo;
        [XmlAttribute] public string podkod_exp;
        [XmlAttribute] public string sector_num;
        [XmlAttribute] public string type;
        
        /// <summary>
        /// Both lists are written as repeated children in list order, PL_LOC elements first and
        /// then PAY elements, following the field order.
        /// </summary>
        [XmlElement("PL_LOC")] public List<OTPR_PL_LOC_v1_8> LOCALIZATION;
        [XmlElement("PAY")] public List<OTPR_PAY_v1_8> PAYS;

        /// <summary>
        /// Appends a payment and creates the list on first use. A null pay is ignored and does not
        /// create an empty list. Example: on a new PL, AddPay(p) leaves PAYS holding [p], and
        /// AddPay(null) leaves PAYS null.
        /// </summary>
        public void AddPay(OTPR_PAY_v1_8 pay)
        {
            if (pay == null)
            {
                return;
            }

            if (this.PAYS == null)
            {
                this.PAYS = new List<OTPR_PAY_v1_8>();
            }
            
            this.PAYS.Add(pay);
        }
    }

    /// <summary>
    /// Localized payer data. It can carry its own PAY children, separate from the PAYS of the
    /// parent PL.
    /// </summary>
    [XmlRoot("PL_LOC")]
    public class OTPR_PL_LOC_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string adress;
        [XmlAttribute] public string lang;
        [XmlAttribute] public string name;
        [XmlElement("PAY")]
        public List<OTPR_PAY_v1_8> PAYS;
    }

    /// <summary>
    /// Payment tag. It implements ITagPayInitializer, so code that holds only that interface can
    /// set the code and subcode on an instance created with the parameterless constructor.
    /// </summary>
    [XmlRoot("PAY")]
    public class OTPR_PAY_v1_8 : BaseOTPRTag_v1_8, ITagPayInitializer
    {
        #region Inner Classes
        #region Enums
        public enum PR_AVT
        {
            MANUAL,
            AUTOMATIC
        }

        public enum TYPE
        {
            WITHOUT_NDS,
            WITH_NDS,
            NDS_FOR_PAYMENT,
            TOTAL_NDS
        }
        #endregion
        #endregion

        #region Fields
        [XmlAttribute] public string currency;
        [XmlAttribute] public string date;
        [XmlAttribute] public string kod;
        [XmlAttribute] public string nds;
        [XmlAttribute] public string nom_doc;
        [XmlAttribute] public string podkod;
        [XmlAttribute] public string pr_avt;
        [XmlAttribute] public string r_uah_usd;
        [XmlAttribute] public string ser_doc;
        [XmlAttribute] public string stn;
        [XmlAttribute] public string sum_pay;
        [XmlAttribute] public string sum_usd;
        [XmlAttribute] public string summa;
        [XmlAttribute] public string tarif_pos_num;
        [XmlAttribute] public string type;
        #endregion

        #region Constructors
        public OTPR_PAY_v1_8()
        {
        }

        public OTPR_PAY_v1_8(string _kod, string _podkod)
        {
            this.kod = _kod;
            this.podkod = _podkod;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Gives the same result as the two-argument constructor, but on an instance that already
        /// exists. Every other attribute is left as it was.
        /// </summary>
        public void init(string _code, string _subcode)
        {
            this.kod = _code;
            this.podkod = _subcode;
        }
        #endregion
    }

    /// <summary>
    /// Prolongation tag. All of its values, including the dates and the type, are plain strings
    /// written as attributes without any checking.
    /// </summary>
    [XmlRoot("PROLONGATION")]
    public class OTPR_PROLONGATION_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string carrier_kod;
        [XmlAttribute] public string carrier_name;
        [XmlAttribute] public string date_end_delay;
        [XmlAttribute] public string date_start_delay;
        [XmlAttribute] public string esr;
        [XmlAttribute] public string esr_name;
        [XmlAttribute] public string reason;
        [XmlAttribute] public string type;
        [XmlAttribute] public string user_reason_name;
        [XmlAttribute] public string zd_kod;
    }

    /// <summary>
    /// Tag for refusal data. All six attributes are plain strings.
    /// </summary>
    [XmlRoot("REFUSE_EPD")]
    public class OTPR_REFUSE_EPD_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string act_date;

        [XmlAttribute] public string act_nom;

        [XmlAttribute] public string esr;

        [XmlAttribute] public string info;

        [XmlAttribute] public string pib;

        [XmlAttribute] public string rang;
    }

    [XmlRoot("REISSUE_INFO")]
    public class OTPR_REISSUE_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string date_otpr;

        [XmlAttribute] public string doc_num;

        [XmlAttribute] public string doc_seria;

        /// <summary>
        /// True only when the date and both document fields are all null.
        /// </summary>
        public bool IsEmpty()
        {
            return this.date_otpr == null && this.doc_seria == null && this.doc_num == null;
        }
    }

    /// <summary>
    /// Route tag. It has repeated JOINT children, one optional PEREADR_INFO, and one optional
    /// ROUTE_LOC, which the LOCALIZATION field writes.
    /// </summary>
    [XmlRoot("ROUTE")]
    public class OTPR_ROUTE_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string index;

        [XmlAttribute] public string name_from;

        [XmlAttribute] public string name_to;

        [XmlAttribute] public string rw_from;

        [XmlAttribute] public string rw_to;

        [XmlAttribute] public string stn_from;

        [XmlAttribute] public string stn_to;

        [XmlAttribute] public string zd_nazn;

        [XmlAttribute] public string zd_otpr;

        [XmlElement("JOINT")] public List<OTPR_JOINT_v1_8> JOINTS;

        [XmlElement("PEREADR_INFO")] public OTPR_PEREADR_INFO_v1_8 PEREADR_INFO;

        [XmlElement("ROUTE_LOC")] public OTPR_ROUTE_LOC_v1_8 LOCALIZATION;
    }

    /// <summary>
    /// Localized start and end names for the route, keyed by lang.
    /// </summary>
    [XmlRoot("ROUTE_LOC")]
    public class OTPR_ROUTE_LOC_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string lang;
        [XmlAttribute] public string name_from;
        [XmlAttribute] public string name_to;
    }

    /// <summary>
    /// The pr_sch attribute is a string, and the enum only names numbered values starting at 1.
    /// Converting the string to the enum is left to the calling code.
    /// </summary>
    [XmlRoot("SCHEMA")]
    public class OTPR_SCHEMA_v1_8 : BaseOTPRTag_v1_8
    {
        #region Inner Classes
        #region Enums
        public enum KIND_PR_SHC
        {
            MANUAL = 1,
            AUMOMATIC = 2
        }
        #endregion
        #endregion

        #region Fields
        [XmlAttribute] public string carry_sch;
        [XmlAttribute] public string pr_sch;
        #endregion
    }

    [XmlRoot("SENDER_DOC")]
    public class OTPR_SENDER_DOC_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string description;
        [XmlAttribute] public string doc_date;
        [XmlAttribute] public string doc_num;
        [XmlAttribute] public string doc_type;
        [XmlAttribute] public string doc_type_name;
        [XmlAttribute] public string id;
        [XmlAttribute] public string kod_zd_use;
        [XmlAttribute] public string kol;

        /// <summary>
        /// Parameterless constructor required by XmlSerializer for reading.
        /// </summary>
        public OTPR_SENDER_DOC_v1_8()
        {
        }

        /// <summary>
        /// Sets only id and description. The other six attributes stay null and are therefore left
        /// out when the tag is written.
        /// </summary>
        public OTPR_SENDER_DOC_v1_8(string _id, string _desc)
        {
            this.id = _id;
            this.description = _desc;
        }

        /// <summary>
        /// Sets all eight attributes from its arguments in one call.
        /// </summary>
        public OTPR_SENDER_DOC_v1_8(string _id, string _desc, string _doc_date, string _doc_num
                                  , string _doc_type, string _doc_type_name, string _kod_zd_use, string _kol)
        {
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
    /// Same code, param and param_de shape as COM_COND, written under the SEND_STAT element name.
    /// </summary>
    [XmlRoot("SEND_STAT")]
    public class OTPR_SENDER_STATMENT_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string code;
        [XmlAttribute] public string param;
        [XmlAttribute] public string param_de;

        public OTPR_SENDER_STATMENT_v1_8()
        {
        }

        public OTPR_SENDER_STATMENT_v1_8(string _code, string _param, string _param_de)
        {
            this.code = _code;
            this.param = _param;
            this.param_de = _param_de;
        }
    }

    /// <summary>
    /// Special condition tag with four string attributes and the usual pair of constructors.
    /// </summary>
    [XmlRoot("SPEC_COND")]
    public class OTPR_SPEC_COND_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute] public string code;
        [XmlAttribute] public string val;
        [XmlAttribute] public string name_metal;
        [XmlAttribute] public string name_val;

        public OTPR_SPEC_COND_v1_8()
        {
        }

        public OTPR_SPEC_COND_v1_8(string _code, string _val, string _name, string _name_metal, string _name_val)
        {
            this.code = _code;
            this.val = _val;
            this.name_metal = _name_metal;
            this.name_val = _name_val;
        }
    }

    [XmlRoot("TAKS")]
    public class OTPR_TAKS_v1_8 : BaseOTPRTag_v1_8
    {
        /// <summary>
        /// The mode and type values are kept as strings. The enums below give their names with
        /// values starting at 1, so default(COEFF_MODE), which is 0, matches no named member.
        /// </summary>
        [XmlAttribute]
        public string coeff_mode;  // режим расчета коэффициента (MANUAL / AUTOMATIC);

        [XmlAttribute]
        public string coeff_type;  // тип коэфф. (COEFF_TYPE1_DISCOUNT_BY_OPERATOR / COEFF_TYPE2_BY_CARGO / COEFF_TYPE3_UP_DOWN) 

        [XmlAttribute]
        public string coeff_value; // коэффицент

        [XmlAttribute]
        public string iskl_mode;  // режим исклю. (MANUAL / AUTOMATIC);

        [XmlAttribute]
        public string iskl_tar; // исключительный ставки

        public enum COEFF_MODE : int
        {
            MANUAL = 1,    // вручную
            AUTOMATIC = 2,  // автоматический
        }

        public enum COEFF_TYPE : int
        {
            COEFF_TYPE1_DISCOUNT_BY_OPERATOR = 1,    // скидка по операторам
            COEFF_TYPE2_BY_CARGO = 2,           // по виду груза
            COEFF_TYPE3_UP_DOWN = 3,            // вверх-вниз
        }

        public enum ISKL_MODE : int
        {
            MANUAL=1,    // вручную
            AUTOMATIC=2,  // автоматический
        }
    }
}
