/*
 * Defines the objects that a consignment XML document is read into and written from: XmlSerializer
 * maps each marked public string field to an XML attribute, and each marked object or list field
 * to a child element. Some classes add IsEmpty, which reports whether a section carries no data,
 * and CheckFormatOfFields, which checks field formats and throws a bare Exception at the first
 * failing field. The route class also scans its border-crossing joints to find where the route
 * first enters and last leaves the UZ railway. Several checks pass fields to FormatChecker by ref,
 * so a check may rewrite the stored value that later code reads.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using LordaLia.CryptoLib2.Alrero.Canonicals.Net;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
	/// <summary>
	/// Cargo details held as flat XML attributes; an attribute without an explicit name takes the
	/// field's own name, spelling included (termianl_agr_date stays as written).
	/// </summary>
	public class CONS_CARGO_INFO
	{
		[System.Xml.Serialization.XmlAttribute]
		public string guard;
		[System.Xml.Serialization.XmlAttribute]
		public string freeze;
		[System.Xml.Serialization.XmlAttribute]
		public string cg_info;
		[System.Xml.Serialization.XmlAttribute]
		public string cg_value;
		[System.Xml.Serialization.XmlAttribute]
		public string cg_currency;
		[System.Xml.Serialization.XmlAttribute]
		public string loader;
		[System.Xml.Serialization.XmlAttribute]
		public string final_country_code;
		[System.Xml.Serialization.XmlAttribute]
		public string final_station_esr;
		[System.Xml.Serialization.XmlAttribute]
		public string final_station_name;
		[System.Xml.Serialization.XmlAttribute]
		public string final_recipient_name;
		[System.Xml.Serialization.XmlAttribute]
		public string final_recipient_address;
		[System.Xml.Serialization.XmlAttribute]
		public string measure_equip_num;
		[System.Xml.Serialization.XmlAttribute]
		public string method;
		[System.Xml.Serialization.XmlAttribute]
		public string sender_note;
		[System.Xml.Serialization.XmlAttribute]
		public string signs;
		[System.Xml.Serialization.XmlAttribute]
		public string marks;
		[System.Xml.Serialization.XmlAttribute]
		public string rw_mark;
		[System.Xml.Serialization.XmlAttribute]
		public string nums;
		[System.Xml.Serialization.XmlAttribute]
		public string country_from;
		[System.Xml.Serialization.XmlAttribute]
		public string country_to;
		[System.Xml.Serialization.XmlAttribute]
		public string mount_para;
		[System.Xml.Serialization.XmlAttribute]
		public string mount_chapter;
		[System.Xml.Serialization.XmlAttribute]
		public string outside_payer_code;
		[System.Xml.Serialization.XmlAttribute]
		public string outside_payer_name;
		[System.Xml.Serialization.XmlAttribute]
		public string place_netto;
		[System.Xml.Serialization.XmlAttribute]
		public string place_brutto;
		[System.Xml.Serialization.XmlAttribute]
		public string loader_position;
		[System.Xml.Serialization.XmlAttribute]
		public string loader_fio;
		[System.Xml.Serialization.XmlAttribute]
		public string termianl_agr_date;
		[System.Xml.Serialization.XmlAttribute]
		public string terminal_agr_num;
		[System.Xml.Serialization.XmlAttribute]
		public string terminal_code;
		[System.Xml.Serialization.XmlAttribute]
		public string terminal_edrpou;
		[System.Xml.Serialization.XmlAttribute]
		public string terminal_k_fil;
		[System.Xml.Serialization.XmlAttribute]
		public string terminal_name;
		[System.Xml.Serialization.XmlAttribute]
		public string terminal_oper_type;
		[System.Xml.Serialization.XmlAttribute]
		public string terminal_station_adm;
		[System.Xml.Serialization.XmlAttribute]
		public string terminal_station_esr;
		[System.Xml.Serialization.XmlAttribute]
		public string terminal_station_name;
		[System.Xml.Serialization.XmlAttribute]
		public string intmd_train_num;
		[System.Xml.Serialization.XmlAttribute]
		public string intmd_train_sign;
		[System.Xml.Serialization.XmlAttribute]
		public string intmd_train_date;
		
		/// <summary>
		/// An empty string counts the same as a missing attribute here, unlike the null-only tests
		/// of the other IsEmpty methods. outside_payer_code and outside_payer_name are not tested,
		/// so a section holding only those two still reports empty.
		/// </summary>
		internal bool IsEmpty()
		{
			if (
				(string.IsNullOrEmpty(this.guard)) &&
				(string.IsNullOrEmpty(this.freeze)) &&
				(string.IsNullOrEmpty(this.cg_info)) &&
				(string.IsNullOrEmpty(this.cg_value)) &&
				(string.IsNullOrEmpty(this.cg_currency)) &&
				(string.IsNullOrEmpty(this.loader)) &&
				(string.IsNullOrEmpty(this.method)) &&
				(string.IsNullOrEmpty(this.measure_equip_num)) &&
				(string.IsNullOrEmpty(this.signs)) &&
				(string.IsNullOrEmpty(this.marks)) &&
				(string.IsNullOrEmpty(this.rw_mark)) &&
				(string.IsNullOrEmpty(this.nums)) &&
				(string.IsNullOrEmpty(this.country_from)) &&
				(string.IsNullOrEmpty(this.country_to)) &&
				(string.IsNullOrEmpty(this.mount_chapter)) &&
				(string.IsNullOrEmpty(this.mount_para)) &&
				(string.IsNullOrEmpty(this.place_netto)) &&
				(string.IsNullOrEmpty(this.place_brutto)) &&
				(string.IsNullOrEmpty(this.loader_position)) &&
				(string.IsNullOrEmpty(this.loader_fio)) &&
				(string.IsNullOrEmpty(this.sender_note)) &&
				(string.IsNullOrEmpty(this.termianl_agr_date)) &&
				(string.IsNullOrEmpty(this.terminal_agr_num)) &&
				(string.IsNullOrEmpty(this.terminal_code)) &&
				(string.IsNullOrEmpty(this.terminal_edrpou)) &&
				(string.IsNullOrEmpty(this.terminal_k_fil)) &&
				(string.IsNullOrEmpty(this.terminal_name)) &&
				(string.IsNullOrEmpty(this.terminal_oper_type)) &&
				(string.IsNullOrEmpty(this.terminal_station_adm)) &&
				(string.IsNullOrEmpty(this.terminal_station_esr)) &&
				(string.IsNullOrEmpty(this.terminal_station_name)) &&
				(string.IsNullOrEmpty(this.final_country_code)) &&
				(string.IsNullOrEmpty(this.final_station_esr)) &&
				(string.IsNullOrEmpty(this.final_station_name)) &&
				(string.IsNullOrEmpty(this.final_recipient_name)) &&
				(string.IsNullOrEmpty(this.final_recipient_address)) &&
				(string.IsNullOrEmpty(this.intmd_train_num)) &&
				(string.IsNullOrEmpty(this.intmd_train_sign)) &&
				(string.IsNullOrEmpty(this.intmd_train_date))
			)
			{
				return true;
			}
			else
			{
				return false;
			}
			
		}
		/// <summary>
		/// Runs the checks in source order and throws a plain Exception with no message at the
		/// first failure, so the caller cannot tell which field failed. Each field is passed by
		/// ref, so FormatChecker can replace the value it accepts.
		/// </summary>
		internal void CheckFormatOfFields()
		{
			// country_from and country_to are required: null fails at once, before FormatChecker
			// is called, while the optional fields below are skipped when null.
			if (this.country_from == null || !FormatChecker.IsDigital(ref this.country_from, 999))
				throw new Exception();
			
			if (this.country_to == null || !FormatChecker.IsDigital(ref this.country_to, 999))
				throw new Exception();
			
			// For the optional fields, null passes and only a present value is checked. An empty
			// string is still passed to FormatChecker, and whatever it returns for "" decides the
			// outcome.
			if (this.guard != null && !FormatChecker.IsDigital(ref this.guard, 9))
				throw new Exception();
			
			if (this.freeze != null && !FormatChecker.IsDigital(ref this.freeze, 1))
				throw new Exception();
			
			// cg_value goes to IsReal with the arguments 8 and 2. This is the only real-number
			// check in this class.
			if (this.cg_value != null && !FormatChecker.IsReal(ref this.cg_value, 8, 2))
				throw new Exception();
			
			if (
				(this.cg_currency != null && !FormatChecker.IsDigital(ref this.cg_currency, 999))
			)
				throw new Exception();
			
			// The value and its currency must come together. Example: cg_value "100.00" with
			// cg_currency null throws here even though each field passed its own check above. Both
			// null passes.
			if (
				(this.cg_currency != null && this.cg_value == null) ||
				(this.cg_value != null && this.cg_currency == null)
			)
				throw new Exception();
			
			// cg_info is tested by length only, so its content is not checked. "" fails, 1 to 400
			// characters pass, and 401 fails.
			if (
				(this.cg_info != null && (this.cg_info.Length == 0 || this.cg_info.Length > 400))
			)
				throw new Exception();
			
			if (this.loader != null && !FormatChecker.IsDigital(ref this.loader, 1))
				throw new Exception();
			
			if (this.method != null && !FormatChecker.IsDigital(ref this.method, 99))
				throw new Exception();
			
			// Same length-only rule with a 50-character ceiling, also used for loader_position and
			// loader_fio below.
			if (
				(this.measure_equip_num != null && (this.measure_equip_num.Length == 0 || this.measure_equip_num.Length > 50))
			)
				throw new Exception();
			
			// The place counts are optional but must be digital when present. Both use the same
			// argument, 999999.
			if (
				(this.place_netto != null && !FormatChecker.IsDigital(ref this.place_netto, 999999))
			)
				throw new Exception();
			
			if (
				(this.place_brutto != null && !FormatChecker.IsDigital(ref this.place_brutto, 999999))
			)
				throw new Exception();
			
			if (
				(this.loader_position != null && (this.loader_position.Length == 0 || this.loader_position.Length > 50))
			)
				throw new Exception();
			
			if (
				(this.loader_fio != null && (this.loader_fio.Length == 0 || this.loader_fio.Length > 50))
			)
				throw new Exception();
		}
		
		
	}
	/// <summary>
	/// A plain carrier for a station's code, name, railway and crossing time, returned by LastOutUZ
	/// and FirstInUZ. It has no XML attributes of its own.
	/// </summary>
	public class StnInfo
	{
		
		public string code;
		public string name;
		public string railway_admin;
		public string cross_time;
		public StnInfo() { }
		/// <summary>
		/// Copies the four values into the fields unchanged. A null argument stays null, which is
		/// how the fallback results mark a missing cross_time.
		/// </summary>
		public StnInfo(string stn_code, string stn_name, string stn_railway_admin, string stn_cross_time)
		{
			this.code = stn_code;
			this.name = stn_name;
			this.railway_admin = stn_railway_admin;
			this.cross_time = stn_cross_time;
		}
	}
	/// <summary>
	/// Route of the consignment, from the departure station to the destination, with the border
	/// crossings in JOINTS in document order. The explicit attribute names here match the field
	/// names, so renaming a field does not change the XML.
	/// </summary>
	public class CONS_FROM_TO
	{
		
		
		[System.Xml.Serialization.XmlAttribute("stn_from")]
		public string stn_from;
		[System.Xml.Serialization.XmlAttribute("name_from")]
		public string name_from;
		[System.Xml.Serialization.XmlAttribute("rw_from")]
		public string rw_from;
		[System.Xml.Serialization.XmlAttribute("stn_to")]
		public string stn_to;
		[System.Xml.Serialization.XmlAttribute("name_to")]
		public string name_to;
		[System.Xml.Serialization.XmlAttribute("rw_smgs_from")]
		public string rw_smgs_from;
		[System.Xml.Serialization.XmlAttribute("rw_smgs_to")]
		public string rw_smgs_to;
		[System.Xml.Serialization.XmlAttribute("rw_to")]
		public string rw_to;
		[System.Xml.Serialization.XmlAttribute("ind")]
		public string ind;
		[System.Xml.Serialization.XmlAttribute]
		public string npp; //используется при разборе
		[System.Xml.Serialization.XmlAttribute("stn_accum")]
		public string stn_accum; //добавлено для 25559033
		[System.Xml.Serialization.XmlAttribute]
		public string name_accum; //добавлено для 25559033
		[System.Xml.Serialization.XmlAttribute]
		public string transplan;
		
		/// <summary>
		/// Optional localized names element. It is not looked at by IsEmpty or CheckFormatOfFields.
		/// </summary>
		[System.Xml.Serialization.XmlElement("FROM_TO_LOC")]
		public CONS_FROM_TO_LOC FROM_TO_LOC;
		
		/// <summary>
		/// Each item is written as a repeated sibling JOINT element with no wrapping element. The
		/// list starts out non-null, so a route with no joints has Count 0 unless something assigns
		/// null.
		/// </summary>
		[System.Xml.Serialization.XmlElement("JOINT")]
		public List<CONS_JOINT> JOINTS = new List<CONS_JOINT>();
		
		/// <summary>
		/// Tests only for null, so an attribute present as "" makes the route non-empty. npp,
		/// name_accum, transplan and FROM_TO_LOC are not tested, so a route carrying only those
		/// counts as empty.
		/// </summary>
		internal bool IsEmpty()
		{
			if (
				(this.stn_from == null) &&
				(this.name_from == null) &&
				(this.rw_from == null) &&
				(this.stn_to == null) &&
				(this.name_to == null) &&
				(this.rw_smgs_from == null) &&
				(this.rw_smgs_to == null) &&
				(this.rw_to == null) &&
				(this.ind == null) &&
				(this.stn_accum == null) &&
				(JOINTS == null || JOINTS.Count == 0)
			)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Both railway codes are required. Every joint must also pass checks on its direction and
		/// railway id, with the argument 1 for direction and 99 for rw_id.
		/// </summary>
		internal void CheckFormatOfFields()
		{
			if (this.rw_from == null || !FormatChecker.IsDigital(ref this.rw_from, 99))
				throw new Exception();
			if (this.rw_to == null || !FormatChecker.IsDigital(ref this.rw_to, 99))
				throw new Exception();
			// A null JOINTS list skips the joint checks entirely. An empty list passes as well.
			if (JOINTS != null)
			{
				foreach (CONS_JOINT jnt in JOINTS)
				{
					// The joint fields are passed to FormatChecker with no null test first, so a
					// joint missing direction or rw_id depends on how FormatChecker treats null.
					if (!FormatChecker.IsDigital(ref jnt.direction, 1))
						throw new Exception();
					
					if (!FormatChecker.IsDigital(ref jnt.rw_id, 99))
						throw new Exception();
				}
			}
		}
		
		public enum ROUTE_KIND 
		{
			PREVIOUS_ROUTE,
			CURRENT_ROUTE
		}
		
		/// <summary>
		/// Walks the joints from last to first and returns the latest one where the route leaves
		/// the UZ railway. Example: joints [enter UZ at A, leave UZ at B, enter UZ at C, leave UZ
		/// at D] give D. If there are no joints, or no matching joint, it falls back to the
		/// destination station with a null cross_time.
		/// </summary>
		internal StnInfo LastOutUZ()
		{
			if (JOINTS == null || JOINTS.Count == 0)
			{
				return new StnInfo(stn_to, name_to, rw_to, null);
			}
			for (int i = JOINTS.Count-1; i >= 0; i--)
			{
				CONS_JOINT jnt = JOINTS[i];
				// Both sides are compared as exact strings. rw_id must equal the decimal form of
				// the UZ enum value that ToString("D") produces, so a padded form such as a
				// leading zero does not match.
				if (jnt.IsLeaving() && jnt.rw_id == CONSIGNMENT.RAILWAY.UZ.ToString("D"))
				{
					return new StnInfo(jnt.stn, jnt.name, jnt.rw_id, jnt.cross_time);
				}
			}
			return new StnInfo(stn_to, name_to, rw_to, null);
		}
		
		
		/// <summary>
		/// Mirror of LastOutUZ. It scans forward and returns the first joint that enters the UZ
		/// railway. With the joints of the example above it gives A. Otherwise it falls back to the
		/// departure station, its railway and a null cross_time.
		/// </summary>
		internal StnInfo FirstInUZ()
		{
			if (JOINTS == null || JOINTS.Count == 0)
			{
				return new StnInfo(stn_from, name_from, rw_from, null);
			}
			foreach (CONS_JOINT jnt in JOINTS)
			{
				if (jnt.IsEntering() && jnt.rw_id == CONSIGNMENT.RAILWAY.UZ.ToString("D"))
				{
					return new StnInfo(jnt.stn, jnt.name, jnt.rw_id, jnt.cross_time);
				}
			}
			return new StnInfo(stn_from, name_from, rw_from, null);
		}
		
	}
	/// <summary>
	/// Localized departure and destination names, one language per element, identified by lang.
	/// </summary>
	public class CONS_FROM_TO_LOC
	{
		
		
		[System.Xml.Serialization.XmlAttribute]
		public string lang;
		[System.Xml.Serialization.XmlAttribute]
		public string name_from;
		[System.Xml.Serialization.XmlAttribute]
		public string name_to;
	}
	/// <summary>
	/// One border crossing on the route: the station, its railway and whether the route enters or
	/// leaves there. direction holds the enum's numeric text, not its name.
	/// </summary>
	public class CONS_JOINT
	{
		
		
		[XmlAttribute("direction")]
		public string direction;
		[XmlAttribute("stn")]
		public string stn;
		[XmlAttribute("name")]
		public string name;
		[XmlAttribute("port_name")]
		public string port_name;
		[XmlAttribute("rw_smgs")]
		public string rw_smgs;
		[XmlAttribute("rw_id")]
		public string rw_id;
		[System.Xml.Serialization.XmlAttribute("cross_time")]
		public string cross_time;
		
		/// <summary>
		/// Optional localized station name element for this joint.
		/// </summary>
		[System.Xml.Serialization.XmlElement("JOINT_LOC")]
		public JOINT_LOC LOCALIZATION;
		
		
		/// <summary>
		/// A parameterless constructor, which XmlSerializer needs to create the object while
		/// reading.
		/// </summary>
		public CONS_JOINT()
		{
		}
		
		/// <summary>
		/// The caller supplies direction already as text, so it must pass "0" or "1" for IsLeaving
		/// or IsEntering to match.
		/// </summary>
		public CONS_JOINT(string _stn_code, string _stn_name, string _railway_code, string _direction, string _cross_time)
		{
			this.direction = _direction;
			this.stn = _stn_code;
			this.name = _stn_name;
			this.rw_id = _railway_code;
			this.cross_time = _cross_time;
		}
		
		/// <summary>
		/// This overload sets port_name and rw_smgs but leaves rw_id null. A joint built this way
		/// never matches the UZ test in LastOutUZ or FirstInUZ.
		/// </summary>
		public CONS_JOINT(string _stn_code, string _stn_name, string _direction, string _cross_time, string _port_name, string _rw_smgs)
		{
			this.direction = _direction;
			this.stn = _stn_code;
			this.name = _stn_name;
			this.cross_time = _cross_time;
			this.port_name = _port_name;
			this.rw_smgs = _rw_smgs;
		}
		
		/// <summary>
		/// ToString("D") turns LEAVE into "0" and ENTER into "1". Those are the only direction
		/// strings the two tests below accept.
		/// </summary>
		public enum JOINT_DIRECTION
		{
			LEAVE,
			ENTER
		}
		
		/// <summary>
		/// An exact string comparison with "1". A null direction returns false without throwing.
		/// </summary>
		public bool IsEntering()
		{
			return this.direction == CONS_JOINT.JOINT_DIRECTION.ENTER.ToString("D");
		}
		
		/// <summary>
		/// An exact string comparison with "0". Any other text, including null, is neither leaving
		/// nor entering, so such a joint is skipped by both route scans.
		/// </summary>
		public bool IsLeaving()
		{
			return this.direction == CONS_JOINT.JOINT_DIRECTION.LEAVE.ToString("D");
		}
		
		
	}
	
	/// <summary>
	/// A localized station name for a joint, keyed by lang.
	/// </summary>
	public class JOINT_LOC
	{
		
		
		[XmlAttribute("lang")]
		public string lang;
		[XmlAttribute("name")]
		public string name;
		
	}
	/// <summary>
	/// Tariff and payment calculation data. Each hand_ field sits beside its computed counterpart
	/// (hand_coeff beside coeff, and so on), and both are checked with the same arguments.
	/// </summary>
	public class CONS_PAY_INFO
	{
		
		
		[System.Xml.Serialization.XmlAttribute("carry_sch")]
		public string carry_sch;
		[System.Xml.Serialization.XmlAttribute("coeff")]
		public string coeff;
		[System.Xml.Serialization.XmlAttribute("distance")]
		public string distance;
		[System.Xml.Serialization.XmlAttribute("pay_type")]
		public string pay_type;
		[System.Xml.Serialization.XmlAttribute("pay_type_old")]
		public string pay_type_old;
		[System.Xml.Serialization.XmlAttribute("calc_reason")]
		public string calc_reason;
		[System.Xml.Serialization.XmlAttribute("tariff_code")]
		public string tariff_code;
		[System.Xml.Serialization.XmlAttribute("coeff_hilo")]
		public string coeff_hilo;
		[System.Xml.Serialization.XmlAttribute("hand_tariff_code")]
		public string hand_tariff_code;
		[System.Xml.Serialization.XmlAttribute("hand_coeff")]
		public string hand_coeff;
		[System.Xml.Serialization.XmlAttribute("hand_coeff_hilo")]
		public string hand_coeff_hilo;
		[System.Xml.Serialization.XmlAttribute("hand_carry_sch")]
		public string hand_carry_sch;
		[System.Xml.Serialization.XmlAttribute("hand_distance")]
		public string hand_distance;
		
		
		
		
		/// <summary>
		/// Written with ToString("D"), these six members become "0" for TEHPD_DEPART through "5"
		/// for CASH_ARRIVE.
		/// </summary>
		public enum PAY_TYPE
		{
			TEHPD_DEPART,//TEHPD(daparture)
			TEHPD_ARRIVE,//TEHPD(destination)
			UZ,//UZ
			FREE,//FREE
			CASH_DEPART,//CASH(departure)
			CASH_ARRIVE//CASH(destination)
		}
		
		/// <summary>
		/// True only when all thirteen attributes are null. An attribute present as "" makes the
		/// section non-empty.
		/// </summary>
		internal bool IsEmpty()
		{
			if (
				(this.carry_sch == null) &&
				(this.coeff == null) &&
				(this.distance == null) &&
				(this.pay_type == null) &&
				(this.pay_type_old == null) &&
				(this.calc_reason == null) &&
				(this.tariff_code == null) &&
				(this.coeff_hilo == null) &&
				(this.hand_tariff_code == null) &&
				(this.hand_coeff == null) &&
				(this.hand_coeff_hilo == null) &&
				(this.hand_carry_sch == null) &&
				(this.hand_distance == null)
			)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		
		/// <summary>
		/// pay_type is the only field rejected outright when it is missing or empty. The later
		/// fields go straight to FormatChecker with no null test, so an absent attribute there
		/// depends on how FormatChecker treats null.
		/// </summary>
		internal void CheckFormatOfFields()
		{
			// Both null and "" are rejected here, before FormatChecker is called, so an empty
			// pay_type always throws.
			if (
				this.pay_type == null ||
				this.pay_type.Length == 0 ||
				!FormatChecker.IsDigital(ref this.pay_type, 5)
			)
				throw new Exception();
			// pay_type_old is optional: null passes, and a present value gets the same check as
			// pay_type.
			if (
				this.pay_type_old != null &&
				!FormatChecker.IsDigital(ref this.pay_type_old, 5)
			)
				throw new Exception();
			if (!FormatChecker.IsDigital(ref this.distance, 999999))
				throw new Exception();
			if (!FormatChecker.IsDigital(ref this.hand_distance, 999999))
				throw new Exception();
			if (!FormatChecker.IsDigital(ref this.carry_sch, 9999))
				throw new Exception();
			if (!FormatChecker.IsDigital(ref this.hand_carry_sch, 9999))
				throw new Exception();
			// The three coefficient pairs all go to IsReal with the arguments 3 and 4.
			if (!FormatChecker.IsReal(ref this.coeff, 3, 4))
				throw new Exception();
			if (!FormatChecker.IsReal(ref this.hand_coeff, 3, 4))
				throw new Exception();
			// The literal 99999999999999 is too large for int, so the C# compiler types it as
			// long, and the IsDigital call here must accept that type.
			if (!FormatChecker.IsDigital(ref this.tariff_code, 99999999999999))
				throw new Exception();
			if (!FormatChecker.IsDigital(ref this.hand_tariff_code, 99999999999999))
				throw new Exception();
			if (!FormatChecker.IsReal(ref this.coeff_hilo, 3, 4))
				throw new Exception();
			if (!FormatChecker.IsReal(ref this.hand_coeff_hilo, 3, 4))
				throw new Exception();
		}
		
	}
	/// <summary>
	/// Attributes recording a refusal act. This class has no behaviour of its own.
	/// </summary>
	public class CONS_REFUSE_EPD
	{
		
		
		[System.Xml.Serialization.XmlAttribute]
		public string act_date;
		[System.Xml.Serialization.XmlAttribute]
		public string act_num;
		[System.Xml.Serialization.XmlAttribute]
		public string info;
		[System.Xml.Serialization.XmlAttribute]
		public string fio;
		[System.Xml.Serialization.XmlAttribute]
		public string esr;
		[System.Xml.Serialization.XmlAttribute]
		public string rang;
	}
	/// <summary>
	/// A single charge or payment line. direction and money_type hold enum values as numeric text.
	/// </summary>
	public class CONS_PAYMENT
	{
		
		
		[System.Xml.Serialization.XmlAttribute]
		public string code;
		[System.Xml.Serialization.XmlAttribute]
		public string subcode;
		[System.Xml.Serialization.XmlAttribute]
		public string sum;
		[System.Xml.Serialization.XmlAttribute]
		public string currency;
		[System.Xml.Serialization.XmlAttribute]
		public string nds;
		[System.Xml.Serialization.XmlAttribute]
		public string direction;
		[System.Xml.Serialization.XmlAttribute]
		public string hand_mode;
		[System.Xml.Serialization.XmlAttribute]
		public string domain;
		[System.Xml.Serialization.XmlAttribute]
		public string surplus;
		// Добавлено для связки технологических сборов с оплатчиком по кредиту на территории страны отправления
		[System.Xml.Serialization.XmlAttribute]
		public string payer_type;
		// Добавлено 27.06.2012 Перечень денег (см. MONEY_TYPE)
		[System.Xml.Serialization.XmlAttribute]
		public string money_type;
		// Добавлено 1.03.2013 в v043 Код станции
		[System.Xml.Serialization.XmlAttribute]
		public string stn;
		
		// Добавлено 11.02.2014 в v044 - Дата проставки ТС оплаты
		[System.Xml.Serialization.XmlAttribute("date")]
		public string date;

		/// <summary>
		/// Under ToString("D") these become "0" for DEPARTURE and "1" for ARRIVAL, which is what
		/// the enum constructor below stores.
		/// </summary>
		public enum DIRECTION
		{
			DEPARTURE,//departure
			ARRIVAL//arrival
		}

		/// <summary>
		/// MANUAL is fixed at 1, so its numeric text is "1".
		/// </summary>
		public enum HAND_MODE
		{
			MANUAL = 1
		}
		
		//Перечень денег
		public enum MONEY_TYPE
		{
			ACCOUNT,//по счету
			CASH//наличными
		}
		
		public CONS_PAYMENT() { }
		
		/// <summary>
		/// Stores the direction as numeric text ("0" or "1") and always sets domain to "0".
		/// subcode, nds and the other attributes stay null.
		/// </summary>
		public CONS_PAYMENT(string _code, DIRECTION _direction, string _sum, string _currency)
		{
			this.code = _code;
			this.direction = _direction.ToString("D");
			this.sum = _sum;
			this.currency = _currency;
			this.domain = "0";
		}
		/// <summary>
		/// Same as the enum overload except that the direction text is stored as given, unchecked.
		/// Passing "ARRIVAL" instead of "1" would be written to the XML as is.
		/// </summary>
		public CONS_PAYMENT(string _code, string _direction, string _sum, string _currency)
		{
			this.code = _code;
			this.direction = _direction;
			this.sum = _sum;
			this.currency = _currency;
			this.domain = "0";
		}
	}
	/// <summary>
	/// Prepayment document fields kept as fixed-format strings. The field comments describe the
	/// expected widths, but this class does not enforce them.
	/// </summary>
	public class CONS_GU57
	{
		
		
		[System.Xml.Serialization.XmlAttribute]
		public string sum; //[10] Из ЭПД 2.0 , "00000001000.00" , Сумма предварительной оплаты. Фиксированная величина поля - 14 знаков + 1 символ-разделитель НСИ- разделитель целой и дробной частей -. (т.е. с учетом десятичной точки). Дробная часть не более двух знаков. Слева добавлены нули до длины поля.
		[System.Xml.Serialization.XmlAttribute]
		public string series; //[8] Из ЭПД 2.0 , "TTYX0004" , TTY(TTX) - код жд администрации, X - неизвестен, предполагаю что 0-город, 1-пригород, YY 00-99- 100-943 - коды областей в соответствии со справочником линий повагонной бланки КЖА, которые выдаются всем дорогам, НСИ: 0347
		[System.Xml.Serialization.XmlAttribute]
		public string num; //[10] Из ЭПД 2.0 , "0000000001" , Фиксированная величина поля - 10 цифр без идентификаторов.
		[System.Xml.Serialization.XmlAttribute]
		public string code; //[14] Из ЭПД 2.0 , "19320006721000" , Код жд администрации +8-значный число, полученное виде округленного частного от деления паспорта отправителя (9-значный цифровой код) на 10. Если частное не целое - округляется до целого по обычным правилам арифметики.
		[System.Xml.Serialization.XmlAttribute]
		public string type; //[4] Из ЭПД 2.0 , "2001" , "Код пункта формирования. . Берется код формирующей дороги из кода по ЕСР, НСИ: 0413"
		[System.Xml.Serialization.XmlAttribute]
		public string direction; //Ставится 0, если предоплата за приём груза и 1 - если предоплата за выдачу
		
		
		/// <summary>
		/// DEPARTURE maps to "0" and ARRIVAL to "1" under ToString("D"), matching the values
		/// described for the direction field.
		/// </summary>
		public enum DIRECTION
		{
			//Ставится 0, если предоплата за приём груза
			DEPARTURE,
			//1 - если предоплата за выдачу
			ARRIVAL
		}
	}
	/// <summary>
	/// Base set of attributes shared by CONS_SENDER and CONS_RECIPIENT. Because of inheritance,
	/// each of those writes all of these attributes in addition to its own.
	/// </summary>
	public class CONS_CLIENT
	{
		
		
		/// <summary>
		/// BY_DEPARTURE maps to "0" and BY_ARRIVAL to "1" under ToString("D"). The direction field
		/// itself is a free string.
		/// </summary>
		public enum DIRECTION
		{
			//приём дорогой грузоотправителя
			BY_DEPARTURE,
			//выдача дорогой грузополучателя
			BY_ARRIVAL
		}
		
		[XmlAttribute("code")]
		public string code;
		[XmlAttribute("carrier_code")]
		public string carrier_code;
		[XmlAttribute("carrier_name")]
		public string carrier_name;
		[XmlAttribute("direction")]
		public string direction;
		[XmlAttribute("name")]
		public string name;
		[XmlAttribute("adress")]
		public string adress;
		[XmlAttribute("mfo")]
		public string mfo;
		[XmlAttribute("account_no")]
		public string account_no;
		[XmlAttribute("bank")]
		public string bank;
		[XmlAttribute("business_unit_num")]
		public string business_unit_num;
		[XmlAttribute("edrpou")]
		public string edrpou;
		[XmlAttribute("city")]
		public string city;
		[XmlAttribute("type")]
		public string type;
		[XmlAttribute("nds_pay_code")]
		public string nds_pay_code;
		[XmlAttribute("phone")]
		public string phone;
		[XmlAttribute("fax")]
		public string fax;
		[XmlAttribute("email")]
		public string email;
	}
	/// <summary>
	/// Localized name and address for a client, one entry per language.
	/// </summary>
	public class CONS_CLIENT_LOC
	{
		
		[System.Xml.Serialization.XmlAttribute("adress")]
		public string adress;
		[System.Xml.Serialization.XmlAttribute("lang")]
		public string lang;
		[System.Xml.Serialization.XmlAttribute("name")]
		public string name;
	}
	/// <summary>
	/// A coded commercial condition with two parameter strings. The constructor copies the three
	/// values unchanged.
	/// </summary>
	public class CONS_COMMERCIAL_CONDITION
	{
		
		[System.Xml.Serialization.XmlAttribute("code")]
		public string code;
		[System.Xml.Serialization.XmlAttribute("param")]
		public string param;
		[System.Xml.Serialization.XmlAttribute("param_de")]
		public string param_de;
		
		public CONS_COMMERCIAL_CONDITION() {}
		public CONS_COMMERCIAL_CONDITION(string _code, string _param, string _param_de)
		{
			this.code = _code;
			this.param = _param;
			this.param_de = _param_de;
		}
	}
	/// <summary>
	/// A sender adds fio and a list of localized entries. The entries are written as repeated
	/// SENDER_LOC elements directly inside the sender element.
	/// </summary>
	public class CONS_SENDER : CONS_CLIENT
	{

		[XmlAttribute("fio")]
		public string fio;

		[XmlElement("SENDER_LOC")]
		public List<CONS_CLIENT_LOC> LOC;
	}
	/// <summary>
	/// A recipient shares CONS_CLIENT_LOC with the sender, but its entries are written under the
	/// element name RECIPIENT_LOC.
	/// </summary>
	public class CONS_RECIPIENT : CONS_CLIENT
	{
		
		[XmlElement("RECIPIENT_LOC")]
		public List<CONS_CLIENT_LOC> LOC;
	}
	/// <summary>
	/// A redirect record: the time of the redirect and an ind value.
	/// </summary>
	public class CONS_REDIRECT
	{
		
		[XmlAttribute("redirect_time")]
		public string redirect_time;
		[XmlAttribute("ind")]
		public string ind;
	}
	/// <summary>
	/// A payer for one carrier's section of the route. sector_num ties it to that section, as its
	/// comment explains.
	/// </summary>
	public class CONS_PAYER
	{
		
		
		[XmlAttribute("carrier_code")]
		public string carrier_code;
		[XmlAttribute("carrier_name")]
		public string carrier_name;
		[XmlAttribute("code")]
		public string code;
		[XmlAttribute("currency")]
		public string currency;
		[XmlAttribute("date_carrier_dog")]
		public string date_carrier_dog;
		[XmlAttribute("num_carrier_dog")]
		public string num_carrier_dog;
		[XmlAttribute("subcode")]
		public string subcode;
		/*Номер участка перевозчика по ЕСР,
		 * который перевозит груз и будет считать
		 * деньги на своём участке
		 * единицы рассчёта будут отличаться:
		 * при перевозке "грузом дороги отправителя":
		 * дорога будет производить рассчёт
		 * на своём участке от ж.д. станции
		 * отправления (исключая саму станцию)
		 * до ж.д. станции, где оформлена накладная
		 * (включая её), по правилам тарифного руководства,
		 * действующего в данной дороге;
		 * при перевозке "грузом дороги получателя":
		 * дорога будет производить рассчёт
		 * на своём участке от ж.д. станции, где
		 * оформлена накладная (включая её),
		 * до ж.д. станции назначения (включая её),
		 * по правилам тарифного руководства,
		 * действующего в данной дороге.
		 */
		[XmlAttribute("sector_num")]
		public string sector_num;
		[XmlAttribute("name")]
		public string name;
		[XmlAttribute("rw_id")]
		public string rw_id;
		[XmlAttribute("direction")]
		public string direction;
		
		/// <summary>
		/// Localized payer entries, written as repeated PAYER_LOC elements.
		/// </summary>
		[XmlElement("PAYER_LOC")]
		public List<CONS_PAYER_LOC> LOCALIZATION;
		
		/// <summary>
		/// BY_DEPARTURE maps to "0" and BY_ARRIVAL to "1" under ToString("D").
		/// </summary>
		public enum DIRECTION
		{
			BY_DEPARTURE,
			BY_ARRIVAL
		}
	}
	public class CONS_PAYER_LOC
	{
		
		[System.Xml.Serialization.XmlAttribute("adress")]
		public string adress;
		[System.Xml.Serialization.XmlAttribute("lang")]
		public string lang;
		[System.Xml.Serialization.XmlAttribute("name")]
		public string name;
	}
	/// <summary>
	/// An act recorded against the consignment. The type field is a free string.
	/// </summary>
	public class CONS_ACT
	{
		
		/// <summary>
		/// ACT_COMMON_TYPE maps to "0" and ACT_COMMERCIAL_TYPE to "1" under ToString("D").
		/// </summary>
		public enum ACT_TYPE
		{
			ACT_COMMON_TYPE,
			ACT_COMMERCIAL_TYPE
		}
		
		[System.Xml.Serialization.XmlAttribute("act_num")]
		public string act_num;
		[System.Xml.Serialization.XmlAttribute("carrier_code")]
		public string carrier_code;
		[System.Xml.Serialization.XmlAttribute("carrier_name")]
		public string carrier_name;
		[System.Xml.Serialization.XmlAttribute("date")]
		public string date;
		[System.Xml.Serialization.XmlAttribute("reason")]
		public string reason;
		[System.Xml.Serialization.XmlAttribute("stn")]
		public string stn;
		[System.Xml.Serialization.XmlAttribute("stn_name")]
		public string stn_name;
		[System.Xml.Serialization.XmlAttribute("oper_date")]
		public string oper_date;
		[System.Xml.Serialization.XmlAttribute("responsible_person")]
		public string responsible_person;
		[System.Xml.Serialization.XmlAttribute("rw_smgs")]
		public string rw_smgs;
		
		[System.Xml.Serialization.XmlAttribute("type")]
		public string type;
		/// <summary>
		/// True only when all eleven attributes are null. An attribute present as "" counts as
		/// data.
		/// </summary>
		public bool IsEmpty()
		{
			if (
				(this.act_num == null) &&
				(this.carrier_code == null) &&
				(this.carrier_name == null) &&
				(this.date == null) &&
				(this.reason == null) &&
				(this.stn == null) &&
				(this.stn_name == null) &&
				(this.oper_date == null) &&
				(this.responsible_person == null) &&
				(this.rw_smgs == null) &&
				(this.type == null)
			)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
	/// <summary>
	/// One carrier and its sector, with the entry and exit stations of that sector.
	/// </summary>
	public class CONS_CARRIER
	{
		
		
		[XmlAttribute("address")]
		public string address;
		[XmlAttribute("code")]
		public string code;
		[XmlAttribute("name")]
		public string name;
		[XmlAttribute("sector_num")]
		public string sector_num;
		[System.Xml.Serialization.XmlAttribute("esr_in")]
		public string esr_in;
		[System.Xml.Serialization.XmlAttribute("esr_name_in")]
		public string esr_name_in;
		[System.Xml.Serialization.XmlAttribute("esr_out")]
		public string esr_out;
		[System.Xml.Serialization.XmlAttribute("esr_name_out")]
		public string esr_name_out;
		[System.Xml.Serialization.XmlAttribute("rw_smgs_in")]
		public string rw_smgs_in;
		[System.Xml.Serialization.XmlAttribute("rw_smgs_out")]
		public string rw_smgs_out;
		[XmlAttribute("status")]
		public string status;
		
		/// <summary>
		/// address and status are not tested, so a carrier with only those set still reports empty.
		/// Every other field counts as data even when it is "".
		/// </summary>
		public bool IsEmpty()
		{
			if (
				(this.code == null) &&
				(this.name == null) &&
				(this.sector_num == null) &&
				(this.esr_in == null) &&
				(this.esr_name_in == null) &&
				(this.esr_out == null) &&
				(this.esr_name_out == null) &&
				(this.rw_smgs_in == null) &&
				(this.rw_smgs_out == null)
			)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
	/// <summary>
	/// Cargo description attributes. Only GetCargoDanger adds behaviour; there are no checks here.
	/// </summary>
	public class CONS_CARGO
	{
		
		
		[XmlAttribute("cg_id")]
		public string cg_id;
		[System.Xml.Serialization.XmlAttribute("cg_name")]
		public string cg_name;
		[System.Xml.Serialization.XmlAttribute("gng_id")]
		public string gng_id;
		[System.Xml.Serialization.XmlAttribute("gng_name")]
		public string gng_name;
		[System.Xml.Serialization.XmlAttribute("un_code")]
		public string un_code;
		[System.Xml.Serialization.XmlAttribute("pack_id")]
		public string pack_id;
		[System.Xml.Serialization.XmlAttribute("packet_count")]
		public string packet_count;
		[System.Xml.Serialization.XmlAttribute("danger_pack_group")]
		public string danger_pack_group;
		[System.Xml.Serialization.XmlAttribute("places")]
		public string places;
		[System.Xml.Serialization.XmlAttribute("size_overage")]
		public string size_overage;
		[System.Xml.Serialization.XmlAttribute("size_overage_cargo")]
		public string size_overage_cargo;
		[System.Xml.Serialization.XmlAttribute("send_weight")]
		public string send_weight;
		[System.Xml.Serialization.XmlAttribute("insur_code")]
		public string insur_code;
		[System.Xml.Serialization.XmlAttribute("insur_name")]
		public string insur_name;
		[System.Xml.Serialization.XmlAttribute("insur_cont")]
		public string insur_cont;
		[System.Xml.Serialization.XmlAttribute("insur_date")]
		public string insur_date;
		[System.Xml.Serialization.XmlAttribute("dang_cls")]
		public string dang_cls;
		[System.Xml.Serialization.XmlAttribute("dang_subcls")]
		public string dang_subcls;
		[System.Xml.Serialization.XmlAttribute("crash_card")]
		public string crash_card;
		[System.Xml.Serialization.XmlAttribute("danger_signs")]
		public string danger_signs;
		[System.Xml.Serialization.XmlAttribute("danger_sng")]
		public string danger_sng;
		[System.Xml.Serialization.XmlAttribute("danger_sng_name")]
		public string danger_sng_name;
		[System.Xml.Serialization.XmlAttribute("nhm_id")]
		public string nhm_id;
		[System.Xml.Serialization.XmlAttribute("nhm_name")]
		public string nhm_name;
		[System.Xml.Serialization.XmlAttribute("nhm_name_de")]
		public string nhm_name_de;
		
		[System.Xml.Serialization.XmlAttribute("attached_card_sign")]
		public string attached_card_sign;
		[System.Xml.Serialization.XmlAttribute("danger_code")]
		public string danger_code;
		[System.Xml.Serialization.XmlAttribute("danger_info")]
		public string danger_info;
		[System.Xml.Serialization.XmlAttribute("danger_text")]
		public string danger_text;
		[System.Xml.Serialization.XmlAttribute("danger_proper_name")]
		public string danger_proper_name;
		[System.Xml.Serialization.XmlAttribute("devices_count")]
		public string devices_count;
		[System.Xml.Serialization.XmlAttribute("packet_sign")]
		public string packet_sign;
		[System.Xml.Serialization.XmlAttribute("density")]
		public string density;
		[System.Xml.Serialization.XmlAttribute("tank_level")]
		public string tank_level;
		[System.Xml.Serialization.XmlAttribute("temperature")]
		public string temperature;
		[System.Xml.Serialization.XmlAttribute("ballast")]
		public string ballast;
		[System.Xml.Serialization.XmlAttribute("density20deg")]
		public string density20deg;
		[System.Xml.Serialization.XmlAttribute("mark_gr")]
		public string mark_gr;
		[System.Xml.Serialization.XmlAttribute("metod_gr")]
		public string metod_gr;
		[System.Xml.Serialization.XmlAttribute("negab_gr")]
		public string negab_gr;
		[System.Xml.Serialization.XmlAttribute("nomer_gr")]
		public string nomer_gr;
		[System.Xml.Serialization.XmlAttribute("sing_gr")]
		public string sing_gr;
		[System.Xml.Serialization.XmlAttribute("waterlevel")]
		public string waterlevel;
		[System.Xml.Serialization.XmlAttribute("weight_place_br_gr")]
		public string weight_place_br_gr;
		[System.Xml.Serialization.XmlAttribute("weight_place_net_gr")]
		public string weight_place_net_gr;
		[System.Xml.Serialization.XmlAttribute("zvvt_num")]
		public string zvvt_num;
		// Добавлено для контейнерных отправок при ввозе (оставшийся вес и грузомест в контейнере для проставления на внутреннюю транспортную накладную)
		[System.Xml.Serialization.XmlAttribute("remaining_weight")]
		public string remaining_weight;
		[System.Xml.Serialization.XmlAttribute("remaining_count")]
		public string remaining_count;
		
		/// <summary>
		/// Hands back the dangerous-goods and insurance fields together in one call. un_code comes
		/// out as _oon, and only the insurance date is transformed on the way.
		/// </summary>
		public void GetCargoDanger(
			out string _dang_class,
			out string _dang_subclass,
			out string _oon,
			out string _crash_card,
			out string _insur_cont,
			out string _insur_date,
			out string _insur_code
		)
		{
			_dang_class = this.dang_cls;
			_dang_subclass = this.dang_subcls;
			_oon = this.un_code;
			_crash_card = this.crash_card;
			_insur_cont = this.insur_cont;
			// insur_date goes through FormatCorrection.DateFromDatetime, while the other six
			// values are copied unchanged.
			_insur_date = FormatCorrection.DateFromDatetime(this.insur_date);
			_insur_code = this.insur_code;
		}
	}
	/// <summary>
	/// Holds only the name attribute.
	/// </summary>
	public class CONS_CARLOAD_AGENT
	{
		
		
		[XmlAttribute("name")]
		public string name;
	}
	/// <summary>
	/// An order reference holding a single load number.
	/// </summary>
	public class CONS_EORDER
	{
		
		
		[XmlAttribute("load_num")]
		public string load_num;
		
		/// <summary>
		/// Like CONS_CARGO_INFO.IsEmpty and unlike the other IsEmpty methods, this treats "" the
		/// same as a missing load_num.
		/// </summary>
		public bool IsEmpty()
		{
			if (
				string.IsNullOrEmpty(this.load_num)
			)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
