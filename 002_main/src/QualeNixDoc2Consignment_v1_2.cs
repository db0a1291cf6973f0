/*
 * Builds a CONSIGNMENT object from an OTPR_v1_2 record. ConvertOtpr2Cons is the entry point. It
 * copies scalar attributes first, then calls the helper converters in a fixed order, and each
 * helper fills or returns one part of the consignment. The order matters because later steps read
 * earlier results. The route builder reads trans_kind. The text step writes into CARGO_INFO.
 * Payment conversion reads PAY_INFO. The final trans_type and stn_mount are derived from the
 * finished route and the pruned CARGO_INFO. Money strings arrive in minor units and become decimal
 * strings by inserting a point before the last two digits. Most child lists that arrive null or
 * empty become null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
	/// <summary>
	/// Holds no fields; all state is carried by the CONSIGNMENT instance that the helpers receive,
	/// fill and return.
	/// </summary>
	class QualeNixDoc2Consignment_v1_2
	{
        /// <summary>
        /// Expects a non-null otpr, since its members are read straight away; returns a newly built
        /// consignment on every call.
        /// </summary>
        internal CONSIGNMENT ConvertOtpr2Cons(LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_v1_2 otpr)
		{			
			CONSIGNMENT t = new CONSIGNMENT();
			
			// атрибут CONSIGNMENT документа
			t.set_time = otpr.date_otpr;
			// set_time defaults to the departure date, but is replaced by the readdressing date
			// when PEREADR_OLD exists and carries a non-null date_pa.
			if (otpr.PEREADR_OLD != null)
				if (otpr.PEREADR_OLD.date_pa != null)
					t.set_time = otpr.PEREADR_OLD.date_pa;

			//атрибут CONSIGNMENT_INFO документа
			t.arrival_time = otpr.date_pr;
			t.arrival_book = otpr.nom_book_pr;
			t.delivery_time = otpr.srok_end;
			t.message_time = otpr.date_grpol;
			t.credit_time = otpr.date_vid;
			t.num = otpr.nom_doc;
			t.seria = otpr.ser_doc;
			// These two values may be replaced below: when nom_doc_per is null and OTPRDP exists,
			// the previous document number and series come from OTPRDP instead.
			t.num_old = otpr.nom_doc_per;
			t.seria_old = otpr.ser_doc_per;
			t.docset_id = otpr.kod_doc;

			t.locom = otpr.pr_locom;
			// Speed code translation is delegated to a static converter on
			// Consignment2QualeNixDoc_v1_9.
			t.speed = Consignment2QualeNixDoc_v1_9.OTPRSpeed2ConsingnmentSpeed(otpr.speed);
			t.plan_num = otpr.nom_plan;
			t.plan_date = otpr.date_plan;

			// trans_kind must be set before OtprRoute2ConsRoute runs, because that method reads it
			// to decide whether a previous-route entry is created.
			t.trans_kind = otpr.rab_esr;
			t.arrival_trans_kind = otpr.rab_esr_pr;
			t.route_num = otpr.nom_marsh_grot;
			System.Nullable<CONSIGNMENT.Category> cat = DetectCategory(otpr);
			// The category is stored as the enum's integer value in string form, or null when
			// DetectCategory finds none.
			t.category = cat.HasValue ? Convert.ToString((int)(cat.Value)) : null;
			t.kod_marsh_grot = otpr.kod_marsh_grot;
			t.esr_rz_marsh_grot = otpr.esr_rz_marsh_grot;

			//плата
			if (otpr.sum_deliv != null)
			{
				// The PAYMENTS list is created lazily, so it stays null when neither sum is
				// present; both entries use code "556" and currency "980" and differ only in
				// direction.
				if (t.PAYMENTS == null)
					t.PAYMENTS = new List<CONS_PAYMENT>();
				// Div100 turns a minor-unit string into a decimal one, e.g. "12345" becomes
				// "123.45".
				t.PAYMENTS.Add(new CONS_PAYMENT("556", CONS_PAYMENT.DIRECTION.ARRIVAL, Div100(otpr.sum_deliv), "980"));
			}
			if (otpr.osum != null)
			{
				if (t.PAYMENTS == null)
					t.PAYMENTS = new List<CONS_PAYMENT>();
				t.PAYMENTS.Add(new CONS_PAYMENT("556", CONS_PAYMENT.DIRECTION.DEPARTURE, Div100(otpr.osum), "980"));
			}
		
			//перед-я
			if (otpr.nom_doc_per != null)
			{
				t.num_old = otpr.nom_doc_per;
				t.seria_old = otpr.ser_doc_per;
			}
			else if (otpr.OTPRDP != null)
			{
				t.num_old = otpr.OTPRDP.nom_doc;
				t.seria_old = otpr.OTPRDP.ser_doc;
			}

			// грузовая информация
			t.CARGO_INFO = new CONS_CARGO_INFO();
			t.CARGO_INFO.guard = otpr.pr_vohr;
			t.CARGO_INFO.freeze = otpr.freeze;
			t.CARGO_INFO.loader = otpr.loader;
			t.CARGO_INFO.method = otpr.metod;
			t.CARGO_INFO.country_from = otpr.country_otpr;
			t.CARGO_INFO.country_to = otpr.country_nazn;
			if (otpr.PAC != null)
			{
				t.CARGO_INFO.place_brutto = otpr.PAC.weight_place_br;
				t.CARGO_INFO.place_netto = otpr.PAC.weight_place_net;
			}

			// информация о маршруте
			t = OtprRoute2ConsRoute(otpr, t);

            // текстовая информация
			OtprText2Cons(otpr.TEXT, t);

			// расчетная информация
			t.PAY_INFO = Otpr2ConsPayInfo(otpr);
            
			// клиенты
			ConvertClients(otpr.CLIENTS, out t.SENDER, out t.RECIPIENT);

			// плательщики и оплаты
			t.PAYERS = ConvertPayers(otpr.PAYERS, otpr.JOINTS);
			// Appends payments and GU57 documents to the consignment through AddPayment and
			// AddGU57; this runs after the sum_deliv and osum entries were added above.
			t = OtprPayments2Cons(otpr.PAYERS, t);

            // заявления к ЖД перевозке
			t.RW_STATMENTS = OtprRWStatments2Cons(otpr.RW_STATMENTS);

			t.SENDER_DOCS = OtprSenderDocs2Cons(otpr.SENDER_DOCS);
			t.SENDER_STATEMENTS = OtprSenderStatments2Cons(otpr.SENDER_STATMENTS);

            // вагоны и контейнеры
			t.WAGONS = WagonsFromOTPRWagons(otpr.WAGONS, otpr.ACTS, otpr.PAC);
			t.CONTAINERS = ContainersFromOTPRContainers(otpr.CONTAINERS);

			// доп.сведения о перевозке
			t.SPECIAL_CONDS = OtprSpecialCond2Cons(otpr.SPEC_CONDS);

			t.COMMERCIAL_CONDITIONS = OtprCommercialCond2Cons(otpr.COMMERCIAL_CONDITIONS);

			t.SHTEMPELS = OtprShtempels2Cons(otpr.SHTEMPELS);

			// CIM-информация
			t.CIM_INFO = OtprCimInfo2Cons(otpr.CIM_INFO);

			// CONS_CARGO_RECIPIENT из полей OTPR
			t.CARGO_RECIPIENT = Otpr2CargoRecipient(otpr);

            // Pruning happens only after every writer of these objects has run; it must also come
            // before DetectTransType, which uses CARGO_INFO only when it is non-null.
            if (t.PAY_INFO.IsEmpty())
                t.PAY_INFO = null;
            if (t.CARGO_INFO.IsEmpty())
                t.CARGO_INFO = null;

			// Stored as the integer value of the enum in string form, or null when the route lacks
			// railway codes.
			System.Nullable<CONSIGNMENT.TransType> ttype = DetectTransType(t);
			t.trans_type = ttype.HasValue ? Convert.ToString((int)(ttype.Value)) : null;

			// The mount station is the departure station of the current route.
			t.stn_mount = DetectStnMount(t);

			return t;
		}

		/// <summary>
		/// Returns null when no route of kind CURRENT_ROUTE exists.
		/// </summary>
		private string DetectStnMount(CONSIGNMENT cons)
		{
			CONS_FROM_TO ft = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
			if (ft == null)
				return null;
			return ft.stn_from;
		}

		/// <summary>
		/// Converts each payer's PAYS entries into CONS_PAYMENT objects. PaysDB maps a kod/podkod
		/// pair to a payment template, and pairs it cannot map are skipped. Each kept payment gets
		/// its sum as a decimal string, currency "980" and domain "0" before it is added to the
		/// consignment.
		/// </summary>
		private CONSIGNMENT OtprPayments2Cons(List<OTPR_PL_v1_2> otpr_payers, CONSIGNMENT cons)
		{
			if (otpr_payers == null)
				return cons;
			
			foreach(OTPR_PL_v1_2 payer in otpr_payers)
			{
				if (payer.PAYS == null)
					continue;

				foreach (OTPR_PAY_v1_2 pay in payer.PAYS)
				{
					CONS_PAYMENT cpay = PaysDB.OtprPay2ConsPay(pay.kod, pay.podkod);
					if (cpay == null)
						continue;
					cpay.sum = OtprSum2ConsSum(pay.summa);
					cpay.currency = "980";
					cpay.domain = "0";

					// For a payment whose template has hand_mode set, the money type follows the
					// consignment pay type: cash for the two cash pay types, account otherwise.
					// hand_mode is then reset to "0". If PAY_INFO were null, only the reset would
					// happen.
					if (cpay.hand_mode != null)
					{
						// определяем вид оплаты на основании вида транспортировки
						if (cons.PAY_INFO != null)
						{
                            if (cons.PAY_INFO.pay_type == ((int)(CONS_PAY_INFO.PAY_TYPE.CASH_ARRIVE)).ToString()
                                || cons.PAY_INFO.pay_type == ((int)(CONS_PAY_INFO.PAY_TYPE.CASH_DEPART)).ToString())
                                cpay.money_type = ((int)(CONS_PAYMENT.MONEY_TYPE.CASH)).ToString();
                            else
                                cpay.money_type = ((int)(CONS_PAYMENT.MONEY_TYPE.ACCOUNT)).ToString();
						}
						cpay.hand_mode = "0";
					}

					// добавляем документ подтверждения опалты (если есть атрибут nom_doc)
					if (pay.nom_doc != null)
					{
						// A confirming document number forces the money type to cash, overriding
						// the choice made above, and yields a GU57 record mirroring the payment's
						// code, direction and sum.
						cpay.money_type = ((int)(CONS_PAYMENT.MONEY_TYPE.CASH)).ToString();

						CONS_GU57 gu57 = new CONS_GU57();
						gu57.code = cpay.code;
						gu57.direction = cpay.direction;
						gu57.num = pay.nom_doc;
						gu57.series = pay.ser_doc;
						gu57.sum = OtprSum2ConsSum(pay.summa);						
						cons.AddGU57(gu57);
					}
					cons.AddPayment(cpay);
				}
			}
			return cons;
		}
                       
        /// <summary>
        /// Inserts a decimal point before the last two digits. Shorter inputs are left-padded: "7"
        /// gives "0.07", "45" gives "0.45", "12345" gives "123.45". Null stays null, and unlike
        /// Div100 an empty string stays empty.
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
            string ret = otpr_sum.Substring(0, otpr_sum.Length - 2) + "." + otpr_sum.Substring(otpr_sum.Length - 2, 2);
            return ret;
        }

        /// <summary>
        /// Always returns a new object, even when every field stays null; the caller drops it
        /// afterwards if IsEmpty reports so.
        /// </summary>
        private CONS_PAY_INFO Otpr2ConsPayInfo(OTPR_v1_2 otpr)
        {
            CONS_PAY_INFO pinfo = new CONS_PAY_INFO();

            pinfo.pay_type = otpr.type_pay;
			pinfo.distance = otpr.distance_way;
			// The distance is copied as a manual distance only when pr_distance is "1".
			if (otpr.pr_distance == "1")
				pinfo.hand_distance = otpr.distance_way;
			pinfo.carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, false);
			pinfo.hand_carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, true);
			// A manual schema string with no matching entries comes back as "" and is turned into
			// null. The automatic one is left as "" in the same case.
			if (pinfo.hand_carry_sch != null && pinfo.hand_carry_sch.Length == 0)
				pinfo.hand_carry_sch = null;

			// расчетная ставка
			if (otpr.TEXT != null)
				pinfo.calc_reason = otpr.TEXT.calc_reason;

			// коэффициенты
			if (otpr.TAKS != null)
            {
                // Each TAKS entry lands in exactly one field, chosen by the first test that
                // matches: exception tariff mode, then up/down coefficient type, then a plain
                // coefficient. When several entries feed the same field, the last one wins.
                foreach (OTPR_TAKS_v1_2 taks in otpr.TAKS)
                {
                    if (taks.iskl_mode == ((int)(OTPR_TAKS_v1_2.ISKL_MODE.AUTOMATIC)).ToString())
                        pinfo.tariff_code = taks.iskl_tar;
                    else if (taks.iskl_mode == ((int)(OTPR_TAKS_v1_2.ISKL_MODE.MANUAL)).ToString())
                        pinfo.hand_tariff_code = taks.iskl_tar;
                    else if (taks.coeff_type == ((int)(OTPR_TAKS_v1_2.COEFF_TYPE.COEFF_TYPE3_UP_DOWN)).ToString())
                    {
                        if (taks.coeff_mode == ((int)(OTPR_TAKS_v1_2.COEFF_MODE.AUTOMATIC)).ToString())
                            pinfo.coeff_hilo = taks.coeff_value;
                        else if (taks.coeff_mode == ((int)(OTPR_TAKS_v1_2.COEFF_MODE.MANUAL)).ToString())
                            pinfo.hand_coeff_hilo = taks.coeff_value;
                    }
                    else
                    {
                        if (taks.coeff_mode == ((int)(OTPR_TAKS_v1_2.COEFF_MODE.AUTOMATIC)).ToString())
                            pinfo.coeff = taks.coeff_value;
                        else if (taks.coeff_mode == ((int)(OTPR_TAKS_v1_2.COEFF_MODE.MANUAL)).ToString())
                            pinfo.hand_coeff = taks.coeff_value;
                    }
                }
            }

			return pinfo;
        }

		/// <summary>
		/// Copies each condition one to one; a null or empty input gives null.
		/// </summary>
		private List<CONS_COMMERCIAL_CONDITION> OtprCommercialCond2Cons(List<OTPR_COMMERCIAL_CONDITION_v1_2> otpr_conds)
		{
			if (otpr_conds == null || otpr_conds.Count == 0)
				return null;
			List<CONS_COMMERCIAL_CONDITION> cons = new List<CONS_COMMERCIAL_CONDITION>();
			foreach (OTPR_COMMERCIAL_CONDITION_v1_2 oc in otpr_conds)
			{
				cons.Add(new CONS_COMMERCIAL_CONDITION(oc.code, oc.param, oc.param_de));
			}
			return cons;
		}
        
		/// <summary>
		/// Maps each sender document to an id/description pair; a null or empty input gives null.
		/// </summary>
		private List<CONS_SENDER_DOC> OtprSenderDocs2Cons(List<OTPR_SENDER_DOC_v1_2> otpr_sender_docs)
		{
			if (otpr_sender_docs == null || otpr_sender_docs.Count == 0)
				return null;
			List<CONS_SENDER_DOC> cons = new List<CONS_SENDER_DOC>();
			foreach (OTPR_SENDER_DOC_v1_2 d in otpr_sender_docs)
			{
				cons.Add(new CONS_SENDER_DOC(d.id, d.description));
			}
			return cons;
		}

        private List<CONS_SENDER_STATEMENT> OtprSenderStatments2Cons(List<OTPR_SENDER_STATMENT_v1_2> otpr_statments)
        {
			// заявления (код, параметры и соотв. коды на двух языках)
            if (otpr_statments == null || otpr_statments.Count == 0)
                return null;
            List<CONS_SENDER_STATEMENT> cons = new List<CONS_SENDER_STATEMENT>();
            foreach (OTPR_SENDER_STATMENT_v1_2 statment in otpr_statments)
            {
                CONS_SENDER_STATEMENT obj = new CONS_SENDER_STATEMENT(statment.code, statment.param, statment.param_de);
                cons.Add(obj);
            }
            return cons;
      }

		/// <summary>
		/// The third constructor argument is always null here; the other values come straight from
		/// each OTPR condition.
		/// </summary>
		private List<CONS_SPECIAL_COND> OtprSpecialCond2Cons(List<OTPR_SPEC_COND_v1_2> otpr_spec_conds)
		{
			// дополнительные особые условия
			if (otpr_spec_conds == null || otpr_spec_conds.Count == 0)
				return null;
			List<CONS_SPECIAL_COND> cons = new List<CONS_SPECIAL_COND>();
			foreach (OTPR_SPEC_COND_v1_2 sc in otpr_spec_conds)
			{
				CONS_SPECIAL_COND c = new CONS_SPECIAL_COND(sc.code, sc.val, null, sc.name_metal, sc.name_val);
				cons.Add(c);
			}
			return cons;
		}

		/// <summary>
		/// Copies code, param and param_de for each statement; a null or empty input gives null.
		/// </summary>
		private List<CONS_RW_STATMENT> OtprRWStatments2Cons(List<OTPR_RW_STATMENT_v1_2> otpr_statments)
		{
			if (otpr_statments == null || otpr_statments.Count == 0)
				return null;
			List<CONS_RW_STATMENT> cons = new List<CONS_RW_STATMENT>();
			foreach (OTPR_RW_STATMENT_v1_2 statment in otpr_statments)
			{
				CONS_RW_STATMENT c = new CONS_RW_STATMENT();
				c.code = statment.code;
				c.param = statment.param;
				c.param_de = statment.param_de;
				cons.Add(c);
			}
			return cons;
		}

		/// <summary>
		/// Rebuilds FROM_TO from scratch. For readdressing or additional sending, a previous-route
		/// entry is added first, so FROM_TO[0] is that entry. The current route is added next.
		/// Joints are then split between the two routes, and trans_plan is attached to the current
		/// route.
		/// </summary>
		private CONSIGNMENT OtprRoute2ConsRoute(OTPR_v1_2 otpr, CONSIGNMENT cons)
		{
			// котнтейнер для узлов маршрута
			cons.FROM_TO = new List<CONS_FROM_TO>();
			
			CONS_FROM_TO previous_route = null;

			//предыдущий маршрут
			if (cons.trans_kind == ((int)(CONSIGNMENT.TRANS_KIND.READDRESSING)).ToString() 
				|| cons.trans_kind == ((int)(CONSIGNMENT.TRANS_KIND.ADDON_SENDING)).ToString())
			{
				previous_route = new CONS_FROM_TO();
				previous_route.ind = ((int)(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE)).ToString();
				cons.FROM_TO.Add(previous_route);

				// The previous route runs from the real departure station to the old destination
				// when PEREADR_OLD exists, or else to the current real destination.
				previous_route.stn_from = otpr.esr_otpr_real;
				if (otpr.TEXT != null)
					previous_route.name_from = otpr.TEXT.name_esr_otpr_real;
				previous_route.rw_from = otpr.admin_otpr;

				if (otpr.PEREADR_OLD != null)
				{
					previous_route.stn_to = otpr.PEREADR_OLD.esr_nazn_real_old;
					previous_route.name_to = otpr.PEREADR_OLD.name_nazn_real_old;
					previous_route.rw_to = otpr.PEREADR_OLD.admin_nazn_real_old;
				}
                else
                {
                    previous_route.stn_to = otpr.esr_nazn_real;
                    previous_route.name_to = otpr.esr_name_nazn_real;
                    previous_route.rw_to = otpr.admin_nazn;
                }
			}

			// текущий маршрут
			CONS_FROM_TO current_route = new CONS_FROM_TO();
			current_route.ind = ((int)(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE)).ToString();
			cons.FROM_TO.Add(current_route);

			// With OTPRDP present, the current route starts at OTPRDP's departure station, and its
			// railway is forced to UZ.
			if (otpr.OTPRDP != null)
			{
				current_route.stn_from = otpr.OTPRDP.esr_otpr;
				current_route.name_from = otpr.OTPRDP.esr_name_otpr;
				current_route.rw_from = ((int)(CONSIGNMENT.RAILWAY.UZ)).ToString();
			}
			else
			{
				current_route.stn_from = otpr.esr_otpr;
				if (otpr.TEXT != null)
                    current_route.name_from = otpr.TEXT.name_esr_otpr_real;
				current_route.rw_from = otpr.admin_otpr;

				// After readdressing, the current route starts where the joint following the
				// previous route's end enters, when such a joint is found.
				if (previous_route != null && otpr.JOINTS != null)
				{
					OTPR_JOINT_v1_2 ojoint = FindJointAfter(otpr.JOINTS, previous_route.stn_to, previous_route.name_to, previous_route.rw_to);
					if (ojoint != null)
					{
						current_route.name_from = ojoint.esr_name_in;
						current_route.stn_from = ojoint.esr_in;
						current_route.rw_from = ojoint.kod_adp;
					}
				}
			}

			current_route.stn_to = otpr.esr_nazn_real;
			current_route.name_to = otpr.esr_name_nazn_real;
			current_route.rw_to = otpr.admin_nazn;

			if (!current_route.IsEmpty())
			{
				current_route.ind = ((int)(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE)).ToString();
				// Localized names are attached only when the current route holds some data.
				if (otpr.FROM_TO_LOC != null)
				{
					current_route.FROM_TO_LOC = new CONS_FROM_TO_LOC();
					current_route.FROM_TO_LOC.lang = otpr.FROM_TO_LOC.lang;
					current_route.FROM_TO_LOC.name_from = otpr.FROM_TO_LOC.name_from;
					current_route.FROM_TO_LOC.name_to = otpr.FROM_TO_LOC.name_to;
				}
			}

			// Runs after both routes are complete, because the split and trimming compare joints
			// against their start and end stations.
			cons.FROM_TO = MergeOtprJoints2ConsJoints(otpr.JOINTS, cons.FROM_TO);

			if (otpr.trans_plan != null)
			{
				CONS_FROM_TO r = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
				if (r!=null)
					r.transplan = otpr.trans_plan;
			}

			return cons;
		}

		/// <summary>
		/// Returns the joint that directly follows the first joint whose kod_adp equals rw and
		/// whose exit code or exit name matches. For joints [A, B, C] where B matches, C is
		/// returned. It returns null when nothing matches or when the match is the last joint.
		/// </summary>
		private OTPR_JOINT_v1_2 FindJointAfter(List<OTPR_JOINT_v1_2> joints, string stn_code, string stn_name, string rw)
		{
			if (joints == null)
				return null;
			bool found = false;
			foreach (LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_JOINT_v1_2 j in joints)
			{
				if (found)
					return j;
				if (j.kod_adp == rw)
					 if (j.esr_name_out == stn_name || j.esr_out == stn_code)
						 found = true;
			}
			return null;
		}

		/// <summary>
		/// Turns every OTPR joint into an ENTER joint followed by a LEAVE joint, each only when
		/// that side has data. When a previous route exists, joints go to it up to and including
		/// the one whose exit matches the previous route's end on the same railway; later joints go
		/// to the current route. Each list is then trimmed against its route's endpoints.
		/// </summary>
		private List<CONS_FROM_TO> MergeOtprJoints2ConsJoints(List<OTPR_JOINT_v1_2> otpr_joints, List<CONS_FROM_TO> cons_routes)
		{
			if (otpr_joints == null)
				return cons_routes;

			// текущие маршруты
			CONS_FROM_TO current_route_after = null;
			CONS_FROM_TO current_route_before = null;

			foreach(CONS_FROM_TO cr in cons_routes)
			{
				if (cr.ind == ((int)(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE)).ToString())
					current_route_after = cr;
				else if (cr.ind == ((int)(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE)).ToString())
					current_route_before = cr;
			}

			List<CONS_JOINT> joints_after = new List<CONS_JOINT> ();
			List<CONS_JOINT> joints_before = null;
			if (current_route_before != null)
				joints_before = new List<CONS_JOINT>();
			// true means joints now go to the current route; it starts true when there is no
			// previous route.
			bool before_joints = (joints_before == null);

			//формирование списка джойнтов
			foreach (LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_JOINT_v1_2 oj in otpr_joints)
			{
				// jin holds the LEAVE side and jout the ENTER side, so ENTER is always added
				// before LEAVE.
				CONS_JOINT jin = OtprJoint2ConsJoint(oj, CONS_JOINT.JOINT_DIRECTION.LEAVE);
				CONS_JOINT jout = OtprJoint2ConsJoint(oj, CONS_JOINT.JOINT_DIRECTION.ENTER);
				if (!before_joints)
				{
					if (jout != null)
						joints_before.Add(jout);
					if (jin != null)
						joints_before.Add(jin);
					// The matching joint itself still goes to the previous route; the switch takes
					// effect from the next OTPR joint.
					if (oj.kod_adp == current_route_before.rw_to
					  && (oj.esr_out == current_route_before.stn_to
					  || oj.esr_name_out == current_route_before.name_to))
						before_joints = true;

				}
				else
				{
					if (jout != null)
						joints_after.Add(jout);
					if (jin != null)
						joints_after.Add(jin);
				}
			}
			
			//сравнение со станциями отправления
			if (current_route_after != null && joints_after.Count > 0)
			{
				current_route_after.JOINTS = joints_after;
				// Only indexes 0 and 1 are examined, and at most one joint is removed. A joint
				// matches if it equals the current route's start or, after readdressing, the
				// previous route's start.
				for (int i = 0; i <= 1 && i < current_route_after.JOINTS.Count; i++)
				{
					CONS_JOINT j = current_route_after.JOINTS[i];
					if (IsJointEqualStn(j, current_route_after.stn_from, current_route_after.name_from, current_route_after.rw_from)
						|| (current_route_before != null && IsJointEqualStn(j, current_route_before.stn_from, current_route_before.name_from, current_route_before.rw_from)))
					{
						current_route_after.JOINTS.RemoveAt(i);
						break;
					}
				}
				// Checks at most the last two joints and never index 0. With 4 joints, i runs 3
				// then 2. With 1 joint the loop does not run, so a lone joint is never removed as
				// the end station.
				for (int i = current_route_after.JOINTS.Count - 1; i > 0 && i >= current_route_after.JOINTS.Count - 2; i--)
				{
					CONS_JOINT j = current_route_after.JOINTS[i];
					if (IsJointEqualStn(j, current_route_after.stn_to, current_route_after.name_to, current_route_after.rw_to))
					{
						current_route_after.JOINTS.RemoveAt(i);
						break;
					}
				}
				if (current_route_after.JOINTS.Count == 0)
					current_route_after.JOINTS = null;
			}

			// Same trimming for the previous route, which is compared only against its own start
			// and end.
			if (current_route_before != null && joints_before != null && joints_before.Count > 0)
			{ 
				current_route_before.JOINTS = joints_before;
				for (int i = 0; i <= 1 && i < current_route_before.JOINTS.Count; i++)
				{
					CONS_JOINT j = current_route_before.JOINTS[i];
					if (IsJointEqualStn(j, current_route_before.stn_from, current_route_before.name_from, current_route_before.rw_from))
					{
						current_route_before.JOINTS.RemoveAt(i);
						break;
					}
				}
				for (int i = current_route_before.JOINTS.Count - 1; i > 0 && i >= current_route_before.JOINTS.Count - 2; i--)
				{
					CONS_JOINT j = current_route_before.JOINTS[i];
					if (IsJointEqualStn(j, current_route_before.stn_to, current_route_before.name_to, current_route_before.rw_to))
					{
						current_route_before.JOINTS.RemoveAt(i);
						break;
					}
				}
				if (current_route_before.JOINTS.Count == 0)
	                current_route_before.JOINTS = null;
			}
			return cons_routes;
		}

		/// <summary>
		/// The railway must be equal, and then either the code or the name. String == treats two
		/// nulls as equal, so null names on the same railway also match.
		/// </summary>
		private bool IsJointEqualStn(CONS_JOINT joint, string stn_code, string stn_name, string stn_rw)
		{
			if (joint == null)
				return false;
			if (joint.rw_id == stn_rw)
				if (joint.stn == stn_code || joint.name == stn_name)
					return true;
			return false;
		}

		/// <summary>
		/// Returns null when the requested side has no data, as reported by HasInput or HasOutput.
		/// The localized name is taken from the matching in or out field.
		/// </summary>
		private CONS_JOINT OtprJoint2ConsJoint(OTPR_JOINT_v1_2 otpr_joint, CONS_JOINT.JOINT_DIRECTION direction)
		{
			if (direction == CONS_JOINT.JOINT_DIRECTION.ENTER 
				&& otpr_joint.HasInput())
			{
				CONS_JOINT joint = new CONS_JOINT();
				joint.stn = otpr_joint.esr_in;
				joint.name = otpr_joint.esr_name_in;
				joint.rw_id = otpr_joint.kod_adp;
				joint.direction = ((int)(CONS_JOINT.JOINT_DIRECTION.ENTER)).ToString();

				if (otpr_joint.LOCALIZATION != null)
				{
					joint.LOCALIZATION = new JOINT_LOC();
					joint.LOCALIZATION.lang = otpr_joint.LOCALIZATION.lang;
					joint.LOCALIZATION.name = otpr_joint.LOCALIZATION.esr_name_in;
				}
				return joint;
			}
			else if (direction == CONS_JOINT.JOINT_DIRECTION.LEAVE
				&& otpr_joint.HasOutput())
			{
				CONS_JOINT joint = new CONS_JOINT();
				joint.stn = otpr_joint.esr_out;
				joint.name = otpr_joint.esr_name_out;
				joint.rw_id = otpr_joint.kod_adp;
				joint.direction = ((int)(CONS_JOINT.JOINT_DIRECTION.LEAVE)).ToString();
				if (otpr_joint.LOCALIZATION != null)
				{
					joint.LOCALIZATION = new JOINT_LOC();
					joint.LOCALIZATION.lang = otpr_joint.LOCALIZATION.lang;
					joint.LOCALIZATION.name = otpr_joint.LOCALIZATION.esr_name_out;
				}
				return joint;
			}
			else
				return null;
		}

		/// <summary>
		/// Same point insertion as OtprSum2ConsSum, e.g. "5" gives "0.05" and "1234" gives "12.34",
		/// but an empty string gives null here.
		/// </summary>
		private string Div100(string value)
		{
			if (value == null || value.Length == 0)
				return null;
			if (value.Length == 1)
				return "0.0" + value;
			else if (value.Length == 2)
				return "0." + value;
			else
				return value.Insert(value.Length - 2, ".");
		}

		/// <summary>
		/// The priznak flag "1" takes precedence over vid. Otherwise vid is parsed with
		/// Convert.ToInt32, which throws FormatException on non-numeric text. Codes 5, 7, 8, 9 and
		/// unlisted codes give no category.
		/// </summary>
		private Nullable<CONSIGNMENT.Category> DetectCategory(OTPR_v1_2 otpr)
		{
			// признак накладной без работы со станционным парком
			if (otpr.priznak == "1")
				return CONSIGNMENT.Category.no_work_park;

			// категория отправки по типу перевозочного документа
			if (otpr.vid != null && otpr.vid.Length > 0)
				switch (Convert.ToInt32(otpr.vid))
				{
					case 5:
					case 7:
					case 8:
					case 9:
						break;
					case 4:
						return CONSIGNMENT.Category.container;
					case 15:
						return CONSIGNMENT.Category.container_group;
					case 14:
						return CONSIGNMENT.Category.container_route;
					case 3:
						return CONSIGNMENT.Category.route;
					case 10:
						return CONSIGNMENT.Category.scep;
					case 2:
						return CONSIGNMENT.Category.wagon;
					case 6:
						return CONSIGNMENT.Category.wagon_group;
					default:
						break;
				}
			return null;
		}

		/// <summary>
		/// Reads FROM_TO[0], which is the previous route when one was created and the current route
		/// otherwise. It returns null when either railway code is missing.
		/// </summary>
		private Nullable<CONSIGNMENT.TransType> DetectTransType(CONSIGNMENT cons)
		{
			if ( cons.FROM_TO == null|| cons.FROM_TO.Count == 0 || cons.FROM_TO[0].rw_from == null 
				|| cons.FROM_TO[0].rw_to == null)
				return null;
			if (cons.FROM_TO != null && cons.FROM_TO.Count > 0)
			{
				CONS_FROM_TO route = cons.FROM_TO[0];
				// On a single railway: a non-UZ railway means transit, and identical stations mean
				// local. Otherwise the cargo countries decide. A Ukraine origin with a foreign
				// destination is export, and the reverse is import. The SMGS check chooses between
				// the sng and 3rd-country variants, and anything else is inner.
				if (route.rw_from == route.rw_to)
				{
					if (route.rw_from != ((int)(CONSIGNMENT.RAILWAY.UZ)).ToString())
						return CONSIGNMENT.TransType.transit;
					if (route.stn_from == route.stn_to)
						return CONSIGNMENT.TransType.local;
					if (cons.CARGO_INFO != null)
					{
						String uz = ((int)(CONSIGNMENT.COUNTRY.UKRNAINE)).ToString();
						if (cons.CARGO_INFO.country_from == uz
							&& cons.CARGO_INFO.country_to != uz)
						{
							if (CONSIGNMENT.IsSmgsCountry(cons.CARGO_INFO.country_to))
								return CONSIGNMENT.TransType.export_sng;
							else
								return CONSIGNMENT.TransType.export_3rd_countries;
						}
						else if (cons.CARGO_INFO.country_to == uz
							&&	cons.CARGO_INFO.country_from != uz)
						{
							if (CONSIGNMENT.IsSmgsCountry(cons.CARGO_INFO.country_from))
								return CONSIGNMENT.TransType.import_sng;
							else
								return CONSIGNMENT.TransType.import_3rd_countries;
						}
					}
					return CONSIGNMENT.TransType.inner;
				}
				else
				{
					// Across railways: neither end on UZ means transit, only the destination on UZ
					// means import_sng, and a UZ origin means export_sng.
					if (route.rw_from != ((int)(CONSIGNMENT.RAILWAY.UZ)).ToString())
					{
						if (route.rw_to != ((int)(CONSIGNMENT.RAILWAY.UZ)).ToString())
							return CONSIGNMENT.TransType.transit;
						else
							return CONSIGNMENT.TransType.import_sng;
					}
					else
						return CONSIGNMENT.TransType.export_sng;
				}
			}
			else
				return CONSIGNMENT.TransType.inner;

		}

        /// <summary>
        /// Joins carry_sch values whose pr_sch equals the requested mode, separated by commas. For
        /// entries (automatic "A"), (manual "B"), (automatic "C"), the automatic result is "A,C"
        /// and the manual result is "B". It returns "" when the list is non-empty but nothing
        /// matches.
        /// </summary>
        private string OTPRSchema2ConsignmentSchema(List<OTPR_SCHEMA_v1_2> otpr_schemas, bool is_manual)
        {
            // схемы погруженного груза
            if (otpr_schemas == null || otpr_schemas.Count == 0)
                return null;
            StringBuilder schemas = new StringBuilder();
            string hand_mode = is_manual ? ((int)(OTPR_SCHEMA_v1_2.KIND_PR_SHC.MANUAL)).ToString() : ((int)(OTPR_SCHEMA_v1_2.KIND_PR_SHC.AUMOMATIC)).ToString();
			foreach (OTPR_SCHEMA_v1_2 sc in otpr_schemas)
			{
				if (hand_mode == sc.pr_sch)
				{
					if (schemas.Length != 0)
						schemas.Append(",");
					schemas.Append(sc.carry_sch);
				}
			}
			return schemas.ToString();
		}

		/// <summary>
		/// Both outputs start as null and stay null when no client of that type exists. If several
		/// clients share a type, the last one wins, because the sender or recipient list is
		/// replaced each time. Each recipient client produces two identical records, one
		/// BY_DEPARTURE and one BY_ARRIVAL. Only the sender gets fio.
		/// </summary>
		private void ConvertClients(List<OTPR_CLIENT_v1_2> otpr_clients, out CONS_SENDER cons_sender, out List<CONS_RECIPIENT> cons_recipients)
		{
			cons_sender = null;
			cons_recipients = null;
			if (otpr_clients == null)
				return;
			
			foreach (OTPR_CLIENT_v1_2 client in otpr_clients)
			{
				if (client.type == ((int)(OTPR_CLIENT_TYPE.SENDER)).ToString())
				{
					cons_sender = new CONS_SENDER();
					cons_sender.code = client.kod;
					cons_sender.name = client.name;
					cons_sender.adress = client.adress;
					cons_sender.edrpou = client.okpo;
					cons_sender.email = client.email;
					cons_sender.fax = client.fax;
					cons_sender.mfo = client.mfo;
					cons_sender.phone = client.phone;
					cons_sender.nds_pay_code = client.nds_pay_code;
					cons_sender.account_no = client.account;
					cons_sender.bank = client.bank;
					cons_sender.city = client.city;
					cons_sender.fio = client.representative_pib;
					cons_sender.LOC = OTPR_ClientLoc2CONS_Loc(client.CLIENT_LOC);
				}
				else if (client.type == ((int)(OTPR_CLIENT_TYPE.RECEPIENT)).ToString())
				{
					CONS_RECIPIENT recipient_from = new CONS_RECIPIENT();
					recipient_from.direction = ((int)(CONS_CLIENT.DIRECTION.BY_DEPARTURE)).ToString();
					recipient_from.code = client.kod;
					recipient_from.name = client.name;
					recipient_from.adress = client.adress;
					recipient_from.edrpou = client.okpo;
					recipient_from.email = client.email;
					recipient_from.fax = client.fax;
					recipient_from.mfo = client.mfo;
					recipient_from.phone = client.phone;
					recipient_from.nds_pay_code = client.nds_pay_code;
					recipient_from.account_no = client.account;
					recipient_from.bank = client.bank;
					recipient_from.city = client.city;
					recipient_from.LOC = OTPR_ClientLoc2CONS_Loc(client.CLIENT_LOC);

					cons_recipients = new List<CONS_RECIPIENT>();
					cons_recipients.Add(recipient_from);

					CONS_RECIPIENT recipient_to = new CONS_RECIPIENT();
					recipient_to.direction = ((int)(CONS_CLIENT.DIRECTION.BY_ARRIVAL)).ToString();
					recipient_to.code = client.kod;
					recipient_to.name = client.name;
					recipient_to.adress = client.adress;
					recipient_to.edrpou = client.okpo;
					recipient_to.email = client.email;
					recipient_to.fax = client.fax;
					recipient_to.mfo = client.mfo;
					recipient_to.phone = client.phone;
					recipient_to.nds_pay_code = client.nds_pay_code;
					recipient_to.account_no = client.account;
					recipient_to.bank = client.bank;
					recipient_to.city = client.city;
					recipient_to.LOC = OTPR_ClientLoc2CONS_Loc(client.CLIENT_LOC);

					cons_recipients.Add(recipient_to);
				}
			}
		}

		/// <summary>
		/// Copies lang, name and adress per entry; a null or empty input gives null.
		/// </summary>
		private List<CONS_CLIENT_LOC> OTPR_ClientLoc2CONS_Loc(List<OTPR_CLIENT_LOC_v1_2> otpr_locs)
		{
			if (otpr_locs == null || otpr_locs.Count == 0)
				return null;
			List<CONS_CLIENT_LOC> cons_locs = new List<CONS_CLIENT_LOC>();
			foreach (OTPR_CLIENT_LOC_v1_2 otpr_loc in otpr_locs)
			{
				CONS_CLIENT_LOC cons_loc = new CONS_CLIENT_LOC();
				cons_loc.lang = otpr_loc.lang;
				cons_loc.name = otpr_loc.name;
				cons_loc.adress = otpr_loc.adress;
				cons_locs.Add(cons_loc);
			}
			return cons_locs;
		}

		/// <summary>
		/// The early exit needs both inputs empty. Joints never add entries, though, so whenever
		/// payers is null or empty the empty list is returned as null at the end anyway.
		/// </summary>
		private List<CONS_PAYER> ConvertPayers(List<OTPR_PL_v1_2> otpr_payers, List<OTPR_JOINT_v1_2> otpr_joints)
		{
			if (otpr_payers == null || otpr_payers.Count == 0)
				if (otpr_joints == null || otpr_joints.Count == 0)
					return null;

			List<CONS_PAYER> cons_payers = new List<CONS_PAYER>();
			
			//оплаты
			if (otpr_payers != null)
			foreach (OTPR_PL_v1_2 otpr_payer in otpr_payers)
			{
				CONS_PAYER cons_payer = new CONS_PAYER();
				cons_payer.direction = otpr_payer.type;
				cons_payer.code = otpr_payer.kod_plat;
				cons_payer.subcode = otpr_payer.podkod_exp;
				cons_payer.name = otpr_payer.name_plat;
				cons_payer.rw_id = otpr_payer.kod_adm;
				if (otpr_payer.LOCALIZATION != null && otpr_payer.LOCALIZATION.Count > 0)
				{
					cons_payer.LOCALIZATION = new List<CONS_PAYER_LOC>();
					foreach (OTPR_PL_LOC_v1_2 loc in otpr_payer.LOCALIZATION)
					{
						CONS_PAYER_LOC cons_loc = new CONS_PAYER_LOC();
						cons_loc.lang = loc.lang;
						cons_loc.adress = loc.adress;
						cons_loc.name = loc.name;
						cons_payer.LOCALIZATION.Add(cons_loc);
					}
				}
				cons_payers.Add(cons_payer);
			}

			if (cons_payers.Count == 0)
				return null;
			return cons_payers;
		}

		/// <summary>
		/// Converts wagons through Wagon2ConsWagon, without act matching or package-count handling.
		/// </summary>
		private List<CONS_WAGON> WagonsFromCanonicalWagons(List<OTPR_WAGON_v1_2> otpr_wagons)
		{
			if (otpr_wagons == null || otpr_wagons.Count == 0)
				return null;
			List<CONS_WAGON> cons = new List<CONS_WAGON>();
			foreach (OTPR_WAGON_v1_2 w in otpr_wagons)
			{
				CONS_WAGON cw = Wagon2ConsWagon(w);
				cons.Add(cw);
			}
			return cons;
		}

		/// <summary>
		/// Copies a smaller set of wagon fields than Wagon2OTPRWagon: no removal, weight, act,
		/// reload or payment data.
		/// </summary>
		private CONS_WAGON Wagon2ConsWagon(OTPR_WAGON_v1_2 otpr_wagon)
		{
			CONS_WAGON wag = new CONS_WAGON();
			wag.wagon_num = otpr_wagon.nomer;
			wag.rw_owner = otpr_wagon.kod_adm;
			wag.axis = otpr_wagon.kol_os;
			wag.property = otpr_wagon.pr_sobst;
			wag.use_as = otpr_wagon.use;
			wag.cond_cnt = otpr_wagon.kol_conductor;
			wag.size_overage_tools = otpr_wagon.negab_do;
			wag.size_overage_ps = otpr_wagon.negab_rs;
            wag.cg_old = otpr_wagon.etsng_old;
            wag.gng_old = otpr_wagon.gng_old;
			if (otpr_wagon.CARGOS != null && otpr_wagon.CARGOS.Count > 0)
			{
				wag.CARGOS = new List<CONS_CARGO> ();
				foreach (LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_COLLECT_V_v1_2 collect in otpr_wagon.CARGOS)
					wag.CARGOS.Add(LoadCargo(collect, otpr_wagon.negab_v));
			}
			wag.SEALS = ConvertOtprZPUS2ConsZPUS(otpr_wagon.ZPUS);
			return wag;
		}

		/// <summary>
		/// Pairs each wagon with the first act whose vagon_nom equals the wagon number, then
		/// converts it.
		/// </summary>
		private List<CONS_WAGON> WagonsFromOTPRWagons(List<OTPR_WAGON_v1_2> otpr_wagons, List<OTPR_ACT_v1_2> otpr_acts, OTPR_PAC_v1_2 otpr_pac)
		{
			if (otpr_wagons == null || otpr_wagons.Count == 0)
				return null;
			List<CONS_WAGON> cons = new List<CONS_WAGON>();
			foreach (OTPR_WAGON_v1_2 w in otpr_wagons)
			{
				OTPR_ACT_v1_2 act = null;
				if (otpr_acts != null)
					foreach (LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_ACT_v1_2 a in otpr_acts)
					{
						if (a.vagon_nom != null && a.vagon_nom == w.nomer)
						{
							act = a;
							break;
						}
					}
				CONS_WAGON cw = Wagon2OTPRWagon(w, act);
				cons.Add(cw);
			}
			// Для пакетных грузов присваиваем кол-во като пакета первому грузу отправки
			if (otpr_pac != null)
				if (cons.Count > 0 && cons[0].CARGOS != null && cons[0].CARGOS.Count > 0)
					if (cons[0].CARGOS[0].places == null)
						cons[0].CARGOS[0].places = otpr_pac.kol_pac;
			return cons;
		}

		/// <summary>
		/// Act details are copied only for wagons flagged is_removed "1" that have a matching act.
		/// Wagon kind codes are translated by RodWagonDB.
		/// </summary>
		private CONS_WAGON Wagon2OTPRWagon(OTPR_WAGON_v1_2 otpr_wagon, OTPR_ACT_v1_2 otpr_act)
		{
			CONS_WAGON wag = new CONS_WAGON();
			wag.wagon_num = otpr_wagon.nomer;
			wag.rw_owner = otpr_wagon.kod_adm;
			wag.axis = otpr_wagon.kol_os;
			wag.property = otpr_wagon.pr_sobst;
			wag.use_as = otpr_wagon.use;
			wag.cond_cnt = otpr_wagon.kol_conductor;
			wag.size_overage_tools = otpr_wagon.negab_do;
			wag.size_overage_ps = otpr_wagon.negab_rs;
			wag.cg_old = otpr_wagon.etsng_old;
			wag.gng_old = otpr_wagon.gng_old;
			wag.is_removed = otpr_wagon.is_removed;
			wag.change = otpr_wagon.pr_zam;
			wag.remove_weight = otpr_wagon.remove_weight;
			wag.roller_weight = otpr_wagon.roller_weight;
			wag.rod = RodWagonDB.OtprRod2Cons(otpr_wagon.rod_vag);
			wag.max_weight = otpr_wagon.gruzp;
			wag.calc_weight = otpr_wagon.calc_weight;
			wag.tare = otpr_wagon.ves_tary_arc;
			wag.tank_type = otpr_wagon.usl_tip;

			if (otpr_wagon.TOOLS != null && otpr_wagon.TOOLS.ves_tools != null)
				wag.tool_weight = otpr_wagon.TOOLS.ves_tools;
			if (otpr_act != null && wag.is_removed == "1")
			{
				wag.ser = otpr_act.ser_dved;
				wag.num = otpr_act.nom_dved;
				wag.act_num = otpr_act.nom_akt;
				wag.act_date = otpr_act.date_akt;
				wag.esr = otpr_act.esr_akt;
				wag.act_reason = otpr_act.prichina_akt;
				wag.cut_date = otpr_act.date_dved;
			}
			if (otpr_wagon.CARGOS != null && otpr_wagon.CARGOS.Count > 0)
			{
				wag.CARGOS = new List<CONS_CARGO>();
				foreach (LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_COLLECT_v1_2 collect in otpr_wagon.CARGOS)
					wag.CARGOS.Add(LoadCargo(collect, otpr_wagon.negab_v));
			}

			wag.SEALS = ConvertOtprZPUS2ConsZPUS(otpr_wagon.ZPUS);

			wag.RELOAD = OtprReload2Cons(otpr_wagon.PEREGR_V);
			wag.PAYMENTS = OtprWagonPays2ConsWagonPays(otpr_wagon.PAYS);
			return wag;
		}

		/// <summary>
		/// Payment codes PaysDB cannot map are skipped. If none remain, the result is null.
		/// </summary>
		private List<CONS_PAYMENT> OtprWagonPays2ConsWagonPays(List<OTPR_PAY_V_v1_2> otpr_wagon_pays)
		{
			if (otpr_wagon_pays == null || otpr_wagon_pays.Count == 0)
				return null;
			List<CONS_PAYMENT> wag_pays = new List<CONS_PAYMENT>();
			foreach (LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_PAY_V_v1_2 op in otpr_wagon_pays)
			{
				CONS_PAYMENT cp = PaysDB.OtprPay2ConsPay(op.kod, op.podkod);
				if (cp != null)
				{
					cp.sum = OtprSum2ConsSum(op.summa);
					cp.currency = "980";
					cp.domain = "0";
					wag_pays.Add(cp);
				}
			}
			if (wag_pays.Count == 0)
				return null;
			return wag_pays;
		}

		/// <summary>
		/// Returns null when there is no reload record.
		/// </summary>
		private CONS_RELOAD OtprReload2Cons(OTPR_PEREGR_v1_2 otpr_peregr)
		{
			if (otpr_peregr == null)
				return null;
			CONS_RELOAD cons = new CONS_RELOAD();
			cons.stn = otpr_peregr.esr_per;
			cons.wagon_num = otpr_peregr.nom_pereg;
			cons.rw_weight = otpr_peregr.vesg;
			return cons;
		}

		/// <summary>
		/// Overload for wagon seal lists; each item is handled as OTPR_ZPU_v1_2 by OtprZPU2ConsZPU.
		/// </summary>
		private List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<OTPR_ZPU_V_v1_2> otpr_zpu_list)
		{
			if (otpr_zpu_list == null || otpr_zpu_list.Count == 0)
				return null;
			List<CONS_SEAL> cons_zpus = new List<CONS_SEAL>();
			foreach (LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_ZPU_v1_2 zpu in otpr_zpu_list)
			{
				cons_zpus.Add(OtprZPU2ConsZPU(zpu));
			}
			return cons_zpus;
		}

		/// <summary>
		/// Overload for container seal lists, with the same conversion as the wagon version.
		/// </summary>
		private List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<OTPR_ZPU_K_v1_2> otpr_zpu_list)
		{
			if (otpr_zpu_list == null || otpr_zpu_list.Count == 0)
				return null;
			List<CONS_SEAL> cons_zpus = new List<CONS_SEAL>();
			foreach (LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_ZPU_v1_2 zpu in otpr_zpu_list)
			{
				cons_zpus.Add(OtprZPU2ConsZPU(zpu));
			}
			return cons_zpus;
		}

		private CONS_SEAL OtprZPU2ConsZPU(OTPR_ZPU_v1_2 otpr_zpu)
		{
			if (otpr_zpu == null)
				return null;
			CONS_SEAL zpu = new CONS_SEAL();
			zpu.zpu_id = otpr_zpu.zpu;
			zpu.stn = otpr_zpu.esr_zpu;
			zpu.check_sign = otpr_zpu.nom_zpu;
			zpu.owner_zpu = otpr_zpu.sobst_zpu;
			return zpu;
		}

		private List<CONS_CONTAINER> ContainersFromOTPRContainers(List<OTPR_CONTAINER_v1_2> otpr_containers)
		{
			if (otpr_containers == null || otpr_containers.Count == 0)
				return null;
			List<CONS_CONTAINER> cons = new List<CONS_CONTAINER>();
			foreach (OTPR_CONTAINER_v1_2 cont in otpr_containers)
			{
				cons.Add(Containter2ConsContainer(cont));
			}
			return cons;
		}

		/// <summary>
		/// Container cargo has no oversize value, so LoadCargo receives null for it.
		/// </summary>
		private CONS_CONTAINER Containter2ConsContainer(OTPR_CONTAINER_v1_2 container)
		{
			CONS_CONTAINER cont = new CONS_CONTAINER();
			cont.cont_num = container.nom_cont;
			cont.wagon_num = container.nom_vag;
			cont.max_weight = container.gruzp;
			cont.rw_owner = container.kod_adm;
			cont.size_type_code = container.kod_tiporazmer;
			cont.feature = container.prizn;
			cont.size_type = container.tiporazmer;
			cont.tare = container.ves_tary_arc;
            cont.cim_size_type = container.cim_size_type;
            cont.info = container.info_cont;
			cont.property = GetConsContainerProperty(container.pr_sobst, container.prizn);
			if (container.CARGOS != null && container.CARGOS.Count > 0)
			{
				cont.CARGOS = new List<CONS_CARGO>();
				foreach (LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_COLLECT_v1_2 collect in container.CARGOS)
					cont.CARGOS.Add(LoadCargo(collect,null));
			}

			cont.SEALS = ConvertOtprZPUS2ConsZPUS(container.ZPUS);
			cont.PAYMENTS = OtprContainerPays2ConsContainerPays(container.PAYS);
			return cont;
		}

		/// <summary>
		/// Maps pr_sobst values: "1" to "2", "2" and "4" to "1", "3" and "5" to "0". Any other
		/// value, null included, passes through unchanged.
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
		/// Unlike the wagon version, this returns an empty list rather than null when no payment
		/// code can be mapped.
		/// </summary>
		private List<CONS_PAYMENT> OtprContainerPays2ConsContainerPays(List<OTPR_PAY_K_v1_2> otpr_cont_pays)
		{
			if (otpr_cont_pays == null || otpr_cont_pays.Count == 0)
				return null;
			List<CONS_PAYMENT> cont_pays = new List<CONS_PAYMENT>();
			foreach (LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_PAY_K_v1_2 op in otpr_cont_pays)
			{
				CONS_PAYMENT cp = PaysDB.OtprPay2ConsPay(op.kod, op.podkod);
				if (cp != null)
				{
					cp.sum = OtprSum2ConsSum(op.summa);
					cp.currency = "980";
					cp.domain = "0";
					cont_pays.Add(cp);
				}
			}
			return cont_pays;
		}

		/// <summary>
		/// negab_v is the wagon's oversize value, or null for containers. Every other field comes
		/// from the cargo entry.
		/// </summary>
		private CONS_CARGO LoadCargo(OTPR_COLLECT_v1_2 collect, string negab_v)
		{
			CONS_CARGO cargo = new CONS_CARGO();
			cargo.size_overage_cargo = negab_v;
			cargo.cg_id = collect.kod_etsng;
			cargo.cg_name = collect.name_etsng;
			cargo.gng_id = collect.kod_gng;
			cargo.gng_name = collect.name_gng;
			cargo.dang_cls = collect.danger;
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
		/// Copies stamp number and text for each entry; a null or empty input gives null.
		/// </summary>
		private List<CONS_SHTEMPEL> OtprShtempels2Cons(List<OTPR_SHTEMPEL_v1_2> otpr_shtempels)
		{
			if (otpr_shtempels == null || otpr_shtempels.Count == 0)
				return null;
			List<CONS_SHTEMPEL> cons = new List<CONS_SHTEMPEL>();
			foreach (OTPR_SHTEMPEL_v1_2 otpr_sht in otpr_shtempels)
			{
				CONS_SHTEMPEL cons_sht = new CONS_SHTEMPEL();
				cons_sht.cod = otpr_sht.nom_sht;
				cons_sht.info = otpr_sht.info_sht;
				cons.Add(cons_sht);
			}
			return cons;
		}

		/// <summary>
		/// Does nothing when TEXT is absent. Otherwise it writes consignment-level text fields and
		/// adds cargo text into CARGO_INFO, creating it if needed.
		/// </summary>
		private void OtprText2Cons(OTPR_TEXT_v1_2 otpr_text, CONSIGNMENT cons)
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
			CONS_CARGO_INFO info = cons.CARGO_INFO;
			if (info == null)
				info = cons.CARGO_INFO = new CONS_CARGO_INFO();
			info.sender_note = otpr_text.sender_note;
			info.signs = otpr_text.sing;
			info.rw_mark = otpr_text.rw_mark;
			info.nums = otpr_text.nom_gr;
			info.cg_info = otpr_text.name_gr;
			info.marks = otpr_text.marks_gr;
			info.mount_chapter = otpr_text.mount_chapter;
			info.mount_para = otpr_text.mount_para;
			info.loader_position = otpr_text.loader_position;
			info.loader_fio = otpr_text.loader_fio;
			// name_tov fills the last name of the direction "0" cashier. An existing one is
			// reused, so repeated calls do not add duplicates.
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
		/// Address, passport and warrant data come from the top-level OTPR. The name is taken from
		/// the first recipient client's representative, and null is returned when nothing was
		/// filled.
		/// </summary>
		private CONS_CARGO_RECIPIENT Otpr2CargoRecipient(OTPR_v1_2 otpr)
		{
			CONS_CARGO_RECIPIENT r = new CONS_CARGO_RECIPIENT();
			r.city = otpr.city;
			r.house = otpr.house;
			r.street = otpr.street;
			r.apartment = otpr.apartam;
			r.passp_ser = otpr.ser_passp;
			r.passp_num = otpr.nom_passp;
			r.warrant_num = otpr.nom_dover;
			r.warrant_date = otpr.date_dover;
			r.deliv_note = otpr.deliv_note;

			OTPR_CLIENT_v1_2 otpr_rec = GetClient(otpr, OTPR_CLIENT_TYPE.RECEPIENT);
			if (otpr_rec != null)
				r.name = otpr_rec.representative_pib;
			
			if (r.IsEmpty())
				return null;
			else
				return r;
		}

		/// <summary>
		/// Returns the first client whose type string equals the enum's integer value, or null.
		/// </summary>
		private OTPR_CLIENT_v1_2 GetClient(OTPR_v1_2 otpr, OTPR_CLIENT_TYPE type)
		{
			if (otpr.CLIENTS == null)
				return null;

			foreach (OTPR_CLIENT_v1_2 cl in otpr.CLIENTS)
				if (cl.type == ((int)(type)).ToString())
					return cl;
			return null;
		}

		/// <summary>
		/// Returns null when the CIM block is absent or reports IsEmpty; otherwise it copies every
		/// field one to one.
		/// </summary>
		private CONS_CIM_INFO OtprCimInfo2Cons(OTPR_CIM_INFO_v1_2 otpr_cim_info)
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
