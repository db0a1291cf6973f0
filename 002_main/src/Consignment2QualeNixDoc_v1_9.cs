/*
 * Converts the consignment held in `cons` into an OTPR_v1_9 message. ToOTPR picks the concrete
 * OTPR subclass for a change kind, which is inferred from the consignment's filled stages when
 * none is given. It copies header fields and sums, then runs a chain of helpers that each fill one
 * part of the message, most of them taking and returning the same otpr object. Codes are
 * translated through the PaysDB and RodWagonDB lookups and through small fixed mappings. Later
 * steps read what earlier ones wrote, so the call order in ToOTPR matters. Sub-objects that end up
 * empty are mostly returned or reset as null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
	/// <summary>
	/// 2013 г и выше (транстекс)  .
	/// </summary>
	public class Consignment2QualeNixDoc_v1_9 : BaseConsignment2QualeNixDoc
	{
		public Consignment2QualeNixDoc_v1_9()
		{
		}

		/// <summary>
		/// Builds the complete OTPR for one change kind. A null change_kind is replaced by
		/// AutoDetectLastDocumentState, and the switch chooses the OTPR_As_* subclass. An enum
		/// value without a case throws before anything is copied. All later steps fill the same
		/// otpr instance, so a helper that reads a field must run after the helper that writes it.
		/// </summary>
		internal override IOTPR ToOTPR(QualeNixDocChangeKind? change_kind)
		{
			if (!change_kind.HasValue)
			{
				change_kind = AutoDetectLastDocumentState();
			}
			OTPR_v1_9 otpr;

			switch (change_kind.Value)
			{
				case QualeNixDocChangeKind.Project: otpr = new OTPR_As_ProjectDoc_v1_9(); break;
				case QualeNixDocChangeKind.Resend: otpr = new OTPR_As_ResendDoc_v1_9(); break;
				case QualeNixDocChangeKind.Review: otpr = new OTPR_As_ReviewedDoc_v1_9(); break;
				case QualeNixDocChangeKind.Arrive: otpr = new OTPR_As_ArrivedDoc_v1_9(); break;
				case QualeNixDocChangeKind.Uncredit: otpr = new OTPR_As_UncreditedDoc_v1_9(); break;
				case QualeNixDocChangeKind.Foreign: otpr = new OTPR_As_ForeignDoc_v1_9(); break;
				case QualeNixDocChangeKind.Entered: otpr = new OTPR_As_EnteredDoc_v1_9(); break;
				case QualeNixDocChangeKind.Exited: otpr = new OTPR_As_ExitedDoc_v1_9(); break;
				case QualeNixDocChangeKind.Accept: otpr = new OTPR_As_AcceptedDoc_v1_9(); break;
				default: throw new Exception("Unknown kind of QualeNixDoc changes.");
			}

			// Header fields are copied one for one from the consignment, nulls included; nothing
			// here is converted or validated.
			otpr.nom_doc = cons.num;
			otpr.ser_doc = cons.seria;
			otpr.date_otpr = cons.set_time;
			otpr.date_vid = cons.credit_time;
			otpr.date_pr = cons.arrival_time;
			otpr.date_grpol = cons.message_time;
			otpr.date_finish = cons.finish_time;
			otpr.srok_end = cons.delivery_time;
			otpr.nom_book_pr = cons.arrival_book;

			// Суммы
			// присваиваем вначале сумму провозной платы
			otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("558", CONS_PAYMENT.DIRECTION.ARRIVAL));
			// Arrival sum fallback: the arrival payment for code "556" is used only when code
			// "558" gave null. ConsSum2OtprSum turns decimal text into an integer string of
			// hundredths, e.g. "1200.5" becomes "120050".
			if (otpr.sum_deliv == null)
				otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.ARRIVAL));
			// Если сумма провозной платы присвоена - присваиваем сумму платы за перевозку  - иначе сумму прочих плат
			otpr.osum = ConsSum2OtprSum(cons.GetPaymentSum("558", CONS_PAYMENT.DIRECTION.DEPARTURE));
			// Departure sum fallback, same codes as above. sum_pereb is then filled only when a
			// departure sum exists. CalcSumPereb gives arrival minus departure only when positive,
			// e.g. osum "100000" and sum_deliv "120050" give "20050"; a missing arrival sum counts
			// as 0 and gives no excess.
			if (otpr.osum == null)
				otpr.osum = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.DEPARTURE));
			// Сумма переборов
			if (otpr.osum != null)
				otpr.sum_pereb = CalcSumPereb(otpr.osum, otpr.sum_deliv);


			otpr.kod_doc = cons.docset_id;
			otpr.doc_lang = cons.doc_lang;

			// foreign_not_accept is copied only when it holds a value other than "0"; otherwise
			// the field keeps whatever the new OTPR object has.
			if (cons.foreign_not_accept != null && cons.foreign_not_accept != "0")
				otpr.foreign_not_accept = cons.foreign_not_accept;
			// route_num feeds both vid_marsh here and nom_marsh_grot below.
			otpr.vid_marsh = cons.route_num;
			otpr.vid_nakaz_pr = cons.vid_nakaz_pr;
			otpr.pr_locom = cons.locom;
			// Speed2OTPRSpeed swaps "1" and "2", keeps "3" and maps any other non-null value to
			// "2".
			otpr.speed = Speed2OTPRSpeed(cons.speed);
			otpr.nom_plan = cons.plan_num;
			otpr.date_plan = cons.plan_date;
			otpr.nom_marsh_grot = cons.route_num;
			otpr.kod_marsh_grot = cons.kod_marsh_grot;
			otpr.esr_rz_marsh_grot = cons.esr_rz_marsh_grot;
			// trans_kind also decides, inside ConsRoute2Otpr, whether the current route becomes
			// OTPRDP instead of a ROUTE entry.
			otpr.rab_esr = cons.trans_kind;
			otpr.rab_esr_pr = cons.arrival_trans_kind;

			otpr.use_sender_warrant = cons.use_sender_warrant;
			otpr.vmd_nom_custom = cons.vmd_customs_num;
			otpr.vmd_nom_declar = cons.vmd_num;
			otpr.vmd_year_declar = cons.vmd_year;
			otpr.vmd_date_declar = cons.customs_reg_date;

			// Three of these helpers share otpr.TEXT. CargoInfo2Otpr and Cons2OtprText each create
			// it when missing and reset it to null if it ends up empty. ConsCashier2Otpr runs
			// after them and creates TEXT again only when it has a cashier name to store, so that
			// name is never discarded by an emptiness check.
			otpr = ConsCategory2Otpr(cons, otpr);
			otpr = CargoInfo2Otpr(cons, cons.CARGO_INFO, otpr);
			otpr = Cons2OtprText(cons, otpr);
			otpr = ConsCashier2Otpr(cons.CASHIERS, otpr);
			// Appends the previous and current routes to ROUTE, or fills OTPRDP for an additional
			// sending.
			otpr = ConsRoute2Otpr(cons.FROM_TO, otpr);
			// ReissueInfo gives null when none of the three pre-reissue values is present, so the
			// block is then left out.
			otpr.REISSUE_INFO = ReissueInfo(cons);


			// Send Client
			if (cons.SENDER != null)
			{
				// CLIENTS is created lazily here and in the recipient step, and the sender is
				// appended before the recipient.
				if (otpr.CLIENTS == null)
					otpr.CLIENTS = new List<OTPR_CLIENT_v1_9>();
				otpr.CLIENTS.Add(ToOtprClient_v1_9(cons.SENDER));
			}
			// Recipient Client
			if (cons.RECIPIENT != null)
			{
				CONS_CLIENT recipient = null;
				// Picks one recipient. The first entry whose direction is BY_ARRIVAL wins and ends
				// the loop; until then the last BY_DEPARTURE entry seen is kept. For [departure A,
				// departure B, arrival C] the result is C; for [departure A, departure B] it is B.
				// Entries with any other direction are never chosen.
				foreach (CONS_CLIENT rec in cons.RECIPIENT)
				{
					if (rec.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D"))
					{
						recipient = rec;
						break;
					}
					if (rec.direction == CONS_CLIENT.DIRECTION.BY_DEPARTURE.ToString("D"))
						recipient = rec;
				}
				if (recipient != null)
				{
					if (otpr.CLIENTS == null)
						otpr.CLIENTS = new List<OTPR_CLIENT_v1_9>();
					// The recipient client is added before ConsCargoRecipient runs further down.
					// When its type is RECEPIENT, which ToOtprClient_v1_9 sets for CONS_RECIPIENT
					// instances, the cargo recipient's name is written onto this client instead of
					// a new one.
					otpr.CLIENTS.Add(ToOtprClient_v1_9(recipient));
				}
			}
			// TEXT
			if (cons.FROM_TO != null && cons.FROM_TO.Count > 0 && !string.IsNullOrEmpty(cons.FROM_TO[cons.FROM_TO.Count-1].stn_accum))
			{
				// Only the last FROM_TO entry is read. When its stn_accum is non-empty, the
				// accumulation station code and name go into TEXT, which is created here if the
				// earlier steps left it null. This runs after the emptiness checks, so the text is
				// kept.
				if (otpr.TEXT == null)
					otpr.TEXT = new OTPR_TEXT_v1_9();
				OTPR_TEXT_v1_9 text = otpr.TEXT;
				text.stn_accum = cons.FROM_TO[cons.FROM_TO.Count - 1].stn_accum;
				text.stn_name_accum = cons.FROM_TO[cons.FROM_TO.Count - 1].name_accum;
			}

			// Acts derived from removed wagons come first, followed by the document's own
			// non-empty acts.
			otpr.ACTS = GetConsActs();
			otpr.CARRIERS = GetOTPRCarriers();
			otpr.WAGONS = Wagons2OTPRWagons();
			otpr.CONTAINERS = Containers2OTPRContainers();
			otpr.PAC = Cons2OtprPac(cons);
			// PAYERS here and type_pay from ConsPayInfo2OtprTaks must both be set before
			// ConsPayments2Otpr. That method finds the departure, arrival and UZ payers on otpr
			// and attaches each payment to one of them; with no payers present every payment would
			// be dropped.
			otpr.PAYERS = ConsPayers2OtprPayers(cons.PAYERS);
			otpr = ConsPayInfo2OtprTaks(cons.PAY_INFO, otpr);
			// Besides attaching payments to payers, this call removes duplicate arrival payments
			// from cons.PAYMENTS itself, so the consignment's list is shorter afterwards.
			otpr = ConsPayments2Otpr(cons.PAYMENTS, cons.GU57S, otpr);
			otpr.SPEC_CONDS = ConsSpecialCond2Otpr(cons.SPECIAL_CONDS);
			otpr = ConsShtempel2Otpr(cons.SHTEMPELS, otpr);
			otpr.CIM_INFO = ConsCimInfo2Otpr(cons.CIM_INFO);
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
		/// Infers the change kind from the consignment's filled stages, testing the latest stage
		/// first. credit_time or finish_time gives Uncredit, then CARGO_RECIPIENT gives Review,
		/// then message_time gives Arrive, then set_time gives Accept or Resend; with none of these
		/// the result is Project. Foreign, Entered and Exited are never returned, so ToOTPR
		/// produces them only when they are passed in explicitly.
		/// </summary>
		private QualeNixDocChangeKind AutoDetectLastDocumentState()
		{
			// Если печать УЗ и скан запр записанные накладной или перегрузка вагона
			if (cons.credit_time != null || cons.finish_time != null)
			{
				return QualeNixDocChangeKind.Uncredit;
			}
			// Если получен груз
			if (cons.CARGO_RECIPIENT != null)
			{
				return QualeNixDocChangeKind.Review;
			}
			// Если получены рез пров переговоров (выгрузка) или номер уведомления		
			// В проекте УЗ с транссимво при варианте проекта имеется GRPOL - ну и что делать?
			if (cons.message_time != null)
			{
				return QualeNixDocChangeKind.Arrive;
			}
			// Если  введены данные накладной о прибытии (уборка вагонов + время отправки головного вагона з вецом УЗ-ВС)
			// (или настройка передачи УЗ-ВС при отправлении документа)
			// если не говорят!!! - то не производим уборку!
			// (хотя введенная хотябы одна дата уборки уже означает уборку)
			if (cons.set_time != null)
			{
				// Resend needs more than one wagon with at least one marked is_removed "1". A
				// single removed wagon still yields Accept, while two wagons with the second
				// removed yield Resend.
				if (cons.WAGONS != null && cons.WAGONS.Count > 1)
					foreach (CONS_WAGON wagon in cons.WAGONS)
						if (wagon.is_removed == "1")
							return QualeNixDocChangeKind.Resend;
				return QualeNixDocChangeKind.Accept;
			}
			// Если не получено ни одно сообщение по накладной и закрыта печать проекта
			return QualeNixDocChangeKind.Project;
		}

		/// <summary>
		/// Copies the series, number and dispatch time recorded before the reissue, skipping nulls.
		/// When IsEmpty reports nothing set, the result is null so the OTPR carries no reissue
		/// block.
		/// </summary>
		private OTPR_REISSUE_v1_9 ReissueInfo(CONSIGNMENT cons)
		{
			OTPR_REISSUE_v1_9 info = new OTPR_REISSUE_v1_9();
			if (cons.ser_before_recons != null)
				info.doc_seria = cons.ser_before_recons;
			if (cons.num_before_recons != null)
				info.doc_num = cons.num_before_recons;
			if (cons.set_time_before_recons != null)
				info.date_otpr = cons.set_time_before_recons;
			if (!info.IsEmpty())
				return info;
			return null;
		}

		/// <summary>
		/// One-to-one copy of the refusal record, with fio stored as pib and act_num as act_nom; a
		/// null record gives null.
		/// </summary>
		private OTPR_REFUSE_EPD_v1_9 RefuseEPD2Otpr(CONS_REFUSE_EPD cons_refuse_epd)
		{
			if (cons_refuse_epd == null)
				return null;
			OTPR_REFUSE_EPD_v1_9 otpr = new OTPR_REFUSE_EPD_v1_9();
			otpr.act_date = cons_refuse_epd.act_date;
			otpr.act_nom = cons_refuse_epd.act_num;
			otpr.esr = cons_refuse_epd.esr;
			otpr.info = cons_refuse_epd.info;
			otpr.pib = cons_refuse_epd.fio;
			otpr.rang = cons_refuse_epd.rang;
			return otpr;
		}

		/// <summary>
		/// Актов нет должных быть у вагонов
		/// </summary>
		/// <returns></returns>
		private List<OTPR_ACT_v1_9> GetConsActs()
		{
			List<OTPR_ACT_v1_9> acts = Wagons2Acts();
			// examed
			if (cons.ACTS != null)
			{
				foreach (CONS_ACT cons_act in cons.ACTS)
				{
					if (!cons_act.IsEmpty())
					{
						OTPR_ACT_v1_9 otpr_act = ConsAct2OtprAct(cons_act);
						if (acts == null)
							acts = new List<OTPR_ACT_v1_9>();
						acts.Add(otpr_act);
					}
				}
			}
			return acts;
		}

		/// <summary>
		/// Copies the act fields and translates the type code: "0" becomes "common", "1" becomes
		/// "commercial" and "4" becomes "GY-23a". A null type or any other code leaves type as the
		/// new OTPR_ACT_v1_9 has it.
		/// </summary>
		private OTPR_ACT_v1_9 ConsAct2OtprAct(CONS_ACT cons_act)
		{
			OTPR_ACT_v1_9 otpr_act = new OTPR_ACT_v1_9();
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
			if (cons_act.type != null)
				switch (cons_act.type)
				{
					case "0": { otpr_act.type = "common"; break; }
					case "1": { otpr_act.type = "commercial"; break; }
					case "4": { otpr_act.type = "GY-23a"; break; }
				}
			return otpr_act;
		}

		/// <summary>
		/// List of CONS_CARRIER -> List of OTPR_CARRIER_v1_9
		/// </summary>
		private List<OTPR_CARRIER_v1_9> GetOTPRCarriers()
		{
			if (cons.CARRIERS == null)
				return null;
			List<OTPR_CARRIER_v1_9> otpr_carriers = new List<OTPR_CARRIER_v1_9>();
			foreach (CONS_CARRIER cons_carrier in cons.CARRIERS)
			{
				if (!cons_carrier.IsEmpty())
				{
					OTPR_CARRIER_v1_9 otpr_carrier = ConsCarrier2OtprCarrier(cons_carrier);
					otpr_carriers.Add(otpr_carrier);
				}
			}
			return otpr_carriers;
		}

		/// <summary>
		/// Field copy in which code maps to kod and rw_smgs_in and rw_smgs_out map to zd_kod_in and
		/// zd_kod_out.
		/// </summary>
		private OTPR_CARRIER_v1_9 ConsCarrier2OtprCarrier(CONS_CARRIER cons_carrier)
		{
			OTPR_CARRIER_v1_9 otpr_carrier = new OTPR_CARRIER_v1_9();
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
		/// List of CONS_FRONTIER_MARK -> List of OTPR_FRONTIER_MARK_v1_9
		/// </summary>
		/// <returns></returns>
		private List<OTPR_FRONTIER_MARK_v1_9> GetOTPRFrontier_marks()
		{
			if (cons.FRONTIER_MARKS == null)
				return null;
			List<OTPR_FRONTIER_MARK_v1_9> otpr_FRONTIER_MARKs = new List<OTPR_FRONTIER_MARK_v1_9>();
			foreach (CONS_FRONTIER_MARK cons_frontier_mark in cons.FRONTIER_MARKS)
			{
				if (!cons_frontier_mark.IsEmpty())
				{
					OTPR_FRONTIER_MARK_v1_9 otpr_frontier_mark = ConsFrontier_mark2OtprFrontier_mark(cons_frontier_mark);
					otpr_FRONTIER_MARKs.Add(otpr_frontier_mark);
				}
			}
			return otpr_FRONTIER_MARKs;
		}

		/// <summary>
		/// Field copy; carrier_code becomes carrier_kod and rw_smgs becomes zd_kod.
		/// </summary>
		private OTPR_FRONTIER_MARK_v1_9 ConsFrontier_mark2OtprFrontier_mark(CONS_FRONTIER_MARK cons_frontier_mark)
		{
			OTPR_FRONTIER_MARK_v1_9 otpr_FRONTIER_MARK = new OTPR_FRONTIER_MARK_v1_9();
			otpr_FRONTIER_MARK.carrier_kod = cons_frontier_mark.carrier_code;
			otpr_FRONTIER_MARK.carrier_name = cons_frontier_mark.carrier_name;
			otpr_FRONTIER_MARK.cross_date = cons_frontier_mark.cross_date;
			otpr_FRONTIER_MARK.direction = cons_frontier_mark.direction;
			otpr_FRONTIER_MARK.esr = cons_frontier_mark.esr;
			otpr_FRONTIER_MARK.esr_name = cons_frontier_mark.esr_name;
			otpr_FRONTIER_MARK.zd_kod = cons_frontier_mark.rw_smgs;
			return otpr_FRONTIER_MARK;
		}

		/// <summary>
		/// List of CONS_PASS_MARK -> List of OTPR_PASS_MARK_v1_9 
		/// </summary>
		/// <returns></returns>
		private List<OTPR_PASS_MARK_v1_9> GetOTPRPass_marks()
		{
			if (cons.PASS_MARKS == null)
				return null;
			List<OTPR_PASS_MARK_v1_9> otpr_PASS_MARKs = new List<OTPR_PASS_MARK_v1_9>();
			foreach (CONS_PASS_MARK cons_pass_mark in cons.PASS_MARKS)
			{
				if (!cons_pass_mark.IsEmpty())
				{
					OTPR_PASS_MARK_v1_9 otpr_pass_mark = ConsPass_mark2OtprPass_mark(cons_pass_mark);
					otpr_PASS_MARKs.Add(otpr_pass_mark);
				}
			}
			return otpr_PASS_MARKs;
		}

		private OTPR_PASS_MARK_v1_9 ConsPass_mark2OtprPass_mark(CONS_PASS_MARK cons_pass_mark)
		{
			OTPR_PASS_MARK_v1_9 otpr_pass_mark = new OTPR_PASS_MARK_v1_9();
			otpr_pass_mark.carrier_kod = cons_pass_mark.carrier_code;
			otpr_pass_mark.carrier_name = cons_pass_mark.carrier_name;
			otpr_pass_mark.esr = cons_pass_mark.esr;
			otpr_pass_mark.esr_name = cons_pass_mark.esr_name;
			otpr_pass_mark.pass_date = cons_pass_mark.pass_date;
			otpr_pass_mark.zd_kod = cons_pass_mark.rw_smgs;
			return otpr_pass_mark;
		}

		/// <summary>
		/// List of CONS_PROLONGATION -> List of OTPR_PROLONGATION_v1_9
		/// </summary>
		/// <returns></returns>
		private List<OTPR_PROLONGATION_v1_9> GetOTPRProlongations()
		{
			if (cons.PROLONGATIONS == null)
				return null;
			List<OTPR_PROLONGATION_v1_9> otpr_prolongations = new List<OTPR_PROLONGATION_v1_9>();
			foreach (CONS_PROLONGATION cons_prolongation in cons.PROLONGATIONS)
			{
				if (!cons_prolongation.IsEmpty())
				{
					OTPR_PROLONGATION_v1_9 otpr_prolongation = ConsProlongation2OtprProlongation(cons_prolongation);
					otpr_prolongations.Add(otpr_prolongation);
				}
			}
			return otpr_prolongations;
		}

		/// <summary>
		/// Copies a prolongation. date_from goes to date_start_delay, date_to to date_end_delay and
		/// code to reason, and a null or empty type_pr is sent as "0".
		/// </summary>
		private OTPR_PROLONGATION_v1_9 ConsProlongation2OtprProlongation(CONS_PROLONGATION cons_prolongation)
		{
			OTPR_PROLONGATION_v1_9 otpr_prolongation = new OTPR_PROLONGATION_v1_9();
			otpr_prolongation.carrier_kod = cons_prolongation.carrier_code;
			otpr_prolongation.carrier_name = cons_prolongation.carrier_name;
			otpr_prolongation.date_end_delay = cons_prolongation.date_to;
			otpr_prolongation.date_start_delay = cons_prolongation.date_from;
			otpr_prolongation.esr = cons_prolongation.esr;
			otpr_prolongation.esr_name = cons_prolongation.esr_name;
			otpr_prolongation.reason = cons_prolongation.code;
			otpr_prolongation.type = string.IsNullOrEmpty(cons_prolongation.type_pr) ? "0" : cons_prolongation.type_pr;
			otpr_prolongation.user_reason_name = cons_prolongation.user_reason_name;
			otpr_prolongation.zd_kod = cons_prolongation.rw_smgs;
			return otpr_prolongation;
		}

		/// <summary>
		/// Проставляет -> Признак, Вид документа
		/// </summary>
		/// <param name="cons"></param>
		/// <param name="otpr"></param>
		/// <returns></returns>
		private OTPR_v1_9 ConsCategory2Otpr(CONSIGNMENT cons, OTPR_v1_9 otpr)
		{
			if (cons.category == CONSIGNMENT.Category.no_work_park.ToString("D"))
			{
				otpr.priznak = "1";
				// Контейнер
				if (cons.CONTAINERS != null && cons.CONTAINERS.Count == 1)
				{
					otpr.vid = CONSIGNMENT.Category.container.ToString("D");
				}
				// Маршрут контейнерный
				else if (cons.CONTAINERS != null && cons.CONTAINERS.Count > 1)
				{
					if (cons.route_num != null)
						otpr.vid = CONSIGNMENT.Category.container_route.ToString("D");
					else
						otpr.vid = CONSIGNMENT.Category.container_group.ToString("D");
				}
				// Маршрут
				else if (cons.WAGONS != null && cons.WAGONS.Count > 1)
				{
					if (cons.route_num != null)
						otpr.vid = CONSIGNMENT.Category.route.ToString("D");
					else
						otpr.vid = CONSIGNMENT.Category.wagon_group.ToString("D");
				}
				// Одиночный
				else
				{
					otpr.vid = CONSIGNMENT.Category.wagon.ToString("D");
				}
			}
			else
			{
				otpr.priznak = null;
				otpr.vid = cons.category;
			}
			return otpr;
		}

		/// <summary>
		/// Distributes consignment-level payments among the payers already on otpr. Each code goes
		/// through PaysDB.ConsPayKod2OtprPay, and codes it does not recognise are skipped. When an
		/// UZ payer is found, only arrival payments are attached to it, carrying just the sum, and
		/// departure payments are dropped. Otherwise each recognised payment is completed and
		/// attached to the departure or arrival payer matching its direction. It is dropped when
		/// that payer is absent. A null list leaves otpr unchanged.
		/// </summary>
		private OTPR_v1_9 ConsPayments2Otpr(List<CONS_PAYMENT> cons_payments, List<CONS_GU57> cons_gu57s, OTPR_v1_9 otpr)
		{
			if (cons_payments == null)
				return otpr;

			// чето я начинаю постепенно фанатеть от этих документов...
			// в тарифных планах встречаются такие пары штрафов и на прибытие есть такие виды плат
			// они проходят по справочнику платежей как разные коды - однако по документу проходят как равнозначные
			DeleteDublicateArrivalPayments(cons_payments);

			// Before the payers are looked up, DeleteDublicateArrivalPayments removes the
			// other-direction copy of codes "381" and "382" when a direction "0" copy exists,
			// modifying cons.PAYMENTS in place.
			OTPR_PL_v1_9 otprDepPayer = FindOtprPayer(otpr, OTPR_PL_v1_9.TYPE.DEPARTURE_PAYER);
			OTPR_PL_v1_9 otprArrPayer = FindOtprPayer(otpr, OTPR_PL_v1_9.TYPE.ARRIVAL_PAYER);
			// With check_pay_type true, an UZ payer is returned only when type_pay equals the UZ
			// pay type, so this branch depends on ConsPayInfo2OtprTaks having run.
			OTPR_PL_v1_9 otprUzPayer = FindOtprUzPayer(otpr, true);
			foreach (CONS_PAYMENT cons_pay in cons_payments)
			{
				OTPR_PAY_v1_9 pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_9>(cons_pay.code, cons_pay.direction);
				if (pay == null)
				{
					continue;
				}

				if (otprUzPayer != null)
				{
					if (cons_pay.direction == CONS_PAYMENT.DIRECTION.ARRIVAL.ToString("D"))
					{
						pay.summa = ConsSum2OtprSum(cons_pay.sum);
						otprUzPayer.AddPay(pay);
					}
				}
				else
				{
					// ищем номер и серию бумаги оплаты
					if (cons_pay.money_type == CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D"))
					{
						// For cash payments, the GU57 record with the same code and direction
						// supplies the payment document number and series. A payment left with
						// neither a kod from the lookup nor such a number is skipped by the next
						// check.
						CONS_GU57 gu57 = FindGU57(cons_gu57s, cons_pay.code, cons_pay.direction);
						if (gu57 != null)
						{
							pay.nom_doc = gu57.num;
							pay.ser_doc = gu57.series;
						}
					}

					// если не интересен код (код не распознался) - уходим ничего не делать.
					if (pay.kod == null && pay.nom_doc == null)
						continue;

					// currency falls back to "980" when the consignment gives none. pr_avt is
					// MANUAL only when hand_mode equals the MANUAL value, so a null or unknown
					// hand_mode counts as automatic.
					pay.summa = ConsSum2OtprSum(cons_pay.sum);
					pay.currency = cons_pay.currency;
					if (pay.currency == null)
						pay.currency = "980";
					pay.stn = cons_pay.stn;
					pay.date = cons_pay.date;
					pay.pr_avt = cons_pay.hand_mode == CONS_PAYMENT.HAND_MODE.MANUAL.ToString("D") ? OTPR_PAY_v1_9.PR_AVT.MANUAL.ToString("D") : OTPR_PAY_v1_9.PR_AVT.AUTOMATIC.ToString("D");

					// Дополняем отправительский плательщик
					if (cons_pay.direction == CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D"))
					{
						// A departure payment with no departure payer is stored nowhere; the same
						// holds for arrival below, and a payment with any other direction reaches
						// neither payer.
						if (otprDepPayer != null)
						{
							otprDepPayer.AddPay(pay);
						}
					}
					// Дополняем получательский плательщик
					else if (cons_pay.direction == CONS_PAYMENT.DIRECTION.ARRIVAL.ToString("D"))
					{
						if (otprArrPayer != null)
						{
							otprArrPayer.AddPay(pay);
						}
					}
				}
			}

			return otpr;
		}

		/// <summary>
		/// Returns the first payer whose kod_adm equals the UZ railway id, or null when PAYERS is
		/// null. With check_pay_type set, the search is skipped unless otpr.type_pay equals the UZ
		/// pay type.
		/// </summary>
		private OTPR_PL_v1_9 FindOtprUzPayer(OTPR_v1_9 otpr, bool check_pay_type)
		{
			if (otpr.PAYERS == null)
				return null;

			if (check_pay_type && otpr.type_pay != CONS_PAY_INFO.PAY_TYPE.UZ.ToString("D"))
				return null;
			string uzId = CONSIGNMENT.RAILWAY.UZ.ToString("D");
			foreach (OTPR_PL_v1_9 payer in otpr.PAYERS)
			{
				if (payer.kod_adm == uzId)
					return payer;
			}
			return null;
		}

		/// <summary>
		/// Returns the first payer whose type string equals the numeric form of the requested TYPE.
		/// payer.type holds the consignment payer's direction as given, or TRANSIT_PAYER when that
		/// was null (see ToOTPRPayer).
		/// </summary>
		private OTPR_PL_v1_9 FindOtprPayer(OTPR_v1_9 otpr, OTPR_PL_v1_9.TYPE type)
		{
			if (otpr.PAYERS == null)
				return null;
			string sType = type.ToString("D");
			foreach (OTPR_PL_v1_9 payer in otpr.PAYERS)
			{
				if (payer.type == sType)
					return payer;
			}
			return null;
		}

		/// <summary>
		/// Returns the first GU57 record matching both code and direction. A null list or null code
		/// gives null, and a null direction matches only records whose direction is also null.
		/// </summary>
		private CONS_GU57 FindGU57(List<CONS_GU57> cons_gu57s, string payment_code, string payment_direction)
		{
			if (cons_gu57s == null ||
					payment_code == null)
				return null;

			foreach (CONS_GU57 gu57 in cons_gu57s)
			{
				if (gu57.code == payment_code &&
						gu57.direction == payment_direction)
					return gu57;
			}
			return null;
		}

		/// <summary>
		/// формат не выдерживается, точности вычисляеи как отношение
		/// эквивалентной целой части к отправительской
		/// </summary>
		/// <param name="cons_sum"> - если грн</param>
		/// <returns></returns>
		public static string ConsSum2OtprSum(string cons_sum)
		{
			if (cons_sum == null)
				return null;

			string[] tokens = cons_sum.Split(g_cons_sum_separator);
			if (tokens.Length <= 1)
			{
				return cons_sum + "00";
			}

			if (tokens[1].Length == 0)
				tokens[1] = "00";

			if (tokens[1].Length == 1)
				tokens[1] += "0";

			string otrp_sum = tokens[0] + tokens[1].Substring(0, 2);
			return otrp_sum;
		}

		/// <summary>
		/// План перевозки сквозной или местной
		/// </summary>
		/// <returns></returns>
		private string GetTransplan(CONSIGNMENT cons)
		{
			if (cons.FROM_TO == null)
				return null;
			CONS_FROM_TO from_to = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
			if (from_to != null)
				return from_to.transplan;
			return null;
		}

		/// <summary>
		/// Fills the tariff part: type_pay, distance, carrying schemes and TAKS entries. A
		/// non-empty hand_distance wins, setting pr_distance "1" and distance_way. Otherwise only
		/// distance_way is set from distance and pr_distance is left alone. Null pay info leaves
		/// otpr unchanged.
		/// </summary>
		private OTPR_v1_9 ConsPayInfo2OtprTaks(CONS_PAY_INFO cons_pay_info, OTPR_v1_9 otpr)
		{
			if (cons_pay_info == null)
				return otpr;
			otpr.type_pay = cons.PAY_INFO.pay_type;
			// Карга автомат/ручная
			if (cons.PAY_INFO.hand_distance != null && cons.PAY_INFO.hand_distance.Length > 0)
			{
				otpr.pr_distance = "1";
				otpr.distance_way = cons.PAY_INFO.hand_distance;
			}
			else
			{
				otpr.distance_way = cons.PAY_INFO.distance;
			}
			// SCHEMA
			otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.hand_carry_sch, true, otpr.SCHEMA);
			// Automatic schemes are appended after the manual ones from the previous call into the
			// same SCHEMA list, one entry per comma-separated token.
			otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.carry_sch, false, otpr.SCHEMA);

			// TAKS is built only when some coefficient or tariff is present. Coefficients become
			// entries in the fixed order coeff, hand_coeff, coeff_hilo, hand_coeff_hilo, and the
			// two hilo entries also carry COEFF_TYPE3_UP_DOWN. Each entry takes the next tariff
			// from the ReadTariffs queue, where automatic tariffs come before manual ones.
			// Example: coeff and hand_coeff set with tariff_code "T1,T2,T3" give {coeff,T1},
			// {hand_coeff,T2}, then {T3} from the loop below.
			if (cons.PAY_INFO.coeff != null ||
					cons.PAY_INFO.hand_coeff != null ||
					cons.PAY_INFO.coeff_hilo != null ||
					cons.PAY_INFO.hand_coeff_hilo != null ||
					cons.PAY_INFO.tariff_code != null ||
					cons.PAY_INFO.hand_tariff_code != null)
			{
				List<OTPR_TAKS_v1_9> OTPR_TAKSs = new List<OTPR_TAKS_v1_9>();
				List<OTPR_TAKS_v1_9> isklTariff = null;
				if (cons.PAY_INFO != null)
					isklTariff = ReadTariffs(cons.PAY_INFO.tariff_code, cons.PAY_INFO.hand_tariff_code);

				if (cons.PAY_INFO.coeff != null)
				{
					OTPR_TAKS_v1_9 taks_v1_9 = new OTPR_TAKS_v1_9();
					taks_v1_9.coeff_value = cons.PAY_INFO.coeff;
					taks_v1_9.coeff_mode = OTPR_TAKS_v1_9.COEFF_MODE.AUTOMATIC.ToString("D");
					AddIsklTariff(taks_v1_9, ref isklTariff);
					OTPR_TAKSs.Add(taks_v1_9);
				}
				if (cons.PAY_INFO.hand_coeff != null)
				{
					OTPR_TAKS_v1_9 taks_v1_9 = new OTPR_TAKS_v1_9();
					taks_v1_9.coeff_value = cons.PAY_INFO.hand_coeff;
					taks_v1_9.coeff_mode = OTPR_TAKS_v1_9.COEFF_MODE.MANUAL.ToString("D");
					AddIsklTariff(taks_v1_9, ref isklTariff);
					OTPR_TAKSs.Add(taks_v1_9);
				}
				if (cons.PAY_INFO.coeff_hilo != null)
				{
					OTPR_TAKS_v1_9 taks_v1_9 = new OTPR_TAKS_v1_9();
					taks_v1_9.coeff_value = cons.PAY_INFO.coeff_hilo;
					taks_v1_9.coeff_mode = OTPR_TAKS_v1_9.COEFF_MODE.AUTOMATIC.ToString("D");
					taks_v1_9.coeff_type = OTPR_TAKS_v1_9.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D");
					AddIsklTariff(taks_v1_9, ref isklTariff);
					OTPR_TAKSs.Add(taks_v1_9);
				}
				if (cons.PAY_INFO.hand_coeff_hilo != null)
				{
					OTPR_TAKS_v1_9 taks_v1_9 = new OTPR_TAKS_v1_9();
					taks_v1_9.coeff_value = cons.PAY_INFO.hand_coeff_hilo;
					taks_v1_9.coeff_mode = OTPR_TAKS_v1_9.COEFF_MODE.MANUAL.ToString("D");
					taks_v1_9.coeff_type = OTPR_TAKS_v1_9.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D");
					AddIsklTariff(taks_v1_9, ref isklTariff);
					OTPR_TAKSs.Add(taks_v1_9);
				}

				// Drains the leftover tariffs into entries without a coefficient; AddIsklTariff
				// removes one per call, so the loop ends once the queue is empty.
				while (isklTariff != null && isklTariff.Count > 0)
				{
					OTPR_TAKS_v1_9 taks_v1_9 = new OTPR_TAKS_v1_9();
					AddIsklTariff(taks_v1_9, ref isklTariff);
					OTPR_TAKSs.Add(taks_v1_9);
				}

				// When only empty tariff strings were present, ReadTariffs gives null and no entry
				// is made, so TAKS keeps its previous value.
				if (OTPR_TAKSs.Count > 0)
					otpr.TAKS = OTPR_TAKSs;
			}
			return otpr;
		}

		/// <summary>
		/// Moves the front tariff of the queue onto taks, copying iskl_mode and iskl_tar and
		/// removing it from the list so each tariff is used once. With a null or empty list, taks
		/// gets no tariff.
		/// </summary>
		private void AddIsklTariff(OTPR_TAKS_v1_9 taks, ref List<OTPR_TAKS_v1_9> tariff)
		{
			if (tariff == null || tariff.Count == 0)
				return;
			OTPR_TAKS_v1_9 iskl = tariff[0];
			taks.iskl_mode = iskl.iskl_mode;
			taks.iskl_tar = iskl.iskl_tar;
			tariff.RemoveAt(0);
		}

		/// <summary>
		/// Builds the tariff queue. Each comma-separated token of cons_tariff becomes an AUTOMATIC
		/// entry, then each token of cons_hand_tariff becomes a MANUAL one. Tokens are not trimmed,
		/// so "T1, T2" yields " T2" with a leading space, and the empty token from "T1,,T2" is
		/// kept. Null or empty strings are skipped, and when both are skipped the result is null.
		/// </summary>
		private List<OTPR_TAKS_v1_9> ReadTariffs(string cons_tariff, string cons_hand_tariff)
		{
			List<OTPR_TAKS_v1_9> result = null;
			if (!string.IsNullOrEmpty(cons_tariff))
			{
				if (result == null)
					result = new List<OTPR_TAKS_v1_9>();
				string[] tokens = cons_tariff.Split(new char[] { ',' });
				foreach (string tariff_name in tokens)
				{
					OTPR_TAKS_v1_9 taks_v1_9 = new OTPR_TAKS_v1_9();
					taks_v1_9.iskl_mode = OTPR_TAKS_v1_9.ISKL_MODE.AUTOMATIC.ToString("D");
					taks_v1_9.iskl_tar = tariff_name;
					result.Add(taks_v1_9);
				}
			}

			if (!string.IsNullOrEmpty(cons_hand_tariff))
			{
				if (result == null)
					result = new List<OTPR_TAKS_v1_9>();
				string[] tokens = cons_hand_tariff.Split(new char[] { ',' });
				foreach (string tariff_name in tokens)
				{
					OTPR_TAKS_v1_9 taks_v1_9 = new OTPR_TAKS_v1_9();
					taks_v1_9.iskl_mode = OTPR_TAKS_v1_9.ISKL_MODE.MANUAL.ToString("D");
					taks_v1_9.iskl_tar = tariff_name;
					result.Add(taks_v1_9);
				}
			}

			if (result == null || result.Count <= 0)
				return null;

			return result;
		}

		/// <summary>
		/// Fills the package block from the CARGO_INFO weights and from the places summed over
		/// every wagon's cargos; container cargos are not counted. kol_pac is written only when the
		/// sum is positive, and a block that stays empty gives null.
		/// </summary>
		private OTPR_PAC_v1_9 Cons2OtprPac(CONSIGNMENT cons)
		{
			OTPR_PAC_v1_9 otrp = new OTPR_PAC_v1_9();
			if (cons.CARGO_INFO != null)
			{
				otrp.weight_place_br = cons.CARGO_INFO.place_brutto;
				otrp.weight_place_net = cons.CARGO_INFO.place_netto;
			}
			int otprCntPack = 0;
			if (cons.WAGONS != null)
			{
				foreach (CONS_WAGON wagon in cons.WAGONS)
				{
					otprCntPack += TotalPlaces(wagon.CARGOS);
				}
			}
			if (otprCntPack > 0)
				otrp.kol_pac = Convert.ToString(otprCntPack);
			if (otrp.IsEmpty())
				return null;
			return otrp;
		}

		/// <summary>
		/// Adds up places over the cargos, skipping null values; a null list gives 0.
		/// Convert.ToInt32 throws on text that is not a whole number, which aborts the whole ToOTPR
		/// call.
		/// </summary>
		private int TotalPlaces(List<CONS_CARGO> cons_cargos)
		{
			if (cons_cargos == null)
				return 0;
			int places = 0;
			foreach (CONS_CARGO cons_cargo in cons_cargos)
			{
				if (cons_cargo.places != null)
				{
					// конверсия во множественном контексте не используется, ибо не важна точность
					places += Convert.ToInt32(cons_cargo.places);
				}
			}
			return places;
		}
		
		/// <summary>
		/// Null or empty input gives null rather than an empty list, so the element is left out.
		/// Sender statements, sender docs, special conditions and railway statements below behave
		/// the same way.
		/// </summary>
		private List<OTPR_COMMERCIAL_CONDITION_v1_9> ConsCommercialConds2Otpr(List<CONS_COMMERCIAL_CONDITION> cons_conds)
		{
			if (cons_conds == null || cons_conds.Count == 0)
				return null;
			List<OTPR_COMMERCIAL_CONDITION_v1_9> result = new List<OTPR_COMMERCIAL_CONDITION_v1_9>();
			foreach (CONS_COMMERCIAL_CONDITION cons_cond in cons_conds)
			{
				result.Add(new OTPR_COMMERCIAL_CONDITION_v1_9(cons_cond.code, cons_cond.param, cons_cond.param_de));
			}
			return result;
		}
		
		private List<OTPR_SENDER_STATMENT_v1_9> ConsSenderStatments2Otpr(List<CONS_SENDER_STATEMENT> cons_statments)
		{
			if (cons_statments == null || cons_statments.Count == 0)
				return null;
			List<OTPR_SENDER_STATMENT_v1_9> result = new List<OTPR_SENDER_STATMENT_v1_9>();
			foreach (CONS_SENDER_STATEMENT cons_statment in cons_statments)
			{
				result.Add(new OTPR_SENDER_STATMENT_v1_9(cons_statment.code, cons_statment.param, cons_statment.param_de));
			}
			return result;
		}

		private List<OTPR_SENDER_DOC_v1_9> ConsSenderDocs2Otpr(List<CONS_SENDER_DOC> cons_sender_docs)
		{
			if (cons_sender_docs == null || cons_sender_docs.Count == 0)
				return null;
			List<OTPR_SENDER_DOC_v1_9> result = new List<OTPR_SENDER_DOC_v1_9>();
			foreach (CONS_SENDER_DOC cons_sender_doc in cons_sender_docs)
			{
				result.Add(new OTPR_SENDER_DOC_v1_9(cons_sender_doc.id, cons_sender_doc.description, cons_sender_doc.doc_date, cons_sender_doc.doc_num, cons_sender_doc.doc_type, cons_sender_doc.doc_type_name, cons_sender_doc.rw_smgs, cons_sender_doc.doc_count));
			}
			return result;
		}

		/// <summary>
		/// Each condition goes through the OTPR_SPEC_COND_v1_9 constructor with its code, value and
		/// the three scrap-metal fields.
		/// </summary>
		private List<OTPR_SPEC_COND_v1_9> ConsSpecialCond2Otpr(List<CONS_SPECIAL_COND> cons_special_conds)
		{
			if (cons.SPECIAL_CONDS == null || cons.SPECIAL_CONDS.Count == 0)
				return null;
			List<OTPR_SPEC_COND_v1_9> result = new List<OTPR_SPEC_COND_v1_9>();
			foreach (CONS_SPECIAL_COND cs_cond in cons_special_conds)
			{
				result.Add(new OTPR_SPEC_COND_v1_9(cs_cond.code, cs_cond.val, cs_cond.scrap_metal_name, cs_cond.scrap_metal_owner, cs_cond.scrap_metal_code));
			}
			return result;
		}

		private List<OTPR_RW_STATMENT_v1_9> ConsRWStatments2Otpr(List<CONS_RW_STATMENT> cons_statments)
		{
			if (cons_statments == null || cons_statments.Count == 0)
				return null;
			List<OTPR_RW_STATMENT_v1_9> result = new List<OTPR_RW_STATMENT_v1_9>();
			foreach (CONS_RW_STATMENT cons_statment in cons_statments) {
				OTPR_RW_STATMENT_v1_9 Otpr_statment = new OTPR_RW_STATMENT_v1_9();
				// Счигается что обязательное - делать не будем
				Otpr_statment.code = cons_statment.code;
				Otpr_statment.param = cons_statment.param;
				Otpr_statment.param_de = cons_statment.param_de;
				result.Add(Otpr_statment);
			}
			return result;
		}

		/// <summary>
		/// List CONS_PAYER to List OTPR_PL
		/// </summary>
		private List<OTPR_PL_v1_9> ConsPayers2OtprPayers(List<CONS_PAYER> cons_payers)
		{
			if (cons.PAYERS == null)
				return null;
			List<OTPR_PL_v1_9> otpr_payers = new List<OTPR_PL_v1_9>();
			foreach (CONS_PAYER cons_payer in cons.PAYERS)
			{
				OTPR_PL_v1_9 otpr_payer = ToOTPRPayer(cons_payer);
				otpr_payers.Add(otpr_payer);
			}
			return otpr_payers;
		}

		/// <summary>
		/// CONSIGNMENT_FROM_TO -> OTPR_ROUTE format v1_9
		/// </summary>
		private OTPR_ROUTE_v1_9 ConsFromTo2OtrpRoute(CONS_FROM_TO cons_route, string route_index)
		{
			if (cons_route == null)
				return null;
			OTPR_ROUTE_v1_9 otrp_route = new OTPR_ROUTE_v1_9();
			otrp_route.index = route_index;
			otrp_route.stn_from = cons_route.stn_from;
			otrp_route.name_from = cons_route.name_from;
			otrp_route.rw_from = cons_route.rw_from;
			otrp_route.stn_to = cons_route.stn_to;
			otrp_route.name_to = cons_route.name_to;
			otrp_route.rw_to = cons_route.rw_to;
			otrp_route.zd_otpr = cons_route.rw_smgs_from;
			otrp_route.zd_nazn = cons_route.rw_smgs_to;
			if (cons_route.FROM_TO_LOC != null)
			{
				otrp_route.LOCALIZATION = new OTPR_ROUTE_LOC_v1_9();
				otrp_route.LOCALIZATION.lang = cons_route.FROM_TO_LOC.lang;
				otrp_route.LOCALIZATION.name_from = cons_route.FROM_TO_LOC.name_from;
				otrp_route.LOCALIZATION.name_to = cons_route.FROM_TO_LOC.name_to;
			}
			otrp_route.JOINTS = CreateJointsFromConsJoints(cons_route.JOINTS);
			return otrp_route;
		}

		/// <summary>
		/// Converts joints in order. When _IsSMGS2015 is set, admin is replaced by the last two
		/// characters of the joint's rw_smgs code, e.g. "12345" gives "45", instead of rw_id. Null
		/// or empty input gives null.
		/// </summary>
		private List<OTPR_JOINT_v1_9> CreateJointsFromConsJoints(List<CONS_JOINT> cons_joints)
		{
			if (cons_joints == null || cons_joints.Count == 0)
				return null;

			List<OTPR_JOINT_v1_9> otpr_joints = new List<OTPR_JOINT_v1_9>();
			foreach (CONS_JOINT edit in cons_joints)
			{
				OTPR_JOINT_v1_9 joint = new OTPR_JOINT_v1_9();
				otpr_joints.Add(joint);
				joint.cross_time = edit.cross_time;
				joint.direction = edit.direction;
				joint.admin = edit.rw_id;
				joint.port_name = edit.port_name;
				joint.zd_kod = edit.rw_smgs;
				joint.stn = edit.stn;
				joint.stn_name = edit.name;
				if (_IsSMGS2015)
					joint.admin = GetTwoLastChars(joint.zd_kod);
				if (edit.LOCALIZATION != null)
				{
					joint.LOCALIZATION = new OTPR_JOINT_LOC_v1_9();
					joint.LOCALIZATION.lang = edit.LOCALIZATION.lang;
					joint.LOCALIZATION.stn_name = edit.LOCALIZATION.name;
				}
			}
			return otpr_joints;
		}

		/// <summary>
		/// Counts the routes already in otpr.ROUTE and serves as the next route's index. The
		/// previous route gets "0" and the current one "1"; with no previous route the current one
		/// gets "0".
		/// </summary>
		private int RouteCount(OTPR_v1_9 otpr)
		{
			if (otpr.ROUTE == null)
				return 0;
			return otpr.ROUTE.Count;
		}

		/// <summary>
		/// Adds the previous route, if any, and then the current one. For trans_kind ADDON_SENDING
		/// the current route does not enter ROUTE; instead its departure side, codes, localisation
		/// and joints, plus the old series and number, fill OTPRDP. Otherwise the current route is
		/// appended to ROUTE with optional PEREADR_INFO. Null or empty input leaves otpr unchanged.
		/// </summary>
		private OTPR_v1_9 ConsRoute2Otpr(List<CONS_FROM_TO> cons_routes, OTPR_v1_9 otpr)
		{
			if (cons_routes == null || cons_routes.Count == 0)
				return otpr;

			CONS_FROM_TO face = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
			CONS_FROM_TO old = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);
			//   Привязка к типу накладной //
			// Случай доп отправки - вагон занесенный по неправильному станцианному корешку накладной
			// после его переписывания  - меняется станцианный корешек накладной и вагон перекидывается на станцию от куда
			// был отменен попутный перегон
			// Суть в том что доподлинно неизвестно, отправлялся ли вагон ранее - дябы можно было отменить и после 
			// привести  - переписываени и дополнительная отправка
			if (old != null)
			{
				OTPR_ROUTE_v1_9 candidat_route = ConsFromTo2OtrpRoute(old, RouteCount(otpr).ToString());
				if (otpr.ROUTE == null)
					otpr.ROUTE = new List<OTPR_ROUTE_v1_9>();
				// Under _IsSMGS2015, the route's rw_from and rw_to become the last two characters
				// of zd_otpr and zd_nazn.
				if (_IsSMGS2015 && candidat_route != null)
				{
					candidat_route.rw_from = GetTwoLastChars(candidat_route.zd_otpr);
					candidat_route.rw_to = GetTwoLastChars(candidat_route.zd_nazn);
				}
				otpr.ROUTE.Add(candidat_route);
			}

			if (face != null)
			{
				OTPR_ROUTE_v1_9 route = ConsFromTo2OtrpRoute(face, RouteCount(otpr).ToString());
				// Попутный перегон
				if (cons.trans_kind == CONSIGNMENT.TRANS_KIND.ADDON_SENDING.ToString("D"))
				{
					otpr.OTPRDP = new OTPR_DP_v1_9();
					otpr.OTPRDP.admin_otpr = route.rw_from;
					otpr.OTPRDP.stn_otpr = route.stn_from;
					otpr.OTPRDP.stn_name_otpr = route.name_from;
					otpr.OTPRDP.zd_otpr = route.zd_otpr;
					otpr.OTPRDP.zd_nazn = route.zd_nazn;
					if (_IsSMGS2015 && route != null)
						otpr.OTPRDP.admin_otpr = GetTwoLastChars(route.zd_otpr);
					if (route.LOCALIZATION != null)
					{
						otpr.OTPRDP.LOCALIZATION = new OTPR_DP_LOC_v1_9();
						otpr.OTPRDP.LOCALIZATION.lang = route.LOCALIZATION.lang;
						otpr.OTPRDP.LOCALIZATION.stn_name_otpr = route.LOCALIZATION.name_from;
					}
					otpr.OTPRDP.ser_osn_doc = cons.seria_old;
					otpr.OTPRDP.nom_osn_doc = cons.num_old;
					otpr.OTPRDP.JOINTS = route.JOINTS;
				}
				else
				{
					if (otpr.ROUTE == null)
						otpr.ROUTE = new List<OTPR_ROUTE_v1_9>();
					if (_IsSMGS2015 && route != null)
					{
						route.rw_from = GetTwoLastChars(route.zd_otpr);
						route.rw_to = GetTwoLastChars(route.zd_nazn);
					}
					otpr.ROUTE.Add(route);
					// Переадресовка
					if (cons.seria_old != null || cons.num_old != null)
					{
						// A single PEREADR_INFO is created by whichever condition holds first and
						// reused by the other two. It gathers the old series and number, the old
						// pay type and the time of the first REDIRECT entry.
						route.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_9();
						route.PEREADR_INFO.ser_perv_doc = cons.seria_old;
						route.PEREADR_INFO.nom_perv_doc = cons.num_old;
					}
					if (cons.PAY_INFO != null && cons.PAY_INFO.pay_type_old != null)
					{
						if (route.PEREADR_INFO == null)
							route.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_9();
						route.PEREADR_INFO.type_pay_old = cons.PAY_INFO.pay_type_old;
					}
					if (cons.REDIRECT != null && cons.REDIRECT.Count > 0 && cons.REDIRECT[0].redirect_time != null)
					{
						if (route.PEREADR_INFO == null)
							route.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_9();
						route.PEREADR_INFO.date_pereadr = cons.REDIRECT[0].redirect_time;
					}
				}
			}
			return otpr;
		}

		/// <summary>
		/// Copies the receiver's address, passport, warrant and insurance details onto otpr. A
		/// non-null name is stored as representative_pib on the first RECEPIENT client, and such a
		/// client is created and appended when none exists. Null input leaves otpr unchanged.
		/// </summary>
		private OTPR_v1_9 ConsCargoRecipient(CONS_CARGO_RECIPIENT cargo_recipient, OTPR_v1_9 otpr)
		{
			if (cargo_recipient == null)
				return otpr;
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

			if (cargo_recipient.name != null)
			{
				OTPR_CLIENT_v1_9 client = GetClient(otpr, OTPR_CLIENT_TYPE.RECEPIENT);
				if (client == null)
				{
					if (otpr.CLIENTS == null)
						otpr.CLIENTS = new List<OTPR_CLIENT_v1_9>();
					client = new OTPR_CLIENT_v1_9();
					client.type = OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
					otpr.CLIENTS.Add(client);
				}
				client.representative_pib = cargo_recipient.name;
			}
			otpr.date_strah_dog_recipient = cargo_recipient.date_strah_dog_recipient;
			otpr.nom_strah_polis_recipient = cargo_recipient.nom_polis_recipient;
			otpr.strah_komp_recipient = cargo_recipient.strah_komp_recipient;
			otpr.name_strah_komp_recipient = cargo_recipient.name_komp_recipient;
			return otpr;
		}

		/// <summary>
		/// Returns the first client whose type string equals the numeric form of the requested
		/// type; null when CLIENTS is null or nothing matches.
		/// </summary>
		private OTPR_CLIENT_v1_9 GetClient(OTPR_v1_9 otpr, OTPR_CLIENT_TYPE type)
		{
			if (otpr.CLIENTS == null)
				return null;
			foreach (OTPR_CLIENT_v1_9 client in otpr.CLIENTS)
			{
				if (client.type == type.ToString("D"))
					return client;
			}
			return null;
		}

		/// <summary>
		/// Field-for-field copy; returns null when the copy IsEmpty, so an all-null CIM record
		/// produces no block.
		/// </summary>
		private OTPR_CIM_INFO_v1_9 ConsCimInfo2Otpr(CONS_CIM_INFO cons_cim_info)
		{
			if (cons_cim_info == null)
				return null;
			OTPR_CIM_INFO_v1_9 cim_info = new OTPR_CIM_INFO_v1_9();
			cim_info.arr_agent_code_1 = cons_cim_info.arr_agent_code_1;
			cim_info.arr_agent_code_2 = cons_cim_info.arr_agent_code_2;
			cim_info.arr_agent_code_3 = cons_cim_info.arr_agent_code_3;
			cim_info.arr_agent_code_4 = cons_cim_info.arr_agent_code_4;
			cim_info.custom_stn_code = cons_cim_info.custom_stn_code;
			cim_info.custom_stn_name = cons_cim_info.custom_stn_name;
			cim_info.custom_stn_name_de = cons_cim_info.custom_stn_name_de;
			cim_info.cuv = cons_cim_info.cuv;
			cim_info.dep_agent_code_1 = cons_cim_info.dep_agent_code_1;
			cim_info.dep_agent_code_2 = cons_cim_info.dep_agent_code_2;
			cim_info.dep_agent_code_3 = cons_cim_info.dep_agent_code_3;
			cim_info.dep_agent_code_4 = cons_cim_info.dep_agent_code_4;
			cim_info.extraordinarily = cons_cim_info.extraordinarily;
			cim_info.fr_fracht_max = cons_cim_info.fr_fracht_max;
			cim_info.fr_fracht_sum = cons_cim_info.fr_fracht_sum;
			cim_info.incoterms_code = cons_cim_info.incoterms_code;
			cim_info.incoterms_station = cons_cim_info.incoterms_station;
			cim_info.interest_currency = cons_cim_info.interest_currency;
			cim_info.interest_value = cons_cim_info.interest_value;
			cim_info.nonexpert_system = cons_cim_info.nonexpert_system;
			cim_info.others_agents = cons_cim_info.others_agents;
			cim_info.payment = cons_cim_info.payment;
			cim_info.payment_bill_date = cons_cim_info.payment_bill_date;
			cim_info.payment_bill_num = cons_cim_info.payment_bill_num;
			cim_info.payment_currency = cons_cim_info.payment_currency;
			cim_info.place_date_from = cons_cim_info.place_date_from;
			cim_info.place_from = cons_cim_info.place_from;
			cim_info.place_name_from = cons_cim_info.place_name_from;
			cim_info.place_name_from_de = cons_cim_info.place_name_from_de;
			cim_info.place_name_to = cons_cim_info.place_name_to;
			cim_info.place_rw_from = cons_cim_info.place_rw_from;
			cim_info.place_to = cons_cim_info.place_to;
			cim_info.place_transhipment_name = cons_cim_info.place_transhipment_name;
			cim_info.place_transhipment_name_de = cons_cim_info.place_transhipment_name_de;
			cim_info.place_transhipment_rw = cons_cim_info.place_transhipment_rw;
			cim_info.place_transhipment_stn = cons_cim_info.place_transhipment_stn;
			cim_info.primary_agent = cons_cim_info.primary_agent;
			cim_info.responsible_person = cons_cim_info.responsible_person;
			cim_info.route_info = cons_cim_info.route_info;
			cim_info.sender_note = cons_cim_info.sender_note;
			cim_info.weight_name_de = cons_cim_info.weight_name_de;
			if (cim_info.IsEmpty())
				return null;
			return cim_info;
		}

		/// <summary>
		/// Each stamp maps cod to nom_sht and info to info_sht. Null or empty input leaves
		/// otpr.SHTEMPELS as it was instead of clearing it.
		/// </summary>
		private OTPR_v1_9 ConsShtempel2Otpr(List<CONS_SHTEMPEL> cons_shtempels, OTPR_v1_9 otpr)
		{
			if (cons_shtempels == null || cons_shtempels.Count == 0)
				return otpr;
			List<OTPR_SHTEMPEL_v1_9> SHTEMPELS = new List<OTPR_SHTEMPEL_v1_9>();
			foreach (CONS_SHTEMPEL cons_shtempel in cons_shtempels)
			{
				OTPR_SHTEMPEL_v1_9 shtempel = new OTPR_SHTEMPEL_v1_9();
				shtempel.column_num = cons_shtempel.column_num;
				shtempel.nom_sht = cons_shtempel.cod;
				shtempel.info_sht = cons_shtempel.info;
				SHTEMPELS.Add(shtempel);
			}
			otpr.SHTEMPELS = SHTEMPELS;
			return otpr;
		}

		/// <summary>
		/// Stores the last_name of the first cashier with direction "0" as TEXT.name_tov and
		/// ignores the rest, creating TEXT when needed.
		/// </summary>
		private OTPR_v1_9 ConsCashier2Otpr(List<CONS_CASHIER> cashiers, OTPR_v1_9 otpr)
		{
			if (cashiers == null)
				return otpr;
			foreach (CONS_CASHIER cashier in cashiers)
			{
				if (cashier.direction == "0")
				{
					if (otpr.TEXT == null)
						otpr.TEXT = new OTPR_TEXT_v1_9();
					otpr.TEXT.name_tov = cashier.last_name;
					break;
				}
			}
			return otpr;
		}

		/// <summary>
		/// Copies cargo flags, loader, method and countries onto otpr, and the cargo text plus the
		/// current route's transplan into TEXT. freeze is copied only when it is neither null nor
		/// "0". TEXT is reused or created, then reset to null when IsEmpty finds nothing set.
		/// </summary>
		private OTPR_v1_9 CargoInfo2Otpr(CONSIGNMENT cons, CONS_CARGO_INFO cargo_info, OTPR_v1_9 otpr)
		{
			if (cons.CARGO_INFO == null)
				return otpr;
			otpr.pr_vohr = cons.CARGO_INFO.guard;
			if (cons.CARGO_INFO.freeze != null && cons.CARGO_INFO.freeze != "0")
				otpr.freeze = cons.CARGO_INFO.freeze;
			otpr.loader = cons.CARGO_INFO.loader;
			otpr.metod = cons.CARGO_INFO.method;
			otpr.measure_equip_num = cons.CARGO_INFO.measure_equip_num;
			otpr.country_otpr = cons.CARGO_INFO.country_from;
			otpr.country_nazn = cons.CARGO_INFO.country_to;

			OTPR_TEXT_v1_9 text = otpr.TEXT;
			if (text == null)
				text = otpr.TEXT = new OTPR_TEXT_v1_9();
			text.trans_plan = GetTransplan(cons);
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
			if (text.IsEmpty())
				otpr.TEXT = null;
			return otpr;
		}

		/// <summary>
		/// Adds document-level text into the same TEXT: branch, statements, notes, warrant,
		/// contract, creation place, carrier and document name. calc_reason is added only when
		/// PAY_INFO exists. TEXT is reset to null when the combined text IsEmpty.
		/// </summary>
		private OTPR_v1_9 Cons2OtprText(CONSIGNMENT cons, OTPR_v1_9 otpr)
		{
			OTPR_TEXT_v1_9 text = otpr.TEXT;
			if (text == null)
				text = otpr.TEXT = new OTPR_TEXT_v1_9();
			if (cons.PAY_INFO != null) // Пусто для сбоя
				text.calc_reason = cons.PAY_INFO.calc_reason;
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
			if (text.IsEmpty())
				otpr.TEXT = null;
			return otpr;
		}

		/// <summary>
		/// Collects the act of each removed wagon that has act data; null when WAGONS is null or no
		/// wagon yields an act.
		/// </summary>
		private List<OTPR_ACT_v1_9> Wagons2Acts()
		{
			if (cons.WAGONS == null)
				return null;
			List<OTPR_ACT_v1_9> acts = null;
			foreach (CONS_WAGON cons_wagon in cons.WAGONS)
			{
				OTPR_ACT_v1_9 act = Wagon2Act(cons_wagon);
				if (act != null)
				{
					if (acts == null)
						acts = new List<OTPR_ACT_v1_9>();
					acts.Add(act);
				}
			}
			return acts;
		}

		/// <summary>
		///  CONS_WAGON to OTPR_ACT v1_9
		/// </summary>
		private OTPR_ACT_v1_9 Wagon2Act(CONS_WAGON cons_wagon)
		{
			if (cons_wagon.is_removed != null && cons_wagon.is_removed == "1")
			{
				OTPR_ACT_v1_9 act = new OTPR_ACT_v1_9();
				act.vagon_nom = cons_wagon.wagon_num;
				act.nom_akt = cons_wagon.act_num;
				act.date_akt = cons_wagon.act_date;
				act.stn_akt = cons_wagon.esr;
				act.stn_name_akt = cons_wagon.cut_stn_name;
				act.admin_akt = cons_wagon.cut_stn_rw;
				act.carrier_kod = cons_wagon.carrier_kod;
				act.carrier_name = cons_wagon.carrier_name;
				act.zd_kod = cons_wagon.cut_rw_smgs;
				if (_IsSMGS2015)
					act.admin_akt = GetTwoLastChars(act.zd_kod);
				act.prichina_akt = cons_wagon.act_reason;
				act.ser_dved = cons_wagon.ser;
				act.nom_dved = cons_wagon.num;
				act.date_dved = cons_wagon.cut_date;
				if (act.IsEmpty())
					return null;
				return act;
			}
			return null;
		}


		/// <summary>
		/// Converts every wagon, so the result has one entry per wagon in the same order. An empty
		/// WAGONS gives an empty list and a null one gives null.
		/// </summary>
		private List<OTPR_WAGON_v1_9> Wagons2OTPRWagons()
		{
			if (cons.WAGONS == null)
				return null;
			List<OTPR_WAGON_v1_9> OTPR_WAGONS = new List<OTPR_WAGON_v1_9>();
			
			foreach (CONS_WAGON cons_wagon in cons.WAGONS)
			{
				OTPR_WAGON_v1_9 wagon = Wagon2OTPRWagon(cons_wagon);
				OTPR_WAGONS.Add(wagon);
			}
			return OTPR_WAGONS;
		}

		/// <summary>
		///  CONSIGNMENT_WAGON to OTPR_WAGON v1_9
		/// </summary>
		private OTPR_WAGON_v1_9 Wagon2OTPRWagon(CONS_WAGON cons_wagon)
		{
			OTPR_WAGON_v1_9 otpr_wagon = new OTPR_WAGON_v1_9();
			otpr_wagon.nomer = cons_wagon.wagon_num;
			otpr_wagon.kod_adm = cons_wagon.rw_owner;
			otpr_wagon.kod_firm_owner = cons_wagon.code_firm_owner;
			otpr_wagon.kol_os = cons_wagon.axis;
			otpr_wagon.pr_sobst = cons_wagon.property;
			otpr_wagon.use = cons_wagon.use_as;
			otpr_wagon.kol_conductor = cons_wagon.cond_cnt;
			otpr_wagon.name_firm_owner = cons_wagon.name_firm_owner;
			otpr_wagon.negab_do = cons_wagon.size_overage_tools;
			otpr_wagon.negab_rs = cons_wagon.size_overage_ps;
			otpr_wagon.rod_vag = RodWagonDB.ConsRod2Otpr(cons_wagon.rod);
			otpr_wagon.etsng_old = cons_wagon.cg_old;
			otpr_wagon.gng_old = cons_wagon.gng_old;
			otpr_wagon.is_removed = cons_wagon.is_removed;
			otpr_wagon.pr_zam = cons_wagon.change;
			otpr_wagon.promoted_by = cons_wagon.promoted_by;
			otpr_wagon.remove_weight = cons_wagon.remove_weight;
			otpr_wagon.roller_weight = cons_wagon.roller_weight;
			otpr_wagon.calc_weight = cons_wagon.calc_weight;
			otpr_wagon.gruzp = cons_wagon.max_weight;
			otpr_wagon.ves_tary_arc = cons_wagon.tare;
			otpr_wagon.u_tara = cons_wagon.u_tare;
			otpr_wagon.usl_tip = cons_wagon.tank_type;
			otpr_wagon.zd_kod = cons_wagon.rw_smgs_owner;
			otpr_wagon.ostat_davl = cons_wagon.tank_residual_pressure;
			otpr_wagon.pour_off_date = cons_wagon.tank_release_date;
			otpr_wagon.sobst_name = cons_wagon.tank_state;
			if (_IsSMGS2015)
				otpr_wagon.kod_adm = GetTwoLastChars(otpr_wagon.zd_kod);
			if (cons_wagon.tool_weight != null)
			{
				if (otpr_wagon.TOOLS == null)
					otpr_wagon.TOOLS = new OTPR_TOOLS_v1_9();
				otpr_wagon.TOOLS.ves_tools = cons_wagon.tool_weight;
			}

			if (cons_wagon.CARGOS != null && cons_wagon.CARGOS.Count > 0)
			{
				// negab_v is taken from the first cargo only. Each cargo first gets the wagon-only
				// fields below and then the shared ones in LoadCargo. LoadCargo returns the same
				// object, so the cast back to OTPR_COLLECT_V_v1_9 succeeds.
				otpr_wagon.negab_v = cons_wagon.CARGOS[0].size_overage_cargo;
				otpr_wagon.CARGOS = new List<OTPR_COLLECT_V_v1_9>();
				foreach (CONS_CARGO cons_cargo in cons_wagon.CARGOS)
				{
					OTPR_COLLECT_V_v1_9 collect = new OTPR_COLLECT_V_v1_9();
					collect.ballast = cons_cargo.ballast;
					collect.density = cons_cargo.density;
					collect.density20deg = cons_cargo.density20deg;
					collect.mark_gr = cons_cargo.mark_gr;
					collect.metod_gr = cons_cargo.metod_gr;
					collect.negab_gr = cons_cargo.negab_gr;
					collect.nomer_gr = cons_cargo.nomer_gr;
					collect.sing_gr = cons_cargo.sing_gr;
					collect.tank_level = cons_cargo.tank_level;
					collect.temp = cons_cargo.temperature;
					collect.waterlevel = cons_cargo.waterlevel;
					collect.weight_place_br_gr = cons_cargo.weight_place_br_gr;
					collect.weight_place_net_gr = cons_cargo.weight_place_net_gr;
					collect.zvvt_num = cons_cargo.zvvt_num;

					otpr_wagon.CARGOS.Add((OTPR_COLLECT_V_v1_9)LoadCargo(cons_cargo, collect));
				}
			}

			// ZPUS is created whenever SEALS is non-null, so an empty seal list gives an empty
			// ZPUS rather than null.
			if (cons_wagon.SEALS != null)
			{
				otpr_wagon.ZPUS = new List<OTPR_ZPU_V_v1_9>();
				foreach (CONS_SEAL cons_seal in cons_wagon.SEALS)
				{
					OTPR_ZPU_V_v1_9 otpr_zpu = new OTPR_ZPU_V_v1_9();
					otpr_wagon.ZPUS.Add((OTPR_ZPU_V_v1_9)Zpu2OTPRZpu(cons_seal, otpr_zpu));
				}
			}
			otpr_wagon.PEREGR_V = ConsReload2Otpr(cons_wagon.RELOAD);
			// Duplicate arrival payments are removed from the wagon's own PAYMENTS list, in place,
			// before conversion; container payments get no such step.
			DeleteDublicateArrivalPayments(cons_wagon.PAYMENTS);
			otpr_wagon.PAYS = ConsWagonPayments2OtprWagonPays(cons_wagon.PAYMENTS);
			return otpr_wagon;
		}

		/// <summary>
		/// Удаление вторйо пары (норма - дорога)
		/// </summary>
		/// <param name="pays"></param>
		private void DeleteDublicateArrivalPayments(List<CONS_PAYMENT> pays)
		{
			if (pays == null)
				return;
			string[] doubleCodes = new string[] { "381", "382" };
			foreach (string code in doubleCodes)
			{
				bool norm = false;
				int dorId = -1;
				for (int i = 0; i < pays.Count; ++i)
				{
					CONS_PAYMENT per = pays[i];
					if (per.direction == "0")
					{
						if (per.code == code)
							norm = true;
					}
					else
					{
						if (per.code == code)
							dorId = i;
					}
				}
				if (norm && dorId != -1)
				{
					pays.RemoveAt(dorId);
				}
			}
		}

		/// <summary>
		/// Converts wagon payments through PaysDB, keeping only kod, podkod and the sum in
		/// hundredths. Unrecognised codes are skipped, and when none remain the result is null.
		/// </summary>
		private List<OTPR_PAY_V_v1_9> ConsWagonPayments2OtprWagonPays(List<CONS_PAYMENT> cons_pays)
		{
			if (cons_pays == null || cons_pays.Count == 0)
				return null;
			List<OTPR_PAY_V_v1_9> pays = new List<OTPR_PAY_V_v1_9>();
			foreach (CONS_PAYMENT cons_pay in cons_pays)
			{
				OTPR_PAY_v1_9 otpr_pay_v1_9 = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_9>(cons_pay.code, cons_pay.direction);
				if (otpr_pay_v1_9 == null)
					continue;
				OTPR_PAY_V_v1_9 pay = new OTPR_PAY_V_v1_9();
				pay.kod = otpr_pay_v1_9.kod;
				pay.podkod = otpr_pay_v1_9.podkod;
				pay.summa = ConsSum2OtprSum(cons_pay.sum);
				pays.Add(pay);
			}
			if (pays.Count == 0)
				return null;
			return pays;
		}

		/// <summary>
		/// Copies the reload record: station, device, package and packet counts, wagon number and
		/// weight. Null gives null.
		/// </summary>
		private OTPR_PEREGR_v1_9 ConsReload2Otpr(CONS_RELOAD cons_reload)
		{
			if (cons_reload == null)
				return null;

			OTPR_PEREGR_v1_9 PEREGR = new OTPR_PEREGR_v1_9();
			PEREGR.esr_per = cons_reload.stn;
			PEREGR.kol_devices = cons_reload.devices_count;
			PEREGR.kol_pac = cons_reload.reload_pac_count;
			PEREGR.kol_packet = cons_reload.packet_count;
			PEREGR.nom_pereg = cons_reload.wagon_num;
			PEREGR.vesg = cons_reload.rw_weight;
			return PEREGR;
		}


		/// <summary>
		/// Fills the passed seal object in place and returns it, so callers can pass a wagon or
		/// container subtype and cast the result back.
		/// </summary>
		private OTPR_ZPU_v1_9 Zpu2OTPRZpu(CONS_SEAL cons_seal, OTPR_ZPU_v1_9 otpr_zpu)
		{
			otpr_zpu.zpu = cons_seal.zpu_id;
			otpr_zpu.esr_zpu = cons_seal.stn;
			otpr_zpu.nom_zpu = cons_seal.check_sign;
			otpr_zpu.sobst_zpu = cons_seal.owner_zpu;
			otpr_zpu.zd_kod = cons_seal.rw_smgs;
			return otpr_zpu;
		}

		/// <summary>
		/// Fills the cargo fields shared by wagon and container cargos into the passed object and
		/// returns that same object. These cover classification codes, danger data, insurance,
		/// places, packing and weight.
		/// </summary>
		private OTPR_COLLECT_v1_9 LoadCargo(CONS_CARGO cons_cargo, OTPR_COLLECT_v1_9 collect)
		{
			collect.kod_etsng = cons_cargo.cg_id;
			collect.name_etsng = cons_cargo.cg_name;
			collect.kod_gng = cons_cargo.gng_id;
			collect.name_gng = cons_cargo.gng_name;
			collect.nhm_id = cons_cargo.nhm_id;
			collect.nhm_name = cons_cargo.nhm_name;
			collect.nhm_name_de = cons_cargo.nhm_name_de;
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
			collect.danger_info = cons_cargo.danger_info;
			collect.danger_proper_name = cons_cargo.danger_proper_name;
			collect.kol_devices = cons_cargo.devices_count;
			collect.danger_ak_pr = cons_cargo.attached_card_sign;
			collect.pr_packet = cons_cargo.packet_sign;
			return collect;
		}

		/// <summary>
		/// One container entry per consignment container, in order; null gives null.
		/// </summary>
		private List<OTPR_CONTAINER_v1_9> Containers2OTPRContainers()
		{
			if (cons.CONTAINERS == null)
				return null;
			List<OTPR_CONTAINER_v1_9> OTPR_CONTAINERS = new List<OTPR_CONTAINER_v1_9>();
			foreach (CONS_CONTAINER cons_container in cons.CONTAINERS)
			{
				OTPR_CONTAINERS.Add(Container2OTPRContainer(cons_container));
			}
			return OTPR_CONTAINERS;
		}

		/// <summary>
		///  CONSIGNMENT_CONTAINER to OTPR_CONTAINER v1_9
		/// </summary>
		private OTPR_CONTAINER_v1_9 Container2OTPRContainer(CONS_CONTAINER cons_container)
		{
			OTPR_CONTAINER_v1_9 otpr_container = new OTPR_CONTAINER_v1_9();
			otpr_container.nom_cont = cons_container.cont_num;
			otpr_container.nom_vag = cons_container.wagon_num;
			otpr_container.gruzp = cons_container.max_weight;
			otpr_container.kod_adm = cons_container.rw_owner;
			otpr_container.kod_tiporazmer = cons_container.size_type_code;
			otpr_container.prizn = cons_container.feature;
			otpr_container.tiporazmer = cons_container.size_type;
			otpr_container.ves_tary_arc = cons_container.tare;
			otpr_container.cim_size_type = cons_container.cim_size_type;
			otpr_container.info_cont = cons_container.info;
			otpr_container.pr_sobst = GetOTPRContainerPrSobst(cons_container.property, cons_container.feature);
			if (cons_container.CARGOS != null)
			{
				otpr_container.CARGOS = new List<OTPR_COLLECT_K_v1_9>();
				foreach (CONS_CARGO cons_cargo in cons_container.CARGOS)
				{
					OTPR_COLLECT_K_v1_9 collect = new OTPR_COLLECT_K_v1_9();
					otpr_container.CARGOS.Add((OTPR_COLLECT_K_v1_9)LoadCargo(cons_cargo, collect));
				}
			}
			if (cons_container.SEALS != null)
			{
				otpr_container.ZPUS = new List<OTPR_ZPU_K_v1_9>();
				foreach (CONS_SEAL cons_seal in cons_container.SEALS)
				{
					OTPR_ZPU_K_v1_9 otpr_zpu = new OTPR_ZPU_K_v1_9();
					otpr_container.ZPUS.Add((OTPR_ZPU_K_v1_9)Zpu2OTPRZpu(cons_seal, otpr_zpu));
				}
			}
			otpr_container.PAYS = ConsContainerPayments2OtprContainerPays(cons_container.PAYMENTS);
			return otpr_container;
		}

		private List<OTPR_PAY_K_v1_9> ConsContainerPayments2OtprContainerPays(List<CONS_PAYMENT> cons_pays)
		{
			if (cons_pays == null || cons_pays.Count == 0)
				return null;
			List<OTPR_PAY_K_v1_9> pays = new List<OTPR_PAY_K_v1_9>();
			foreach (CONS_PAYMENT cons_pay in cons_pays)
			{
				OTPR_PAY_v1_9 otpr_pay_v1_9 = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_9>(cons_pay.code, cons_pay.direction);
				if(otpr_pay_v1_9 == null)
					continue;
				OTPR_PAY_K_v1_9 pay = new OTPR_PAY_K_v1_9();
				pay.kod = otpr_pay_v1_9.kod;
				pay.podkod = otpr_pay_v1_9.podkod;
				pay.summa = ConsSum2OtprSum(cons_pay.sum);
				pays.Add(pay);
			}
			if (pays.Count == 0)
				return null;
			return pays;
		}

		/// <summary>
		/// Maps property and feature to one code. Property "2" gives "1" for any feature. Property
		/// "1" gives "2" for feature "0" and "4" for features "1" to "3". Property "0" gives "3"
		/// for feature "0" and "5" for features "1" to "3". Any other combination returns the
		/// property unchanged, e.g. "1" with feature "7" gives "1", and a null property gives null.
		/// </summary>
		private string GetOTPRContainerPrSobst(string cons_cont_property, string cons_cont_feature)
		{
			if (cons_cont_property == "2")
				return "1";
			// собственность = частная
			if (cons_cont_property == "1")
			{
				switch (cons_cont_feature)
				{
					case "0": { return "2"; }
					case "1": case "2": case "3": { return "4"; }
				}
			}
			// собственность = УЗ
			else if (cons_cont_property == "0")
			{
				switch (cons_cont_feature)
				{
					case "0": { return "3"; }
					case "1": case "2": case "3": { return "5"; }
				}
			}
			//  по стандарту значений собственности - этот вариант неправомерный
			return cons_cont_property;
		}

		/// <summary>
		/// Swaps "1" and "2", keeps "3", returns null for null and "2" for anything else.
		/// </summary>
		private string Speed2OTPRSpeed(string cons_speed)
		{
			if (cons_speed == null)
				return null;

			switch (cons_speed)
			{
				case "1": { return "2"; }
				case "2": { return "1"; }
				case "3": { return "3"; }
			}
			return "2";
		}

		/// <summary>
		/// Reverses Speed2OTPRSpeed for "1", "2" and "3" but maps unknown values to "1". So an
		/// unknown consignment speed comes back as "1" after a round trip, e.g. "7" becomes "2" and
		/// then "1".
		/// </summary>
		internal static string OTPRSpeed2ConsingnmentSpeed(string otpr_speed)
		{
			if (otpr_speed == null)
				return null;

			switch (otpr_speed)
			{
				case "1": { return "2"; }
				case "2": { return "1"; }
				case "3": { return "3"; }
			}
			return "1";
		}

		/// <summary>
		/// Appends one entry per comma-separated token of cons_schema_str to otpr_schemas, creating
		/// the list if needed. Entries are marked MANUAL or AUMOMATIC according to is_manual. A
		/// null string returns the list unchanged, possibly null. Tokens are not trimmed.
		/// </summary>
		private List<OTPR_SCHEMA_v1_9> GetOTPRSchema(string cons_schema_str, bool is_manual, List<OTPR_SCHEMA_v1_9> otpr_schemas)
		{
			if (cons_schema_str == null)
				return otpr_schemas; // No Action

			if (otpr_schemas == null)
				otpr_schemas = new List<OTPR_SCHEMA_v1_9>();

			string[] tokens = cons_schema_str.Split(new char[] { ',' });
			foreach (string sch in tokens)
			{
				OTPR_SCHEMA_v1_9 otpr_schema = new OTPR_SCHEMA_v1_9();
				otpr_schema.carry_sch = sch;
				otpr_schema.pr_sch = is_manual ? OTPR_SCHEMA_v1_9.KIND_PR_SHC.MANUAL.ToString("D") : OTPR_SCHEMA_v1_9.KIND_PR_SHC.AUMOMATIC.ToString("D");
				otpr_schemas.Add(otpr_schema);
			}
			if (otpr_schemas.Count > 0)
				return otpr_schemas;
			return null;
		}

		/// <summary>
		/// Returns the last two characters of s, e.g. "12345" gives "45". Strings of up to two
		/// characters come back unchanged, and null as null.
		/// </summary>
		private string GetTwoLastChars(string s)
		{
			if (s == null)
				return null;
			if (s.Length <= 2)
				return s;
			return s.Substring(s.Length - 2, 2);
		}

		/// <summary>
		/// Returns the excess of the arrival sum over the departure sum, both integer hundredth
		/// strings from ConsSum2OtprSum; null counts as 0. A zero or negative difference gives
		/// null: osum "100000" with sum_deliv "120050" gives "20050", and the values swapped give
		/// null.
		/// </summary>
		private string CalcSumPereb(string otpr_osum, string otpr_sum_deliv)
		{
			// priemka
			decimal d_otpr_osum = otpr_osum == null ? 0 : Convert.ToDecimal(otpr_osum);
			decimal d_otpr_sum_deliv = otpr_sum_deliv == null ? 0 : Convert.ToDecimal(otpr_sum_deliv);
			decimal perebor = d_otpr_sum_deliv - d_otpr_osum;
			if (perebor > 0)
				return perebor.ToString();
			return null;
		}

		/// <summary>
		/// Copies contact, bank and registry fields into a new client. type and CLIENT_LOC depend
		/// on the runtime type: CONS_SENDER gives SENDER plus representative_pib from fio, and
		/// CONS_RECIPIENT gives RECEPIENT. Any other CONS_CLIENT keeps type as the new object has
		/// it, so GetClient cannot find it by type.
		/// </summary>
		internal OTPR_CLIENT_v1_9 ToOtprClient_v1_9(CONS_CLIENT cons_client)
		{
			OTPR_CLIENT_v1_9 otpr_client = new OTPR_CLIENT_v1_9();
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

			if (cons_client is CONS_SENDER)
			{
				otpr_client.type = OTPR_CLIENT_TYPE.SENDER.ToString("D");
				CONS_SENDER sender = (CONS_SENDER)cons_client;
				otpr_client.representative_pib = sender.fio;
				otpr_client.CLIENT_LOC = ToOtprClientLoc_v1_9(sender.LOC);
			}
			else if (cons_client is CONS_RECIPIENT)
			{
				otpr_client.type = OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
				CONS_RECIPIENT recip = (CONS_RECIPIENT)cons_client;
				otpr_client.CLIENT_LOC = ToOtprClientLoc_v1_9(recip.LOC);
			}
			return otpr_client;
		}

		/// <summary>
		/// Copies lang, adress and name for each localisation entry; null or empty input gives
		/// null.
		/// </summary>
		private List<OTPR_CLIENT_LOC_v1_9> ToOtprClientLoc_v1_9(List<CONS_CLIENT_LOC> cons_locs)
		{
			if (cons_locs == null || cons_locs.Count == 0)
				return null;

			List<OTPR_CLIENT_LOC_v1_9> otpr_locs = new List<OTPR_CLIENT_LOC_v1_9>();
			foreach (CONS_CLIENT_LOC cons_loc in cons_locs)
			{
				OTPR_CLIENT_LOC_v1_9 loc = new OTPR_CLIENT_LOC_v1_9();
				loc.lang = cons_loc.lang;
				loc.adress = cons_loc.adress;
				loc.name = cons_loc.name;
				otpr_locs.Add(loc);
			}

			return otpr_locs;
		}

		/// <summary>
		/// Copies payer identity and contract fields. kod_adm comes from rw_id, which
		/// FindOtprUzPayer compares with the UZ id. type is the payer's direction string, or
		/// TRANSIT_PAYER when direction is null, and it decides which payer FindOtprPayer returns
		/// in ConsPayments2Otpr.
		/// </summary>
		private OTPR_PL_v1_9 ToOTPRPayer(CONS_PAYER cons_payer)
		{
			OTPR_PL_v1_9 otpr_payer = new OTPR_PL_v1_9();
			otpr_payer.carrier_kod = cons_payer.carrier_code;
			otpr_payer.carrier_name = cons_payer.carrier_name;
			otpr_payer.currency = cons_payer.currency;
			otpr_payer.date_carrier_dog = cons_payer.date_carrier_dog;
			otpr_payer.kod_adm = cons_payer.rw_id;
			otpr_payer.kod_plat = cons_payer.code;
			otpr_payer.num_carrier_dog = cons_payer.num_carrier_dog;
			otpr_payer.podkod_exp = cons_payer.subcode;
			otpr_payer.name_plat = cons_payer.name;
			otpr_payer.sector_num = cons_payer.sector_num;
			// Fo NOT PAY //
			otpr_payer.type = cons_payer.direction ?? OTPR_PL_v1_9.TYPE.TRANSIT_PAYER.ToString("D");

			if (cons_payer.LOCALIZATION != null && cons_payer.LOCALIZATION.Count > 0)
			{
				// LOCALIZATION is built only when the source has entries, so an empty source list
				// leaves it unset.
				otpr_payer.LOCALIZATION = new List<OTPR_PL_LOC_v1_9>();
				foreach (CONS_PAYER_LOC edit_in in cons_payer.LOCALIZATION)
				{
					OTPR_PL_LOC_v1_9 edit_out = new OTPR_PL_LOC_v1_9();
					edit_out.lang = edit_in.lang;
					edit_out.name = edit_in.name;
					edit_out.adress = edit_in.adress;
					otpr_payer.LOCALIZATION.Add(edit_out);
				}
			}

			return otpr_payer;
		}

		/// <summary>
		/// Separator shared by ConsSum2OtprSum calls: only '.' splits an amount, whatever the
		/// current culture.
		/// </summary>
		private static char[] g_cons_sum_separator = new char[] { '.' };
	}
}
