/*
 * Builds a version-1.5 OTPR record from the consignment held in the inherited cons field. ToOTPR
 * picks the concrete OTPR subtype from the requested change kind, or from a kind inferred from
 * which consignment timestamps and sections are filled. It then copies scalar fields and hands
 * each section to a converter that either returns a new sub-object or fills and returns the same
 * otpr. Several converters read what earlier ones wrote, so the call order in ToOTPR matters:
 * clients before the cargo recipient, payers and pay type before payments, and TEXT built before
 * the cashier name. When the inherited _IsSMGS2015 flag is set, administration codes are replaced
 * by the last two characters of the matching railway codes.
 */
using LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net {
	public class Consignment2QualeNixDoc_v1_5 : BaseConsignment2QualeNixDoc {
		public Consignment2QualeNixDoc_v1_5() {
		}

		/// <summary>
		/// Returns the populated record. A null change_kind is replaced by the result of
		/// AutoDetectLastDocumentState. A kind with no case below, such as an enum value cast from
		/// an unhandled integer, throws. Helpers that return null for missing input leave the
		/// matching field null rather than set to an empty list.
		/// </summary>
		internal override IOTPR ToOTPR(QualeNixDocChangeKind? change_kind) {
			if (!change_kind.HasValue) {
				change_kind = AutoDetectLastDocumentState();
			}

			// Each handled kind creates its own OTPR_v1_5 subtype; the shared fields below are
			// then filled the same way for all of them.
			OTPR_v1_5 otpr;
			switch (change_kind.Value) {
				case QualeNixDocChangeKind.Project: otpr = new OTPR_As_ProjectDoc_v1_5(); break;
				case QualeNixDocChangeKind.Resend: otpr = new OTPR_As_ResendDoc_v1_5(); break;
				case QualeNixDocChangeKind.Review: otpr = new OTPR_As_ReviewedDoc_v1_5(); break;
				case QualeNixDocChangeKind.Arrive: otpr = new OTPR_As_ArrivedDoc_v1_5(); break;
				case QualeNixDocChangeKind.Uncredit: otpr = new OTPR_As_UncreditedDoc_v1_5(); break;
				case QualeNixDocChangeKind.Foreign: otpr = new OTPR_As_ForeignDoc_v1_5(); break;
				case QualeNixDocChangeKind.Entered: otpr = new OTPR_As_EnteredDoc_v1_5(); break;
				case QualeNixDocChangeKind.Exited: otpr = new OTPR_As_ExitedDoc_v1_5(); break;
				case QualeNixDocChangeKind.Accept: otpr = new OTPR_As_AcceptedDoc_v1_5(); break;
				default: throw new System.Exception("Unknown kind of QualeNixDoc changes.");
			}

			otpr.nom_doc = cons.num;
			otpr.ser_doc = cons.seria;
			otpr.date_otpr = cons.set_time;
			otpr.date_vid = cons.credit_time;
			otpr.date_pr = cons.arrival_time;
			otpr.date_grpol = cons.message_time;
			otpr.srok_end = cons.delivery_time;
			otpr.nom_book_pr = cons.arrival_book;
			// Both 556-coded sums go through ConsSum2OtprSum, so a consignment value such as
			// "1234.5" lands as "123450".
			otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.ARRIVAL));
			otpr.osum = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.DEPARTURE));
			// Passes the two already converted sums, so osum and sum_deliv must be assigned before
			// this line.
			otpr.sum_pereb = ConsSum2OtprSum(cons.CalcSumPereb(otpr.osum, otpr.sum_deliv));
			otpr.kod_doc = cons.docset_id;
			otpr.doc_lang = cons.doc_lang;
			otpr.vid_marsh = cons.route_num;
			otpr.pr_locom = cons.locom;
			otpr.speed = Speed2OTPRSpeed(cons.speed);
			otpr.nom_plan = cons.plan_num;
			otpr.date_plan = cons.plan_date;
			otpr.nom_marsh_grot = cons.route_num;
			otpr.kod_marsh_grot = cons.kod_marsh_grot;
			otpr.esr_rz_marsh_grot = cons.esr_rz_marsh_grot;
			otpr.rab_esr = cons.trans_kind;
			otpr.rab_esr_pr = cons.arrival_trans_kind;
			otpr.use_sender_warrant = cons.use_sender_warrant;
			otpr.vmd_nom_custom = cons.vmd_customs_num;
			otpr.vmd_nom_declar = cons.vmd_num;
			otpr.vmd_year_declar = cons.vmd_year;
			otpr.vmd_date_declar = cons.customs_reg_date;
			// ConsCategory2Otpr may replace the category with a value derived from wagon and
			// container counts.
			otpr = ConsCategory2Otpr(cons, otpr);
			otpr.trans_plan = GetTransplan(cons);
			// CargoInfo2Otpr, Cons2OtprText and ConsCashier2Otpr share otpr.TEXT. The first two
			// each drop TEXT when nothing was filled. The cashier step runs last, so a TEXT
			// holding only the cashier name is kept.
			otpr = CargoInfo2Otpr(cons.CARGO_INFO, otpr);
			otpr = Cons2OtprText(cons, otpr);
			otpr = ConsCashier2Otpr(cons.CASHIERS, otpr);
			// ConsRoute2Otpr may put the current route into OTPRDP instead of ROUTE when the
			// consignment is an add-on sending.
			otpr = ConsRoute2Otpr(cons.FROM_TO, otpr);

			// The sender, when present, is added first, so it comes before the recipient in
			// CLIENTS.
			if (cons.SENDER != null) {
				if (otpr.CLIENTS == null) {
					otpr.CLIENTS = new System.Collections.Generic.List<OTPR_CLIENT_v1_5>();
				}
				otpr.CLIENTS.Add(ToOtprClient_v1_5(cons.SENDER));
			}

			if (cons.RECIPIENT != null) {
				// Picks one recipient entry. The first entry marked BY_ARRIVAL wins at once;
				// otherwise the last BY_DEPARTURE entry seen is kept, and entries with any other
				// direction are ignored. For [departure A, arrival B] B is used; for [departure A,
				// departure B] it is also B.
				CONS_CLIENT recipient = null;

				foreach (var item in cons.RECIPIENT) {
					if (item.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D")) {
						recipient = item;
						break;
					}
					if (item.direction == CONS_CLIENT.DIRECTION.BY_DEPARTURE.ToString("D")) {
						recipient = item;
					}
				}

				if (recipient != null) {
					if (otpr.CLIENTS == null) {
						otpr.CLIENTS = new System.Collections.Generic.List<OTPR_CLIENT_v1_5>();
					}
					otpr.CLIENTS.Add(ToOtprClient_v1_5(recipient));
				}
			}

			// Acts come from removed wagons first, then from the consignment's own non-empty acts.
			otpr.ACTS = GetConsActs();
			otpr.CARRIERS = GetOTPRCarriers();
			// Wagon conversion removes duplicate arrival payments from each wagon's PAYMENTS list
			// in place, so this call changes cons.
			otpr.WAGONS = Wagons2OTPRWagons();
			otpr.CONTAINERS = Containers2OTPRContainers();
			otpr.PAC = Cons2OtprPac(cons);
			// PAYERS and type_pay must be set before ConsPayments2Otpr. That method looks up
			// payers by type and checks type_pay to decide whether payments go to the UZ payer.
			otpr.PAYERS = ConsPayers2OtprPayers(cons.PAYERS);
			otpr = ConsPayInfo2OtprTaks(cons.PAY_INFO, otpr);
			// This also strips duplicate arrival payments from cons.PAYMENTS itself.
			otpr = ConsPayments2Otpr(cons.PAYMENTS, cons.GU57S, otpr);
			otpr.SPEC_CONDS = ConsSpecialCond2Otpr(cons.SPECIAL_CONDS);
			otpr = ConsShtempel2Otpr(cons.SHTEMPELS, otpr);
			otpr.CIM_INFO = ConsCimInfo2Otpr(cons.CIM_INFO);
			// Runs after CLIENTS is filled, so the recipient name is attached to the existing
			// recipient client rather than to a new one.
			otpr = ConsCargoRecipient(cons.CARGO_RECIPIENT, otpr);
			otpr.FRONTIER_MARKS = GetOTPRFrontier_marks();
			otpr.PASS_MARKS = GetOTPRPass_marks();
			otpr.PROLONGATIONS = GetOTPRProlongations();
			otpr.RW_STATMENTS = ConsRWStatments2Otpr(cons.RW_STATMENTS);
			otpr.SENDER_DOCS = ConsSenderDocs2Otpr(cons.SENDER_DOCS);
			otpr.SENDER_STATMENTS = ConsSenderStatments2Otpr(cons.SENDER_STATEMENTS);
			otpr.COMMERCIAL_CONDITIONS = ConsCommercialConds2Otpr(cons.COMMERCIAL_CONDITIONS);
			otpr.REFUSE_EPD = RefuseEPD2Otpr(cons.REFUSE_EPD);

			return otpr;
		}

		/// <summary>
		/// Infers the document stage by checking the consignment in a fixed priority. A credit time
		/// gives Uncredit, then a cargo recipient gives Review, a message time gives Arrive, and a
		/// set time gives Resend or Accept. With none of these it is a Project. Foreign, Entered
		/// and Exited are never returned here and must be passed in explicitly.
		/// </summary>
		QualeNixDocChangeKind AutoDetectLastDocumentState() {
			if (cons.credit_time != null) {
				return QualeNixDocChangeKind.Uncredit;
			}
			if (cons.CARGO_RECIPIENT != null) {
				return QualeNixDocChangeKind.Review;
			}
			if (cons.message_time != null) {
				return QualeNixDocChangeKind.Arrive;
			}
			if (cons.set_time != null) {
				// Resend needs at least two wagons with one flagged removed ("1"); a single
				// removed wagon still yields Accept.
				if (cons.WAGONS != null && cons.WAGONS.Count > 1) {
					foreach (var wagon in cons.WAGONS) {
						if (wagon.is_removed == "1") {
							return QualeNixDocChangeKind.Resend;
						}
					}
				}

				return QualeNixDocChangeKind.Accept;
			}

			return QualeNixDocChangeKind.Project;
		}

		/// <summary>
		/// Copies the refusal fields one to one; null input gives null, so no refusal element is
		/// produced.
		/// </summary>
		OTPR_REFUSE_EPD_v1_5 RefuseEPD2Otpr(CONS_REFUSE_EPD cons_refuse_epd) {
			if (cons_refuse_epd == null) {
				return null;
			}

			var ret = new OTPR_REFUSE_EPD_v1_5();
			ret.act_date = cons_refuse_epd.act_date;
			ret.act_nom = cons_refuse_epd.act_num;
			ret.esr = cons_refuse_epd.esr;
			ret.info = cons_refuse_epd.info;
			ret.pib = cons_refuse_epd.fio;
			ret.rang = cons_refuse_epd.rang;
			return ret;
		}

		/// <summary>
		/// Starts from the acts derived from removed wagons and appends each consignment act whose
		/// IsEmpty is false. Returns null only when neither source yields an act, never an empty
		/// list.
		/// </summary>
		System.Collections.Generic.List<OTPR_ACT_v1_5> GetConsActs() {
			var ret = Wagons2Acts();
			if (cons.ACTS != null) {
				foreach (var it in cons.ACTS) {
					if (!it.IsEmpty()) {
						var act = ConsAct2OtprAct(it);
						if (ret == null) {
							ret = new System.Collections.Generic.List<OTPR_ACT_v1_5>();
						}
						ret.Add(act);
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Copies the act fields and maps the numeric type code: "0" to common, "1" to commercial,
		/// "4" to GY-23a. Any other code, or a null type, leaves ret.type unset.
		/// </summary>
		OTPR_ACT_v1_5 ConsAct2OtprAct(CONS_ACT cons_act) {
			var ret = new OTPR_ACT_v1_5();

			ret.nom_akt = cons_act.act_num;
			ret.date_akt = cons_act.date;
			ret.oper_date = cons_act.oper_date;
			ret.prichina_akt = cons_act.reason;
			ret.stn_akt = cons_act.stn;
			ret.stn_name_akt = cons_act.stn_name;
			ret.responsible_person = cons_act.responsible_person;
			ret.carrier_kod = cons_act.carrier_code;
			ret.carrier_name = cons_act.carrier_name;
			ret.zd_kod = cons_act.rw_smgs;

			if (cons_act.type != null) {
				switch (cons_act.type) {
					case "0": ret.type = "common"; break;
					case "1": ret.type = "commercial"; break;
					case "4": ret.type = "GY-23a"; break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Converts the non-empty carriers. A CARRIERS list that is present but all empty yields an
		/// empty list, while a null list yields null. The same holds for frontier marks, pass marks
		/// and prolongations below.
		/// </summary>
		System.Collections.Generic.List<OTPR_CARRIER_v1_5> GetOTPRCarriers() {
			if (cons.CARRIERS == null) {
				return null;
			}

			var ret = new System.Collections.Generic.List<OTPR_CARRIER_v1_5>();

			foreach (var it in cons.CARRIERS) {
				if (!it.IsEmpty()) {
					var carrier = ConsCarrier2OtprCarrier(it);
					ret.Add(carrier);
				}
			}

			return ret;
		}

		/// <summary>
		/// Field-for-field copy; the rw_smgs entry and exit codes become zd_kod_in and zd_kod_out.
		/// </summary>
		OTPR_CARRIER_v1_5 ConsCarrier2OtprCarrier(CONS_CARRIER cons_carrier) {
			var ret = new OTPR_CARRIER_v1_5();

			ret.esr_in = cons_carrier.esr_in;
			ret.esr_name_in = cons_carrier.esr_name_in;
			ret.esr_name_out = cons_carrier.esr_name_out;
			ret.esr_out = cons_carrier.esr_out;
			ret.kod = cons_carrier.code;
			ret.name = cons_carrier.name;
			ret.sector_num = cons_carrier.sector_num;
			ret.zd_kod_in = cons_carrier.rw_smgs_in;
			ret.zd_kod_out = cons_carrier.rw_smgs_out;

			return ret;
		}

		/// <summary>
		/// Same filtering as GetOTPRCarriers, applied to frontier marks.
		/// </summary>
		System.Collections.Generic.List<OTPR_FRONTIER_MARK_v1_5> GetOTPRFrontier_marks() {
			if (cons.FRONTIER_MARKS == null) {
				return null;
			}

			var ret = new System.Collections.Generic.List<OTPR_FRONTIER_MARK_v1_5>();

			foreach (var it in cons.FRONTIER_MARKS) {
				if (!it.IsEmpty()) {
					var frontier_mark = ConsFrontier_mark2OtprFrontier_mark(it);
					ret.Add(frontier_mark);
				}
			}

			return ret;
		}

		/// <summary>
		/// Copies one frontier mark, including its crossing date and direction, with rw_smgs stored
		/// as zd_kod.
		/// </summary>
		OTPR_FRONTIER_MARK_v1_5 ConsFrontier_mark2OtprFrontier_mark(CONS_FRONTIER_MARK cons_frontier_mark) {
			var ret = new OTPR_FRONTIER_MARK_v1_5();

			ret.carrier_kod = cons_frontier_mark.carrier_code;
			ret.carrier_name = cons_frontier_mark.carrier_name;
			ret.cross_date = cons_frontier_mark.cross_date;
			ret.direction = cons_frontier_mark.direction;
			ret.esr = cons_frontier_mark.esr;
			ret.esr_name = cons_frontier_mark.esr_name;
			ret.zd_kod = cons_frontier_mark.rw_smgs;

			return ret;
		}

		/// <summary>
		/// Same filtering as GetOTPRCarriers, applied to pass marks.
		/// </summary>
		System.Collections.Generic.List<OTPR_PASS_MARK_v1_5> GetOTPRPass_marks() {
			if (cons.PASS_MARKS == null) {
				return null;
			}

			var ret = new System.Collections.Generic.List<OTPR_PASS_MARK_v1_5>();

			foreach (var it in cons.PASS_MARKS) {
				if (!it.IsEmpty()) {
					var pass_mark = ConsPass_mark2OtprPass_mark(it);
					ret.Add(pass_mark);
				}
			}

			return ret;
		}

		OTPR_PASS_MARK_v1_5 ConsPass_mark2OtprPass_mark(CONS_PASS_MARK cons_pass_mark) {
			var ret = new OTPR_PASS_MARK_v1_5();

			ret.carrier_kod = cons_pass_mark.carrier_code;
			ret.carrier_name = cons_pass_mark.carrier_name;
			ret.esr = cons_pass_mark.esr;
			ret.esr_name = cons_pass_mark.esr_name;
			ret.pass_date = cons_pass_mark.pass_date;
			ret.zd_kod = cons_pass_mark.rw_smgs;

			return ret;
		}

		/// <summary>
		/// Same filtering as GetOTPRCarriers, applied to prolongations.
		/// </summary>
		System.Collections.Generic.List<OTPR_PROLONGATION_v1_5> GetOTPRProlongations() {
			if (cons.PROLONGATIONS == null) {
				return null;
			}

			var ret = new System.Collections.Generic.List<OTPR_PROLONGATION_v1_5>();

			foreach (var it in cons.PROLONGATIONS) {
				if (!it.IsEmpty()) {
					var prolongation = ConsProlongation2OtprProlongation(it);
					ret.Add(prolongation);
				}
			}

			return ret;
		}

		/// <summary>
		/// The prolongation's code becomes reason, and date_from and date_to become the start and
		/// end of the delay.
		/// </summary>
		OTPR_PROLONGATION_v1_5 ConsProlongation2OtprProlongation(CONS_PROLONGATION cons_prolongation) {
			var ret = new OTPR_PROLONGATION_v1_5();

			ret.carrier_kod = cons_prolongation.carrier_code;
			ret.carrier_name = cons_prolongation.carrier_name;
			ret.date_end_delay = cons_prolongation.date_to;
			ret.date_start_delay = cons_prolongation.date_from;
			ret.esr = cons_prolongation.esr;
			ret.esr_name = cons_prolongation.esr_name;
			ret.reason = cons_prolongation.code;
			ret.zd_kod = cons_prolongation.rw_smgs;

			return ret;
		}

		/// <summary>
		/// Only a category equal to no_work_park is rewritten: priznak becomes "1" and vid is
		/// derived from counts. Exactly one container gives container. More than one gives
		/// container_route when route_num is set, else container_group. With no containers, more
		/// than one wagon gives route or wagon_group by the same route_num test. Everything else,
		/// including no wagons, gives wagon. Any other category is copied to vid with priznak null.
		/// </summary>
		OTPR_v1_5 ConsCategory2Otpr(CONSIGNMENT cons, OTPR_v1_5 otpr) {
			if (cons.category == CONSIGNMENT.Category.no_work_park.ToString("D")) {
				otpr.priznak = "1";
				if (cons.CONTAINERS != null && cons.CONTAINERS.Count == 1) {
					otpr.vid = CONSIGNMENT.Category.container.ToString("D");
				} else if (cons.CONTAINERS != null && cons.CONTAINERS.Count > 1) {
					if (cons.route_num != null) {
						otpr.vid = CONSIGNMENT.Category.container_route.ToString("D");
					} else {
						otpr.vid = CONSIGNMENT.Category.container_group.ToString("D");
					}
				} else if (cons.WAGONS != null && cons.WAGONS.Count > 1) {
					if (cons.route_num != null) {
						otpr.vid = CONSIGNMENT.Category.route.ToString("D");
					} else {
						otpr.vid = CONSIGNMENT.Category.wagon_group.ToString("D");
					}
				} else {
					otpr.vid = CONSIGNMENT.Category.wagon.ToString("D");
				}
			} else {
				otpr.priznak = null;
				otpr.vid = cons.category;
			}
			return otpr;
		}

		/// <summary>
		/// Attaches each consignment payment to a payer. Duplicate arrival payments are first
		/// removed from cons_payments in place. Payments whose code and direction PaysDB does not
		/// map are skipped. When a UZ payer is found, only arrival payments are added to it,
		/// carrying just the sum. Otherwise a payment is kept only if it has a kod or a GU57
		/// number, and it goes to the departure or arrival payer by direction; if that payer is
		/// absent, the payment is dropped.
		/// </summary>
		OTPR_v1_5 ConsPayments2Otpr(System.Collections.Generic.List<CONS_PAYMENT> cons_payments, System.Collections.Generic.List<CONS_GU57> cons_gu57s, OTPR_v1_5 otpr) {
			if (cons_payments == null) {
				return otpr;
			}

			DeleteDublicateArrivalPayments(cons_payments);

			var departure_payer = FindOtprPayer(otpr, OTPR_PL_v1_5.TYPE.DEPARTURE_PAYER);
			var arrival_payer = FindOtprPayer(otpr, OTPR_PL_v1_5.TYPE.ARRIVAL_PAYER);
			// Passes true, so a UZ payer is used only when type_pay is the UZ pay type.
			var uz_payer = FindOtprUzPayer(otpr, true);

			foreach (var cons_payment in cons_payments) {
				var payment = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_5>(cons_payment.code, cons_payment.direction);
				if (payment != null) {
					if (uz_payer != null) {
						if (cons_payment.direction == CONS_PAYMENT.DIRECTION.ARRIVAL.ToString("D")) {
							payment.summa = ConsSum2OtprSum(cons_payment.sum);
							uz_payer.AddPay(payment);
						}
					} else {
						// Only cash payments look up a GU57 record by code and direction to take
						// its number and series.
						if (cons_payment.money_type == CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D")) {
							var gu57 = FindGU57(cons_gu57s, cons_payment.code, cons_payment.direction);
							if (gu57 != null) {
								payment.nom_doc = gu57.num;
								payment.ser_doc = gu57.series;
							}
						}
						// A payment with no kod is still kept when a GU57 number was found for it.
						if (payment.kod != null || payment.nom_doc != null) {
							payment.summa = ConsSum2OtprSum(cons_payment.sum);
							payment.currency = cons_payment.currency;
							// A missing currency defaults to "980".
							if (payment.currency == null) {
								payment.currency = "980";
							}
							payment.stn = cons_payment.stn;
							payment.date = cons_payment.date;
							// A MANUAL hand mode maps to manual; every other value, including
							// null, maps to automatic.
							payment.pr_avt = (cons_payment.hand_mode == CONS_PAYMENT.HAND_MODE.MANUAL.ToString("D")) ? OTPR_PAY_v1_5.PR_AVT.MANUAL.ToString("D") : OTPR_PAY_v1_5.PR_AVT.AUTOMATIC.ToString("D");

							if (cons_payment.direction == CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D")) {
								if (departure_payer != null) {
									departure_payer.AddPay(payment);
								}
							} else if (cons_payment.direction == CONS_PAYMENT.DIRECTION.ARRIVAL.ToString("D")) {
								if (arrival_payer != null) {
									arrival_payer.AddPay(payment);
								}
							}
						}
					}
				}
			}

			return otpr;
		}

		/// <summary>
		/// Returns the first payer whose kod_adm equals the UZ railway code. When check_pay_type is
		/// set, type_pay must also equal the UZ pay type; otherwise null is returned without
		/// searching.
		/// </summary>
		OTPR_PL_v1_5 FindOtprUzPayer(OTPR_v1_5 otpr, bool check_pay_type) {
			if (otpr.PAYERS == null) {
				return null;
			}
			if (check_pay_type && otpr.type_pay != CONS_PAY_INFO.PAY_TYPE.UZ.ToString("D")) {
				return null;
			}
			var uz_kod_adm = CONSIGNMENT.RAILWAY.UZ.ToString("D");
			foreach (var it in otpr.PAYERS) {
				if (it.kod_adm == uz_kod_adm) {
					return it;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first payer whose type string equals the numeric form of type, or null when
		/// none matches or PAYERS is null.
		/// </summary>
		OTPR_PL_v1_5 FindOtprPayer(OTPR_v1_5 otpr, OTPR_PL_v1_5.TYPE type) {
			if (otpr.PAYERS == null) {
				return null;
			}
			var type_str = type.ToString("D");
			foreach (var it in otpr.PAYERS) {
				if (it.type == type_str) {
					return it;
				}
			}
			return null;
		}

		/// <summary>
		/// Matches a GU57 record on both code and direction, and the first match wins. A null list
		/// or null code returns null.
		/// </summary>
		CONS_GU57 FindGU57(System.Collections.Generic.List<CONS_GU57> cons_gu57s, string payment_code, string payment_direction) {
			if (cons_gu57s == null || payment_code == null) {
				return null;
			}
			foreach (var it in cons_gu57s) {
				if (it.code == payment_code && it.direction == payment_direction) {
					return it;
				}
			}
			return null;
		}

		/// <summary>
		/// Turns a decimal string into one with exactly two implied fraction digits and no
		/// separator. "12" and "12." both give "1200", "12.5" gives "1250", and "12.345" is cut to
		/// "1234" without rounding. Only the first two dot-separated pieces are used, and the
		/// digits are not checked.
		/// </summary>
		public static string ConsSum2OtprSum(string cons_sum) {
			if (cons_sum == null) {
				return null;
			}
			var parts = cons_sum.Split(g_cons_sum_separator);
			// No dot: append two zeros.
			if (parts.Length <= 1) {
				return cons_sum + "00";
			}

			if (parts[1].Length == 0) {
				parts[1] = "00";
			}
			if (parts[1].Length == 1) {
				parts[1] += "0";
			}

			var ret = parts[0] + parts[1].Substring(0, 2);
			return ret;
		}

		/// <summary>
		/// Returns the transplan of the current route, or null when there are no routes or no
		/// current one.
		/// </summary>
		string GetTransplan(CONSIGNMENT cons) {
			if (cons.FROM_TO == null) {
				return null;
			}
			var r = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
			if (r != null) {
				return r.transplan;
			}
			return null;
		}

		/// <summary>
		/// Fills pay type, distance, carriage schemas and TAKS entries. A non-empty hand distance
		/// wins over the computed one and sets pr_distance to "1". Each present coefficient
		/// (automatic, manual, then the up/down pair) becomes one TAKS entry and takes the next
		/// queued tariff; leftover tariffs become entries of their own. With coeff set, tariff_code
		/// "A,B" and hand_tariff_code "C", the result is coeff with A, then B, then C.
		/// </summary>
		OTPR_v1_5 ConsPayInfo2OtprTaks(CONS_PAY_INFO cons_pay_info, OTPR_v1_5 otpr) {
			if (cons_pay_info == null) {
				return otpr;
			}

			otpr.type_pay = cons.PAY_INFO.pay_type;
			if (cons.PAY_INFO.hand_distance != null && cons.PAY_INFO.hand_distance.Length > 0) {
				otpr.pr_distance = "1";
				otpr.distance_way = cons.PAY_INFO.hand_distance;
			} else {
				otpr.distance_way = cons.PAY_INFO.distance;
			}

			// Manual schemas are added first, so they come before the automatic ones in SCHEMA.
			otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.hand_carry_sch, true, otpr.SCHEMA);
			otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.carry_sch, false, otpr.SCHEMA);

			if (cons.PAY_INFO.coeff != null || cons.PAY_INFO.hand_coeff != null ||
					cons.PAY_INFO.coeff_hilo != null || cons.PAY_INFO.hand_coeff_hilo != null ||
					cons.PAY_INFO.tariff_code != null || cons.PAY_INFO.hand_tariff_code != null) {

				var ret = new System.Collections.Generic.List<OTPR_TAKS_v1_5>();
				var tariff = ReadTariffs(cons.PAY_INFO.tariff_code, cons.PAY_INFO.hand_tariff_code);

				if (cons.PAY_INFO.coeff != null) {
					var coeff = new OTPR_TAKS_v1_5();
					coeff.coeff_value = cons.PAY_INFO.coeff;
					coeff.coeff_mode = OTPR_TAKS_v1_5.COEFF_MODE.AUTOMATIC.ToString("D");
					AddIsklTariff(coeff, ref tariff);
					ret.Add(coeff);
				}
				if (cons.PAY_INFO.hand_coeff != null) {
					var coeff = new OTPR_TAKS_v1_5();
					coeff.coeff_value = cons.PAY_INFO.hand_coeff;
					coeff.coeff_mode = OTPR_TAKS_v1_5.COEFF_MODE.MANUAL.ToString("D");
					AddIsklTariff(coeff, ref tariff);
					ret.Add(coeff);
				}
				if (cons.PAY_INFO.coeff_hilo != null) {
					var coeff_hilo = new OTPR_TAKS_v1_5();
					coeff_hilo.coeff_value = cons.PAY_INFO.coeff_hilo;
					coeff_hilo.coeff_mode = OTPR_TAKS_v1_5.COEFF_MODE.AUTOMATIC.ToString("D");
					coeff_hilo.coeff_type = OTPR_TAKS_v1_5.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D");
					AddIsklTariff(coeff_hilo, ref tariff);
					ret.Add(coeff_hilo);
				}
				if (cons.PAY_INFO.hand_coeff_hilo != null) {
					var coeff_hilo = new OTPR_TAKS_v1_5();
					coeff_hilo.coeff_value = cons.PAY_INFO.hand_coeff_hilo;
					coeff_hilo.coeff_mode = OTPR_TAKS_v1_5.COEFF_MODE.MANUAL.ToString("D");
					coeff_hilo.coeff_type = OTPR_TAKS_v1_5.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D");
					AddIsklTariff(coeff_hilo, ref tariff);
					ret.Add(coeff_hilo);
				}

				// Drains whatever tariffs the coefficients did not take, one TAKS entry each, in
				// the order ReadTariffs produced.
				while (tariff != null && tariff.Count > 0) {
					var t = new OTPR_TAKS_v1_5();
					AddIsklTariff(t, ref tariff);
					ret.Add(t);
				}

				// ret stays empty when the only non-null inputs are empty tariff strings; TAKS
				// then keeps its earlier value.
				if (ret.Count > 0) {
					otpr.TAKS = ret;
				}
			}

			return otpr;
		}

		/// <summary>
		/// Moves the first queued tariff onto taks by copying its mode and code, then removes it so
		/// the next call gets the following one. Does nothing when the queue is null or empty.
		/// </summary>
		void AddIsklTariff(OTPR_TAKS_v1_5 taks, ref System.Collections.Generic.List<OTPR_TAKS_v1_5> tariff) {
			if (tariff == null || tariff.Count == 0) {
				return;
			}
			var t = tariff[0];
			taks.iskl_mode = t.iskl_mode;
			taks.iskl_tar = t.iskl_tar;
			tariff.RemoveAt(0);
		}

		/// <summary>
		/// Splits each comma-separated tariff string into TAKS items, automatic ones first and
		/// manual ones after, keeping the text order. Empty pieces, such as the middle of "A,,B",
		/// are kept as empty codes. Returns null when both strings are null or empty.
		/// </summary>
		System.Collections.Generic.List<OTPR_TAKS_v1_5> ReadTariffs(string cons_tariff, string cons_hand_tariff) {
			System.Collections.Generic.List<OTPR_TAKS_v1_5> ret = null;

			if (!string.IsNullOrEmpty(cons_tariff)) {
				if (ret == null) {
					ret = new System.Collections.Generic.List<OTPR_TAKS_v1_5>();
				}
				var parts = cons_tariff.Split(',');
				foreach (var part in parts) {
					var taks = new OTPR_TAKS_v1_5();
					taks.iskl_mode = OTPR_TAKS_v1_5.ISKL_MODE.AUTOMATIC.ToString("D");
					taks.iskl_tar = part;
					ret.Add(taks);
				}
			}
			if (!string.IsNullOrEmpty(cons_hand_tariff)) {
				if (ret == null) {
					ret = new System.Collections.Generic.List<OTPR_TAKS_v1_5>();
				}
				var parts = cons_hand_tariff.Split(',');
				foreach (var part in parts) {
					var taks = new OTPR_TAKS_v1_5();
					taks.iskl_mode = OTPR_TAKS_v1_5.ISKL_MODE.MANUAL.ToString("D");
					taks.iskl_tar = part;
					ret.Add(taks);
				}
			}

			if (ret == null) {
				return null;
			}
			if (ret.Count <= 0) {
				return null;
			}

			return ret;
		}

		/// <summary>
		/// Builds the package summary from the per-place gross and net weights in CARGO_INFO and
		/// the total place count over every cargo of every wagon. kol_pac is set only when the
		/// total is positive. Null is returned when IsEmpty reports nothing set. Container cargos
		/// are not counted.
		/// </summary>
		OTPR_PAC_v1_5 Cons2OtprPac(CONSIGNMENT cons) {
			var ret = new OTPR_PAC_v1_5();
			if (cons.CARGO_INFO != null) {
				ret.weight_place_br = cons.CARGO_INFO.place_brutto;
				ret.weight_place_net = cons.CARGO_INFO.place_netto;
			}

			int places = 0;
			if (cons.WAGONS != null) {
				foreach (var it in cons.WAGONS) {
					places += TotalPlaces(it.CARGOS);
				}
			}
			if (places > 0) {
				ret.kol_pac = System.Convert.ToString(places);
			}

			if (ret.IsEmpty()) {
				return null;
			}
			return ret;
		}

		/// <summary>
		/// Sums the places of each cargo. Null places count as zero, while a non-numeric value
		/// makes Convert.ToInt32 throw a FormatException.
		/// </summary>
		int TotalPlaces(System.Collections.Generic.List<CONS_CARGO> cons_cargos) {
			if (cons_cargos == null) {
				return 0;
			}
			int ret = 0;
			foreach (var it in cons_cargos) {
				if (it.places != null) {
					ret += System.Convert.ToInt32(it.places);
				}
			}
			return ret;
		}

		/// <summary>
		/// Maps each condition to its code and its two parameters; a null or empty list gives null.
		/// </summary>
		System.Collections.Generic.List<OTPR_COMMERCIAL_CONDITION_v1_5> ConsCommercialConds2Otpr(System.Collections.Generic.List<CONS_COMMERCIAL_CONDITION> cons_conds) {
			if (cons_conds == null || cons_conds.Count == 0) {
				return null;
			}
			var ret = new System.Collections.Generic.List<OTPR_COMMERCIAL_CONDITION_v1_5>();
			foreach (var cons_cond in cons_conds) {
				ret.Add(new OTPR_COMMERCIAL_CONDITION_v1_5(cons_cond.code, cons_cond.param, cons_cond.param_de));
			}
			return ret;
		}

		/// <summary>
		/// Maps each sender statement to its code and its two parameters; a null or empty list
		/// gives null.
		/// </summary>
		System.Collections.Generic.List<OTPR_SENDER_STATMENT_v1_5> ConsSenderStatments2Otpr(System.Collections.Generic.List<CONS_SENDER_STATEMENT> cons_statments) {
			if (cons_statments == null || cons_statments.Count == 0) {
				return null;
			}
			var ret = new System.Collections.Generic.List<OTPR_SENDER_STATMENT_v1_5>();
			foreach (var cons_item in cons_statments) {
				ret.Add(new OTPR_SENDER_STATMENT_v1_5(cons_item.code, cons_item.param, cons_item.param_de));
			}
			return ret;
		}

		/// <summary>
		/// Each sender document keeps its id, description, rw_smgs and count, and the other four
		/// constructor slots are passed as null. A null or empty list gives null.
		/// </summary>
		System.Collections.Generic.List<OTPR_SENDER_DOC_v1_5> ConsSenderDocs2Otpr(System.Collections.Generic.List<CONS_SENDER_DOC> cons_sender_docs) {
			if (cons_sender_docs == null || cons_sender_docs.Count == 0) {
				return null;
			}
			var ret = new System.Collections.Generic.List<OTPR_SENDER_DOC_v1_5>();
			foreach (var cons_item in cons_sender_docs) {
				ret.Add(new OTPR_SENDER_DOC_v1_5(cons_item.id, cons_item.description, null, null, null, null, cons_item.rw_smgs, cons_item.doc_count));
			}
			return ret;
		}

		/// <summary>
		/// Maps each special condition with its code, value and the three scrap-metal fields; a
		/// null or empty list gives null.
		/// </summary>
		System.Collections.Generic.List<OTPR_SPEC_COND_v1_5> ConsSpecialCond2Otpr(System.Collections.Generic.List<CONS_SPECIAL_COND> cons_special_conds) {
			if (cons.SPECIAL_CONDS == null || cons.SPECIAL_CONDS.Count == 0) {
				return null;
			}

			var ret = new System.Collections.Generic.List<OTPR_SPEC_COND_v1_5>();
			foreach (var cons_special_cond in cons_special_conds) {
				ret.Add(new OTPR_SPEC_COND_v1_5(cons_special_cond.code, cons_special_cond.val, cons_special_cond.scrap_metal_name, cons_special_cond.scrap_metal_owner, cons_special_cond.scrap_metal_code));
			}
			return ret;
		}

		/// <summary>
		/// Copies the code and both parameters of each railway statement; a null or empty list
		/// gives null.
		/// </summary>
		System.Collections.Generic.List<OTPR_RW_STATMENT_v1_5> ConsRWStatments2Otpr(System.Collections.Generic.List<CONS_RW_STATMENT> cons_statments) {
			if (cons_statments == null || cons_statments.Count == 0) {
				return null;
			}

			var ret = new System.Collections.Generic.List<OTPR_RW_STATMENT_v1_5>();
			foreach (var cons_item in cons_statments) {
				var otpr_item = new OTPR_RW_STATMENT_v1_5();
				otpr_item.code = cons_item.code;
				otpr_item.param = cons_item.param;
				otpr_item.param_de = cons_item.param_de;
				ret.Add(otpr_item);
			}
			return ret;
		}

		/// <summary>
		/// Converts every payer without filtering. FindOtprPayer and FindOtprUzPayer search this
		/// result when payments are assigned.
		/// </summary>
		System.Collections.Generic.List<OTPR_PL_v1_5> ConsPayers2OtprPayers(System.Collections.Generic.List<CONS_PAYER> cons_payers) {
			if (cons.PAYERS == null) {
				return null;
			}

			var ret = new System.Collections.Generic.List<OTPR_PL_v1_5>();
			foreach (var cons_payer in cons.PAYERS) {
				var otpr = ToOTPRPayer(cons_payer);
				ret.Add(otpr);
			}
			return ret;
		}

		/// <summary>
		/// Copies one route with the given index string, its localisation when present, and its
		/// joints; null input gives null.
		/// </summary>
		OTPR_ROUTE_v1_5 ConsFromTo2OtrpRoute(CONS_FROM_TO cons_route, string route_index) {
			if (cons_route == null) {
				return null;
			}
			var ret = new OTPR_ROUTE_v1_5();
			ret.index = route_index;
			ret.stn_from = cons_route.stn_from;
			ret.name_from = cons_route.name_from;
			ret.rw_from = cons_route.rw_from;
			ret.stn_to = cons_route.stn_to;
			ret.name_to = cons_route.name_to;
			ret.rw_to = cons_route.rw_to;
			ret.zd_otpr = cons_route.rw_smgs_from;
			ret.zd_nazn = cons_route.rw_smgs_to;

			if (cons_route.FROM_TO_LOC != null) {
				ret.LOCALIZATION = new OTPR_ROUTE_LOC_v1_5();
				ret.LOCALIZATION.lang = cons_route.FROM_TO_LOC.lang;
				ret.LOCALIZATION.name_from = cons_route.FROM_TO_LOC.name_from;
				ret.LOCALIZATION.name_to = cons_route.FROM_TO_LOC.name_to;
			}

			ret.JOINTS = CreateJointsFromConsJoints(cons_route.JOINTS);

			return ret;
		}

		/// <summary>
		/// Converts each joint and its localisation; a null or empty list gives null.
		/// </summary>
		System.Collections.Generic.List<OTPR_JOINT_v1_5> CreateJointsFromConsJoints(System.Collections.Generic.List<CONS_JOINT> cons_joints) {
			if (cons_joints == null || cons_joints.Count == 0) {
				return null;
			}
			var ret = new System.Collections.Generic.List<OTPR_JOINT_v1_5>();
			foreach (var cons_joint in cons_joints) {
				var joint = new OTPR_JOINT_v1_5();
				ret.Add(joint);
				joint.cross_time = cons_joint.cross_time;
				joint.direction = cons_joint.direction;
				joint.admin = cons_joint.rw_id;
				joint.port_name = cons_joint.port_name;
				joint.zd_kod = cons_joint.rw_smgs;
				joint.stn = cons_joint.stn;
				joint.stn_name = cons_joint.name;
				// With _IsSMGS2015 set, admin becomes the last two characters of zd_kod, so
				// "12345" gives "45"; otherwise it stays the joint's rw_id.
				if (_IsSMGS2015) {
					joint.admin = GetTwoLastChars(joint.zd_kod);
				}

				if (cons_joint.LOCALIZATION != null) {
					joint.LOCALIZATION = new OTPR_JOINT_LOC_v1_5();
					joint.LOCALIZATION.lang = cons_joint.LOCALIZATION.lang;
					joint.LOCALIZATION.stn_name = cons_joint.LOCALIZATION.name;
				}
			}
			return ret;
		}

		int RouteCount(OTPR_v1_5 otpr) {
			if (otpr.ROUTE == null) {
				return 0;
			}
			return otpr.ROUTE.Count;
		}

		/// <summary>
		/// Adds the previous route first, then the current one, and indexes each by the route count
		/// at that moment. With both present they get "0" and "1"; with only the current one it
		/// gets "0". For an add-on sending the current route is not added to ROUTE and fills OTPRDP
		/// instead, whose JOINTS refers to the same list as the converted route. Otherwise the
		/// current route gets PEREADR_INFO when an old series or number, an old pay type, or a
		/// first redirect time exists.
		/// </summary>
		OTPR_v1_5 ConsRoute2Otpr(System.Collections.Generic.List<CONS_FROM_TO> cons_routes, OTPR_v1_5 otpr) {
			if (cons_routes == null || cons_routes.Count == 0) {
				return otpr;
			}

			CONS_FROM_TO cons_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
			CONS_FROM_TO cons_route_previous = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);

			if (cons_route_previous != null) {
				var prev = ConsFromTo2OtrpRoute(cons_route_previous, RouteCount(otpr).ToString());
				if (otpr.ROUTE == null) {
					otpr.ROUTE = new System.Collections.Generic.List<OTPR_ROUTE_v1_5>();
				}
				if ((_IsSMGS2015) && (prev != null)) {
					prev.rw_from = GetTwoLastChars(prev.zd_otpr);
					prev.rw_to = GetTwoLastChars(prev.zd_nazn);
				}
				otpr.ROUTE.Add(prev);
			}

			if (cons_route != null) {
				var curr = ConsFromTo2OtrpRoute(cons_route, RouteCount(otpr).ToString());
				// For an add-on sending, the current route supplies the departure side of OTPRDP,
				// and the old series and number become the base document.
				if (cons.trans_kind == CONSIGNMENT.TRANS_KIND.ADDON_SENDING.ToString("D")) {
					otpr.OTPRDP = new OTPR_DP_v1_5();
					otpr.OTPRDP.admin_otpr = curr.rw_from;
					otpr.OTPRDP.stn_otpr = curr.stn_from;
					otpr.OTPRDP.stn_name_otpr = curr.name_from;
					otpr.OTPRDP.zd_otpr = curr.zd_otpr;
					otpr.OTPRDP.zd_nazn = curr.zd_nazn;
					if ((_IsSMGS2015) && (curr != null)) {
						otpr.OTPRDP.admin_otpr = GetTwoLastChars(curr.zd_otpr);
					}
					if (curr.LOCALIZATION != null) {
						otpr.OTPRDP.LOCALIZATION = new OTPR_DP_LOC_v1_5();
						otpr.OTPRDP.LOCALIZATION.lang = curr.LOCALIZATION.lang;
						otpr.OTPRDP.LOCALIZATION.stn_name_otpr = curr.LOCALIZATION.name_from;
					}
					otpr.OTPRDP.ser_osn_doc = cons.seria_old;
					otpr.OTPRDP.nom_osn_doc = cons.num_old;
					otpr.OTPRDP.JOINTS = curr.JOINTS;
				} else {
					if (otpr.ROUTE == null) {
						otpr.ROUTE = new System.Collections.Generic.List<OTPR_ROUTE_v1_5>();
					}
					if ((_IsSMGS2015) && (curr != null)) {
						curr.rw_from = GetTwoLastChars(curr.zd_otpr);
						curr.rw_to = GetTwoLastChars(curr.zd_nazn);
					}
					otpr.ROUTE.Add(curr);
					// PEREADR_INFO is created by the first of these three conditions that applies
					// and reused by the later ones.
					if (cons.seria_old != null || cons.num_old != null) {
						curr.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_5();
						curr.PEREADR_INFO.ser_perv_doc = cons.seria_old;
						curr.PEREADR_INFO.nom_perv_doc = cons.num_old;
					}

					if (cons.PAY_INFO != null && cons.PAY_INFO.pay_type_old != null) {
						if (curr.PEREADR_INFO == null) {
							curr.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_5();
						}
						curr.PEREADR_INFO.type_pay_old = cons.PAY_INFO.pay_type_old;
					}

					// Only the first REDIRECT entry is consulted.
					if (cons.REDIRECT != null && cons.REDIRECT.Count > 0 && cons.REDIRECT[0].redirect_time != null) {
						if (curr.PEREADR_INFO == null) {
							curr.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_5();
						}
						curr.PEREADR_INFO.date_pereadr = cons.REDIRECT[0].redirect_time;
					}
				}
			}

			return otpr;
		}

		/// <summary>
		/// Copies the receiving person's address, passport and warrant fields onto otpr. A non-null
		/// name is stored as representative_pib on the first recipient client; when none exists, a
		/// recipient client with only its type set is created for it.
		/// </summary>
		OTPR_v1_5 ConsCargoRecipient(CONS_CARGO_RECIPIENT cargo_recipient, OTPR_v1_5 otpr) {
			if (cargo_recipient == null) {
				return otpr;
			}

			otpr.street = cargo_recipient.street;
			otpr.ser_passp = cargo_recipient.passp_ser;
			otpr.nom_passp = cargo_recipient.passp_num;
			otpr.nom_dover = cargo_recipient.warrant_num;
			otpr.date_dover = cargo_recipient.warrant_date;
			otpr.house = cargo_recipient.house;
			otpr.city = cargo_recipient.city;
			otpr.apartam = cargo_recipient.apartment;
			otpr.deliv_note = cargo_recipient.deliv_note;
			otpr.use_recipient_warrant = cargo_recipient.use_recipient_warrant;

			if (cargo_recipient.name != null) {
				var o_r = GetClient(otpr, OTPR_CLIENT_TYPE.RECEPIENT);
				if (o_r == null) {
					if (otpr.CLIENTS == null) {
						otpr.CLIENTS = new System.Collections.Generic.List<OTPR_CLIENT_v1_5>();
					}
					o_r = new OTPR_CLIENT_v1_5();
					o_r.type = OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
					otpr.CLIENTS.Add(o_r);
				}
				o_r.representative_pib = cargo_recipient.name;
			}

			return otpr;
		}

		/// <summary>
		/// Returns the first client of the given type, or null.
		/// </summary>
		OTPR_CLIENT_v1_5 GetClient(OTPR_v1_5 otpr, OTPR_CLIENT_TYPE type) {
			if (otpr.CLIENTS == null) {
				return null;
			}
			string client_type = type.ToString("D");
			foreach (var cl in otpr.CLIENTS) {
				if (cl.type == client_type) {
					return cl;
				}
			}
			return null;
		}

		/// <summary>
		/// Copies every CIM field one to one. Returns null when IsEmpty reports nothing set, so an
		/// all-empty section is left out.
		/// </summary>
		OTPR_CIM_INFO_v1_5 ConsCimInfo2Otpr(CONS_CIM_INFO cons_cim_info) {
			if (cons_cim_info == null) {
				return null;
			}

			var ret = new OTPR_CIM_INFO_v1_5();

			ret.arr_agent_code_1 = cons_cim_info.arr_agent_code_1;
			ret.arr_agent_code_2 = cons_cim_info.arr_agent_code_2;
			ret.arr_agent_code_3 = cons_cim_info.arr_agent_code_3;
			ret.arr_agent_code_4 = cons_cim_info.arr_agent_code_4;
			ret.custom_stn_code = cons_cim_info.custom_stn_code;
			ret.custom_stn_name = cons_cim_info.custom_stn_name;
			ret.custom_stn_name_de = cons_cim_info.custom_stn_name_de;
			ret.cuv = cons_cim_info.cuv;
			ret.dep_agent_code_1 = cons_cim_info.dep_agent_code_1;
			ret.dep_agent_code_2 = cons_cim_info.dep_agent_code_2;
			ret.dep_agent_code_3 = cons_cim_info.dep_agent_code_3;
			ret.dep_agent_code_4 = cons_cim_info.dep_agent_code_4;
			ret.extraordinarily = cons_cim_info.extraordinarily;
			ret.fr_fracht_max = cons_cim_info.fr_fracht_max;
			ret.fr_fracht_sum = cons_cim_info.fr_fracht_sum;
			ret.incoterms_code = cons_cim_info.incoterms_code;
			ret.incoterms_station = cons_cim_info.incoterms_station;
			ret.interest_currency = cons_cim_info.interest_currency;
			ret.interest_value = cons_cim_info.interest_value;
			ret.nonexpert_system = cons_cim_info.nonexpert_system;
			ret.others_agents = cons_cim_info.others_agents;
			ret.payment = cons_cim_info.payment;
			ret.payment_bill_date = cons_cim_info.payment_bill_date;
			ret.payment_bill_num = cons_cim_info.payment_bill_num;
			ret.payment_currency = cons_cim_info.payment_currency;
			ret.place_date_from = cons_cim_info.place_date_from;
			ret.place_from = cons_cim_info.place_from;
			ret.place_name_from = cons_cim_info.place_name_from;
			ret.place_name_from_de = cons_cim_info.place_name_from_de;
			ret.place_name_to = cons_cim_info.place_name_to;
			ret.place_rw_from = cons_cim_info.place_rw_from;
			ret.place_to = cons_cim_info.place_to;
			ret.place_transhipment_name = cons_cim_info.place_transhipment_name;
			ret.place_transhipment_name_de = cons_cim_info.place_transhipment_name_de;
			ret.place_transhipment_rw = cons_cim_info.place_transhipment_rw;
			ret.place_transhipment_stn = cons_cim_info.place_transhipment_stn;
			ret.primary_agent = cons_cim_info.primary_agent;
			ret.responsible_person = cons_cim_info.responsible_person;
			ret.route_info = cons_cim_info.route_info;
			ret.sender_note = cons_cim_info.sender_note;

			if (ret.IsEmpty()) {
				return null;
			}
			return ret;
		}

		/// <summary>
		/// Maps each stamp: its column number, its code as nom_sht and its info as info_sht. Null
		/// or empty input leaves SHTEMPELS untouched.
		/// </summary>
		OTPR_v1_5 ConsShtempel2Otpr(System.Collections.Generic.List<CONS_SHTEMPEL> cons_shtempels, OTPR_v1_5 otpr) {
			if (cons_shtempels == null || cons_shtempels.Count == 0) {
				return otpr;
			}

			var list = new System.Collections.Generic.List<OTPR_SHTEMPEL_v1_5>();
			foreach (var cons_shtempel in cons_shtempels) {
				var shtempel = new OTPR_SHTEMPEL_v1_5();
				shtempel.column_num = cons_shtempel.column_num;
				shtempel.nom_sht = cons_shtempel.cod;
				shtempel.info_sht = cons_shtempel.info;
				list.Add(shtempel);
			}
			otpr.SHTEMPELS = list;

			return otpr;
		}

		/// <summary>
		/// Stores the last name of the first cashier whose direction is "0" in TEXT.name_tov and
		/// ignores the rest. It runs after the TEXT emptiness checks, so the TEXT it creates is
		/// never dropped.
		/// </summary>
		OTPR_v1_5 ConsCashier2Otpr(System.Collections.Generic.List<CONS_CASHIER> cashiers, OTPR_v1_5 otpr) {
			if (cashiers == null) {
				return otpr;
			}

			foreach (var cashier in cashiers) {
				if (cashier.direction == "0") {
					var text = otpr.TEXT;
					if (text == null) {
						text = otpr.TEXT = new OTPR_TEXT_v1_5();
					}
					text.name_tov = cashier.last_name;
					break;
				}
			}

			return otpr;
		}

		/// <summary>
		/// Copies the guard, freeze, loader, method and country fields to otpr and the descriptive
		/// cargo fields to TEXT, creating TEXT when needed. TEXT is cleared again when IsEmpty
		/// finds nothing set, and Cons2OtprText recreates it if it needs to.
		/// </summary>
		OTPR_v1_5 CargoInfo2Otpr(CONS_CARGO_INFO cargo_info, OTPR_v1_5 otpr) {
			if (cons.CARGO_INFO == null) {
				return otpr;
			}

			otpr.pr_vohr = cons.CARGO_INFO.guard;
			otpr.freeze = cons.CARGO_INFO.freeze;
			otpr.loader = cons.CARGO_INFO.loader;
			otpr.metod = cons.CARGO_INFO.method;
			otpr.measure_equip_num = cons.CARGO_INFO.measure_equip_num;
			otpr.country_otpr = cons.CARGO_INFO.country_from;
			otpr.country_nazn = cons.CARGO_INFO.country_to;
			var text = otpr.TEXT;
			if (text == null) {
				text = otpr.TEXT = new OTPR_TEXT_v1_5();
			}
			text.sender_note = cargo_info.sender_note;
			text.sing = cargo_info.signs;
			text.rw_mark = cargo_info.rw_mark;
			text.nom_gr = cargo_info.nums;
			text.name_gr = cargo_info.cg_info;
			text.marks_gr = cargo_info.marks;
			text.mount_para = cargo_info.mount_para;
			text.mount_chapter = cargo_info.mount_chapter;
			text.loader_position = cargo_info.loader_position;
			text.loader_fio = cargo_info.loader_fio;
			text.outside_payer_code = cargo_info.outside_payer_code;
			text.outside_payer_name = cargo_info.outside_payer_name;

			if (text.IsEmpty()) {
				otpr.TEXT = null;
			}

			return otpr;
		}

		/// <summary>
		/// Adds consignment-level notes, permits and places to TEXT, including calc_reason when
		/// PAY_INFO is present. Clears TEXT when IsEmpty reports nothing set.
		/// </summary>
		OTPR_v1_5 Cons2OtprText(CONSIGNMENT cons, OTPR_v1_5 otpr) {
			var text = otpr.TEXT;
			if (text == null) {
				text = otpr.TEXT = new OTPR_TEXT_v1_5();
			}

			if (cons.PAY_INFO != null) {
				text.calc_reason = cons.PAY_INFO.calc_reason;
			}
			text.branch = cons.branch;
			text.doc_grot = cons.adddoc;
			text.zayava = cons.statement;
			text.rw_note = cons.rw_note;
			text.marks = cons.optional_note;
			text.date_permit = cons.warrant_date;
			text.nom_dog = cons.expimp_contract;
			text.nom_permit = cons.warrant_num;
			text.create_place = cons.create_place;
			text.create_place_de = cons.create_place_de;
			text.carrier_from = cons.carrier_from;
			text.rwc_doc_name = cons.document_name;

			if (text.IsEmpty()) {
				otpr.TEXT = null;
			}

			return otpr;
		}

		/// <summary>
		/// Collects an act for each removed wagon that yields one, and returns null rather than an
		/// empty list when none do.
		/// </summary>
		System.Collections.Generic.List<OTPR_ACT_v1_5> Wagons2Acts() {
			if (cons.WAGONS == null) {
				return null;
			}

			System.Collections.Generic.List<OTPR_ACT_v1_5> ret = null;
			foreach (var it in cons.WAGONS) {
				var act = Wagon2Act(it);
				if (act != null) {
					if (ret == null) {
						ret = new System.Collections.Generic.List<OTPR_ACT_v1_5>();
					}
					ret.Add(act);
				}
			}
			return ret;
		}

		/// <summary>
		/// Only a wagon with is_removed equal to "1" produces an act, built from its cut and act
		/// fields, with its ser and num as the dved document. With _IsSMGS2015 set, admin_akt
		/// becomes the last two characters of the cut railway code. An act for which IsEmpty is
		/// true is discarded as null.
		/// </summary>
		OTPR_ACT_v1_5 Wagon2Act(CONS_WAGON cons_wagon) {
			if (cons_wagon.is_removed != null && cons_wagon.is_removed == "1") {
				var act = new OTPR_ACT_v1_5();
				act.vagon_nom = cons_wagon.wagon_num;
				act.nom_akt = cons_wagon.act_num;
				act.date_akt = cons_wagon.act_date;
				act.stn_akt = cons_wagon.esr;
				act.stn_name_akt = cons_wagon.cut_stn_name;
				act.admin_akt = cons_wagon.cut_stn_rw;
				act.carrier_kod = cons_wagon.carrier_kod;
				act.carrier_name = cons_wagon.carrier_name;
				act.zd_kod = cons_wagon.cut_rw_smgs;
				if (_IsSMGS2015) {
					act.admin_akt = GetTwoLastChars(act.zd_kod);
				}

				act.prichina_akt = cons_wagon.act_reason;
				act.ser_dved = cons_wagon.ser;
				act.nom_dved = cons_wagon.num;
				act.date_dved = cons_wagon.cut_date;

				if (act.IsEmpty()) {
					return null;
				}

				return act;
			}

			return null;
		}

		/// <summary>
		/// Converts every wagon, removed ones included, and carries is_removed over.
		/// </summary>
		System.Collections.Generic.List<OTPR_WAGON_v1_5> Wagons2OTPRWagons() {
			if (cons.WAGONS == null) {
				return null;
			}

			var ret = new System.Collections.Generic.List<OTPR_WAGON_v1_5>();
			foreach (var it in cons.WAGONS) {
				var wagon = Wagon2OTPRWagon(it);
				ret.Add(wagon);
			}
			return ret;
		}

		/// <summary>
		/// Copies the wagon attributes and its nested cargos, seals, reload and payments. negab_v
		/// is taken from the first cargo only. LoadCargo returns the object it was given, so the
		/// casts to the wagon-specific types hold. The wagon's PAYMENTS list is stripped of
		/// duplicate arrival payments before conversion.
		/// </summary>
		OTPR_WAGON_v1_5 Wagon2OTPRWagon(CONS_WAGON cons_wagon) {
			var ret = new OTPR_WAGON_v1_5();
			ret.nomer = cons_wagon.wagon_num;
			ret.kod_adm = cons_wagon.rw_owner;
			ret.kod_firm_owner = cons_wagon.code_firm_owner;
			ret.kol_os = cons_wagon.axis;
			ret.pr_sobst = cons_wagon.property;
			ret.use = cons_wagon.use_as;
			ret.kol_conductor = cons_wagon.cond_cnt;
			ret.name_firm_owner = cons_wagon.name_firm_owner;
			ret.negab_do = cons_wagon.size_overage_tools;
			ret.negab_rs = cons_wagon.size_overage_ps;
			ret.rod_vag = RodWagonDB.ConsRod2Otpr(cons_wagon.rod);
			ret.etsng_old = cons_wagon.cg_old;
			ret.gng_old = cons_wagon.gng_old;
			ret.is_removed = cons_wagon.is_removed;
			ret.pr_zam = cons_wagon.change;
			ret.promoted_by = cons_wagon.promoted_by;
			ret.remove_weight = cons_wagon.remove_weight;
			ret.roller_weight = cons_wagon.roller_weight;
			ret.calc_weight = cons_wagon.calc_weight;
			ret.gruzp = cons_wagon.max_weight;
			ret.ves_tary_arc = cons_wagon.tare;
			ret.u_tara = cons_wagon.u_tare;
			ret.usl_tip = cons_wagon.tank_type;
			ret.zd_kod = cons_wagon.rw_smgs_owner;
			// With _IsSMGS2015 set, kod_adm is replaced by the last two characters of the owner's
			// railway code.
			if (_IsSMGS2015) {
				ret.kod_adm = GetTwoLastChars(ret.zd_kod);
			}
			// TOOLS is created only when a tool weight is present.
			if (cons_wagon.tool_weight != null) {
				if (ret.TOOLS == null) {
					ret.TOOLS = new OTPR_TOOLS_v1_5();
				}
				ret.TOOLS.ves_tools = cons_wagon.tool_weight;
			}
			if (cons_wagon.CARGOS != null && cons_wagon.CARGOS.Count > 0) {
				ret.negab_v = cons_wagon.CARGOS[0].size_overage_cargo;
				ret.CARGOS = new System.Collections.Generic.List<OTPR_COLLECT_V_v1_5>();
				foreach (var cargo in cons_wagon.CARGOS) {
					var coll = new OTPR_COLLECT_V_v1_5();
					coll.density = cargo.density;
					coll.tank_level = cargo.tank_level;
					coll.temp = cargo.temperature;
					ret.CARGOS.Add((OTPR_COLLECT_V_v1_5)LoadCargo(cargo, coll));
				}
			}

			if (cons_wagon.SEALS != null) {
				ret.ZPUS = new System.Collections.Generic.List<OTPR_ZPU_V_v1_5>();
				foreach (var zpu in cons_wagon.SEALS) {
					var otpr_zpu = new OTPR_ZPU_V_v1_5();
					ret.ZPUS.Add((OTPR_ZPU_V_v1_5)Zpu2OTPRZpu(zpu, otpr_zpu));
				}
			}

			ret.PEREGR_V = ConsReload2Otpr(cons_wagon.RELOAD);
			DeleteDublicateArrivalPayments(cons_wagon.PAYMENTS);
			ret.PAYS = ConsWagonPayments2OtprWagonPays(cons_wagon.PAYMENTS);

			return ret;
		}

		/// <summary>
		/// For each of the codes "381" and "382", when the list holds a payment with direction "0"
		/// and also one with another direction, the last non-"0" payment of that code is removed in
		/// place. At most one removal happens per code: [dep 381, arr 381, arr 381] becomes [dep
		/// 381, arr 381].
		/// </summary>
		void DeleteDublicateArrivalPayments(System.Collections.Generic.List<CONS_PAYMENT> pays) {
			if (pays == null) {
				return;
			}

			var dup_356_codes = new string[] { "381", "382" };
			foreach (var pay_code in dup_356_codes) {
				bool has_departure_payment = false;
				int arrival_payment_index = -1;
				for (int i = 0; i < pays.Count; ++i) {
					var pay = pays[i];
					if (pay.direction == "0") {
						if (pay.code == pay_code) {
							has_departure_payment = true;
						}
					} else {
						if (pay.code == pay_code) {
							arrival_payment_index = i;
						}
					}
				}
				if (has_departure_payment && arrival_payment_index != -1) {
					pays.RemoveAt(arrival_payment_index);
				}
			}
		}

		/// <summary>
		/// Converts the payments whose code and direction PaysDB recognises into kod, podkod and
		/// summa. Unrecognised ones are skipped, and null is returned when none remain.
		/// </summary>
		System.Collections.Generic.List<OTPR_PAY_V_v1_5> ConsWagonPayments2OtprWagonPays(System.Collections.Generic.List<CONS_PAYMENT> cons_pays) {
			if (cons_pays == null || cons_pays.Count == 0) {
				return null;
			}

			var ret = new System.Collections.Generic.List<OTPR_PAY_V_v1_5>();
			foreach (var cons_pay in cons_pays) {
				var base_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_5>(cons_pay.code, cons_pay.direction);
				if (base_pay != null) {
					var otpr_pay = new OTPR_PAY_V_v1_5();
					otpr_pay.kod = base_pay.kod;
					otpr_pay.podkod = base_pay.podkod;
					otpr_pay.summa = ConsSum2OtprSum(cons_pay.sum);
					ret.Add(otpr_pay);
				}
			}
			if (ret.Count == 0) {
				return null;
			}
			return ret;
		}

		/// <summary>
		/// Copies the reload station, counts, wagon number and weight; null input gives null.
		/// </summary>
		OTPR_PEREGR_v1_5 ConsReload2Otpr(CONS_RELOAD cons_reload) {
			if (cons_reload == null) {
				return null;
			}

			var ret = new OTPR_PEREGR_v1_5();
			ret.esr_per = cons_reload.stn;
			ret.kol_devices = cons_reload.devices_count;
			ret.kol_pac = cons_reload.reload_pac_count;
			ret.kol_packet = cons_reload.packet_count;
			ret.nom_pereg = cons_reload.wagon_num;
			ret.vesg = cons_reload.rw_weight;
			return ret;
		}

		/// <summary>
		/// Fills the given seal object and returns it, so callers can pass a wagon- or
		/// container-specific subtype and cast the result back.
		/// </summary>
		OTPR_ZPU_v1_5 Zpu2OTPRZpu(CONS_SEAL cons_seal, OTPR_ZPU_v1_5 otpr_zpu) {
			otpr_zpu.zpu = cons_seal.zpu_id;
			otpr_zpu.esr_zpu = cons_seal.stn;
			otpr_zpu.nom_zpu = cons_seal.check_sign;
			otpr_zpu.sobst_zpu = cons_seal.owner_zpu;
			otpr_zpu.zd_kod = cons_seal.rw_smgs;
			return otpr_zpu;
		}

		/// <summary>
		/// Fills the shared cargo fields on the given collect object and returns that same object.
		/// Wagon-only fields such as density are set by the caller.
		/// </summary>
		OTPR_COLLECT_v1_5 LoadCargo(CONS_CARGO cons_cargo, OTPR_COLLECT_v1_5 collect) {
			collect.kod_etsng = cons_cargo.cg_id;
			collect.name_etsng = cons_cargo.cg_name;
			collect.kod_gng = cons_cargo.gng_id;
			collect.name_gng = cons_cargo.gng_name;
			collect.nhm_id = cons_cargo.nhm_id;
			collect.danger = cons_cargo.dang_cls;
			collect.danger_sng = cons_cargo.danger_sng;
			collect.danger_sng_name = cons_cargo.danger_sng_name;
			collect.p_danger = cons_cargo.dang_subcls;
			collect.nom_oon = cons_cargo.un_code;
			collect.nom_card = cons_cargo.crash_card;
			collect.nom_polis = cons_cargo.insur_cont;
			collect.date_strah_dog = cons_cargo.insur_date;
			collect.strah_komp = cons_cargo.insur_code;
			collect.name_komp = cons_cargo.insur_name;
			collect.kol_pac = cons_cargo.places;
			collect.kol_packet = cons_cargo.packet_count;
			collect.pac = cons_cargo.pack_id;
			collect.vesg = cons_cargo.send_weight;
			collect.danger_kod = cons_cargo.danger_code;
			collect.danger_text = cons_cargo.danger_text;
			collect.kol_devices = cons_cargo.devices_count;
			collect.pr_attached_card = cons_cargo.attached_card_sign;
			collect.pr_packet = cons_cargo.packet_sign;
			return collect;
		}

		/// <summary>
		/// Converts every container; null input gives null.
		/// </summary>
		System.Collections.Generic.List<OTPR_CONTAINER_v1_5> Containers2OTPRContainers() {
			if (cons.CONTAINERS == null) {
				return null;
			}

			var ret = new System.Collections.Generic.List<OTPR_CONTAINER_v1_5>();
			foreach (var cont in cons.CONTAINERS) {
				ret.Add(Container2OTPRContainer(cont));
			}
			return ret;
		}

		/// <summary>
		/// pr_sobst is derived from property and feature; cargos and seals use the
		/// container-specific subtypes.
		/// </summary>
		OTPR_CONTAINER_v1_5 Container2OTPRContainer(CONS_CONTAINER cons_container) {
			var ret = new OTPR_CONTAINER_v1_5();
			ret.nom_cont = cons_container.cont_num;
			ret.nom_vag = cons_container.wagon_num;
			ret.gruzp = cons_container.max_weight;
			ret.kod_adm = cons_container.rw_owner;
			ret.kod_tiporazmer = cons_container.size_type_code;
			ret.prizn = cons_container.feature;
			ret.tiporazmer = cons_container.size_type;
			ret.ves_tary_arc = cons_container.tare;
			ret.cim_size_type = cons_container.cim_size_type;
			ret.info_cont = cons_container.info;
			ret.pr_sobst = GetOTPRContainerPrSobst(cons_container.property, cons_container.feature);

			if (cons_container.CARGOS != null) {
				ret.CARGOS = new System.Collections.Generic.List<OTPR_COLLECT_K_v1_5>();
				foreach (var cargo in cons_container.CARGOS) {
					var coll = new OTPR_COLLECT_K_v1_5();
					ret.CARGOS.Add((OTPR_COLLECT_K_v1_5)LoadCargo(cargo, coll));
				}
			}

			if (cons_container.SEALS != null) {
				ret.ZPUS = new System.Collections.Generic.List<OTPR_ZPU_K_v1_5>();
				foreach (var zpu in cons_container.SEALS) {
					var otpr_zpu = new OTPR_ZPU_K_v1_5();
					ret.ZPUS.Add((OTPR_ZPU_K_v1_5)Zpu2OTPRZpu(zpu, otpr_zpu));
				}
			}

			ret.PAYS = ConsContainerPayments2OtprContainerPays(cons_container.PAYMENTS);

			return ret;
		}

		/// <summary>
		/// Same rules as ConsWagonPayments2OtprWagonPays, producing container pay items.
		/// </summary>
		System.Collections.Generic.List<OTPR_PAY_K_v1_5> ConsContainerPayments2OtprContainerPays(System.Collections.Generic.List<CONS_PAYMENT> cons_pays) {
			if (cons_pays == null || cons_pays.Count == 0) {
				return null;
			}

			var ret = new System.Collections.Generic.List<OTPR_PAY_K_v1_5>();
			foreach (var cons_pay in cons_pays) {
				var base_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_5>(cons_pay.code, cons_pay.direction);
				if (base_pay != null) {
					var otpr_pay = new OTPR_PAY_K_v1_5();
					otpr_pay.kod = base_pay.kod;
					otpr_pay.podkod = base_pay.podkod;
					otpr_pay.summa = ConsSum2OtprSum(cons_pay.sum);
					ret.Add(otpr_pay);
				}
			}
			if (ret.Count == 0) {
				return null;
			}
			return ret;
		}

		/// <summary>
		/// Maps ownership codes. Property "2" gives "1". Property "1" gives "2" for feature "0" and
		/// "4" for features "1" to "3". Property "0" gives "3" for feature "0" and "5" for features
		/// "1" to "3". Any other combination, such as property "1" with feature "7", returns the
		/// property unchanged.
		/// </summary>
		string GetOTPRContainerPrSobst(string cons_cont_property, string cons_cont_feature) {
			if (cons_cont_property == "2") {
				return "1";
			}
			if (cons_cont_property == "1") {
				switch (cons_cont_feature) {
					case "0": return "2";
					case "1": case "2": case "3": return "4";
				}
			}
			if (cons_cont_property == "0") {
				switch (cons_cont_feature) {
					case "0": return "3";
					case "1": case "2": case "3": return "5";
				}
			}
			return cons_cont_property;
		}

		/// <summary>
		/// Swaps codes "1" and "2" and keeps "3". Any other non-null value maps to "2", and null
		/// stays null.
		/// </summary>
		string Speed2OTPRSpeed(string cons_speed) {
			if (cons_speed == null) {
				return null;
			}
			switch (cons_speed) {
				case "1": return "2";
				case "2": return "1";
				case "3": return "3";
			}
			return "2";
		}

		/// <summary>
		/// Reverses Speed2OTPRSpeed for "1", "2" and "3", and maps other values to "1". An unknown
		/// consignment speed "5" therefore does not survive a round trip: it becomes "2", then "1".
		/// </summary>
		internal static string OTPRSpeed2ConsingnmentSpeed(string otpr_speed) {
			if (otpr_speed == null) {
				return null;
			}
			switch (otpr_speed) {
				case "2": return "1";
				case "1": return "2";
				case "3": return "3";
			}
			return "1";
		}

		/// <summary>
		/// Appends one schema entry per comma-separated value to otpr_schemas, marked manual or
		/// automatic, and returns the list, creating it when needed. A null string returns the list
		/// unchanged, which may be null.
		/// </summary>
		System.Collections.Generic.List<OTPR_SCHEMA_v1_5> GetOTPRSchema(string cons_schema_str, bool is_manual, System.Collections.Generic.List<OTPR_SCHEMA_v1_5> otpr_schemas) {
			if (cons_schema_str == null) {
				return otpr_schemas;
			}

			if (otpr_schemas == null) {
				otpr_schemas = new System.Collections.Generic.List<OTPR_SCHEMA_v1_5>();
			}

			var schemas = cons_schema_str.Split(',');
			foreach (var schema in schemas) {
				var elem = new OTPR_SCHEMA_v1_5();
				elem.carry_sch = schema;
				elem.pr_sch = is_manual ? OTPR_SCHEMA_v1_5.KIND_PR_SHC.MANUAL.ToString("D") : OTPR_SCHEMA_v1_5.KIND_PR_SHC.AUMOMATIC.ToString("D");
				otpr_schemas.Add(elem);
			}

			if (otpr_schemas.Count > 0) {
				return otpr_schemas;
			}
			return null;
		}

		/// <summary>
		/// Returns the last two characters, so "12345" gives "45". Strings of length two or less,
		/// and null, are returned as they are.
		/// </summary>
		string GetTwoLastChars(string s) {
			if (s == null) {
				return null;
			}
			if (s.Length <= 2) {
				return s;
			}
			return s.Substring(s.Length - 2, 2);
		}

		/// <summary>
		/// Copies the common client fields. A CONS_SENDER also gets the SENDER type, its fio as
		/// representative_pib and its localisations. A CONS_RECIPIENT gets the RECEPIENT type and
		/// its localisations. Any other client subtype leaves type unset.
		/// </summary>
		internal OTPR_CLIENT_v1_5 ToOtprClient_v1_5(CONS_CLIENT cons_client) {
			var ret = new OTPR_CLIENT_v1_5();

			ret.kod = cons_client.code;
			ret.carrier_kod = cons_client.carrier_code;
			ret.carrier_name = cons_client.carrier_name;
			ret.name = cons_client.name;
			ret.adress = cons_client.adress;
			ret.okpo = cons_client.edrpou;
			ret.email = cons_client.email;
			ret.fax = cons_client.fax;
			ret.mfo = cons_client.mfo;
			ret.phone = cons_client.phone;
			ret.nds_pay_code = cons_client.nds_pay_code;
			ret.account = cons_client.account_no;
			ret.bank = cons_client.bank;
			ret.city = cons_client.city;
			ret.okpo = cons_client.edrpou;

			if (cons_client is CONS_SENDER) {
				ret.type = OTPR_CLIENT_TYPE.SENDER.ToString("D");
				var sender = (CONS_SENDER)cons_client;
				ret.representative_pib = sender.fio;
				ret.CLIENT_LOC = ToOtprClientLoc_v1_5(sender.LOC);
			} else if (cons_client is CONS_RECIPIENT) {
				ret.type = OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
				var recipient = (CONS_RECIPIENT)cons_client;
				ret.CLIENT_LOC = ToOtprClientLoc_v1_5(recipient.LOC);
			}
			return ret;
		}

		/// <summary>
		/// Copies the language, address and name of each localisation; a null or empty list gives
		/// null.
		/// </summary>
		System.Collections.Generic.List<OTPR_CLIENT_LOC_v1_5> ToOtprClientLoc_v1_5(System.Collections.Generic.List<CONS_CLIENT_LOC> cons_locs) {
			if (cons_locs == null || cons_locs.Count == 0) {
				return null;
			}
			System.Collections.Generic.List<OTPR_CLIENT_LOC_v1_5> ret = new System.Collections.Generic.List<OTPR_CLIENT_LOC_v1_5>();
			foreach (var loc in cons_locs) {
				OTPR_CLIENT_LOC_v1_5 x = new OTPR_CLIENT_LOC_v1_5();
				x.lang = loc.lang;
				x.adress = loc.adress;
				x.name = loc.name;
				ret.Add(x);
			}

			return ret;
		}

		/// <summary>
		/// Copies the payer fields. A null direction makes the payer a transit payer, and
		/// localisations are copied only when the list is non-empty.
		/// </summary>
		OTPR_PL_v1_5 ToOTPRPayer(CONS_PAYER cons_payer) {
			var ret = new OTPR_PL_v1_5();

			ret.carrier_kod = cons_payer.carrier_code;
			ret.carrier_name = cons_payer.carrier_name;
			ret.date_carrier_dog = cons_payer.date_carrier_dog;
			ret.kod_adm = cons_payer.rw_id;
			ret.kod_plat = cons_payer.code;
			ret.num_carrier_dog = cons_payer.num_carrier_dog;
			ret.podkod_exp = cons_payer.subcode;
			ret.name_plat = cons_payer.name;
			ret.sector_num = cons_payer.sector_num;
			ret.type = cons_payer.direction ?? OTPR_PL_v1_5.TYPE.TRANSIT_PAYER.ToString("D");

			if (cons_payer.LOCALIZATION != null && cons_payer.LOCALIZATION.Count > 0) {
				ret.LOCALIZATION = new System.Collections.Generic.List<OTPR_PL_LOC_v1_5>();
				foreach (var cons_loc in cons_payer.LOCALIZATION) {
					OTPR_PL_LOC_v1_5 x = new OTPR_PL_LOC_v1_5();
					x.lang = cons_loc.lang;
					x.name = cons_loc.name;
					x.adress = cons_loc.adress;
					ret.LOCALIZATION.Add(x);
				}
			}

			return ret;
		}

		/// <summary>
		/// The single separator ConsSum2OtprSum splits on; it is static and shared by every
		/// instance.
		/// </summary>
		static private char[] g_cons_sum_separator = { '.' };
	}
}
