/*
 * Converts the consignment held in cons into a version 1.6 OTPR document. ToOTPR picks the OTPR
 * subclass from the requested change kind, or infers one from the consignment's timestamps and
 * sections. It then copies header fields and passes each section (category, text, routes, clients,
 * payers, payments, wagons, containers, marks, statements) to a private converter. Most converters
 * return null for absent input, so missing sections stay null in the result. Call order matters:
 * payers and pay type must exist before payments are assigned to them, and the shared TEXT block
 * is built in stages.
 */
using System;
using System.Collections.Generic;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
	/// <summary>
	/// Per-version converter: all mapping reads from the consignment in cons and from the
	/// _IsSMGS2015 flag. When that flag is set, railway administration codes are replaced by the
	/// last two characters of the matching SMGS code.
	/// </summary>
	public class Consignment2QualeNixDoc_v1_6 : BaseConsignment2QualeNixDoc
	{
		public Consignment2QualeNixDoc_v1_6() : base() {}

		// QualeNixDoc
		
		internal override Canonicals2.IOTPR ToOTPR (Canonicals2.QualeNixDocChangeKind? change_kind)
		{
			
			// A null kind means the caller left the choice open. The kind is then inferred by
			// AutoDetectLastDocumentState. That method only ever yields Uncredit, Review, Arrive,
			// Resend, Accept or Project, so the Foreign, Entered and Exited subclasses are reached
			// only when the caller passes that kind.
			if (change_kind == null)
			{
				change_kind = AutoDetectLastDocumentState();
			}
			
			Canonicals2.OTPR_v1_6 otpr;
			
			// Each listed kind maps to exactly one OTPR_v1_6 subclass; the rest of the method
			// fills the shared base fields the same way for all of them. Any enum value outside
			// these nine cases throws before any field is filled.
			switch (change_kind)
			{
			case Canonicals2.QualeNixDocChangeKind.Project:
				otpr = new Canonicals2.OTPR_As_ProjectDoc_v1_6();
				break;
			case Canonicals2.QualeNixDocChangeKind.Resend:
				otpr = new Canonicals2.OTPR_As_ResendDoc_v1_6();
				break;
			case Canonicals2.QualeNixDocChangeKind.Review:
				otpr = new Canonicals2.OTPR_As_ReviewedDoc_v1_6();
				break;
			case Canonicals2.QualeNixDocChangeKind.Arrive:
				otpr = new Canonicals2.OTPR_As_ArrivedDoc_v1_6();
				break;
			case Canonicals2.QualeNixDocChangeKind.Uncredit:
				otpr = new Canonicals2.OTPR_As_UncreditedDoc_v1_6();
				break;
			case Canonicals2.QualeNixDocChangeKind.Foreign:
				otpr = new Canonicals2.OTPR_As_ForeignDoc_v1_6();
				break;
			case Canonicals2.QualeNixDocChangeKind.Entered:
				otpr = new Canonicals2.OTPR_As_EnteredDoc_v1_6();
				break;
			case Canonicals2.QualeNixDocChangeKind.Exited:
				otpr = new Canonicals2.OTPR_As_ExitedDoc_v1_6();
				break;
			case Canonicals2.QualeNixDocChangeKind.Accept:
				otpr = new Canonicals2.OTPR_As_AcceptedDoc_v1_6();
				break;
			default:
				throw new Exception("Unknown kind of QualeNixDoc changes.");
			}
			
			otpr.nom_doc = cons.num;
			otpr.ser_doc = cons.seria;
			otpr.date_otpr = cons.set_time;
			otpr.date_vid = cons.credit_time;
			otpr.date_pr = cons.arrival_time;
			otpr.date_grpol = cons.message_time;
			otpr.date_finish = cons.finish_time;
			otpr.srok_end = cons.delivery_time;
			otpr.nom_book_pr = cons.arrival_book;
			
			// The arrival sum is taken from payment code "558" and falls back to code "556" only
			// when the first lookup converts to null. ConsSum2OtprSum turns the decimal string
			// into whole minor units, e.g. "1234.5" becomes "123450".
			otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("558", CONS_PAYMENT.DIRECTION.ARRIVAL));
			if (otpr.sum_deliv == null)
			{
				otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.ARRIVAL));
			}
			
			// Same two-code fallback as above, but for the departure side; the result feeds the
			// overpayment calculation below.
			otpr.osum = ConsSum2OtprSum(cons.GetPaymentSum("558", CONS_PAYMENT.DIRECTION.DEPARTURE));
			if (otpr.osum == null)
			{
				otpr.osum = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.DEPARTURE));
			}
			
			// The overpayment is computed only when a departure sum exists. CalcSumPereb returns
			// arrival minus departure when positive, else null. Example: osum "100000" and
			// sum_deliv "125000" give sum_pereb "25000"; equal sums leave it null.
			if (otpr.osum != null)
			{
				otpr.sum_pereb = CalcSumPereb(otpr.osum, otpr.sum_deliv);
			}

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
			// Sets priznak and vid from the category, and for one category from the container and
			// wagon counts; see ConsCategory2Otpr for the table.
			otpr = ConsCategory2Otpr(cons, otpr);

			// The transplan comes only from the route of kind CURRENT_ROUTE, not from the previous
			// one.
			otpr.trans_plan = GetTransplan(cons);
			// The three TEXT steps run in this order. CargoInfo2Otpr and Cons2OtprText each create
			// TEXT if needed and reset it to null when it ends up empty. ConsCashier2Otpr runs
			// after both, so the cashier name it writes cannot be discarded by those resets.
			otpr= CargoInfo2Otpr(cons.CARGO_INFO, otpr);
			otpr = Cons2OtprText(cons, otpr);
			otpr = ConsCashier2Otpr(cons.CASHIERS, otpr);
			otpr = ConsRoute2Otpr(cons.FROM_TO, otpr);
			// Stays null unless at least one pre-reissue series, number or date is set.
			otpr.REISSUE_INFO = ReissueInfo(cons);
			
			// The sender is added first, so it precedes any recipient in CLIENTS.
			if (cons.SENDER != null)
			{
				if (otpr.CLIENTS == null) otpr.CLIENTS = new List<Canonicals2.OTPR_CLIENT_v1_6>();
				otpr.CLIENTS.Add(ToOtprClient_v1_6(cons.SENDER));
			}
				
			// Recipient choice: the first client with direction BY_ARRIVAL wins and stops the
			// loop. Otherwise the last BY_DEPARTURE client seen is kept. Example: [departure A,
			// departure B] picks B, and [departure A, arrival C, departure D] picks C. Clients
			// with any other direction are ignored, and none is added if nothing matched.
			if (cons.RECIPIENT != null)
			{
				CONS_CLIENT recipient = null;
				
				foreach (CONS_CLIENT _recipient in cons.RECIPIENT)
				{
					if (_recipient.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D"))
					{
						recipient = _recipient;
						break;
					}
					else if (_recipient.direction == CONS_CLIENT.DIRECTION.BY_DEPARTURE.ToString("D"))
					{
						recipient = _recipient;
					}
				}
				
				if (recipient != null)
				{
					if (otpr.CLIENTS == null) otpr.CLIENTS = new List<Canonicals2.OTPR_CLIENT_v1_6>();
					otpr.CLIENTS.Add(ToOtprClient_v1_6(recipient));
				}
			}
			
			// Acts from removed wagons come first, followed by the consignment's own non-empty
			// acts.
			otpr.ACTS = GetConsActs();
			otpr.CARRIERS = GetOTPRCarriers();
			otpr.WAGONS = Wagons2OTPRWagons();
			otpr.CONTAINERS = Containers2OTPRContainers();
			otpr.PAC = Cons2OtprPac(cons);
			// PAYERS is built here, and type_pay is set on the next line. ConsPayments2Otpr
			// searches both, so these two steps must stay before it or every payment would find no
			// payer and be dropped.
			otpr.PAYERS = ConsPayers2OtprPayers(cons.PAYERS);
			otpr = ConsPayInfo2OtprTaks(cons.PAY_INFO, otpr);
			otpr = ConsPayments2Otpr(cons.PAYMENTS, cons.GU57S, otpr);
			otpr.SPEC_CONDS = ConsSpecialCond2Otpr(cons.SPECIAL_CONDS);
			otpr = ConsShtempel2Otpr(cons.SHTEMPELS, otpr);
			otpr.CIM_INFO = ConsCimInfo2Otpr(cons.CIM_INFO);
			// Runs after the sender and recipient were added. It reuses an existing recipient
			// client rather than adding a second one.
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
		/// Infers the document state from the consignment, checked in fixed precedence. credit_time
		/// or finish_time gives Uncredit; otherwise a cargo recipient gives Review; otherwise
		/// message_time gives Arrive; otherwise set_time gives Resend or Accept. Project is
		/// returned when none of these is set.
		/// </summary>
		private Canonicals2.QualeNixDocChangeKind AutoDetectLastDocumentState()
		{
			if (cons.credit_time != null || cons.finish_time != null)
			{
				return Canonicals2.QualeNixDocChangeKind.Uncredit;
			}
			else if (cons.CARGO_RECIPIENT != null)
			{
				return Canonicals2.QualeNixDocChangeKind.Review;
			}
			else if (cons.message_time != null)
			{
				return Canonicals2.QualeNixDocChangeKind.Arrive;
			}
			else if (cons.set_time != null)
			{
				// Resend needs more than one wagon and at least one marked removed ("1"). Example:
				// set_time set, wagons [kept, removed] gives Resend, while a single removed wagon
				// gives Accept because the count must exceed one.
				if (cons.WAGONS != null && cons.WAGONS.Count > 1)
				{
					foreach (CONS_WAGON wagon in cons.WAGONS)
					{
						if (wagon.is_removed == "1")
						{
							return Canonicals2.QualeNixDocChangeKind.Resend;
						}
					}
				}
				return Canonicals2.QualeNixDocChangeKind.Accept;
			}
			else
			{
				return Canonicals2.QualeNixDocChangeKind.Project;
			}
		}
		
		/// <summary>
		/// Builds the reissue block from the consignment's pre-reissue series, number and dispatch
		/// date. Only non-null values are written, and the block is returned only when IsEmpty says
		/// it holds something; otherwise null, so no empty REISSUE_INFO is emitted.
		/// </summary>
		private Canonicals2.OTPR_REISSUE_v1_6 ReissueInfo(CONSIGNMENT cons)
		{
			Canonicals2.OTPR_REISSUE_v1_6 reissue_info = new Canonicals2.OTPR_REISSUE_v1_6();
			
			if (cons.ser_before_recons != null) reissue_info.doc_seria = cons.ser_before_recons;
			if (cons.num_before_recons != null) reissue_info.doc_num = cons.num_before_recons;
			if (cons.set_time_before_recons != null) reissue_info.date_otpr = cons.set_time_before_recons;
			
			if (!reissue_info.IsEmpty())
			{
				return reissue_info;
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Null input gives null output; otherwise a field-by-field copy of the refusal act, with
		/// act_num going to act_nom and fio to pib.
		/// </summary>
		private Canonicals2.OTPR_REFUSE_EPD_v1_6 RefuseEPD2Otpr(CONS_REFUSE_EPD cons_refuse_epd)
		{
			if (cons_refuse_epd == null) return null;
			Canonicals2.OTPR_REFUSE_EPD_v1_6 refuse_epd = new Canonicals2.OTPR_REFUSE_EPD_v1_6();
			refuse_epd.act_date = cons_refuse_epd.act_date;
			refuse_epd.act_nom = cons_refuse_epd.act_num;
			refuse_epd.esr = cons_refuse_epd.esr;
			refuse_epd.info = cons_refuse_epd.info;
			refuse_epd.pib = cons_refuse_epd.fio;
			refuse_epd.rang = cons_refuse_epd.rang;
			return refuse_epd;
		}
		
		/// <summary>
		/// Merges synthetic acts from removed wagons with the consignment's explicit acts. The list
		/// is created lazily, so the result is null when neither source contributes, and acts that
		/// IsEmpty reports empty are skipped.
		/// </summary>
		private List<Canonicals2.OTPR_ACT_v1_6> GetConsActs()
		{
			List<Canonicals2.OTPR_ACT_v1_6> otpr_acts = Wagons2Acts(); // могут быть созданы акты по признаку отцепки вагона
			
			if (cons.ACTS != null)
			{
				foreach (CONS_ACT cons_act in cons.ACTS)
				{
					if (!cons_act.IsEmpty())
					{
						Canonicals2.OTPR_ACT_v1_6 otpr_act = ConsAct2OtprAct(cons_act);
						
						if (otpr_acts == null) otpr_acts = new List<Canonicals2.OTPR_ACT_v1_6>();
						otpr_acts.Add(otpr_act);
					}
				}
			}
			
			return otpr_acts;
		}
		
		/// <summary>
		/// Copies one consignment act. The act type code is translated to a word, and the remaining
		/// fields are renamed one to one.
		/// </summary>
		private Canonicals2.OTPR_ACT_v1_6 ConsAct2OtprAct (CONS_ACT cons_act)
		{
			Canonicals2.OTPR_ACT_v1_6 otpr_act = new Canonicals2.OTPR_ACT_v1_6();
			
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
			
			// Type "0" becomes "common" and "1" becomes "commercial". Null or any other code
			// leaves otpr_act.type as the new object left it.
			if (cons_act.type != null)
			{
				switch (cons_act.type)
				{
				case "0":
					otpr_act.type = "common";
					break;
				case "1":
					otpr_act.type = "commercial";
					break;
				}
			}
			
			return otpr_act;
		}
		
		/// <summary>
		/// Null CARRIERS gives null, but a carriers list whose entries are all empty gives an empty
		/// list, not null. The frontier-mark, pass-mark and prolongation converters below follow
		/// the same rule.
		/// </summary>
		private List<Canonicals2.OTPR_CARRIER_v1_6> GetOTPRCarriers()
		{
			if (cons.CARRIERS == null) return null;
			
			List<Canonicals2.OTPR_CARRIER_v1_6> otpr_carriers = new List<Canonicals2.OTPR_CARRIER_v1_6>();
			
			foreach (CONS_CARRIER cons_carrier in cons.CARRIERS)
			{
				if (!cons_carrier.IsEmpty())
				{
					Canonicals2.OTPR_CARRIER_v1_6 otpr_carrier = ConsCarrier2OtprCarrier(cons_carrier);
					otpr_carriers.Add(otpr_carrier);
				}
			}
			
			return otpr_carriers;
		}
		
		/// <summary>
		/// Plain copy of one carrier. The rw_smgs_in and rw_smgs_out codes go to zd_kod_in and
		/// zd_kod_out, and code goes to kod.
		/// </summary>
		private Canonicals2.OTPR_CARRIER_v1_6 ConsCarrier2OtprCarrier(CONS_CARRIER cons_carrier)
		{
			Canonicals2.OTPR_CARRIER_v1_6 otpr_carrier = new Canonicals2.OTPR_CARRIER_v1_6();
			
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
		/// Same pattern as the carriers: null when the consignment has no frontier marks, otherwise
		/// one entry per mark that IsEmpty does not reject.
		/// </summary>
		private List<Canonicals2.OTPR_FRONTIER_MARK_v1_6> GetOTPRFrontier_marks()
		{
			if (cons.FRONTIER_MARKS == null) return null;
			
			List<Canonicals2.OTPR_FRONTIER_MARK_v1_6> otpr_frontier_marks = new List<Canonicals2.OTPR_FRONTIER_MARK_v1_6>();
			
			foreach (CONS_FRONTIER_MARK cons_frontier_mark in cons.FRONTIER_MARKS)
			{
				if (!cons_frontier_mark.IsEmpty())
				{
					Canonicals2.OTPR_FRONTIER_MARK_v1_6 otpr_frontier_mark = ConsFrontier_mark2OtprFrontier_mark(cons_frontier_mark);
					otpr_frontier_marks.Add(otpr_frontier_mark);
				}
			}
			
			return otpr_frontier_marks;
		}
		
		/// <summary>
		/// Copies one border-crossing mark; rw_smgs goes to zd_kod and carrier_code to carrier_kod.
		/// </summary>
		private Canonicals2.OTPR_FRONTIER_MARK_v1_6 ConsFrontier_mark2OtprFrontier_mark(CONS_FRONTIER_MARK cons_frontier_mark)
		{
			Canonicals2.OTPR_FRONTIER_MARK_v1_6 otpr_frontier_mark = new Canonicals2.OTPR_FRONTIER_MARK_v1_6();
			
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
		/// Null when there are no pass marks; otherwise one entry per non-empty mark, possibly an
		/// empty list.
		/// </summary>
		private List<Canonicals2.OTPR_PASS_MARK_v1_6> GetOTPRPass_marks()
		{
			if (cons.PASS_MARKS == null) return null;
			
			List<Canonicals2.OTPR_PASS_MARK_v1_6> otpr_pass_marks = new List<Canonicals2.OTPR_PASS_MARK_v1_6>();
			
			foreach (CONS_PASS_MARK cons_pass_mark in cons.PASS_MARKS)
			{
				if (!cons_pass_mark.IsEmpty())
				{
					Canonicals2.OTPR_PASS_MARK_v1_6 otpr_pass_mark = ConsPass_mark2OtprPass_mark(cons_pass_mark);
					otpr_pass_marks.Add(otpr_pass_mark);
				}
			}
			
			return otpr_pass_marks;
		}
		
		/// <summary>
		/// Copies one pass mark, with the same renaming of carrier and SMGS codes as the frontier
		/// marks.
		/// </summary>
		private Canonicals2.OTPR_PASS_MARK_v1_6 ConsPass_mark2OtprPass_mark (CONS_PASS_MARK cons_pass_mark)
		{
			Canonicals2.OTPR_PASS_MARK_v1_6 otpr_pass_mark = new Canonicals2.OTPR_PASS_MARK_v1_6();
			
			otpr_pass_mark.carrier_kod = cons_pass_mark.carrier_code;
			otpr_pass_mark.carrier_name = cons_pass_mark.carrier_name;
			otpr_pass_mark.esr = cons_pass_mark.esr;
			otpr_pass_mark.esr_name = cons_pass_mark.esr_name;
			otpr_pass_mark.pass_date = cons_pass_mark.pass_date;
			otpr_pass_mark.zd_kod = cons_pass_mark.rw_smgs;
			
			return otpr_pass_mark;
		}
		
		/// <summary>
		/// Null when there are no prolongations; otherwise one entry per non-empty prolongation.
		/// </summary>
		private List<Canonicals2.OTPR_PROLONGATION_v1_6> GetOTPRProlongations ()
		{
			if (cons.PROLONGATIONS == null) return null;
			
			List<Canonicals2.OTPR_PROLONGATION_v1_6> otpr_prolongations = new List<Canonicals2.OTPR_PROLONGATION_v1_6>();
			
			foreach (CONS_PROLONGATION cons_prolongation in cons.PROLONGATIONS)
			{
				if (!cons_prolongation.IsEmpty())
				{
					Canonicals2.OTPR_PROLONGATION_v1_6 otpr_prolongation = ConsProlongation2OtprProlongation(cons_prolongation);
					otpr_prolongations.Add(otpr_prolongation);
				}
			}
			
			return otpr_prolongations;
		}
		
		/// <summary>
		/// The delay period maps date_from to date_start_delay and date_to to date_end_delay, and
		/// the prolongation's code becomes reason.
		/// </summary>
		private Canonicals2.OTPR_PROLONGATION_v1_6 ConsProlongation2OtprProlongation (CONS_PROLONGATION cons_prolongation)
		{
			Canonicals2.OTPR_PROLONGATION_v1_6 otpr_prolongation = new Canonicals2.OTPR_PROLONGATION_v1_6();
			
			otpr_prolongation.carrier_kod = cons_prolongation.carrier_code;
			otpr_prolongation.carrier_name = cons_prolongation.carrier_name;
			otpr_prolongation.date_end_delay = cons_prolongation.date_to;
			otpr_prolongation.date_start_delay = cons_prolongation.date_from;
			otpr_prolongation.esr = cons_prolongation.esr;
			otpr_prolongation.esr_name = cons_prolongation.esr_name;
			otpr_prolongation.reason = cons_prolongation.code;
			otpr_prolongation.zd_kod = cons_prolongation.rw_smgs;
			
			return otpr_prolongation;
		}
		
		/// <summary>
		/// When the category equals the numeric form of no_work_park, priznak becomes "1" and vid
		/// is derived from the counts. Containers are checked before wagons: one container gives
		/// container, and more than one gives container_route or container_group depending on
		/// whether route_num is set. Otherwise more than one wagon gives route or wagon_group the
		/// same way, and anything else gives wagon.
		/// </summary>
		private Canonicals2.OTPR_v1_6 ConsCategory2Otpr(CONSIGNMENT cons, Canonicals2.OTPR_v1_6 otpr)
		{
			// ToString("D") renders the enum as its numeric value, so categories are compared and
			// stored as digit strings. Example: no_work_park with no containers, three wagons and
			// no route_num gives vid wagon_group.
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
				// For every other category, vid is the category as given and priznak is cleared.
				otpr.priznak = null;
				otpr.vid = cons.category;
			}
			
			return otpr;
		}
		
		/// <summary>
		/// Distributes consignment payments onto the payer entries already in otpr.PAYERS. Each
		/// payment code and direction is resolved through PaysDB, and codes it does not know (null)
		/// are skipped. Null cons_payments leaves otpr unchanged.
		/// </summary>
		private Canonicals2.OTPR_v1_6 ConsPayments2Otpr(List<CONS_PAYMENT> cons_payments, List<CONS_GU57> cons_gu57s, Canonicals2.OTPR_v1_6 otpr)
		{
			if (cons_payments == null) return otpr;
			
			Canonicals2.OTPR_PL_v1_6 uz_otpr_payer = FindOtprPayer(otpr, Canonicals2.OTPR_PL_v1_6.TYPE.DEPARTURE_PAYER);
			Canonicals2.OTPR_PL_v1_6 uz_ant_payer = FindOtprPayer(otpr, Canonicals2.OTPR_PL_v1_6.TYPE.ARRIVAL_PAYER);
			// The UZ payer is found only when type_pay matches the UZ pay type. When it exists it
			// takes over distribution completely: arrival payments are added to it with their sum
			// only, and departure payments are not added anywhere.
			Canonicals2.OTPR_PL_v1_6 uz_dep_payer = FindOtprUzPayer (otpr, true);
			
			foreach (CONS_PAYMENT cons_pay in cons_payments)
			{
				Canonicals2.OTPR_PAY_v1_6 otpr_pay = PaysDB.ConsPayKod2OtprPay<Canonicals2.OTPR_PAY_v1_6>(cons_pay.code, cons_pay.direction);
				
				if (otpr_pay != null)
				{
					if (uz_dep_payer != null)
					{
						if (cons_pay.direction == CONS_PAYMENT.DIRECTION.ARRIVAL.ToString("D"))
						{
							otpr_pay.summa = ConsSum2OtprSum(cons_pay.sum);
							uz_dep_payer.AddPay (otpr_pay);
						}
					}
					else
					{
						// Only cash payments look for a matching GU57 record, by the same code and
						// direction, to supply a receipt number and series.
						if (cons_pay.money_type == CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D"))
						{
							CONS_GU57 cons_gu57 = FindGU57(cons_gu57s, cons_pay.code, cons_pay.direction);
							if (cons_gu57 != null)
							{
								otpr_pay.nom_doc = cons_gu57.num;
								otpr_pay.ser_doc = cons_gu57.series;
							}
						}
						
						// A payment is kept only if the PaysDB result has a kod or a receipt
						// number was found. A missing currency is filled with "980". pr_avt is
						// MANUAL only when hand_mode equals the MANUAL value, so null or other
						// modes count as automatic.
						if (otpr_pay.kod != null || otpr_pay.nom_doc != null)
						{
							otpr_pay.summa = ConsSum2OtprSum(cons_pay.sum);
							otpr_pay.currency = cons_pay.currency;
							if (otpr_pay.currency == null) otpr_pay.currency = "980";
							otpr_pay.stn = cons_pay.stn;
							otpr_pay.date = cons_pay.date;
							otpr_pay.pr_avt = cons_pay.hand_mode == CONS_PAYMENT.HAND_MODE.MANUAL.ToString("D") ? Canonicals2.OTPR_PAY_v1_6.PR_AVT.MANUAL.ToString("D") : Canonicals2.OTPR_PAY_v1_6.PR_AVT.AUTOMATIC.ToString("D");
							
							// Departure payments go to the departure payer and arrival payments to
							// the arrival payer. A payment is dropped when the matching payer is
							// missing or its direction is neither value.
							if (cons_pay.direction == CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D"))
							{
								if (uz_otpr_payer != null) uz_otpr_payer.AddPay(otpr_pay);
							}
							else if (cons_pay.direction == CONS_PAYMENT.DIRECTION.ARRIVAL.ToString("D"))
							{
								if (uz_ant_payer != null) uz_ant_payer.AddPay(otpr_pay);
							}
						}
					}
				}
			}
			
			return otpr;
		}
		
		/// <summary>
		/// Returns the first payer whose kod_adm equals the UZ railway code. With check_pay_type
		/// true it returns null unless otpr.type_pay is the UZ pay type, which is why
		/// ConsPayInfo2OtprTaks must run first.
		/// </summary>
		private Canonicals2.OTPR_PL_v1_6 FindOtprUzPayer (Canonicals2.OTPR_v1_6 otpr, bool check_pay_type)
		{
			if (otpr.PAYERS == null) return null;
			
			if (check_pay_type && otpr.type_pay != CONS_PAY_INFO.PAY_TYPE.UZ.ToString("D"))
			{
				return null;
			}
			
			string uz = CONSIGNMENT.RAILWAY.UZ.ToString("D");
			
			foreach (Canonicals2.OTPR_PL_v1_6 otpr_payer in otpr.PAYERS)
			{
				if (otpr_payer.kod_adm == uz) return otpr_payer;
			}
			
			return null;
		}
		
		/// <summary>
		/// Returns the first payer whose type equals the numeric form of the requested TYPE, or
		/// null. Payer types are set in ToOTPRPayer.
		/// </summary>
		private Canonicals2.OTPR_PL_v1_6 FindOtprPayer(Canonicals2.OTPR_v1_6 otpr, Canonicals2.OTPR_PL_v1_6.TYPE type)
		{
			if (otpr.PAYERS == null) return null;
			
			string s_type = type.ToString("D");
			
			foreach (Canonicals2.OTPR_PL_v1_6 otpr_payer in otpr.PAYERS)
			{
				if (otpr_payer.type == s_type)
				{
					return otpr_payer;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Returns the first GU57 record matching both code and direction, or null when there are
		/// no records or the code is null.
		/// </summary>
		private CONS_GU57 FindGU57(List<CONS_GU57> cons_gu57s, string payment_code, string payment_direction)
		{
			if (cons_gu57s == null || payment_code == null) return null;
			
			foreach (CONS_GU57 cons_gu57 in cons_gu57s)
			{
				if (cons_gu57.code == payment_code && cons_gu57.direction == payment_direction) return cons_gu57;
			}
			
			return null;
		}
		
		/// <summary>
		/// Converts a decimal amount string into a string of whole minor units by joining the
		/// integer part with exactly two fraction digits. Examples: "12" gives "1200", "12." gives
		/// "1200", "12.5" gives "1250", and "12.345" gives "1234", because extra digits are cut,
		/// not rounded. Only the first two parts are used, so "12.3.4" gives "1230". Null gives
		/// null.
		/// </summary>
		public static string ConsSum2OtprSum(string cons_sum)
		{
			if (cons_sum == null)
			{
				return null;
			}
			
			string[] cons_amount_parts = cons_sum.Split(g_cons_sum_separator);
			
			// No separator found: the whole string is treated as the integer part and "00" is
			// appended.
			if (cons_amount_parts.Length <= 1)
			{
				return (cons_sum + "00");
			}
			else if (cons_amount_parts[1].Length == 0)
			{
				cons_amount_parts[1] = "00";
			}
			else if(cons_amount_parts[1].Length == 1)
			{
				cons_amount_parts[1] += "0";
			}
			
			string otpr_sum = cons_amount_parts[0] + cons_amount_parts[1].Substring(0,2);
			return otpr_sum;
		}
		
		/// <summary>
		/// Reads the transplan of the CURRENT_ROUTE route. Null when the consignment has no routes
		/// or no route of that kind.
		/// </summary>
		private string GetTransplan(CONSIGNMENT cons)
		{
			if (cons.FROM_TO == null) return null;
			CONS_FROM_TO current_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
			if (current_route != null) return current_route.transplan;
			return null;
		}
		
		/// <summary>
		/// Copies pay information into the header, the schema list and the TAKS list. Null input
		/// leaves otpr untouched, which also leaves type_pay null, so FindOtprUzPayer then finds no
		/// UZ payer.
		/// </summary>
		private Canonicals2.OTPR_v1_6 ConsPayInfo2OtprTaks(CONS_PAY_INFO cons_pay_info, Canonicals2.OTPR_v1_6 otpr)
		{
			if (cons_pay_info == null) return otpr;
			
			otpr.type_pay = cons.PAY_INFO.pay_type;
			
			// A non-empty manual distance wins and sets pr_distance to "1". Otherwise the
			// automatic distance is used and pr_distance is left as it was.
			if (cons.PAY_INFO.hand_distance != null && cons.PAY_INFO.hand_distance.Length > 0)
			{
				otpr.pr_distance = "1";
				otpr.distance_way = cons.PAY_INFO.hand_distance;
			}
			else
			{
				otpr.distance_way = cons.PAY_INFO.distance;
			}
			
			// The manual schemas are added first, then the automatic ones are appended to the same
			// list.
			otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.hand_carry_sch, true, otpr.SCHEMA);
			otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.carry_sch, false, otpr.SCHEMA);
			
			// TAKS gets one entry per non-null value, in fixed order: coefficient (automatic),
			// manual coefficient, hilo coefficient (automatic, type 3), manual hilo coefficient,
			// tariff code (automatic) and manual tariff code. Example: only coeff and
			// hand_tariff_code set gives two entries, an automatic coefficient then a manual
			// exception tariff.
			if (cons.PAY_INFO.coeff != null || cons.PAY_INFO.hand_coeff != null
				|| cons.PAY_INFO.coeff_hilo != null || cons.PAY_INFO.hand_coeff_hilo != null
				|| cons.PAY_INFO.tariff_code != null || cons.PAY_INFO.hand_tariff_code != null)
			{
				List<Canonicals2.OTPR_TAKS_v1_6> otpr_takss = new List<Canonicals2.OTPR_TAKS_v1_6>();
				
				if (cons.PAY_INFO.coeff != null)
				{
					Canonicals2.OTPR_TAKS_v1_6 otpr_taks = new Canonicals2.OTPR_TAKS_v1_6();
					otpr_taks.coeff_value = cons.PAY_INFO.coeff;
					otpr_taks.coeff_mode = Canonicals2.OTPR_TAKS_v1_6.COEFF_MODE.AUTOMATIC.ToString("D");
					otpr_takss.Add(otpr_taks);
				}
				
				if (cons.PAY_INFO.hand_coeff != null)
				{
					Canonicals2.OTPR_TAKS_v1_6 otpr_taks = new Canonicals2.OTPR_TAKS_v1_6();
					otpr_taks.coeff_value = cons.PAY_INFO.hand_coeff;
					otpr_taks.coeff_mode = Canonicals2.OTPR_TAKS_v1_6.COEFF_MODE.MANUAL.ToString("D");
					otpr_takss.Add(otpr_taks);
				}
				
				if (cons.PAY_INFO.coeff_hilo != null)
				{
					Canonicals2.OTPR_TAKS_v1_6 otpr_taks = new Canonicals2.OTPR_TAKS_v1_6();
					otpr_taks.coeff_value = cons.PAY_INFO.coeff_hilo;
					otpr_taks.coeff_mode = Canonicals2.OTPR_TAKS_v1_6.COEFF_MODE.AUTOMATIC.ToString("D");
					otpr_taks.coeff_type = Canonicals2.OTPR_TAKS_v1_6.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D");
					otpr_takss.Add(otpr_taks);
				}
				
				if (cons.PAY_INFO.hand_coeff_hilo != null)
				{
					Canonicals2.OTPR_TAKS_v1_6 otpr_taks = new Canonicals2.OTPR_TAKS_v1_6();
					otpr_taks.coeff_value = cons.PAY_INFO.hand_coeff_hilo;
					otpr_taks.coeff_mode = Canonicals2.OTPR_TAKS_v1_6.COEFF_MODE.MANUAL.ToString("D");
					otpr_taks.coeff_type = Canonicals2.OTPR_TAKS_v1_6.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D");
					otpr_takss.Add(otpr_taks);
				}
				
				if (cons.PAY_INFO.tariff_code != null)
				{
					Canonicals2.OTPR_TAKS_v1_6 otpr_taks = new Canonicals2.OTPR_TAKS_v1_6();
					otpr_taks.iskl_tar = cons.PAY_INFO.tariff_code;
					otpr_taks.iskl_mode = Canonicals2.OTPR_TAKS_v1_6.ISKL_MODE.AUTOMATIC.ToString("D");
					otpr_takss.Add(otpr_taks);
				}
				
				if (cons.PAY_INFO.hand_tariff_code != null)
				{
					Canonicals2.OTPR_TAKS_v1_6 otpr_taks = new Canonicals2.OTPR_TAKS_v1_6();
					otpr_taks.iskl_tar = cons.PAY_INFO.hand_tariff_code;
					otpr_taks.iskl_mode = Canonicals2.OTPR_TAKS_v1_6.ISKL_MODE.MANUAL.ToString("D");
					otpr_takss.Add(otpr_taks);
				}
				
				if (otpr_takss.Count > 0) otpr.TAKS = otpr_takss;
			}
			
			return otpr;
		}
		
		/// <summary>
		/// Builds the packaging block from the cargo place weights and the total place count.
		/// Returns null when IsEmpty says nothing was filled.
		/// </summary>
		private Canonicals2.OTPR_PAC_v1_6 Cons2OtprPac(CONSIGNMENT cons)
		{
			Canonicals2.OTPR_PAC_v1_6 otpr_pac = new Canonicals2.OTPR_PAC_v1_6();
			
			if (cons.CARGO_INFO != null)
			{
				otpr_pac.weight_place_br = cons.CARGO_INFO.place_brutto;
				otpr_pac.weight_place_net = cons.CARGO_INFO.place_netto;
			}
			
			// Places are summed over the cargos of every wagon, and container cargos are not
			// counted. Example: one wagon with cargo places "3" and "2" and a second with "5"
			// gives kol_pac "10". A total of zero leaves kol_pac unset.
			int total_places = 0;
			
			if (cons.WAGONS != null)
			{
				foreach (CONS_WAGON cons_wagon in cons.WAGONS)
				{
					total_places += TotalPlaces(cons_wagon.CARGOS);
				}
			}
			
			if (total_places > 0)
			{
				otpr_pac.kol_pac = System.Convert.ToString(total_places);
			}
			
			if (otpr_pac.IsEmpty())
			{
				return null;
			}
			else
			{
				return otpr_pac;
			}
		}
		
		/// <summary>
		/// Sums the places field of each cargo, skipping null ones. Convert.ToInt32 throws
		/// FormatException on a non-numeric string, which aborts the whole conversion.
		/// </summary>
		private Int32 TotalPlaces(List<CONS_CARGO> cons_cargos)
		{
			if (cons_cargos == null) return 0;
			
			Int32 total_places = 0;
			
			foreach (CONS_CARGO cons_cargo in cons_cargos)
			{
				if (cons_cargo.places != null)
				{
					total_places += System.Convert.ToInt32(cons_cargo.places);
				}
			}
			
			return total_places;
		}
		
		/// <summary>
		/// Null or empty input gives null. Otherwise there is one entry per condition, built from
		/// its code and both parameter texts.
		/// </summary>
		private List<Canonicals2.OTPR_COMMERCIAL_CONDITION_v1_6> ConsCommercialConds2Otpr(List<CONS_COMMERCIAL_CONDITION> cons_conds)
		{
			if (cons_conds == null || cons_conds.Count == 0)
			{
				return null;
			}
			
			List<Canonicals2.OTPR_COMMERCIAL_CONDITION_v1_6> otpr_conds = new List<Canonicals2.OTPR_COMMERCIAL_CONDITION_v1_6>();
			foreach (CONS_COMMERCIAL_CONDITION cons_cond in cons_conds)
			{
				otpr_conds.Add(new Canonicals2.OTPR_COMMERCIAL_CONDITION_v1_6(cons_cond.code, cons_cond.param, cons_cond.param_de));
			}
			
			return otpr_conds;
		}
		
		/// <summary>
		/// Same shape as the commercial conditions: null for null or empty input, otherwise code,
		/// param and param_de per statement.
		/// </summary>
		private List<Canonicals2.OTPR_SENDER_STATMENT_v1_6> ConsSenderStatments2Otpr(List<CONS_SENDER_STATEMENT> cons_statments)
		{
			if (cons_statments == null || cons_statments.Count == 0)
			{
				return null;
			}
			
			List<Canonicals2.OTPR_SENDER_STATMENT_v1_6> otpr_statments = new List<Canonicals2.OTPR_SENDER_STATMENT_v1_6>();
			foreach (CONS_SENDER_STATEMENT cons_statment in cons_statments)
			{
				otpr_statments.Add(new Canonicals2.OTPR_SENDER_STATMENT_v1_6(cons_statment.code, cons_statment.param, cons_statment.param_de));
			}
			
			return otpr_statments;
		}
		
		/// <summary>
		/// Null for null or empty input. Each sender document passes its id, description, SMGS code
		/// and copy count to the constructor; the four middle arguments are left null.
		/// </summary>
		private List<Canonicals2.OTPR_SENDER_DOC_v1_6> ConsSenderDocs2Otpr(List<CONS_SENDER_DOC> cons_sender_docs)
		{
			if (cons_sender_docs == null || cons_sender_docs.Count == 0)
			{
				return null;
			}
			
			List<Canonicals2.OTPR_SENDER_DOC_v1_6> otpr_sender_docs = new List<Canonicals2.OTPR_SENDER_DOC_v1_6>();
			foreach (CONS_SENDER_DOC cons_sender_doc in cons_sender_docs)
			{
				otpr_sender_docs.Add(new Canonicals2.OTPR_SENDER_DOC_v1_6(cons_sender_doc.id, cons_sender_doc.description, null, null, null, null, cons_sender_doc.rw_smgs, cons_sender_doc.doc_count));
			}
			
			return otpr_sender_docs;
		}
		
		/// <summary>
		/// Returns null when the consignment has no special conditions. Otherwise each condition
		/// gives one entry with its code, value and scrap-metal name, owner and code.
		/// </summary>
		private List<Canonicals2.OTPR_SPEC_COND_v1_6> ConsSpecialCond2Otpr(List<CONS_SPECIAL_COND> cons_special_conds)
		{
			if (cons.SPECIAL_CONDS == null || cons.SPECIAL_CONDS.Count == 0)
			{
				return null;
			}
			
			List<Canonicals2.OTPR_SPEC_COND_v1_6> otpr_special_conds = new List<Canonicals2.OTPR_SPEC_COND_v1_6>();
			foreach (CONS_SPECIAL_COND cons_scrap_cond in cons_special_conds)
			{
				otpr_special_conds.Add(new Canonicals2.OTPR_SPEC_COND_v1_6(cons_scrap_cond.code, cons_scrap_cond.val, cons_scrap_cond.scrap_metal_name, cons_scrap_cond.scrap_metal_owner, cons_scrap_cond.scrap_metal_code));
			}
			
			return otpr_special_conds;
		}
		
		/// <summary>
		/// Null for null or empty input; otherwise a copy of code, param and param_de per railway
		/// statement.
		/// </summary>
		private List<Canonicals2.OTPR_RW_STATMENT_v1_6> ConsRWStatments2Otpr(List<CONS_RW_STATMENT> cons_statments)
		{
			if (cons_statments == null || cons_statments.Count == 0)
			{
				return null;
			}
			
			List<Canonicals2.OTPR_RW_STATMENT_v1_6> otpr_rw_statments = new List<Canonicals2.OTPR_RW_STATMENT_v1_6>();
			foreach (CONS_RW_STATMENT cons_rw_statment in cons_statments)
			{
				Canonicals2.OTPR_RW_STATMENT_v1_6 otpr_rw_statment = new Canonicals2.OTPR_RW_STATMENT_v1_6();
				otpr_rw_statment.code = cons_rw_statment.code;
				otpr_rw_statment.param = cons_rw_statment.param;
				otpr_rw_statment.param_de = cons_rw_statment.param_de;
				otpr_rw_statments.Add(otpr_rw_statment);
			}
			
			return otpr_rw_statments;
		}
		
		/// <summary>
		/// One payer entry per consignment payer with no filtering, or null when there are none.
		/// Each entry's type comes from the payer direction, defaulting to transit.
		/// </summary>
		private List<Canonicals2.OTPR_PL_v1_6> ConsPayers2OtprPayers(List<CONS_PAYER> cons_payers)
		{
			if (cons.PAYERS == null) return null;
			
			List<Canonicals2.OTPR_PL_v1_6> otpr_payers = new List<Canonicals2.OTPR_PL_v1_6>();
			
			foreach (CONS_PAYER cons_payer in cons.PAYERS)
			{
				Canonicals2.OTPR_PL_v1_6 otpr_payer = ToOTPRPayer(cons_payer);
				otpr_payers.Add(otpr_payer);
			}
			
			return otpr_payers;
		}
		
		/// <summary>
		/// Builds one route entry, with route_index supplied by the caller as the number of routes
		/// already in otpr. Localized names are copied only when present, and joints come from
		/// CreateJointsFromConsJoints.
		/// </summary>
		private Canonicals2.OTPR_ROUTE_v1_6 ConsFromTo2OtrpRoute(CONS_FROM_TO cons_route, string route_index)
		{
			if (cons_route == null) return null;
			
			Canonicals2.OTPR_ROUTE_v1_6 otpr_route = new Canonicals2.OTPR_ROUTE_v1_6();
			
			otpr_route.index = route_index;
			otpr_route.stn_from = cons_route.stn_from;
			otpr_route.name_from = cons_route.name_from;
			otpr_route.rw_from = cons_route.rw_from;
			otpr_route.stn_to = cons_route.stn_to;
			otpr_route.name_to = cons_route.name_to;
			otpr_route.rw_to = cons_route.rw_to;
			otpr_route.zd_otpr = cons_route.rw_smgs_from;
			otpr_route.zd_nazn = cons_route.rw_smgs_to;

			if (cons_route.FROM_TO_LOC != null)
			{
				otpr_route.LOCALIZATION = new Canonicals2.OTPR_ROUTE_LOC_v1_6();
				otpr_route.LOCALIZATION.lang = cons_route.FROM_TO_LOC.lang;
				otpr_route.LOCALIZATION.name_from = cons_route.FROM_TO_LOC.name_from;
				otpr_route.LOCALIZATION.name_to = cons_route.FROM_TO_LOC.name_to;
			}
			
			otpr_route.JOINTS = CreateJointsFromConsJoints(cons_route.JOINTS);

			return otpr_route;
		}
		
		/// <summary>
		/// Null or empty joint lists give null. Each joint is added to the list first and then
		/// filled, so its fields are the same object the list holds.
		/// </summary>
		private List<Canonicals2.OTPR_JOINT_v1_6> CreateJointsFromConsJoints(List<CONS_JOINT> cons_joints)
		{
			if (cons_joints == null || cons_joints.Count == 0) return null;
			
			List<Canonicals2.OTPR_JOINT_v1_6> otpr_joints = new List<Canonicals2.OTPR_JOINT_v1_6>();
			
			foreach (CONS_JOINT cons_joint in cons_joints)
			{
				Canonicals2.OTPR_JOINT_v1_6 otpr_joint = new Canonicals2.OTPR_JOINT_v1_6();
				otpr_joints.Add(otpr_joint);

				otpr_joint.cross_time = cons_joint.cross_time;
				otpr_joint.direction = cons_joint.direction;
				otpr_joint.admin = cons_joint.rw_id;
				otpr_joint.port_name = cons_joint.port_name;
				otpr_joint.zd_kod = cons_joint.rw_smgs;
				otpr_joint.stn = cons_joint.stn;
				otpr_joint.stn_name = cons_joint.name;
				
				// With the SMGS2015 flag, admin is replaced by the last two characters of the
				// joint's SMGS code. Example: "ABCD" gives "CD".
				if (_IsSMGS2015)
				{
					otpr_joint.admin = GetTwoLastChars(otpr_joint.zd_kod);
				}
				
				if (cons_joint.LOCALIZATION != null)
				{
					otpr_joint.LOCALIZATION = new Canonicals2.OTPR_JOINT_LOC_v1_6();
					otpr_joint.LOCALIZATION.lang = cons_joint.LOCALIZATION.lang;
					otpr_joint.LOCALIZATION.stn_name = cons_joint.LOCALIZATION.name;
				}
			}
			
			return otpr_joints;
		}
		
		/// <summary>
		/// Counts routes already in otpr, or 0 when ROUTE is null. It is used to number each new
		/// route by its position.
		/// </summary>
		private Int32 RouteCount(Canonicals2.OTPR_v1_6 otpr)
		{
			if (otpr.ROUTE == null) return 0;
			return otpr.ROUTE.Count;
		}
		
		/// <summary>
		/// Writes the previous route and then the current route into otpr. The previous one, if
		/// any, gets index "0" and the current one "1"; with no previous route the current one gets
		/// "0". Null or empty input leaves otpr unchanged.
		/// </summary>
		private Canonicals2.OTPR_v1_6 ConsRoute2Otpr(List<CONS_FROM_TO> cons_routes, Canonicals2.OTPR_v1_6 otpr)
		{
			if (cons_routes == null || cons_routes.Count == 0) return otpr;
			
			// Данные из нашего Консигнмента в формат OTPR
			
			CONS_FROM_TO current_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
			// The PREVIOUS_ROUTE entry is emitted first, so ROUTE lists routes in travel order.
			CONS_FROM_TO declared_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);
			
			#region ПЕРЕОФОРМЛЕНИЕ...
				
			// РОУТ до РЕОФОРМЛЕНИЯ или просто декларированный путь
			if (declared_route != null)
			{
				// The index is taken before the route is added, so it equals the route's position
				// in ROUTE.
				Canonicals2.OTPR_ROUTE_v1_6 otpr_route = ConsFromTo2OtrpRoute(declared_route, RouteCount(otpr).ToString());
				
				if (otpr.ROUTE == null) otpr.ROUTE = new List<Canonicals2.OTPR_ROUTE_v1_6>();
				
				if (_IsSMGS2015 && otpr_route != null) // если 2015-й устав, то RW_from и RW_to получим из SMGS,
				{
					otpr_route.rw_from = GetTwoLastChars(otpr_route.zd_otpr);
					otpr_route.rw_to = GetTwoLastChars(otpr_route.zd_nazn);
				}
				
				otpr.ROUTE.Add(otpr_route);
			}
			
			// Выполняемая перевозка
			if (current_route != null)
			{
				Canonicals2.OTPR_ROUTE_v1_6 otpr_route_current = ConsFromTo2OtrpRoute(current_route, RouteCount(otpr).ToString());
				// For an add-on sending the current route is not added to ROUTE. Instead its
				// departure side, SMGS codes, localized departure name, joints and the original
				// document's series and number go into OTPRDP.
				if (cons.trans_kind == CONSIGNMENT.TRANS_KIND.ADDON_SENDING.ToString("D"))
				{
					otpr.OTPRDP = new Canonicals2.OTPR_DP_v1_6();
					otpr.OTPRDP.admin_otpr = otpr_route_current.rw_from;
					otpr.OTPRDP.stn_otpr = otpr_route_current.stn_from;
					otpr.OTPRDP.stn_name_otpr = otpr_route_current.name_from;
					otpr.OTPRDP.zd_otpr = otpr_route_current.zd_otpr;
					otpr.OTPRDP.zd_nazn = otpr_route_current.zd_nazn;
					
					if (_IsSMGS2015 && otpr_route_current != null) // если 2015-й устав, то RW_from получим из SMGS
					{
						otpr.OTPRDP.admin_otpr = GetTwoLastChars(otpr_route_current.zd_otpr);
					}
					
					if (otpr_route_current.LOCALIZATION != null)
					{
						otpr.OTPRDP.LOCALIZATION = new Canonicals2.OTPR_DP_LOC_v1_6();
						otpr.OTPRDP.LOCALIZATION.lang = otpr_route_current.LOCALIZATION.lang;
						otpr.OTPRDP.LOCALIZATION.stn_name_otpr = otpr_route_current.LOCALIZATION.name_from;
					}
					
					otpr.OTPRDP.ser_osn_doc = cons.seria_old;
					otpr.OTPRDP.nom_osn_doc = cons.num_old;
					otpr.OTPRDP.JOINTS = otpr_route_current.JOINTS;
				}
				else
				{
					// For all other transport kinds the current route is appended to ROUTE, and
					// readdressing details are attached to it.
					if (otpr.ROUTE == null) otpr.ROUTE = new List<Canonicals2.OTPR_ROUTE_v1_6>();

					if (_IsSMGS2015 && otpr_route_current != null) // если 2015-й устав, то RW_from и RW_to получим из SMGS
					{
						otpr_route_current.rw_from = GetTwoLastChars(otpr_route_current.zd_otpr);
						otpr_route_current.rw_to = GetTwoLastChars(otpr_route_current.zd_nazn);
					}
					
					otpr.ROUTE.Add(otpr_route_current);
					
					// PEREADR_INFO is created lazily by any of three sources: the original series
					// or number, the previous pay type, or a redirect time. It stays null when
					// none applies.
					if (cons.seria_old != null || cons.num_old != null)
					{
						otpr_route_current.PEREADR_INFO = new Canonicals2.OTPR_PEREADR_INFO_v1_6();
						otpr_route_current.PEREADR_INFO.ser_perv_doc = cons.seria_old;
						otpr_route_current.PEREADR_INFO.nom_perv_doc = cons.num_old;
					}

					if (cons.PAY_INFO != null && cons.PAY_INFO.pay_type_old != null)
					{
						if (otpr_route_current.PEREADR_INFO == null) otpr_route_current.PEREADR_INFO = new Canonicals2.OTPR_PEREADR_INFO_v1_6();
						otpr_route_current.PEREADR_INFO.type_pay_old = cons.PAY_INFO.pay_type_old;
					}
					
					// Only the first redirect entry is consulted, and only when it has a time.
					if (cons.REDIRECT != null && cons.REDIRECT.Count > 0 && cons.REDIRECT[0].redirect_time != null)
					{
						if (otpr_route_current.PEREADR_INFO == null) otpr_route_current.PEREADR_INFO = new Canonicals2.OTPR_PEREADR_INFO_v1_6();
						otpr_route_current.PEREADR_INFO.date_pereadr = cons.REDIRECT[0].redirect_time;
					}
				}
			}
			
			#endregion
			
			return otpr;
		}
		
		/// <summary>
		/// Copies the cargo recipient's address, passport and warrant details into the header. A
		/// non-null name becomes the representative of the recipient client. If ToOTPR added no
		/// recipient, a bare recipient client holding just that name is created, so running this
		/// before the clients are added would produce two recipient entries.
		/// </summary>
		private Canonicals2.OTPR_v1_6 ConsCargoRecipient(CONS_CARGO_RECIPIENT cargo_recipient, Canonicals2.OTPR_v1_6 otpr)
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
			
			if (cargo_recipient.name != null)
			{
				Canonicals2.OTPR_CLIENT_v1_6 recipient_otpr = GetClient(otpr, Canonicals2.OTPR_CLIENT_TYPE.RECEPIENT);
				if (recipient_otpr == null)
				{
					if (otpr.CLIENTS == null) otpr.CLIENTS = new List<Canonicals2.OTPR_CLIENT_v1_6>();
					recipient_otpr = new Canonicals2.OTPR_CLIENT_v1_6();
					recipient_otpr.type = Canonicals2.OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
					otpr.CLIENTS.Add(recipient_otpr);

				}
				
				recipient_otpr.representative_pib = cargo_recipient.name;
			}
			
			return otpr;
		}
		
		/// <summary>
		/// Returns the first client whose type equals the numeric form of the requested type, or
		/// null when CLIENTS is null or has no match.
		/// </summary>
		private Canonicals2.OTPR_CLIENT_v1_6 GetClient(Canonicals2.OTPR_v1_6 otpr, Canonicals2.OTPR_CLIENT_TYPE type)
		{
			if (otpr.CLIENTS == null)
			{
				return null;
			}
			
			foreach (Canonicals2.OTPR_CLIENT_v1_6 client in otpr.CLIENTS)
			{
				if (client.type == type.ToString("D")) return client;
			}
			
			return null;
		}
		
		/// <summary>
		/// Field-by-field copy of the CIM block. The result is dropped to null when IsEmpty reports
		/// that no field carried a value, even though the input object existed.
		/// </summary>
		private Canonicals2.OTPR_CIM_INFO_v1_6 ConsCimInfo2Otpr(CONS_CIM_INFO cons_cim_info)
		{
			if (cons_cim_info == null) return null;
			
			Canonicals2.OTPR_CIM_INFO_v1_6 otpr_cim_info = new Canonicals2.OTPR_CIM_INFO_v1_6();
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
			
			if (otpr_cim_info.IsEmpty())
			{
				return null;
			}
			
			return otpr_cim_info;
		}
		
		/// <summary>
		/// Null or empty input leaves SHTEMPELS as it was; otherwise it is replaced by one entry
		/// per stamp, with cod going to nom_sht and info to info_sht.
		/// </summary>
		private Canonicals2.OTPR_v1_6 ConsShtempel2Otpr(List<CONS_SHTEMPEL> cons_shtempels, Canonicals2.OTPR_v1_6 otpr)
		{
			if (cons_shtempels == null || cons_shtempels.Count == 0) return otpr;
			
			List<Canonicals2.OTPR_SHTEMPEL_v1_6> otpr_shtempels = new List<Canonicals2.OTPR_SHTEMPEL_v1_6>();
			
			foreach (CONS_SHTEMPEL cons_shtempel in cons_shtempels)
			{
				Canonicals2.OTPR_SHTEMPEL_v1_6 otpr_shtempel = new Canonicals2.OTPR_SHTEMPEL_v1_6();
				otpr_shtempel.column_num = cons_shtempel.column_num;
				otpr_shtempel.nom_sht = cons_shtempel.cod;
				otpr_shtempel.info_sht = cons_shtempel.info;
				otpr_shtempels.Add (otpr_shtempel);
			}

			otpr.SHTEMPELS = otpr_shtempels;			
			return otpr;
		}

		/// <summary>
		/// Only the first cashier with direction "0" is used: its last name is written to
		/// TEXT.name_tov and later cashiers are ignored. TEXT is created if absent, and this step
		/// does not drop it when empty.
		/// </summary>
		private Canonicals2.OTPR_v1_6 ConsCashier2Otpr(List<CONS_CASHIER> cashiers, Canonicals2.OTPR_v1_6 otpr)
		{
			if (cashiers == null) return otpr;
			
			foreach (CONS_CASHIER cashier in cashiers)
			{
				if (cashier.direction == "0")
				{
					Canonicals2.OTPR_TEXT_v1_6 text = otpr.TEXT;
					if (text == null) text = otpr.TEXT = new Canonicals2.OTPR_TEXT_v1_6();
					text.name_tov = cashier.last_name;
					break;
				}
			}
			
			return otpr;
		}

		/// <summary>
		/// Copies cargo-level header flags and countries, then the cargo texts into TEXT. TEXT is
		/// reset to null when IsEmpty reports it empty, and Cons2OtprText recreates it if it needs
		/// one.
		/// </summary>
		private Canonicals2.OTPR_v1_6 CargoInfo2Otpr(CONS_CARGO_INFO cargo_info, Canonicals2.OTPR_v1_6 otpr)
		{
			if (cons.CARGO_INFO == null) return otpr;
			
			otpr.pr_vohr = cons.CARGO_INFO.guard;
			otpr.freeze = cons.CARGO_INFO.freeze;
			otpr.loader = cons.CARGO_INFO.loader;
			otpr.metod = cons.CARGO_INFO.method;
			otpr.measure_equip_num = cons.CARGO_INFO.measure_equip_num;
			otpr.country_otpr = cons.CARGO_INFO.country_from;
			otpr.country_nazn = cons.CARGO_INFO.country_to;
			
			Canonicals2.OTPR_TEXT_v1_6 text = otpr.TEXT;
			if (text == null) text = otpr.TEXT = new Canonicals2.OTPR_TEXT_v1_6();
			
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
			{
				otpr.TEXT = null;
			}
			
			return otpr;
		}

		/// <summary>
		/// Adds consignment-level texts to the TEXT block left by CargoInfo2Otpr. The calculation
		/// reason is copied only when pay info exists, and TEXT is dropped again if everything is
		/// still empty.
		/// </summary>
		private Canonicals2.OTPR_v1_6 Cons2OtprText(CONSIGNMENT cons, Canonicals2.OTPR_v1_6 otpr)
		{
			Canonicals2.OTPR_TEXT_v1_6 text = otpr.TEXT;
			if (text == null) text = otpr.TEXT = new Canonicals2.OTPR_TEXT_v1_6();
			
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
			
			if (text.IsEmpty())
			{
				otpr.TEXT = null;
			}
			
			return otpr;
		}
		
		/// <summary>
		/// Builds an act for each wagon that Wagon2Act accepts. The list is created lazily, so the
		/// result is null when no wagon yields an act, and GetConsActs relies on that null to start
		/// its own list.
		/// </summary>
		private List<Canonicals2.OTPR_ACT_v1_6> Wagons2Acts()
		{
			if (cons.WAGONS == null) return null;
			
			List<Canonicals2.OTPR_ACT_v1_6> otpr_acts = null;
			
			foreach (CONS_WAGON cons_wagon in cons.WAGONS)
			{
				Canonicals2.OTPR_ACT_v1_6 otpr_act = Wagon2Act(cons_wagon);
				
				if (otpr_act != null)
				{
					if (otpr_acts == null)
					{
						otpr_acts = new List<Canonicals2.OTPR_ACT_v1_6>();
					}
					otpr_acts.Add(otpr_act);
				}
			}
			
			return otpr_acts;
		}
		
		/// <summary>
		/// Only wagons marked removed ("1") produce an act. Its data comes from the wagon's cut and
		/// act fields, and the cut railway code is replaced by the SMGS suffix under the 2015 flag.
		/// A removed wagon whose act IsEmpty reports empty gives null, like a kept wagon.
		/// </summary>
		private Canonicals2.OTPR_ACT_v1_6 Wagon2Act (CONS_WAGON cons_wagon)
		{
			if (cons_wagon.is_removed != null && cons_wagon.is_removed == "1")
			{
				Canonicals2.OTPR_ACT_v1_6 otpr_act = new Canonicals2.OTPR_ACT_v1_6();
				
				otpr_act.vagon_nom = cons_wagon.wagon_num;
				otpr_act.nom_akt = cons_wagon.act_num;
				otpr_act.date_akt = cons_wagon.act_date;
				otpr_act.stn_akt = cons_wagon.esr;
				otpr_act.stn_name_akt = cons_wagon.cut_stn_name;
				otpr_act.admin_akt = cons_wagon.cut_stn_rw;
				otpr_act.carrier_kod = cons_wagon.carrier_kod;
				otpr_act.carrier_name = cons_wagon.carrier_name;
				otpr_act.zd_kod = cons_wagon.cut_rw_smgs;
				
				if (_IsSMGS2015)
				{
					otpr_act.admin_akt = GetTwoLastChars(otpr_act.zd_kod);
				}
				
				otpr_act.prichina_akt = cons_wagon.act_reason;
				otpr_act.ser_dved = cons_wagon.ser;
				otpr_act.nom_dved = cons_wagon.num;
				otpr_act.date_dved = cons_wagon.cut_date;
				
				if (otpr_act.IsEmpty())
				{
					return null;
				}
				
				return otpr_act;
			}
			
			return null;
		}

		/// <summary>
		/// One entry per wagon with no filtering, so removed wagons appear here as well as in the
		/// acts. An empty wagon list gives an empty list; a null one gives null.
		/// </summary>
		private List<Canonicals2.OTPR_WAGON_v1_6> Wagons2OTPRWagons()
		{
			if (cons.WAGONS == null) return null;
			
			List<Canonicals2.OTPR_WAGON_v1_6> otpr_wagons = new List<Canonicals2.OTPR_WAGON_v1_6>();
			
			foreach (CONS_WAGON cons_wagon in cons.WAGONS)
			{
				Canonicals2.OTPR_WAGON_v1_6 otpr_wagon = Wagon2OTPRWagon(cons_wagon);
				otpr_wagons.Add(otpr_wagon);
			}
			
			return otpr_wagons;
		}

		/// <summary>
		/// Copies one wagon. The wagon kind code is translated through RodWagonDB, and under the
		/// 2015 flag kod_adm is taken from the owner's SMGS code.
		/// </summary>
		private Canonicals2.OTPR_WAGON_v1_6 Wagon2OTPRWagon(CONS_WAGON cons_wagon)
		{
			Canonicals2.OTPR_WAGON_v1_6 otpr_wagon = new Canonicals2.OTPR_WAGON_v1_6();
			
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
			
			if (_IsSMGS2015)
			{
				otpr_wagon.kod_adm = GetTwoLastChars(otpr_wagon.zd_kod);
			}
			
			// TOOLS is created only when a tool weight is given.
			if (cons_wagon.tool_weight != null)
			{
				if (otpr_wagon.TOOLS == null) otpr_wagon.TOOLS = new Canonicals2.OTPR_TOOLS_v1_6();
				otpr_wagon.TOOLS.ves_tools = cons_wagon.tool_weight;
			}
			
			// The wagon's out-of-gauge value is taken from the first cargo only. Each cargo gets
			// the tank-specific fields (density, level, temperature) here and the common fields
			// from LoadCargo. The cast back is valid because LoadCargo returns the same object it
			// receives.
			if (cons_wagon.CARGOS != null && cons_wagon.CARGOS.Count > 0)
			{
				otpr_wagon.negab_v = cons_wagon.CARGOS[0].size_overage_cargo;
				otpr_wagon.CARGOS = new List<Canonicals2.OTPR_COLLECT_V_v1_6>();
				foreach (CONS_CARGO cons_cargo in cons_wagon.CARGOS)
				{
					Canonicals2.OTPR_COLLECT_V_v1_6 otpr_cargo = new Canonicals2.OTPR_COLLECT_V_v1_6();
					otpr_cargo.density = cons_cargo.density;
					otpr_cargo.tank_level = cons_cargo.tank_level;
					otpr_cargo.temp = cons_cargo.temperature;
					otpr_wagon.CARGOS.Add((Canonicals2.OTPR_COLLECT_V_v1_6)LoadCargo(cons_cargo, otpr_cargo));
				}
			}
			
			// An empty seal list gives an empty ZPUS list, unlike the cargos, which need at least
			// one entry before a list is created.
			if (cons_wagon.SEALS != null)
			{
				otpr_wagon.ZPUS = new List<Canonicals2.OTPR_ZPU_V_v1_6>();
				foreach (CONS_SEAL cons_seal in cons_wagon.SEALS)
				{
					Canonicals2.OTPR_ZPU_V_v1_6 otpr_zpu = new Canonicals2.OTPR_ZPU_V_v1_6();
					otpr_wagon.ZPUS.Add((Canonicals2.OTPR_ZPU_V_v1_6)Zpu2OTPRZpu(cons_seal, otpr_zpu));
				}
			}
			
			otpr_wagon.PEREGR_V = ConsReload2Otpr(cons_wagon.RELOAD);
			otpr_wagon.PAYS = ConsWagonPayments2OtprWagonPays(cons_wagon.PAYMENTS);
			
			return otpr_wagon;
		}
		
		/// <summary>
		/// Each wagon payment is resolved through PaysDB for its code and subcode, and only those
		/// plus the converted sum are carried. Unknown codes are skipped, and the result is null
		/// when no payment resolves.
		/// </summary>
		private List<Canonicals2.OTPR_PAY_V_v1_6> ConsWagonPayments2OtprWagonPays (List<CONS_PAYMENT> cons_pays)
		{
			if (cons_pays == null || cons_pays.Count == 0) return null;
			
			List<Canonicals2.OTPR_PAY_V_v1_6> otpr_pays = new List<Canonicals2.OTPR_PAY_V_v1_6>();
			
			foreach (CONS_PAYMENT cons_pay in cons_pays)
			{
				Canonicals2.OTPR_PAY_v1_6 otpr_pay = PaysDB.ConsPayKod2OtprPay<Canonicals2.OTPR_PAY_v1_6>(cons_pay.code, cons_pay.direction);
				
				if (otpr_pay != null)
				{
					Canonicals2.OTPR_PAY_V_v1_6 otpr_pay_v = new Canonicals2.OTPR_PAY_V_v1_6();
					otpr_pay_v.kod = otpr_pay.kod;
					otpr_pay_v.podkod = otpr_pay.podkod;
					otpr_pay_v.summa = ConsSum2OtprSum(cons_pay.sum);
					otpr_pays.Add(otpr_pay_v);
				}
			}
			
			if (otpr_pays.Count == 0) return null;
			
			return otpr_pays;
		}
		
		/// <summary>
		/// Null input gives null; otherwise the reload station, device, place and packet counts,
		/// wagon number and weight are copied.
		/// </summary>
		private Canonicals2.OTPR_PEREGR_v1_6 ConsReload2Otpr (CONS_RELOAD cons_reload)
		{
			if (cons_reload == null) return null;
			
			Canonicals2.OTPR_PEREGR_v1_6 otpr_per = new Canonicals2.OTPR_PEREGR_v1_6();
			otpr_per.esr_per = cons_reload.stn;
			otpr_per.kol_devices = cons_reload.devices_count;
			otpr_per.kol_pac = cons_reload.reload_pac_count;
			otpr_per.kol_packet = cons_reload.packet_count;
			otpr_per.nom_pereg = cons_reload.wagon_num;
			otpr_per.vesg = cons_reload.rw_weight;
			
			return otpr_per;
		}

		/// <summary>
		/// Fills the seal object it is given and returns that same object. This lets wagon and
		/// container seal subclasses share one mapping; callers cast the result back to their own
		/// type.
		/// </summary>
		private Canonicals2.OTPR_ZPU_v1_6 Zpu2OTPRZpu(CONS_SEAL cons_seal, Canonicals2.OTPR_ZPU_v1_6 otpr_zpu)
		{
			otpr_zpu.zpu = cons_seal.zpu_id;
			otpr_zpu.esr_zpu = cons_seal.stn;
			otpr_zpu.nom_zpu = cons_seal.check_sign;
			otpr_zpu.sobst_zpu = cons_seal.owner_zpu;
			otpr_zpu.zd_kod = cons_seal.rw_smgs;
			return otpr_zpu;
		}
		
		/// <summary>
		/// Shared cargo mapping for wagon and container cargos. It fills the object passed in and
		/// returns it, so callers can set subtype-specific fields before or after.
		/// </summary>
		private Canonicals2.OTPR_COLLECT_v1_6 LoadCargo(CONS_CARGO cons_cargo, Canonicals2.OTPR_COLLECT_v1_6 collect)
		{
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
		/// One entry per container with no filtering, or null when the consignment has no
		/// containers.
		/// </summary>
		private List<Canonicals2.OTPR_CONTAINER_v1_6> Containers2OTPRContainers()
		{
			if (cons.CONTAINERS == null) return null;
			
			List<Canonicals2.OTPR_CONTAINER_v1_6> otpr_containers = new List<Canonicals2.OTPR_CONTAINER_v1_6>();
			foreach (CONS_CONTAINER cons_cont in cons.CONTAINERS)
			{
				otpr_containers.Add(Container2OTPRContainer(cons_cont));
			}
			return otpr_containers;
		}
		
		/// <summary>
		/// Copies one container, deriving pr_sobst from both property and feature. Cargos and seals
		/// get lists whenever their source list is non-null, even if empty.
		/// </summary>
		private Canonicals2.OTPR_CONTAINER_v1_6 Container2OTPRContainer(CONS_CONTAINER cons_container)
		{
			Canonicals2.OTPR_CONTAINER_v1_6 otpr_cont = new Canonicals2.OTPR_CONTAINER_v1_6();
			
			otpr_cont.nom_cont = cons_container.cont_num;
			otpr_cont.nom_vag = cons_container.wagon_num;
			otpr_cont.gruzp = cons_container.max_weight;
			otpr_cont.kod_adm = cons_container.rw_owner;
			otpr_cont.kod_tiporazmer = cons_container.size_type_code;
			otpr_cont.prizn = cons_container.feature;
			otpr_cont.tiporazmer = cons_container.size_type;
			otpr_cont.ves_tary_arc = cons_container.tare;
			otpr_cont.cim_size_type = cons_container.cim_size_type;
			otpr_cont.info_cont = cons_container.info;
			otpr_cont.pr_sobst = GetOTPRContainerPrSobst(cons_container.property, cons_container.feature);
			
			if (cons_container.CARGOS != null)
			{
				otpr_cont.CARGOS = new List<Canonicals2.OTPR_COLLECT_K_v1_6>();
				foreach (CONS_CARGO cons_cargo in cons_container.CARGOS)
				{
					Canonicals2.OTPR_COLLECT_K_v1_6 otpr_cargo = new Canonicals2.OTPR_COLLECT_K_v1_6();
					otpr_cont.CARGOS.Add((Canonicals2.OTPR_COLLECT_K_v1_6)LoadCargo(cons_cargo, otpr_cargo));
				}
			}
			
			if (cons_container.SEALS != null)
			{
				otpr_cont.ZPUS = new List<Canonicals2.OTPR_ZPU_K_v1_6>();
				foreach (CONS_SEAL cons_seal in cons_container.SEALS)
				{
					Canonicals2.OTPR_ZPU_K_v1_6 otpr_zpu = new Canonicals2.OTPR_ZPU_K_v1_6();
					otpr_cont.ZPUS.Add((Canonicals2.OTPR_ZPU_K_v1_6)Zpu2OTPRZpu(cons_seal, otpr_zpu));
				}
			}
			
			otpr_cont.PAYS = ConsContainerPayments2OtprContainerPays(cons_container.PAYMENTS);
			
			return otpr_cont;
		}

		/// <summary>
		/// Same as the wagon payments: PaysDB supplies code and subcode, unknown codes are skipped,
		/// and the result is null when nothing resolves.
		/// </summary>
		private List<Canonicals2.OTPR_PAY_K_v1_6> ConsContainerPayments2OtprContainerPays (List<CONS_PAYMENT> cons_pays)
		{
			if (cons_pays == null || cons_pays.Count == 0) return null;
			
			List<Canonicals2.OTPR_PAY_K_v1_6> otpr_pays = new List<Canonicals2.OTPR_PAY_K_v1_6>();
			
			foreach (CONS_PAYMENT cons_pay in cons_pays)
			{
				Canonicals2.OTPR_PAY_v1_6 otpr_pay = PaysDB.ConsPayKod2OtprPay<Canonicals2.OTPR_PAY_v1_6>(cons_pay.code, cons_pay.direction);
				
				if (otpr_pay != null)
				{
					Canonicals2.OTPR_PAY_K_v1_6 otpr_pay_k = new Canonicals2.OTPR_PAY_K_v1_6();
					otpr_pay_k.kod = otpr_pay.kod;
					otpr_pay_k.podkod = otpr_pay.podkod;
					otpr_pay_k.summa = ConsSum2OtprSum(cons_pay.sum);
					otpr_pays.Add(otpr_pay_k);
				}
			}
			
			if (otpr_pays.Count == 0) return null;
			
			return otpr_pays;
		}

		/// <summary>
		/// Maps the property and feature codes to one ownership code. Property "2" gives "1".
		/// Property "1" gives "2" for feature "0" and "4" for features "1" to "3". Property "0"
		/// gives "3" for feature "0" and "5" for features "1" to "3". Every other combination
		/// returns the property unchanged; for example, property "1" with feature "7" returns "1".
		/// </summary>
		private string GetOTPRContainerPrSobst(string cons_cont_property, string cons_cont_feature)
		{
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
		
		/// <summary>
		/// Swaps codes "1" and "2" and keeps "3". Any other non-null code becomes "2". Example: "1"
		/// gives "2" and "9" gives "2".
		/// </summary>
		private string Speed2OTPRSpeed(string cons_speed)
		{
			if (cons_speed == null) return null;
			
			switch (cons_speed)
			{
			case "1":
				return "2";
			case "2":
				return "1";
			case "3":
				return "3";
			default:
				return "2";
			}
		}
		
		/// <summary>
		/// Inverse of Speed2OTPRSpeed for the three known codes, but unknown values become "1". A
		/// round trip of "9" therefore ends as "1".
		/// </summary>
		internal static string OTPRSpeed2ConsingnmentSpeed(string otpr_speed)
		{
			if (otpr_speed == null) return null;
			
			switch (otpr_speed)
			{
			case "1":
				return "2";
			case "2":
				return "1";
			case "3":
				return "3";
			default:
				return "1";
			}
		}
		
		/// <summary>
		/// Splits a comma-separated schema string and appends one entry per piece to the given
		/// list, marked manual or automatic. Null input returns the list unchanged, which may
		/// itself be null. Empty pieces are kept, so "a,,b" gives three entries, the middle one
		/// with an empty schema.
		/// </summary>
		private List<Canonicals2.OTPR_SCHEMA_v1_6> GetOTPRSchema (string cons_schema_str, bool is_manual, List<Canonicals2.OTPR_SCHEMA_v1_6> otpr_schemas)
		{
			if (cons_schema_str == null) return otpr_schemas;
            if (otpr_schemas == null) otpr_schemas = new List<Canonicals2.OTPR_SCHEMA_v1_6>();
            
			foreach (string cons_schema in cons_schema_str.Split(','))
			{
				Canonicals2.OTPR_SCHEMA_v1_6 otpr_schema = new Canonicals2.OTPR_SCHEMA_v1_6();
				otpr_schema.carry_sch = cons_schema;
				otpr_schema.pr_sch = is_manual ? Canonicals2.OTPR_SCHEMA_v1_6.KIND_PR_SHC.MANUAL.ToString("D") : Canonicals2.OTPR_SCHEMA_v1_6.KIND_PR_SHC.AUMOMATIC.ToString("D");
				otpr_schemas.Add(otpr_schema);
			}
			
			if (otpr_schemas.Count > 0) return otpr_schemas;
			
			return null;
		}
		
		/// <summary>
		/// Returns the last two characters, or the string itself when it is null or at most two
		/// long. Example: "ABCDE" gives "DE", and "7" stays "7".
		/// </summary>
		private string GetTwoLastChars(String s)
		{
			if (s == null) return s;
			if (s.Length <= 2) return s;
			return s.Substring(s.Length - 2, 2);
		}
		
		/// <summary>
		/// Both inputs are minor-unit digit strings from ConsSum2OtprSum, and a null input counts
		/// as zero. The result is arrival minus departure formatted as a string, returned only when
		/// strictly positive. Example: "20000" and "23550" give "3550"; a departure of "30000" with
		/// no arrival sum gives null.
		/// </summary>
		private string CalcSumPereb(string otpr_osum, string otpr_sum_deliv)
		{
			Decimal otpr_osum_dec = otpr_osum == null ? new Decimal(System.Convert.ToDouble(0)) : System.Convert.ToDecimal(otpr_osum);
			Decimal otpr_sum_deliv_dec = otpr_sum_deliv == null ? new Decimal(System.Convert.ToDouble(0)) : System.Convert.ToDecimal(otpr_sum_deliv);
			
			Decimal otpr_sum_pereb = otpr_sum_deliv_dec - otpr_osum_dec;
			
			if (otpr_sum_pereb > new Decimal(System.Convert.ToDouble(0)))
			{
				return otpr_sum_pereb.ToString();
			}
			
			return null;
		}
		
		/// <summary>
		/// Copies the fields common to all clients, then sets type and localizations by runtime
		/// subtype. A CONS_SENDER also gets its fio as representative, a CONS_RECIPIENT gets only
		/// the localizations, and any other subtype leaves type unset.
		/// </summary>
		internal Canonicals2.OTPR_CLIENT_v1_6 ToOtprClient_v1_6(CONS_CLIENT cons_client)
		{
			Canonicals2.OTPR_CLIENT_v1_6 client = new Canonicals2.OTPR_CLIENT_v1_6();
			
			client.kod = cons_client.code;
			client.carrier_kod = cons_client.carrier_code;
			client.carrier_name = cons_client.carrier_name;
			client.name = cons_client.name;
			client.adress = cons_client.adress;
			client.okpo = cons_client.edrpou;
			client.email = cons_client.email;
			client.fax = cons_client.fax;
			client.mfo = cons_client.mfo;
			client.phone = cons_client.phone;
			client.nds_pay_code = cons_client.nds_pay_code;
			client.account = cons_client.account_no;
			client.bank = cons_client.bank;
			client.city = cons_client.city;
			client.okpo = cons_client.edrpou;
			
			if (cons_client is CONS_SENDER)
			{
				client.type = Canonicals2.OTPR_CLIENT_TYPE.SENDER.ToString("D");
				
				CONS_SENDER cons_sender = cons_client as CONS_SENDER;
				client.representative_pib = cons_sender.fio;
				client.CLIENT_LOC = ToOtprClientLoc_v1_6(cons_sender.LOC);
			}
			else if (cons_client is CONS_RECIPIENT)
			{
				client.type = Canonicals2.OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
				
				CONS_RECIPIENT cons_recipient = cons_client as CONS_RECIPIENT;
				client.CLIENT_LOC = ToOtprClientLoc_v1_6(cons_recipient.LOC);
			}
			
			return client;
		}
		
		/// <summary>
		/// Null or empty localization lists give null; otherwise language, address and name are
		/// copied per entry.
		/// </summary>
		private List<Canonicals2.OTPR_CLIENT_LOC_v1_6> ToOtprClientLoc_v1_6(List<CONS_CLIENT_LOC> cons_locs)
		{
			if (cons_locs == null || cons_locs.Count == 0) return null;
			
			List<Canonicals2.OTPR_CLIENT_LOC_v1_6> otpr_locs = new List<Canonicals2.OTPR_CLIENT_LOC_v1_6>();
			
			foreach (CONS_CLIENT_LOC cons_loc in cons_locs)
			{
				Canonicals2.OTPR_CLIENT_LOC_v1_6 otpr_loc = new Canonicals2.OTPR_CLIENT_LOC_v1_6();
				otpr_loc.lang = cons_loc.lang;
				otpr_loc.adress = cons_loc.adress;
				otpr_loc.name = cons_loc.name;
				otpr_locs.Add(otpr_loc);
			}
			
			return otpr_locs;
		}
		
		/// <summary>
		/// Copies one payer. type comes from the payer's direction and defaults to the numeric
		/// TRANSIT_PAYER value when null; FindOtprPayer matches on this type when placing payments.
		/// Localizations are added only when the list is non-empty.
		/// </summary>
		private Canonicals2.OTPR_PL_v1_6 ToOTPRPayer(CONS_PAYER cons_payer)
		{
			Canonicals2.OTPR_PL_v1_6 payer = new Canonicals2.OTPR_PL_v1_6();
			
			payer.carrier_kod = cons_payer.carrier_code;
			payer.carrier_name = cons_payer.carrier_name;
			payer.date_carrier_dog = cons_payer.date_carrier_dog;
			payer.kod_adm = cons_payer.rw_id;
			payer.kod_plat = cons_payer.code;
			payer.num_carrier_dog = cons_payer.num_carrier_dog;
			payer.podkod_exp = cons_payer.subcode;
			payer.name_plat = cons_payer.name;
			payer.sector_num = cons_payer.sector_num;
			payer.type = cons_payer.direction ?? Canonicals2.OTPR_PL_v1_6.TYPE.TRANSIT_PAYER.ToString("D");
			
			if (cons_payer.LOCALIZATION != null && cons_payer.LOCALIZATION.Count > 0)
			{
				payer.LOCALIZATION = new List<Canonicals2.OTPR_PL_LOC_v1_6>();
				
				foreach (CONS_PAYER_LOC cons_loc in cons_payer.LOCALIZATION)
				{
					Canonicals2.OTPR_PL_LOC_v1_6 loc = new Canonicals2.OTPR_PL_LOC_v1_6();
					loc.lang = cons_loc.lang;
					loc.name = cons_loc.name;
					loc.adress = cons_loc.adress;
					payer.LOCALIZATION.Add (loc);
				}
			}

			return payer;
		}
		
		/// <summary>
		/// The only decimal separator ConsSum2OtprSum splits on. An amount written with a comma,
		/// such as "12,5", is not split and becomes "12,500".
		/// </summary>
		private static char[] g_cons_sum_separator = new char[] { '.' };

	}
}
