/*
 * Builds a version 1.7 OTPR object from the consignment held in cons and the base-class helpers it
 * calls. ToOTPR picks the concrete OTPR subclass from a change kind, which is inferred from the
 * consignment's filled fields when none is given. It then copies header fields and runs a fixed
 * chain of section builders. Several builders take the same otpr, change it and return it, and
 * later steps read what earlier ones wrote: payers and pay type before payments, clients before
 * the cargo recipient, text before the cashier. Most builders return null for null input, so
 * absent sections stay null, and money strings are converted to whole hundredths by
 * ConsSum2OtprSum.
 */
namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
	using System;
	using System.Collections.Generic;

	using LordaLia.CryptoLib2.Alrero.Canonicals2;

	/// <summary>
	/// версия ~ 1.7 ~ 12.10.2023
	/// </summary>
	public class Consignment2QualeNixDoc_v1_7: BaseConsignment2QualeNixDoc
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public Consignment2QualeNixDoc_v1_7() : base() { }

		/// <summary>
		/// Entry point for the conversion. The returned object is the concrete subclass chosen by
		/// change_kind, filled in one pass from cons. The order of the helper calls below matters
		/// because later helpers look up entries that earlier ones created.
		/// </summary>
		internal override IOTPR ToOTPR(QualeNixDocChangeKind? change_kind)
		{
			// A null kind means the caller wants the state inferred; AutoDetectLastDocumentState
			// always returns a value, so change_kind is never null at the switch.
			if (!change_kind.HasValue)
			{
				change_kind = AutoDetectLastDocumentState();
			}

			OTPR_v1_7 otpr;
			// Each known kind maps to its own OTPR_v1_7 subclass. Any enum value not listed here
			// reaches the default branch and throws, so adding a new kind requires a new case.
			switch (change_kind)
			{
				case QualeNixDocChangeKind.Project: otpr = new OTPR_As_ProjectDoc_v1_7(); break;
				case QualeNixDocChangeKind.Accept: otpr = new OTPR_As_AcceptedDoc_v1_7(); break;
				case QualeNixDocChangeKind.Resend: otpr = new OTPR_As_ResendDoc_v1_7(); break;
				case QualeNixDocChangeKind.Arrive: otpr = new OTPR_As_ArrivedDoc_v1_7(); break;
				case QualeNixDocChangeKind.Review: otpr = new OTPR_As_ReviewedDoc_v1_7(); break;
				case QualeNixDocChangeKind.Uncredit: otpr = new OTPR_As_UncreditedDoc_v1_7(); break;
				case QualeNixDocChangeKind.Foreign: otpr = new OTPR_As_ForeignDoc_v1_7(); break;
				case QualeNixDocChangeKind.Entered: otpr = new OTPR_As_EnteredDoc_v1_7(); break;
				case QualeNixDocChangeKind.Exited: otpr = new OTPR_As_ExitedDoc_v1_7(); break;
				default: throw new Exception("Unknown kind of QualeNixDoc changes.");
			}

			// Header fields are copied as they are, with no null checks, so null values in cons
			// stay null in the output.
			otpr.nom_doc = cons.num;
			otpr.ser_doc = cons.seria;
			otpr.date_otpr = cons.set_time;
			otpr.date_vid = cons.credit_time;
			otpr.date_pr = cons.arrival_time;
			otpr.date_grpol = cons.message_time;
			otpr.date_finish = cons.finish_time;
			otpr.srok_end = cons.delivery_time;
			otpr.nom_book_pr = cons.arrival_book;

			// The delivery sum takes the arrival payment with code "558" first. It falls back to
			// code "556" only when the first lookup yields null, because ConsSum2OtprSum turns a
			// null sum into null.
			otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("558", CONS_PAYMENT.DIRECTION.ARRIVAL));
			if (otpr.sum_deliv == null)
			{
				otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.ARRIVAL));
			}

			// The departure sum uses the same two-code fallback as the delivery sum above, but
			// with the departure direction.
			otpr.osum = ConsSum2OtprSum(cons.GetPaymentSum("558", CONS_PAYMENT.DIRECTION.DEPARTURE));
			if (otpr.osum == null)
			{
				otpr.osum = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.DEPARTURE));
			}

			// sum_pereb is computed only when a departure sum exists. If the delivery sum is null,
			// CalcSumPereb counts it as 0, the difference is not positive, and the result is null.
			if (otpr.osum != null)
			{
				otpr.sum_pereb = CalcSumPereb(otpr.osum, otpr.sum_deliv);
			}

			otpr.kod_doc = cons.docset_id;
			otpr.doc_lang = cons.doc_lang;
			otpr.vid_marsh = cons.route_num;
			otpr.pr_locom = cons.locom;
			// The speed code is remapped rather than copied; see Speed2OTPRSpeed for the table.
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

			// Sets priznak and vid, which depend on the counts in cons.CONTAINERS and cons.WAGONS
			// as well as on the category.
			otpr = ConsCategory2Otpr(cons, otpr);

			otpr.trans_plan = GetTransplan(cons);
			// CargoInfo2Otpr may create TEXT and may also reset it to null. Cons2OtprText and then
			// ConsCashier2Otpr reuse TEXT or create it again, so these three calls must keep this
			// order.
			otpr = CargoInfo2Otpr(cons.CARGO_INFO, otpr);

			otpr = Cons2OtprText(cons, otpr);
			otpr = ConsCashier2Otpr(cons.CASHIERS, otpr);
			otpr = ConsRoute2Otpr(cons.FROM_TO, otpr);
			otpr.REISSUE_INFO = ReissueInfo(cons);

			// The sender is added first, so it precedes the recipient in CLIENTS. The list is
			// created only when the first client is added.
			if (cons.SENDER != null)
			{
				if (otpr.CLIENTS == null)
				{
					otpr.CLIENTS = new List<OTPR_CLIENT_v1_7>();
				}
				otpr.CLIENTS.Add(ToOtprClient_v1_7(cons.SENDER));
			}

			// подбираем получателя по следующему правилу: если есть запись с прибывающим перевозчиком - берем её,
			// иначе берем последнюю запись с убывающим перевозчиком
			if (cons.RECIPIENT != null)
			{
				// Picks one recipient from the list. The first entry with arrival direction wins
				// at once; otherwise the last entry with departure direction is kept. Example:
				// [dep A, dep B, arr C, arr D] gives C, and [dep A, dep B] gives B. Entries with
				// any other direction are ignored, and if no entry matches, no recipient is added.
				CONS_CLIENT recipient = null;
				foreach (CONS_CLIENT rec in cons.RECIPIENT)
				{
					if (rec.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D"))
					{
						recipient = rec;
						break;
					}
					else if (rec.direction == CONS_CLIENT.DIRECTION.BY_DEPARTURE.ToString("D"))
					{
						recipient = rec;
					}
				}
				if (recipient != null)
				{
					if (otpr.CLIENTS == null)
					{
						otpr.CLIENTS = new List<OTPR_CLIENT_v1_7>();
					}
					otpr.CLIENTS.Add(ToOtprClient_v1_7(recipient));
				}
			}

			// Acts built from removed wagons come first in the list, followed by the consignment's
			// own acts.
			otpr.ACTS = GetConsActs();
			otpr.CARRIERS = GetOTPRCarriers();

			otpr.WAGONS = Wagons2OTPRWagons();
			otpr.CONTAINERS = Containers2OTPRContainers();
			otpr.PAC = Cons2OtprPac(cons);

			// PAYERS must be filled before ConsPayments2Otpr, because that method attaches
			// payments to payers it finds in otpr.PAYERS. ConsPayInfo2OtprTaks sets type_pay,
			// which FindOtprUzPayer checks, so it must also run first.
			otpr.PAYERS = ConsPayers2OtprPayers(cons.PAYERS);
			otpr = ConsPayInfo2OtprTaks(cons.PAY_INFO, otpr);
			otpr = ConsPayments2Otpr(cons.PAYMENTS, cons.GU57S, otpr);
			otpr.SPEC_CONDS = ConsSpecialCond2Otpr(cons.SPECIAL_CONDS);
			otpr = ConsShtempel2Otpr(cons.SHTEMPELS, otpr);
			otpr.CIM_INFO = ConsCimInfo2Otpr(cons.CIM_INFO);

			// Runs after the recipient client was added, so the representative name lands on that
			// existing entry instead of on a new client record.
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
		/// Checks run in priority order and the first match wins. A credit or finish time gives
		/// Uncredit; otherwise a cargo recipient gives Review; otherwise a message time gives
		/// Arrive. Otherwise a set time gives Accept or Resend, and with none of these the kind is
		/// Project.
		/// </summary>
		private QualeNixDocChangeKind AutoDetectLastDocumentState()
		{
			if (cons.credit_time != null || cons.finish_time != null)
			{
				return QualeNixDocChangeKind.Uncredit;
			}

			if (cons.CARGO_RECIPIENT != null)
			{
				return QualeNixDocChangeKind.Review;
			}

			if (cons.message_time != null)
			{
				return QualeNixDocChangeKind.Arrive;
			}

			if (cons.set_time != null)
			{
				// Resend needs more than one wagon and at least one with is_removed "1". Example:
				// three wagons with one removed gives Resend. A single removed wagon gives Accept,
				// because the count must exceed 1.
				if (cons.WAGONS != null && cons.WAGONS.Count > 1)
				{
					foreach (CONS_WAGON w in cons.WAGONS)
					{
						if (w.is_removed == "1")
						{
							return QualeNixDocChangeKind.Resend;
						}
					}
				}
				return QualeNixDocChangeKind.Accept;
			}

			return QualeNixDocChangeKind.Project;
		}

		/// <summary>
		/// Заполняем секцию OTPR/REISSUE_INFO атрибутами ser_doc, nom_doc и date_otpr из полей ser_before_recons,
		/// num_before_recons и set_time_before_recons."
		/// </summary>
		/// <param name="cons"></param>
		/// <returns></returns>
		private OTPR_REISSUE_v1_7 ReissueInfo(CONSIGNMENT cons)
		{
			// Each pre-reissue field is copied only when it is non-null. The method returns null
			// instead of the object when IsEmpty is true, so the REISSUE_INFO section is left out.
			OTPR_REISSUE_v1_7 reissue_info = new OTPR_REISSUE_v1_7();

			if (cons.ser_before_recons != null)
			{
				reissue_info.doc_seria = cons.ser_before_recons;
			}

			if (cons.num_before_recons != null)
			{
				reissue_info.doc_num = cons.num_before_recons;
			}

			if (cons.set_time_before_recons != null)
			{
				reissue_info.date_otpr = cons.set_time_before_recons;
			}

			return reissue_info.IsEmpty() ? null : reissue_info;
		}

		/// <summary>
		/// Заполняем секцию OTPR/REFUSE_EPD
		/// </summary>
		/// <param name="cons_refuse_epd"></param>
		/// <returns></returns>
		private OTPR_REFUSE_EPD_v1_7 RefuseEPD2Otpr(CONS_REFUSE_EPD cons_refuse_epd)
		{
			// A null input gives a null section. Otherwise the fields map one to one, with pib
			// taken from fio and act_nom taken from act_num.
			if (cons_refuse_epd == null)
			{
				return null;
			}
			OTPR_REFUSE_EPD_v1_7 result = new OTPR_REFUSE_EPD_v1_7();
			result.act_date = cons_refuse_epd.act_date;
			result.act_nom = cons_refuse_epd.act_num;
			result.esr = cons_refuse_epd.esr;
			result.info = cons_refuse_epd.info;
			result.pib = cons_refuse_epd.fio;
			result.rang = cons_refuse_epd.rang;
			return result;
		}

		#region >>> секция OTPR/ACTS

		/// <summary>
		/// Starts from the acts built from removed wagons, which may be null. It then appends every
		/// non-empty CONS_ACT, creating the list on demand, and returns null only when neither
		/// source produced an act.
		/// </summary>
		private List<OTPR_ACT_v1_7> GetConsActs()
		{
			List<OTPR_ACT_v1_7> result = Wagons2Acts();
			if (cons.ACTS != null)
			{
				foreach (CONS_ACT cons_act in cons.ACTS)
				{
					if (cons_act.IsEmpty()) continue;
					OTPR_ACT_v1_7 otpr_act = ConsAct2OtprAct(cons_act);
					if (result == null)
					{
						result = new List<OTPR_ACT_v1_7>();
					}
					result.Add(otpr_act);
				}
			}
			return result;
		}

		private OTPR_ACT_v1_7 ConsAct2OtprAct(CONS_ACT cons_act)
		{
			OTPR_ACT_v1_7 otpr_act = new OTPR_ACT_v1_7();
			otpr_act.nom_akt = cons_act.act_num;
			otpr_act.date_akt = cons_act.date;
			otpr_act.oper_date = cons_act.oper_date;
			otpr_act.prichina_akt = cons_act.reason;
			otpr_act.stn_akt = cons_act.stn;
			otpr_act.stn_name_akt = cons_act.stn_name;
			otpr_act.responsible_person = cons_act.responsible_person;
			otpr_act.carrier_kod = cons_act.carrier_code;
			otpr_act.carrier_name = cons_act.carrier_name;
			otpr_act.zd_kod = cons_act.rw_smgs;
			if (cons_act.type!=null)
			{
				// The type code "0" becomes "common" and "1" becomes "commercial". Any other
				// value, or null, leaves otpr_act.type unset.
				switch (cons_act.type)
				{
					case "0":otpr_act.type = "common";break;
					case "1":otpr_act.type = "commercial";break;
				}
			}
			return otpr_act;
		}

		#endregion

		private List<OTPR_CARRIER_v1_7> GetOTPRCarriers()
		{
			// A null CARRIERS list gives null. A non-null list whose entries are all empty gives
			// an empty list, not null. The frontier-mark, pass-mark and prolongation builders
			// below follow the same rule.
			if (cons.CARRIERS == null) return null;
			List<OTPR_CARRIER_v1_7> carriers = new List<OTPR_CARRIER_v1_7>();
			foreach (CONS_CARRIER cons_carrier in cons.CARRIERS)
			{
				if (cons_carrier.IsEmpty()) continue;
				OTPR_CARRIER_v1_7 carrier = ConsCarrier2OtprCarrier(cons_carrier);
				carriers.Add(carrier);
			}
			return carriers;
		}

		private OTPR_CARRIER_v1_7 ConsCarrier2OtprCarrier(CONS_CARRIER cons_carrier)
		{
			OTPR_CARRIER_v1_7 otpr_carrier = new OTPR_CARRIER_v1_7();
			otpr_carrier.esr_in = cons_carrier.esr_in;
			otpr_carrier.esr_name_in = cons_carrier.esr_name_in;
			otpr_carrier.esr_name_out = cons_carrier.esr_name_out;
			otpr_carrier.esr_out = cons_carrier.esr_out;
			otpr_carrier.kod = cons_carrier.code;
			otpr_carrier.name = cons_carrier.name;
			otpr_carrier.sector_num = cons_carrier.sector_num;
			otpr_carrier.zd_kod_in = cons_carrier.rw_smgs_in;
			otpr_carrier.zd_kod_out = cons_carrier.rw_smgs_out;
			return otpr_carrier;
		}

		/// <summary>
		/// Same pattern as GetOTPRCarriers: null in gives null out, empty entries are skipped, and
		/// each remaining entry is mapped field by field.
		/// </summary>
		private List<OTPR_FRONTIER_MARK_v1_7> GetOTPRFrontier_marks()
		{
			if (cons.FRONTIER_MARKS == null) return null;
			List<OTPR_FRONTIER_MARK_v1_7> frontier_marks = new List<OTPR_FRONTIER_MARK_v1_7>();
			foreach (CONS_FRONTIER_MARK cons_frontier_mark in cons.FRONTIER_MARKS)
			{
				if (cons_frontier_mark.IsEmpty()) continue;
				OTPR_FRONTIER_MARK_v1_7 forntier_mark = ConsFrontier_mark2OtprFrontier_mark(cons_frontier_mark);
				frontier_marks.Add(forntier_mark);
			}
			return frontier_marks;
		}

		private OTPR_FRONTIER_MARK_v1_7 ConsFrontier_mark2OtprFrontier_mark(CONS_FRONTIER_MARK cons_frontier_mark)
		{
			OTPR_FRONTIER_MARK_v1_7 otpr_frontier_mark = new OTPR_FRONTIER_MARK_v1_7();
			otpr_frontier_mark.carrier_kod = cons_frontier_mark.carrier_code;
			otpr_frontier_mark.carrier_name = cons_frontier_mark.carrier_name;
			otpr_frontier_mark.cross_date = cons_frontier_mark.cross_date;
			otpr_frontier_mark.direction = cons_frontier_mark.direction;
			otpr_frontier_mark.esr = cons_frontier_mark.esr;
			otpr_frontier_mark.esr_name = cons_frontier_mark.esr_name;
			otpr_frontier_mark.zd_kod = cons_frontier_mark.rw_smgs;
			return otpr_frontier_mark;
		}

		/// <summary>
		/// Same pattern as GetOTPRCarriers, applied to pass marks.
		/// </summary>
		private List<OTPR_PASS_MARK_v1_7> GetOTPRPass_marks()
		{
			if (cons.PASS_MARKS == null) return null;
			List<OTPR_PASS_MARK_v1_7> pass_marks = new List<OTPR_PASS_MARK_v1_7>();
			foreach (CONS_PASS_MARK cons_pass_mark in cons.PASS_MARKS)
			{
				if (cons_pass_mark.IsEmpty()) continue;
				OTPR_PASS_MARK_v1_7 pass_mark = ConsPass_mark2OtprPass_mark(cons_pass_mark);
				pass_marks.Add(pass_mark);
			}
			return pass_marks;
		}

		private OTPR_PASS_MARK_v1_7 ConsPass_mark2OtprPass_mark(CONS_PASS_MARK cons_pass_mark)
		{
			OTPR_PASS_MARK_v1_7 otpr_pass_mark = new OTPR_PASS_MARK_v1_7();
			otpr_pass_mark.carrier_kod = cons_pass_mark.carrier_code;
			otpr_pass_mark.carrier_name = cons_pass_mark.carrier_name;
			otpr_pass_mark.esr = cons_pass_mark.esr;
			otpr_pass_mark.esr_name = cons_pass_mark.esr_name;
			otpr_pass_mark.pass_date = cons_pass_mark.pass_date;
			otpr_pass_mark.zd_kod = cons_pass_mark.rw_smgs;
			return otpr_pass_mark;
		}

		/// <summary>
		/// Same pattern as GetOTPRCarriers, applied to prolongations.
		/// </summary>
		private List<OTPR_PROLONGATION_v1_7> GetOTPRProlongations()
		{
			if (cons.PROLONGATIONS == null) return null;
			List<OTPR_PROLONGATION_v1_7> prolongations = new List<OTPR_PROLONGATION_v1_7>();
			foreach (CONS_PROLONGATION cons_prolongation in cons.PROLONGATIONS)
			{
				if (cons_prolongation.IsEmpty()) continue;
				OTPR_PROLONGATION_v1_7 otpr_prolongation = ConsProlongation2OtprProlongation(cons_prolongation);
				prolongations.Add(otpr_prolongation);
			}
			return prolongations;
		}

		private OTPR_PROLONGATION_v1_7 ConsProlongation2OtprProlongation(CONS_PROLONGATION cons_prolongation)
		{
			OTPR_PROLONGATION_v1_7 otpr_prolongation = new OTPR_PROLONGATION_v1_7();
			otpr_prolongation.carrier_kod = cons_prolongation.carrier_code;
			otpr_prolongation.carrier_name = cons_prolongation.carrier_name;
			otpr_prolongation.date_end_delay = cons_prolongation.date_to;
			otpr_prolongation.date_start_delay = cons_prolongation.date_from;
			otpr_prolongation.esr = cons_prolongation.esr;
			otpr_prolongation.esr_name = cons_prolongation.esr_name;
			// The prolongation's code goes into the reason field.
			otpr_prolongation.reason = cons_prolongation.code;
			// A null or empty type_pr is sent as "0".
			otpr_prolongation.type = String.IsNullOrEmpty(cons_prolongation.type_pr) ? "0" : cons_prolongation.type_pr;
			otpr_prolongation.user_reason_name = cons_prolongation.user_reason_name;
			otpr_prolongation.zd_kod = cons_prolongation.rw_smgs;
			return otpr_prolongation;
		}

		private OTPR_v1_7 ConsCategory2Otpr(CONSIGNMENT cons, OTPR_v1_7 otpr)
		{
			// For the no_work_park category, priznak is "1" and vid is derived from the rolling
			// stock. Containers are checked before wagons. Exactly one container gives container.
			// More than one container gives container_route when route_num is set, or
			// container_group otherwise. Otherwise more than one wagon gives route or wagon_group
			// by the same route_num test, and anything else, including no wagons, gives wagon.
			// Example: no containers, three wagons and a null route_num gives wagon_group.
			if (cons.category == CONSIGNMENT.Category.no_work_park.ToString("D"))
			{
				otpr.priznak = "1";
				if (cons.CONTAINERS != null && cons.CONTAINERS.Count == 1)
				{
					otpr.vid = CONSIGNMENT.Category.container.ToString("D");
				}
				else if (cons.CONTAINERS != null && cons.CONTAINERS.Count > 1)
				{
					if (cons.route_num != null)
					{
						otpr.vid = CONSIGNMENT.Category.container_route.ToString("D");
					}
					else
					{
						otpr.vid = CONSIGNMENT.Category.container_group.ToString("D");
					}
				}
				else if (cons.WAGONS != null && cons.WAGONS.Count > 1)
				{
					if (cons.route_num != null)
					{
						otpr.vid = CONSIGNMENT.Category.route.ToString("D");
					}
					else
					{
						otpr.vid = CONSIGNMENT.Category.wagon_group.ToString("D");
					}
				}
				else
				{
					otpr.vid = CONSIGNMENT.Category.wagon.ToString("D");
				}
			}
			else
			{
				// For every other category, priznak is cleared and vid is the category code
				// unchanged.
				otpr.priznak = null;
				otpr.vid = cons.category;
			}
			return otpr;
		}

		#region выплаты
		/// <summary>
		/// Заполняем сексию "OTPR/PL/PAY"
		/// </summary>
		/// <param name="cons_payments"></param>
		/// <param name="cons_gu57s"></param>
		/// <param name="otpr"></param>
		/// <returns></returns>
		private OTPR_v1_7 ConsPayments2Otpr(List<CONS_PAYMENT> cons_payments, List<CONS_GU57> cons_gu57s, OTPR_v1_7 otpr)
		{
			// A null payment list leaves otpr untouched, so the payers keep no PAY entries.
			if (cons_payments == null) return otpr;

			// The payers are looked up once, before the loop, in otpr.PAYERS. If a payer of a
			// given type is absent, payments for that direction are dropped.
			OTPR_PL_v1_7 otpr_payer_dep = FindOtprPayer(otpr, OTPR_PL_v1_7.TYPE.DEPARTURE_PAYER);
			OTPR_PL_v1_7 otpr_payer_arr = FindOtprPayer(otpr, OTPR_PL_v1_7.TYPE.ARRIVAL_PAYER);
			// A UZ payer is found only when type_pay has the UZ pay type, so ConsPayInfo2OtprTaks
			// must have run earlier.
			OTPR_PL_v1_7 otpr_payer_uz = FindOtprUzPayer(otpr, true);

			foreach (CONS_PAYMENT p in cons_payments)
			{

				// Payment codes that PaysDB does not map give null and are skipped.
				OTPR_PAY_v1_7 otpr_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_7>(p.code, p.direction);
				if (otpr_pay == null) continue;

				// When a UZ payer exists, it receives every arrival payment with only its sum set.
				// Departure payments are dropped, and the later number, currency and direction
				// handling is never reached.
				if (otpr_payer_uz != null)
				{
					if (p.direction == CONS_PAYMENT.DIRECTION.ARRIVAL.ToString("D"))
					{
						otpr_pay.summa = ConsSum2OtprSum(p.sum);
						otpr_payer_uz.AddPay(otpr_pay);
					}
					continue;
				}

				// For cash payments, the document number and series come from the first GU57 that
				// matches the payment's code and direction.
				if (p.money_type == CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D"))
				{
					CONS_GU57 gu57 = FindGU57(cons_gu57s, p.code, p.direction);
					if (gu57 != null)
					{
						otpr_pay.nom_doc = gu57.num;
						otpr_pay.ser_doc = gu57.series;
					}
				}

				// A payment is kept only if it has a kod from the mapping or a GU57 document
				// number; otherwise it is skipped.
				if (otpr_pay.kod != null || otpr_pay.nom_doc != null)
				{
					otpr_pay.summa = ConsSum2OtprSum(p.sum);
					otpr_pay.currency = p.currency;
					if (otpr_pay.currency == null)
					{
						// A payment with no currency gets the fixed default "980".
						otpr_pay.currency = "980";
					}
					otpr_pay.stn = p.stn;
					otpr_pay.date = p.date;
					// pr_avt is MANUAL only when hand_mode equals the MANUAL code. Any other
					// value, including null, gives AUTOMATIC. The enum is written as its numeric
					// string.
					otpr_pay.pr_avt = (p.hand_mode == CONS_PAYMENT.HAND_MODE.MANUAL.ToString("D")
						? OTPR_PAY_v1_7.PR_AVT.MANUAL
						: OTPR_PAY_v1_7.PR_AVT.AUTOMATIC).ToString("D");
				}
				else { continue; }

				// The payment goes to the departure or arrival payer according to its direction.
				// If the direction is neither, or the payer is missing, the built payment is
				// discarded.
				if (p.direction == CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D"))
				{
					if (otpr_payer_dep != null)
					{
						otpr_payer_dep.AddPay(otpr_pay);
					}
				}
				else if (p.direction == CONS_PAYMENT.DIRECTION.ARRIVAL.ToString("D"))
				{
					if (otpr_payer_arr != null)
					{
						otpr_payer_arr.AddPay(otpr_pay);
					}
				}
			}
			return otpr;
		}

		/// <summary>
		/// Получение ссылки на объект записи для администрации УЗ.
		/// </summary>
		/// <param name="otpr"></param>
		/// <param name="check_pay_type">
		/// Если true, проверяем что тип оплаты соответствует УЗ.
		/// Если false, не проверяем атрибуты.
		/// </param>
		/// <returns></returns>
		private OTPR_PL_v1_7 FindOtprUzPayer(OTPR_v1_7 otpr, bool check_pay_type)
		{
			if (otpr.PAYERS == null)
				return null;

			// With check_pay_type set, the lookup stops unless type_pay equals the numeric string
			// of the UZ pay type.
			if (check_pay_type && otpr.type_pay != ((int)CONS_PAY_INFO.PAY_TYPE.UZ).ToString("D"))
				return null;

			string kod_adm_uz = CONSIGNMENT.RAILWAY.UZ.ToString("D");
			foreach(OTPR_PL_v1_7 pl in otpr.PAYERS)
			{
				// Returns the first payer whose kod_adm equals the UZ railway code, or null if
				// none does.
				if (pl.kod_adm == kod_adm_uz)
					return pl;
			}
			return null;
		}

		/// <summary>
		/// Поиск плательщика заданного типа
		/// </summary>
		/// <param name="otpr"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		private OTPR_PL_v1_7 FindOtprPayer(OTPR_v1_7 otpr, OTPR_PL_v1_7.TYPE type)
		{
			if (otpr.PAYERS == null) return null;

			// Payer types are stored as numeric strings, so the enum is formatted with "D" before
			// the comparison. The first matching payer is returned.
			string t = type.ToString("D");
			foreach (OTPR_PL_v1_7 pl in otpr.PAYERS)
			{
				if (pl.type == t)
				{
					return pl;
				}
			}
			return null;
		}

		/// <summary>
		/// Поиск ГУ57 для плартежа
		/// </summary>
		/// <param name="cons_gu57s"></param>
		/// <param name="payment_code"></param>
		/// <param name="payment_direction"></param>
		/// <returns></returns>
		private CONS_GU57 FindGU57(List<CONS_GU57> cons_gu57s, string payment_code, string payment_direction)
		{
			// A null list or a null code gives null. Otherwise the first GU57 whose code and
			// direction both match is returned.
			if (cons_gu57s == null || payment_code == null) return null;
			foreach (CONS_GU57 gu57 in cons_gu57s)
			{
				if (gu57.code == payment_code && gu57.direction == payment_direction)
				{
					return gu57;
				}
			}
			return null;
		}

		/// <summary>
		/// The only separator recognised in amount strings is a dot; a comma is not split.
		/// </summary>
		private static char[] g_cons_sum_separator = new char[] { '.' };
		/// <summary>
		/// Converts a decimal amount string into whole hundredths with no separator. "123.45"
		/// becomes "12345", "123.4" becomes "12340", and both "123." and "123" become "12300".
		/// Extra fraction digits are cut off, so "1.239" becomes "123". Leading zeros are kept, so
		/// "0.05" becomes "005". Only the first two dot-separated parts are used. The method is
		/// public and static because wagon and container pays use it as well.
		/// </summary>
		public static string ConsSum2OtprSum(string cons_sum)
		{
			if (cons_sum == null) return null;
			string[] splited = cons_sum.Split(g_cons_sum_separator);
			if (splited.Length <= 1) return cons_sum + "00";
			if (splited[1].Length == 0)
				splited[1] = "00";
			else if (splited[1].Length == 1)
				splited[1] = splited[1] + "0";

			string result = splited[0] + splited[1].Substring(0, 2);
			return result;
		}
		#endregion

		#region расчетные характеристики

		private string GetTransplan(CONSIGNMENT cons)
		{
			// Returns the transplan of the current route, or null when there are no routes or no
			// current route.
			if (cons.FROM_TO == null) return null;

			CONS_FROM_TO curr_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
			if (curr_route != null)
			{
				return curr_route.transplan;
			}
			return null;
		}

		/// <summary>
		/// A null pay info leaves otpr unchanged. The body reads cons.PAY_INFO, which ToOTPR passes
		/// as this same parameter.
		/// </summary>
		private OTPR_v1_7 ConsPayInfo2OtprTaks(CONS_PAY_INFO cons_pay_info, OTPR_v1_7 otpr)
		{
			if (cons_pay_info == null) return otpr;

			otpr.type_pay = cons.PAY_INFO.pay_type;
			// A non-empty manual distance takes precedence and sets pr_distance to "1". Otherwise
			// the automatic distance is copied and pr_distance is left as it was.
			if (cons.PAY_INFO.hand_distance != null && cons.PAY_INFO.hand_distance.Length > 0)
			{
				otpr.pr_distance = "1";
				otpr.distance_way = cons.PAY_INFO.hand_distance;
			}
			else
			{
				otpr.distance_way = cons.PAY_INFO.distance;
			}

			// добавляем схемы погрузки
			otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.hand_carry_sch, true, otpr.SCHEMA);
			otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.carry_sch, false, otpr.SCHEMA);

			// добавляем коэффициенты и исключения
			if (cons.PAY_INFO.coeff != null
				|| cons.PAY_INFO.hand_coeff != null
				|| cons.PAY_INFO.coeff_hilo != null
				|| cons.PAY_INFO.hand_coeff_hilo != null
				|| cons.PAY_INFO.tariff_code != null
				|| cons.PAY_INFO.hand_tariff_code != null
			   )
			{
				List<OTPR_TAKS_v1_7> taks = new List<OTPR_TAKS_v1_7>();

				if (cons.PAY_INFO.coeff != null)
				{
					OTPR_TAKS_v1_7 t = new OTPR_TAKS_v1_7();
					t.coeff_value = cons.PAY_INFO.coeff;
					t.coeff_mode = OTPR_TAKS_v1_7.COEFF_MODE.AUTOMATIC/*"2"*/.ToString("D");
					taks.Add(t);
				}

				if (cons.PAY_INFO.hand_coeff != null)
				{
					OTPR_TAKS_v1_7 t = new OTPR_TAKS_v1_7();
					t.coeff_value = cons.PAY_INFO.hand_coeff;
					t.coeff_mode = OTPR_TAKS_v1_7.COEFF_MODE.MANUAL/*"1"*/.ToString("D");
					taks.Add(t);
				}

				if (cons.PAY_INFO.coeff_hilo != null)
				{
					OTPR_TAKS_v1_7 t = new OTPR_TAKS_v1_7();
					t.coeff_value = cons.PAY_INFO.coeff_hilo;
					t.coeff_mode = OTPR_TAKS_v1_7.COEFF_MODE.AUTOMATIC/*"2"*/.ToString("D");
					t.coeff_type = OTPR_TAKS_v1_7.COEFF_TYPE.COEFF_TYPE3_UP_DOWN/*"3"*/.ToString("D");
					taks.Add(t);
				}

				if (cons.PAY_INFO.hand_coeff_hilo != null)
				{
					OTPR_TAKS_v1_7 t = new OTPR_TAKS_v1_7();
					t.coeff_value = cons.PAY_INFO.hand_coeff_hilo;
					t.coeff_mode = OTPR_TAKS_v1_7.COEFF_MODE.MANUAL/*"1"*/.ToString("D");
					t.coeff_type = OTPR_TAKS_v1_7.COEFF_TYPE.COEFF_TYPE3_UP_DOWN/*"3"*/.ToString("D");
					taks.Add(t);
				}

				if (cons.PAY_INFO.tariff_code != null)
				{
					OTPR_TAKS_v1_7 t = new OTPR_TAKS_v1_7();
					t.iskl_tar = cons.PAY_INFO.tariff_code;
					t.iskl_mode = OTPR_TAKS_v1_7.ISKL_MODE.AUTOMATIC/*"2"*/.ToString("D");
					taks.Add(t);
				}

				if (cons.PAY_INFO.hand_tariff_code != null)
				{
					OTPR_TAKS_v1_7 t = new OTPR_TAKS_v1_7();
					t.iskl_tar = cons.PAY_INFO.hand_tariff_code;
					t.iskl_mode = OTPR_TAKS_v1_7.ISKL_MODE.MANUAL/*"1"*/.ToString("D");
					taks.Add(t);
				}

				if (taks.Count > 0)
				{
					otpr.TAKS = taks;
				}
			}
			return otpr;
		}
		#endregion

		#region секция OTPR/PAC
		/// <summary>
		/// Cargo weights come from CARGO_INFO. kol_pac is the sum of places over all wagon cargos
		/// and is set only when that sum is positive; container cargos are not counted. Example:
		/// wagon A with places "3" and "2" and wagon B with "5" gives "10". The whole section is
		/// null if it ends up empty.
		/// </summary>
		private OTPR_PAC_v1_7 Cons2OtprPac(CONSIGNMENT cons)
		{
			OTPR_PAC_v1_7 pac = new OTPR_PAC_v1_7();
			if (cons.CARGO_INFO != null)
			{
				pac.weight_place_br = cons.CARGO_INFO.place_brutto;
				pac.weight_place_net = cons.CARGO_INFO.place_netto;
			}

			int kol = 0;
			if (cons.WAGONS != null)
			{
				foreach (CONS_WAGON wagon in cons.WAGONS)
				{
					kol += TotalPlaces(wagon.CARGOS);
				}
			}

			if (kol > 0)
			{
				pac.kol_pac = Convert.ToString(kol);
			}

			if (pac.IsEmpty())
			{
				return null;
			}
			else
			{
				return pac;
			}
		}

		private int TotalPlaces(List<CONS_CARGO> cons_cargos)
		{
			// A wagon without cargos adds 0 places.
			if (cons_cargos == null) return 0;
			int kol = 0;
			foreach (CONS_CARGO cargo in cons_cargos)
			{
				if (cargo.places != null)
				{
					// Null places are skipped. A non-numeric value makes Convert.ToInt32 throw a
					// FormatException, which ends the whole conversion.
					kol += Convert.ToInt32(cargo.places);
				}
			}
			return kol;
		}
		#endregion

		#region заполнение OTPR.COMMERCIAL_CONDITION
		/// <summary>
		/// Информация о коммерческих условиях для ЖД накладной и грузов.
		/// </summary>
		/// <param name="cons_conds"></param>
		/// <returns></returns>
		private List<OTPR_COMMERCIAL_CONDITION_v1_7> ConsCommercialConds2Otpr(List<CONS_COMMERCIAL_CONDITION> cons_conds)
		{
			// A null or empty list gives null, so the section is left out. Otherwise every entry
			// is mapped through the constructor, with no filtering of empty entries.
			if (cons_conds == null || cons_conds.Count == 0) return null;

			List<OTPR_COMMERCIAL_CONDITION_v1_7> result = new List<OTPR_COMMERCIAL_CONDITION_v1_7>();
			foreach (CONS_COMMERCIAL_CONDITION cons_cond in cons_conds)
			{
				result.Add(new OTPR_COMMERCIAL_CONDITION_v1_7(cons_cond.code, cons_cond.param, cons_cond.param_de));
			}
			return result;
		}
		#endregion

		#region заполнение OTPR.SENDER_STATMENT
		/// <summary>
		/// Заявления отправителя
		/// </summary>
		/// <param name="cons_statments"></param>
		/// <returns></returns>
		private List<OTPR_SENDER_STATMENT_v1_7> ConsSenderStatments2Otpr(List<CONS_SENDER_STATEMENT> cons_statments)
		{
			// Same rule as the commercial conditions: null or empty gives null, and each statement
			// is mapped one to one.
			if (cons_statments == null || cons_statments.Count == 0) return null;

			List<OTPR_SENDER_STATMENT_v1_7> result = new List<OTPR_SENDER_STATMENT_v1_7>();
			foreach (CONS_SENDER_STATEMENT cons_statment in cons_statments)
			{
				result.Add(new OTPR_SENDER_STATMENT_v1_7(cons_statment.code, cons_statment.param, cons_statment.param_de));
			}
			return result;
		}
		#endregion

		#region заполнение OTPR.SENDER_DOC
		/// <summary>
		/// Список документов, среди которых отсутствуют обязательные электронные документы в соответствии с резолюцией, указанной грузоотправителем **в ЖД накладной. Если нет - не заполняем.
		/// </summary>
		/// <param name="cons_sender_docs"></param>
		/// <returns></returns>
		private List<OTPR_SENDER_DOC_v1_7> ConsSenderDocs2Otpr(List<CONS_SENDER_DOC> cons_sender_docs)
		{
			// Null or empty gives null. Each sender document passes all eight of its fields to the
			// constructor.
			if (cons_sender_docs == null || cons_sender_docs.Count == 0) return null;

			List<OTPR_SENDER_DOC_v1_7> result = new List<OTPR_SENDER_DOC_v1_7>();
			foreach (CONS_SENDER_DOC cons_sender_doc in cons_sender_docs)
			{
				result.Add(new OTPR_SENDER_DOC_v1_7(cons_sender_doc.id, cons_sender_doc.description, cons_sender_doc.doc_date, cons_sender_doc.doc_num, cons_sender_doc.doc_type, cons_sender_doc.doc_type_name, cons_sender_doc.rw_smgs, cons_sender_doc.doc_count));
			}
			return result;
		}
		#endregion

		#region заполнение OTPR.SPEC_COND
		/// <summary>
		/// Специальные условия перевозки ЖД груза для ЖД накладной и грузов.
		/// Если нет, раздел не заполняется.У нескольких груза может быть одинаковый код.
		/// </summary>
		/// <returns></returns>
		private List<OTPR_SPEC_COND_v1_7> ConsSpecialCond2Otpr(List<CONS_SPECIAL_COND> cons_special_conds)
		{
			// The guard checks cons.SPECIAL_CONDS while the loop iterates the parameter; ToOTPR
			// passes that same list. Duplicate codes are kept as separate entries.
			if (cons.SPECIAL_CONDS == null || cons.SPECIAL_CONDS.Count == 0) return null;

			List<OTPR_SPEC_COND_v1_7> result = new List<OTPR_SPEC_COND_v1_7>();
			foreach (CONS_SPECIAL_COND cons_special_cond in cons_special_conds)
			{
				result.Add(new OTPR_SPEC_COND_v1_7(cons_special_cond.code, cons_special_cond.val
					, cons_special_cond.scrap_metal_name, cons_special_cond.scrap_metal_owner,
					cons_special_cond.scrap_metal_code));
			}
			return result;
		}
		#endregion

		#region заполнение OTPR.RW_STATMENT
		/// <summary>
		/// Заявления перевозчика
		/// </summary>
		/// <returns></returns>
		private List<OTPR_RW_STATMENT_v1_7> ConsRWStatments2Otpr(List<CONS_RW_STATMENT> cons_statments)
		{
			// Null or empty gives null. Code and both parameter texts are copied for each
			// statement.
			if (cons_statments == null || cons_statments.Count == 0) return null;

			List<OTPR_RW_STATMENT_v1_7> result = new List<OTPR_RW_STATMENT_v1_7>();
			foreach (CONS_RW_STATMENT cons_statment in cons_statments)
			{
				OTPR_RW_STATMENT_v1_7 otpr_statment = new OTPR_RW_STATMENT_v1_7();
				otpr_statment.code = cons_statment.code;
				otpr_statment.param = cons_statment.param;
				otpr_statment.param_de = cons_statment.param_de;
				result.Add(otpr_statment);
			}
			return result;
		}
		#endregion

		#region заполнение OTPR.PAYERS

		private List<OTPR_PL_v1_7> ConsPayers2OtprPayers(List<CONS_PAYER> cons_payers)
		{
			// Reads cons.PAYERS, which ToOTPR also passes as the parameter. Every payer is
			// included, with no filtering of empty entries, and a null list gives null.
			if (cons.PAYERS == null) return null;
			List<OTPR_PL_v1_7> payers = new List<OTPR_PL_v1_7>();
			foreach (CONS_PAYER cons_payer in cons.PAYERS)
			{
				OTPR_PL_v1_7 payer = ToOTPRPayer(cons_payer);
				payers.Add(payer);
			}
			return payers;
		}
		#endregion

		#region заполнение OTPR.ROUTE
		/// <summary>
		/// A null route gives null. The caller supplies the index, and LOCALIZATION is built only
		/// when FROM_TO_LOC is present.
		/// </summary>
		private OTPR_ROUTE_v1_7 ConsFromTo2OtrpRoute(CONS_FROM_TO cons_route, string route_index)
		{
			if (cons_route == null) return null;
			OTPR_ROUTE_v1_7 route = new OTPR_ROUTE_v1_7();

			route.index = route_index;
			route.stn_from = cons_route.stn_from;
			route.name_from = cons_route.name_from;
			route.rw_from = cons_route.rw_from;
			route.stn_to = cons_route.stn_to;
			route.name_to = cons_route.name_to;
			route.rw_to = cons_route.rw_to;
			route.zd_otpr = cons_route.rw_smgs_from;
			route.zd_nazn = cons_route.rw_smgs_to;
			if (cons_route.FROM_TO_LOC != null)
			{
				route.LOCALIZATION = new OTPR_ROUTE_LOC_v1_7();
				route.LOCALIZATION.lang = cons_route.FROM_TO_LOC.lang;
				route.LOCALIZATION.name_from = cons_route.FROM_TO_LOC.name_from;
				route.LOCALIZATION.name_to = cons_route.FROM_TO_LOC.name_to;
			}
			route.JOINTS = CreateJointsFromConsJoints(cons_route.JOINTS);

			return route;
		}

		private List<OTPR_JOINT_v1_7> CreateJointsFromConsJoints(List<CONS_JOINT> cons_joints)
		{
			// Null or empty joints give null, so the route has no JOINTS section.
			if (cons_joints == null || cons_joints.Count == 0) return null;
			List<OTPR_JOINT_v1_7> joints = new List<OTPR_JOINT_v1_7>();
			foreach (CONS_JOINT cons_joint in cons_joints)
			{
				OTPR_JOINT_v1_7 j = new OTPR_JOINT_v1_7();
				joints.Add(j);
				j.cross_time = cons_joint.cross_time;
				j.direction = cons_joint.direction;
				j.admin = cons_joint.rw_id;
				j.port_name = cons_joint.port_name;
				j.zd_kod = cons_joint.rw_smgs;
				j.stn = cons_joint.stn;
				j.stn_name = cons_joint.name;
				// In SMGS 2015 mode, admin is overwritten with the last two characters of zd_kod,
				// so "ABCD" gives "CD".
				if (_IsSMGS2015) j.admin = GetTwoLastChars(j.zd_kod);
				if (cons_joint.LOCALIZATION != null)
				{
					j.LOCALIZATION = new OTPR_JOINT_LOC_v1_7();
					j.LOCALIZATION.lang = cons_joint.LOCALIZATION.lang;
					j.LOCALIZATION.stn_name = cons_joint.LOCALIZATION.name;
				}
			}
			return joints;
		}

		/// <summary>
		/// The route count serves as the index for the next route. With an empty ROUTE, the
		/// previous route gets "0" and the current route gets "1".
		/// </summary>
		private int RouteCount(OTPR_v1_7 otpr)
		{
			if (otpr.ROUTE == null) return 0;
			else return otpr.ROUTE.Count;
		}

		/// <summary>
		/// Заполняем маршруты. Предыдущий маршрут сохраняется в секцию ROUTE.
		/// Текущий маршрут при дополнительной отправке сохраняется в секцию OTPRDP,
		/// иначе - в секцию ROUTE вместе с данными о переадресовке.
		/// </summary>
		/// <param name="cons_routes"></param>
		/// <param name="otpr"></param>
		/// <returns></returns>
		private OTPR_v1_7 ConsRoute2Otpr(List<CONS_FROM_TO> cons_routes, OTPR_v1_7 otpr)
		{
			// A null or empty route list leaves ROUTE and OTPRDP unset.
			if (cons_routes == null || cons_routes.Count == 0) return otpr;

			CONS_FROM_TO curr_cons_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
			CONS_FROM_TO prev_cons_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);

			OTPR_ROUTE_v1_7 prev_route;
			if (prev_cons_route != null)
			{
				// The previous route is always added to ROUTE ahead of the current one.
				prev_route = ConsFromTo2OtrpRoute(prev_cons_route, RouteCount(otpr).ToString());
				if (otpr.ROUTE == null)
				{
					otpr.ROUTE = new List<OTPR_ROUTE_v1_7>();
				}
				// In SMGS 2015 mode, the railway codes are replaced by the last two characters of
				// the SMGS codes.
				if (_IsSMGS2015 && prev_route != null)
				{
					prev_route.rw_from = GetTwoLastChars(prev_route.zd_otpr);
					prev_route.rw_to = GetTwoLastChars(prev_route.zd_nazn);
				}
				otpr.ROUTE.Add(prev_route);
			}

			OTPR_ROUTE_v1_7 cur_route;
			if (curr_cons_route != null)
			{
				// The current route's index is taken after the previous route was added.
				cur_route = ConsFromTo2OtrpRoute(curr_cons_route, RouteCount(otpr).ToString());
				// For an add-on sending, the current route is not added to ROUTE. Its origin,
				// localized origin name, joints and the old document series and number go into
				// OTPRDP instead.
				if (cons.trans_kind == CONSIGNMENT.TRANS_KIND.ADDON_SENDING.ToString("D"))
				{
					otpr.OTPRDP = new OTPR_DP_v1_7();
					otpr.OTPRDP.admin_otpr = cur_route.rw_from;
					otpr.OTPRDP.stn_otpr = cur_route.stn_from;
					otpr.OTPRDP.stn_name_otpr = cur_route.name_from;
					otpr.OTPRDP.zd_otpr = cur_route.zd_otpr;
					otpr.OTPRDP.zd_nazn = cur_route.zd_nazn;
					if (_IsSMGS2015 && cur_route != null)
					{
						otpr.OTPRDP.admin_otpr = GetTwoLastChars(cur_route.zd_otpr);
					}
					if (cur_route.LOCALIZATION != null)
					{
						otpr.OTPRDP.LOCALIZATION = new OTPR_DP_LOC_v1_7();
						otpr.OTPRDP.LOCALIZATION.lang = cur_route.LOCALIZATION.lang;
						otpr.OTPRDP.LOCALIZATION.stn_name_otpr = cur_route.LOCALIZATION.name_from;
					}
					otpr.OTPRDP.ser_osn_doc = cons.seria_old;
					otpr.OTPRDP.nom_osn_doc = cons.num_old;
					// OTPRDP shares the JOINTS list object with cur_route; it is not a copy.
					otpr.OTPRDP.JOINTS = cur_route.JOINTS;
				}
				else
				{
					if (otpr.ROUTE == null)
					{
						otpr.ROUTE = new List<OTPR_ROUTE_v1_7>();
					}
					if (_IsSMGS2015 && cur_route != null)
					{
						cur_route.rw_from = GetTwoLastChars(cur_route.zd_otpr);
						cur_route.rw_to = GetTwoLastChars(cur_route.zd_nazn);
					}
					otpr.ROUTE.Add(cur_route);

					// PEREADR_INFO is created on demand by any of three sources: the old series or
					// number, the old pay type, or the first redirect's time. A source that is
					// absent leaves its field unset.
					if (cons.seria_old != null || cons.num_old != null)
					{
						cur_route.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_7();
						cur_route.PEREADR_INFO.ser_perv_doc = cons.seria_old;
						cur_route.PEREADR_INFO.nom_perv_doc = cons.num_old;
					}

					if (cons.PAY_INFO != null && cons.PAY_INFO.pay_type_old != null)
					{
						if (cur_route.PEREADR_INFO == null)
						{
							cur_route.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_7();
						}
						cur_route.PEREADR_INFO.type_pay_old = cons.PAY_INFO.pay_type_old;
					}

					// Only the first REDIRECT entry is consulted, and only when it has a redirect
					// time.
					if (cons.REDIRECT != null && cons.REDIRECT.Count > 0 && cons.REDIRECT[0].redirect_time != null)
					{
						if (cur_route.PEREADR_INFO == null)
						{
							cur_route.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_7();
						}
						cur_route.PEREADR_INFO.date_pereadr = cons.REDIRECT[0].redirect_time;
					}
				}
			}
			return otpr;
		}
		#endregion

		#region заполнение OTPR.CARGO_RECIPIENT

		/// <summary>
		/// A null recipient leaves otpr unchanged. Otherwise the address, passport and warrant
		/// fields are copied onto otpr itself.
		/// </summary>
		private OTPR_v1_7 ConsCargoRecipient(CONS_CARGO_RECIPIENT cargo_recipient, OTPR_v1_7 otpr)
		{
			if (cargo_recipient == null) return otpr;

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

			// When a name is given, it becomes the representative of the first recipient client.
			// If there is none, a client with only its type set is created and added.
			if (cargo_recipient.name != null)
			{
				//делаем ФИО предстаавителя для получателя
				OTPR_CLIENT_v1_7 client_rec = GetClient(otpr, OTPR_CLIENT_TYPE.RECEPIENT);
				if (client_rec == null)
				{
					if (otpr.CLIENTS == null)
					{
						otpr.CLIENTS = new List<OTPR_CLIENT_v1_7>();
					}
					client_rec = new OTPR_CLIENT_v1_7();
					client_rec.type = OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
					otpr.CLIENTS.Add(client_rec);

				}

				client_rec.representative_pib = cargo_recipient.name;
			}
			return otpr;
		}

		/// <summary>
		/// Returns the first client whose type equals the enum's numeric string, or null.
		/// </summary>
		private OTPR_CLIENT_v1_7 GetClient(OTPR_v1_7 otpr, OTPR_CLIENT_TYPE type)
		{
			if (otpr.CLIENTS == null) return null;

			string type_str = type.ToString("D");
			foreach (OTPR_CLIENT_v1_7 client in otpr.CLIENTS)
			{
				if (client.type == type_str)
				{
					return client;
				}
			}
			return null;
		}
		#endregion

		#region "Доп.поля для приграничного обмена"
		/// <summary>
		/// Дополнительные поля для приграничного обмена
		/// </summary>
		/// <param name="cons_cim_info"></param>
		/// <returns></returns>
		private OTPR_CIM_INFO_v1_7 ConsCimInfo2Otpr(CONS_CIM_INFO cons_cim_info)
		{
			// A null input gives null. After all fields are copied, null is returned if IsEmpty is
			// true.
			if (cons_cim_info == null) return null; 
			OTPR_CIM_INFO_v1_7 otpr_cim_info = new OTPR_CIM_INFO_v1_7();

			otpr_cim_info.arr_agent_code_1 = cons_cim_info.arr_agent_code_1;
			otpr_cim_info.arr_agent_code_2 = cons_cim_info.arr_agent_code_2;
			otpr_cim_info.arr_agent_code_3 = cons_cim_info.arr_agent_code_3;
			otpr_cim_info.arr_agent_code_4 = cons_cim_info.arr_agent_code_4;
			otpr_cim_info.custom_stn_code = cons_cim_info.custom_stn_code;
			otpr_cim_info.custom_stn_name = cons_cim_info.custom_stn_name;
			otpr_cim_info.custom_stn_name_de = cons_cim_info.custom_stn_name_de;
			otpr_cim_info.cuv = cons_cim_info.cuv;
			otpr_cim_info.dep_agent_code_1 = cons_cim_info.dep_agent_code_1;
			otpr_cim_info.dep_agent_code_2 = cons_cim_info.dep_agent_code_2;
			otpr_cim_info.dep_agent_code_3 = cons_cim_info.dep_agent_code_3;
			otpr_cim_info.dep_agent_code_4 = cons_cim_info.dep_agent_code_4;
			otpr_cim_info.extraordinarily = cons_cim_info.extraordinarily;
			otpr_cim_info.fr_fracht_max = cons_cim_info.fr_fracht_max;
			otpr_cim_info.fr_fracht_sum = cons_cim_info.fr_fracht_sum;
			otpr_cim_info.incoterms_code = cons_cim_info.incoterms_code;
			otpr_cim_info.incoterms_station = cons_cim_info.incoterms_station;
			otpr_cim_info.interest_currency = cons_cim_info.interest_currency;
			otpr_cim_info.interest_value = cons_cim_info.interest_value;
			otpr_cim_info.nonexpert_system = cons_cim_info.nonexpert_system;
			otpr_cim_info.others_agents = cons_cim_info.others_agents;
			otpr_cim_info.payment = cons_cim_info.payment;
			otpr_cim_info.payment_bill_date = cons_cim_info.payment_bill_date;
			otpr_cim_info.payment_bill_num = cons_cim_info.payment_bill_num;
			otpr_cim_info.payment_currency = cons_cim_info.payment_currency;
			otpr_cim_info.place_date_from = cons_cim_info.place_date_from;
			otpr_cim_info.place_from = cons_cim_info.place_from;
			otpr_cim_info.place_name_from = cons_cim_info.place_name_from;
			otpr_cim_info.place_name_from_de = cons_cim_info.place_name_from_de;
			otpr_cim_info.place_name_to = cons_cim_info.place_name_to;
			otpr_cim_info.place_rw_from = cons_cim_info.place_rw_from;
			otpr_cim_info.place_to = cons_cim_info.place_to;
			otpr_cim_info.place_transhipment_name = cons_cim_info.place_transhipment_name;
			otpr_cim_info.place_transhipment_name_de = cons_cim_info.place_transhipment_name_de;
			otpr_cim_info.place_transhipment_rw = cons_cim_info.place_transhipment_rw;
			otpr_cim_info.place_transhipment_stn = cons_cim_info.place_transhipment_stn;
			otpr_cim_info.primary_agent = cons_cim_info.primary_agent;
			otpr_cim_info.responsible_person = cons_cim_info.responsible_person;
			otpr_cim_info.route_info = cons_cim_info.route_info;
			otpr_cim_info.sender_note = cons_cim_info.sender_note;

			return otpr_cim_info.IsEmpty() ? null : otpr_cim_info;
		}

		/// <summary>
		/// Заполняем секцию OTPR/SHTEMPELS
		/// </summary>
		/// <param name="cons_shtempels"></param>
		/// <param name="otpr"></param>
		/// <returns></returns>
		private OTPR_v1_7 ConsShtempel2Otpr(List<CONS_SHTEMPEL> cons_shtempels, OTPR_v1_7 otpr)
		{
			// A null or empty list leaves SHTEMPELS as it was. Otherwise SHTEMPELS is replaced by
			// a new list, with nom_sht taken from cod.
			if (cons_shtempels == null || cons_shtempels.Count == 0) return otpr;

			List<OTPR_SHTEMPEL_v1_7> shtempels = new List<OTPR_SHTEMPEL_v1_7>();
			foreach (CONS_SHTEMPEL cons_shtmpel in cons_shtempels)
			{
				OTPR_SHTEMPEL_v1_7 shtjmpel = new OTPR_SHTEMPEL_v1_7();
				shtjmpel.column_num = cons_shtmpel.column_num;
				shtjmpel.nom_sht = cons_shtmpel.cod;
				shtjmpel.info_sht = cons_shtmpel.info;
				shtempels.Add(shtjmpel);
			}
			otpr.SHTEMPELS = shtempels;
			return otpr;
		}
		#endregion

		#region Кассиры и отпр.ручка отпр.текста

		private OTPR_v1_7 ConsCashier2Otpr(List<CONS_CASHIER> cashiers, OTPR_v1_7 otpr)
		{
			if (cashiers == null) return otpr;

			// Only the first departure cashier is used, and their last_name becomes TEXT.name_tov.
			// This runs after Cons2OtprText, which may have set TEXT to null, so TEXT is created
			// again when needed.
			foreach (CONS_CASHIER cashier in cashiers)
			{
				if (cashier.direction == "0") // “0” – для отправления, “1” – для прибытия
				{
					OTPR_TEXT_v1_7 text = otpr.TEXT;
					if (text == null)
						otpr.TEXT = text = new OTPR_TEXT_v1_7();
					text.name_tov = cashier.last_name;
					break; // оставляем только один код, но, в принципе, можно было кидать ошибку
				}
			}
			return otpr;
		}
		#endregion

		#region заполнение секции OTPR/CARGO_INFO
		private OTPR_v1_7 CargoInfo2Otpr(CONS_CARGO_INFO cargo_info, OTPR_v1_7 otpr)
		{
			// The guard tests cons.CARGO_INFO while later lines read the parameter; ToOTPR passes
			// the same object.
			if (cons.CARGO_INFO == null) return otpr;

			otpr.pr_vohr = cons.CARGO_INFO.guard;
			// A freeze value of "0" is treated like null and leaves otpr.freeze unset.
			if (cons.CARGO_INFO.freeze != null && cons.CARGO_INFO.freeze != "0")
			{
				otpr.freeze = cons.CARGO_INFO.freeze;
			}
			otpr.loader = cons.CARGO_INFO.loader;
			otpr.metod = cons.CARGO_INFO.method;
			otpr.measure_equip_num = cons.CARGO_INFO.measure_equip_num;
			otpr.country_otpr = cons.CARGO_INFO.country_from;
			otpr.country_nazn = cons.CARGO_INFO.country_to;

			// TEXT is reused if it exists, so the fields written below add to any earlier text
			// instead of replacing the whole object.
			OTPR_TEXT_v1_7 text = otpr.TEXT;
			if (text == null)
				otpr.TEXT = text = new OTPR_TEXT_v1_7();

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
			// An empty TEXT is set to null so the section is left out.
			if (text.IsEmpty()) { otpr.TEXT = null; }

			return otpr;
		}
		#endregion

		/// <summary>
		/// Fills the consignment-level text fields into the same TEXT object that CargoInfo2Otpr
		/// used, and sets TEXT to null when the result is empty.
		/// </summary>
		private OTPR_v1_7 Cons2OtprText(CONSIGNMENT cons, OTPR_v1_7 otpr)
		{
			OTPR_TEXT_v1_7 text = otpr.TEXT;
			if (text == null)
				otpr.TEXT = text = new OTPR_TEXT_v1_7();
			// calc_reason is copied only when pay info exists; the other fields are copied even
			// when they are null.
			if (cons.PAY_INFO != null)
			{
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
			if (text.IsEmpty()) { otpr.TEXT = null; }
			return otpr;
		}

		#region секция OTPR/ACTS
		private List<OTPR_ACT_v1_7> Wagons2Acts()
		{
			// Returns null when there are no wagons or when no wagon yields an act, so GetConsActs
			// can tell that nothing was found.
			if (cons.WAGONS == null) return null;
			List<OTPR_ACT_v1_7> result = null;
			foreach (CONS_WAGON wagon in cons.WAGONS)
			{
				OTPR_ACT_v1_7 act = Wagon2Act(wagon);
				if (act != null)
				{
					if (result == null)
					{
						result = new List<OTPR_ACT_v1_7>();
					}
					result.Add(act);
				}
			}
			return result;
		}

		private OTPR_ACT_v1_7 Wagon2Act(CONS_WAGON cons_wagon)
		{
			// Only wagons with is_removed "1" produce an act, built from the wagon's cut and act
			// fields.
			if (cons_wagon.is_removed != null && cons_wagon.is_removed == "1")
			{
				OTPR_ACT_v1_7 act = new OTPR_ACT_v1_7();
				act.vagon_nom = cons_wagon.wagon_num;
				act.nom_akt = cons_wagon.act_num;
				act.date_akt = cons_wagon.act_date;
				act.stn_akt = cons_wagon.esr;
				act.stn_name_akt = cons_wagon.cut_stn_name;
				act.admin_akt = cons_wagon.cut_stn_rw;
				act.carrier_kod = cons_wagon.carrier_kod;
				act.carrier_name = cons_wagon.carrier_name;
				act.zd_kod = cons_wagon.cut_rw_smgs;
				// In SMGS 2015 mode, admin_akt is taken from the last two characters of the SMGS
				// code.
				if (_IsSMGS2015) act.admin_akt = GetTwoLastChars(act.zd_kod);
				act.prichina_akt = cons_wagon.act_reason;
				act.ser_dved = cons_wagon.ser;
				act.nom_dved = cons_wagon.num;
				act.date_dved = cons_wagon.cut_date;
				// An act with every field empty is dropped.
				if (act.IsEmpty())
					return null;
				else
					return act;
			}
			return null;
		}
		#endregion

		#region секция OTPR/WAGONS
		private List<OTPR_WAGON_v1_7> Wagons2OTPRWagons()
		{
			// Every wagon is converted, including removed ones; a null list gives null.
			if (cons.WAGONS == null) return null;
			List<OTPR_WAGON_v1_7> wagons = new List<OTPR_WAGON_v1_7>();
			foreach (CONS_WAGON cons_wagon in cons.WAGONS)
			{
				OTPR_WAGON_v1_7 w = Wagon2OTPRWagon(cons_wagon);
				wagons.Add(w);
			}
			return wagons;
		}

		private OTPR_WAGON_v1_7 Wagon2OTPRWagon(CONS_WAGON cons_wagon)
		{
			OTPR_WAGON_v1_7 wagon = new OTPR_WAGON_v1_7();
			wagon.nomer = cons_wagon.wagon_num;
			wagon.kod_adm = cons_wagon.rw_owner;
			wagon.kod_firm_owner = cons_wagon.code_firm_owner;
			wagon.kol_os = cons_wagon.axis;
			wagon.pr_sobst = cons_wagon.property;
			wagon.use = cons_wagon.use_as;
			wagon.kol_conductor = cons_wagon.cond_cnt;
			wagon.name_firm_owner = cons_wagon.name_firm_owner;
			wagon.negab_do = cons_wagon.size_overage_tools;
			wagon.negab_rs = cons_wagon.size_overage_ps;
			wagon.rod_vag = RodWagonDB.ConsRod2Otpr(cons_wagon.rod);
			wagon.etsng_old = cons_wagon.cg_old;
			wagon.gng_old = cons_wagon.gng_old;
			wagon.is_removed = cons_wagon.is_removed;
			wagon.pr_zam = cons_wagon.change;
			wagon.promoted_by = cons_wagon.promoted_by;
			wagon.remove_weight = cons_wagon.remove_weight;
			wagon.roller_weight = cons_wagon.roller_weight;
			wagon.calc_weight = cons_wagon.calc_weight;
			wagon.gruzp = cons_wagon.max_weight;
			wagon.ves_tary_arc = cons_wagon.tare;
			wagon.u_tara = cons_wagon.u_tare;
			wagon.usl_tip = cons_wagon.tank_type;
			wagon.zd_kod = cons_wagon.rw_smgs_owner;
			// In SMGS 2015 mode, the owner administration code is derived from the SMGS code.
			if (_IsSMGS2015) wagon.kod_adm = GetTwoLastChars(wagon.zd_kod);

			// TOOLS is created only when a tool weight is present.
			if (cons_wagon.tool_weight != null)
			{
				if (wagon.TOOLS == null)
				{
					wagon.TOOLS = new OTPR_TOOLS_v1_7();
				}
				wagon.TOOLS.ves_tools = cons_wagon.tool_weight;
			}
			

			// The cargo oversize flag is taken from the first cargo only. Each cargo then gets its
			// tank-specific values before the shared LoadCargo fields.
			if (cons_wagon.CARGOS != null && cons_wagon.CARGOS.Count > 0)
			{
				wagon.negab_v = cons_wagon.CARGOS[0].size_overage_cargo;
				wagon.CARGOS = new List<OTPR_COLLECT_V_v1_7>();
				foreach (CONS_CARGO cons_cargo in cons_wagon.CARGOS)
				{
					OTPR_COLLECT_V_v1_7 c = new OTPR_COLLECT_V_v1_7();
					c.density = cons_cargo.density;
					c.tank_level = cons_cargo.tank_level;
					c.temp = cons_cargo.temperature;
					// The cast is valid because LoadCargo fills and returns the same object it
					// receives.
					wagon.CARGOS.Add((OTPR_COLLECT_V_v1_7)LoadCargo(cons_cargo, c));
				}
			}

			// A non-null list of seals creates ZPUS even when that list is empty.
			if (cons_wagon.SEALS != null)
			{
				wagon.ZPUS = new List<OTPR_ZPU_V_v1_7>();
				foreach (CONS_SEAL cons_seal in cons_wagon.SEALS)
				{
					OTPR_ZPU_V_v1_7 zpu = new OTPR_ZPU_V_v1_7();
					wagon.ZPUS.Add((OTPR_ZPU_V_v1_7)Zpu2OTPRZpu(cons_seal, zpu));
				}
			}

			wagon.PEREGR_V = ConsReload2Otpr(cons_wagon.RELOAD);
			wagon.PAYS = ConsWagonPayments2OtprWagonPays(cons_wagon.PAYMENTS);
			return wagon;
		}

		/// <summary>
		/// Секция OTPR/WAGONS/PAY
		/// </summary>
		/// <param name="cons_pays"></param>
		/// <returns></returns>
		private List<OTPR_PAY_V_v1_7> ConsWagonPayments2OtprWagonPays(List<CONS_PAYMENT> cons_pays)
		{
			// Payment codes without a mapping are skipped. Only kod, podkod and the converted sum
			// are kept, and null is returned when nothing was mapped.
			if (cons_pays == null || cons_pays.Count == 0) return null;

			List<OTPR_PAY_V_v1_7> result = new List<OTPR_PAY_V_v1_7>();
			foreach (CONS_PAYMENT cons_pay in cons_pays)
			{
				OTPR_PAY_v1_7 otpr_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_7>(cons_pay.code, cons_pay.direction);
				if (otpr_pay == null) continue;

				OTPR_PAY_V_v1_7 pay = new OTPR_PAY_V_v1_7();
				pay.kod = otpr_pay.kod;
				pay.podkod = otpr_pay.podkod;
				pay.summa = ConsSum2OtprSum(cons_pay.sum);

				result.Add(pay);
			}

			return result.Count == 0 ? null : result;
		}

		private OTPR_PEREGR_v1_7 ConsReload2Otpr(CONS_RELOAD cons_reload)
		{
			// A null reload gives null, so the wagon has no PEREGR_V section.
			if (cons_reload == null) return null;
			OTPR_PEREGR_v1_7 otpr_peregr = new OTPR_PEREGR_v1_7();
			otpr_peregr.esr_per = cons_reload.stn;
			otpr_peregr.kol_devices = cons_reload.devices_count;
			otpr_peregr.kol_pac = cons_reload.reload_pac_count;
			otpr_peregr.kol_packet = cons_reload.packet_count;
			otpr_peregr.nom_pereg = cons_reload.wagon_num;
			otpr_peregr.vesg = cons_reload.rw_weight;
			return otpr_peregr;
		}
		#endregion

		/// <summary>
		/// Fills and returns the object the caller passes in, so wagons and containers can pass
		/// their own derived seal types and cast the result back.
		/// </summary>
		private OTPR_ZPU_v1_7 Zpu2OTPRZpu(CONS_SEAL cons_seal, OTPR_ZPU_v1_7 otpr_zpu)
		{
			otpr_zpu.zpu = cons_seal.zpu_id;
			otpr_zpu.esr_zpu = cons_seal.stn;
			otpr_zpu.nom_zpu = cons_seal.check_sign;
			otpr_zpu.sobst_zpu = cons_seal.owner_zpu;
			otpr_zpu.zd_kod = cons_seal.rw_smgs;
			return otpr_zpu;
		}

		/// <summary>
		/// Shared by wagon and container cargos. It fills the given object and returns it unchanged
		/// in type.
		/// </summary>
		private OTPR_COLLECT_v1_7 LoadCargo(CONS_CARGO cons_cargo, OTPR_COLLECT_v1_7 collect)
		{
			collect.kod_etsng = cons_cargo.cg_id;
			collect.name_etsng = cons_cargo.cg_name;
			collect.kod_gng = cons_cargo.gng_id;
			collect.name_gng = cons_cargo.gng_name;
			collect.nhm_id = cons_cargo.nhm_id;
			collect.danger = cons_cargo.dang_cls;
			collect.danger_signs = cons_cargo.danger_signs;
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
			collect.packing_group = cons_cargo.danger_pack_group;
			collect.vesg = cons_cargo.send_weight;
			collect.danger_kod = cons_cargo.danger_code;
			collect.danger_text = cons_cargo.danger_text;
			collect.kol_devices = cons_cargo.devices_count;
			collect.pr_attached_card = cons_cargo.attached_card_sign;
			collect.pr_packet = cons_cargo.packet_sign;

			return collect;
		}

		#region секция OTPR/CONTAINERS
		private List<OTPR_CONTAINER_v1_7> Containers2OTPRContainers()
		{
			// Every container is converted; a null list gives null.
			if (cons.CONTAINERS == null) return null;
			List<OTPR_CONTAINER_v1_7> otpr_containers = new List<OTPR_CONTAINER_v1_7>();
			foreach (CONS_CONTAINER cons_container in cons.CONTAINERS)
			{
				otpr_containers.Add(Container2OTPRContainer(cons_container));
			}
			return otpr_containers;
		}

		private OTPR_CONTAINER_v1_7 Container2OTPRContainer(CONS_CONTAINER cons_container)
		{
			OTPR_CONTAINER_v1_7 container = new OTPR_CONTAINER_v1_7();
			container.nom_cont = cons_container.cont_num;
			container.nom_vag = cons_container.wagon_num;
			container.gruzp = cons_container.max_weight;
			container.kod_adm = cons_container.rw_owner;
			container.kod_tiporazmer = cons_container.size_type_code;
			container.prizn = cons_container.feature;
			container.tiporazmer = cons_container.size_type;
			container.ves_tary_arc = cons_container.tare;
			container.cim_size_type = cons_container.cim_size_type;
			container.info_cont = cons_container.info;

			// Определим пр.собст по property и feature
			container.pr_sobst = GetOTPRContainerPrSobst(cons_container.property, cons_container.feature);

			// Unlike the wagon cargos, CARGOS is created for any non-null list, even an empty one,
			// and no oversize flag is taken.
			if (cons_container.CARGOS != null)
			{
				container.CARGOS = new List<OTPR_COLLECT_K_v1_7>();
				foreach (CONS_CARGO cons_cargo in cons_container.CARGOS)
				{
					OTPR_COLLECT_K_v1_7 c = new OTPR_COLLECT_K_v1_7();
					container.CARGOS.Add((OTPR_COLLECT_K_v1_7)LoadCargo(cons_cargo, c));
				}
			}

			if (cons_container.SEALS != null)
			{
				container.ZPUS = new List<OTPR_ZPU_K_v1_7>();
				foreach (CONS_SEAL cons_seal in cons_container.SEALS)
				{
					OTPR_ZPU_K_v1_7 zpu = new OTPR_ZPU_K_v1_7();
					container.ZPUS.Add((OTPR_ZPU_K_v1_7)Zpu2OTPRZpu(cons_seal, zpu));
				}
			}

			container.PAYS = ConsContainerPayments2OtprContainerPays(cons_container.PAYMENTS);

			return container;
		}

		/// <summary>
		/// Секция OTPR/CONTAINERS/PAY
		/// </summary>
		/// <param name="cons_pays"></param>
		/// <returns></returns>
		private List<OTPR_PAY_K_v1_7> ConsContainerPayments2OtprContainerPays(List<CONS_PAYMENT> cons_pays)
		{
			// Same rules as the wagon pays: unmapped codes are skipped, and null is returned when
			// nothing is left.
			if (cons_pays == null || cons_pays.Count == 0) return null;

			List<OTPR_PAY_K_v1_7> result = new List<OTPR_PAY_K_v1_7>();
			foreach (CONS_PAYMENT cons_pay in cons_pays)
			{
				OTPR_PAY_v1_7 otpr_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_7>(cons_pay.code, cons_pay.direction);
				if (otpr_pay == null) continue;

				OTPR_PAY_K_v1_7 pay = new OTPR_PAY_K_v1_7();
				pay.kod = otpr_pay.kod;
				pay.podkod = otpr_pay.podkod;
				pay.summa = ConsSum2OtprSum(cons_pay.sum);

				result.Add(pay);
			}

			return result.Count == 0 ? null : result;
		}

		/// <summary>
		/// Определить пр.собст в зависмости от атрибутов property и feature
		/// </summary>
		/// <param name="cons_cont_property"></param>
		/// <param name="cons_cont_feature"></param>
		/// <returns></returns>
		private string GetOTPRContainerPrSobst(string cons_cont_property, string cons_cont_feature)
		{
			// Property "2" gives "1". Property "1" gives "2" for feature "0" and "4" for features
			// "1" to "3". Property "0" gives "3" for feature "0" and "5" for features "1" to "3".
			// Any other combination returns property unchanged, so ("1", "7") gives "1" and null
			// gives null.
			if (cons_cont_property == "2")
			{
				return "1";
			}
			else if (cons_cont_property == "1")
			{
				switch (cons_cont_feature)
				{
					case "0":
						return "2";
					case "1":
					case "2":
					case "3":
						return "4";
				}
			}
			else if (cons_cont_property == "0")
			{
				switch (cons_cont_feature)
				{
					case "0":
						return "3";
					case "1":
					case "2":
					case "3":
						return "5";
				}
			}
			return cons_cont_property;
		}
		#endregion

		#region обработка тегов ОТПРавлений груза и секции OTPR
		/// <summary>
		/// Режим прохождения по территории Украины.
		/// 1 - Ускоренный.
		/// </summary>
		/// <param name="cons_speed">В базе режим в-обратен - дополнительный режим отправления груза: режим 1 в базе - обычный, режим 2 в базе - ускоренный).</param>
		/// <returns></returns>
		private string Speed2OTPRSpeed(string cons_speed)
		{
			// Null stays null. "1" and "2" are swapped and "3" is kept. Any other value falls to
			// "2", so "9" becomes "2".
			if (cons_speed == null) return null;
			switch (cons_speed)
			{
				case "1": return "2";
				case "2": return "1";
				case "3": return "3";		
				default:  return "2";
			}
		}

		internal static string OTPRSpeed2ConsingnmentSpeed(string otpr_speed)
		{
			// Inverse of Speed2OTPRSpeed. "1" gives "2", "3" gives "3", and every other non-null
			// value gives "1". A round trip keeps "1", "2" and "3", while an unknown consignment
			// speed such as "9" comes back as "1".
			if (otpr_speed == null) return null;
			switch (otpr_speed)
			{
				case "1": return "2";
				case "3": return "3";
			}
			return "1";
		}

		/// <summary>
		/// Схемы погрузки
		/// </summary>
		private List<OTPR_SCHEMA_v1_7> GetOTPRSchema(string cons_schema_str, bool is_manual, List<OTPR_SCHEMA_v1_7> otpr_schemas)
		{
			// A null string leaves the list as it is, which may be null, so the manual and
			// automatic calls can be chained in either state.
			if (cons_schema_str == null)
			{
				return otpr_schemas; 
			}
			if (otpr_schemas == null)
			{
				otpr_schemas = new List<OTPR_SCHEMA_v1_7>();
			}
			// Pieces are split on commas and not trimmed or filtered. "A, B" gives "A" and " B",
			// and an empty string gives one entry with an empty carry_sch.
			string[] cons_schemas = cons_schema_str.Split(new char[] { ',' });
			foreach (string cons_schema in cons_schemas)
			{
				OTPR_SCHEMA_v1_7 otpr_schema = new OTPR_SCHEMA_v1_7();
				otpr_schema.carry_sch = cons_schema;
				otpr_schema.pr_sch = is_manual ? OTPR_SCHEMA_v1_7.KIND_PR_SHC.MANUAL.ToString("D") : OTPR_SCHEMA_v1_7.KIND_PR_SHC.AUMOMATIC.ToString("D");
				otpr_schemas.Add(otpr_schema);
			}

			return (otpr_schemas.Count > 0) ? otpr_schemas : null;
		}


		#endregion

		#region private

		private string GetTwoLastChars(string s)
		{
			// Null gives null, and a string of at most two characters is returned whole. Otherwise
			// the last two characters are returned, so "ABCD" gives "CD".
			if (s == null) return null;
			if (s.Length <= 2) 
				return s;
			else
				return s.Substring(s.Length - 2, 2);
		}

		/// <summary>
		/// Рассчитываем атрибут "Сумма провозной платы" для текущего перевозчика.
		/// Возврашаем: otpr_sum_deliv - otpr_osum, если разница >0.
		/// Иначе возврашаем null.
		/// </summary>
		/// <param name="otpr_osum"></param>
		/// <param name="otpr_sum_deliv"></param>
		/// <returns></returns>
		private string CalcSumPereb(string otpr_osum, string otpr_sum_deliv)
		{
			// Both inputs are in the hundredths form produced by ConsSum2OtprSum. Example: osum
			// "12300" and sum_deliv "15000" give "2700". A non-numeric string makes
			// Convert.ToDecimal throw.
			decimal osum_ = otpr_osum == null ? 0 : Convert.ToDecimal(otpr_osum);
			decimal sum_deliv_ = otpr_sum_deliv == null ? 0 : Convert.ToDecimal(otpr_sum_deliv);
			decimal result = sum_deliv_ - osum_;
			return (result > 0) ? result.ToString() : null;
		}

		/// <summary>
		/// Заполняем поля OTPR.CLIENTS из полей CONS_CLIENT
		/// </summary>
		/// <param name="cons_client"></param>
		/// <returns></returns>
		internal OTPR_CLIENT_v1_7 ToOtprClient_v1_7(CONS_CLIENT cons_client)
		{
			// Copies the fields shared by all client kinds, then adds the fields specific to the
			// runtime subtype.
			OTPR_CLIENT_v1_7 otpr_client = new OTPR_CLIENT_v1_7();
			otpr_client.kod = cons_client.code;
			otpr_client.carrier_kod = cons_client.carrier_code;
			otpr_client.carrier_name = cons_client.carrier_name;
			otpr_client.name = cons_client.name;
			otpr_client.adress = cons_client.adress;
			otpr_client.okpo = cons_client.edrpou;
			otpr_client.email = cons_client.email;
			otpr_client.fax = cons_client.fax;
			otpr_client.mfo = cons_client.mfo;
			otpr_client.phone = cons_client.phone;
			otpr_client.nds_pay_code = cons_client.nds_pay_code;
			otpr_client.account = cons_client.account_no;
			otpr_client.bank = cons_client.bank;
			otpr_client.business_unit_num = cons_client.business_unit_num;
			otpr_client.city = cons_client.city;
			otpr_client.okpo = cons_client.edrpou;

			// A sender also gets the representative name from fio, and both senders and recipients
			// get their localizations. Any other CONS_CLIENT subtype keeps type null, which
			// GetClient then never matches.
			if (cons_client is CONS_SENDER)
			{
				otpr_client.type = OTPR_CLIENT_TYPE.SENDER.ToString("D");
				CONS_SENDER cons_sender = (CONS_SENDER)cons_client;
				otpr_client.representative_pib = cons_sender.fio;
				otpr_client.CLIENT_LOC = ToOtprClientLoc_v1_7(cons_sender.LOC);
			}
			else if (cons_client is CONS_RECIPIENT)
			{
				otpr_client.type = OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
				CONS_RECIPIENT cons_recipient = (CONS_RECIPIENT)cons_client;
				otpr_client.CLIENT_LOC = ToOtprClientLoc_v1_7(cons_recipient.LOC);
			}
			return otpr_client;
		}

		/// <summary>
		/// Заполняем поля OTPR.CLIENTS.CLIENT_LOC из полей CONS_CLIENT_LOC
		/// </summary>
		/// <param name="cons_locs"></param>
		/// <returns></returns>
		private List<OTPR_CLIENT_LOC_v1_7> ToOtprClientLoc_v1_7(List<CONS_CLIENT_LOC> cons_locs)
		{
			// Null or empty gives null; otherwise each localization is copied by language, address
			// and name.
			if (cons_locs == null || cons_locs.Count == 0) return null;
			List<OTPR_CLIENT_LOC_v1_7> otpr_locs = new List<OTPR_CLIENT_LOC_v1_7>();
			foreach (CONS_CLIENT_LOC cons_loc in cons_locs)
			{
				OTPR_CLIENT_LOC_v1_7 otpr_loc = new OTPR_CLIENT_LOC_v1_7();
				otpr_loc.lang = cons_loc.lang;
				otpr_loc.adress = cons_loc.adress;
				otpr_loc.name = cons_loc.name;
				otpr_locs.Add(otpr_loc);
			}
			return otpr_locs;
		}

		/// <summary>
		/// Заполняем поля OTPRPayer из полей CONS_PAYER
		/// </summary>
		/// <param name="cons_payer"></param>
		/// <returns></returns>
		private OTPR_PL_v1_7 ToOTPRPayer(CONS_PAYER cons_payer)
		{
			OTPR_PL_v1_7 otpr_payer = new OTPR_PL_v1_7();
			otpr_payer.carrier_kod = cons_payer.carrier_code;
			otpr_payer.carrier_name = cons_payer.carrier_name;
			otpr_payer.date_carrier_dog = cons_payer.date_carrier_dog;
			otpr_payer.kod_adm = cons_payer.rw_id;
			otpr_payer.kod_plat = cons_payer.code;
			otpr_payer.num_carrier_dog = cons_payer.num_carrier_dog;
			otpr_payer.podkod_exp = cons_payer.subcode;
			otpr_payer.name_plat = cons_payer.name;
			otpr_payer.sector_num = cons_payer.sector_num;
			// The payer type is the direction code, or the TRANSIT_PAYER code when direction is
			// null. FindOtprPayer later matches payments against this value.
			otpr_payer.type = cons_payer.direction ?? OTPR_PL_v1_7.TYPE.TRANSIT_PAYER.ToString("D");

			// LOCALIZATION is created only for a non-empty list, so an empty list produces no
			// section.
			if (cons_payer.LOCALIZATION != null && cons_payer.LOCALIZATION.Count > 0)
			{
				otpr_payer.LOCALIZATION = new List<OTPR_PL_LOC_v1_7>();
				foreach (CONS_PAYER_LOC cons_payer_loc in cons_payer.LOCALIZATION)
				{
					OTPR_PL_LOC_v1_7 otpr_payer_loc = new OTPR_PL_LOC_v1_7();
					otpr_payer_loc.lang = cons_payer_loc.lang;
					otpr_payer_loc.name = cons_payer_loc.name;
					otpr_payer_loc.adress = cons_payer_loc.adress;
					otpr_payer.LOCALIZATION.Add(otpr_payer_loc);
				}
			}
			return otpr_payer;
		}
		#endregion
	}
}
