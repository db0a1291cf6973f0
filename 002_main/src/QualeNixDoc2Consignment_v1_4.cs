/*
 * Converts an OTPR_v1_4 shipment record into a CONSIGNMENT. ConvertOtpr2Cons is the entry point:
 * it copies flat fields, then hands each nested part to a helper that builds the matching CONS_*
 * object or list, and finally derives category, transport type and loading station from the
 * consignment already assembled. The helpers share that one CONSIGNMENT, so call order matters.
 * Routes, text and payment info must exist before the steps that read them, and empty sub-objects
 * are pruned only after every writer has run. Money amounts arrive as integer strings with two
 * implied decimals and leave as decimal strings; payment codes are mapped through PaysDB.
 */
using System;
using System.Collections.Generic;

using System.Xml.Serialization;

using LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
	/// <summary>
	/// Stateless converter. Every method reads only its arguments and the static helpers PaysDB,
	/// RodWagonDB and Consignment2QualeNixDoc_v1_9, so one instance can convert any number of
	/// records.
	/// </summary>
	class QualeNixDoc2Consignment_v1_4
	{
		/// <summary>
		/// Builds a new CONSIGNMENT from otpr and returns it. The sequence below is ordered on
		/// purpose: CARGO_INFO is created before OtprText2Cons writes into it, PAY_INFO is built
		/// before OtprPayments2Cons reads its pay_type, and FROM_TO is filled before
		/// DetectTransType and DetectStnMount read it. Any exception from a helper, such as a
		/// non-numeric vid in DetectCategory, propagates to the caller and no partial consignment
		/// is returned.
		/// </summary>
		internal CONSIGNMENT ConvertOtpr2Cons(OTPR_v1_4 otpr)
		{
			CONSIGNMENT cons = new CONSIGNMENT();

			cons.set_time = otpr.date_otpr;
			cons.arrival_time = otpr.date_pr;
			cons.arrival_book = otpr.nom_book_pr;
			cons.delivery_time = otpr.srok_end;
			cons.message_time = otpr.date_grpol;
			cons.credit_time = otpr.date_vid;
			cons.num = otpr.nom_doc;
			cons.seria = otpr.ser_doc;
			// Seeds the old number and series from OTPRDP. OtprRoute2ConsRoute runs later and
			// overwrites both when any route carries PEREADR_INFO, so the route values win.
			if (otpr.OTPRDP != null)
			{
				cons.num_old = otpr.OTPRDP.nom_osn_doc;
				cons.seria_old = otpr.OTPRDP.ser_osn_doc;
			}
			cons.docset_id = otpr.kod_doc;
			cons.doc_lang = otpr.doc_lang;
			cons.locom = otpr.pr_locom;
			// Speed is mapped by a static helper on the reverse converter class, so both
			// directions share one mapping.
			cons.speed = Consignment2QualeNixDoc_v1_9.OTPRSpeed2ConsingnmentSpeed(otpr.speed);
			cons.plan_num = otpr.nom_plan;
			cons.plan_date = otpr.date_plan;
			cons.trans_kind = otpr.rab_esr;
			cons.arrival_trans_kind = otpr.rab_esr_pr;
			cons.route_num = otpr.nom_marsh_grot;
			// The enum value is stored as its numeric string, for example value 3 becomes "3"; an
			// undetected category leaves the field null.
			CONSIGNMENT.Category? category = DetectCategory(otpr);
			cons.category = category != null ? ((int)category.Value).ToString() : null;
			cons.kod_marsh_grot = otpr.kod_marsh_grot;
			cons.esr_rz_marsh_grot = otpr.esr_rz_marsh_grot;
			cons.use_sender_warrant = otpr.use_sender_warrant;
			cons.vmd_customs_num = otpr.vmd_nom_custom;
			cons.vmd_num = otpr.vmd_nom_declar;
			cons.vmd_year = otpr.vmd_year_declar;
			cons.customs_reg_date = otpr.vmd_date_declar;

			// Each sum becomes a CONS_PAYMENT with code "556" and currency "980": sum_deliv for
			// arrival, osum for departure. Div100 turns "12345" into "123.45". The list is created
			// on first use, so with neither sum present PAYMENTS is left as the constructor set
			// it.
			if (otpr.sum_deliv != null)
			{
				if (cons.PAYMENTS == null)
                    cons.PAYMENTS = new List<CONS_PAYMENT>();
				cons.PAYMENTS.Add(new CONS_PAYMENT("556", CONS_PAYMENT.DIRECTION.ARRIVAL, Div100(otpr.sum_deliv), "980"));
			}
            if (otpr.osum != null)
            {
                if (cons.PAYMENTS == null)
                    cons.PAYMENTS = new List<CONS_PAYMENT>();
                cons.PAYMENTS.Add(new CONS_PAYMENT("556", CONS_PAYMENT.DIRECTION.DEPARTURE, Div100(otpr.osum), "980"));
            }
			// Always created here so OtprText2Cons can add to it; it is dropped near the end if
			// nothing was filled in.
			cons.CARGO_INFO = new CONS_CARGO_INFO();
			cons.CARGO_INFO.guard = otpr.pr_vohr;
			cons.CARGO_INFO.freeze = otpr.freeze;
			cons.CARGO_INFO.loader = otpr.loader;
			cons.CARGO_INFO.method = otpr.metod;
			cons.CARGO_INFO.country_from = otpr.country_otpr;
			cons.CARGO_INFO.country_to = otpr.country_nazn;
			if (otpr.PAC != null)
			{
				cons.CARGO_INFO.place_brutto = otpr.PAC.weight_place_br;
				cons.CARGO_INFO.place_netto = otpr.PAC.weight_place_net;
			}

			// Must run before DetectTransType and DetectStnMount, which both read FROM_TO.
			cons = OtprRoute2ConsRoute(otpr, cons);

			OtprText2Cons(otpr.TEXT, cons);

			// Acts tied to a specific wagon are left out here; WagonsFromOTPRWagons attaches them
			// to the matching wagon instead.
			cons.ACTS = FromOtprActs(otpr.ACTS);

			// Otpr2ConsPayInfo never returns null, so OtprPayments2Cons below can read
			// PAY_INFO.pay_type.
			cons.PAY_INFO = Otpr2ConsPayInfo(otpr);

			ConvertClients(otpr.CLIENTS, out cons.SENDER, out cons.RECIPIENT);

			cons.PAYERS = ConvertPayers(otpr.PAYERS);

			// Appends code-mapped payments and GU57 records to the consignment through AddPayment
			// and AddGU57, after the sums added at the top.
			cons = OtprPayments2Cons(otpr.PAYERS, cons);

			cons.RW_STATMENTS = OtprRWStatments2Cons(otpr.RW_STATMENTS);

			cons.SENDER_DOCS = OtprSenderDocs2Cons(otpr.SENDER_DOCS);

			cons.SENDER_STATEMENTS = OtprSenderStatments2Cons(otpr.SENDER_STATMENTS);

			cons.WAGONS = WagonsFromOTPRWagons(otpr.WAGONS, otpr.ACTS, otpr.PAC);

			cons.CONTAINERS = ContainersFromOTPRContainers(otpr.CONTAINERS);

			cons.SPECIAL_CONDS = OtprSpecialCond2Cons(otpr.SPEC_CONDS);

			cons.COMMERCIAL_CONDITIONS = OtprCommercialCond2Cons(otpr.COMMERCIAL_CONDITIONS);

			cons.SHTEMPELS = OtprShtempels2Cons(otpr.SHTEMPELS);

			cons.CIM_INFO = OtprCimInfo2Cons(otpr.CIM_INFO);

			cons.CARGO_RECIPIENT = Otpr2CargoRecipient(otpr);

			cons.REFUSE_EPD = Otpr2RefuseEPD(otpr.REFUSE_EPD);

			// Pruning happens only after every writer has run. Pruning earlier would lose fields
			// that later steps add to CARGO_INFO or read from PAY_INFO.
			if (cons.PAY_INFO.IsEmpty())
				cons.PAY_INFO = null;

			if (cons.CARGO_INFO.IsEmpty())
				cons.CARGO_INFO = null;

			// Uses the first FROM_TO entry and, if it survived pruning, CARGO_INFO's countries.
			// Null when the railways of that entry are unknown.
			CONSIGNMENT.TransType? transtype = DetectTransType(cons);
			cons.trans_type = transtype != null ? ((int)transtype.Value).ToString() : null;

			// The loading station is the departure station of the route marked CURRENT_ROUTE, or
			// null if there is none.
			cons.stn_mount = DetectStnMount(cons);

			return cons;
		}

		/// <summary>
		/// Null in, null out. Otherwise copies the refusal act fields one to one, with pib going to
		/// fio.
		/// </summary>
		private CONS_REFUSE_EPD Otpr2RefuseEPD(OTPR_REFUSE_EPD_v1_4 otpr_refuse_epd)
		{
            if (otpr_refuse_epd == null)
                return null;

			CONS_REFUSE_EPD refuse_epd = new CONS_REFUSE_EPD();

			refuse_epd.act_date = otpr_refuse_epd.act_date;
			refuse_epd.act_num = otpr_refuse_epd.act_nom;
			refuse_epd.esr = otpr_refuse_epd.esr;
			refuse_epd.fio = otpr_refuse_epd.pib;
			refuse_epd.info = otpr_refuse_epd.info;
			refuse_epd.rang = otpr_refuse_epd.rang;

            return refuse_epd;
		}

		/// <summary>
		/// Returns null when the input is null, when it is empty, or when every act is a wagon act,
		/// because the list is created only for the first act that is kept.
		/// </summary>
		private List<CONS_ACT> FromOtprActs(List<OTPR_ACT_v1_4> otpr_acts)
		{
			if (otpr_acts == null)
				return null;

			List<CONS_ACT> acts = null;
            foreach (OTPR_ACT_v1_4 otpr_act in otpr_acts)
			{
				if (IsWagonAct(otpr_act))
					continue;

				CONS_ACT act = OtprAct2ConsAct(otpr_act);

				if (acts == null)
                    acts = new List<CONS_ACT>();

                acts.Add(act);
			}
			return acts;
		}

		/// <summary>
		/// Copies the act fields. The raw type is copied first, so any value other than "common" or
		/// "commercial" passes through unchanged, while those two become "0" and "1".
		/// </summary>
		private CONS_ACT OtprAct2ConsAct(OTPR_ACT_v1_4 otpr_act)
		{
			CONS_ACT act = new CONS_ACT();

			act.act_num = otpr_act.nom_akt;
			act.date = otpr_act.date_akt;
			act.oper_date = otpr_act.oper_date;
			act.reason = otpr_act.prichina_akt;
			act.stn = otpr_act.stn_akt;
			act.stn_name = otpr_act.stn_name_akt;
			act.type = otpr_act.type;
			act.responsible_person = otpr_act.responsible_person;

			if (otpr_act.type != null)
			{
				switch (otpr_act.type)
				{
					case "common":
						act.type = "0";
						break;
					case "commercial":
						act.type = "1";
						break;
				}
			}

			return act;
		}

		/// <summary>
		/// Reads the route selected by GetRoute with CURRENT_ROUTE and returns its stn_from.
		/// </summary>
		private string DetectStnMount(CONSIGNMENT cons)
		{
			CONS_FROM_TO route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
			if (route == null)
				return null;

			return route.stn_from;
		}

		/// <summary>
		/// Walks every payer's PAYS. PaysDB maps the (kod, podkod) pair to a CONS_PAYMENT carrying
		/// code and direction; pairs it does not know are skipped. Each kept payment gets the
		/// converted sum, currency, station, date and domain "0" before it is added to cons.
		/// </summary>
		private CONSIGNMENT OtprPayments2Cons(List<OTPR_PL_v1_4> otpr_payers, CONSIGNMENT cons)
		{
			if (otpr_payers == null)
				return cons;

            foreach (OTPR_PL_v1_4 otpr_payer in otpr_payers)
			{
				if (otpr_payer.PAYS != null)
				{
                    foreach (OTPR_PAY_v1_4 otpr_pay in otpr_payer.PAYS)
					{
						CONS_PAYMENT cons_pay = PaysDB.OtprPay2ConsPay(otpr_pay.kod, otpr_pay.podkod);
						if (cons_pay == null)
							continue;

						cons_pay.sum = OtprSum2ConsSum(otpr_pay.summa);
						cons_pay.currency = otpr_pay.currency;
						cons_pay.stn = otpr_pay.stn;
						cons_pay.date = otpr_pay.date;
						cons_pay.domain = "0";

						// A non-null hand_mode marks a payment whose money_type comes from the
						// consignment's pay type. CASH_ARRIVE or CASH_DEPART gives CASH, any other
						// pay type gives ACCOUNT. hand_mode is then reset to "0".
						if (cons_pay.hand_mode != null)
						{
							if (cons.PAY_INFO != null)
							{
								cons_pay.money_type =
									cons.PAY_INFO.pay_type == ((int)CONS_PAY_INFO.PAY_TYPE.CASH_ARRIVE).ToString() ||
									cons.PAY_INFO.pay_type == ((int)CONS_PAY_INFO.PAY_TYPE.CASH_DEPART).ToString()
									? ((int)CONS_PAYMENT.MONEY_TYPE.CASH).ToString() :
									((int)CONS_PAYMENT.MONEY_TYPE.ACCOUNT).ToString();
							}
							cons_pay.hand_mode = "0";
						}

						// A receipt number forces money_type to CASH, overriding the value chosen
						// above. It also records a GU57 entry with the same code and direction and
						// its own copy of the converted sum.
						if (otpr_pay.nom_doc != null)
						{
							cons_pay.money_type = ((int)CONS_PAYMENT.MONEY_TYPE.CASH).ToString();

							CONS_GU57 gu57 = new CONS_GU57();
							gu57.code = cons_pay.code;
							gu57.direction = cons_pay.direction;
							gu57.num = otpr_pay.nom_doc;
							gu57.series = otpr_pay.ser_doc;
							gu57.sum = OtprSum2ConsSum(otpr_pay.summa);

							cons.AddGU57(gu57);
						}

						cons.AddPayment(cons_pay);
					}
				}
			}

			return cons;
		}

		/// <summary>
		/// Inserts a decimal point before the last two digits: "5" gives "0.05", "42" gives "0.42",
		/// "12345" gives "123.45". Null stays null and an empty string stays empty, which is where
		/// this differs from Div100, which returns null for empty input.
		/// </summary>
		public static string OtprSum2ConsSum(string otpr_sum)
		{
			if (otpr_sum == null)
				return null;
			if (otpr_sum.Length == 0)
				return "";
			if (otpr_sum.Length == 1)
				return "0.0" + otpr_sum;
			if (otpr_sum.Length == 2)
				return "0." + otpr_sum;

			string output = otpr_sum.Substring(0, otpr_sum.Length - 2) + "." +
				otpr_sum.Substring(otpr_sum.Length - 2, 2);

			return output;
		}

		/// <summary>
		/// Always returns a new object, even when the record has no payment data. ConvertOtpr2Cons
		/// nulls it afterwards if IsEmpty reports nothing set.
		/// </summary>
		private CONS_PAY_INFO Otpr2ConsPayInfo(OTPR_v1_4 otpr)
		{
            CONS_PAY_INFO pay_info = new CONS_PAY_INFO();
            
			pay_info.pay_type = otpr.type_pay;
			pay_info.distance = otpr.distance_way;
			// The distance is copied to hand_distance only when pr_distance is "1", so a manual
			// distance is recorded only when flagged.
			if (otpr.pr_distance == "1")
			{
				pay_info.hand_distance = otpr.distance_way;
			}
			// Automatic and manual carriage schemes come from the same SCHEMA list, filtered by
			// pr_sch. Only the manual result has "" turned into null; an automatic result of "" is
			// kept.
			pay_info.carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, false);
			pay_info.hand_carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, true);
			if (pay_info.hand_carry_sch != null && pay_info.hand_carry_sch.Length == 0)
				pay_info.hand_carry_sch = null;

			// The pay type before redirection is taken from the route with the highest numeric
			// index.
			OTPR_ROUTE_v1_4 route = GetLastRoute(otpr.ROUTE);
			if (route != null && route.PEREADR_INFO != null)
				pay_info.pay_type_old = route.PEREADR_INFO.type_pay_old;

			if (otpr.TEXT != null)
				pay_info.calc_reason = otpr.TEXT.calc_reason;

			// Each TAKS entry fills exactly one field, tested in this order. An exception tariff
			// code (automatic or manual) comes first. Next is a type-3 up/down coefficient
			// (automatic or manual). Last is a plain coefficient (automatic or manual). A later
			// entry for the same field overwrites an earlier one, and entries matching no branch
			// are ignored.
			if (otpr.TAKS != null)
			{
                foreach (OTPR_TAKS_v1_4 otpr_taks in otpr.TAKS)
				{
					if (otpr_taks.iskl_mode == ((int)OTPR_TAKS_v1_4.ISKL_MODE.AUTOMATIC).ToString())
						pay_info.tariff_code = otpr_taks.iskl_tar;
					else if (otpr_taks.iskl_mode == ((int)OTPR_TAKS_v1_4.ISKL_MODE.MANUAL).ToString())
						pay_info.hand_tariff_code = otpr_taks.iskl_tar;
					else if (otpr_taks.coeff_type == ((int)OTPR_TAKS_v1_4.COEFF_TYPE.COEFF_TYPE3_UP_DOWN).ToString())
					{
						if (otpr_taks.coeff_mode == ((int)OTPR_TAKS_v1_4.COEFF_MODE.AUTOMATIC).ToString())
						{
							pay_info.coeff_hilo = otpr_taks.coeff_value;
						}
						else if (otpr_taks.coeff_mode == ((int)OTPR_TAKS_v1_4.COEFF_MODE.MANUAL).ToString())
						{
							pay_info.hand_coeff_hilo = otpr_taks.coeff_value;
						}
					}
					else if (otpr_taks.coeff_mode == ((int)OTPR_TAKS_v1_4.COEFF_MODE.AUTOMATIC).ToString())
					{
						pay_info.coeff = otpr_taks.coeff_value;
					}
					else if (otpr_taks.coeff_mode == ((int)OTPR_TAKS_v1_4.COEFF_MODE.MANUAL).ToString())
					{
						pay_info.hand_coeff = otpr_taks.coeff_value;
					}
				}
			}

			return pay_info;
		}

		/// <summary>
		/// Picks the route whose index parses to the largest integer. An index that fails to parse
		/// counts as -1 and can never beat the starting max of -1, and on equal indexes the first
		/// one wins. Example: indexes "0", "x", "1" select the "1" route. Returns null for a null
		/// list or when no index parses to 0 or above.
		/// </summary>
		private OTPR_ROUTE_v1_4 GetLastRoute(List<OTPR_ROUTE_v1_4> routes)
		{
			if (routes == null)
				return null;

			int max_index = -1;
			OTPR_ROUTE_v1_4 last_route = null;
            foreach (OTPR_ROUTE_v1_4 route in routes)
			{
				int index = -1;
				try
				{
					index = Convert.ToInt32(route.index);
				}
				catch
				{
				}

				if (index > max_index)
				{
					max_index = index;
					last_route = route;
				}
			}

			return last_route;
		}

		/// <summary>
		/// The same pattern is used by the next three converters: a null or empty list gives null,
		/// otherwise one output entry per input entry, in input order.
		/// </summary>
		private List<CONS_COMMERCIAL_CONDITION> OtprCommercialCond2Cons(List<OTPR_COMMERCIAL_CONDITION_v1_4> otpr_conds)
		{
			if (otpr_conds == null || otpr_conds.Count == 0)
				return null;

			List<CONS_COMMERCIAL_CONDITION> cons_comm_conds = new List<CONS_COMMERCIAL_CONDITION>();
            foreach (OTPR_COMMERCIAL_CONDITION_v1_4 otpr_comm_cond in otpr_conds)
            {
                cons_comm_conds.Add(
                    new CONS_COMMERCIAL_CONDITION(otpr_comm_cond.code, otpr_comm_cond.param, otpr_comm_cond.param_de)
                    );
            }
            return cons_comm_conds;
        }

        private List<CONS_SENDER_DOC> OtprSenderDocs2Cons(List<OTPR_SENDER_DOC_v1_4> otpr_sender_docs)
		{
			if (otpr_sender_docs == null || otpr_sender_docs.Count == 0)
				return null;

			List<CONS_SENDER_DOC> cons_sender_docs = new List<CONS_SENDER_DOC>();
			foreach (OTPR_SENDER_DOC_v1_4 otpr_sender_doc in otpr_sender_docs)
            {
                cons_sender_docs.Add(
                    new CONS_SENDER_DOC(otpr_sender_doc.id, otpr_sender_doc.description)
                    );
            }
            return cons_sender_docs;
        }

        private List<CONS_SENDER_STATEMENT> OtprSenderStatments2Cons(List<OTPR_SENDER_STATMENT_v1_4> otpr_statments)
		{
			if (otpr_statments == null || otpr_statments.Count == 0)
				return null;

			List<CONS_SENDER_STATEMENT> cons_sender_statments = new List<CONS_SENDER_STATEMENT>();
            foreach (OTPR_SENDER_STATMENT_v1_4 otpr_statment in otpr_statments)
            {
                cons_sender_statments.Add(
                    new CONS_SENDER_STATEMENT(otpr_statment.code, otpr_statment.param, otpr_statment.param_de)
                    );
            }
            return cons_sender_statments;
        }

        private List<CONS_SPECIAL_COND> OtprSpecialCond2Cons(List<OTPR_SPEC_COND_v1_4> otpr_spec_conds)
		{
			if (otpr_spec_conds == null || otpr_spec_conds.Count == 0)
				return null;

			List<CONS_SPECIAL_COND> cons_spec_conds = new List<CONS_SPECIAL_COND>();
			// The third constructor argument is always passed as null here; the metal name and
			// value name go in the fourth and fifth positions.
			foreach (OTPR_SPEC_COND_v1_4 otpr_spec_cond in otpr_spec_conds)
				cons_spec_conds.Add(
					new CONS_SPECIAL_COND(otpr_spec_cond.code, otpr_spec_cond.val, null, otpr_spec_cond.name_metal, otpr_spec_cond.name_val)
					);
			return cons_spec_conds;
		}

		/// <summary>
		/// Null or empty gives null; otherwise code, param and param_de are copied into one new
		/// statement per input entry.
		/// </summary>
		private List<CONS_RW_STATMENT> OtprRWStatments2Cons(List<OTPR_RW_STATMENT_v1_4> otpr_statments)
		{
			if (otpr_statments == null || otpr_statments.Count == 0)
				return null;

			List<CONS_RW_STATMENT> cons_statments = new List<CONS_RW_STATMENT>();
			CONS_RW_STATMENT cons_statment;
            foreach (OTPR_RW_STATMENT_v1_4 otpr_statment in otpr_statments)
			{
				cons_statment = new CONS_RW_STATMENT();
				cons_statment.code = otpr_statment.code;
				cons_statment.param = otpr_statment.param;
                cons_statment.param_de = otpr_statment.param_de;

                cons_statments.Add(cons_statment);
			}
			return cons_statments;
		}

		/// <summary>
		/// Copies one route, adding localization only when present. The joint list is created
		/// lazily, so a route without joints keeps JOINTS unset.
		/// </summary>
		private CONS_FROM_TO FromOtprRoute(OTPR_ROUTE_v1_4 otpr_route)
		{
			if (otpr_route == null)
				return null;

			CONS_FROM_TO from_to = new CONS_FROM_TO();

			from_to.ind = otpr_route.index;
			from_to.stn_from = otpr_route.stn_from;
			from_to.name_from = otpr_route.name_from;
			from_to.rw_from = otpr_route.rw_from;
			from_to.stn_to = otpr_route.stn_to;
			from_to.name_to = otpr_route.name_to;
			from_to.rw_to = otpr_route.rw_to;

			if (otpr_route.LOCALIZATION != null)
			{
				CONS_FROM_TO_LOC loc = new CONS_FROM_TO_LOC();
				loc.lang = otpr_route.LOCALIZATION.lang;
				loc.name_from = otpr_route.LOCALIZATION.name_from;
				loc.name_to = otpr_route.LOCALIZATION.name_to;
				from_to.FROM_TO_LOC = loc;
			}

			if (otpr_route.JOINTS != null)
			{
                foreach (OTPR_JOINT_v1_4 otpr_joint in otpr_route.JOINTS)
				{
					CONS_JOINT cons_joint = CreateJointFromOtprJoint(otpr_joint);
					if (from_to.JOINTS == null)
                        from_to.JOINTS = new List<CONS_JOINT>();
                    from_to.JOINTS.Add(cons_joint);
				}
			}
			return from_to;
		}

		private CONS_JOINT CreateJointFromOtprJoint(OTPR_JOINT_v1_4 otpr_joint)
		{
			if (otpr_joint == null)
				return null;

			CONS_JOINT joint = new CONS_JOINT();

			joint.cross_time = otpr_joint.cross_time;
			joint.direction = otpr_joint.direction;
			joint.stn = otpr_joint.stn;
			joint.name = otpr_joint.stn_name;
			joint.rw_id = otpr_joint.admin;
			if (otpr_joint.LOCALIZATION != null)
			{
				joint.LOCALIZATION = new JOINT_LOC();
				joint.LOCALIZATION.lang = otpr_joint.LOCALIZATION.lang;
				joint.LOCALIZATION.name = otpr_joint.LOCALIZATION.stn_name;
			}

			return joint;
		}

		/// <summary>
		/// Rebuilds FROM_TO from scratch, so the list is never null after this call. The rest
		/// depends on OTPRDP: when it is present, the incoming route is relabeled as the previous
		/// route and a current route is synthesized. The single-entry fixup near the end then makes
		/// sure a lone route is always marked current.
		/// </summary>
		private CONSIGNMENT OtprRoute2ConsRoute(OTPR_v1_4 otpr, CONSIGNMENT cons)
		{
			cons.FROM_TO = new List<CONS_FROM_TO>();
			if (otpr.ROUTE != null)
			{
                foreach (OTPR_ROUTE_v1_4 otpr_route in otpr.ROUTE)
				{
					CONS_FROM_TO from_to = FromOtprRoute(otpr_route);
					if (from_to != null)
						cons.FROM_TO.Add(from_to);

					// Redirection info overwrites the old series and number set from OTPRDP. If
					// several routes carry it, the last one processed wins.
					if (otpr_route.PEREADR_INFO != null)
					{
						cons.seria_old = otpr_route.PEREADR_INFO.ser_perv_doc;
						cons.num_old = otpr_route.PEREADR_INFO.nom_perv_doc;

						// REDIRECT is replaced, not appended to, so at most one redirect with ind
						// "0" survives: the one from the last route that has a redirect date.
						if (otpr_route.PEREADR_INFO.date_pereadr != null)
						{
							cons.REDIRECT = new List<CONS_REDIRECT>();
							CONS_REDIRECT redirect = new CONS_REDIRECT();
							cons.REDIRECT.Add(redirect);
							redirect.ind = "0";
							redirect.redirect_time = otpr_route.PEREADR_INFO.date_pereadr;
						}
					}
				}
			}

			if (otpr.OTPRDP != null)
			{
                // With exactly one converted route, that route becomes the previous route, because
                // OTPRDP describes the new leg that is appended next.
                if (cons.FROM_TO != null && cons.FROM_TO.Count == 1)
                {
                    foreach (CONS_FROM_TO route in cons.FROM_TO)
                        route.ind = ((int)CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE).ToString();
                }

				if (cons.FROM_TO == null)
					cons.FROM_TO = new List<CONS_FROM_TO>();
				// The current route departs from OTPRDP's station and railway, and its joints are
				// copied from OTPRDP.
				CONS_FROM_TO current_route = new CONS_FROM_TO();
                cons.FROM_TO.Add(current_route);
				current_route.ind = ((int)CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE).ToString();
				current_route.name_from = otpr.OTPRDP.stn_name_otpr;
				current_route.stn_from = otpr.OTPRDP.stn_otpr;
				current_route.rw_from = otpr.OTPRDP.admin_otpr;
				if (otpr.OTPRDP.JOINTS != null)
				{
                    foreach (OTPR_JOINT_v1_4 otpr_joint in otpr.OTPRDP.JOINTS)
					{
						CONS_JOINT cons_joint = CreateJointFromOtprJoint(otpr_joint);
						if (current_route.JOINTS == null)
                            current_route.JOINTS = new List<CONS_JOINT>();
                        current_route.JOINTS.Add(cons_joint);
					}
				}

				// The destination of the new current route is copied from the previous route,
				// since redirection keeps the final destination. With no previous route, the
				// destination stays unset.
				CONS_FROM_TO prev_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);
				if (prev_route != null)
				{
					current_route.stn_to = prev_route.stn_to;
					current_route.name_to = prev_route.name_to;
					current_route.rw_to = prev_route.rw_to;
					// Localization is built if either side has it. The language is taken from the
					// previous route first and OTPRDP second; the departure name comes from OTPRDP
					// and the arrival name from the previous route.
					if (prev_route.FROM_TO_LOC != null ||
						otpr.OTPRDP.LOCALIZATION != null
						)
					{
						current_route.FROM_TO_LOC = new CONS_FROM_TO_LOC();
						if (prev_route.FROM_TO_LOC != null)
							current_route.FROM_TO_LOC.lang = prev_route.FROM_TO_LOC.lang;
						else
							current_route.FROM_TO_LOC.lang = otpr.OTPRDP.LOCALIZATION.lang;
						if (otpr.OTPRDP.LOCALIZATION != null)
							current_route.FROM_TO_LOC.name_from = otpr.OTPRDP.LOCALIZATION.stn_name_otpr;
						if (prev_route.FROM_TO_LOC != null)
							current_route.FROM_TO_LOC.name_to = prev_route.FROM_TO_LOC.name_to;
					}
				}
			}

			// A lone entry is always the current route. This covers records without OTPRDP and
			// OTPRDP records whose ROUTE list was empty. Example: one route plus OTPRDP gives two
			// entries, so this step leaves them alone.
			if (cons.FROM_TO != null && cons.FROM_TO.Count == 1)
			{
				cons.FROM_TO[0].ind = ((int)CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE).ToString();
			}

			// trans_plan is attached only if a current route exists after the steps above.
			if (otpr.trans_plan != null)
			{
				CONS_FROM_TO current_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
				if (current_route != null)
					current_route.transplan = otpr.trans_plan;
			}

			return cons;
		}

		/// <summary>
		/// Same scaling as OtprSum2ConsSum but built with Insert, and empty input gives null.
		/// Example: "7" gives "0.07", "980" gives "9.80".
		/// </summary>
		private string Div100(string value)
		{
			if (value == null || value.Length == 0)
				return null;

			if (value.Length == 1)
				return "0.0" + value;

			if (value.Length == 2)
				return "0." + value;

			return value.Insert(value.Length - 2, ".");
		}


		/// <summary>
		/// priznak "1" wins over any vid. Otherwise vid is parsed with Convert.ToInt32, so a
		/// non-numeric vid throws and the exception leaves ConvertOtpr2Cons.
		/// </summary>
		private CONSIGNMENT.Category? DetectCategory(OTPR_v1_4 otpr)
		{
			if (otpr.priznak == "1")
				return CONSIGNMENT.Category.no_work_park;

			if (otpr.vid != null && otpr.vid.Length > 0)
			{
				switch (Convert.ToInt32(otpr.vid))
				{
					case 4: return CONSIGNMENT.Category.container;
					case 15: return CONSIGNMENT.Category.container_group;
					case 14: return CONSIGNMENT.Category.container_route;
					// Codes 5, 7, 8 and 9, and any code not listed, yield no category, and the
					// field stays null.
					case 5:
					case 7:
					case 8:
					case 9:
						break;
					case 3: return CONSIGNMENT.Category.route;
					case 10: return CONSIGNMENT.Category.scep;
					case 2: return CONSIGNMENT.Category.wagon;
					case 6: return CONSIGNMENT.Category.wagon_group;
				}
			}

			return null;
		}

		private CONSIGNMENT.TransType? DetectTransType(CONSIGNMENT cons)
		{
			// Only the first FROM_TO entry is examined. When OTPRDP was present, that entry is the
			// previous route, not the synthesized current one.
			if (cons.FROM_TO == null ||
				cons.FROM_TO.Count == 0 ||
				cons.FROM_TO[0].rw_from == null ||
				cons.FROM_TO[0].rw_to == null)
				return null;

			if (cons.FROM_TO != null && cons.FROM_TO.Count > 0)
			{
				CONS_FROM_TO route = cons.FROM_TO[0];
				// Same railway at both ends. If that railway is not UZ the shipment is transit.
				// Within UZ, the same station is local, and otherwise the cargo countries decide
				// between export, import and inner.
				if (route.rw_from == route.rw_to)
				{
					if (route.rw_from != ((int)CONSIGNMENT.RAILWAY.UZ).ToString())
						return CONSIGNMENT.TransType.transit;

					if (route.stn_from == route.stn_to)
						return CONSIGNMENT.TransType.local;

					if (cons.CARGO_INFO != null)
					{
						string uzr = ((int)CONSIGNMENT.COUNTRY.UKRNAINE).ToString();
						// Leaving Ukraine for another country is export and entering Ukraine from
						// another country is import. Each is split by whether the other country
						// passes IsSmgsCountry.
						if (cons.CARGO_INFO.country_from == uzr && cons.CARGO_INFO.country_to != uzr)
						{
							if (CONSIGNMENT.IsSmgsCountry(cons.CARGO_INFO.country_to))
								return CONSIGNMENT.TransType.export_sng;
							return CONSIGNMENT.TransType.export_3rd_countries;
						}
						else if (cons.CARGO_INFO.country_to == uzr && cons.CARGO_INFO.country_from != uzr)
						{
							if (CONSIGNMENT.IsSmgsCountry(cons.CARGO_INFO.country_from))
								return CONSIGNMENT.TransType.import_sng;
							return CONSIGNMENT.TransType.import_3rd_countries;
						}
					}

					return CONSIGNMENT.TransType.inner;
				}
				else
				{
					// Different railways: neither end UZ gives transit, arriving on UZ gives
					// import_sng, and departing from UZ gives export_sng. The country-based split
					// is not applied on this path.
					if (route.rw_from != ((int)CONSIGNMENT.RAILWAY.UZ).ToString())
					{
						if (route.rw_to != ((int)CONSIGNMENT.RAILWAY.UZ).ToString())
							return CONSIGNMENT.TransType.transit;

						return CONSIGNMENT.TransType.import_sng;
					}
					else
					{
						return CONSIGNMENT.TransType.export_sng;
					}
				}
			}

			return CONSIGNMENT.TransType.inner;
		}

		/// <summary>
		/// Joins carry_sch values of entries whose pr_sch equals the requested mode, separated by
		/// commas. Example: [A auto, B manual, C auto] in automatic mode gives "A,C". A non-empty
		/// list with no match gives "", while a null or empty list gives null.
		/// </summary>
		private string OTPRSchema2ConsignmentSchema(List<OTPR_SCHEMA_v1_4> otpr_schemas, bool is_manual)
		{
			if (otpr_schemas == null || otpr_schemas.Count == 0)
				return null;

			string output = "";

			string kind_pr = is_manual ? ((int)OTPR_SCHEMA_v1_4.KIND_PR_SHC.MANUAL).ToString() :
				((int)OTPR_SCHEMA_v1_4.KIND_PR_SHC.AUMOMATIC).ToString();

            foreach (OTPR_SCHEMA_v1_4 otpr_schema in otpr_schemas)
			{
				if (kind_pr != otpr_schema.pr_sch)
					continue;

				if (output.Length != 0)
					output += ",";

				output += otpr_schema.carry_sch;
			}
			return output;
		}

		/// <summary>
		/// Both outputs start null. A SENDER entry replaces any earlier sender, so the last one
		/// wins. Only the sender gets the representative name in fio.
		/// </summary>
		private void ConvertClients(List<OTPR_CLIENT_v1_4> otpr_clients, out CONS_SENDER cons_sender, out List<CONS_RECIPIENT> cons_recipients)
		{
			cons_sender = null;
			cons_recipients = null;

			if (otpr_clients == null)
				return;
            foreach (OTPR_CLIENT_v1_4 otpr_client in otpr_clients)
			{
				if (otpr_client.type == ((int)OTPR_CLIENT_TYPE.SENDER).ToString())
				{
					cons_sender = new CONS_SENDER();
					cons_sender.code = otpr_client.kod;
					cons_sender.name = otpr_client.name;
					cons_sender.adress = otpr_client.adress;
					cons_sender.edrpou = otpr_client.okpo;
					cons_sender.email = otpr_client.email;
					cons_sender.fax = otpr_client.fax;
					cons_sender.mfo = otpr_client.mfo;
					cons_sender.phone = otpr_client.phone;
					cons_sender.nds_pay_code = otpr_client.nds_pay_code;
					cons_sender.account_no = otpr_client.account;
					cons_sender.bank = otpr_client.bank;
					cons_sender.city = otpr_client.city;
					cons_sender.fio = otpr_client.representative_pib;
					cons_sender.LOC = OTPR_ClientLoc2CONS_Loc(otpr_client.CLIENT_LOC);
				}
				else if (otpr_client.type == ((int)OTPR_CLIENT_TYPE.RECEPIENT).ToString())
				{
					CONS_RECIPIENT cons_recipient;

					cons_recipient = new CONS_RECIPIENT();
					cons_recipient.direction = ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString();
					cons_recipient.code = otpr_client.kod;
					cons_recipient.name = otpr_client.name;
					cons_recipient.adress = otpr_client.adress;
					cons_recipient.edrpou = otpr_client.okpo;
					cons_recipient.email = otpr_client.email;
					cons_recipient.fax = otpr_client.fax;
					cons_recipient.mfo = otpr_client.mfo;
					cons_recipient.phone = otpr_client.phone;
					cons_recipient.nds_pay_code = otpr_client.nds_pay_code;
					cons_recipient.account_no = otpr_client.account;
					cons_recipient.bank = otpr_client.bank;
					cons_recipient.city = otpr_client.city;
					cons_recipient.LOC = OTPR_ClientLoc2CONS_Loc(otpr_client.CLIENT_LOC);
					// Each RECEPIENT entry replaces the list with two identical recipients, one
					// BY_DEPARTURE and one BY_ARRIVAL, so only the last recipient in the input
					// survives.
					cons_recipients = new List<CONS_RECIPIENT>();
					cons_recipients.Add(cons_recipient);

					cons_recipient = new CONS_RECIPIENT();
					cons_recipient.direction = ((int)CONS_CLIENT.DIRECTION.BY_ARRIVAL).ToString();
					cons_recipient.code = otpr_client.kod;
					cons_recipient.name = otpr_client.name;
					cons_recipient.adress = otpr_client.adress;
					cons_recipient.edrpou = otpr_client.okpo;
					cons_recipient.email = otpr_client.email;
					cons_recipient.fax = otpr_client.fax;
					cons_recipient.mfo = otpr_client.mfo;
					cons_recipient.phone = otpr_client.phone;
					cons_recipient.nds_pay_code = otpr_client.nds_pay_code;
					cons_recipient.account_no = otpr_client.account;
					cons_recipient.bank = otpr_client.bank;
					cons_recipient.city = otpr_client.city;
					cons_recipient.LOC = OTPR_ClientLoc2CONS_Loc(otpr_client.CLIENT_LOC);
					cons_recipients.Add(cons_recipient);
				}
			}
		}

		/// <summary>
		/// Null or empty gives null; otherwise language, name and address are copied per entry.
		/// </summary>
		private List<CONS_CLIENT_LOC> OTPR_ClientLoc2CONS_Loc(List<OTPR_CLIENT_LOC_v1_4> otpr_locs)
		{
			if (otpr_locs == null || otpr_locs.Count == 0)
				return null;

			List<CONS_CLIENT_LOC> locs = new List<CONS_CLIENT_LOC>();
            foreach (OTPR_CLIENT_LOC_v1_4 otpr_loc in otpr_locs)
            {
                CONS_CLIENT_LOC loc = new CONS_CLIENT_LOC();
                loc.lang = otpr_loc.lang;
                loc.name = otpr_loc.name;
                loc.adress = otpr_loc.adress;

                locs.Add(loc);
            }
            return locs;
        }

        /// <summary>
        /// Every payer is converted, including those whose type is not recognized.
        /// </summary>
        private List<CONS_PAYER> ConvertPayers(List<OTPR_PL_v1_4> otpr_payers)
		{
			if (otpr_payers == null || otpr_payers.Count == 0)
				return null;

			List<CONS_PAYER> payers = new List<CONS_PAYER>();

			if (otpr_payers != null)
			{
                foreach (OTPR_PL_v1_4 otpr_payer in otpr_payers)
				{
					CONS_PAYER cons_payer = new CONS_PAYER();

					// direction is set only for the three listed payer types; for any other type
					// it keeps the CONS_PAYER default.
					if (otpr_payer.type == ((int)OTPR_PL_v1_4.TYPE.DEPARTURE_PAYER).ToString() ||
						otpr_payer.type == ((int)OTPR_PL_v1_4.TYPE.ARRIVAL_PAYER).ToString() ||
						otpr_payer.type == ((int)OTPR_PL_v1_4.TYPE.ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ).ToString()
						)
						cons_payer.direction = otpr_payer.type;
					cons_payer.code = otpr_payer.kod_plat;
					cons_payer.subcode = otpr_payer.podkod_exp;
					cons_payer.name = otpr_payer.name_plat;
					cons_payer.rw_id = otpr_payer.kod_adm;
					if (otpr_payer.LOCALIZATION != null && otpr_payer.LOCALIZATION.Count > 0)
					{
						cons_payer.LOCALIZATION = new List<CONS_PAYER_LOC>();
						foreach (OTPR_PL_LOC_v1_4 otpr_payer_loc in otpr_payer.LOCALIZATION)
						{
							CONS_PAYER_LOC cons_payer_loc = new CONS_PAYER_LOC();
							cons_payer_loc.lang = otpr_payer_loc.lang;
							cons_payer_loc.adress = otpr_payer_loc.adress;
							cons_payer_loc.name = otpr_payer_loc.name;

							cons_payer.LOCALIZATION.Add(cons_payer_loc);
						}
					}
					payers.Add(cons_payer);
				}
			}
			if (payers.Count == 0)
				return null;
			return payers;
		}

		/// <summary>
		/// Converts wagons without acts, reload data or payments, copying only identity, cargo and
		/// seal fields through Wagon2ConsWagon.
		/// </summary>
		private List<CONS_WAGON> WagonsFromCanonicalWagons(List<OTPR_WAGON_v1_4> otpr_wagons)
		{
			if (otpr_wagons == null || otpr_wagons.Count == 0)
				return null;

			List<CONS_WAGON> cons_wagons = new List<CONS_WAGON>();
            foreach (OTPR_WAGON_v1_4 otpr_wagon in otpr_wagons)
			{
				CONS_WAGON cons_wagon = Wagon2ConsWagon(otpr_wagon);
                cons_wagons.Add(cons_wagon);
			}
			return cons_wagons;
		}

		/// <summary>
		/// The basic wagon mapping. Each cargo takes the wagon's negab_v as its out-of-gauge value.
		/// </summary>
		private CONS_WAGON Wagon2ConsWagon(OTPR_WAGON_v1_4 otpr_wagon)
		{
			CONS_WAGON cons_wagon = new CONS_WAGON();

			cons_wagon.wagon_num = otpr_wagon.nomer;
			cons_wagon.rw_owner = otpr_wagon.kod_adm;
			cons_wagon.axis = otpr_wagon.kol_os;
			cons_wagon.property = otpr_wagon.pr_sobst;
			cons_wagon.use_as = otpr_wagon.use;
			cons_wagon.cond_cnt = otpr_wagon.kol_conductor;
			cons_wagon.size_overage_tools = otpr_wagon.negab_do;
			cons_wagon.size_overage_ps = otpr_wagon.negab_rs;
			cons_wagon.cg_old = otpr_wagon.etsng_old;
			cons_wagon.gng_old = otpr_wagon.gng_old;

			if (otpr_wagon.CARGOS != null && otpr_wagon.CARGOS.Count > 0)
			{
				cons_wagon.CARGOS = new List<CONS_CARGO>();
				foreach (OTPR_COLLECT_V_v1_4 collect in otpr_wagon.CARGOS)
				{
                    cons_wagon.CARGOS.Add(LoadCargo(collect, otpr_wagon.negab_v));
				}
			}

			cons_wagon.SEALS = ConvertOtprZPUS2ConsZPUS(otpr_wagon.ZPUS);

			return cons_wagon;
		}

		/// <summary>
		/// A wagon act names a wagon number and carries a nom_dved. FromOtprActs skips such acts
		/// and WagonsFromOTPRWagons uses them.
		/// </summary>
		private bool IsWagonAct(OTPR_ACT_v1_4 act)
		{
			return
				act.vagon_nom != null && act.vagon_nom.Length > 0 &&
				act.nom_dved != null
				;
		}

		/// <summary>
		/// Converts every wagon with its own act. The act is the first wagon act whose vagon_nom
		/// equals the wagon number, or null if none matches.
		/// </summary>
		private List<CONS_WAGON> WagonsFromOTPRWagons(List<OTPR_WAGON_v1_4> otpr_wagons, List<OTPR_ACT_v1_4> otpr_acts, OTPR_PAC_v1_4 otpr_pac)
		{
			if (otpr_wagons == null || otpr_wagons.Count == 0)
				return null;

			List<CONS_WAGON> cons_wagons = new List<CONS_WAGON>();
			foreach (OTPR_WAGON_v1_4 otpr_wagon in otpr_wagons)
			{
				OTPR_ACT_v1_4 wagon_act = null;
				if (otpr_acts != null)
				{
                    foreach (OTPR_ACT_v1_4 otpr_act in otpr_acts)
					{
						if (!IsWagonAct(otpr_act))
							continue;

						if (otpr_act.vagon_nom != null && otpr_act.vagon_nom == otpr_wagon.nomer)
						{
							wagon_act = otpr_act;
							break;
						}
					}
				}
				CONS_WAGON cons_wagon = Wagon2OTPRWagon(otpr_wagon, wagon_act);
				cons_wagons.Add(cons_wagon);
			}

			// The package count from PAC fills only the first cargo of the first wagon, and only
			// when that cargo has no places count of its own.
			if (otpr_pac != null &&
				cons_wagons.Count > 0 &&
				cons_wagons[0].CARGOS != null &&
				cons_wagons[0].CARGOS.Count > 0 &&
				cons_wagons[0].CARGOS[0].places == null
				)
				cons_wagons[0].CARGOS[0].places = otpr_pac.kol_pac;

			return cons_wagons;
		}

		/// <summary>
		/// The full wagon mapping. It adds removal data, weights, rod type via RodWagonDB, reload
		/// data and wagon payments to the basic fields.
		/// </summary>
		private CONS_WAGON Wagon2OTPRWagon(OTPR_WAGON_v1_4 otpr_wagon, OTPR_ACT_v1_4 otpr_act)
		{
			CONS_WAGON cons_wagon = new CONS_WAGON();

			cons_wagon.wagon_num = otpr_wagon.nomer;
			cons_wagon.rw_owner = otpr_wagon.kod_adm;
			cons_wagon.axis = otpr_wagon.kol_os;
			cons_wagon.property = otpr_wagon.pr_sobst;
			cons_wagon.use_as = otpr_wagon.use;
			cons_wagon.cond_cnt = otpr_wagon.kol_conductor;
			cons_wagon.size_overage_tools = otpr_wagon.negab_do;
			cons_wagon.size_overage_ps = otpr_wagon.negab_rs;
			cons_wagon.cg_old = otpr_wagon.etsng_old;
			cons_wagon.gng_old = otpr_wagon.gng_old;

			cons_wagon.is_removed = otpr_wagon.is_removed;
			cons_wagon.change = otpr_wagon.pr_zam;
			cons_wagon.remove_weight = otpr_wagon.remove_weight;
			cons_wagon.roller_weight = otpr_wagon.roller_weight;
			cons_wagon.rod = RodWagonDB.OtprRod2Cons(otpr_wagon.rod_vag);
			cons_wagon.max_weight = otpr_wagon.gruzp;
			cons_wagon.calc_weight = otpr_wagon.calc_weight;
			cons_wagon.tare = otpr_wagon.ves_tary_arc;
            cons_wagon.tank_type = otpr_wagon.usl_tip;
            if (otpr_wagon.TOOLS != null && otpr_wagon.TOOLS.ves_tools != null)
				cons_wagon.tool_weight = otpr_wagon.TOOLS.ves_tools;

			// Act details are copied only for a wagon flagged is_removed "1". An act found for a
			// wagon that is not removed is ignored.
			if (otpr_act != null && cons_wagon.is_removed == "1")
			{
				cons_wagon.ser = otpr_act.ser_dved;
				cons_wagon.num = otpr_act.nom_dved;
				cons_wagon.act_num = otpr_act.nom_akt;
				cons_wagon.act_date = otpr_act.date_akt;
				cons_wagon.esr = otpr_act.stn_akt;
				cons_wagon.cut_stn_name = otpr_act.stn_name_akt;
				cons_wagon.cut_stn_rw = otpr_act.admin_akt;
				cons_wagon.act_reason = otpr_act.prichina_akt;
				cons_wagon.cut_date = otpr_act.date_dved;
			}

			if (otpr_wagon.CARGOS != null && otpr_wagon.CARGOS.Count > 0)
			{
				cons_wagon.CARGOS = new List<CONS_CARGO>();
				foreach (OTPR_COLLECT_v1_4 collect in otpr_wagon.CARGOS)
					cons_wagon.CARGOS.Add(LoadCargo(collect, otpr_wagon.negab_v));
			}

			cons_wagon.SEALS = ConvertOtprZPUS2ConsZPUS(otpr_wagon.ZPUS);

			cons_wagon.RELOAD = OtprReload2Cons(otpr_wagon.PEREGR_V);

			cons_wagon.PAYMENTS = OtprWagonPays2ConsWagonPays(otpr_wagon.PAYS);

			return cons_wagon;
		}

		/// <summary>
		/// Like container payments, but the currency is always "980" and the domain "0". Codes
		/// PaysDB does not know are dropped, and null is returned when none remain.
		/// </summary>
		private List<CONS_PAYMENT> OtprWagonPays2ConsWagonPays(List<OTPR_PAY_V_v1_4> otpr_wagon_pays)
		{
			if (otpr_wagon_pays == null || otpr_wagon_pays.Count == 0)
				return null;

			List<CONS_PAYMENT> cons_payments = new List<CONS_PAYMENT>();
			foreach (OTPR_PAY_V_v1_4 otpr_wagon_pay in otpr_wagon_pays)
			{
				CONS_PAYMENT cons_payment = PaysDB.OtprPay2ConsPay(otpr_wagon_pay.kod, otpr_wagon_pay.podkod);
				if (cons_payment == null)
					continue;
				cons_payment.sum = OtprSum2ConsSum(otpr_wagon_pay.summa);
				cons_payment.currency = "980";
				cons_payment.domain = "0";
				cons_payments.Add(cons_payment);
			}
			if (cons_payments.Count == 0)
				return null;
			return cons_payments;
		}

		/// <summary>
		/// Null in, null out. Otherwise copies reload station, target wagon number and weight.
		/// </summary>
		private CONS_RELOAD OtprReload2Cons(OTPR_PEREGR_v1_4 otpr_peregr)
		{
            if (otpr_peregr == null)
                return null;

			CONS_RELOAD peregr = new CONS_RELOAD();
			peregr.stn = otpr_peregr.esr_per;
			peregr.wagon_num = otpr_peregr.nom_pereg;
			peregr.rw_weight = otpr_peregr.vesg;

			return peregr;
		}

		/// <summary>
		/// The overload for wagon seals. Both overloads treat the elements as OTPR_ZPU_v1_4 and
		/// convert them the same way; the list's element type decides which one the compiler picks.
		/// </summary>
		private List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<OTPR_ZPU_V_v1_4> otpr_zpu_list)
        {
            if (otpr_zpu_list == null || otpr_zpu_list.Count == 0)
				return null;

			List<CONS_SEAL> cons_zpu_list = new List<CONS_SEAL>();
			foreach (OTPR_ZPU_v1_4 otpr_zpu in otpr_zpu_list)
            {
                cons_zpu_list.Add(OtprZPU2ConsZPU(otpr_zpu));
            }
			return cons_zpu_list;
		}

		/// <summary>
		/// The overload for container seals, chosen by the OTPR_ZPU_K_v1_4 list type.
		/// </summary>
		private List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<OTPR_ZPU_K_v1_4> otpr_zpu_list)
        {
            if (otpr_zpu_list == null || otpr_zpu_list.Count == 0)
				return null;

			List<CONS_SEAL> cons_zpu_list = new List<CONS_SEAL>();
			foreach (OTPR_ZPU_v1_4 otpr_zpu in otpr_zpu_list)
				cons_zpu_list.Add(OtprZPU2ConsZPU(otpr_zpu));

			return cons_zpu_list;
		}

		/// <summary>
		/// A null seal yields null, and the caller adds that null to its list as is.
		/// </summary>
		private CONS_SEAL OtprZPU2ConsZPU(OTPR_ZPU_v1_4 otpr_zpu)
		{
			if (otpr_zpu == null)
				return null;

			CONS_SEAL cons_zpu = new CONS_SEAL();
			cons_zpu.zpu_id = otpr_zpu.zpu;
			cons_zpu.stn = otpr_zpu.esr_zpu;
			cons_zpu.check_sign = otpr_zpu.nom_zpu;
			cons_zpu.owner_zpu = otpr_zpu.sobst_zpu;

			return cons_zpu;
		}

		private List<CONS_CONTAINER> ContainersFromOTPRContainers(List<OTPR_CONTAINER_v1_4> otpr_containers)
		{
			if (otpr_containers == null || otpr_containers.Count == 0)
				return null;

			List<CONS_CONTAINER> cons_containers = new List<CONS_CONTAINER>();
			foreach (OTPR_CONTAINER_v1_4 container in otpr_containers)
				cons_containers.Add(Containter2ConsContainer(container));

			return cons_containers;
		}


		/// <summary>
		/// Cargos from a container get null as their out-of-gauge value, unlike wagon cargos.
		/// </summary>
		private CONS_CONTAINER Containter2ConsContainer(OTPR_CONTAINER_v1_4 container)
		{
			CONS_CONTAINER cons_cont = new CONS_CONTAINER();

			cons_cont.cont_num = container.nom_cont;
			cons_cont.wagon_num = container.nom_vag;
			cons_cont.max_weight = container.gruzp;
			cons_cont.rw_owner = container.kod_adm;
			cons_cont.size_type_code = container.kod_tiporazmer;
			cons_cont.feature = container.prizn;
			cons_cont.size_type = container.tiporazmer;
			cons_cont.tare = container.ves_tary_arc;
			cons_cont.cim_size_type = container.cim_size_type;
            cons_cont.info = container.info_cont;

            cons_cont.property = GetConsContainerProperty(container.pr_sobst, container.prizn);

			if (container.CARGOS != null && container.CARGOS.Count > 0)
			{
				cons_cont.CARGOS = new List<CONS_CARGO>();
				foreach (OTPR_COLLECT_v1_4 collect in container.CARGOS)
					cons_cont.CARGOS.Add(LoadCargo(collect, null));
			}

			cons_cont.SEALS = ConvertOtprZPUS2ConsZPUS(container.ZPUS);

			cons_cont.PAYMENTS = OtprContainerPays2ConsContainerPays(container.PAYS);

			return cons_cont;
		}

		/// <summary>
		/// Remaps ownership codes: "1" becomes "2", "2" and "4" become "1", "3" and "5" become "0",
		/// and any other value, null included, passes through unchanged.
		/// </summary>
		private string GetConsContainerProperty(string pr_sobst, string prizn)
		{
            if (pr_sobst == "1")
		        return "2";
		    if (pr_sobst == "2")
                return "1";
            if (pr_sobst == "4")
                return "1";
            if (pr_sobst == "3" || pr_sobst == "5")
                return "0";

		    return pr_sobst;
		}

		/// <summary>
		/// Unlike the wagon version, this returns an empty list rather than null when every code is
		/// dropped.
		/// </summary>
		private List<CONS_PAYMENT> OtprContainerPays2ConsContainerPays(List<OTPR_PAY_K_v1_4> otpr_cont_pays)
		{
			if (otpr_cont_pays == null || otpr_cont_pays.Count == 0)
				return null;

			List<CONS_PAYMENT> cons_payments = new List<CONS_PAYMENT>();
			foreach (OTPR_PAY_K_v1_4 otpr_cont_pay in otpr_cont_pays)
			{
				CONS_PAYMENT cons_payment = PaysDB.OtprPay2ConsPay(otpr_cont_pay.kod, otpr_cont_pay.podkod);
				if (cons_payment == null)
					continue;
				cons_payment.sum = OtprSum2ConsSum(otpr_cont_pay.summa);
				cons_payment.currency = "980";
				cons_payment.domain = "0";
				cons_payments.Add(cons_payment);
			}
			return cons_payments;
		}


		/// <summary>
		/// Copies one cargo. negab_v comes from the enclosing wagon, so all cargos in one wagon
		/// share it.
		/// </summary>
		private CONS_CARGO LoadCargo(OTPR_COLLECT_v1_4 collect, string negab_v)
		{
			CONS_CARGO cargo = new CONS_CARGO();

			cargo.size_overage_cargo = negab_v;
			cargo.cg_id = collect.kod_etsng;
			cargo.cg_name = collect.name_etsng;
			cargo.gng_id = collect.kod_gng;
			cargo.gng_name = collect.name_gng;
			cargo.dang_cls = collect.danger;
			cargo.danger_sng = collect.danger_sng;
			cargo.danger_sng_name = collect.danger_sng_name;
			cargo.dang_subcls = collect.p_danger;
			cargo.un_code = collect.nom_oon;
			cargo.crash_card = collect.nom_card;
			cargo.insur_cont = collect.nom_polis;
			cargo.insur_date = collect.date_strah_dog;
			cargo.insur_code = collect.strah_komp;
			cargo.insur_name = collect.name_komp;
			cargo.nhm_id = collect.nhm_id;
			cargo.places = collect.kol_pac;
			cargo.pack_id = collect.pac;
			cargo.send_weight = collect.vesg;

			return cargo;
		}

		/// <summary>
		/// Null or empty gives null; otherwise each stamp's number and text become cod and info.
		/// </summary>
		private List<CONS_SHTEMPEL> OtprShtempels2Cons(List<OTPR_SHTEMPEL_v1_4> otpr_shtempels)
		{
			if (otpr_shtempels == null || otpr_shtempels.Count == 0)
				return null;

			List<CONS_SHTEMPEL> cons_shtempels = new List<CONS_SHTEMPEL>();

			CONS_SHTEMPEL shtempel;
            foreach (OTPR_SHTEMPEL_v1_4 otpr_shtempel in otpr_shtempels)
			{
				shtempel = new CONS_SHTEMPEL();
				shtempel.cod = otpr_shtempel.nom_sht;
				shtempel.info = otpr_shtempel.info_sht;

                cons_shtempels.Add(shtempel);
			}

			return cons_shtempels;
		}

		/// <summary>
		/// Does nothing when TEXT is null. Otherwise it fills consignment fields and CARGO_INFO,
		/// creating CARGO_INFO if a caller has not already done so.
		/// </summary>
		private void OtprText2Cons(OTPR_TEXT_v1_4 otpr_text, CONSIGNMENT cons)
		{
			if (otpr_text == null)
				return;

			cons.branch = otpr_text.branch;
			cons.adddoc = otpr_text.doc_grot;
			cons.statement = otpr_text.zayava;
			cons.rw_note = otpr_text.rw_note;
			cons.warrant_num = otpr_text.nom_permit;
			cons.warrant_date = otpr_text.date_permit;
			cons.create_place = otpr_text.create_place;
			cons.create_place_de = otpr_text.create_place_de;
			cons.carrier_from = otpr_text.carrier_from;
			cons.expimp_contract = otpr_text.nom_dog;
			cons.document_name = otpr_text.rwc_doc_name;
			cons.optional_note = otpr_text.marks;

			CONS_CARGO_INFO cargo_info = cons.CARGO_INFO;
			if (cargo_info == null)
				cargo_info = cons.CARGO_INFO = new CONS_CARGO_INFO();

			cargo_info.sender_note = otpr_text.sender_note;
			cargo_info.signs = otpr_text.sing;
			cargo_info.rw_mark = otpr_text.rw_mark;
			cargo_info.nums = otpr_text.nom_gr;
			cargo_info.cg_info = otpr_text.name_gr;
			cargo_info.marks = otpr_text.marks_gr;
			cargo_info.mount_chapter = otpr_text.mount_chapter;
			cargo_info.mount_para = otpr_text.mount_para;
			cargo_info.loader_position = otpr_text.loader_position;
			cargo_info.loader_fio = otpr_text.loader_fio;
			cargo_info.outside_payer_code = otpr_text.outside_payer_code;
			cargo_info.outside_payer_name = otpr_text.outside_payer_name;

			// The cashier for direction "0" is reused if one exists and created otherwise, then
			// given name_tov as its last name.
			if (otpr_text.name_tov != null)
			{
				CONS_CASHIER cashier = cons.GetCashier("0");
				if (cashier == null)
				{
					cashier = new CONS_CASHIER();
					if (cons.CASHIERS == null)
                        cons.CASHIERS = new List<CONS_CASHIER>();
                    cons.CASHIERS.Add(cashier);
				}

				cashier.direction = "0";
				cashier.last_name = otpr_text.name_tov;
			}
		}

		/// <summary>
		/// Built from the record's address, passport and warrant fields. Returns null when IsEmpty
		/// reports nothing set.
		/// </summary>
		private CONS_CARGO_RECIPIENT Otpr2CargoRecipient(OTPR_v1_4 otpr)
		{
			CONS_CARGO_RECIPIENT cargo_recipient = new CONS_CARGO_RECIPIENT();

			cargo_recipient.city = otpr.city;
			cargo_recipient.house = otpr.house;
			cargo_recipient.street = otpr.street;
			cargo_recipient.apartment = otpr.apartam;
			cargo_recipient.passp_ser = otpr.ser_passp;
			cargo_recipient.passp_num = otpr.nom_passp;
			cargo_recipient.warrant_num = otpr.nom_dover;
			cargo_recipient.warrant_date = otpr.date_dover;
            cargo_recipient.deliv_note = otpr.deliv_note;
            cargo_recipient.use_recipient_warrant = otpr.use_recipient_warrant;

			// GetClient returns the first recipient, whereas ConvertClients keeps the last. With
			// several recipients, this name can come from a different client.
			OTPR_CLIENT_v1_4 client = GetClient(otpr, OTPR_CLIENT_TYPE.RECEPIENT);
			if (client != null)
				cargo_recipient.name = client.representative_pib;

            if (cargo_recipient.IsEmpty())
                return null;
			return cargo_recipient;
		}

		/// <summary>
		/// Linear search that returns the first client whose type string equals the enum's numeric
		/// value, or null.
		/// </summary>
		private OTPR_CLIENT_v1_4 GetClient(OTPR_v1_4 otpr, OTPR_CLIENT_TYPE type)
		{
			if (otpr.CLIENTS == null)
				return null;

            foreach (OTPR_CLIENT_v1_4 client in otpr.CLIENTS)
			{
				if (client.type == ((int)type).ToString())
					return client;
			}
			
			return null;
		}

        /// <summary>
        /// Null or empty CIM data gives null; otherwise every field is copied one to one.
        /// </summary>
        private CONS_CIM_INFO OtprCimInfo2Cons(OTPR_CIM_INFO_v1_4 otpr_cim_info)
        {
            if (otpr_cim_info == null || otpr_cim_info.IsEmpty())
                return null;

            CONS_CIM_INFO cim_info = new CONS_CIM_INFO();

            cim_info.arr_agent_code_1 = otpr_cim_info.arr_agent_code_1;
            cim_info.arr_agent_code_2 = otpr_cim_info.arr_agent_code_2;
            cim_info.arr_agent_code_3 = otpr_cim_info.arr_agent_code_3;
            cim_info.arr_agent_code_4 = otpr_cim_info.arr_agent_code_4;
            cim_info.custom_stn_code = otpr_cim_info.custom_stn_code;
            cim_info.custom_stn_name = otpr_cim_info.custom_stn_name;
            cim_info.custom_stn_name_de = otpr_cim_info.custom_stn_name_de;
            cim_info.cuv = otpr_cim_info.cuv;
            cim_info.dep_agent_code_1 = otpr_cim_info.dep_agent_code_1;
            cim_info.dep_agent_code_2 = otpr_cim_info.dep_agent_code_2;
            cim_info.dep_agent_code_3 = otpr_cim_info.dep_agent_code_3;
            cim_info.dep_agent_code_4 = otpr_cim_info.dep_agent_code_4;
            cim_info.extraordinarily = otpr_cim_info.extraordinarily;
            cim_info.fr_fracht_max = otpr_cim_info.fr_fracht_max;
            cim_info.fr_fracht_sum = otpr_cim_info.fr_fracht_sum;
            cim_info.incoterms_code = otpr_cim_info.incoterms_code;
            cim_info.incoterms_station = otpr_cim_info.incoterms_station;
            cim_info.interest_currency = otpr_cim_info.interest_currency;
            cim_info.interest_value = otpr_cim_info.interest_value;
            cim_info.nonexpert_system = otpr_cim_info.nonexpert_system;
            cim_info.others_agents = otpr_cim_info.others_agents;
            cim_info.payment = otpr_cim_info.payment;
            cim_info.payment_bill_date = otpr_cim_info.payment_bill_date;
            cim_info.payment_bill_num = otpr_cim_info.payment_bill_num;
            cim_info.payment_currency = otpr_cim_info.payment_currency;
            cim_info.place_date_from = otpr_cim_info.place_date_from;
            cim_info.place_from = otpr_cim_info.place_from;
            cim_info.place_name_from = otpr_cim_info.place_name_from;
            cim_info.place_name_from_de = otpr_cim_info.place_name_from_de;
            cim_info.place_name_to = otpr_cim_info.place_name_to;
            cim_info.place_rw_from = otpr_cim_info.place_rw_from;
            cim_info.place_to = otpr_cim_info.place_to;
            cim_info.place_transhipment_name = otpr_cim_info.place_transhipment_name;
            cim_info.place_transhipment_name_de = otpr_cim_info.place_transhipment_name_de;
            cim_info.place_transhipment_rw = otpr_cim_info.place_transhipment_rw;
            cim_info.place_transhipment_stn = otpr_cim_info.place_transhipment_stn;
            cim_info.primary_agent = otpr_cim_info.primary_agent;
            cim_info.responsible_person = otpr_cim_info.responsible_person;
            cim_info.route_info = otpr_cim_info.route_info;
            cim_info.sender_note = otpr_cim_info.sender_note;
            return cim_info;
        }
	}
}
