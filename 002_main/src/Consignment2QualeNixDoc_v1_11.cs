/*
 * Converts the consignment held in the inherited cons field into a version 1.11 OTPR object.
 * ToOTPR is the entry point. It picks a concrete OTPR subclass from the requested change kind, or
 * from the dates and wagons of the consignment when no kind is given. It then copies header fields
 * and calls a chain of section builders, each of which reads cons and either returns a new
 * sub-object or fills and returns the same otpr. Order matters: payment routing needs the payer
 * list and pay type already set, and the total sums are derived from pays already attached to
 * payers. Many builders return null for absent or empty input so the section is left out, and
 * money strings are normalised by ConsSum2OtprSum into digit strings without a decimal point.
 */
using System;
using System.Collections.Generic;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    using LordaLia.CryptoLib2.Alrero.Canonicals2;

    public class Consignment2QualeNixDoc_v1_11 : BaseConsignment2QualeNixDoc
    {
        public Consignment2QualeNixDoc_v1_11()
        {
        }

        /// <summary>
        /// Infers the change kind from which fields of cons are filled, testing in a fixed order so
        /// the latest stage wins. A credit or finish time gives Uncredit, then a cargo recipient
        /// gives Review, then a message time gives Arrive. A set time gives Accept, or Resend when
        /// the conditions below hold. With none of these it returns Project. Foreign, Entered and
        /// Exited are never produced here, so they come only from an explicit argument to ToOTPR.
        /// Example: with both set_time and message_time filled the result is Arrive, because
        /// message_time is tested first.
        /// </summary>
        QualeNixDocChangeKind AutoDetectLastDocumentState()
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
                // A single wagon never yields Resend, even when it is marked removed. With more
                // than one wagon the loop returns Resend at the first wagon whose is_removed is
                // "1", and otherwise falls through to Accept.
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

        #region override methods

        /// <summary>
        /// Builds the full OTPR for one change kind; a null kind is replaced by the auto-detected
        /// one. The builder calls below must keep their order. ConsPayInfo2OtprTaks sets type_pay,
        /// and PAYERS is filled before ConsPayments2Otpr, which reads both to choose the payer each
        /// payment goes to. osum and sum_pereb are computed after that, from the pays those payers
        /// then hold.
        /// </summary>
        internal override IOTPR ToOTPR(QualeNixDocChangeKind? change_kind)
        {
            if (change_kind == null)
            {
                // Detection only happens when the caller passes null. An explicit kind is used as
                // given, even if the consignment's dates point to a different stage.
                change_kind = AutoDetectLastDocumentState();
            }
            OTPR_v1_11 otpr = null;

            // Each kind maps to its own OTPR subclass, and the common fields below are then filled
            // the same way for all of them. Any kind without a case here throws, so a new enum
            // value needs a case before it can be converted.
            switch (change_kind)
            {
                case QualeNixDocChangeKind.Project:
                    otpr = new OTPR_As_ProjectDoc_v1_11();
                    break;
                case QualeNixDocChangeKind.Resend:
                    otpr = new OTPR_As_ResendDoc_v1_11();
                    break;
                case QualeNixDocChangeKind.Review:
                    otpr = new OTPR_As_ReviewedDoc_v1_11();
                    break;
                case QualeNixDocChangeKind.Arrive:
                    otpr = new OTPR_As_ArrivedDoc_v1_11();
                    break;
                case QualeNixDocChangeKind.Uncredit:
                    otpr = new OTPR_As_UncreditedDoc_v1_11();
                    break;
                case QualeNixDocChangeKind.Foreign:
                    otpr = new OTPR_As_ForeignDoc_v1_11();
                    break;
                case QualeNixDocChangeKind.Entered:
                    otpr = new OTPR_As_EnteredDoc_v1_11();
                    break;
                case QualeNixDocChangeKind.Exited:
                    otpr = new OTPR_As_ExitedDoc_v1_11();
                    break;
                case QualeNixDocChangeKind.Accept:
                    otpr = new OTPR_As_AcceptedDoc_v1_11();
                    break;
                default:
                    throw new Exception("Unknown kind of QualeNixDoc changes.");
            }

            // Header values are copied as they are, so a null in the consignment gives a null in
            // the OTPR. The exceptions are foreign_not_accept and speed, handled just below.
            otpr.nom_doc = cons.num;
            otpr.ser_doc = cons.seria;
            otpr.date_otpr   = cons.set_time;
            otpr.date_vid    = cons.credit_time;
            otpr.date_pr     = cons.arrival_time;
            otpr.date_grpol  = cons.message_time;
            otpr.date_finish = cons.finish_time;
            otpr.f1 = cons.rtt_edoc;
            otpr.srok_end = cons.delivery_time;
            otpr.nom_book_pr = cons.arrival_book;
            otpr.kod_doc = cons.docset_id;
            otpr.doc_lang = cons.doc_lang;
            // foreign_not_accept is copied only when it is set and not "0", so a "0" in the
            // consignment leaves the OTPR field unassigned.
            if (cons.foreign_not_accept != null && cons.foreign_not_accept != "0")
            {
                otpr.foreign_not_accept = cons.foreign_not_accept;
            }
            // route_num feeds both vid_marsh here and nom_marsh_grot a few lines further down.
            otpr.vid_marsh = cons.route_num;
            otpr.vid_nakaz_pr = cons.vid_nakaz_pr;
            otpr.pr_locom = cons.locom;
            // Speed codes are not copied verbatim: Speed2OTPRSpeed swaps "1" and "2" and maps
            // unknown codes to "2".
            otpr.speed = Speed2OTPRSpeed(cons.speed);
            otpr.nom_plan = cons.plan_num;
            otpr.date_plan = cons.plan_date;
            otpr.nom_marsh_grot = cons.route_num;
            otpr.kod_marsh_grot = cons.kod_marsh_grot;
            otpr.esr_rz_marsh_grot = cons.esr_rz_marsh_grot;
            otpr.rab_esr = cons.trans_kind;
            otpr.rab_esr_pr = cons.arrival_trans_kind;
            otpr.use_sender_warrant = cons.use_sender_warrant;
            // перевезення зі спрощеним оформленням
            otpr.vmd_nom_custom = cons.vmd_customs_num;
            otpr.vmd_nom_declar = cons.vmd_num;
            otpr.vmd_year_declar = cons.vmd_year;
            otpr.vmd_date_declar = cons.customs_reg_date;

            // The three text builders share otpr.TEXT. CargoInfo2Otpr creates it, and
            // Cons2OtprText reuses it or recreates it. Each of them drops TEXT to null when it
            // ends up empty. ConsCashier2Otpr and the accumulation-station block below then
            // recreate it only when they have something to write. Keeping this order means no
            // later builder replaces an object an earlier one filled.
            otpr = ConsCategory2Otpr(cons, otpr);
            otpr = CargoInfo2Otpr(cons, cons.CARGO_INFO, otpr);
            otpr = Cons2OtprText(cons, otpr);
            otpr = ConsCashier2Otpr(cons.CASHIERS, otpr);
            // ConsRoute2Otpr either appends the current route to ROUTE or, for an add-on sending,
            // moves it into OTPRDP instead.
            otpr = ConsRoute2Otpr(cons.FROM_TO, otpr);
            otpr.REISSUE_INFO = ReissueInfo(cons);

            // The sender is added to CLIENTS first and the chosen recipient second.
            // ConsCargoRecipient later looks up the recipient entry in this list by type, so
            // CLIENTS must be filled before that call.
            if (cons.SENDER != null)
            {
                if (otpr.CLIENTS == null)
                {
                    otpr.CLIENTS = new List<OTPR_CLIENT_v1_11>();
                }
                otpr.CLIENTS.Add(ToOtprClient_v1_11(cons.SENDER));
            }
            if (cons.RECIPIENT != null)
            {
                CONS_CLIENT recipient = null;
                // Chooses the recipient client. The first entry marked BY_ARRIVAL wins at once;
                // otherwise the last BY_DEPARTURE entry seen is kept. Entries with any other
                // direction are ignored, and if none match no recipient client is added. Example:
                // departure A, departure B, arrival C gives C; departure A then departure B gives
                // B.
                foreach (CONS_CLIENT c in cons.RECIPIENT) {
                    if (c.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D"))
                    {
                        recipient = c;
                        break;
                    }
                    if (c.direction == CONS_CLIENT.DIRECTION.BY_DEPARTURE.ToString("D"))
                    {
                        recipient = c; // якщо по прибуттю в одержувачах відсутній, test7.446
                    }
                }    
                if (recipient != null)
                {
                    if (otpr.CLIENTS == null)
                    {
                        otpr.CLIENTS = new List<OTPR_CLIENT_v1_11>();
                    }
                    otpr.CLIENTS.Add(ToOtprClient_v1_11(recipient));
                }
            }

            // The accumulation station is taken from the last FROM_TO entry, and only when that
            // entry's stn_accum is non-empty. Its name is copied from the same entry even if it is
            // null.
            if (cons.FROM_TO != null && cons.FROM_TO.Count > 0 
                    && !string.IsNullOrEmpty(cons.FROM_TO[cons.FROM_TO.Count - 1].stn_accum))
            {
                if (otpr.TEXT == null)
                {
                    otpr.TEXT = new OTPR_TEXT_v1_11();
                }
                OTPR_TEXT_v1_11 text = otpr.TEXT;
                text.stn_accum = cons.FROM_TO[cons.FROM_TO.Count - 1].stn_accum;
                text.stn_name_accum = cons.FROM_TO[cons.FROM_TO.Count - 1].name_accum;
            }

            // GetConsActs puts the acts derived from removed wagons ahead of the consignment's
            // explicit acts.
            otpr.ACTS = GetConsActs();
            otpr.CARRIERS = GetOTPRCarriers();
            otpr.WAGONS = Wagons2OTPRWagons();
            otpr.CONTAINERS = Containers2OTPRContainers();
            otpr.PAC = Cons2OtprPac(cons); 
            otpr.PAYERS = ConsPayers2OtprPayers(cons.PAYERS);
            // Must run before ConsPayments2Otpr: it sets type_pay, which FindOtprUzPayer checks
            // when deciding whether all payments go to the UZ payer.
            otpr = ConsPayInfo2OtprTaks(cons.PAY_INFO, otpr);
            otpr = ConsPayments2Otpr(cons.PAYMENTS, cons.GU57S, otpr);
            // sum_deliv takes the arrival sum for code "558" and falls back to "556" only when the
            // first gives null. Both go through ConsSum2OtprSum, so a sum like "12.5" is stored as
            // "1250".
            otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("558", CONS_PAYMENT.DIRECTION.ARRIVAL));
            if (otpr.sum_deliv == null)
            {
                otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.ARRIVAL));
            }
            // osum tries the departure "558" sum first, then the departure "556" sum. Only when
            // both are absent does it add up the departure payer's pays with CalcPayerSum. That
            // last step relies on ConsPayments2Otpr having attached those pays just above.
            otpr.osum = ConsSum2OtprSum(cons.GetPaymentSum("558", CONS_PAYMENT.DIRECTION.DEPARTURE));
            if (otpr.osum == null)
            {
                string sum_56 = cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.DEPARTURE);
                if (sum_56 != null)
                {
                    otpr.osum = ConsSum2OtprSum(sum_56);
                }
                else
                {
                    otpr.osum = CalcPayerSum(otpr.GetPayer(OTPR_PL_v1_11.TYPE.DEPARTURE_PAYER));
                }
            }

            // sum_pereb is set only when some osum was found and an arrival payer exists. It then
            // holds the total of that payer's pays with kod "26", or null when that total is zero.
            if (otpr.osum != null)
            {
                OTPR_PL_v1_11 recip = otpr.GetPayer(OTPR_PL_v1_11.TYPE.ARRIVAL_PAYER);
                if (recip != null)
                {
                    otpr.sum_pereb = CalcSumPereb(recip);
                }
            }

            otpr.SPEC_CONDS = ConsSpecialCond2Otpr(cons.SPECIAL_CONDS);
            otpr = ConsShtempel2Otpr(cons.SHTEMPELS, otpr);
            // CIM info comes back null when every copied field is empty, so a blank CIM block is
            // left out.
            otpr.CIM_INFO = ConsCimInfo2Otpr(cons.CIM_INFO);
            // Runs after CLIENTS is filled, so the representative name lands on the recipient
            // client already added rather than on a second recipient entry.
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

        #endregion override methods

        #region ReissueInfo        
        
        /// <summary>
        /// Collects the serial, number and set time the document had before reissue. Each is copied
        /// only when set. Null is returned when IsEmpty reports nothing was filled, so no empty
        /// reissue block is emitted.
        /// </summary>
        OTPR_REISSUE_v1_11 ReissueInfo(CONSIGNMENT cons)
        {
            OTPR_REISSUE_v1_11 reissue = new OTPR_REISSUE_v1_11();
            if (cons.ser_before_recons != null)
            {
                reissue.doc_seria = cons.ser_before_recons;
            }
            if (cons.num_before_recons != null)
            {
                reissue.doc_num = cons.num_before_recons;
            }
            if (cons.set_time_before_recons != null)
            {
                reissue.date_otpr = cons.set_time_before_recons;
            }
            if (!reissue.IsEmpty())
            {
                return reissue;
            }
            return null;
        }        

        #endregion ReissueInfo

        #region RefuseEPD

        /// <summary>
        /// Maps the refusal act one to one under the OTPR field names, for example act_num to
        /// act_nom and fio to pib. Null input gives null, so REFUSE_EPD is omitted.
        /// </summary>
        OTPR_REFUSE_EPD_v1_11 RefuseEPD2Otpr(CONS_REFUSE_EPD cons_refuse_epd)
        {
            if (cons_refuse_epd == null)
            {
                return null;
            }
            OTPR_REFUSE_EPD_v1_11 refuse = new OTPR_REFUSE_EPD_v1_11();
            refuse.act_date = cons_refuse_epd.act_date;
            refuse.act_nom = cons_refuse_epd.act_num;
            refuse.esr = cons_refuse_epd.esr;
            refuse.info = cons_refuse_epd.info;
            refuse.pib = cons_refuse_epd.fio;
            refuse.rang = cons_refuse_epd.rang;
            return refuse;
        }

        #endregion RefuseEPD

        #region Acts

        /// <summary>
        /// Merges acts for wagons marked removed (from Wagons2Acts) with the consignment's own acts
        /// that are not empty, in that order. The list is created lazily, so the result is null,
        /// never an empty list, when neither source yields an act.
        /// </summary>
        List<OTPR_ACT_v1_11> GetConsActs()
        {
            List<OTPR_ACT_v1_11> acts = Wagons2Acts();

            if (cons.ACTS != null)
            {
                foreach (CONS_ACT act in cons.ACTS)
                {
                    if (!act.IsEmpty())
                    {
                        OTPR_ACT_v1_11 otpr_act = ConsAct2OtprAct(act);
                        if (acts == null)
                        {
                            acts = new List<OTPR_ACT_v1_11>();
                        }
                        acts.Add(otpr_act);
                    }
                }
            }
            return acts;
        }

        /// <summary>
        /// Copies one act and translates its type code: "0" to "common", "1" to "commercial", "4"
        /// to "GY-23a". Any other code, null included, leaves type unassigned rather than passing
        /// the raw code through.
        /// </summary>
        OTPR_ACT_v1_11 ConsAct2OtprAct(CONS_ACT cons_act)
        {
            OTPR_ACT_v1_11 otpr_act = new OTPR_ACT_v1_11();
            otpr_act.nom_akt = cons_act.act_num;
            otpr_act.date_akt = cons_act.date;
            otpr_act.oper_date = cons_act.oper_date;
            otpr_act.prichina_akt = cons_act.reason;
            otpr_act.stn_akt = cons_act.stn;
            otpr_act.stn_name_akt = cons_act.stn_name;
            otpr_act.carrier_kod = cons_act.carrier_code;
            otpr_act.carrier_name = cons_act.carrier_name;
            otpr_act.zd_kod = cons_act.rw_smgs;
            otpr_act.responsible_person = cons_act.responsible_person;
            if (cons_act.type != null)
            {
                switch (cons_act.type)
                {
                    case "0": otpr_act.type = "common"; break;
                    case "1": otpr_act.type = "commercial"; break;
                    case "4": otpr_act.type = "GY-23a"; break;                    
                }
            }
            return otpr_act;
        }

        #endregion Acts

        #region Carriers

        /// <summary>
        /// Returns null only when CARRIERS is null. Entries that IsEmpty reports as empty are
        /// skipped, so a list whose entries are all empty gives an empty list, not null. The
        /// remaining carriers keep their order.
        /// </summary>
        List<OTPR_CARRIER_v1_11> GetOTPRCarriers()
        {
            if (cons.CARRIERS == null)
            {
                return null;
            }
            List<OTPR_CARRIER_v1_11> carriers = new List<OTPR_CARRIER_v1_11>();
            foreach (CONS_CARRIER cons_carrier in cons.CARRIERS)
            {
                if (!cons_carrier.IsEmpty())
                {
                    OTPR_CARRIER_v1_11 carrier = ConsCarrier2OtprCarrier(cons_carrier);
                    carriers.Add(carrier);
                }
            }
            return carriers;
        }

        /// <summary>
        /// Field-for-field copy of one carrier. The code becomes kod, and the rw_smgs in and out
        /// codes become zd_kod_in and zd_kod_out.
        /// </summary>
        OTPR_CARRIER_v1_11 ConsCarrier2OtprCarrier(CONS_CARRIER cons_carrier)
        {
            OTPR_CARRIER_v1_11 carrier = new OTPR_CARRIER_v1_11();
            carrier.address = cons_carrier.address;
            carrier.esr_in = cons_carrier.esr_in;
            carrier.esr_name_in = cons_carrier.esr_name_in;
            carrier.esr_name_out = cons_carrier.esr_name_out;
            carrier.esr_out = cons_carrier.esr_out;
            carrier.kod = cons_carrier.code;
            carrier.name = cons_carrier.name;
            carrier.sector_num = cons_carrier.sector_num;
            carrier.status = cons_carrier.status;
            carrier.zd_kod_in = cons_carrier.rw_smgs_in;
            carrier.zd_kod_out = cons_carrier.rw_smgs_out;
            return carrier;
        }

        #endregion Carriers

        #region Frontier marks

        /// <summary>
        /// Same pattern as GetOTPRCarriers: a null source gives null, empty marks are dropped, and
        /// the rest keep their order, possibly leaving an empty list.
        /// </summary>
        List<OTPR_FRONTIER_MARK_v1_11> GetOTPRFrontier_marks()
        {
            if (cons.FRONTIER_MARKS == null)
            {
                return null;
            }
            List<OTPR_FRONTIER_MARK_v1_11> marks = new List<OTPR_FRONTIER_MARK_v1_11>();
            foreach (CONS_FRONTIER_MARK cons_frontier_mark in cons.FRONTIER_MARKS)
            {
                if (!cons_frontier_mark.IsEmpty())
                {
                    OTPR_FRONTIER_MARK_v1_11 mark = ConsFrontier_mark2OtprFrontier_mark(cons_frontier_mark);
                    marks.Add(mark);
                }
            }
            return marks;
        }

        /// <summary>
        /// Copies one frontier crossing mark. The direction and crossing date are passed through
        /// unchanged, and rw_smgs becomes zd_kod.
        /// </summary>
        OTPR_FRONTIER_MARK_v1_11 ConsFrontier_mark2OtprFrontier_mark(CONS_FRONTIER_MARK cons_frontier_mark)
        {
            OTPR_FRONTIER_MARK_v1_11 frontier_mark = new OTPR_FRONTIER_MARK_v1_11();
            frontier_mark.carrier_kod = cons_frontier_mark.carrier_code;
            frontier_mark.carrier_name = cons_frontier_mark.carrier_name;
            frontier_mark.cross_date = cons_frontier_mark.cross_date;
            frontier_mark.direction = cons_frontier_mark.direction;
            frontier_mark.esr = cons_frontier_mark.esr;
            frontier_mark.esr_name = cons_frontier_mark.esr_name;
            frontier_mark.zd_kod = cons_frontier_mark.rw_smgs;
            return frontier_mark;
        }

        #endregion Frontier marks

        #region Pass marks

        /// <summary>
        /// Same pattern as GetOTPRCarriers for pass marks: null only for a null source, empty
        /// entries skipped, order kept.
        /// </summary>
        List<OTPR_PASS_MARK_v1_11> GetOTPRPass_marks()
        {
            if (cons.PASS_MARKS == null)
            {
                return null;
            }
            List<OTPR_PASS_MARK_v1_11> marks = new List<OTPR_PASS_MARK_v1_11>();
            foreach (CONS_PASS_MARK cons_pass_mark in cons.PASS_MARKS)
            {
                if (!cons_pass_mark.IsEmpty())
                {
                    OTPR_PASS_MARK_v1_11 mark = ConsPass_mark2OtprPass_mark(cons_pass_mark);
                    marks.Add(mark);
                }
            }
            return marks;
        }

        /// <summary>
        /// Copies one pass mark. carrier_code becomes carrier_kod and rw_smgs becomes zd_kod; the
        /// dates are not reformatted.
        /// </summary>
        OTPR_PASS_MARK_v1_11 ConsPass_mark2OtprPass_mark(CONS_PASS_MARK cons_pass_mark)
        {
            OTPR_PASS_MARK_v1_11 pass_mark = new OTPR_PASS_MARK_v1_11();
            pass_mark.carrier_kod = cons_pass_mark.carrier_code;
            pass_mark.carrier_name = cons_pass_mark.carrier_name;
            pass_mark.esr = cons_pass_mark.esr;
            pass_mark.esr_name = cons_pass_mark.esr_name; 
            pass_mark.pass_date= cons_pass_mark.pass_date;
            pass_mark.zd_kod = cons_pass_mark.rw_smgs;
            return pass_mark;
        }

        #endregion Pass marks

        #region Prolongations

        /// <summary>
        /// Same pattern as GetOTPRCarriers for prolongations: null only for a null source, empty
        /// entries skipped, order kept.
        /// </summary>
        List<OTPR_PROLONGATION_v1_11> GetOTPRProlongations()
        {
            if (cons.PROLONGATIONS == null)
            {
                return null;
            }
            List<OTPR_PROLONGATION_v1_11> prolongations = new List<OTPR_PROLONGATION_v1_11>();
            foreach (CONS_PROLONGATION cons_prolongation in cons.PROLONGATIONS)
            {
                if (!cons_prolongation.IsEmpty())
                {
                    OTPR_PROLONGATION_v1_11 prolongation = ConsProlongation2OtprProlongation(cons_prolongation);
                    prolongations.Add(prolongation);
                }
            }
            return prolongations;
        }

        /// <summary>
        /// The consignment's code becomes the reason, and date_from and date_to become the start
        /// and end of the delay. An empty or null type_pr is written as "0", so the OTPR type is
        /// never empty.
        /// </summary>
        OTPR_PROLONGATION_v1_11 ConsProlongation2OtprProlongation(CONS_PROLONGATION cons_prolongation)
        {
            OTPR_PROLONGATION_v1_11 prolongation = new OTPR_PROLONGATION_v1_11();
            prolongation.carrier_kod = cons_prolongation.carrier_code;
            prolongation.carrier_name = cons_prolongation.carrier_name;
            prolongation.date_end_delay = cons_prolongation.date_to;
            prolongation.date_start_delay = cons_prolongation.date_from;
            prolongation.esr = cons_prolongation.esr;
            prolongation.esr_name = cons_prolongation.esr_name;
            prolongation.reason = cons_prolongation.code;
            prolongation.type = string.IsNullOrEmpty(cons_prolongation.type_pr) ? "0" : cons_prolongation.type_pr;
            prolongation.user_reason_name = cons_prolongation.user_reason_name;
            prolongation.zd_kod = cons_prolongation.rw_smgs;
            return prolongation;
        }

        #endregion Prolongations

        #region category

        /*
           Категорії перевезень:
           2 – вагон;
           4 – група вагонів;
           6 – маршрут з вагонів, що прямують групою вагонів;
           10 – контейнер;
           12 – група контейнерів;
           14 – маршрут з контейнерів, що прямують групою контейнерів.
         */
        OTPR_v1_11 ConsCategory2Otpr(CONSIGNMENT cons, OTPR_v1_11 otpr)
        {
            // Only the no_work_park category is re-derived; any other category is copied into vid
            // as is, with priznak cleared. For no_work_park, priznak becomes "1" and vid is chosen
            // from counts. Exactly one container gives container. More than one gives
            // container_route when route_num is set, or container_group otherwise. With no
            // containers, more than one wagon gives route or wagon_group the same way. Everything
            // else, zero wagons included, gives wagon. Example: three containers with route_num
            // set gives container_route.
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
                otpr.priznak = null;
                otpr.vid = cons.category;
            }
            return otpr;
        }

        #endregion category

        #region payments

        /// <summary>
        /// Attaches consignment payments to OTPR payers. Duplicate arrival payments are removed
        /// first, which edits cons_payments in place. Each payment's code and direction are looked
        /// up in PaysDB, and an unknown pair yields null, so that payment is skipped. When a UZ
        /// payer exists, only arrival payments are added to it, with their sum, and departure
        /// payments are dropped. Otherwise payments get document data, currency and mode and go to
        /// the departure or arrival payer.
        /// </summary>
        OTPR_v1_11 ConsPayments2Otpr(List<CONS_PAYMENT> cons_payments, List<CONS_GU57> cons_gu57s, OTPR_v1_11 otpr)
        {
            if (cons_payments == null)
            {
                return otpr;
            }
            DeleteDublicateArrivalPayments(cons_payments);

            string DEPARTURE = CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D");
            string ARRIVAL = CONS_PAYMENT.DIRECTION.ARRIVAL.ToString("D");

            OTPR_PL_v1_11 dep_otpr_payer = FindOtprPayer(otpr, OTPR_PL_v1_11.TYPE.DEPARTURE_PAYER);
            OTPR_PL_v1_11 arr_otpr_payer = FindOtprPayer(otpr, OTPR_PL_v1_11.TYPE.ARRIVAL_PAYER);

            // With check_pay_type true, the UZ payer is found only when type_pay equals the UZ pay
            // type. ConsPayInfo2OtprTaks must therefore already have run, or every payment takes
            // the ordinary route below.
            OTPR_PL_v1_11 uz_payer = FindOtprUzPayer(otpr, true);
            foreach (CONS_PAYMENT cons_payment in cons_payments)
            {
                OTPR_PAY_v1_11 otpr_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_11>(cons_payment.code, 
                                                                                    cons_payment.direction);
                if (otpr_pay == null)
                {
                    continue;
                }
                if (uz_payer != null)
                {
                    if (cons_payment.direction == ARRIVAL)
                    {
                        otpr_pay.summa = ConsSum2OtprSum(cons_payment.sum);
                        uz_payer.AddPay(otpr_pay);
                    }
                }
                else
                {
                    // Cash payments take their document number and series from the GU-57 entry
                    // with the same code and direction. A payment that ends up with neither a kod
                    // nor a document number is skipped.
                    if (cons_payment.money_type == CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D"))
                    {
                        CONS_GU57 gu57 = FindGU57(cons_gu57s, cons_payment.code, cons_payment.direction);
                        if (gu57 != null)
                        {
                            otpr_pay.nom_doc = gu57.num;
                            otpr_pay.ser_doc = gu57.series;
                        }
                    }
                    if (otpr_pay.kod == null && otpr_pay.nom_doc == null)
                    {
                        continue; // skip invalid payment
                    }
                    // The sum is normalised to the form without a point; for example "100.5"
                    // becomes "10050".
                    otpr_pay.summa = ConsSum2OtprSum(cons_payment.sum);
                    otpr_pay.currency = cons_payment.currency;
                    // currency may be null
                    if (otpr_pay.currency == null)
                    {
                        // When the payment carries no currency, the literal "980" is forced, so
                        // every pay routed below has a currency.
                        otpr_pay.currency = "980"; // forcing
                    }
                    otpr_pay.stn = cons_payment.stn;
                    otpr_pay.date = cons_payment.date;
                    // pr_avt is MANUAL only when hand_mode equals the MANUAL code. Any other
                    // value, null included, counts as automatic, and PaysDB's routing check below
                    // uses this value.
                    otpr_pay.pr_avt = cons_payment.hand_mode == CONS_PAYMENT.HAND_MODE.MANUAL.ToString("D") ? OTPR_PAY_v1_11.PR_AVT.MANUAL.ToString("D") : OTPR_PAY_v1_11.PR_AVT.AUTOMATIC.ToString("D");

                    // wrong direction payments must be thrown to appropriate payer
                    if (cons_payment.direction == DEPARTURE || PaysDB.IsArrivingPayForDeparturePayer(otpr_pay.kod, otpr_pay.pr_avt))
                    {
                        // A payment routed to a payer that is absent is dropped without notice. A
                        // payment whose direction is neither the departure nor the arrival code,
                        // and that PaysDB does not reassign, is dropped too.
                        if (dep_otpr_payer != null)
                        {
                            dep_otpr_payer.AddPay(otpr_pay);
                        }
                    }
                    else if (cons_payment.direction == ARRIVAL)
                    {
                        if (arr_otpr_payer != null)
                        {
                            arr_otpr_payer.AddPay(otpr_pay);
                        }
                    }
                }
            }

            return otpr;
        }

        /// <summary>
        /// Returns the first payer whose kod_adm equals the UZ railway code, or null when there are
        /// no payers or none matches. With check_pay_type set, it also requires the document's
        /// type_pay to be the UZ pay type before searching.
        /// </summary>
        OTPR_PL_v1_11 FindOtprUzPayer(OTPR_v1_11 otpr, bool check_pay_type)
        {
            if (otpr.PAYERS == null)
            {
                return null;
            }

            if (check_pay_type)
            {
                if (otpr.type_pay != CONS_PAY_INFO.PAY_TYPE.UZ.ToString("D"))
                {
                    return null;
                }
            }

            string UZ_RW_ID = CONSIGNMENT.RAILWAY.UZ.ToString("D");
            foreach (OTPR_PL_v1_11 p in otpr.PAYERS)
            {
                if (p.kod_adm == UZ_RW_ID)
                {
                    return p;
                }
            }
            return null;
        }

        OTPR_PL_v1_11 FindOtprPayer(OTPR_v1_11 otpr, OTPR_PL_v1_11.TYPE type)
        {
            if (otpr.PAYERS == null)
            {
                return null;
            }

            // Payer types are stored as decimal strings, so the enum is compared through its
            // integer value. ToOTPRPayer writes the consignment direction there, defaulting to
            // "2". The first match is returned.
            string str_type = ((int)type).ToString();
            foreach (OTPR_PL_v1_11 p in otpr.PAYERS)
            {
                if (p.type == str_type)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first GU-57 whose code and direction both equal the payment's. Null is
        /// returned when the list or the code is null, or when nothing matches.
        /// </summary>
        CONS_GU57 FindGU57(List<CONS_GU57> cons_gu57s, string payment_code, string payment_direction)
        {
            if (cons_gu57s == null || payment_code == null)
            {
                return null;
            }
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
        /// Static and shared by every call of ConsSum2OtprSum; nothing writes to it.
        /// </summary>
        static char[] g_cons_sum_separator = new char[] { '.' };
        /// <summary>
        /// Converts a decimal sum string to digits without the point, always keeping two fraction
        /// digits. Examples: "12" becomes "1200", "12." becomes "1200", "12.5" becomes "1250", and
        /// "12.345" becomes "1234". Only the first two parts are used, so "1.2.3" gives "120". Null
        /// stays null. CalcPayerSum and CalcSumPereb later parse the result as an unsigned integer.
        /// </summary>
        public static string ConsSum2OtprSum(string cons_sum)
        {
            if (cons_sum == null)
            {
                return null;
            }

            string[] str_parts = cons_sum.Split(g_cons_sum_separator);
            if (str_parts.Length <= 1)
            {
                // Split always returns at least one part, so this branch covers a sum with no
                // point at all; two zeros are appended, e.g. "45" becomes "4500".
                return cons_sum + "00"; // don't forget Data.ChkSum !!
            }

            if (str_parts[1].Length == 0)
            {
                str_parts[1] = "00";
            }
            else if (str_parts[1].Length == 1)
            {
                str_parts[1] += "0";
            }

            // Fraction digits beyond the second are cut off, not rounded: ".999" keeps "99".
            string sum = str_parts[0] + str_parts[1].Substring(0, 2); // there are cut of 3+th and others symbols from `str_parts[1]' here
            return sum;
        }

        /// <summary>
        /// Reads transplan from the route that cons marks as current. Null is returned when there
        /// are no routes or no current route.
        /// </summary>
        string GetTransplan(CONSIGNMENT cons)
        {
            if (cons.FROM_TO == null)
            {
                return null;
            }
            CONS_FROM_TO route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            if (route != null)
            {
                return route.transplan;
            }
            return null;
        }

        #endregion payments

        #region OTPR_v1_11.TAKS

        /// <summary>
        /// Fills the payment section: type_pay, distance, carry schemas and tariff coefficient rows
        /// (TAKS). A null argument leaves otpr unchanged; the body itself reads the values through
        /// cons.PAY_INFO.
        /// </summary>
        OTPR_v1_11 ConsPayInfo2OtprTaks(CONS_PAY_INFO cons_pay_info, OTPR_v1_11 otpr)
        {
            if (cons_pay_info == null)
            {
                return otpr;
            }
            otpr.type_pay = cons.PAY_INFO.pay_type; // "0" - оформляється документом ГУ-20у, "1" - тощо (from 2011-02-01)

            // A non-empty hand_distance wins over the calculated distance and sets pr_distance to
            // "1". Otherwise only distance_way is written and pr_distance is left as it was.
            if (cons.PAY_INFO.hand_distance != null && cons.PAY_INFO.hand_distance.Length > 0)
            {
                otpr.pr_distance = "1";
                otpr.distance_way = cons.PAY_INFO.hand_distance; // longer distance of manual route
            }
            else
            {
                otpr.distance_way = cons.PAY_INFO.distance; // according to GDSP route, see 'cons.route_num'
            }

            // Manual schemas are appended before automatic ones, and both calls add to the same
            // list, which starts from whatever SCHEMA already holds.
            otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.hand_carry_sch, true, otpr.SCHEMA);
            otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.carry_sch, false, otpr.SCHEMA);

            // TAKS pairs each coefficient with one exceptional tariff. The tariffs from
            // ReadTariffs form a queue, automatic codes first, then manual ones. Each coefficient,
            // in the order coeff, hand_coeff, coeff_hilo, hand_coeff_hilo, takes the next tariff,
            // and tariffs left over get rows of their own without a coefficient. Example: coeff
            // "1.1", tariff_code "A,B" and hand_tariff_code "C" give the rows {1.1, A auto}, {B
            // auto} and {C manual}.
            if (cons.PAY_INFO.coeff != null 
                || cons.PAY_INFO.hand_coeff != null 
                || cons.PAY_INFO.coeff_hilo != null 
                || cons.PAY_INFO.hand_coeff_hilo != null 
                || cons.PAY_INFO.tariff_code != null 
                || cons.PAY_INFO.hand_tariff_code != null)
            {
                List<OTPR_TAKS_v1_11> taks_l = new List<OTPR_TAKS_v1_11>();
                List<OTPR_TAKS_v1_11> otpr_iskl_tariffs = null;
                if (cons.PAY_INFO != null)
                {
                    otpr_iskl_tariffs = ReadTariffs(cons.PAY_INFO.tariff_code, cons.PAY_INFO.hand_tariff_code);
                }

                if (cons.PAY_INFO.coeff != null)
                {
                    OTPR_TAKS_v1_11 taks = new OTPR_TAKS_v1_11();
                    taks.coeff_value = cons.PAY_INFO.coeff;
                    taks.coeff_mode = OTPR_TAKS_v1_11.COEFF_MODE.AUTOMATIC.ToString("D");
                    AddIsklTariff(taks, ref otpr_iskl_tariffs);
                    taks_l.Add(taks);
                }

                if (cons.PAY_INFO.hand_coeff != null)
                {
                    OTPR_TAKS_v1_11 taks = new OTPR_TAKS_v1_11();
                    taks.coeff_value = cons.PAY_INFO.hand_coeff;
                    taks.coeff_mode = OTPR_TAKS_v1_11.COEFF_MODE.MANUAL.ToString("D");
                    AddIsklTariff(taks, ref otpr_iskl_tariffs);
                    taks_l.Add(taks);
                }

                // The hilo coefficients differ from the plain ones only by coeff_type being set to
                // the up-down type; the plain rows leave coeff_type unassigned.
                if (cons.PAY_INFO.coeff_hilo != null)
                {
                    OTPR_TAKS_v1_11 taks = new OTPR_TAKS_v1_11();
                    taks.coeff_value = cons.PAY_INFO.coeff_hilo;
                    taks.coeff_mode = OTPR_TAKS_v1_11.COEFF_MODE.AUTOMATIC.ToString("D");
                    taks.coeff_type = OTPR_TAKS_v1_11.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D");
                    AddIsklTariff(taks, ref otpr_iskl_tariffs);
                    taks_l.Add(taks);
                }

                if (cons.PAY_INFO.hand_coeff_hilo != null)
                {
                    OTPR_TAKS_v1_11 taks = new OTPR_TAKS_v1_11();
                    taks.coeff_value = cons.PAY_INFO.hand_coeff_hilo;
                    taks.coeff_mode = OTPR_TAKS_v1_11.COEFF_MODE.MANUAL.ToString("D");
                    taks.coeff_type = OTPR_TAKS_v1_11.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D");
                    AddIsklTariff(taks, ref otpr_iskl_tariffs);
                    taks_l.Add(taks);
                }

                // Drains the tariffs no coefficient took. Each pass removes one through
                // AddIsklTariff, so the loop always ends.
                while (otpr_iskl_tariffs != null && otpr_iskl_tariffs.Count > 0) // есть еще искл. ставки - test7.894
                {
                    OTPR_TAKS_v1_11 taks = new OTPR_TAKS_v1_11();
                    AddIsklTariff(taks, ref otpr_iskl_tariffs);
                    taks_l.Add(taks);
                }

                // TAKS stays unassigned when nothing was produced. That happens, for example, when
                // tariff_code is an empty string and every coefficient is null.
                if (taks_l.Count > 0)
                {
                    otpr.TAKS = taks_l;
                }
            }

            return otpr;
        }

        /// <summary>
        /// Moves the first queued exceptional tariff onto taks and removes it from the list, so
        /// later rows take the next one. It does nothing once the list is null or empty. The list
        /// is passed by ref, but this method only shrinks it and never replaces it.
        /// </summary>
        private void AddIsklTariff(OTPR_TAKS_v1_11 taks, ref List<OTPR_TAKS_v1_11> tariff)
        {
            if (tariff == null || tariff.Count == 0)
            {
                return;
            }
            OTPR_TAKS_v1_11 t = tariff[0];
            taks.iskl_mode = t.iskl_mode;
            taks.iskl_tar = t.iskl_tar;
            tariff.RemoveAt(0);
        }

        /// <summary>
        /// Splits both comma-separated code strings into exceptional tariff rows, automatic first,
        /// then manual, keeping their order. Split keeps empty pieces, so "A,,B" yields an empty
        /// code in the middle. Returns null when both strings are null or empty.
        /// </summary>
        List<OTPR_TAKS_v1_11> ReadTariffs(string cons_tariff, string cons_hand_tariff)
        {

            List<OTPR_TAKS_v1_11> taks_tariff_l = null;
            // cons_tariff
            if (!string.IsNullOrEmpty(cons_tariff))
            {
                if (taks_tariff_l == null)
                {
                    taks_tariff_l = new List<OTPR_TAKS_v1_11>();
                }

                string[] codes = cons_tariff.Split(',');
                foreach (string c in codes)
                {
                    OTPR_TAKS_v1_11 taks = new OTPR_TAKS_v1_11();
                    taks.iskl_mode = OTPR_TAKS_v1_11.ISKL_MODE.AUTOMATIC.ToString("D");
                    taks.iskl_tar = c;
                    taks_tariff_l.Add(taks);
                }
            }

            // cons_hand_tariff
            if (!string.IsNullOrEmpty(cons_hand_tariff))
            {
                if (taks_tariff_l == null)
                {
                    taks_tariff_l = new List<OTPR_TAKS_v1_11>();
                }

                string[] hcodes = cons_hand_tariff.Split(',');
                foreach (string c in hcodes)
                {
                    OTPR_TAKS_v1_11 taks = new OTPR_TAKS_v1_11();
                    taks.iskl_mode = OTPR_TAKS_v1_11.ISKL_MODE.MANUAL.ToString("D");
                    taks.iskl_tar = c;
                    taks_tariff_l.Add(taks);
                }
            }

            if (taks_tariff_l == null || taks_tariff_l.Count <= 0)
            {
                return null;
            }

            return taks_tariff_l;
        }

        #endregion OTPR_v1_11.TAKS

        #region OTPR_v1_11.PAC

        /// <summary>
        /// Builds the packaging block from two sources: per-place gross and net weights from
        /// CARGO_INFO, and the number of places summed over all cargos of all wagons. Container
        /// cargos are not counted. The place count is written only when positive, and null is
        /// returned when IsEmpty reports nothing was set.
        /// </summary>
        OTPR_PAC_v1_11 Cons2OtprPac(CONSIGNMENT cons)
        {
            OTPR_PAC_v1_11 otpr_pac = new OTPR_PAC_v1_11();
            if (cons.CARGO_INFO != null)
            {
                otpr_pac.weight_place_br = cons.CARGO_INFO.place_brutto;
                otpr_pac.weight_place_net = cons.CARGO_INFO.place_netto;
            }

            int pc = 0;
            if (cons.WAGONS != null)
            {
                foreach (CONS_WAGON w in cons.WAGONS)
                {
                    pc += TotalPlaces(w.CARGOS);
                }
            }
            if (pc > 0)
            {
                otpr_pac.kol_pac = Convert.ToString(pc);
            }

            if (otpr_pac.IsEmpty())
            {
                return null;
            }
            return otpr_pac;
        }

        /// <summary>
        /// Adds up the places of every cargo whose value is not null. Convert.ToInt32 throws
        /// FormatException for a non-numeric value, so one such entry aborts the whole ToOTPR call.
        /// </summary>
        int TotalPlaces(List<CONS_CARGO> cons_cargos)
        {
            if (cons_cargos == null)
            {
                return 0;
            }
            int p = 0;
            foreach (CONS_CARGO c in cons_cargos)
            {
                if (c.places != null)
                {
                    p += Convert.ToInt32(c.places);
                }
            }
            return p;
        }

        #endregion OTPR_v1_11.PAC

        #region CommercialConditions

        /// <summary>
        /// Maps each commercial condition to an OTPR one through its constructor, keeping order. A
        /// null or empty list gives null, so the section is omitted.
        /// </summary>
        List<OTPR_COMMERCIAL_CONDITION_v1_11> ConsCommercialConds2Otpr(List<CONS_COMMERCIAL_CONDITION> cons_conds)
        {
            if (cons_conds == null || cons_conds.Count == 0)
            {
                return null;
            }
            List<OTPR_COMMERCIAL_CONDITION_v1_11> otpr_conds = new List<OTPR_COMMERCIAL_CONDITION_v1_11>();
            foreach (CONS_COMMERCIAL_CONDITION cc in cons_conds)
            {
                otpr_conds.Add(new OTPR_COMMERCIAL_CONDITION_v1_11(cc.code, cc.param, cc.param_de));
            }
            return otpr_conds;
        }
        
        #endregion CommercialConditions

        #region SENDER_STATMENTS
        
        /// <summary>
        /// Same mapping pattern for sender statements: code, param and param_de go through the
        /// constructor, and a null or empty list gives null.
        /// </summary>
        List<OTPR_SENDER_STATMENT_v1_11> ConsSenderStatments2Otpr(List<CONS_SENDER_STATEMENT> cons_statments)
        {
            if (cons_statments == null || cons_statments.Count == 0)
            {
                return null;
            }
            List<OTPR_SENDER_STATMENT_v1_11> otpr_statments = new List<OTPR_SENDER_STATMENT_v1_11>();
            foreach (CONS_SENDER_STATEMENT cs in cons_statments)
            {
                otpr_statments.Add(new OTPR_SENDER_STATMENT_v1_11(cs.code, cs.param, cs.param_de));
            }
            return otpr_statments;
        }

        #endregion SENDER_STATMENTS
        #region SENDER_DOCS

        /// <summary>
        /// Maps each sender document with all its identifying fields through the constructor,
        /// keeping order. A null or empty list gives null.
        /// </summary>
        List<OTPR_SENDER_DOC_v1_11> ConsSenderDocs2Otpr(List<CONS_SENDER_DOC> cons_sender_docs)
        {
            if (cons_sender_docs == null || cons_sender_docs.Count == 0)
            {
                return null;
            }
            List<OTPR_SENDER_DOC_v1_11> otpr_sender_docs = new List<OTPR_SENDER_DOC_v1_11>();
            foreach (CONS_SENDER_DOC cs in cons_sender_docs)
            {
                otpr_sender_docs.Add(new OTPR_SENDER_DOC_v1_11(cs.id, cs.description, cs.doc_date, cs.doc_num, cs.doc_type, cs.doc_type_name, cs.rw_smgs, cs.doc_count));
            }
            return otpr_sender_docs;
        }

        #endregion SENDER_DOCS

        #region SPEC_CONDS

        /// <summary>
        /// Maps each special condition with its value and scrap metal details; a null or empty
        /// SPECIAL_CONDS gives null.
        /// </summary>
        List<OTPR_SPEC_COND_v1_11> ConsSpecialCond2Otpr(List<CONS_SPECIAL_COND> cons_special_conds)
        {
            if (cons.SPECIAL_CONDS == null || cons.SPECIAL_CONDS.Count == 0)
            {
                return null;
            }
            List<OTPR_SPEC_COND_v1_11> spec_conds = new List<OTPR_SPEC_COND_v1_11>();
            foreach (CONS_SPECIAL_COND c in cons_special_conds)
            {
                spec_conds.Add(new OTPR_SPEC_COND_v1_11(c.code, c.val,
                                                        c.scrap_metal_name, c.scrap_metal_owner, c.scrap_metal_code));
            }
            return spec_conds;
        }

        #endregion SPEC_CONDS

        #region RW_STATMENTS        
        /// <summary>
        /// Copies code, param and param_de of each railway statement into a new object, keeping
        /// order. A null or empty list gives null.
        /// </summary>
        List<OTPR_RW_STATMENT_v1_11> ConsRWStatments2Otpr(List<CONS_RW_STATMENT> cons_statments)
        {
            if (cons_statments == null || cons_statments.Count == 0)
            {
                return null;
            }
            List<OTPR_RW_STATMENT_v1_11> otpr_statments = new List<OTPR_RW_STATMENT_v1_11>();
            foreach (CONS_RW_STATMENT cs in cons_statments)
            {
                OTPR_RW_STATMENT_v1_11 os = new OTPR_RW_STATMENT_v1_11();
                os.code = cs.code;
                os.param = cs.param;
                os.param_de = cs.param_de;
                otpr_statments.Add(os);
            }
            return otpr_statments;
        }

        #endregion RW_STATMENTS 

        #region 20, 30, 31, 32, 33, 34

        /// <summary>
        /// Converts each consignment payer with ToOTPRPayer, keeping order. ConsPayments2Otpr later
        /// finds payers in this list by type and administration code.
        /// </summary>
        List<OTPR_PL_v1_11> ConsPayers2OtprPayers(List<CONS_PAYER> cons_payers)
        {
            if (cons.PAYERS == null)
            {
                return null;
            }
            List<OTPR_PL_v1_11> otpr_payers = new List<OTPR_PL_v1_11>();
            foreach (CONS_PAYER p in cons.PAYERS)
            {
                OTPR_PL_v1_11 otpr_p = this.ToOTPRPayer(p);
                otpr_payers.Add(otpr_p);
            }
            return otpr_payers;
        }

        #endregion 20, 30, 31, 32, 33, 34

        #region 42, 51, 52

        /// <summary>
        /// Copies one route leg; route_index is the position it will take in ROUTE. rw_smgs_from
        /// and rw_smgs_to become zd_otpr and zd_nazn, which ConsRoute2Otpr uses to override rw_from
        /// and rw_to when _IsSMGS2015 is set. Null input gives null.
        /// </summary>
        OTPR_ROUTE_v1_11 ConsFromTo2OtrpRoute(CONS_FROM_TO cons_route, string route_index)
        {
            if (cons_route == null)
            {
                return null;
            }
            OTPR_ROUTE_v1_11 route = new OTPR_ROUTE_v1_11();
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
                route.LOCALIZATION = new OTPR_ROUTE_LOC_v1_11();
                route.LOCALIZATION.lang = cons_route.FROM_TO_LOC.lang;
                route.LOCALIZATION.name_from = cons_route.FROM_TO_LOC.name_from;
                route.LOCALIZATION.name_to = cons_route.FROM_TO_LOC.name_to;
            }
            route.JOINTS = CreateJointsFromConsJoints(cons_route.JOINTS);
            return route;
        }

        /// <summary>
        /// Copies border joints in order, with localised station names when present. When
        /// _IsSMGS2015 is set, admin is replaced by the last two characters of the joint's zd_kod;
        /// for example "12345" gives "45". A null or empty list gives null.
        /// </summary>
        List<OTPR_JOINT_v1_11> CreateJointsFromConsJoints(List<CONS_JOINT> cons_joints)
        {
            if (cons_joints == null || cons_joints.Count == 0)
            {
                return null;
            }
            List<OTPR_JOINT_v1_11> joints = new List<OTPR_JOINT_v1_11>();
            foreach (CONS_JOINT cj in cons_joints)
            {
                OTPR_JOINT_v1_11 joint = new OTPR_JOINT_v1_11();
                joints.Add(joint);
                joint.cross_time = cj.cross_time;
                joint.direction = cj.direction;
                joint.admin = cj.rw_id;
                joint.port_name = cj.port_name;
                joint.zd_kod = cj.rw_smgs;
                joint.stn = cj.stn;
                joint.stn_name = cj.name;
                if (_IsSMGS2015)
                {
                    joint.admin = GetTwoLastChars(joint.zd_kod);
                }
                if (cj.LOCALIZATION != null)
                {
                    joint.LOCALIZATION = new OTPR_JOINT_LOC_v1_11();
                    joint.LOCALIZATION.lang = cj.LOCALIZATION.lang;
                    joint.LOCALIZATION.stn_name = cj.LOCALIZATION.name;
                }
            }
            return joints;
        }

        /// <summary>
        /// Number of routes added so far, which serves as the index of the next route; it is 0
        /// while ROUTE is null.
        /// </summary>
        int RouteCount(OTPR_v1_11 otpr)
        {
            if (otpr.ROUTE == null)
            {
                return 0;
            }
            return otpr.ROUTE.Count;
        }

        /// <summary>
        /// Writes the previous routes first, with indexes "0", "1" and so on, then the current
        /// route. Example: two previous routes get "0" and "1", and the current one gets "2". For
        /// an ADDON_SENDING consignment the current route is not added to ROUTE but copied into
        /// OTPRDP. Otherwise it is appended and may get PEREADR_INFO. A null or empty list leaves
        /// otpr unchanged.
        /// </summary>
        OTPR_v1_11 ConsRoute2Otpr(List<CONS_FROM_TO> cons_routes, OTPR_v1_11 otpr)
        {
            if (cons_routes == null || cons_routes.Count == 0)
            {
                return otpr;
            }
            CONS_FROM_TO current_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            List<CONS_FROM_TO> previous_routes = cons.GetPreviousRoutes();
            foreach (CONS_FROM_TO pr in previous_routes)
            {
                OTPR_ROUTE_v1_11 route = ConsFromTo2OtrpRoute(pr, RouteCount(otpr).ToString());
                if (otpr.ROUTE == null)
                {
                    otpr.ROUTE = new List<OTPR_ROUTE_v1_11>();
                }
                if (_IsSMGS2015 && route != null)
                {
                    // With _IsSMGS2015 set, both administration codes are overwritten by the last
                    // two characters of the SMGS codes, replacing the copied rw_from and rw_to.
                    route.rw_from = GetTwoLastChars(route.zd_otpr);
                    route.rw_to = GetTwoLastChars(route.zd_nazn);
                }
                otpr.ROUTE.Add(route);
            }

            if (current_route != null)
            {
                OTPR_ROUTE_v1_11 route = ConsFromTo2OtrpRoute(current_route, RouteCount(otpr).ToString());
                // Add-on sending: the departure side of the current route and its joints move to
                // OTPRDP, and the old document serial and number become its base document. The
                // destination station of that route is not carried over.
                if (cons.trans_kind == CONSIGNMENT.TRANS_KIND.ADDON_SENDING.ToString("D"))
                {
                    otpr.OTPRDP = new OTPR_DP_v1_11();
                    otpr.OTPRDP.admin_otpr = route.rw_from;
                    otpr.OTPRDP.stn_otpr = route.stn_from;
                    otpr.OTPRDP.stn_name_otpr = route.name_from;
                    otpr.OTPRDP.zd_otpr = route.zd_otpr;
                    otpr.OTPRDP.zd_nazn = route.zd_nazn;
                    if (_IsSMGS2015 && route != null)
                    {
                        otpr.OTPRDP.admin_otpr = GetTwoLastChars(route.zd_otpr);
                    }
                    if (route.LOCALIZATION != null)
                    {
                        otpr.OTPRDP.LOCALIZATION = new OTPR_DP_LOC_v1_11();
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
                    {
                        otpr.ROUTE = new List<OTPR_ROUTE_v1_11>();
                    }
                    if (_IsSMGS2015 && route != null)
                    {
                        route.rw_from = GetTwoLastChars(route.zd_otpr);
                        route.rw_to = GetTwoLastChars(route.zd_nazn);
                    }
                    otpr.ROUTE.Add(route);

                    // PEREADR_INFO is created by the first of these three sources that is present
                    // and shared by the others. The sources are an old serial or number, an old
                    // pay type, and a redirect time. Only REDIRECT[0] is consulted; later
                    // redirects are ignored.
                    if (cons.seria_old != null || cons.num_old != null)
                    {
                        route.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_11();
                        route.PEREADR_INFO.ser_perv_doc = cons.seria_old;
                        route.PEREADR_INFO.nom_perv_doc = cons.num_old;
                    }
                    if (cons.PAY_INFO != null && cons.PAY_INFO.pay_type_old != null)
                    {
                        if (route.PEREADR_INFO == null)
                        {
                            route.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_11();
                        }
                        route.PEREADR_INFO.type_pay_old = cons.PAY_INFO.pay_type_old;
                    }
                    if (cons.REDIRECT != null && cons.REDIRECT.Count > 0
                        && cons.REDIRECT[0].redirect_time != null)
                    {
                        if (route.PEREADR_INFO == null)
                        {
                            route.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_11();
                        }
                        route.PEREADR_INFO.date_pereadr = cons.REDIRECT[0].redirect_time;
                    }
                }
            }

            return otpr;
        }

        #endregion 42, 51, 52

        #region 40, 50
        
        /// <summary>
        /// Copies the cargo recipient's address, passport, warrant and insurance data onto the
        /// document itself. When a name is given, it is stored as representative_pib on the
        /// existing recipient client. If no recipient client exists, a new one is appended to
        /// CLIENTS. Null input leaves otpr unchanged.
        /// </summary>
        OTPR_v1_11 ConsCargoRecipient(CONS_CARGO_RECIPIENT cargo_recipient, OTPR_v1_11 otpr)
        {
            if (cargo_recipient == null)
            {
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

            if (cargo_recipient.name != null)
            {
                OTPR_CLIENT_v1_11 representative_man = GetClient(otpr, OTPR_CLIENT_TYPE.RECEPIENT);
                if (representative_man == null)
                {
                    if (otpr.CLIENTS == null)
                    {
                        otpr.CLIENTS = new List<OTPR_CLIENT_v1_11>();
                    }
                    representative_man = new OTPR_CLIENT_v1_11();
                    representative_man.type = OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
                    otpr.CLIENTS.Add(representative_man);
                }
                representative_man.representative_pib = cargo_recipient.name;
            }

            otpr.date_strah_dog_recipient = cargo_recipient.date_strah_dog_recipient;
            otpr.nom_strah_polis_recipient = cargo_recipient.nom_polis_recipient;
            otpr.strah_komp_recipient = cargo_recipient.strah_komp_recipient;
            otpr.name_strah_komp_recipient = cargo_recipient.name_komp_recipient;

            return otpr;
        }

        /// <summary>
        /// Returns the first client whose type string equals the enum's numeric code. Null is
        /// returned when CLIENTS is null or no client matches.
        /// </summary>
        OTPR_CLIENT_v1_11 GetClient(OTPR_v1_11 otpr, OTPR_CLIENT_TYPE type)
        {
            if (otpr.CLIENTS == null)
            {
                return null;
            }
            foreach (OTPR_CLIENT_v1_11 c in otpr.CLIENTS)
            {
                if (c.type == type.ToString("D"))
                {
                    return c;
                }
            }
            return null;
        }

        #endregion 40, 50

        #region CONS_CIM_INFO

        /// <summary>
        /// Copies every CIM field one to one, then returns null if IsEmpty reports the result as
        /// empty, so a CIM block that is present but blank is omitted.
        /// </summary>
        OTPR_CIM_INFO_v1_11 ConsCimInfo2Otpr(CONS_CIM_INFO cons_cim_info)
        {
            if (cons_cim_info == null)
            {
                return null;
            }
            OTPR_CIM_INFO_v1_11 cim = new OTPR_CIM_INFO_v1_11();
            cim.arc_code = cons_cim_info.arc_code;
            cim.mrn_code = cons_cim_info.mrn_code;
            cim.mrn_condition = cons_cim_info.mrn_condition;
            cim.export_mark = cons_cim_info.export_mark;
            cim.arr_agent_code_1 = cons_cim_info.arr_agent_code_1;
            cim.arr_agent_code_2 = cons_cim_info.arr_agent_code_2;
            cim.arr_agent_code_3 = cons_cim_info.arr_agent_code_3;
            cim.arr_agent_code_4 = cons_cim_info.arr_agent_code_4;
            cim.custom_stn_code = cons_cim_info.custom_stn_code;
            cim.custom_stn_name = cons_cim_info.custom_stn_name;
            cim.custom_stn_name_de = cons_cim_info.custom_stn_name_de;
            cim.cuv = cons_cim_info.cuv;
            cim.dep_agent_code_1 = cons_cim_info.dep_agent_code_1;
            cim.dep_agent_code_2 = cons_cim_info.dep_agent_code_2;
            cim.dep_agent_code_3 = cons_cim_info.dep_agent_code_3;
            cim.dep_agent_code_4 = cons_cim_info.dep_agent_code_4;
            cim.extraordinarily = cons_cim_info.extraordinarily;
            cim.fr_fracht_max = cons_cim_info.fr_fracht_max;
            cim.fr_fracht_sum = cons_cim_info.fr_fracht_sum;
            cim.incoterms_code = cons_cim_info.incoterms_code;
            cim.incoterms_station = cons_cim_info.incoterms_station;
            cim.interest_currency = cons_cim_info.interest_currency;
            cim.interest_value = cons_cim_info.interest_value;
            cim.nonexpert_system = cons_cim_info.nonexpert_system;
            cim.others_agents = cons_cim_info.others_agents;
            cim.payment = cons_cim_info.payment;
            cim.payment_bill_date = cons_cim_info.payment_bill_date;
            cim.payment_bill_num = cons_cim_info.payment_bill_num;
            cim.payment_currency = cons_cim_info.payment_currency;
            cim.place_date_from = cons_cim_info.place_date_from;
            cim.place_from = cons_cim_info.place_from;
            cim.place_name_from = cons_cim_info.place_name_from;
            cim.place_name_from_de = cons_cim_info.place_name_from_de;
            cim.place_name_to = cons_cim_info.place_name_to;
            cim.place_rw_from = cons_cim_info.place_rw_from;
            cim.place_rw_smgs_from = cons_cim_info.place_rw_smgs_from;
            cim.place_to = cons_cim_info.place_to;
            cim.place_transhipment_name = cons_cim_info.place_transhipment_name;
            cim.place_transhipment_name_de = cons_cim_info.place_transhipment_name_de;
            cim.place_transhipment_rw = cons_cim_info.place_transhipment_rw;
            cim.place_transhipment_stn = cons_cim_info.place_transhipment_stn;
            cim.primary_agent = cons_cim_info.primary_agent;
            cim.responsible_person = cons_cim_info.responsible_person;
            cim.route_info = cons_cim_info.route_info;
            cim.sender_note = cons_cim_info.sender_note;
            cim.weight_name_de = cons_cim_info.weight_name_de;

            if (cim.IsEmpty())
            {
                return null;
            }
            return cim;
        }

        #endregion CONS_CIM_INFO

        #region Shtempels

        /// <summary>
        /// Replaces SHTEMPELS with one entry per stamp, keeping column_num; cod and info become
        /// nom_sht and info_sht. A null or empty list leaves SHTEMPELS untouched.
        /// </summary>
        OTPR_v1_11 ConsShtempel2Otpr(List<CONS_SHTEMPEL> cons_shtempels, OTPR_v1_11 otpr)
        {
            if (cons_shtempels == null || cons_shtempels.Count == 0)
            {
                return otpr;
            }
            List<OTPR_SHTEMPEL_v1_11> otpr_shts = new List<OTPR_SHTEMPEL_v1_11>();
            foreach (CONS_SHTEMPEL c in cons_shtempels)
            {
                OTPR_SHTEMPEL_v1_11 shtempel = new OTPR_SHTEMPEL_v1_11();
                shtempel.column_num = c.column_num;
                shtempel.nom_sht = c.cod;
                shtempel.info_sht = c.info;
                otpr_shts.Add(shtempel);
            }
            otpr.SHTEMPELS = otpr_shts;
            return otpr;
        }

        #endregion Shtempels

        #region Cashier

        /// <summary>
        /// Only the first cashier whose direction is "0" is used: its last name goes into
        /// TEXT.name_tov, creating TEXT if needed. Other cashiers are ignored, and with no such
        /// cashier TEXT is not touched.
        /// </summary>
        OTPR_v1_11 ConsCashier2Otpr(List<CONS_CASHIER> cashiers, OTPR_v1_11 otpr)
        {
            if (cashiers == null)
            {
                return otpr;
            }
            foreach (CONS_CASHIER cashier in cashiers)
            {
                if (cashier.direction == "0")
                {
                    OTPR_TEXT_v1_11 text = otpr.TEXT;
                    if (text == null)
                    {
                        text = otpr.TEXT = new OTPR_TEXT_v1_11();
                    }
                    text.name_tov = cashier.last_name;
                    break; // for
                }
            }
            return otpr;
        }

        #endregion

        #region TEXT - text of document

        /// <summary>
        /// Copies cargo attributes onto the document and cargo texts into TEXT. freeze is copied
        /// only when set and not "0". TEXT is created if absent and reset to null if it ends up
        /// empty, so later builders must cope with a null TEXT. A null CARGO_INFO leaves otpr
        /// unchanged.
        /// </summary>
        OTPR_v1_11 CargoInfo2Otpr(CONSIGNMENT cons, CONS_CARGO_INFO cargo_info, OTPR_v1_11 otpr)
        {
            if (cons.CARGO_INFO == null)
            {
                return otpr;
            }
            otpr.pr_vohr = cons.CARGO_INFO.guard;
            if (cons.CARGO_INFO.freeze != null && cons.CARGO_INFO.freeze != "0")
            {
                otpr.freeze = cons.CARGO_INFO.freeze;
            }
            otpr.loader = cons.CARGO_INFO.loader;
            otpr.metod = cons.CARGO_INFO.method;
            otpr.measure_equip_num = cons.CARGO_INFO.measure_equip_num;
            otpr.country_otpr = cons.CARGO_INFO.country_from;
            otpr.country_nazn = cons.CARGO_INFO.country_to;
            otpr.value = cons.CARGO_INFO.cg_value;
            otpr.val_gr = cons.CARGO_INFO.cg_currency;
            OTPR_TEXT_v1_11 text = otpr.TEXT;
            if (text == null)
            {
                text = otpr.TEXT = new OTPR_TEXT_v1_11();
            }
            // trans_plan comes from the current route via GetTransplan, not from CARGO_INFO.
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
            {
                otpr.TEXT = null;
            }
            return otpr;
        }

        /// <summary>
        /// Adds document-wide notes, warrant, contract and place fields to TEXT, reusing what
        /// CargoInfo2Otpr filled. calc_reason is written only when PAY_INFO exists. If the combined
        /// text is still empty, TEXT is dropped to null.
        /// </summary>
        OTPR_v1_11 Cons2OtprText(CONSIGNMENT cons, OTPR_v1_11 otpr)
        {
            OTPR_TEXT_v1_11 text = otpr.TEXT;
            if (text == null)
            {
                text = otpr.TEXT = new OTPR_TEXT_v1_11();
            }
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

        #endregion TEXT - text of document

        #region ACT_v1_11

        /// <summary>
        /// One act per wagon that Wagon2Act accepts, in wagon order. The list is created lazily, so
        /// the result is null when no wagon qualifies.
        /// </summary>
        List<OTPR_ACT_v1_11> Wagons2Acts()
        {
            if (cons.WAGONS == null)
            {
                return null;
            }
            List<OTPR_ACT_v1_11> acts = null;
            foreach (CONS_WAGON cons_wagon in cons.WAGONS)
            {
                OTPR_ACT_v1_11 act = this.Wagon2Act(cons_wagon);
                if (act != null)
                {
                    if (acts == null)
                    {
                        acts = new List<OTPR_ACT_v1_11>();
                    }
                    acts.Add(act);
                }
            }
            return acts;
        }

        OTPR_ACT_v1_11 Wagon2Act(CONS_WAGON cons_wagon)
        {
            // Only wagons with is_removed equal to "1" produce an act. It is built from the
            // wagon's cut data: act number and date, cut station, carrier, and delivery serial and
            // number. With _IsSMGS2015 set, admin_akt becomes the last two characters of
            // cut_rw_smgs. An act that IsEmpty reports as empty gives null.
            if (cons_wagon.is_removed != null && cons_wagon.is_removed == "1")
            {
                OTPR_ACT_v1_11 act = new OTPR_ACT_v1_11();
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
                {
                    act.admin_akt = GetTwoLastChars(act.zd_kod);
                }
                act.prichina_akt = cons_wagon.act_reason;
                act.ser_dved = cons_wagon.ser;
                act.nom_dved = cons_wagon.num;
                act.date_dved = cons_wagon.cut_date;
                if (act.IsEmpty())
                {
                    return null;
                }
                return act;
            }
            return null;
        }

        #endregion OTPR_v1_11.ACTS

        #region OTPR_v1_11.WAGON

        /// <summary>
        /// One OTPR wagon per source wagon, in order. The null check is on WAGONS alone, so with
        /// WAGONS null the result is null even if WAGONS_RLD has entries.
        /// </summary>
        List<OTPR_WAGON_v1_11> Wagons2OTPRWagons()
        {
            if (cons.WAGONS == null)
            {
                return null;
            }
            List<OTPR_WAGON_v1_11> wagons = new List<OTPR_WAGON_v1_11>();
            List<CONS_WAGON> cons_wagons = null;
            if (cons.category == CONSIGNMENT.Category.container_group.ToString("D")
                || cons.category == CONSIGNMENT.Category.container_route.ToString("D"))
            {
                // For container group and container route categories, the wagons come from
                // WAGONS_RLD when that list is non-empty, and from WAGONS otherwise.
                cons_wagons = (cons.WAGONS_RLD != null && cons.WAGONS_RLD.Count > 0) ? cons.WAGONS_RLD : cons.WAGONS;
            }
            else
            {
                cons_wagons = cons.WAGONS;
            }
            foreach (CONS_WAGON cons_wagon in cons_wagons)
            {
                OTPR_WAGON_v1_11 wagon = this.Wagon2OTPRWagon(cons_wagon);
                wagons.Add(wagon);
            }
            return wagons;
        }

        /// <summary>
        /// Maps one wagon with its cargos, seals, reload data and per-wagon payments. With
        /// _IsSMGS2015 set, kod_adm is replaced by the last two characters of zd_kod.
        /// </summary>
        OTPR_WAGON_v1_11 Wagon2OTPRWagon(CONS_WAGON cons_wagon)
        {
            OTPR_WAGON_v1_11 otpr_wagon = new OTPR_WAGON_v1_11();
            otpr_wagon.nomer = cons_wagon.wagon_num;
            otpr_wagon.kod_adm = cons_wagon.rw_owner;
            otpr_wagon.kod_firm_owner = cons_wagon.code_firm_owner;
            otpr_wagon.kol_os = cons_wagon.axis;
            otpr_wagon.pr_sobst = cons_wagon.property;
            otpr_wagon.use = cons_wagon.use_as;
            otpr_wagon.kol_conductor = cons_wagon.cond_cnt;
            otpr_wagon.name_firm_owner = cons_wagon.name_firm_owner;
            otpr_wagon.name_firm_operator = cons_wagon.name_firm_operator;
            otpr_wagon.name_firm_renter = cons_wagon.name_firm_renter;
            otpr_wagon.negab_do = cons_wagon.size_overage_tools;
            otpr_wagon.negab_rs = cons_wagon.size_overage_ps;
            // The wagon kind code is translated through RodWagonDB rather than copied.
            otpr_wagon.rod_vag = RodWagonDB.ConsRod2Otpr(cons_wagon.rod); // reverse direction
            otpr_wagon.excise_date = cons_wagon.excise_date;
            otpr_wagon.excise_edrpou = cons_wagon.excise_edrpou;
            otpr_wagon.excise_num = cons_wagon.excise_num;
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
            otpr_wagon.tank_state = cons_wagon.tank_state;
            if (_IsSMGS2015)
            {
                otpr_wagon.kod_adm = GetTwoLastChars(otpr_wagon.zd_kod);
            }

            // TOOLS is created only when a tool weight exists, so wagons without one carry no
            // TOOLS block.
            if (cons_wagon.tool_weight != null)
            {
                if (otpr_wagon.TOOLS == null)
                {
                    otpr_wagon.TOOLS = new OTPR_TOOLS_v1_11();
                }
                otpr_wagon.TOOLS.ves_tools = cons_wagon.tool_weight;
            }
            if (cons_wagon.CARGOS != null && cons_wagon.CARGOS.Count > 0)
            {
                // negab_v is taken from the first cargo only. Each cargo then gets its
                // wagon-specific fields here and the shared fields from LoadCargo.
                otpr_wagon.negab_v = cons_wagon.CARGOS[0].size_overage_cargo;
                otpr_wagon.CARGOS = new List<OTPR_COLLECT_V_v1_11>();
                foreach (CONS_CARGO cs in cons_wagon.CARGOS)
                {
                    OTPR_COLLECT_V_v1_11 cargo = new OTPR_COLLECT_V_v1_11();
                    cargo.ballast = cs.ballast;
                    cargo.density = cs.density;
                    cargo.density20deg = cs.density20deg;
                    cargo.mark_gr = cs.mark_gr;
                    cargo.metod_gr = cs.metod_gr;
                    cargo.negab_gr = cs.negab_gr;
                    cargo.nomer_gr = cs.nomer_gr;
                    cargo.sing_gr = cs.sing_gr;
                    cargo.tank_level = cs.tank_level;
                    cargo.temp = cs.temperature;
                    cargo.waterlevel = cs.waterlevel;
                    cargo.weight_place_br_gr = cs.weight_place_br_gr;
                    cargo.weight_place_net_gr = cs.weight_place_net_gr;
                    cargo.zvvt_num = cs.zvvt_num;
                    otpr_wagon.CARGOS.Add(LoadCargo(cs, cargo));
                }
            }
            if (cons_wagon.SEALS != null)
            {
                // ZPUS is set whenever SEALS is not null, so an empty seal list gives an empty
                // ZPUS list rather than null.
                otpr_wagon.ZPUS = new List<OTPR_ZPU_V_v1_11>();
                foreach (CONS_SEAL cons_seal in cons_wagon.SEALS)
                {
                    OTPR_ZPU_V_v1_11 otpr_zpu = new OTPR_ZPU_V_v1_11();
                    otpr_wagon.ZPUS.Add(Zpu2OTPRZpu(cons_seal, otpr_zpu));
                }
            }
            otpr_wagon.PEREGR_V = ConsReload2Otpr(cons_wagon.RELOAD);
            // Duplicates are removed from the wagon's own PAYMENTS list in place before
            // conversion, so this call changes the consignment object.
            DeleteDublicateArrivalPayments(cons_wagon.PAYMENTS); // detect right payer
            otpr_wagon.PAYS = ConsWagonPayments2OtprWagonPays(cons_wagon.PAYMENTS);
            

            return otpr_wagon;
        }

        /// <summary>
        /// For each of the codes "381" and "382": if a payment with direction "0" has the code and
        /// another payment with a different direction also has it, the last such other-direction
        /// payment is removed. At most one entry is removed per code. Example: A ("0", "381"), B
        /// ("1", "381") and C ("1", "381") lose C and keep B. A null list is left alone.
        /// </summary>
        private void DeleteDublicateArrivalPayments(List<CONS_PAYMENT> pays)
        {
            if (pays == null)
            {
                return;
            }
            string[] codes = { "381", "382" };
            foreach (string code in codes)
            {
                bool skip_me = false;
                int last_i_of_me = -1;
                for (int i = 0; i < pays.Count; i++)
                {
                    CONS_PAYMENT p = pays[i];
                    if (p.direction == "0")
                    {
                        if (p.code == code)
                        {
                            skip_me = true;
                        }
                    }
                    else
                    {
                        if (p.code == code)
                        {
                            last_i_of_me = i;
                        }
                    }
                }

                if (skip_me && last_i_of_me != -1)
                {
                    pays.RemoveAt(last_i_of_me);
                }
            }
        }

        #region OTPR_WAGON_v1_11.PAYS

        /// <summary>
        /// Maps wagon payments through PaysDB, keeping only code and direction pairs it knows, with
        /// kod, podkod and the sum in the form without a point. Returns null when the list is empty
        /// or no code is known.
        /// </summary>
        List<OTPR_PAY_V_v1_11> ConsWagonPayments2OtprWagonPays(List<CONS_PAYMENT> cons_pays)
        {
            if (cons_pays == null || cons_pays.Count == 0)
            {
                return null;
            }
            List<OTPR_PAY_V_v1_11> wagon_pays = new List<OTPR_PAY_V_v1_11>();
            foreach (CONS_PAYMENT p in cons_pays)
            {
                OTPR_PAY_v1_11 otpr_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_11>(p.code, p.direction);
                if (otpr_pay != null)
                {
                    OTPR_PAY_V_v1_11 wagon_pay = new OTPR_PAY_V_v1_11();
                    wagon_pay.kod = otpr_pay.kod;
                    wagon_pay.podkod = otpr_pay.podkod;
                    wagon_pay.summa = ConsSum2OtprSum(p.sum);
                    wagon_pays.Add(wagon_pay);
                }
            }
            if (wagon_pays.Count == 0)
            {
                return null;
            }
            return wagon_pays;
        }

        #endregion OTPR_WAGON_v1_11.PAYS

        #region OTPR_v1_11.WAGON.PEREGR_V

        /// <summary>
        /// Copies the reload station, counts, wagon number and weight. Null input yields null, so
        /// PEREGR_V is omitted.
        /// </summary>
        OTPR_PEREGR_v1_11 ConsReload2Otpr(CONS_RELOAD cons_reload)
        {
            if (cons_reload == null)
            {
                return null;
            }
            OTPR_PEREGR_v1_11 otpr_reload = new OTPR_PEREGR_v1_11();
            otpr_reload.esr_per = cons_reload.stn;
            otpr_reload.kol_devices = cons_reload.devices_count;
            otpr_reload.kol_pac = cons_reload.reload_pac_count;
            otpr_reload.kol_packet = cons_reload.packet_count;
            otpr_reload.nom_pereg = cons_reload.wagon_num;
            otpr_reload.vesg = cons_reload.rw_weight;
            return otpr_reload;
        }

        #endregion OTPR_v1_11.WAGON.PEREGR_V

        #region OTPR_v1_11.WAGON.ZPUS

        /// <summary>
        /// Generic, so the same copy fills both wagon (OTPR_ZPU_V_v1_11) and container
        /// (OTPR_ZPU_K_v1_11) seals. It fills the object passed in and returns it, so the result
        /// can go straight into Add.
        /// </summary>
        T Zpu2OTPRZpu<T>(CONS_SEAL cons_seal, T otpr_zpu) where T : OTPR_ZPU_v1_11
        {
            otpr_zpu.zpu = cons_seal.zpu_id;
            otpr_zpu.esr_zpu = cons_seal.stn;
            otpr_zpu.nom_zpu = cons_seal.check_sign;
            otpr_zpu.sobst_zpu = cons_seal.owner_zpu;
            otpr_zpu.zd_kod = cons_seal.rw_smgs;
            return otpr_zpu;
        }

        #endregion OTPR_v1_11.WAGON.ZPUS

        #region OTPR_v1_11.WAGON.CARGOS

        /// <summary>
        /// Fills the cargo fields shared by wagon and container cargos: classification codes and
        /// names, danger data, insurance, places, packing and weight. It returns the same object it
        /// was given, so callers set type-specific fields before or after.
        /// </summary>
        T LoadCargo<T>(CONS_CARGO cons_cargo, T collect) where T : OTPR_COLLECT_v1_11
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

        #endregion OTPR_v1_11.WAGON.CARGOS

        #endregion OTPR_v1_11.WAGONS

        #region OTPR_v1_11.CONTAINERS

        /// <summary>
        /// One OTPR container per consignment container, in order; null when CONTAINERS is null.
        /// </summary>
        List<OTPR_CONTAINER_v1_11> Containers2OTPRContainers()
        {
            if (cons.CONTAINERS == null)
            {
                return null;
            }
            List<OTPR_CONTAINER_v1_11> containers = new List<OTPR_CONTAINER_v1_11>();
            foreach (CONS_CONTAINER cons_container in cons.CONTAINERS)
            {
                OTPR_CONTAINER_v1_11 container = this.Container2OTPRContainer(cons_container);
                containers.Add(container);
            }
            return containers;
        }

        /// <summary>
        /// Container cargos get only the shared LoadCargo fields, and the ownership sign comes from
        /// GetOTPRContainerPrSobst. CARGOS and ZPUS are created whenever the source list is not
        /// null, even if it is empty.
        /// </summary>
        OTPR_CONTAINER_v1_11 Container2OTPRContainer(CONS_CONTAINER cons_container)
        {
            OTPR_CONTAINER_v1_11 otpr_container = new OTPR_CONTAINER_v1_11();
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
            otpr_container.excise_date = cons_container.excise_date;
            otpr_container.excise_edrpou = cons_container.excise_edrpou;
            otpr_container.excise_num = cons_container.excise_num;
            if (cons_container.CARGOS != null)
            {
                otpr_container.CARGOS = new List<OTPR_COLLECT_K_v1_11>();
                foreach (CONS_CARGO cs in cons_container.CARGOS)
                {
                    OTPR_COLLECT_K_v1_11 cargo = new OTPR_COLLECT_K_v1_11();
                    otpr_container.CARGOS.Add(LoadCargo(cs, cargo));
                }
            }
            if (cons_container.SEALS != null)
            {
                otpr_container.ZPUS = new List<OTPR_ZPU_K_v1_11>();
                foreach (CONS_SEAL cons_seal in cons_container.SEALS)
                {
                    OTPR_ZPU_K_v1_11 otpr_zpu = new OTPR_ZPU_K_v1_11();
                    otpr_container.ZPUS.Add(Zpu2OTPRZpu(cons_seal, otpr_zpu));
                }
            }
            otpr_container.PAYS = ConsContainerPayments2OtprContainerPays(cons_container.PAYMENTS);
            
            return otpr_container;
        }

        /// <summary>
        /// Same mapping as ConsWagonPayments2OtprWagonPays, except that container payments are not
        /// passed through DeleteDublicateArrivalPayments first.
        /// </summary>
        List<OTPR_PAY_K_v1_11> ConsContainerPayments2OtprContainerPays(List<CONS_PAYMENT> cons_pays)
        {
            if (cons_pays == null || cons_pays.Count == 0)
            {
                return null;
            }
            List<OTPR_PAY_K_v1_11> container_pays = new List<OTPR_PAY_K_v1_11>();
            foreach (CONS_PAYMENT p in cons_pays)
            {
                OTPR_PAY_v1_11 otpr_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_11>(p.code, p.direction);
                if (otpr_pay != null)
                {
                    OTPR_PAY_K_v1_11 container_pay = new OTPR_PAY_K_v1_11();
                    container_pay.kod = otpr_pay.kod;
                    container_pay.podkod = otpr_pay.podkod;
                    container_pay.summa = ConsSum2OtprSum(p.sum);
                    container_pays.Add(container_pay);
                }
            }
            if (container_pays.Count == 0)
            {
                return null;
            }
            return container_pays;
        }

        /// <summary>
        /// Combines the ownership and feature codes into one ownership sign. Property "2" gives
        /// "1". Property "1" gives "2" for feature "0" and "4" for features "1" to "3". Property
        /// "0" gives "3" and "5" for the same features. Any other property, or a feature outside
        /// "0" to "3", returns the property code unchanged; for example property "1" with feature
        /// "7" gives "1".
        /// </summary>
        string GetOTPRContainerPrSobst(string cons_cont_property, string cons_cont_feature)
        {
            if (cons_cont_property == "2") // вантажопід'їмний контейнер
            {
                return "1";
            }
            else if (cons_cont_property == "1") // орендований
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
            else if (cons_cont_property == "0") // власний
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

        #endregion OTPR_v1_11.CONTAINERS

        #region speed

        /// <summary>
        /// Translates speed codes: null stays null, "3" stays "3", and any code outside "1", "2"
        /// and "3" becomes "2".
        /// </summary>
        string Speed2OTPRSpeed(string cons_speed)
        {
            if (cons_speed == null)
            {
                return null;
            }
            switch (cons_speed)
            {
                case "1": return "2"; // cons - optional express, otpr - express
                case "2": return "1"; // cons - express, otpr - optional express
                case "3": return "3";
            }
            return "2"; // v1.7: `additional express, at demand, high speed'
        }

        /// <summary>
        /// Inverse of Speed2OTPRSpeed for "1", "2" and "3", so those codes round-trip. Any other
        /// code becomes "1", and null stays null.
        /// </summary>
        internal static string OTPRSpeed2ConsingnmentSpeed(string otpr_speed)
        {
            if (otpr_speed == null)
            {
                return null;
            }
            switch (otpr_speed)
            {
                case "2": return "1";
                case "1": return "2";
                case "3": return "3";
            }
            return "1";
        }

        #endregion speed

        #region SCHEMA 
   
        /// <summary>
        /// Appends one schema per comma-separated piece of cons_schema_str, marked manual or
        /// automatic. Null input returns the list unchanged, possibly null. Example: "5,7" with
        /// is_manual true adds two manual entries after whatever the earlier call built.
        /// </summary>
        List<OTPR_SCHEMA_v1_11> GetOTPRSchema(string cons_schema_str, 
                                              bool is_manual, 
                                              List<OTPR_SCHEMA_v1_11> otpr_schemas)
        {
            if (cons_schema_str == null)
            {
                return otpr_schemas;
            }

            if (otpr_schemas == null)
            {
                otpr_schemas = new List<OTPR_SCHEMA_v1_11>();
            }
            string[] schemas = cons_schema_str.Split(',');
            foreach (string s in schemas)
            {
                OTPR_SCHEMA_v1_11 sc = new OTPR_SCHEMA_v1_11();
                sc.carry_sch = s;
                sc.pr_sch = is_manual ? OTPR_SCHEMA_v1_11.KIND_PR_SHC.MANUAL.ToString("D") 
                                      : OTPR_SCHEMA_v1_11.KIND_PR_SHC.AUMOMATIC.ToString("D");
                otpr_schemas.Add(sc);
            }

            if (otpr_schemas.Count > 0)
            {
                return otpr_schemas;
            }
            return null;
        }

        #endregion SCHEMA 

        /// <summary>
        /// Returns the last two characters, e.g. "12345" gives "45". Strings of two characters or
        /// fewer are returned whole, and null stays null. Used to derive administration codes from
        /// SMGS codes.
        /// </summary>
        string GetTwoLastChars(string s)
        {
            if (s == null)
            {
                return null;
            }
            if (s.Length <= 2)
            {
                return s;
            }
            return s.Substring(s.Length - 2, 2);
        }

        /// <summary>
        /// Sums the payer's pays as unsigned integers. Sums are already in ConsSum2OtprSum's form
        /// without a point, so "1250" and "300" give "1550". Null summa entries are skipped, and a
        /// non-numeric or negative value makes Convert.ToUInt64 throw. A zero total, including no
        /// pays at all, is returned as null.
        /// </summary>
        string CalcPayerSum(OTPR_PL_v1_11 payer)
        {
            if (payer == null)
            {
                return null;
            }
            ulong total = 0;

            if (payer.PAYS != null)
            {
                foreach (OTPR_PAY_v1_11 p in payer.PAYS)
                {
                    if (p.summa != null)
                    {
                        total += Convert.ToUInt64(p.summa);
                    }
                }                
            }

            if (total == 0)
            {
                return null;
            }
            return total.ToString("D");
        }

        /// <summary>
        /// Same summation as CalcPayerSum, but only over pays whose kod is "26". A zero total gives
        /// null, which leaves sum_pereb empty.
        /// </summary>
        string CalcSumPereb(OTPR_PL_v1_11 payer)
        {
            if (payer == null)
            {
                return null;
            }
            ulong total = 0;

            if (payer.PAYS != null)
            {
                foreach (OTPR_PAY_v1_11 p in payer.PAYS)
                {
                    if (!string.IsNullOrEmpty(p.kod) && p.kod == "26" && p.summa != null)
                    {
                        total += Convert.ToUInt64(p.summa);
                    }
                }
            }

            if (total == 0)
            {
                return null;
            }
            return total.ToString("D");
        }

        #region OTPR_CLIENT_xx

        /// <summary>
        /// Copies the contact and bank data of one client. The type and localised names depend on
        /// the runtime class: CONS_SENDER becomes a sender, with fio as representative_pib, and
        /// CONS_RECIPIENT becomes a recipient. Any other subclass leaves type unassigned, so
        /// GetClient would not find it by type.
        /// </summary>
        internal OTPR_CLIENT_v1_11 ToOtprClient_v1_11(CONS_CLIENT cons_client)
        {
            OTPR_CLIENT_v1_11 client = new OTPR_CLIENT_v1_11();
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
            client.business_unit_num = cons_client.business_unit_num;
            client.city = cons_client.city;
            client.okpo = cons_client.edrpou;
            if (cons_client is CONS_SENDER)
            {
                client.type = OTPR_CLIENT_TYPE.SENDER.ToString("D");
                CONS_SENDER cs = (CONS_SENDER)cons_client;
                client.representative_pib = cs.fio;
                client.CLIENT_LOC = ToOtprClientLoc_v1_11(cs.LOC);
            }
            else if (cons_client is CONS_RECIPIENT)
            {
                client.type = OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
                CONS_RECIPIENT cr = (CONS_RECIPIENT)cons_client;
                client.CLIENT_LOC = ToOtprClientLoc_v1_11(cr.LOC);
            }
            return client;
        }

        /// <summary>
        /// Localised name and address per language, in order. Null or empty input gives null.
        /// </summary>
        List<OTPR_CLIENT_LOC_v1_11> ToOtprClientLoc_v1_11(List<CONS_CLIENT_LOC> cons_locs)
        {
            if (cons_locs == null || cons_locs.Count == 0)
            {
                return null;
            }
            List<OTPR_CLIENT_LOC_v1_11> locs = new List<OTPR_CLIENT_LOC_v1_11>();
            foreach (CONS_CLIENT_LOC l in cons_locs)
            {
                OTPR_CLIENT_LOC_v1_11 loc = new OTPR_CLIENT_LOC_v1_11();
                loc.lang = l.lang;
                loc.adress = l.adress;
                loc.name = l.name;
                locs.Add(loc);
            }
            return locs;
        }

        #endregion OTPR_CLIENT_xx

        #region OTPR_PL_v1_11 

        /// <summary>
        /// Copies one payer. type takes the consignment direction and falls back to "2" when that
        /// is null, and FindOtprPayer matches on this value. Localisations are copied only when the
        /// list has entries.
        /// </summary>
        OTPR_PL_v1_11 ToOTPRPayer(CONS_PAYER cons_payer)
        {
            OTPR_PL_v1_11 otpr_payer = new OTPR_PL_v1_11();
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
            otpr_payer.type = cons_payer.direction ?? "2";
            if (cons_payer.LOCALIZATION != null && cons_payer.LOCALIZATION.Count > 0)
            {
                otpr_payer.LOCALIZATION = new List<OTPR_PL_LOC_v1_11>();
                foreach (CONS_PAYER_LOC l in cons_payer.LOCALIZATION)
                {
                    OTPR_PL_LOC_v1_11 loc = new OTPR_PL_LOC_v1_11();
                    loc.lang = l.lang;
                    loc.name = l.name;
                    loc.adress = l.adress;
                    otpr_payer.LOCALIZATION.Add(loc);
                }
            }
            return otpr_payer;
        }

        #endregion OTPR_PL_v1_11
    }
}
