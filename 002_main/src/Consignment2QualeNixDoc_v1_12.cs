/*
 * Turns the consignment data held in the inherited cons object into a version 1.12 OTPR document
 * tree. ToOTPR is the entry point: it picks the concrete OTPR_v1_12 subclass from the given change
 * kind, or from the dates and parts present in cons when none is given. It then copies header
 * fields and calls a chain of helpers, each of which fills one branch: text, routes, clients,
 * payers and payments, taxes, wagons, containers, acts, marks and statements. Most helpers return
 * null, or leave otpr untouched, for absent or empty input, so that branch is left out. Call order
 * matters: PAYERS and type_pay must be set before payments are attached, and payment totals are
 * read only after that. Some helpers also drop duplicate payments from cons lists in place, and
 * rewrite administration codes from SMGS codes when _IsSMGS2015 is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LordaLia.CryptoLib2.Alrero.Canonicals2;
using T = LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    /// <summary>
    /// The methods below dereference the inherited cons consignment without a null check, and
    /// route, joint, wagon and act building also reads the inherited _IsSMGS2015 flag, so both must
    /// be ready before ToOTPR runs.
    /// </summary>
    public class Consignment2QualeNixDoc_v1_12 : BaseConsignment2QualeNixDoc
    {
        public Consignment2QualeNixDoc_v1_12()
        {
        }
        #region Сопоставление консигнированных данных механизму формирования ОТПР

        /// <summary>
        /// Builds the complete OTPR for one change kind and returns it through T.IOTPR. A null
        /// change_kind is first replaced by the state AutoDetectLastDocumentState guesses from
        /// cons, so the switch below always receives a value. The concrete subclass only decides
        /// the document kind; all later steps fill the shared OTPR_v1_12 fields the same way for
        /// every kind.
        /// </summary>
        override internal T.IOTPR ToOTPR(QualeNixDocChangeKind? change_kind)
        {
            if (!change_kind.HasValue)
            {
                change_kind = AutoDetectLastDocumentState();
            }
            T.OTPR_v1_12 otpr;
            // GetValueOrDefault never falls back to the enum default here, because an empty
            // change_kind was already filled above.
            switch (change_kind.GetValueOrDefault())
            {
                case QualeNixDocChangeKind.Project:
                    otpr = new OTPR_As_ProjectDoc_v1_12();
                    break;
                case QualeNixDocChangeKind.Resend:
                    otpr = new OTPR_As_ResendDoc_v1_12();
                    break;
                case QualeNixDocChangeKind.Review:
                    otpr = new OTPR_As_ReviewedDoc_v1_12();
                    break;
                case QualeNixDocChangeKind.Arrive:
                    otpr = new OTPR_As_ArrivedDoc_v1_12();
                    break;
                case QualeNixDocChangeKind.Uncredit:
                    otpr = new OTPR_As_UncreditedDoc_v1_12();
                    break;
                case QualeNixDocChangeKind.Foreign:
                    otpr = new OTPR_As_ForeignDoc_v1_12();
                    break;
                case QualeNixDocChangeKind.Entered:
                    otpr = new OTPR_As_EnteredDoc_v1_12();
                    break;
                case QualeNixDocChangeKind.Exited:
                    otpr = new OTPR_As_ExitedDoc_v1_12();
                    break;
                case QualeNixDocChangeKind.Accept:
                    otpr = new OTPR_As_AcceptedDoc_v1_12();
                    break;
                // Reached only for an enum value outside the nine listed cases, for example an
                // integer cast to QualeNixDocChangeKind; no partial document is returned in that
                // case.
                default:
                    throw new Exception("Unknown kind of QualeNixDoc changes.");
            }
            // Header fields are assigned straight from cons with no checks, so a null source value
            // becomes a null field on the new OTPR. Fields that need a condition or a conversion
            // are handled separately below.
            otpr.nom_doc = cons.num;
            otpr.ser_doc = cons.seria;
            otpr.date_otpr = cons.set_time;
            otpr.date_vid = cons.credit_time;
            otpr.date_pr = cons.arrival_time;
            otpr.date_grpol = cons.message_time;
            otpr.date_finish = cons.finish_time;
            otpr.date_sozdan = cons.create_date;
            otpr.rtt_edoc = cons.rtt_edoc;
            otpr.srok_end = cons.delivery_time;
            otpr.nom_book_pr = cons.arrival_book;
            otpr.kod_doc = cons.docset_id;
            otpr.doc_lang = cons.doc_lang;

            // foreign_not_accept is copied only when it is present and not "0"; a "0" in cons
            // leaves the field as the freshly created object holds it.
            if (cons.foreign_not_accept != null && cons.foreign_not_accept != "0")
            {
                otpr.foreign_not_accept = cons.foreign_not_accept;
            }

            // route_num feeds both vid_marsh here and nom_marsh_grot below, so the two always
            // carry the same value.
            otpr.vid_marsh = cons.route_num;
            otpr.vid_nakaz_pr = cons.vid_nakaz_pr;
            otpr.pr_locom = cons.locom;
            // The speed code is remapped rather than copied: Speed2OTPRSpeed swaps "1" and "2",
            // keeps "3" and turns any other non-null code into "2".
            otpr.speed = Speed2OTPRSpeed(cons.speed);
            otpr.nom_plan = cons.plan_num;
            otpr.date_plan = cons.plan_date;
            otpr.nom_marsh_grot = cons.route_num;

            otpr.kod_marsh_grot = cons.kod_marsh_grot;
            otpr.esr_rz_marsh_grot = cons.esr_rz_marsh_grot;
            otpr.rab_esr = cons.trans_kind;
            otpr.rab_esr_pr = cons.arrival_trans_kind;
            otpr.use_sender_warrant = cons.use_sender_warrant;
            
            // The f1, f2 and f3 slots receive the frd number, the route train number and the frd
            // arrival date, in that order.
            otpr.f1 = cons.frd_num;
            otpr.f2 = cons.route_train_num;
            otpr.f3 = cons.frd_arrival_date;

            // Customs declaration block: customs number, declaration number and year, with the
            // customs registration date used as the declaration date.
            otpr.vmd_nom_custom = cons.vmd_customs_num;
            otpr.vmd_nom_declar = cons.vmd_num;
            otpr.vmd_year_declar = cons.vmd_year;
            otpr.vmd_date_declar = cons.customs_reg_date;

            // This order matters for TEXT. CargoInfo2Otpr creates it and drops it again when
            // empty, Cons2OtprText reuses or recreates it, and ConsCashier2Otpr writes the cashier
            // name into whatever remains. ConsCategory2Otpr derives vid from the counts of
            // containers and wagons in cons, not from anything already in otpr.
            otpr = ConsCategory2Otpr(cons, otpr);
            otpr = CargoInfo2Otpr(cons, cons.CARGO_INFO, otpr);
            otpr = Cons2OtprText(cons, otpr);
            otpr = ConsCashier2Otpr(cons.CASHIERS, otpr);
            // For add-on sendings ConsRoute2Otpr puts the current route into OTPRDP instead of
            // ROUTE. The stn_accum step below reads cons.FROM_TO directly, so it works the same in
            // both cases.
            otpr = ConsRoute2Otpr(cons.FROM_TO, otpr);

            // Stays null unless at least one before-reconsignment value (series, number or set
            // time) is present in cons.
            otpr.REISSUE_INFO = ReissueInfo(cons);

            // The sender is added before the recipient, so when both exist CLIENTS holds the
            // sender first. The list is created only on the first add.
            if (cons.SENDER != null)
            {
                if (otpr.CLIENTS == null)
                {
                    otpr.CLIENTS = new List<T.OTPR_CLIENT_v1_12>();
                }

                otpr.CLIENTS.Add(ToOtprClient(cons.SENDER));
            }

            if (cons.RECIPIENT != null)
            {
                // Сначала ищем получателя по прибытию, если не найден, то берем получателя по отправлению.
                CONS_CLIENT recipient = null;
                // A BY_ARRIVAL entry ends the search at once; otherwise the last BY_DEPARTURE
                // entry seen is kept. With [departure A, departure B] B is chosen, and with
                // [departure A, arrival C, departure D] the loop stops at C. Entries with any
                // other direction are ignored, and if none match, no recipient client is added.
                foreach (CONS_CLIENT c in cons.RECIPIENT)
                {
                    if (c.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D"))
                    {
                        recipient = c;
                        break;
                    }
                    if (c.direction == CONS_CLIENT.DIRECTION.BY_DEPARTURE.ToString("D"))
                    {
                        recipient = c;
                    }
                }

                if (recipient != null)
                {
                    if (otpr.CLIENTS == null)
                    {
                        otpr.CLIENTS = new List<T.OTPR_CLIENT_v1_12>();
                    }

                    otpr.CLIENTS.Add(ToOtprClient(recipient));
                }
            }

            // stn_accum and its name come from the last entry of cons.FROM_TO by position, not
            // from the route cons.GetRoute selects. They are written only when that stn_accum is
            // non-empty, and TEXT is recreated here if earlier steps left it null.
            if (cons.FROM_TO != null && cons.FROM_TO.Count > 0)
            {
                var last_route = cons.FROM_TO[cons.FROM_TO.Count - 1];
                if (!string.IsNullOrEmpty(last_route.stn_accum))
                {
                    if (otpr.TEXT == null)
                    {
                        otpr.TEXT = new T.OTPR_TEXT_v1_12();
                    }
                    otpr.TEXT.stn_accum = last_route.stn_accum;
                    otpr.TEXT.stn_name_accum = last_route.name_accum;
                }
            }

            // Acts for removed wagons come first, followed by each non-empty act from cons.ACTS;
            // see GetConsActs.
            otpr.ACTS = GetConsActs();
            otpr.CARRIERS = GetOTPRCarriers();
            // Converting wagons also removes duplicate payments from each wagon's PAYMENTS list
            // inside cons, so cons is changed by this step.
            otpr.WAGONS = Wagons2OTPRWagons();
            otpr.CONTAINERS = Containers2OTPRContainers();
            otpr.PAC = Cons2OtprPac(cons);
            // PAYERS must be set before the two payment steps, because both search it for the
            // departure, arrival and UZ payers. ConsPayInfo2OtprTaks also sets type_pay, which
            // FindOtprUzPayer checks, so it has to run before ConsPayments2Otpr.
            otpr.PAYERS = ConsPayers2OtprPayers(cons.PAYERS);
            otpr = ConsPayInfo2OtprTaks(cons.PAY_INFO, otpr);
            // After this call, cons.PAYMENTS has had duplicates removed in place and the payers'
            // PAYS lists are filled. The GetPaymentSum calls below therefore run on the trimmed
            // list, and CalcPayerSum sees the attached pays.
            otpr = ConsPayments2Otpr(cons.PAYMENTS, cons.GU57S, otpr);

            // The arrival delivery sum prefers payment code "558" and falls back to code "556".
            // Each result passes through ConsSum2OtprSum, so a missing sum stays null and a found
            // sum such as "12.5" becomes "1250".
            otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("558", CONS_PAYMENT.DIRECTION.ARRIVAL));
            if (otpr.sum_deliv == null)
            {
                otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.ARRIVAL));
            }

            // osum tries the same two codes for the departure direction. When both are missing, it
            // totals the PAYS of the departure payer, and it stays null if there is no such payer
            // or the total is zero.
            otpr.osum = ConsSum2OtprSum(cons.GetPaymentSum("558", CONS_PAYMENT.DIRECTION.DEPARTURE));
            if (otpr.osum == null)
            {
                var depart_sum = cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.DEPARTURE);
                if (depart_sum != null)
                {
                    otpr.osum = ConsSum2OtprSum(depart_sum);
                }
                else
                {
                    otpr.osum = CalcPayerSum(otpr.GetPayer(T.OTPR_PL_v1_12.TYPE.DEPARTURE_PAYER));
                }
            }

            // sum_pereb is filled only when an osum was found and an arrival payer exists. It
            // totals that payer's pays whose kod is "26", and it stays null when that total is
            // zero.
            if (otpr.osum != null)
            {
                var payer = otpr.GetPayer(T.OTPR_PL_v1_12.TYPE.ARRIVAL_PAYER);
                if (payer != null)
                {
                    otpr.sum_pereb = CalcSumPereb(payer);
                }
            }

            // The remaining branches are filled from their own cons lists. ConsCargoRecipient must
            // run after the client steps above, so that GetClient finds the recipient already in
            // CLIENTS and only sets its representative name instead of appending a bare second
            // recipient.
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
        /// Метод предназначен для автоматического определения состояния документа на основе пришедших данных документа.
        /// </summary>
        QualeNixDocChangeKind AutoDetectLastDocumentState()
        {
            // Checks run in a fixed priority: credit or finish time, then cargo recipient data,
            // then message time, then set time, and the first match decides. A consignment with
            // both set_time and message_time is therefore reported as Arrive. Foreign, Entered and
            // Exited are never returned from here; they can only come from the caller.
            if (cons.credit_time != null || cons.finish_time != null)
            {
                return QualeNixDocChangeKind.Uncredit; 
            }

            // Если есть данные о получателе груза -> документ считается проверенным.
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
                // Нужно проверить вагоны -> если есть снятые вагоны, значит ресубмит.
                if (cons.WAGONS != null && cons.WAGONS.Count > 1)
                {
                    // Only consignments with more than one wagon are scanned, and a single wagon
                    // with is_removed "1" is enough to return Resend. Otherwise a set time alone
                    // yields Accept.
                    foreach (var w in cons.WAGONS)
                    {
                        if (w.is_removed == "1")
                        {
                            return QualeNixDocChangeKind.Resend;
                        }
                    }
                }
                return QualeNixDocChangeKind.Accept;
            }

            // Документ ПРОЕКТ.
            return QualeNixDocChangeKind.Project;
        }


        /// <summary>
        /// Copies the common client fields, then sets type, the representative name and localized
        /// entries according to the runtime type. A CONS_SENDER gets the SENDER type, its fio and
        /// LOC, and the sender test comes first; a CONS_RECIPIENT gets the RECEPIENT type and LOC.
        /// Any other CONS_CLIENT leaves type unset. It assigns the same fields as
        /// ToOtprClient_v1_12 below.
        /// </summary>
        OTPR_CLIENT_v1_12 ToOtprClient(CONS_CLIENT cons_client)
        {
            OTPR_CLIENT_v1_12 otpr_client = new OTPR_CLIENT_v1_12();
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
                otpr_client.type = T.OTPR_CLIENT_TYPE.SENDER.ToString("D");
                CONS_SENDER sender = (CONS_SENDER)cons_client;
                otpr_client.representative_pib = sender.fio;
                otpr_client.CLIENT_LOC = ToOtprClientLoc_v1_12(sender.LOC);
            }
            else if (cons_client is CONS_RECIPIENT)
            {
                otpr_client.type = T.OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
                CONS_RECIPIENT recipient = (CONS_RECIPIENT)cons_client;
                otpr_client.CLIENT_LOC = ToOtprClientLoc_v1_12(recipient.LOC);
            }


            return otpr_client;
        }

        /// <summary>
        /// Returns null rather than an empty list when there are no localized entries, so the
        /// CLIENT_LOC branch is omitted. Otherwise it makes one entry per source item, with
        /// language, address and name, in source order.
        /// </summary>
        List<OTPR_CLIENT_LOC_v1_12> ToOtprClientLoc_v1_12(List<CONS_CLIENT_LOC> cons_locs)
        {
            if (cons_locs == null || cons_locs.Count == 0)
            {
                return null;
            }
            List<OTPR_CLIENT_LOC_v1_12> locs = new List<OTPR_CLIENT_LOC_v1_12>();
            foreach (CONS_CLIENT_LOC l in cons_locs)
            {
                OTPR_CLIENT_LOC_v1_12 loc = new OTPR_CLIENT_LOC_v1_12();
                loc.lang = l.lang;
                loc.adress = l.adress;
                loc.name = l.name;
                locs.Add(loc);
            }
            return locs;
        }

        /// <summary>
        /// Each before-reconsignment value is copied only when non-null. The object is returned
        /// only when its IsEmpty reports false; otherwise null is returned and REISSUE_INFO is left
        /// out.
        /// </summary>
        OTPR_REISSUE_v1_12 ReissueInfo(CONSIGNMENT cons)
        {
            OTPR_REISSUE_v1_12 reissue_info = new OTPR_REISSUE_v1_12();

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

            if (!reissue_info.IsEmpty())
            {
                return reissue_info;
            }

            return null;

        }

        /// <summary>
        /// Null input yields null. Otherwise the act date and number, station code, info text, fio
        /// and rang are copied, with act_num becoming act_nom and fio becoming pib.
        /// </summary>
        OTPR_REFUSE_EPD_v1_12 RefuseEPD2Otpr(CONS_REFUSE_EPD cons_refuse_epd)
        {
            if (cons_refuse_epd == null)
            {
                return null;
            }

            OTPR_REFUSE_EPD_v1_12 otpr = new OTPR_REFUSE_EPD_v1_12();
            
            otpr.act_date = cons_refuse_epd.act_date;
            otpr.act_nom = cons_refuse_epd.act_num;
            otpr.esr = cons_refuse_epd.esr;
            otpr.info = cons_refuse_epd.info;
            otpr.pib = cons_refuse_epd.fio;
            otpr.rang = cons_refuse_epd.rang;

            return otpr;
        }


        /// <summary>
        /// Starts from the acts built for removed wagons and appends each non-empty CONS_ACT after
        /// them, so wagon acts always precede the explicit ones. The list is created lazily, so the
        /// result is null when neither source yields an act.
        /// </summary>
        List<OTPR_ACT_v1_12> GetConsActs()
        {
            List<OTPR_ACT_v1_12> acts = Wagons2Acts();
            if (cons.ACTS != null)
            {
                OTPR_ACT_v1_12 otpr_act;
                foreach (CONS_ACT act in cons.ACTS)
                {
                    if (!act.IsEmpty())
                    {
                        otpr_act = ConsAct2OtprAct(act);
                        if (acts == null)
                        {
                            acts = new List<OTPR_ACT_v1_12>();
                        }
                        acts.Add(otpr_act);
                    }
                }
            }
            return acts;
        }

        OTPR_ACT_v1_12 ConsAct2OtprAct(CONS_ACT cons_act)
        {
            OTPR_ACT_v1_12 otpr_act = new OTPR_ACT_v1_12();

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

            // Only three type codes are translated: "0" to "common", "1" to "commercial" and "4"
            // to "GY-23a". Any other code leaves type unset on the new act, as does a null code.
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
                    case "4":
                        otpr_act.type = "GY-23a";
                        break;
                }
            }

            return otpr_act;
        }

        /// <summary>
        /// Null when cons.CARRIERS is null. Carriers whose IsEmpty is true are skipped, so a list
        /// that holds only empty carriers gives an empty list rather than null.
        /// </summary>
        List<OTPR_CARRIER_v1_12> GetOTPRCarriers()
        {
            if (cons.CARRIERS == null)
            {
                return null;
            }
            List<OTPR_CARRIER_v1_12> otpr_carriers = new List<OTPR_CARRIER_v1_12>();
            OTPR_CARRIER_v1_12 otpr_carrier;
            foreach (CONS_CARRIER c in cons.CARRIERS)
            {
                if (!c.IsEmpty())
                {
                    otpr_carrier = ConsCarrier2OtprCarrier(c);
                    otpr_carriers.Add(otpr_carrier);
                }
            }
            return otpr_carriers;
        }

        /// <summary>
        /// Station codes and names are kept in entry and exit pairs; rw_smgs_in and rw_smgs_out go
        /// to zd_kod_in and zd_kod_out, and code becomes kod.
        /// </summary>
        OTPR_CARRIER_v1_12 ConsCarrier2OtprCarrier(CONS_CARRIER cons_carrier)
        {
            OTPR_CARRIER_v1_12 otpr_carrier = new OTPR_CARRIER_v1_12();
            otpr_carrier.address = cons_carrier.address;
            otpr_carrier.esr_in = cons_carrier.esr_in;
            otpr_carrier.esr_name_in = cons_carrier.esr_name_in;
            otpr_carrier.esr_name_out = cons_carrier.esr_name_out;
            otpr_carrier.esr_out = cons_carrier.esr_out;
            otpr_carrier.kod = cons_carrier.code;
            otpr_carrier.name = cons_carrier.name;
            otpr_carrier.sector_num = cons_carrier.sector_num;
            otpr_carrier.status = cons_carrier.status;
            otpr_carrier.zd_kod_in = cons_carrier.rw_smgs_in;
            otpr_carrier.zd_kod_out = cons_carrier.rw_smgs_out;
            return otpr_carrier;
        }

        /// <summary>
        /// Same pattern as GetOTPRCarriers: null for a null source, empty marks skipped, and an
        /// all-empty source gives an empty list.
        /// </summary>
        List<OTPR_FRONTIER_MARK_v1_12> GetOTPRFrontier_marks()
        {
            if (cons.FRONTIER_MARKS == null)
            {
                return null;
            }
            List<OTPR_FRONTIER_MARK_v1_12> otpr_frontier_marks = new List<OTPR_FRONTIER_MARK_v1_12>();
            OTPR_FRONTIER_MARK_v1_12 otpr_frontier_mark;
            foreach (CONS_FRONTIER_MARK m in cons.FRONTIER_MARKS)
            {
                if (!m.IsEmpty())
                {
                    otpr_frontier_mark = ConsFrontier_mark2OtprFrontier_mark(m);
                    otpr_frontier_marks.Add(otpr_frontier_mark);
                }
            }
            return otpr_frontier_marks;
        }

        /// <summary>
        /// Copies carrier, crossing date, direction and station data one to one; rw_smgs becomes
        /// zd_kod.
        /// </summary>
        OTPR_FRONTIER_MARK_v1_12 ConsFrontier_mark2OtprFrontier_mark(CONS_FRONTIER_MARK cons_frontier_mark)
        {
            OTPR_FRONTIER_MARK_v1_12 otpr_frontier_mark = new OTPR_FRONTIER_MARK_v1_12();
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
        /// Null for a null PASS_MARKS list; marks whose IsEmpty is true are skipped and the rest
        /// keep their source order.
        /// </summary>
        List<OTPR_PASS_MARK_v1_12> GetOTPRPass_marks()
        {
            if (cons.PASS_MARKS == null)
            {
                return null;
            }
            List<OTPR_PASS_MARK_v1_12> otpr_pass_marks = new List<OTPR_PASS_MARK_v1_12>();
            OTPR_PASS_MARK_v1_12 otpr_pass_mark;
            foreach (CONS_PASS_MARK m in cons.PASS_MARKS)
            {
                if (!m.IsEmpty())
                {
                    otpr_pass_mark = ConsPass_mark2OtprPass_mark(m);
                    otpr_pass_marks.Add(otpr_pass_mark);
                }
            }
            return otpr_pass_marks;
        }

        /// <summary>
        /// Copies carrier, station and pass date; rw_smgs becomes zd_kod as in the other mark
        /// mappings.
        /// </summary>
        OTPR_PASS_MARK_v1_12 ConsPass_mark2OtprPass_mark(CONS_PASS_MARK cons_pass_mark)
        {
            OTPR_PASS_MARK_v1_12 otpr_pass_mark = new OTPR_PASS_MARK_v1_12();
            otpr_pass_mark.carrier_kod = cons_pass_mark.carrier_code;
            otpr_pass_mark.carrier_name = cons_pass_mark.carrier_name;
            otpr_pass_mark.esr = cons_pass_mark.esr;
            otpr_pass_mark.esr_name = cons_pass_mark.esr_name;
            otpr_pass_mark.pass_date = cons_pass_mark.pass_date;
            otpr_pass_mark.zd_kod = cons_pass_mark.rw_smgs;
            return otpr_pass_mark;
        }

        /// <summary>
        /// Null for a null PROLONGATIONS list; empty prolongations are skipped, and each remaining
        /// one is converted in source order.
        /// </summary>
        List<OTPR_PROLONGATION_v1_12> GetOTPRProlongations()
        {
            if (cons.PROLONGATIONS == null)
            {
                return null;
            }
            List<OTPR_PROLONGATION_v1_12> otpr_prolongations = new List<OTPR_PROLONGATION_v1_12>();
            OTPR_PROLONGATION_v1_12 otpr_prolongation;
            foreach (CONS_PROLONGATION p in cons.PROLONGATIONS)
            {
                if (!p.IsEmpty())
                {
                    otpr_prolongation = ConsProlongation2OtprProlongation(p);
                    otpr_prolongations.Add(otpr_prolongation);
                }
            }
            return otpr_prolongations;
        }

        /// <summary>
        /// date_from and date_to become the delay start and end, the source code becomes reason,
        /// and a null or empty type_pr is sent as "0". For example, a type_pr of "" or null gives
        /// type "0", while "2" is kept as "2".
        /// </summary>
        OTPR_PROLONGATION_v1_12 ConsProlongation2OtprProlongation(CONS_PROLONGATION cons_prolongation)
        {
            OTPR_PROLONGATION_v1_12 otpr_prolongation = new OTPR_PROLONGATION_v1_12();
            otpr_prolongation.carrier_kod = cons_prolongation.carrier_code;
            otpr_prolongation.carrier_name = cons_prolongation.carrier_name;
            otpr_prolongation.date_end_delay = cons_prolongation.date_to;
            otpr_prolongation.date_start_delay = cons_prolongation.date_from;
            otpr_prolongation.esr = cons_prolongation.esr;
            otpr_prolongation.esr_name = cons_prolongation.esr_name;
            otpr_prolongation.reason = cons_prolongation.code;
            otpr_prolongation.type = string.IsNullOrEmpty(cons_prolongation.type_pr) ?
                "0" :
                cons_prolongation.type_pr;
            otpr_prolongation.user_reason_name = cons_prolongation.user_reason_name;
            otpr_prolongation.zd_kod = cons_prolongation.rw_smgs;
            return otpr_prolongation;
        }


        /// <summary>
        /// Сопоставляет тип отправки из консигнированных данных в тип отправки ОТПР.
        /// </summary>
        T.OTPR_v1_12 ConsCategory2Otpr(CONSIGNMENT cons, T.OTPR_v1_12 otpr)
        {
            // For the no_work_park category, priznak becomes "1" and vid is derived from counts.
            // Exactly one container gives container; several give container_route with a route_num
            // or container_group without. Otherwise, more than one wagon gives route or
            // wagon_group by the same rule, and anything else gives wagon. Containers are checked
            // first, so one container with five wagons yields container. Any other category is
            // copied to vid unchanged and priznak is cleared.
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
                        // Группа контейнеров на маршруте считается отправкой ROUTE, а не CONTAINER GROUP.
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
                        // Группа вагонов на маршруте считается отправкой ROUTE, а не WAGON GROUP.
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

        /// <summary>
        /// Attaches each cons payment that PaysDB can map to a payer already present in otpr.
        /// Without cons payments otpr is returned as it is. The three payer lookups happen once,
        /// before the loop, so PAYERS and type_pay must be set beforehand; payments whose target
        /// payer is missing are dropped.
        /// </summary>
        T.OTPR_v1_12 ConsPayments2Otpr(List<CONS_PAYMENT> cons_payments, List<CONS_GU57> cons_gu57s, T.OTPR_v1_12 otpr)
        {
            if (cons_payments == null)
            {
                return otpr;
            }
            // Duplicates are removed from the list passed in, which is cons.PAYMENTS, not a copy,
            // so cons changes here.
            DeleteDublicateArrivalPayments(cons_payments);
            string departure = CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D");
            string arrival = CONS_PAYMENT.DIRECTION.ARRIVAL.ToString("D");
            OTPR_PL_v1_12 otpr_payer_sender = FindOtprPayer(otpr, T.OTPR_PL_v1_12.TYPE.DEPARTURE_PAYER);
            OTPR_PL_v1_12 otpr_payer_recipient = FindOtprPayer(otpr, T.OTPR_PL_v1_12.TYPE.ARRIVAL_PAYER);
            // A non-null UZ payer switches the whole loop into a mode where only arrival payments
            // are kept. Each kept payment gets its converted sum and is added to that payer, and
            // departure payments are dropped.
            OTPR_PL_v1_12 otpr_uz_payer = FindOtprUzPayer(otpr, true);            
            foreach (CONS_PAYMENT cons_payment in cons_payments)
            {
                // When PaysDB returns null for a code and direction, the payment is skipped in
                // both modes.
                var pays = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_12>(cons_payment.code, cons_payment.direction);
                if (pays != null)
                {
                    if (otpr_uz_payer != null)
                    {
                        // Оплаты по прибытию.
                        if (cons_payment.direction == arrival)
                        {
                            pays.summa = ConsSum2OtprSum(cons_payment.sum);
                            otpr_uz_payer.AddPay(pays);
                        }
                    }
                    else
                    {
                        // В случае наличной оплаты ищем номер и серию квитанции ГУ-57.
                        if (cons_payment.money_type == CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D"))
                        {
                            // The receipt is matched on both payment code and direction, and the
                            // first match supplies nom_doc and ser_doc. Without a match, both keep
                            // the values PaysDB set.
                            var gu57 = FindGU57(cons_gu57s, cons_payment.code, cons_payment.direction);
                            if (gu57 != null)
                            {
                                pays.nom_doc = gu57.num;
                                pays.ser_doc = gu57.series;
                            }

                        }

                        // Payments with neither a kod nor a receipt number are dropped. The rest
                        // get sum, currency, station, date and mode. A departure payment, or an
                        // arrival payment that PaysDB.IsArrivingPayForDeparturePayer assigns to
                        // the departure side, goes to the departure payer; other arrival payments
                        // go to the arrival payer.
                        if (pays.kod != null || pays.nom_doc != null)
                        {
                            pays.summa = ConsSum2OtprSum(cons_payment.sum);
                            pays.currency = cons_payment.currency;
                            // Default currency = uah
                            if (pays.currency == null)
                            {
                                pays.currency = "980";
                            }
                            pays.stn = cons_payment.stn;
                            pays.date = cons_payment.date;
                            // Any hand_mode other than the MANUAL code, null included, is recorded
                            // as AUTOMATIC.
                            pays.pr_avt = cons_payment.hand_mode == CONS_PAYMENT.HAND_MODE.MANUAL.ToString("D")
                                                                    ? T.OTPR_PAY_v1_12.PR_AVT.MANUAL.ToString("D")
                                                                    : T.OTPR_PAY_v1_12.PR_AVT.AUTOMATIC.ToString("D");
                            // 1. Оплаты от отправителя либо оплаты, относимые на плательщика по отправлению.
                            if (cons_payment.direction == departure || PaysDB.IsArrivingPayForDeparturePayer(pays.kod, pays.pr_avt))
                            {
                                if (otpr_payer_sender != null)
                                {
                                    otpr_payer_sender.AddPay(pays);
                                }
                            }
                            // 2. Оплаты от получателя.
                            else if (cons_payment.direction == arrival)
                            {
                                if (otpr_payer_recipient != null)
                                {
                                    otpr_payer_recipient.AddPay(pays);
                                }
                            }
                        }
                    }
                }
            }
            return otpr;
        }

        /// <summary>
        /// When check_pay_type is true, a type_pay other than the UZ code returns null before any
        /// payer is examined. Otherwise the first payer whose kod_adm equals the UZ railway code is
        /// returned, or null if none matches.
        /// </summary>
        T.OTPR_PL_v1_12 FindOtprUzPayer(T.OTPR_v1_12 otpr, bool check_pay_type)
        {
            if (otpr.PAYERS == null)
            {
                return null;
            }
            if (check_pay_type &&
                otpr.type_pay != CONS_PAY_INFO.PAY_TYPE.UZ.ToString("D"))
            {
                return null;
            }
            string uz = CONSIGNMENT.RAILWAY.UZ.ToString("D");
            foreach (T.OTPR_PL_v1_12 payer in otpr.PAYERS)
            {
                if (payer.kod_adm == uz)
                {
                    return payer;
                }
            }
            return null;
        }

        /// <summary>
        /// Compares each payer's type with the enum's numeric string from ToString("D") and returns
        /// the first match; later payers of the same type are never reached.
        /// </summary>
        T.OTPR_PL_v1_12 FindOtprPayer(T.OTPR_v1_12 otpr, T.OTPR_PL_v1_12.TYPE type)
        {
            if (otpr.PAYERS == null)
            {
                return null;
            }
            var type_str = type.ToString("D");
            foreach (T.OTPR_PL_v1_12 payer in otpr.PAYERS)
            {
                if (payer.type == type_str)
                {
                    return payer;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first receipt with the same code and direction, or null when the list or the
        /// code is null or nothing matches.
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
        /// Only '.' is recognised as the fraction separator, so a comma-separated sum such as "1,5"
        /// is treated as a whole number and becomes "1,500".
        /// </summary>
        static char[] g_cons_sum_separator = new char[] { '.' };
        /// <summary>
        /// Turns a decimal string into a count of hundredths by joining the integer part with
        /// exactly two fraction digits, without rounding. "12" and "12." become "1200", "12.5"
        /// becomes "1250", and "12.345" becomes "1234". Only the first two split parts are used, so
        /// "1.2.3" becomes "120". Null stays null, and no numeric check is made.
        /// </summary>
        public static string ConsSum2OtprSum(string cons_sum)
        {
            if (cons_sum == null)
            {
                return null;
            }
            var cons_sum_parts = cons_sum.Split(g_cons_sum_separator);
            if (cons_sum_parts.Length <= 1)
            {
                return cons_sum + "00";
            }
            if (cons_sum_parts[1].Length == 0)
            {
                cons_sum_parts[1] = "00";
            }
            if (cons_sum_parts[1].Length == 1)
            {
                cons_sum_parts[1] = cons_sum_parts[1] + "0";
            }
            string full_cons_sum = cons_sum_parts[0] + cons_sum_parts[1].Substring(0, 2);
            return full_cons_sum;
        }

        /// <summary>
        /// Null when cons has no routes or cons.GetRoute finds no current route; otherwise it
        /// returns that route's transplan text.
        /// </summary>
        string GetTransplan(CONSIGNMENT cons)
        {
            if (cons.FROM_TO == null)
            {
                return null;
            }
            var route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            if (route != null)
            {
                return route.transplan;
            }
            return null;
        }

        T.OTPR_v1_12 ConsPayInfo2OtprTaks(CONS_PAY_INFO cons_pay_info, T.OTPR_v1_12 otpr)
        {
            if (cons_pay_info == null)
            {
                return otpr;
            }
            // type_pay is taken from cons.PAY_INFO. FindOtprUzPayer reads it later, which is why
            // this runs before ConsPayments2Otpr.
            otpr.type_pay = cons.PAY_INFO.pay_type;
            // A non-empty manual distance wins and sets pr_distance to "1". Otherwise the
            // automatic distance is used and pr_distance is not touched.
            if (cons.PAY_INFO.hand_distance != null && cons.PAY_INFO.hand_distance.Length > 0)
            {
                otpr.pr_distance = "1";
                otpr.distance_way = cons.PAY_INFO.hand_distance;
            }
            else
            {
                otpr.distance_way = cons.PAY_INFO.distance;
            }

            // Manual schemas are added first and automatic ones are appended to the same list, so
            // manual entries precede automatic ones in SCHEMA. A SCHEMA already present on otpr is
            // kept and extended, not replaced.
            otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.hand_carry_sch, true, otpr.SCHEMA);
            otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.carry_sch, false, otpr.SCHEMA);

            // A TAKS list is considered only when at least one of the four coefficients or the two
            // tariff code strings is present.
            if (cons.PAY_INFO.coeff != null ||
                cons.PAY_INFO.hand_coeff != null ||
                cons.PAY_INFO.coeff_hilo != null ||
                cons.PAY_INFO.hand_coeff_hilo != null ||
                cons.PAY_INFO.tariff_code != null ||
                cons.PAY_INFO.hand_tariff_code != null)
            {
                var tasrif_list = new List<OTPR_TAKS_v1_12>();
                List<OTPR_TAKS_v1_12> tariff = null;
                if (cons.PAY_INFO != null)
                {
                    // The tariff queue holds automatic codes before manual ones. Each coefficient
                    // entry below takes the head of this queue, which pairs coefficients and
                    // tariffs by position.
                    tariff = ReadTariffs(cons.PAY_INFO.tariff_code, cons.PAY_INFO.hand_tariff_code);
                }

                // Up to four coefficient entries are made, in the order automatic, manual,
                // automatic up/down, manual up/down, and each consumes one tariff. With coeff
                // "1.1", tariff codes "A,B" and manual code "C", the first entry gets 1.1 with A.
                // B and C then become tariff-only entries in the loop below.
                if (cons.PAY_INFO.coeff != null)
                {
                    var taks = new OTPR_TAKS_v1_12();
                    taks.coeff_value = cons.PAY_INFO.coeff;
                    taks.coeff_mode = T.OTPR_TAKS_v1_12.COEFF_MODE.AUTOMATIC.ToString("D");
                    AddIsklTariff(taks, ref tariff);
                    tasrif_list.Add(taks);
                }
                if (cons.PAY_INFO.hand_coeff != null)
                {
                    var taks = new OTPR_TAKS_v1_12();
                    taks.coeff_value = cons.PAY_INFO.hand_coeff;
                    taks.coeff_mode = T.OTPR_TAKS_v1_12.COEFF_MODE.MANUAL.ToString("D");
                    AddIsklTariff(taks, ref tariff);
                    tasrif_list.Add(taks);
                }
                if (cons.PAY_INFO.coeff_hilo != null)
                {
                    var taks = new OTPR_TAKS_v1_12();
                    taks.coeff_value = cons.PAY_INFO.coeff_hilo;
                    taks.coeff_mode = T.OTPR_TAKS_v1_12.COEFF_MODE.AUTOMATIC.ToString("D");
                    taks.coeff_type = T.OTPR_TAKS_v1_12.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D");
                    AddIsklTariff(taks, ref tariff);
                    tasrif_list.Add(taks);
                }
                if (cons.PAY_INFO.hand_coeff_hilo != null)
                {
                    var taks = new OTPR_TAKS_v1_12();
                    taks.coeff_value = cons.PAY_INFO.hand_coeff_hilo;
                    taks.coeff_mode = T.OTPR_TAKS_v1_12.COEFF_MODE.MANUAL.ToString("D");
                    taks.coeff_type = T.OTPR_TAKS_v1_12.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D");
                    AddIsklTariff(taks, ref tariff);
                    tasrif_list.Add(taks);
                }
                // Each tariff left after the coefficients gets its own entry with no coefficient,
                // in queue order.
                while (tariff != null && tariff.Count > 0)
                {
                    var taks = new OTPR_TAKS_v1_12();
                    AddIsklTariff(taks, ref tariff);
                    tasrif_list.Add(taks);
                }
                // TAKS is replaced only when something was produced; an empty result keeps
                // whatever TAKS already held.
                if (tasrif_list.Count > 0)
                {
                    otpr.TAKS = tasrif_list;
                }
            }
            return otpr;
        }

        /// <summary>
        /// Copies the exclusion mode and tariff code of the queue's head onto taks and removes that
        /// head, so successive calls hand out tariffs in order. A null or empty queue leaves taks
        /// unchanged.
        /// </summary>
        void AddIsklTariff(T.OTPR_TAKS_v1_12 taks, ref List<T.OTPR_TAKS_v1_12> tariff)
        {
            if (tariff == null || tariff.Count == 0)
            {
                return;
            }
            var tar = tariff[0];
            taks.iskl_mode = tar.iskl_mode;
            taks.iskl_tar = tar.iskl_tar;
            tariff.RemoveAt(0);
        }

        /// <summary>
        /// Метод предназначен для формировния списка ТТХ "как есть", не меняя местами авто/руч сбор. Список заполняется в соответствии со входящим ТТХ.
        /// </summary>
        List<OTPR_TAKS_v1_12> ReadTariffs(string cons_tariff, string cons_hand_tariff)
        {
            // Codes are split on ',' with no trimming, so "A, B" yields "A" and " B". Automatic
            // codes are listed before manual ones, and the result is null when both inputs are
            // null or empty.
            List<OTPR_TAKS_v1_12> tariff = null;

            if (!string.IsNullOrEmpty(cons_tariff))
            {
                if (tariff == null)
                {
                    tariff = new List<OTPR_TAKS_v1_12>();
                }
                string[] tariff_str = cons_tariff.Split(',');
                foreach (string code in tariff_str)
                {
                    OTPR_TAKS_v1_12 t = new OTPR_TAKS_v1_12();
                    t.iskl_mode = T.OTPR_TAKS_v1_12.ISKL_MODE.AUTOMATIC.ToString("D");
                    t.iskl_tar = code;
                    tariff.Add(t);
                }
            }

            if (!string.IsNullOrEmpty(cons_hand_tariff))
            {
                if (tariff == null)
                {
                    tariff = new List<OTPR_TAKS_v1_12>();
                }
                string[] tariff_str = cons_hand_tariff.Split(',');
                foreach (string code in tariff_str)
                {
                    OTPR_TAKS_v1_12 t = new OTPR_TAKS_v1_12();
                    t.iskl_mode = T.OTPR_TAKS_v1_12.ISKL_MODE.MANUAL.ToString("D");
                    t.iskl_tar = code;
                    tariff.Add(t);
                }
            }

            if (tariff == null)
            {
                return null;
            }
            if (tariff.Count <= 0)
            {
                return null;
            }
            return tariff;
        }

        T.OTPR_PAC_v1_12 Cons2OtprPac(CONSIGNMENT cons)
        {
            // Place weights come from CARGO_INFO, while kol_pac is the sum of cargo places across
            // all wagons; container cargos are not counted. kol_pac is set only for a positive
            // total, and the whole PAC is dropped when IsEmpty reports true.
            OTPR_PAC_v1_12 otpr_pac = new OTPR_PAC_v1_12();
            if (cons.CARGO_INFO != null)
            {
                otpr_pac.weight_place_br = cons.CARGO_INFO.place_brutto;
                otpr_pac.weight_place_net = cons.CARGO_INFO.place_netto;
            }

            int places = 0;
            if (cons.WAGONS != null)
            {
                foreach (CONS_WAGON cons_wagon in cons.WAGONS)
                {
                    places = places + TotalPlaces(cons_wagon.CARGOS);
                }
            }
            if (places > 0)
            {
                otpr_pac.kol_pac = Convert.ToString(places);
            }

            if (otpr_pac.IsEmpty())
            {
                return null;
            }
            return otpr_pac;
        }

        /// <summary>
        /// Null places are skipped; other values go through Convert.ToInt32, which throws
        /// FormatException for non-numeric text and OverflowException outside the int range. For
        /// example, places "3" and "4" give 7, and a null list gives 0.
        /// </summary>
        int TotalPlaces(List<CONS_CARGO> cons_cargos)
        {
            if (cons_cargos == null)
            {
                return 0;
            }
            int result = 0;
            foreach (CONS_CARGO cons_cargo in cons_cargos)
            {
                if (cons_cargo.places != null)
                {
                    result = result + Convert.ToInt32(cons_cargo.places);
                }
            }
            return result;
        }

        /// <summary>
        /// Null for a null or empty list; otherwise one entry per condition with code, param and
        /// param_de, in source order.
        /// </summary>
        List<T.OTPR_COMMERCIAL_CONDITION_v1_12> ConsCommercialConds2Otpr(List<CONS_COMMERCIAL_CONDITION> cons_conds)
        {
            if (cons_conds == null || cons_conds.Count == 0)
            {
                return null;
            }
            List<T.OTPR_COMMERCIAL_CONDITION_v1_12> conds = new List<OTPR_COMMERCIAL_CONDITION_v1_12>();
            foreach (CONS_COMMERCIAL_CONDITION cond in cons_conds)
            {
                conds.Add(new T.OTPR_COMMERCIAL_CONDITION_v1_12(cond.code, cond.param, cond.param_de));
            }
            return conds;
        }

        /// <summary>
        /// Same shape as the commercial conditions: null for a null or empty list, otherwise code,
        /// param and param_de per statement.
        /// </summary>
        List<T.OTPR_SENDER_STATMENT_v1_12> ConsSenderStatments2Otpr(List<CONS_SENDER_STATEMENT> cons_statments)
        {
            if (cons_statments == null || cons_statments.Count == 0)
            {
                return null;
            }
            List<T.OTPR_SENDER_STATMENT_v1_12> statments = new List<OTPR_SENDER_STATMENT_v1_12>();
            foreach (CONS_SENDER_STATEMENT statment in cons_statments)
            {
                statments.Add(new T.OTPR_SENDER_STATMENT_v1_12(statment.code, statment.param, statment.param_de));
            }
            return statments;
        }

        /// <summary>
        /// Null for a null or empty list; otherwise each sender document keeps its id, description,
        /// date, number, type and type name, SMGS code and count.
        /// </summary>
        List<T.OTPR_SENDER_DOC_v1_12> ConsSenderDocs2Otpr(List<CONS_SENDER_DOC> cons_sender_docs)
        {
            if (cons_sender_docs == null || cons_sender_docs.Count == 0)
            {
                return null;
            }
            List<T.OTPR_SENDER_DOC_v1_12> docs = new List<OTPR_SENDER_DOC_v1_12>();
            foreach (CONS_SENDER_DOC doc in cons_sender_docs)
            {
                docs.Add(new T.OTPR_SENDER_DOC_v1_12(doc.id, doc.description, doc.doc_date, doc.doc_num, doc.doc_type, doc.doc_type_name, doc.rw_smgs, doc.doc_count));
            }
            return docs;
        }

        List<T.OTPR_SPEC_COND_v1_12> ConsSpecialCond2Otpr(List<CONS_SPECIAL_COND> cons_special_conds)
        {
            // Returns null when cons.SPECIAL_CONDS is null or empty. Otherwise each condition is
            // converted with its code, value and the scrap metal name, owner and code.
            if (cons.SPECIAL_CONDS == null || cons.SPECIAL_CONDS.Count == 0)
            {
                return null;
            }
            List<T.OTPR_SPEC_COND_v1_12> conds = new List<OTPR_SPEC_COND_v1_12>();
            foreach (CONS_SPECIAL_COND cond in cons_special_conds)
            {
                conds.Add(new T.OTPR_SPEC_COND_v1_12(cond.code, cond.val, cond.scrap_metal_name, cond.scrap_metal_owner, cond.scrap_metal_code));
            }
            return conds;
        }

        List<T.OTPR_RW_STATMENT_v1_12> ConsRWStatments2Otpr(List<CONS_RW_STATMENT> cons_statments)
        {
            // Null for a null or empty list; otherwise code, param and param_de are copied per
            // statement into new objects.
            if (cons_statments == null || cons_statments.Count == 0)
            {
                return null;
            }
            List<T.OTPR_RW_STATMENT_v1_12> statments = new List<T.OTPR_RW_STATMENT_v1_12>();
            T.OTPR_RW_STATMENT_v1_12 st;
            foreach (CONS_RW_STATMENT statment in cons_statments)
            {
                st = new T.OTPR_RW_STATMENT_v1_12();
                st.code = statment.code;
                st.param = statment.param;
                st.param_de = statment.param_de;
                statments.Add(st);
            }
            return statments;
        }

        List<T.OTPR_PL_v1_12> ConsPayers2OtprPayers(List<CONS_PAYER> cons_payers)
        {
            // Returns null only when cons.PAYERS is null. Each payer goes through ToOTPRPayer in
            // source order, so FindOtprPayer later picks the first payer of each type.
            if (cons.PAYERS == null)
            {
                return null;
            }
            List<T.OTPR_PL_v1_12> payers = new List<T.OTPR_PL_v1_12>();
            T.OTPR_PL_v1_12 payer;
            foreach (CONS_PAYER cons_payer in cons.PAYERS)
            {
                payer = ToOTPRPayer(cons_payer);
                payers.Add(payer);
            }
            return payers;
        }

        /// <summary>
        /// route_index is the position string chosen by the caller. Localized names and joints are
        /// copied only when present, and a null route gives null.
        /// </summary>
        T.OTPR_ROUTE_v1_12 ConsFromTo2OtrpRoute(CONS_FROM_TO cons_route, string route_index)
        {
            if (cons_route == null)
            {
                return null;
            }
            T.OTPR_ROUTE_v1_12 otpr_route = new T.OTPR_ROUTE_v1_12();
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
                otpr_route.LOCALIZATION = new T.OTPR_ROUTE_LOC_v1_12();
                otpr_route.LOCALIZATION.lang = cons_route.FROM_TO_LOC.lang;
                otpr_route.LOCALIZATION.name_from = cons_route.FROM_TO_LOC.name_from;
                otpr_route.LOCALIZATION.name_to = cons_route.FROM_TO_LOC.name_to;
            }
            otpr_route.JOINTS = CreateJointsFromConsJoints(cons_route.JOINTS);
            return otpr_route;
        }

        /// <summary>
        /// Null for a null or empty joint list. Otherwise each joint is added to the list first and
        /// then filled, which is fine because the list holds the same object.
        /// </summary>
        List<OTPR_JOINT_v1_12> CreateJointsFromConsJoints(List<CONS_JOINT> cons_joints)
        {
            if (cons_joints == null || cons_joints.Count == 0)
            {
                return null;
            }
            List<OTPR_JOINT_v1_12> joints = new List<T.OTPR_JOINT_v1_12>();
            T.OTPR_JOINT_v1_12 joint;
            foreach (CONS_JOINT cons_joint in cons_joints)
            {
                joint = new T.OTPR_JOINT_v1_12();
                joints.Add(joint);
                joint.cross_time = cons_joint.cross_time;
                joint.direction = cons_joint.direction;
                joint.admin = cons_joint.rw_id;
                joint.port_name = cons_joint.port_name;
                joint.zd_kod = cons_joint.rw_smgs;
                joint.stn = cons_joint.stn;
                joint.stn_name = cons_joint.name;

                // В 2015 СМГС добавлен код соответствия МАПЖТ(ranknum).
                if (_IsSMGS2015)
                {
                    // For example, a joint SMGS code "12345" replaces the admin code taken from
                    // rw_id with "45".
                    joint.admin = GetTwoLastChars(joint.zd_kod);
                }

                if (cons_joint.LOCALIZATION != null)
                {
                    joint.LOCALIZATION = new T.OTPR_JOINT_LOC_v1_12();
                    joint.LOCALIZATION.lang = cons_joint.LOCALIZATION.lang;
                    joint.LOCALIZATION.stn_name = cons_joint.LOCALIZATION.name;
                }

            }
            return joints;
        }

        /// <summary>
        /// A null ROUTE counts as zero, which lets the first route receive index "0" before the
        /// list exists.
        /// </summary>
        int RouteCount(T.OTPR_v1_12 otpr)
        {
            if (otpr.ROUTE == null)
            {
                return 0;
            }
            return otpr.ROUTE.Count;
        }

        /// <summary>
        /// Метод предназначен для формирования маршрутов ОТПР из маршрутов консигнированных данных.
        /// </summary>
        T.OTPR_v1_12 ConsRoute2Otpr(List<CONS_FROM_TO> cons_routes, T.OTPR_v1_12 otpr)
        {
            if (cons_routes == null || cons_routes.Count == 0)
            {
                return otpr;
            }

            // Previous routes are numbered from the current ROUTE count, so two previous routes
            // get indexes "0" and "1" and the current route gets "2". The early return above tests
            // the passed list, while the routes themselves come from cons.GetRoute and
            // cons.GetPreviousRoutes.
            var last_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            var previous_routes = cons.GetPreviousRoutes();
            T.OTPR_ROUTE_v1_12 otpr_route;
            foreach (CONS_FROM_TO c in previous_routes)
            {
                otpr_route = ConsFromTo2OtrpRoute(c, RouteCount(otpr).ToString());
                if (otpr.ROUTE == null)
                {
                    otpr.ROUTE = new List<T.OTPR_ROUTE_v1_12>();
                }
                // В 2015 СМГС добавлен код соответствия МАПЖТ(ranknum).
                if (_IsSMGS2015 && otpr_route != null)
                {
                    // In SMGS 2015 mode the railway codes of each previous route are replaced by
                    // the last two characters of its SMGS codes, so a code of "1234" becomes "34".
                    otpr_route.rw_from = GetTwoLastChars(otpr_route.zd_otpr);
                    otpr_route.rw_to = GetTwoLastChars(otpr_route.zd_nazn);
                }
                otpr.ROUTE.Add(otpr_route);
            }

            {
                var o_route = last_route;
                if (o_route != null)
                {
                    var otrp_route = ConsFromTo2OtrpRoute(o_route, RouteCount(otpr).ToString());
                    // А, если требуется добавить доп. отправление - то данные идут в OTPRDP.
                    if (cons.trans_kind == CONSIGNMENT.TRANS_KIND.ADDON_SENDING.ToString("D"))
                    {
                        // In the add-on sending case the current route is not added to ROUTE. Its
                        // origin, SMGS codes, localized origin name and joints go into a new
                        // OTPRDP, and seria_old and num_old become the base document reference.
                        otpr.OTPRDP = new T.OTPR_DP_v1_12();
                        otpr.OTPRDP.admin_otpr = otrp_route.rw_from;
                        otpr.OTPRDP.stn_otpr = otrp_route.stn_from;
                        otpr.OTPRDP.stn_name_otpr = otrp_route.name_from;
                        otpr.OTPRDP.zd_otpr = otrp_route.zd_otpr;
                        otpr.OTPRDP.zd_nazn = otrp_route.zd_nazn;

                        // В 2015 СМГС добавлен код соответствия МАПЖТ(ranknum).
                        if (_IsSMGS2015 && o_route != null)
                        {
                            otpr.OTPRDP.admin_otpr = GetTwoLastChars(otrp_route.zd_otpr);
                        }

                        if (otrp_route.LOCALIZATION != null)
                        {
                            otpr.OTPRDP.LOCALIZATION = new T.OTPR_DP_LOC_v1_12();
                            otpr.OTPRDP.LOCALIZATION.lang = otrp_route.LOCALIZATION.lang;
                            otpr.OTPRDP.LOCALIZATION.stn_name_otpr = otrp_route.LOCALIZATION.name_from;
                        }
                        otpr.OTPRDP.ser_osn_doc = cons.seria_old;
                        otpr.OTPRDP.nom_osn_doc = cons.num_old;
                        otpr.OTPRDP.JOINTS = otrp_route.JOINTS;
                    }
                    else
                    {
                        // Otherwise the current route is appended to ROUTE. It gets PEREADR_INFO
                        // when an old series or number, an old pay type or a redirect time exists,
                        // and each condition creates PEREADR_INFO only if an earlier one did not.
                        if (otpr.ROUTE == null)
                        {
                            otpr.ROUTE = new List<T.OTPR_ROUTE_v1_12>();
                        }
                        // В 2015 СМГС добавлен код соответствия МАПЖТ(ranknum).
                        if (_IsSMGS2015 && o_route != null)
                        {
                            otrp_route.rw_from = GetTwoLastChars(otrp_route.zd_otpr);
                            otrp_route.rw_to = GetTwoLastChars(otrp_route.zd_nazn);
                        }
                        otpr.ROUTE.Add(otrp_route);
                        if (cons.seria_old != null || cons.num_old != null)
                        {
                            otrp_route.PEREADR_INFO = new T.OTPR_PEREADR_INFO_v1_12();
                            otrp_route.PEREADR_INFO.ser_perv_doc = cons.seria_old;
                            otrp_route.PEREADR_INFO.nom_perv_doc = cons.num_old;
                        }
                        if (cons.PAY_INFO != null && cons.PAY_INFO.pay_type_old != null)
                        {
                            if (otrp_route.PEREADR_INFO == null)
                            {
                                otrp_route.PEREADR_INFO = new T.OTPR_PEREADR_INFO_v1_12();
                            }
                            otrp_route.PEREADR_INFO.type_pay_old = cons.PAY_INFO.pay_type_old;
                        }
                        // Only the first REDIRECT entry is consulted, and only when its
                        // redirect_time is set.
                        if (cons.REDIRECT != null && cons.REDIRECT.Count > 0 && cons.REDIRECT[0].redirect_time != null)
                        {
                            if (otrp_route.PEREADR_INFO == null)
                            {
                                otrp_route.PEREADR_INFO = new T.OTPR_PEREADR_INFO_v1_12();
                            }
                            otrp_route.PEREADR_INFO.date_pereadr = cons.REDIRECT[0].redirect_time;
                        }
                    }
                }
            }
            return otpr;
        }

        T.OTPR_v1_12 ConsCargoRecipient(CONS_CARGO_RECIPIENT cargo_recipient, T.OTPR_v1_12 otpr)
        {
            if (cargo_recipient == null)
            {
                return otpr;
            }
            // Address, passport, warrant and delivery note data overwrite the otpr fields,
            // including with null values from the source.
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
            // A recipient name becomes representative_pib of the first recipient client. When no
            // recipient client exists, a new one carrying only type and name is appended.
            if (cargo_recipient.name != null)
            {
                T.OTPR_CLIENT_v1_12 client;
                client = GetClient(otpr, T.OTPR_CLIENT_TYPE.RECEPIENT);
                if (client == null)
                {
                    if (otpr.CLIENTS == null)
                    {
                        otpr.CLIENTS = new List<T.OTPR_CLIENT_v1_12>();
                    }
                    client = new T.OTPR_CLIENT_v1_12();
                    client.type = T.OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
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
        /// Returns the first client whose type equals the enum's numeric string, or null when
        /// CLIENTS is null or nothing matches.
        /// </summary>
        T.OTPR_CLIENT_v1_12 GetClient(T.OTPR_v1_12 otpr, T.OTPR_CLIENT_TYPE type)
        {
            if (otpr.CLIENTS == null)
            {
                return null;
            }
            foreach (T.OTPR_CLIENT_v1_12 client in otpr.CLIENTS)
            {
                if (client.type == type.ToString("D"))
                {
                    return client;
                }
            }
            return null;
        }

        T.OTPR_CIM_INFO_v1_12 ConsCimInfo2Otpr(CONS_CIM_INFO cons_cim_info)
        {
            if (cons_cim_info == null)
            {
                return null;
            }

            // All CIM fields are copied one to one, so the result mirrors the source field for
            // field.
            T.OTPR_CIM_INFO_v1_12 otpr = new T.OTPR_CIM_INFO_v1_12();

            otpr.arc_code = cons_cim_info.arc_code;
            otpr.mrn_code = cons_cim_info.mrn_code;
            otpr.mrn_condition = cons_cim_info.mrn_condition;
            otpr.export_mark = cons_cim_info.export_mark;
            otpr.arr_agent_code_1 = cons_cim_info.arr_agent_code_1;
            otpr.arr_agent_code_2 = cons_cim_info.arr_agent_code_2;
            otpr.arr_agent_code_3 = cons_cim_info.arr_agent_code_3;
            otpr.arr_agent_code_4 = cons_cim_info.arr_agent_code_4;
            otpr.custom_stn_code = cons_cim_info.custom_stn_code;
            otpr.custom_stn_name = cons_cim_info.custom_stn_name;
            otpr.custom_stn_name_de = cons_cim_info.custom_stn_name_de;
            otpr.cuv = cons_cim_info.cuv;
            otpr.dep_agent_code_1 = cons_cim_info.dep_agent_code_1;
            otpr.dep_agent_code_2 = cons_cim_info.dep_agent_code_2;
            otpr.dep_agent_code_3 = cons_cim_info.dep_agent_code_3;
            otpr.dep_agent_code_4 = cons_cim_info.dep_agent_code_4;
            otpr.extraordinarily = cons_cim_info.extraordinarily;
            otpr.fr_fracht_max = cons_cim_info.fr_fracht_max;
            otpr.fr_fracht_sum = cons_cim_info.fr_fracht_sum;
            otpr.incoterms_code = cons_cim_info.incoterms_code;
            otpr.incoterms_station = cons_cim_info.incoterms_station;
            otpr.interest_currency = cons_cim_info.interest_currency;
            otpr.interest_value = cons_cim_info.interest_value;
            otpr.nonexpert_system = cons_cim_info.nonexpert_system;
            otpr.others_agents = cons_cim_info.others_agents;
            otpr.payment_bill_date = cons_cim_info.payment_bill_date;
            otpr.payment_bill_num = cons_cim_info.payment_bill_num;
            otpr.payment = cons_cim_info.payment;
            otpr.payment_currency = cons_cim_info.payment_currency;
            otpr.place_date_from = cons_cim_info.place_date_from;
            otpr.place_from = cons_cim_info.place_from;
            otpr.place_name_from = cons_cim_info.place_name_from;
            otpr.place_name_from_de = cons_cim_info.place_name_from_de;
            otpr.place_name_to = cons_cim_info.place_name_to;
            otpr.place_rw_from = cons_cim_info.place_rw_from;
            otpr.place_rw_smgs_from = cons_cim_info.place_rw_smgs_from;
            otpr.place_to = cons_cim_info.place_to;
            otpr.place_transhipment_name = cons_cim_info.place_transhipment_name;
            otpr.place_transhipment_name_de = cons_cim_info.place_transhipment_name_de;
            otpr.place_transhipment_rw = cons_cim_info.place_transhipment_rw;
            otpr.place_transhipment_stn = cons_cim_info.place_transhipment_stn;
            otpr.primary_agent = cons_cim_info.primary_agent;
            otpr.responsible_person = cons_cim_info.responsible_person;
            otpr.route_info = cons_cim_info.route_info;
            otpr.sender_note = cons_cim_info.sender_note;
            otpr.weight_name_de = cons_cim_info.weight_name_de;

            // The object is dropped when IsEmpty reports true, so a CIM_INFO whose fields are all
            // unset does not appear in the output.
            if (otpr.IsEmpty())
            {
                return null;
            }

            return otpr;
        }

        T.OTPR_v1_12 ConsShtempel2Otpr(List<CONS_SHTEMPEL> cons_shtempels, T.OTPR_v1_12 otpr)
        {
            // Null or empty input leaves SHTEMPELS untouched; otherwise it is replaced, with cod
            // mapped to nom_sht and info to info_sht.
            if (cons_shtempels == null || cons_shtempels.Count == 0)
            {
                return otpr;
            }

            List<T.OTPR_SHTEMPEL_v1_12> shtempels = new List<OTPR_SHTEMPEL_v1_12>();
            T.OTPR_SHTEMPEL_v1_12 shtempel;
            foreach (CONS_SHTEMPEL cons_shtempel in cons_shtempels)
            {
                shtempel = new T.OTPR_SHTEMPEL_v1_12();
                shtempel.column_num = cons_shtempel.column_num;
                shtempel.nom_sht = cons_shtempel.cod;
                shtempel.info_sht = cons_shtempel.info;
                shtempels.Add(shtempel);
            }
            otpr.SHTEMPELS = shtempels;
            return otpr;
        }

        T.OTPR_v1_12 ConsCashier2Otpr(List<CONS_CASHIER> cashiers, T.OTPR_v1_12 otpr)
        {
            if (cashiers == null)
            {
                return otpr;
            }

            T.OTPR_TEXT_v1_12 text;

            // Only the first cashier with direction "0" is used, and its last name becomes
            // name_tov. TEXT is created only in that case, and other cashiers are ignored.
            foreach (CONS_CASHIER cashier in cashiers)
            {
                if (cashier.direction == "0")
                {
                    text = otpr.TEXT;
                    if (text == null)
                    {
                        text = otpr.TEXT = new OTPR_TEXT_v1_12();
                    }
                    text.name_tov = cashier.last_name;
                    break;
                }

            }

            return otpr;
        }

        T.OTPR_v1_12 CargoInfo2Otpr(CONSIGNMENT cons, CONS_CARGO_INFO cargo_info, T.OTPR_v1_12 otpr)
        {
            // The null check reads cons.CARGO_INFO while the text fields below read cargo_info;
            // ToOTPR passes cons.CARGO_INFO for both.
            if (cons.CARGO_INFO == null)
            {
                return otpr;
            }
            otpr.pr_vohr = cons.CARGO_INFO.guard;
            // freeze is copied only when present and not "0", in the same way as
            // foreign_not_accept in ToOTPR.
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

            // TEXT is created if needed, filled with the transplan and cargo texts, and set back
            // to null when IsEmpty reports true. Cons2OtprText then starts again from a fresh
            // TEXT.
            T.OTPR_TEXT_v1_12 text = otpr.TEXT;
            if (text == null)
            {
                text = otpr.TEXT = new T.OTPR_TEXT_v1_12();
            }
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

        T.OTPR_v1_12 Cons2OtprText(CONSIGNMENT cons, T.OTPR_v1_12 otpr)
        {
            // Works on a TEXT object, creating one if needed, and drops it again when IsEmpty
            // reports true. calc_reason is read only when PAY_INFO exists.
            T.OTPR_TEXT_v1_12 text = otpr.TEXT;
            if (text == null)
            {
                text = otpr.TEXT = new T.OTPR_TEXT_v1_12();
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

        List<T.OTPR_ACT_v1_12> Wagons2Acts()
        {
            // Null when WAGONS is null or no wagon produces an act; the list is created on the
            // first act.
            if (cons.WAGONS == null)
            {
                return null;
            }
            List<T.OTPR_ACT_v1_12> acts = null;
            T.OTPR_ACT_v1_12 act;
            foreach (CONS_WAGON cons_wagon in cons.WAGONS)
            {
                act = Wagon2Act(cons_wagon);
                if (act != null)
                {
                    if (acts == null)
                    {
                        acts = new List<OTPR_ACT_v1_12>();
                    }
                    acts.Add(act);
                }
            }
            return acts;
        }

        T.OTPR_ACT_v1_12 Wagon2Act(CONS_WAGON cons_wagon)
        {
            // Only wagons marked removed with "1" produce an act, built from the wagon's cut data
            // and its certificate series, number and date. An act whose IsEmpty is true is
            // discarded.
            if (cons_wagon.is_removed != null && cons_wagon.is_removed == "1")
            {
                T.OTPR_ACT_v1_12 act = new T.OTPR_ACT_v1_12();

                act.vagon_nom = cons_wagon.wagon_num;
                act.nom_akt = cons_wagon.act_num;
                act.date_akt = cons_wagon.act_date;
                act.stn_akt = cons_wagon.esr;
                act.stn_name_akt = cons_wagon.cut_stn_name;
                act.admin_akt = cons_wagon.cut_stn_rw;
                act.carrier_kod = cons_wagon.carrier_kod;
                act.carrier_name = cons_wagon.carrier_name;
                act.zd_kod = cons_wagon.cut_rw_smgs;

                // В 2015 СМГС добавлен код соответствия МАПЖТ(ranknum).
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

        /// <summary>
        /// Метод предназначен для формирования списка вагонов ОТПР из консигнированных данных
        /// </summary>
        List<T.OTPR_WAGON_v1_12> Wagons2OTPRWagons()
        {
            if (cons.WAGONS == null)
            {
                return null;
            }
            List<OTPR_WAGON_v1_12> otpr_wagons = new List<OTPR_WAGON_v1_12>();
            List<CONS_WAGON> cons_wagons = null;
            // For container group and container route categories, WAGONS_RLD is used when it has
            // entries, else WAGONS. The test reads cons.category, not the vid set by
            // ConsCategory2Otpr. A null WAGONS returns null even when WAGONS_RLD has entries, and
            // an empty WAGONS gives an empty list.
            if (cons.category == CONSIGNMENT.Category.container_group.ToString("D") ||
                cons.category == CONSIGNMENT.Category.container_route.ToString("D"))
            {
                cons_wagons = cons.WAGONS_RLD != null && cons.WAGONS_RLD.Count > 0 ? cons.WAGONS_RLD : cons.WAGONS;
            }
            else
            {
                cons_wagons = cons.WAGONS;
            }
            T.OTPR_WAGON_v1_12 otpr_wagon;
            foreach (CONS_WAGON cons_wagon in cons_wagons)
            {
                otpr_wagon = Wagon2OTPRWagon(cons_wagon);
                otpr_wagons.Add(otpr_wagon);
            }
            return otpr_wagons;
        }

        T.OTPR_WAGON_v1_12 Wagon2OTPRWagon(CONS_WAGON cons_wagon)
        {
            OTPR_WAGON_v1_12 otpr_wagon = new OTPR_WAGON_v1_12();
            otpr_wagon.nomer = cons_wagon.wagon_num;
            otpr_wagon.f1 = cons_wagon.auction_num;
            otpr_wagon.double_oper = cons_wagon.double_oper;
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
            otpr_wagon.rod_vag = RodWagonDB.ConsRod2Otpr(cons_wagon.rod);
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
            otpr_wagon.opus_num = cons_wagon.opus_num;
            otpr_wagon.ostat_davl = cons_wagon.tank_residual_pressure;
            otpr_wagon.pour_off_date = cons_wagon.tank_release_date;
            otpr_wagon.tank_state = cons_wagon.tank_state;
            // В 2015 СМГС добавлен код соответствия МАПЖТ(ranknum).
            if (_IsSMGS2015)
            {
                // For example, an owner SMGS code "1234" gives kod_adm "34", replacing rw_owner.
                otpr_wagon.kod_adm = GetTwoLastChars(otpr_wagon.zd_kod);
            }

            // TOOLS is created only when a tool weight exists.
            if (cons_wagon.tool_weight != null)
            {
                if (otpr_wagon.TOOLS == null)
                {
                    otpr_wagon.TOOLS = new OTPR_TOOLS_v1_12();
                }
                otpr_wagon.TOOLS.ves_tools = cons_wagon.tool_weight;
            }


            // negab_v takes the oversize value of the first cargo only. Each cargo gets the
            // wagon-specific fields first, then the shared fields from LoadCargo, and the returned
            // base type is cast back to the wagon collect type.
            if (cons_wagon.CARGOS != null && cons_wagon.CARGOS.Count > 0)
            {
                otpr_wagon.negab_v = cons_wagon.CARGOS[0].size_overage_cargo;
                otpr_wagon.CARGOS = new List<OTPR_COLLECT_V_v1_12>();
                foreach (CONS_CARGO cons_cargo in cons_wagon.CARGOS)
                {
                    var collect = new OTPR_COLLECT_V_v1_12();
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

                    otpr_wagon.CARGOS.Add((T.OTPR_COLLECT_V_v1_12)LoadCargo(cons_cargo, collect));
                }
            }

            // A non-null but empty SEALS list still gives an empty ZPUS list, unlike CARGOS, which
            // needs at least one entry.
            if (cons_wagon.SEALS != null)
            {
                otpr_wagon.ZPUS = new List<OTPR_ZPU_V_v1_12>();
                foreach (CONS_SEAL cons_seal in cons_wagon.SEALS)
                {
                    var otpr_zpu = new OTPR_ZPU_V_v1_12();
                    otpr_wagon.ZPUS.Add((T.OTPR_ZPU_V_v1_12)Zpu2OTPRZpu(cons_seal, otpr_zpu));
                }
            }

            otpr_wagon.PEREGR_V = ConsReload2Otpr(cons_wagon.RELOAD);

            // Duplicates are removed from the wagon's own PAYMENTS list inside cons before it is
            // converted.
            DeleteDublicateArrivalPayments(cons_wagon.PAYMENTS);
            otpr_wagon.PAYS = ConsWagonPayments2OtprWagonPays(cons_wagon.PAYMENTS);
            return otpr_wagon;
        }

        /// <summary>
        /// Если платеж страхования заведен как с направлением "0", так и с другим направлением,
        /// то последний платеж этого кода с другим направлением удаляется.
        /// </summary>
        void DeleteDublicateArrivalPayments(List<CONS_PAYMENT> pays)
        {
            if (pays == null)
            {
                return;
            }

            string[] codes = new string[] {
                "381",
                "382"
            };
            // Each code is handled separately: the scan notes whether any payment with direction
            // "0" exists and the index of the last payment with another direction. For [381 dir
            // "1", 381 dir "0", 381 dir "2"] the item at index 2 is removed. At most one payment
            // per code goes per call, and indexes are recomputed for each code, so an earlier
            // removal cannot misplace a later one.
            foreach (string code in codes)
            {
                var exist_arrival = false;
                var exist_departure_pos = -1;
                for (int i = 0; i < pays.Count; i++)
                {
                    var pay = pays[i];
                    if (pay.direction == "0")
                    {
                        if (pay.code == code)
                        {
                            exist_arrival = true;
                        }
                    }
                    else
                    {
                        if (pay.code == code)
                        {
                            exist_departure_pos = i;
                        }
                    }
                }
                if (exist_arrival && exist_departure_pos != -1)
                {
                    pays.RemoveAt(exist_departure_pos);
                }
            }
        }

        /// <summary>
        /// Only kod and podkod come from the PaysDB mapping, and the sum goes through
        /// ConsSum2OtprSum. Payments PaysDB returns null for are dropped, and a list with none
        /// mapped gives null.
        /// </summary>
        List<OTPR_PAY_V_v1_12> ConsWagonPayments2OtprWagonPays(List<CONS_PAYMENT> cons_pays)
        {
            if (cons_pays == null || cons_pays.Count == 0)
            {
                return null;
            }
            List<T.OTPR_PAY_V_v1_12> wagon_pays = new List<OTPR_PAY_V_v1_12>();
            T.OTPR_PAY_v1_12 pay;
            T.OTPR_PAY_V_v1_12 pay_v;
            foreach (CONS_PAYMENT cons_pay in cons_pays)
            {
                pay = PaysDB.ConsPayKod2OtprPay<T.OTPR_PAY_v1_12>(cons_pay.code, cons_pay.direction);
                if (pay != null)
                {
                    pay_v = new T.OTPR_PAY_V_v1_12();
                    pay_v.kod = pay.kod;
                    pay_v.podkod = pay.podkod;
                    pay_v.summa = ConsSum2OtprSum(cons_pay.sum);
                    wagon_pays.Add(pay_v);
                }
            }

            if (wagon_pays.Count == 0)
            {
                return null;
            }
            return wagon_pays;
        }

        /// <summary>
        /// Null input gives null; stn becomes esr_per, wagon_num becomes nom_pereg and rw_weight
        /// becomes vesg.
        /// </summary>
        T.OTPR_PEREGR_v1_12 ConsReload2Otpr(CONS_RELOAD cons_reload)
        {
            if (cons_reload == null)
            {
                return null;
            }
            var otpr_reload = new T.OTPR_PEREGR_v1_12();
            otpr_reload.esr_per = cons_reload.stn;
            otpr_reload.kol_devices = cons_reload.devices_count;
            otpr_reload.kol_pac = cons_reload.reload_pac_count;
            otpr_reload.kol_packet = cons_reload.packet_count;
            otpr_reload.nom_pereg = cons_reload.wagon_num;
            otpr_reload.vesg = cons_reload.rw_weight;
            return otpr_reload;
        }

        /// <summary>
        /// Fills and returns the object it was given, so callers can pass the wagon or container
        /// ZPU subtype and cast the result back.
        /// </summary>
        T.OTPR_ZPU_v1_12 Zpu2OTPRZpu(CONS_SEAL cons_seal, T.OTPR_ZPU_v1_12 otpr_zpu)
        {
            otpr_zpu.zpu = cons_seal.zpu_id;
            otpr_zpu.esr_zpu = cons_seal.stn;
            otpr_zpu.nom_zpu = cons_seal.check_sign;
            otpr_zpu.sobst_zpu = cons_seal.owner_zpu;
            otpr_zpu.zd_kod = cons_seal.rw_smgs;
            return otpr_zpu;
        }

        /// <summary>
        /// Sets the cargo fields shared by wagon and container collects; like Zpu2OTPRZpu, it
        /// returns the passed object for the caller to cast.
        /// </summary>
        T.OTPR_COLLECT_v1_12 LoadCargo(CONS_CARGO cons_cargo, T.OTPR_COLLECT_v1_12 collect)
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

        List<T.OTPR_CONTAINER_v1_12> Containers2OTPRContainers()
        {
            // Null only for a null CONTAINERS list; every container is converted, with no empty
            // check and in source order.
            if (cons.CONTAINERS == null)
            {
                return null;
            }

            List<T.OTPR_CONTAINER_v1_12> otpr_containers = new List<OTPR_CONTAINER_v1_12>();
            foreach (CONS_CONTAINER cons_container in cons.CONTAINERS)
            {
                otpr_containers.Add(Container2OTPRContainer(cons_container));
            }
            return otpr_containers;
        }

        T.OTPR_CONTAINER_v1_12 Container2OTPRContainer(CONS_CONTAINER cons_container)
        {
            var otpr_container = new T.OTPR_CONTAINER_v1_12();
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
            // pr_sobst combines property and feature through GetOTPRContainerPrSobst rather than
            // copying property.
            otpr_container.pr_sobst = GetOTPRContainerPrSobst(cons_container.property, cons_container.feature);
            otpr_container.excise_date = cons_container.excise_date;
            otpr_container.excise_edrpou = cons_container.excise_edrpou;
            otpr_container.excise_num = cons_container.excise_num;

            // A non-null CARGOS list, even an empty one, yields a CARGOS list. Containers set no
            // container-specific cargo fields and no oversize value.
            if (cons_container.CARGOS != null)
            {
                otpr_container.CARGOS = new List<OTPR_COLLECT_K_v1_12>();
                foreach (CONS_CARGO cons_cargo in cons_container.CARGOS)
                {
                    var collect = new OTPR_COLLECT_K_v1_12();
                    otpr_container.CARGOS.Add((T.OTPR_COLLECT_K_v1_12)LoadCargo(cons_cargo, collect));
                }
            }

            if (cons_container.SEALS != null)
            {
                otpr_container.ZPUS = new List<OTPR_ZPU_K_v1_12>();
                foreach (CONS_SEAL cons_seal in cons_container.SEALS)
                {
                    var otpr_zpu = new T.OTPR_ZPU_K_v1_12();
                    otpr_container.ZPUS.Add((T.OTPR_ZPU_K_v1_12)Zpu2OTPRZpu(cons_seal, otpr_zpu));
                }
            }

            // Container payments are converted without the duplicate removal applied to wagon and
            // consignment payments.
            otpr_container.PAYS = ConsContainerPayments2OtprContainerPays(cons_container.PAYMENTS);

            return otpr_container;
        }

        List<T.OTPR_PAY_K_v1_12> ConsContainerPayments2OtprContainerPays(List<CONS_PAYMENT> cons_pays)
        {
            // Mirrors the wagon version: kod and podkod come from PaysDB, sums are converted, and
            // null is returned when nothing maps.
            if (cons_pays == null || cons_pays.Count == 0)
            {
                return null;
            }
            List<T.OTPR_PAY_K_v1_12> container_pays = new List<OTPR_PAY_K_v1_12>();
            T.OTPR_PAY_v1_12 pay;
            T.OTPR_PAY_K_v1_12 pay_k;
            foreach (CONS_PAYMENT cons_pay in cons_pays)
            {
                pay = PaysDB.ConsPayKod2OtprPay<T.OTPR_PAY_v1_12>(cons_pay.code, cons_pay.direction);
                if (pay != null)
                {
                    pay_k = new T.OTPR_PAY_K_v1_12();
                    pay_k.kod = pay.kod;
                    pay_k.podkod = pay.podkod;
                    pay_k.summa = ConsSum2OtprSum(cons_pay.sum);
                    container_pays.Add(pay_k);
                }
            }

            if (container_pays.Count == 0)
            {
                return null;
            }
            return container_pays;
        }

        /// <summary>
        /// Property "2" gives "1". Property "1" gives "2" for feature "0" and "4" for features "1"
        /// to "3". Property "0" gives "3" for feature "0" and "5" for features "1" to "3". Anything
        /// else, for example property "1" with feature "7", returns property unchanged.
        /// </summary>
        string GetOTPRContainerPrSobst(string cons_cont_property, string cons_cont_feature)
        {
            if (cons_cont_property == "2")
            {
                return "1";
            }
            if (cons_cont_property == "1")
            {
                switch (cons_cont_feature)
                {
                    case "0": return "2";
                    case "1": return "4";
                    case "2": return "4";
                    case "3": return "4";
                }
            }
            if (cons_cont_property == "0")
            {
                switch (cons_cont_feature)
                {
                    case "0": return "3";
                    case "1": return "5";
                    case "2": return "5";
                    case "3": return "5";
                }
            }
            return cons_cont_property;
        }

        /// <summary>
        /// Swaps "1" and "2", keeps "3" and maps any other non-null code to "2"; null stays null.
        /// </summary>
        string Speed2OTPRSpeed(string cons_speed)
        {
            if (cons_speed == null)
            {
                return null;
            }
            switch (cons_speed)
            {
                case "1": return "2";
                case "2": return "1";
                case "3": return "3";
            }
            return "2";
        }

        /// <summary>
        /// Reverses Speed2OTPRSpeed for "1" to "3", but unknown codes fall back to "1". So "7"
        /// becomes "2" on the way in and "1" on the way back.
        /// </summary>
        internal static string OTPRSpeed2ConsingnmentSpeed(string otpr_speed)
        {
            if (otpr_speed == null)
            {
                return null;
            }
            switch (otpr_speed)
            {
                case "1": return "2";
                case "2": return "1";
                case "3": return "3";
            }
            return "1";
        }

        /// <summary>
        /// Splits on ',' without trimming and appends one schema per part, manual or automatic
        /// according to is_manual, to the passed list, creating it if needed. A null string returns
        /// the passed list as it is, which may be null. For example, "A,B" with is_manual true adds
        /// two manual entries.
        /// </summary>
        List<T.OTPR_SCHEMA_v1_12> GetOTPRSchema(string cons_schema_str, bool is_manual, List<T.OTPR_SCHEMA_v1_12> otpr_schemas)
        {
            if (cons_schema_str == null)
            {
                return otpr_schemas;
            }
            if (otpr_schemas == null)
            {
                otpr_schemas = new List<OTPR_SCHEMA_v1_12>();
            }
            string[] cons_schemas = cons_schema_str.Split(',');
            T.OTPR_SCHEMA_v1_12 schema;
            foreach (string s in cons_schemas)
            {
                schema = new T.OTPR_SCHEMA_v1_12();
                schema.carry_sch = s;
                schema.pr_sch = is_manual
                                ? T.OTPR_SCHEMA_v1_12.KIND_PR_SHC.MANUAL.ToString("D")
                                : T.OTPR_SCHEMA_v1_12.KIND_PR_SHC.AUMOMATIC.ToString("D");
                otpr_schemas.Add(schema);
            }
            if (otpr_schemas.Count > 0)
            {
                return otpr_schemas;
            }
            return null;
        }

        /// <summary>
        /// Strings of two characters or fewer are returned as they are, longer ones give their last
        /// two. So "12345" gives "45" and "7" stays "7"; null stays null.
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
        /// Adds the payer's summa strings as unsigned hundredths, as produced by ConsSum2OtprSum,
        /// so "1250" and "300" give "1550". Convert.ToUInt64 throws on non-numeric text or a
        /// negative value. A zero total, or no pays, yields null rather than "0".
        /// </summary>
        string CalcPayerSum(T.OTPR_PL_v1_12 payer)
        {
            if (payer == null)
            {
                return null;
            }
            ulong total_sum = 0;
            if (payer.PAYS != null)
            {
                foreach (OTPR_PAY_v1_12 pay in payer.PAYS)
                {
                    if (pay.summa != null)
                    {
                        total_sum = total_sum + Convert.ToUInt64(pay.summa);
                    }
                }
            }
            if (total_sum == 0)
            {
                return null;
            }
            return total_sum.ToString("D");
        }

        /// <summary>
        /// Works like CalcPayerSum but counts only pays whose kod is "26"; any other kod, or a null
        /// one, is skipped.
        /// </summary>
        string CalcSumPereb(T.OTPR_PL_v1_12 payer)
        {
            if (payer == null)
            {
                return null;
            }
            ulong total_sum = 0;
            if (payer.PAYS != null)
            {
                foreach (OTPR_PAY_v1_12 pay in payer.PAYS)
                {
                    if (!string.IsNullOrEmpty(pay.kod) && pay.kod == "26")
                    {
                        if (pay.summa != null)
                        {
                            total_sum = total_sum + Convert.ToUInt64(pay.summa);
                        }
                    }
                }
            }
            if (total_sum == 0)
            {
                return null;
            }
            return total_sum.ToString("D");
        }
        #endregion

        #region Сопоставление клиентов и плательщиков

        /// <summary>
        /// Assigns the same fields as ToOtprClient above, so a change to one mapping is not picked
        /// up by the other.
        /// </summary>
        internal OTPR_CLIENT_v1_12 ToOtprClient_v1_12(CONS_CLIENT cons_client)
        {
            OTPR_CLIENT_v1_12 otpr_client = new OTPR_CLIENT_v1_12();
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
                otpr_client.type = T.OTPR_CLIENT_TYPE.SENDER.ToString("D");
                CONS_SENDER sender = (CONS_SENDER)cons_client;
                otpr_client.representative_pib = sender.fio;
                otpr_client.CLIENT_LOC = ToOtprClientLoc_v1_12(sender.LOC);
            }
            else if (cons_client is CONS_RECIPIENT)
            {
                otpr_client.type = T.OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
                CONS_RECIPIENT recipient = (CONS_RECIPIENT)cons_client;
                otpr_client.CLIENT_LOC = ToOtprClientLoc_v1_12(recipient.LOC);
            }
            return otpr_client;
        }

        /// <summary>
        /// The direction string is used directly as the payer type, which FindOtprPayer later
        /// compares against the numeric strings of the TYPE enum. A null direction gives the
        /// TRANSIT_PAYER code. Localized entries are copied only when the list has items.
        /// </summary>
        T.OTPR_PL_v1_12 ToOTPRPayer(CONS_PAYER cons_payer)
        {
            OTPR_PL_v1_12 otpr_payer = new OTPR_PL_v1_12();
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
            otpr_payer.type = cons_payer.direction ?? T.OTPR_PL_v1_12.TYPE.TRANSIT_PAYER.ToString("D");
            if (cons_payer.LOCALIZATION != null && cons_payer.LOCALIZATION.Count > 0)
            {
                otpr_payer.LOCALIZATION = new List<OTPR_PL_LOC_v1_12>();
                OTPR_PL_LOC_v1_12 loc;
                foreach (CONS_PAYER_LOC c in cons_payer.LOCALIZATION)
                {
                    loc = new T.OTPR_PL_LOC_v1_12();
                    loc.lang = c.lang;
                    loc.name = c.name;
                    loc.adress = c.adress;
                    otpr_payer.LOCALIZATION.Add(loc);
                }
            }
            return otpr_payer;
        }
        #endregion

    }
}
