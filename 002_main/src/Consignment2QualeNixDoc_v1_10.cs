/*
 * Turns the consignment held in `cons` into a version 1.10 OTPR object. ToOTPR first picks a
 * concrete OTPR subclass from the change kind, or from the kind that AutoDetectLastDocumentState
 * infers. It then copies the header fields and runs a chain of private converters, each of which
 * fills one section of the same otpr instance and returns it. The order of that chain matters:
 * payers and the pay type must exist before payments are attached to them, and payer sums are only
 * computed after that. Several steps create the TEXT section on demand and discard it again when
 * it stays empty. Money amounts are reshaped from dotted strings by ConsSum2OtprSum.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LordaLia.CryptoLib2.Alrero.Canonicals2;


namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    /// <summary>
    /// Format 1.10 converter. It reads the consignment through the `cons` field and the
    /// `_IsSMGS2015` flag, and builds a fresh OTPR tree on each ToOTPR call. The only state it
    /// keeps between calls is the static separator array.
    /// </summary>
    public class Consignment2QualeNixDoc_v1_10 : BaseConsignment2QualeNixDoc
    {
        /// <summary>
        /// This is the separator array handed to String.Split in ConsSum2OtprSum, which cuts a sum
        /// such as "12.5" into its integer part and its fraction. It is static, so every instance
        /// shares it, and it is only read.
        /// </summary>
        private static char[] g_cons_sum_separator = new char[] { '.' };

        /// <summary>
        /// Adds no state of its own and only forwards to the base constructor. The consignment read
        /// by ToOTPR is taken from `cons`.
        /// </summary>
        public Consignment2QualeNixDoc_v1_10()
            : base()
        {
        }

        /// <summary>
        /// Автоматическое конвертирование
        /// change_kind - описывает тип изменения документа перевозки
        /// </summary>
        internal override IOTPR ToOTPR(QualeNixDocChangeKind? change_kind)
        {
            // пробуем сами распознать какие изменения в документе
            if (change_kind == null)
            {
                // A null kind means the caller leaves the choice to inference.
                // AutoDetectLastDocumentState only ever returns Uncredit, Review, Arrive, Resend,
                // Accept or Project. The Foreign, Entered and Exited subclasses are therefore
                // chosen only when the caller passes those kinds explicitly.
                change_kind = AutoDetectLastDocumentState();
            }

            // The variable is declared with the common base type, so every assignment after the
            // switch works the same way whichever of the nine subclasses was created. Only the
            // runtime type differs between change kinds.
            OTPR_v1_10 otpr;
            // Each case maps one change kind to exactly one subclass. To support a new kind, add a
            // case here; otherwise that kind falls to the default branch and throws.
            switch (change_kind)
            {
                case QualeNixDocChangeKind.Project:
                    {
                        otpr = new OTPR_As_ProjectDoc_v1_10();
                        break;
                    }
                case QualeNixDocChangeKind.Resend:
                    {
                        otpr = new OTPR_As_ResendDoc_v1_10();
                        break;
                    }
                case QualeNixDocChangeKind.Review:
                    {
                        otpr = new OTPR_As_ReviewedDoc_v1_10();
                        break;
                    }
                case QualeNixDocChangeKind.Arrive:
                    {
                        otpr = new OTPR_As_ArrivedDoc_v1_10();
                        break;
                    }
                case QualeNixDocChangeKind.Uncredit:
                    {
                        otpr = new OTPR_As_UncreditedDoc_v1_10();
                        break;
                    }
                case QualeNixDocChangeKind.Foreign:
                    {
                        otpr = new OTPR_As_ForeignDoc_v1_10();
                        break;
                    }
                case QualeNixDocChangeKind.Entered:
                    {
                        otpr = new OTPR_As_EnteredDoc_v1_10();
                        break;
                    }
                case QualeNixDocChangeKind.Exited:
                    {
                        otpr = new OTPR_As_ExitedDoc_v1_10();
                        break;
                    }
                case QualeNixDocChangeKind.Accept:
                    {
                        otpr = new OTPR_As_AcceptedDoc_v1_10();
                        break;
                    }
                default:
                    // This is reached only for a kind value outside the nine cases above. Inferred
                    // kinds always hit a case, so in practice only an explicit argument can cause
                    // the exception.
                    throw new System.Exception("Unknown kind of QualeNixDoc changes.");
            }

            // Header fields are copied as they are, with no format conversion. The exception is
            // speed, which goes through Speed2OTPRSpeed; the routes, payments and the rest are
            // filled by the section converters further down.
            otpr.nom_doc = cons.num;
            otpr.ser_doc = cons.seria;
            otpr.date_otpr = cons.set_time;
            otpr.date_vid = cons.credit_time;
            otpr.date_pr = cons.arrival_time;
            otpr.date_grpol = cons.message_time;
            otpr.date_finish = cons.finish_time;
            otpr.srok_end = cons.delivery_time;
            otpr.nom_book_pr = cons.arrival_book;
            otpr.kod_doc = cons.docset_id;
            otpr.doc_lang = cons.doc_lang;
            // A foreign_not_accept of null or "0" is not copied. The OTPR field then keeps
            // whatever value the subclass constructor gave it, so "0" is never written through.
            if (cons.foreign_not_accept != null && cons.foreign_not_accept != "0")
            {
                otpr.foreign_not_accept = cons.foreign_not_accept;
            }
            otpr.vid_marsh = cons.route_num;
            otpr.vid_nakaz_pr = cons.vid_nakaz_pr;
            otpr.pr_locom = cons.locom;
            // Speed2OTPRSpeed swaps the codes "1" and "2", keeps "3", and turns any other non-null
            // code into "2". A consignment speed of "1" therefore becomes "2" in the OTPR.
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

            // Each converter receives the same otpr and returns it, so reassigning otpr only
            // documents the data flow. CargoInfo2Otpr, Cons2OtprText and ConsCashier2Otpr each
            // create TEXT if it is missing. The first two set it back to null when it ends up
            // empty.
            otpr = ConsCategory2Otpr(cons, otpr);
            otpr = CargoInfo2Otpr(cons, cons.CARGO_INFO, otpr);
            otpr = Cons2OtprText(cons, otpr);
            otpr = ConsCashier2Otpr(cons.CASHIERS, otpr);
            otpr = ConsRoute2Otpr(cons.FROM_TO, otpr);
            // ReissueInfo returns null unless at least one of the three before-reconsignment
            // fields is set. In that case REISSUE_INFO stays absent rather than holding an empty
            // element.
            otpr.REISSUE_INFO = ReissueInfo(cons);

            // The sender is appended before any recipient. CLIENTS therefore lists the sender
            // first when one exists, and GetClient later finds clients by type rather than by
            // position.
            if (cons.SENDER != null)
            {
                if (otpr.CLIENTS == null)
                {
                    otpr.CLIENTS = new List<OTPR_CLIENT_v1_10>();
                }
                otpr.CLIENTS.Add(ToOtprClient_v1_10(cons.SENDER));
            }

            // получатель по прибытию имеет приоритет перед получателем по отправлению
            if (cons.RECIPIENT != null)
            {
                // The loop picks at most one recipient. The first entry whose direction equals
                // BY_ARRIVAL wins at once; otherwise the last BY_DEPARTURE entry is kept. For
                // example, [departure A, departure B] yields B, while [departure A, arrival C,
                // departure D] yields C. Entries with any other direction are ignored.
                CONS_CLIENT recipient = null;
                foreach (CONS_CLIENT cons_recipient in cons.RECIPIENT)
                {
                    if (cons_recipient.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D"))
                    {
                        recipient = cons_recipient;
                        break;
                    }
                    if (cons_recipient.direction == CONS_CLIENT.DIRECTION.BY_DEPARTURE.ToString("D"))
                    {
                        recipient = cons_recipient;
                    }
                }
                if (recipient != null)
                {
                    if (otpr.CLIENTS == null)
                    {
                        otpr.CLIENTS = new List<OTPR_CLIENT_v1_10>();
                    }
                    otpr.CLIENTS.Add(ToOtprClient_v1_10(recipient));
                }
            }

            // This runs after the TEXT emptiness checks in CargoInfo2Otpr and Cons2OtprText. A
            // TEXT created here is kept even if those steps had removed it. Only the last FROM_TO
            // entry is consulted, and only when its stn_accum is non-empty.
            if (cons.FROM_TO != null && cons.FROM_TO.Count > 0 && !string.IsNullOrEmpty(cons.FROM_TO[cons.FROM_TO.Count - 1].stn_accum))
            {
                if (otpr.TEXT == null)
                {
                    otpr.TEXT = new OTPR_TEXT_v1_10();
                }
                OTPR_TEXT_v1_10 text = otpr.TEXT;
                CONS_FROM_TO last_route = cons.FROM_TO[cons.FROM_TO.Count - 1];
                text.stn_accum = last_route.stn_accum;
                text.stn_name_accum = last_route.name_accum;
            }

            // Acts combine the acts built from removed wagons with the non-empty acts in
            // cons.ACTS, with the wagon acts first. The result is null when neither source yields
            // an act.
            otpr.ACTS = GetConsActs();
            otpr.CARRIERS = GetOTPRCarriers();
            otpr.WAGONS = Wagons2OTPRWagons();
            otpr.CONTAINERS = Containers2OTPRContainers();
            otpr.PAC = Cons2OtprPac(cons);
            // PAYERS must be assigned here, before ConsPayments2Otpr, because FindOtprPayer and
            // FindOtprUzPayer search otpr.PAYERS. ConsPayInfo2OtprTaks must also run first,
            // because it sets otpr.type_pay, which the UZ payer lookup checks.
            otpr.PAYERS = ConsPayers2OtprPayers(cons.PAYERS);
            otpr = ConsPayInfo2OtprTaks(cons.PAY_INFO, otpr);
            // This step attaches payments to the payer objects built just above. CalcPayerSum and
            // CalcSumPereb below read those attached PAYS, so moving this call after them would
            // leave the computed sums null.
            otpr = ConsPayments2Otpr(cons.PAYMENTS, cons.GU57S, otpr);

            // Sums come from cons.GetPaymentSum by payment code and direction. The code "558" is
            // tried first and "556" is the fallback, and each result is reshaped by
            // ConsSum2OtprSum. When neither yields a value, sum_deliv stays null.
            otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("558", CONS_PAYMENT.DIRECTION.ARRIVAL));
            if (otpr.sum_deliv == null)
            {
                otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.ARRIVAL));
            }
            // For osum the same two codes are tried for the departure direction. If neither has a
            // sum, the total of the departure payer's attached pays is used instead. For example,
            // pays of "1250" and "300" give osum "1550".
            otpr.osum = ConsSum2OtprSum(cons.GetPaymentSum("558", CONS_PAYMENT.DIRECTION.DEPARTURE));
            if (otpr.osum == null)
            {
                string departure_sum = cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.DEPARTURE);
                if (departure_sum != null)
                {
                    otpr.osum = ConsSum2OtprSum(departure_sum);
                }
                else
                {
                    otpr.osum = CalcPayerSum(otpr.GetPayer(OTPR_PL_v1_10.TYPE.DEPARTURE_PAYER));
                }
            }
            // sum_pereb is computed only when osum is set and an arrival payer exists. It totals
            // just the arrival payer's pays with kod "26", and stays null when that total is zero.
            if (otpr.osum != null)
            {
                OTPR_PL_v1_10 arrival_payer = otpr.GetPayer(OTPR_PL_v1_10.TYPE.ARRIVAL_PAYER);
                if (arrival_payer != null)
                {
                    otpr.sum_pereb = CalcSumPereb(arrival_payer);
                }
            }

            // These remaining sections are independent of each other. ConsCargoRecipient comes
            // after the clients have been added so that it extends the existing recipient client
            // instead of creating a second one.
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
        /// The checks run from the latest document state back to the earliest, and the first match
        /// wins. For example, a consignment with both credit_time and message_time set yields
        /// Uncredit. With only set_time set and three wagons, one of which has is_removed "1", the
        /// result is Resend. A single removed wagon gives Accept, because the Count &gt; 1 test
        /// fails.
        /// </summary>
        private QualeNixDocChangeKind AutoDetectLastDocumentState()
        {
            // формат как минимум 6 или более
            if ((cons.credit_time != null) || (cons.finish_time != null))
            {
                // Either timestamp is enough on its own; having both changes nothing.
                return QualeNixDocChangeKind.Uncredit;
            }

            // Any CARGO_RECIPIENT object counts here, whatever its contents.
            if ((cons.CARGO_RECIPIENT != null))
            {
                return QualeNixDocChangeKind.Review;
            }

            if (cons.message_time != null)
            {
                return QualeNixDocChangeKind.Arrive;
            }

            // Для формата мин. 4
            if (cons.set_time != null)
            {
                // Ресендинг - если есть удаленные вагоны
                if (cons.WAGONS != null && cons.WAGONS.Count > 1)
                {
                    // Only the value "1" counts as removed. Null or any other value leaves the
                    // wagon treated as present.
                    foreach (CONS_WAGON wagon in cons.WAGONS)
                    {
                        if (wagon.is_removed == "1")
                        {
                            return QualeNixDocChangeKind.Resend;
                        }
                    }
                }

                // This is reached when set_time is set and there is no removed wagon among two or
                // more wagons.
                return QualeNixDocChangeKind.Accept;
            }

            // Для формата мин. 1
            return QualeNixDocChangeKind.Project;
        }

        /// <summary>
        /// Сохранение причины переоформления перевозочного документа, изменений перевозочного документа
        /// по коммерческим и иным причинам
        /// cons - класс описывающий ОТПР управления перевозками
        /// </summary>
        private OTPR_REISSUE_v1_10 ReissueInfo(CONSIGNMENT cons)
        {
            // Each of the three fields is copied only when non-null. If IsEmpty reports nothing
            // set, the method returns null so that the caller omits the reissue element.
            OTPR_REISSUE_v1_10 reissue_info = new OTPR_REISSUE_v1_10();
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
        /// A null input gives a null result. Otherwise the fields are copied one to one under the
        /// OTPR names: act_num becomes act_nom and fio becomes pib.
        /// </summary>
        private OTPR_REFUSE_EPD_v1_10 RefuseEPD2Otpr(CONS_REFUSE_EPD cons_refuse_epd)
        {
            if (cons_refuse_epd == null)
            {
                return null;
            }
            OTPR_REFUSE_EPD_v1_10 otpr_refuse_epd = new OTPR_REFUSE_EPD_v1_10();
            otpr_refuse_epd.act_date = cons_refuse_epd.act_date;
            otpr_refuse_epd.act_nom = cons_refuse_epd.act_num;
            otpr_refuse_epd.esr = cons_refuse_epd.esr;
            otpr_refuse_epd.info = cons_refuse_epd.info;
            otpr_refuse_epd.pib = cons_refuse_epd.fio;
            otpr_refuse_epd.rang = cons_refuse_epd.rang;
            return otpr_refuse_epd;
        }

        /// <summary>
        /// Конвертация актов
        /// </summary>
        private List<OTPR_ACT_v1_10> GetConsActs()
        {
            // The list starts as whatever Wagons2Acts returned, which may be null. It is created
            // lazily, so the method still returns null when cons.ACTS is null or all its acts are
            // empty.
            List<OTPR_ACT_v1_10> act_list = Wagons2Acts();
            if (cons.ACTS != null)
            {
                foreach (CONS_ACT cons_act in cons.ACTS)
                {
                    if (!cons_act.IsEmpty())
                    {
                        // Acts for which IsEmpty is true are skipped before conversion, so they
                        // never appear in the OTPR.
                        OTPR_ACT_v1_10 act = ConsAct2OtprAct(cons_act);
                        if (act_list == null)
                        {
                            act_list = new List<OTPR_ACT_v1_10>();
                        }
                        act_list.Add(act);
                    }
                }
            }
            return act_list;
        }

        private OTPR_ACT_v1_10 ConsAct2OtprAct(CONS_ACT cons_act)
        {
            // The fields are copied one to one. Only type is translated, from a numeric code to a
            // word.
            OTPR_ACT_v1_10 otpr_act = new OTPR_ACT_v1_10();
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
            {
                // "0" becomes common, "1" becomes commercial and "4" becomes GY-23a. Any other
                // code, and null, leaves otpr_act.type unset; no exception is raised.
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
        /// Конвертация перевозчиков
        /// </summary>
        private List<OTPR_CARRIER_v1_10> GetOTPRCarriers()
        {
            // A null CARRIERS gives null. A non-null list whose carriers are all empty gives an
            // empty list rather than null, unlike GetConsActs.
            if (cons.CARRIERS == null)
            {
                return null;
            }
            List<OTPR_CARRIER_v1_10> otpr_carreies_list = new List<OTPR_CARRIER_v1_10>();
            foreach (CONS_CARRIER cons_carrier in cons.CARRIERS)
            {
                if (!cons_carrier.IsEmpty())
                {
                    OTPR_CARRIER_v1_10 otpr_carrier = ConsCarrier2OtprCarrier(cons_carrier);
                    otpr_carreies_list.Add(otpr_carrier);
                }
            }
            return otpr_carreies_list;
        }

        /// <summary>
        /// Field copy with renames: code becomes kod, and the rw_smgs_in/out fields become
        /// zd_kod_in/out.
        /// </summary>
        private OTPR_CARRIER_v1_10 ConsCarrier2OtprCarrier(CONS_CARRIER cons_carrier)
        {
            OTPR_CARRIER_v1_10 otpr_carrier = new OTPR_CARRIER_v1_10();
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
        /// Конвертация информации о проходах границ
        /// </summary>
        private List<OTPR_FRONTIER_MARK_v1_10> GetOTPRFrontier_marks()
        {
            // Same shape as GetOTPRCarriers: null stays null, empty marks are dropped, and a list
            // with nothing left is returned empty rather than null.
            if (cons.FRONTIER_MARKS == null)
            {
                return null;
            }
            List<OTPR_FRONTIER_MARK_v1_10> frontier_mark_list = new List<OTPR_FRONTIER_MARK_v1_10>();
            foreach (CONS_FRONTIER_MARK cons_mark in cons.FRONTIER_MARKS)
            {
                if (!cons_mark.IsEmpty())
                {
                    OTPR_FRONTIER_MARK_v1_10 mark = ConsFrontier_mark2OtprFrontier_mark(cons_mark);
                    frontier_mark_list.Add(mark);
                }
            }
            return frontier_mark_list;
        }

        /// <summary>
        /// Plain field copy; only carrier_code and rw_smgs change their names.
        /// </summary>
        private OTPR_FRONTIER_MARK_v1_10 ConsFrontier_mark2OtprFrontier_mark(CONS_FRONTIER_MARK cons_frontier_mark)
        {
            OTPR_FRONTIER_MARK_v1_10 otpr_frontier_mark = new OTPR_FRONTIER_MARK_v1_10();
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
        /// Конвертация информации о передачах
        /// </summary>
        private List<OTPR_PASS_MARK_v1_10> GetOTPRPass_marks()
        {
            // Same null and empty handling as the frontier marks.
            if (cons.PASS_MARKS == null)
            {
                return null;
            }
            List<OTPR_PASS_MARK_v1_10> pass_mark_list = new List<OTPR_PASS_MARK_v1_10>();
            foreach (CONS_PASS_MARK cons_mark in cons.PASS_MARKS)
            {
                if (!cons_mark.IsEmpty())
                {
                    OTPR_PASS_MARK_v1_10 mark = ConsPass_mark2OtprPass_mark(cons_mark);
                    pass_mark_list.Add(mark);
                }
            }
            return pass_mark_list;
        }

        /// <summary>
        /// Plain field copy into the pass mark element.
        /// </summary>
        private OTPR_PASS_MARK_v1_10 ConsPass_mark2OtprPass_mark(CONS_PASS_MARK cons_pass_mark)
        {
            OTPR_PASS_MARK_v1_10 otpr_pass_mark = new OTPR_PASS_MARK_v1_10();
            otpr_pass_mark.carrier_kod = cons_pass_mark.carrier_code;
            otpr_pass_mark.carrier_name = cons_pass_mark.carrier_name;
            otpr_pass_mark.esr = cons_pass_mark.esr;
            otpr_pass_mark.esr_name = cons_pass_mark.esr_name;
            otpr_pass_mark.pass_date = cons_pass_mark.pass_date;
            otpr_pass_mark.zd_kod = cons_pass_mark.rw_smgs;
            return otpr_pass_mark;
        }

        /// <summary>
        /// Конвертация информации о продлениях доставки ГРОТ
        /// </summary>
        private List<OTPR_PROLONGATION_v1_10> GetOTPRProlongations()
        {
            // Same null and empty handling as the carriers and marks above.
            if (cons.PROLONGATIONS == null)
            {
                return null;
            }
            List<OTPR_PROLONGATION_v1_10> prolongation_list = new List<OTPR_PROLONGATION_v1_10>();
            foreach (CONS_PROLONGATION cons_prolongation in cons.PROLONGATIONS)
            {
                if (!cons_prolongation.IsEmpty())
                {
                    OTPR_PROLONGATION_v1_10 prolongation = ConsProlongation2OtprProlongation(cons_prolongation);
                    prolongation_list.Add(prolongation);
                }
            }
            return prolongation_list;
        }

        /// <summary>
        /// date_from and date_to become date_start_delay and date_end_delay, and the prolongation
        /// code goes into reason.
        /// </summary>
        private OTPR_PROLONGATION_v1_10 ConsProlongation2OtprProlongation(CONS_PROLONGATION cons_prolongation)
        {
            OTPR_PROLONGATION_v1_10 otpr_prolongation = new OTPR_PROLONGATION_v1_10();
            otpr_prolongation.carrier_kod = cons_prolongation.carrier_code;
            otpr_prolongation.carrier_name = cons_prolongation.carrier_name;
            otpr_prolongation.date_end_delay = cons_prolongation.date_to;
            otpr_prolongation.date_start_delay = cons_prolongation.date_from;
            otpr_prolongation.esr = cons_prolongation.esr;
            otpr_prolongation.esr_name = cons_prolongation.esr_name;
            otpr_prolongation.reason = cons_prolongation.code;
            // A null or empty type_pr becomes "0", so the OTPR type is never empty.
            otpr_prolongation.type = string.IsNullOrEmpty(cons_prolongation.type_pr) ? "0" : cons_prolongation.type_pr;
            otpr_prolongation.user_reason_name = cons_prolongation.user_reason_name;
            otpr_prolongation.zd_kod = cons_prolongation.rw_smgs;
            return otpr_prolongation;
        }

        /// <summary>
        /// Конвертация полей накладная, признак - основные поля которые вне категорий
        /// </summary>
        private OTPR_v1_10 ConsCategory2Otpr(CONSIGNMENT cons, OTPR_v1_10 otpr)
        {
            // For the no_work_park category, priznak becomes "1" and vid is derived from counts,
            // checking containers before wagons. Exactly one container gives container. More than
            // one gives container_route when route_num is set, otherwise container_group.
            // Otherwise, more than one wagon gives route or wagon_group by the same rule, and
            // anything else gives wagon. For example, no containers, three wagons and a null
            // route_num give wagon_group.
            if (cons.category == CONSIGNMENT.Category.no_work_park.ToString("D"))
            {
                otpr.priznak = "1";
                // An empty but non-null CONTAINERS list fails both container tests and falls
                // through to the wagon checks.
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
                // Any other category is passed through unchanged as vid, and priznak is cleared.
                otpr.priznak = null;
                otpr.vid = cons.category;
            }
            return otpr;
        }

        /// <summary>
        /// Конвертация расчетов
        /// Расчет и переплата внесены в плательщиков выше - расчет делается при конвертации плательщика
        /// </summary>
        private OTPR_v1_10 ConsPayments2Otpr(List<CONS_PAYMENT> cons_payments, List<CONS_GU57> cons_gu57s, OTPR_v1_10 otpr)
        {
            // A null list leaves otpr untouched. An empty list just loops zero times.
            if (cons_payments == null)
            {
                return otpr;
            }
            // This deduplication removes entries from the caller's list in place, so cons.PAYMENTS
            // itself is shortened before the loop runs.
            DeleteDublicateArrivalPayments(cons_payments);

            string direction_departure = CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D");
            string direction_arrival = CONS_PAYMENT.DIRECTION.ARRIVAL.ToString("D");
            // The three payers are looked up once, before the loop. Any of them may be null, and
            // payments meant for a missing payer are dropped silently.
            OTPR_PL_v1_10 otpr_departure_otpr_payer = FindOtprPayer(otpr, OTPR_PL_v1_10.TYPE.DEPARTURE_PAYER);
            OTPR_PL_v1_10 otpr_arrival_otpr_payer = FindOtprPayer(otpr, OTPR_PL_v1_10.TYPE.ARRIVAL_PAYER);
            // Passing true makes the UZ payer apply only when otpr.type_pay equals the UZ pay
            // type. ConsPayInfo2OtprTaks must therefore have run already.
            OTPR_PL_v1_10 otpr_uz_payer = FindOtprUzPayer(otpr, true);
            foreach (CONS_PAYMENT cons_pay in cons_payments)
            {
                // PaysDB maps a code and direction pair to a new pay object. When it returns null,
                // the payment is skipped entirely.
                OTPR_PAY_v1_10 otpr_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_10>(cons_pay.code, cons_pay.direction);
                if (otpr_pay != null)
                {
                    // если УЗ оплата
                    if (otpr_uz_payer != null)
                    {
                        if (cons_pay.direction == direction_arrival)
                        {
                            otpr_pay.summa = ConsSum2OtprSum(cons_pay.sum);
                            otpr_uz_payer.AddPay(otpr_pay);
                            continue;
                        }
                    }
                    else
                    {
                        // Only cash payments look for a matching GU57 document by code and
                        // direction. A match copies that document's number and series onto the
                        // pay.
                        if (cons_pay.money_type == CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D"))
                        {
                            CONS_GU57 gu57 = FindGU57(cons_gu57s, cons_pay.code, cons_pay.direction);
                            if (gu57 != null)
                            {
                                otpr_pay.nom_doc = gu57.num;
                                otpr_pay.ser_doc = gu57.series;
                            }
                        }
                        // A pay is kept only if it has a kod from PaysDB or a document number from
                        // GU57; otherwise it is discarded.
                        if (otpr_pay.kod != null || otpr_pay.nom_doc != null)
                        {
                            otpr_pay.summa = ConsSum2OtprSum(cons_pay.sum);
                            otpr_pay.currency = cons_pay.currency;
                            if (otpr_pay.currency == null)
                            {
                                // A missing currency is replaced by the fixed code "980", so a
                                // kept pay always carries a currency.
                                otpr_pay.currency = "980";
                            }
                            otpr_pay.stn = cons_pay.stn;
                            otpr_pay.date = cons_pay.date;
                            // Only an exact MANUAL hand_mode gives the MANUAL flag. Null and every
                            // other value give AUTOMATIC.
                            otpr_pay.pr_avt = cons_pay.hand_mode == CONS_PAYMENT.HAND_MODE.MANUAL.ToString("D")
                                ? OTPR_PAY_v1_10.PR_AVT.MANUAL.ToString("D")
                                : OTPR_PAY_v1_10.PR_AVT.AUTOMATIC.ToString("D");
                            // Departure payments go to the departure payer. So do the arrival
                            // payments that PaysDB flags for the departure payer, given their kod
                            // and pr_avt. Other arrival payments go to the arrival payer, and any
                            // other direction is dropped.
                            if (cons_pay.direction == direction_departure || PaysDB.IsArrivingPayForDeparturePayer(otpr_pay.kod, otpr_pay.pr_avt))
                            {
                                if (otpr_departure_otpr_payer != null)
                                {
                                    otpr_departure_otpr_payer.AddPay(otpr_pay);
                                }
                            }
                            else if (cons_pay.direction == direction_arrival)
                            {
                                if (otpr_arrival_otpr_payer != null)
                                {
                                    otpr_arrival_otpr_payer.AddPay(otpr_pay);
                                }
                            }
                        }
                    }
                }
            }
            return otpr;
        }

        /// <summary>
        /// This returns the first payer whose kod_adm equals the UZ railway code. With
        /// check_pay_type set, it returns null immediately unless type_pay is the UZ pay type.
        /// </summary>
        private OTPR_PL_v1_10 FindOtprUzPayer(OTPR_v1_10 otpr, bool check_pay_type)
        {
            if (otpr.PAYERS == null)
            {
                return null;
            }
            if (check_pay_type && otpr.type_pay != CONS_PAY_INFO.PAY_TYPE.UZ.ToString("D"))
            {
                return null;
            }
            string uz_rw_id = CONSIGNMENT.RAILWAY.UZ.ToString("D");
            foreach (OTPR_PL_v1_10 payer in otpr.PAYERS)
            {
                if (payer.kod_adm == uz_rw_id)
                {
                    return payer;
                }
            }
            return null;
        }

        /// <summary>
        /// Ищем плательщика по типу
        /// </summary>
        private OTPR_PL_v1_10 FindOtprPayer(OTPR_v1_10 otpr, OTPR_PL_v1_10.TYPE type)
        {
            if (otpr.PAYERS == null)
            {
                return null;
            }
            string otpr_type = type.ToString("D");
            foreach (OTPR_PL_v1_10 payer in otpr.PAYERS)
            {
                if (payer.type == otpr_type)
                {
                    return payer;
                }
            }
            return null;
        }

        /// <summary>
        /// The first GU57 whose code and direction both match wins. A null list or code gives null.
        /// </summary>
        private CONS_GU57 FindGU57(List<CONS_GU57> cons_gu57s, string payment_code, string payment_direction)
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
        /// Converts a dotted amount into a string with no separator and exactly two fraction
        /// digits. "12.5" becomes "1250", "12" becomes "1200", "12." becomes "1200", and "12.345"
        /// becomes "1234" because the extra digits are cut off. Null gives null.
        /// </summary>
        public static string ConsSum2OtprSum(string cons_sum)
        {
            if (cons_sum == null)
            {
                return null;
            }
            // Split with no options keeps empty parts. "" therefore yields one empty part, and
            // "1.2.3" yields three parts, of which only the first two are used: "1.2.3" becomes
            // "120".
            string[] parts = cons_sum.Split(g_cons_sum_separator);
            // With no separator, "00" is appended. An empty input thus becomes "00".
            if (parts.Length <= 1)
            {
                return cons_sum + "00";
            }
            if (parts[1].Length == 0)
            {
                parts[1] = "00";
            }
            // One fraction digit is padded with a trailing zero, so "5" becomes "50".
            if (parts[1].Length == 1)
            {
                string[] corrected = parts;
                corrected[1] += "0";
                parts = corrected;
            }
            // Only the first two fraction digits survive, without rounding: "0.999" becomes "099".
            string sum = parts[0] + parts[1].Substring(0, 2);
            return sum;
        }

        /// <summary>
        /// This reads the parameter, which shadows the field; ToOTPR passes the same object. It
        /// returns the transplan of the route that GetRoute reports as CURRENT_ROUTE, or null.
        /// </summary>
        private string GetTransplan(CONSIGNMENT cons)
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

        /// <summary>
        /// Конвертация сведений об оплате перевозки
        /// </summary>
        private OTPR_v1_10 ConsPayInfo2OtprTaks(CONS_PAY_INFO cons_pay_info, OTPR_v1_10 otpr)
        {
            // A null pay info leaves otpr untouched. The body then reads cons.PAY_INFO rather than
            // the parameter; ToOTPR passes that same object, so both refer to the same data.
            if (cons_pay_info == null)
            {
                return otpr;
            }
            otpr.type_pay = cons.PAY_INFO.pay_type;
            // A non-empty manual distance takes precedence and sets pr_distance to "1". Otherwise
            // the automatic distance is used and pr_distance is not touched.
            if (cons.PAY_INFO.hand_distance != null && cons.PAY_INFO.hand_distance.Length > 0)
            {
                otpr.pr_distance = "1";
                otpr.distance_way = cons.PAY_INFO.hand_distance;
            }
            else
            {
                otpr.distance_way = cons.PAY_INFO.distance;
            }
            // Manual schemas are appended before the automatic ones into the same list. The order
            // in SCHEMA is therefore manual first.
            otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.hand_carry_sch, true, otpr.SCHEMA);
            otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.carry_sch, false, otpr.SCHEMA);

            // Коэффициенты и исключительные тарифы складываются в элементы таксы
            if (cons.PAY_INFO.coeff != null || cons.PAY_INFO.hand_coeff != null || cons.PAY_INFO.coeff_hilo != null ||
                cons.PAY_INFO.hand_coeff_hilo != null || cons.PAY_INFO.tariff_code != null ||
                cons.PAY_INFO.hand_tariff_code != null)
            {
                // Each coefficient present yields one taks and takes the next unused tariff from
                // tariff_list. Tariffs left over each get a taks of their own. For example, with
                // coeff and hand_coeff set and tariff_code "A,B,C", the result is [coeff+A,
                // hand_coeff+B, C].
                List<OTPR_TAKS_v1_10> taks_list = new List<OTPR_TAKS_v1_10>();
                List<OTPR_TAKS_v1_10> tariff_list = null;
                if (cons.PAY_INFO != null)
                {
                    tariff_list = ReadTariffs(cons.PAY_INFO.tariff_code, cons.PAY_INFO.hand_tariff_code);
                }

                // коэффициент
                if (cons.PAY_INFO.coeff != null)
                {
                    // Automatic coefficient: mode AUTOMATIC and no coeff_type.
                    OTPR_TAKS_v1_10 taks = new OTPR_TAKS_v1_10();
                    taks.coeff_value = cons.PAY_INFO.coeff;
                    taks.coeff_mode = OTPR_TAKS_v1_10.COEFF_MODE.AUTOMATIC.ToString("D");
                    AddIsklTariff(taks, ref tariff_list);
                    taks_list.Add(taks);
                }
                // ручной коэффициент
                if (cons.PAY_INFO.hand_coeff != null)
                {
                    // Manual coefficient: same shape as above, with mode MANUAL.
                    OTPR_TAKS_v1_10 taks = new OTPR_TAKS_v1_10();
                    taks.coeff_value = cons.PAY_INFO.hand_coeff;
                    taks.coeff_mode = OTPR_TAKS_v1_10.COEFF_MODE.MANUAL.ToString("D");
                    AddIsklTariff(taks, ref tariff_list);
                    taks_list.Add(taks);
                }
                // коэффициент LO-HI
                if (cons.PAY_INFO.coeff_hilo != null)
                {
                    // The hi-lo coefficients also set coeff_type to COEFF_TYPE3_UP_DOWN, which is
                    // the only difference from the plain ones.
                    OTPR_TAKS_v1_10 taks = new OTPR_TAKS_v1_10();
                    taks.coeff_value = cons.PAY_INFO.coeff_hilo;
                    taks.coeff_mode = OTPR_TAKS_v1_10.COEFF_MODE.AUTOMATIC.ToString("D");
                    taks.coeff_type = OTPR_TAKS_v1_10.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D");
                    AddIsklTariff(taks, ref tariff_list);
                    taks_list.Add(taks);
                }
                // ручной коэффициент LO-HI
                if (cons.PAY_INFO.hand_coeff_hilo != null)
                {
                    OTPR_TAKS_v1_10 taks = new OTPR_TAKS_v1_10();
                    taks.coeff_value = cons.PAY_INFO.hand_coeff_hilo;
                    taks.coeff_mode = OTPR_TAKS_v1_10.COEFF_MODE.MANUAL.ToString("D");
                    taks.coeff_type = OTPR_TAKS_v1_10.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D");
                    AddIsklTariff(taks, ref tariff_list);
                    taks_list.Add(taks);
                }

                // This drains every tariff not paired with a coefficient. Each iteration removes
                // one entry through AddIsklTariff, so the loop ends.
                while (tariff_list != null && tariff_list.Count > 0)
                {
                    OTPR_TAKS_v1_10 taks = new OTPR_TAKS_v1_10();
                    AddIsklTariff(taks, ref tariff_list);
                    taks_list.Add(taks);
                }

                // Empty tariff strings can pass the outer null test while producing no taks,
                // because ReadTariffs returns null for "". In that case TAKS is left as it was.
                if (taks_list.Count > 0)
                {
                    otpr.TAKS = taks_list;
                }
            }

            return otpr;
        }

        /// <summary>
        /// Copies the exclusive tariff fields of the first list entry onto taks and removes that
        /// entry. Repeated calls therefore hand out tariffs in order. A null or empty list leaves
        /// taks unchanged.
        /// </summary>
        private void AddIsklTariff(OTPR_TAKS_v1_10 taks, ref List<OTPR_TAKS_v1_10> tariff)
        {
            if (tariff == null || tariff.Count == 0)
            {
                return;
            }
            OTPR_TAKS_v1_10 first_tariff = tariff[0];
            taks.iskl_mode = first_tariff.iskl_mode;
            taks.iskl_tar = first_tariff.iskl_tar;
            tariff.RemoveAt(0);
        }

        /// <summary>
        /// Конвертация расчетов по тарифу
        /// </summary>
        private List<OTPR_TAKS_v1_10> ReadTariffs(string cons_tariff, string cons_hand_tariff)
        {
            // Splits both strings on commas without trimming, so "A, B" yields "A" and " B".
            // Automatic tariffs come before manual ones, and null is returned when both inputs are
            // null or empty.
            List<OTPR_TAKS_v1_10> taks = null;
            if (!string.IsNullOrEmpty(cons_tariff))
            {
                if (taks == null)
                {
                    taks = new List<OTPR_TAKS_v1_10>();
                }
                string[] cons_tariff_list = cons_tariff.Split(',');
                // тарифы для автоматических расчетов
                foreach (string iskl_tar in cons_tariff_list)
                {
                    OTPR_TAKS_v1_10 otpr_taks = new OTPR_TAKS_v1_10();
                    otpr_taks.iskl_mode = OTPR_TAKS_v1_10.ISKL_MODE.AUTOMATIC.ToString("D");
                    otpr_taks.iskl_tar = iskl_tar;
                    taks.Add(otpr_taks);
                }
            }
            if (!string.IsNullOrEmpty(cons_hand_tariff))
            {
                if (taks == null)
                {
                    taks = new List<OTPR_TAKS_v1_10>();
                }
                string[] cons_tariff_list = cons_hand_tariff.Split(',');
                // ручные тарифы
                foreach (string iskl_tar in cons_tariff_list)
                {
                    OTPR_TAKS_v1_10 otpr_taks = new OTPR_TAKS_v1_10();
                    otpr_taks.iskl_mode = OTPR_TAKS_v1_10.ISKL_MODE.MANUAL.ToString("D");
                    otpr_taks.iskl_tar = iskl_tar;
                    taks.Add(otpr_taks);
                }
            }
            if (taks == null)
            {
                return null;
            }
            if (taks.Count <= 0)
            {
                return null;
            }
            return taks;
        }

        /// <summary>
        /// Weights come from CARGO_INFO. kol_pac is the total of places across all wagon cargos;
        /// container cargos are not counted. The PAC element is dropped when IsEmpty is true.
        /// </summary>
        private OTPR_PAC_v1_10 Cons2OtprPac(CONSIGNMENT cons)
        {
            OTPR_PAC_v1_10 otpr_pac = new OTPR_PAC_v1_10();
            if (cons.CARGO_INFO != null)
            {
                otpr_pac.weight_place_br = cons.CARGO_INFO.place_brutto;
                otpr_pac.weight_place_net = cons.CARGO_INFO.place_netto;
            }

            int kol_pac_total = 0;
            if (cons.WAGONS != null)
            {
                foreach (CONS_WAGON wagon in cons.WAGONS )
                {
                    // For example, one wagon with cargo places "3" and "2" and another whose cargo
                    // places are null gives a total of 5, so kol_pac becomes "5".
                    kol_pac_total += TotalPlaces(wagon.CARGOS);
                }
            }

            // A total of zero leaves kol_pac unset rather than writing "0".
            if (kol_pac_total > 0)
            {
                otpr_pac.kol_pac = Convert.ToString(kol_pac_total);
            }
            if (otpr_pac.IsEmpty())
            {
                return null;
            }
            return otpr_pac;
        }

        /// <summary>
        /// Null places are skipped. Any non-numeric places text makes Convert.ToInt32 throw, and
        /// that aborts the whole ToOTPR call.
        /// </summary>
        private int TotalPlaces(List<CONS_CARGO> cons_cargos)
        {
            if (cons_cargos == null)
            {
                return 0;
            }
            int kol_pac_total = 0;
            foreach (CONS_CARGO cons_gr in cons_cargos)
            {
                if (cons_gr.places != null)
                {
                    kol_pac_total += Convert.ToInt32(cons_gr.places);
                }
            }
            return kol_pac_total;
        }

        /// <summary>
        /// Конвертация коммерческих условий
        /// </summary>
        private List<OTPR_COMMERCIAL_CONDITION_v1_10> ConsCommercialConds2Otpr(List<CONS_COMMERCIAL_CONDITION> cons_conds)
        {
            // Null or empty gives null. The loop variable named cons shadows the consignment field
            // inside the loop.
            if (cons_conds == null || cons_conds.Count == 0)
            {
                return null;
            }
            List<OTPR_COMMERCIAL_CONDITION_v1_10> otpr_conds = new List<OTPR_COMMERCIAL_CONDITION_v1_10>();
            foreach (CONS_COMMERCIAL_CONDITION cons in cons_conds)
            {
                otpr_conds.Add(new OTPR_COMMERCIAL_CONDITION_v1_10(cons.code, cons.param, cons.param_de));
            }
            return otpr_conds;
        }

        /// <summary>
        /// Same null or empty handling. Each statement maps one to one through the constructor, in
        /// the same order.
        /// </summary>
        private List<OTPR_SENDER_STATMENT_v1_10> ConsSenderStatments2Otpr(List<CONS_SENDER_STATEMENT> cons_statments)
        {
            if (cons_statments == null || cons_statments.Count == 0)
            {
                return null;
            }
            List<OTPR_SENDER_STATMENT_v1_10> statment_list = new List<OTPR_SENDER_STATMENT_v1_10>();
            foreach (CONS_SENDER_STATEMENT cons_statment in cons_statments)
            {
                statment_list.Add(new OTPR_SENDER_STATMENT_v1_10(cons_statment.code, cons_statment.param, cons_statment.param_de));
            }
            return statment_list;
        }

        /// <summary>
        /// One OTPR document per input document, built through the constructor. Null or empty gives
        /// null.
        /// </summary>
        private List<OTPR_SENDER_DOC_v1_10> ConsSenderDocs2Otpr(List<CONS_SENDER_DOC> cons_sender_docs)
        {
            if (cons_sender_docs == null || cons_sender_docs.Count == 0)
            {
                return null;
            }
            List<OTPR_SENDER_DOC_v1_10> doc_list = new List<OTPR_SENDER_DOC_v1_10>();
            foreach (CONS_SENDER_DOC cons_doc in cons_sender_docs)
            {
                doc_list.Add(new OTPR_SENDER_DOC_v1_10(
                    cons_doc.id,
                    cons_doc.description,
                    cons_doc.doc_date,
                    cons_doc.doc_num,
                    cons_doc.doc_type,
                    cons_doc.doc_type_name,
                    cons_doc.rw_smgs,
                    cons_doc.doc_count));
            }
            return doc_list;
        }

        /// <summary>
        /// Конвертация специальных условий
        /// </summary>
        private List<OTPR_SPEC_COND_v1_10> ConsSpecialCond2Otpr(List<CONS_SPECIAL_COND> cons_special_conds)
        {
            // The emptiness test reads cons.SPECIAL_CONDS while the loop walks the parameter;
            // ToOTPR passes that same list, so both see identical data.
            if (cons.SPECIAL_CONDS == null || cons.SPECIAL_CONDS.Count == 0)
            {
                return null;
            }
            List<OTPR_SPEC_COND_v1_10> list = new List<OTPR_SPEC_COND_v1_10>();
            foreach (CONS_SPECIAL_COND cond in cons_special_conds)
            {
                list.Add(new OTPR_SPEC_COND_v1_10(cond.code, cond.val, cond.scrap_metal_name, cond.scrap_metal_owner, cond.scrap_metal_code));
            }
            return list;
        }

        /// <summary>
        /// Конвертация отметок в перевозочном документе
        /// </summary>
        private List<OTPR_RW_STATMENT_v1_10> ConsRWStatments2Otpr(List<CONS_RW_STATMENT> cons_statments)
        {
            // Null or empty gives null. Each statement copies code, param and param_de as they
            // are.
            if (cons_statments == null || cons_statments.Count == 0)
            {
                return null;
            }
            List<OTPR_RW_STATMENT_v1_10> rw_statment_list = new List<OTPR_RW_STATMENT_v1_10>();
            foreach (CONS_RW_STATMENT cons_statment in cons_statments)
            {
                OTPR_RW_STATMENT_v1_10 rw_statment = new OTPR_RW_STATMENT_v1_10();
                rw_statment.code = cons_statment.code;
                rw_statment.param = cons_statment.param;
                rw_statment.param_de = cons_statment.param_de;
                rw_statment_list.Add(rw_statment);
            }
            return rw_statment_list;
        }


        /// <summary>
        /// Конвертация плательщиков
        /// </summary>
        private List<OTPR_PL_v1_10> ConsPayers2OtprPayers(List<CONS_PAYER> cons_payers)
        {
            // Reads cons.PAYERS directly; ToOTPR passes the same list. No payer is filtered out
            // and the order is kept, so FindOtprPayer returns the first payer of each type.
            if (cons.PAYERS == null)
            {
                return null;
            }
            List<OTPR_PL_v1_10> payer_list = new List<OTPR_PL_v1_10>();
            foreach (CONS_PAYER cons_payer in cons.PAYERS)
            {
                OTPR_PL_v1_10 payer = ToOTPRPayer(cons_payer);
                payer_list.Add(payer);
            }
            return payer_list;
        }

        /// <summary>
        /// Конвертация маршрута
        /// </summary>
        private OTPR_ROUTE_v1_10 ConsFromTo2OtrpRoute(CONS_FROM_TO cons_route, string route_index)
        {
            // The index string comes from the caller, which uses RouteCount, so it reflects the
            // position in otpr.ROUTE. Localization is copied only when FROM_TO_LOC exists.
            if (cons_route == null)
            {
                return null;
            }
            OTPR_ROUTE_v1_10 rt = new OTPR_ROUTE_v1_10();
            rt.index = route_index;
            rt.stn_from = cons_route.stn_from;
            rt.name_from = cons_route.name_from;
            rt.rw_from = cons_route.rw_from;
            rt.stn_to = cons_route.stn_to;
            rt.name_to = cons_route.name_to;
            rt.rw_to = cons_route.rw_to;
            rt.zd_otpr = cons_route.rw_smgs_from;
            rt.zd_nazn = cons_route.rw_smgs_to;
            if (cons_route.FROM_TO_LOC != null)
            {
                rt.LOCALIZATION = new OTPR_ROUTE_LOC_v1_10();
                rt.LOCALIZATION.lang = cons_route.FROM_TO_LOC.lang;
                rt.LOCALIZATION.name_from = cons_route.FROM_TO_LOC.name_from;
                rt.LOCALIZATION.name_to = cons_route.FROM_TO_LOC.name_to;
            }
            rt.JOINTS = CreateJointsFromConsJoints(cons_route.JOINTS);
            return rt;

        }

        /// <summary>
        /// Null or empty gives null. Each joint is added to the list before its fields are filled,
        /// which is harmless because the same object is filled afterwards.
        /// </summary>
        private List<OTPR_JOINT_v1_10> CreateJointsFromConsJoints(List<CONS_JOINT> cons_joints)
        {
            if (cons_joints == null || cons_joints.Count == 0)
            {
                return null;
            }
            List<OTPR_JOINT_v1_10> otpr_joint_list = new List<OTPR_JOINT_v1_10>();
            foreach (CONS_JOINT joint in cons_joints)
            {
                OTPR_JOINT_v1_10 otpr_jt = new OTPR_JOINT_v1_10();
                otpr_joint_list.Add(otpr_jt);
                otpr_jt.cross_time = joint.cross_time;
                otpr_jt.direction = joint.direction;
                otpr_jt.admin = joint.rw_id;
                otpr_jt.port_name = joint.port_name;
                otpr_jt.zd_kod = joint.rw_smgs;
                otpr_jt.stn = joint.stn;
                otpr_jt.stn_name = joint.name;
                // When _IsSMGS2015 is set, admin taken from rw_id is overwritten with the last two
                // characters of zd_kod. For example, "12345" gives "45".
                if (_IsSMGS2015) otpr_jt.admin = GetTwoLastChars(otpr_jt.zd_kod);
                if (joint.LOCALIZATION != null)
                {
                    otpr_jt.LOCALIZATION = new OTPR_JOINT_LOC_v1_10();
                    otpr_jt.LOCALIZATION.lang = joint.LOCALIZATION.lang;
                    otpr_jt.LOCALIZATION.stn_name = joint.LOCALIZATION.name;
                }
            }
            return otpr_joint_list;
        }

        /// <summary>
        /// Returns the number of routes already added, used as the next index. If ROUTE starts
        /// null, the previous route gets "0" and the current route "1"; a lone current route gets
        /// "0".
        /// </summary>
        private int RouteCount(OTPR_v1_10 otpr)
        {
            if (otpr.ROUTE == null)
            {
                return 0;
            }
            return otpr.ROUTE.Count;
        }

        /// <summary>
        /// Null or empty returns otpr unchanged. The routes themselves come from cons.GetRoute by
        /// kind rather than from list positions, and the previous route is always added before the
        /// current one.
        /// </summary>
        private OTPR_v1_10 ConsRoute2Otpr(List<CONS_FROM_TO> cons_routes, OTPR_v1_10 otpr)
        {
            if (cons_routes == null || cons_routes.Count == 0)
            {
                return otpr;
            }
            CONS_FROM_TO cons_cur_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            CONS_FROM_TO cons_prev_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);
            if (cons_prev_route != null)
            {
                OTPR_ROUTE_v1_10 route_prev = ConsFromTo2OtrpRoute(cons_prev_route, RouteCount(otpr).ToString());
                if (otpr.ROUTE == null)
                {
                    otpr.ROUTE = new List<OTPR_ROUTE_v1_10>();
                }
                // route_prev is null only when cons_prev_route is null, which the enclosing test
                // already excludes. The non-short-circuit & is harmless here because both operands
                // are plain bools.
                if (_IsSMGS2015 & route_prev != null)
                {
                    route_prev.rw_from = GetTwoLastChars(route_prev.zd_otpr);
                    route_prev.rw_to = GetTwoLastChars(route_prev.zd_nazn);
                }
                otpr.ROUTE.Add(route_prev);
            }
            if (cons_cur_route != null)
            {
                OTPR_ROUTE_v1_10 route_new = ConsFromTo2OtrpRoute(cons_cur_route, RouteCount(otpr).ToString());
                // For ADDON_SENDING, the current route goes into OTPRDP instead of ROUTE. ROUTE
                // then holds at most the previous route, and the old series and number become the
                // base document fields.
                if (cons.trans_kind == CONSIGNMENT.TRANS_KIND.ADDON_SENDING.ToString("D")) // Перевозки в/расход
                {
                    otpr.OTPRDP = new OTPR_DP_v1_10();
                    otpr.OTPRDP.admin_otpr = route_new.rw_from;
                    otpr.OTPRDP.stn_otpr = route_new.stn_from;
                    otpr.OTPRDP.stn_name_otpr = route_new.name_from;
                    otpr.OTPRDP.zd_otpr = route_new.zd_otpr;
                    otpr.OTPRDP.zd_nazn = route_new.zd_nazn;
                    // Under _IsSMGS2015, admin_otpr is replaced by the last two characters of
                    // zd_otpr, the same override applied to regular routes.
                    if (_IsSMGS2015 & route_new != null) otpr.OTPRDP.admin_otpr = GetTwoLastChars(route_new.zd_otpr);
                    if (route_new.LOCALIZATION != null)
                    {
                        otpr.OTPRDP.LOCALIZATION = new OTPR_DP_LOC_v1_10();
                        otpr.OTPRDP.LOCALIZATION.lang = route_new.LOCALIZATION.lang;
                        otpr.OTPRDP.LOCALIZATION.stn_name_otpr = route_new.LOCALIZATION.name_from;
                    }
                    otpr.OTPRDP.ser_osn_doc = cons.seria_old;
                    otpr.OTPRDP.nom_osn_doc = cons.num_old;
                    otpr.OTPRDP.JOINTS = route_new.JOINTS; // стыки для ОТПР.ДП лежат внутри ОТПР а не ОТПР.ДП - соответственно переносим их туда
                }
                else
                {
                    if (otpr.ROUTE == null)
                    {
                        otpr.ROUTE = new List<OTPR_ROUTE_v1_10>();
                    }
                    if (_IsSMGS2015 & route_new != null)
                    {
                        route_new.rw_from = GetTwoLastChars(route_new.zd_otpr);
                        route_new.rw_to = GetTwoLastChars(route_new.zd_nazn);
                    }
                    otpr.ROUTE.Add(route_new);
                    // сведения о первоначальном документе переносятся в новый маршрут (ПЕРЕАДР_ИНФО)
                    if (cons.seria_old != null || cons.num_old != null)
                    {
                        route_new.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_10();
                        route_new.PEREADR_INFO.ser_perv_doc = cons.seria_old;
                        route_new.PEREADR_INFO.nom_perv_doc = cons.num_old;
                    }
                    if (cons.PAY_INFO != null && cons.PAY_INFO.pay_type_old != null)
                    {
                        if (route_new.PEREADR_INFO == null)
                        {
                            route_new.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_10();
                        }
                        route_new.PEREADR_INFO.type_pay_old = cons.PAY_INFO.pay_type_old;
                    }
                    // Only the first REDIRECT entry is consulted. Later redirects are ignored even
                    // if they carry a time.
                    if (cons.REDIRECT != null && cons.REDIRECT.Count > 0 && cons.REDIRECT[0].redirect_time != null)
                    {
                        if (route_new.PEREADR_INFO == null)
                        {
                            route_new.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_10();
                        }
                        route_new.PEREADR_INFO.date_pereadr = cons.REDIRECT[0].redirect_time;
                    }
                }
            }


            return otpr;
        }


        /// <summary>
        /// Конвертация Грузополучателя
        /// </summary>
        private OTPR_v1_10 ConsCargoRecipient(CONS_CARGO_RECIPIENT cargo_recipient, OTPR_v1_10 otpr)
        {
            // A null recipient leaves otpr untouched. Otherwise its address, passport and warrant
            // fields are written onto otpr itself rather than into a client element.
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
            // ФИО представителя передается только в составе клиента-получателя
            if (cargo_recipient.name != null)
            {
                // This reuses the recipient client added in ToOTPR if there is one. Otherwise a
                // client holding only its type and representative_pib is appended, which keeps a
                // single recipient entry in CLIENTS.
                OTPR_CLIENT_v1_10 otpr_payer = GetClient(otpr, OTPR_CLIENT_TYPE.RECEPIENT);
                if (otpr_payer == null)
                {
                    if (otpr.CLIENTS == null)
                    {
                        otpr.CLIENTS = new List<OTPR_CLIENT_v1_10>();
                    }
                    otpr_payer = new OTPR_CLIENT_v1_10();
                    otpr_payer.type = OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
                    otpr.CLIENTS.Add(otpr_payer);
                }
                otpr_payer.representative_pib = cargo_recipient.name;
            }
            otpr.date_strah_dog_recipient = cargo_recipient.date_strah_dog_recipient;
            otpr.nom_strah_polis_recipient = cargo_recipient.nom_polis_recipient;
            otpr.strah_komp_recipient = cargo_recipient.strah_komp_recipient;
            otpr.name_strah_komp_recipient = cargo_recipient.name_komp_recipient;

            return otpr;
        }

        /// <summary>
        /// First client whose type string equals the numeric form of the enum; null when CLIENTS is
        /// null or nothing matches.
        /// </summary>
        private OTPR_CLIENT_v1_10 GetClient(OTPR_v1_10 otpr, OTPR_CLIENT_TYPE type)
        {
            if (otpr.CLIENTS == null)
            {
                return null;
            }
            string otpr_type = type.ToString("D");
            foreach (OTPR_CLIENT_v1_10 client in otpr.CLIENTS)
            {
                if (client.type == otpr_type)
                {
                    return client;
                }
            }
            return null;
        }

        /// <summary>
        /// Конвертация информации из CIM
        /// </summary>
        private OTPR_CIM_INFO_v1_10 ConsCimInfo2Otpr(CONS_CIM_INFO cons_cim_info)
        {
            // Straight field copy. If nothing ends up set according to IsEmpty, the method returns
            // null so that CIM_INFO is omitted.
            if (cons_cim_info == null)
            {
                return null;
            }
            OTPR_CIM_INFO_v1_10 otpr_cim_info = new OTPR_CIM_INFO_v1_10();
            otpr_cim_info.arc_code = cons_cim_info.arc_code;
            otpr_cim_info.mrn_code = cons_cim_info.mrn_code;
            otpr_cim_info.mrn_condition = cons_cim_info.mrn_condition;
            otpr_cim_info.export_mark = cons_cim_info.export_mark;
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
            otpr_cim_info.place_rw_smgs_from = cons_cim_info.place_rw_smgs_from;
            otpr_cim_info.place_to = cons_cim_info.place_to;
            otpr_cim_info.place_transhipment_name = cons_cim_info.place_transhipment_name;
            otpr_cim_info.place_transhipment_name_de = cons_cim_info.place_transhipment_name_de;
            otpr_cim_info.place_transhipment_rw = cons_cim_info.place_transhipment_rw;
            otpr_cim_info.place_transhipment_stn = cons_cim_info.place_transhipment_stn;
            otpr_cim_info.primary_agent = cons_cim_info.primary_agent;
            otpr_cim_info.responsible_person = cons_cim_info.responsible_person;
            otpr_cim_info.route_info = cons_cim_info.route_info;
            otpr_cim_info.sender_note = cons_cim_info.sender_note;
            otpr_cim_info.weight_name_de = cons_cim_info.weight_name_de;
            if (otpr_cim_info.IsEmpty())
            {
                return null;
            }
            return otpr_cim_info;
        }

        /// <summary>
        /// Конвертация информации о ШТемпелях
        /// </summary>
        private OTPR_v1_10 ConsShtempel2Otpr(List<CONS_SHTEMPEL> cons_shtempels, OTPR_v1_10 otpr)
        {
            // Null or empty input leaves SHTEMPELS as it was instead of clearing it.
            if (cons_shtempels == null || cons_shtempels.Count == 0)
            {
                return otpr;
            }

            List<OTPR_SHTEMPEL_v1_10> otpr_shtempel = new List<OTPR_SHTEMPEL_v1_10>();
            foreach (CONS_SHTEMPEL cons_shtempel in cons_shtempels)
            {
                OTPR_SHTEMPEL_v1_10 shtempel = new OTPR_SHTEMPEL_v1_10();
                shtempel.column_num = cons_shtempel.column_num;
                shtempel.nom_sht = cons_shtempel.cod;
                shtempel.info_sht = cons_shtempel.info;
                otpr_shtempel.Add(shtempel);
            }
            otpr.SHTEMPELS = otpr_shtempel;
            return otpr;
        }

        /// <summary>
        /// Only the first cashier whose direction is "0" is used, and its last_name becomes
        /// TEXT.name_tov. TEXT is created only when such a cashier exists, and no emptiness check
        /// follows.
        /// </summary>
        private OTPR_v1_10 ConsCashier2Otpr(List<CONS_CASHIER> cashiers, OTPR_v1_10 otpr)
        {
            if (cashiers == null)
            {
                return otpr;
            }
            foreach (CONS_CASHIER cashier in cashiers)
            {
                if (cashier.direction == "0")
                {
                    OTPR_TEXT_v1_10 text = otpr.TEXT;
                    if (text == null)
                    {
                        text = otpr.TEXT = new OTPR_TEXT_v1_10();
                    }
                    text.name_tov = cashier.last_name;
                    break;
                }
            }
            return otpr;
        }
       
        /// <summary>
        /// Конвертация полей груза в ОТПР
        /// </summary>
        private OTPR_v1_10 CargoInfo2Otpr(CONSIGNMENT cons, CONS_CARGO_INFO cargo_info, OTPR_v1_10 otpr)
        {
            // The guard tests cons.CARGO_INFO while the TEXT fields read the cargo_info parameter;
            // ToOTPR passes the same object for both.
            if (cons.CARGO_INFO == null)
            {
                return otpr;
            }
            otpr.pr_vohr = cons.CARGO_INFO.guard;
            // A freeze of "0" is treated like null and leaves otpr.freeze unset.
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

            OTPR_TEXT_v1_10 text = otpr.TEXT;
            if (text == null)
            {
                text = otpr.TEXT = new OTPR_TEXT_v1_10();
            }
            // GetTransplan returns the current route's transplan, so TEXT may become non-empty
            // from routes alone even when the cargo fields are null.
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
            text.outside_payer_code = cargo_info.outside_payer_code; // Код плательщика, подавшего заявку
            text.outside_payer_name = cargo_info.outside_payer_name; // Наименование плательщика, подавшего заявку

            // If every field is empty, TEXT is removed. Cons2OtprText, which runs next, then
            // starts a fresh one.
            if (text.IsEmpty())
            {
                otpr.TEXT = null;
            }
            return otpr;
        }

        /// <summary>
        /// Конвертация данных из накладной в OTPR->TEXT
        /// </summary>
        private OTPR_v1_10 Cons2OtprText(CONSIGNMENT cons, OTPR_v1_10 otpr)
        {
            // Reuses the TEXT left by CargoInfo2Otpr, or starts a new one. calc_reason is copied
            // only when PAY_INFO exists.
            OTPR_TEXT_v1_10 text = otpr.TEXT;
            if (text == null)
            {
                text = otpr.TEXT = new OTPR_TEXT_v1_10();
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

            // Removes TEXT again when it is empty. ConsCashier2Otpr and the stn_accum step in
            // ToOTPR may still recreate it afterwards.
            if (text.IsEmpty())
            {
                otpr.TEXT = null;
            }
            return otpr;
        }

        /// <summary>
        /// Converts only removed wagons into acts, through Wagon2Act. The list is created lazily,
        /// so null means no wagon produced an act.
        /// </summary>
        private List<OTPR_ACT_v1_10> Wagons2Acts()
        {
            if (cons.WAGONS == null)
            {
                return null;
            }
            List<OTPR_ACT_v1_10> acts_list = null;
            foreach (CONS_WAGON cons_wagon in cons.WAGONS)
            {
                OTPR_ACT_v1_10 act = Wagon2Act(cons_wagon);
                if (act != null)
                {
                    if (acts_list == null)
                    {
                        acts_list = new List<OTPR_ACT_v1_10>();
                    }
                    acts_list.Add(act);
                }
            }
            return acts_list;
        }

        /// <summary>
        /// Returns null when cons.WAGONS is null, before WAGONS_RLD is even looked at. Otherwise
        /// every selected wagon is converted in order without filtering.
        /// </summary>
        private List<OTPR_WAGON_v1_10> Wagons2OTPRWagons()
        {
            if (cons.WAGONS == null)
            {
                return null;
            }
            List<OTPR_WAGON_v1_10> otpr_wagon_list = new List<OTPR_WAGON_v1_10>();
            List<CONS_WAGON> wagons = null;
            // This tests the raw cons.category, not the vid derived in ConsCategory2Otpr. A
            // no_work_park consignment whose vid becomes container_group therefore still uses
            // WAGONS.
            if (cons.category == CONSIGNMENT.Category.container_group.ToString("D") || cons.category == CONSIGNMENT.Category.container_route.ToString("D"))
            {
                // Для реальных контейнеров используется WAGONS_RLD
                wagons = cons.WAGONS_RLD != null && cons.WAGONS_RLD.Count > 0 ? cons.WAGONS_RLD : cons.WAGONS;
            }
            else
            {
                wagons = cons.WAGONS;
            }
            foreach (CONS_WAGON cons_wagon in wagons)
            {
                OTPR_WAGON_v1_10 otpr_wagon = Wagon2OTPRWagon(cons_wagon);
                otpr_wagon_list.Add(otpr_wagon);
            }
            return otpr_wagon_list;
        }

        /// <summary>
        /// Конвертация отцепленного вагона в акт
        /// </summary>
        private OTPR_ACT_v1_10 Wagon2Act(CONS_WAGON cons_wagon)
        {
            // Only wagons flagged "1" produce an act, and the act describes where and why the
            // wagon was cut off.
            if (cons_wagon.is_removed != null && cons_wagon.is_removed == "1")
            {
                OTPR_ACT_v1_10 act = new OTPR_ACT_v1_10();
                act.vagon_nom = cons_wagon.wagon_num;
                act.nom_akt   = cons_wagon.act_num;
                act.date_akt  = cons_wagon.act_date;
                act.stn_akt = cons_wagon.esr;
                act.stn_name_akt = cons_wagon.cut_stn_name;
                act.admin_akt = cons_wagon.cut_stn_rw;
                act.carrier_kod = cons_wagon.carrier_kod;
                act.carrier_name = cons_wagon.carrier_name;
                act.zd_kod = cons_wagon.cut_rw_smgs;
                // Under _IsSMGS2015, admin_akt taken from cut_stn_rw is replaced by the last two
                // characters of the cut railway code.
                if (_IsSMGS2015) act.admin_akt = GetTwoLastChars(act.zd_kod);
                act.prichina_akt = cons_wagon.act_reason;
                act.ser_dved = cons_wagon.ser;
                act.nom_dved = cons_wagon.num;
                act.date_dved = cons_wagon.cut_date;
                // A removed wagon with no act data yields null, so Wagons2Acts skips it.
                if (act.IsEmpty())
                {
                    return null;
                }
                return act;
            }
            return null;
        }

        /// <summary>
        /// Конвертация вагона
        /// </summary>
        private OTPR_WAGON_v1_10 Wagon2OTPRWagon(CONS_WAGON cons_wagon)
        {
            OTPR_WAGON_v1_10 otpr_wagon = new OTPR_WAGON_v1_10();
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
            // The wagon kind code is translated through RodWagonDB; every other field is copied as
            // it is.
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
            otpr_wagon.tank_state = cons_wagon.tank_state;
            // Under _IsSMGS2015, kod_adm from rw_owner is overwritten with the last two characters
            // of zd_kod.
            if (_IsSMGS2015) otpr_wagon.kod_adm = GetTwoLastChars(otpr_wagon.zd_kod);
            // TOOLS is created only when a tool weight is present.
            if (cons_wagon.tool_weight != null)
            {
                if (otpr_wagon.TOOLS == null)
                {
                    otpr_wagon.TOOLS = new OTPR_TOOLS_v1_10();
                }
                otpr_wagon.TOOLS.ves_tools = cons_wagon.tool_weight;
            }

            // negab_v comes from the first cargo only. Each cargo gets its wagon-specific fields
            // first, and LoadCargo then fills the common ones.
            if (cons_wagon.CARGOS != null && cons_wagon.CARGOS.Count > 0)
            {
                otpr_wagon.negab_v = cons_wagon.CARGOS[0].size_overage_cargo;
                otpr_wagon.CARGOS = new List<OTPR_COLLECT_V_v1_10>();
                foreach (CONS_CARGO cons_gr in cons_wagon.CARGOS)
                {
                    OTPR_COLLECT_V_v1_10 collect = new OTPR_COLLECT_V_v1_10();
                    collect.ballast = cons_gr.ballast;
                    collect.density = cons_gr.density;
                    collect.density20deg = cons_gr.density20deg;
                    collect.mark_gr = cons_gr.mark_gr;
                    collect.metod_gr = cons_gr.metod_gr;
                    collect.negab_gr = cons_gr.negab_gr;
                    collect.nomer_gr = cons_gr.nomer_gr;
                    collect.sing_gr = cons_gr.sing_gr;
                    collect.tank_level = cons_gr.tank_level;
                    collect.temp = cons_gr.temperature;
                    collect.waterlevel = cons_gr.waterlevel;
                    collect.weight_place_br_gr = cons_gr.weight_place_br_gr;
                    collect.weight_place_net_gr = cons_gr.weight_place_net_gr;
                    collect.zvvt_num = cons_gr.zvvt_num;
                    // LoadCargo fills and returns the same object it receives, so the cast back to
                    // the wagon cargo type always succeeds.
                    otpr_wagon.CARGOS.Add((OTPR_COLLECT_V_v1_10)LoadCargo(cons_gr, collect));
                }
            }
            // A non-null but empty SEALS list yields an empty ZPUS list rather than null.
            if (cons_wagon.SEALS != null)
            {
                otpr_wagon.ZPUS = new List<OTPR_ZPU_V_v1_10>();
                foreach (CONS_SEAL pipe in cons_wagon.SEALS)
                {
                   OTPR_ZPU_V_v1_10 cs_pipe = new OTPR_ZPU_V_v1_10();
                   otpr_wagon.ZPUS.Add((OTPR_ZPU_V_v1_10)Zpu2OTPRZpu(pipe, cs_pipe));                    
                }
            }

            otpr_wagon.PEREGR_V = ConsReload2Otpr(cons_wagon.RELOAD);
            // Duplicates are removed from the wagon's own PAYMENTS list in place before
            // conversion, which changes the consignment data.
            DeleteDublicateArrivalPayments(cons_wagon.PAYMENTS);
            otpr_wagon.PAYS = ConsWagonPayments2OtprWagonPays(cons_wagon.PAYMENTS);
            return otpr_wagon;
        }

        /// <summary>
        /// For each of the codes "381" and "382", the method scans the whole list. If an entry with
        /// direction "0" and that code exists, it removes the last entry with that code and any
        /// other direction. For example, [("0",381), ("1",381), ("1",381)] loses only the final
        /// entry. At most one entry is removed per code.
        /// </summary>
        private void DeleteDublicateArrivalPayments(List<CONS_PAYMENT> pays)
        {
            if (pays == null)
            {
                return;
            }
            // Если оплата с кодом из списка есть в обоих направлениях, дубликат из другого направления удаляется
            string[] check_pays = { "381", "382" };
            foreach (string check_pay in check_pays)
            {
                bool found_arrival_pay = false;
                int found_departure_pay = -1;
                // Each code starts a fresh scan, so the indexes stay valid after the removal made
                // for the previous code.
                for (int pay_index = 0; pay_index < pays.Count; pay_index++)
                {
                    CONS_PAYMENT pay = pays[pay_index];
                    if (pay.direction == "0")
                    {
                        if (pay.code == check_pay)
                        {
                            found_arrival_pay = true;
                        }
                    }
                    else
                    {
                        if (pay.code == check_pay)
                        {
                            found_departure_pay = pay_index;
                        }
                    }
                }
                if (found_arrival_pay && found_departure_pay != -1)
                {
                    pays.RemoveAt(found_departure_pay);
                }
            }
        }

        /// <summary>
        /// Конвертация оплат со стороны вагонов
        /// </summary>
        private List<OTPR_PAY_V_v1_10> ConsWagonPayments2OtprWagonPays(List<CONS_PAYMENT> cons_pays)
        {
            // Keeps only pays that PaysDB can map, carrying just kod, podkod and the reshaped
            // summa. Null is returned when nothing maps.
            if (cons_pays == null || cons_pays.Count == 0)
            {
                return null;
            }
            List<OTPR_PAY_V_v1_10> pay_v_list = new List<OTPR_PAY_V_v1_10>();
            foreach (CONS_PAYMENT cons_pay in cons_pays)
            {
                OTPR_PAY_v1_10 otpr_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_10>(cons_pay.code, cons_pay.direction);
                if (otpr_pay != null)
                {
                    OTPR_PAY_V_v1_10 pay = new OTPR_PAY_V_v1_10();
                    pay.kod = otpr_pay.kod;
                    pay.podkod = otpr_pay.podkod;
                    pay.summa = ConsSum2OtprSum(cons_pay.sum);
                    pay_v_list.Add(pay);
                }
            }
            if (pay_v_list.Count == 0)
            {
                return null;
            }
            return pay_v_list;
        }

        /// <summary>
        /// Конвертация перегрузки
        /// </summary>
        private OTPR_PEREGR_v1_10 ConsReload2Otpr(CONS_RELOAD cons_reload)
        {
            // A null reload gives null, so PEREGR_V is omitted. Otherwise six fields are copied
            // under their OTPR names.
            if (cons_reload == null)
            {
                return null;
            }
            OTPR_PEREGR_v1_10 peregr = new OTPR_PEREGR_v1_10();
            peregr.esr_per = cons_reload.stn;
            peregr.kol_devices = cons_reload.devices_count;
            peregr.kol_pac = cons_reload.reload_pac_count;
            peregr.kol_packet = cons_reload.packet_count;
            peregr.nom_pereg = cons_reload.wagon_num;
            peregr.vesg = cons_reload.rw_weight;
            return peregr;
        }

        /// <summary>
        /// Конвертация пломб
        /// </summary>
        private OTPR_ZPU_v1_10 Zpu2OTPRZpu(CONS_SEAL cons_seal, OTPR_ZPU_v1_10 otpr_zpu)
        {
            // Fills the base-type fields on the instance the caller passes and returns that same
            // instance. The wagon and container callers can then pass their own subtype and cast
            // back safely.
            otpr_zpu.zpu = cons_seal.zpu_id;
            otpr_zpu.esr_zpu = cons_seal.stn;
            otpr_zpu.nom_zpu = cons_seal.check_sign;
            otpr_zpu.sobst_zpu = cons_seal.owner_zpu;
            otpr_zpu.zd_kod = cons_seal.rw_smgs;
            return otpr_zpu;
        }

        /// <summary>
        /// Fills only the fields the wagon and container cargo types have in common and returns the
        /// object it was given, so callers add their subtype-specific fields separately.
        /// </summary>
        private OTPR_COLLECT_v1_10 LoadCargo(CONS_CARGO cons_cargo, OTPR_COLLECT_v1_10 collect)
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
        /// Сгруппировать контейнеры отдельно и заполняем элемент
        /// </summary>
        private List<OTPR_CONTAINER_v1_10> Containers2OTPRContainers()
        {
            // Null gives null; an empty list gives an empty list. Every container is converted
            // with no filtering.
            if (cons.CONTAINERS == null)
            {
                return null;
            }
            List<OTPR_CONTAINER_v1_10> container_list = new List<OTPR_CONTAINER_v1_10>();
            foreach (CONS_CONTAINER container in cons.CONTAINERS)
            {
                container_list.Add(Container2OTPRContainer(container));
            }
            return container_list;
        }

        /// <summary>
        /// Конвертация контейнера
        /// </summary>
        private OTPR_CONTAINER_v1_10 Container2OTPRContainer(CONS_CONTAINER cons_container)
        {
            OTPR_CONTAINER_v1_10 otpr_container = new OTPR_CONTAINER_v1_10();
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
            // Ownership is derived from both property and feature through GetOTPRContainerPrSobst,
            // not copied directly.
            otpr_container.pr_sobst = GetOTPRContainerPrSobst(cons_container.property, cons_container.feature);
            // Container cargos get only the common LoadCargo fields, unlike wagon cargos, which
            // also carry wagon-specific measurements.
            if (cons_container.CARGOS != null)
            {
                otpr_container.CARGOS = new List<OTPR_COLLECT_K_v1_10>();
                foreach (CONS_CARGO cons_gr in cons_container.CARGOS)
                {
                    OTPR_COLLECT_K_v1_10 collect = new OTPR_COLLECT_K_v1_10();
                    otpr_container.CARGOS.Add((OTPR_COLLECT_K_v1_10)LoadCargo(cons_gr, collect));
                }
            }
           if (cons_container.SEALS != null)
            {
                otpr_container.ZPUS = new List<OTPR_ZPU_K_v1_10>();
                foreach (CONS_SEAL pipe in cons_container.SEALS)
                {
                    OTPR_ZPU_K_v1_10 zpu = new OTPR_ZPU_K_v1_10();
                    otpr_container.ZPUS.Add((OTPR_ZPU_K_v1_10)Zpu2OTPRZpu(pipe, zpu));
                }
            }
            // Uses the same mapping rules as the wagon pays. No duplicate removal is applied to
            // container payments.
            otpr_container.PAYS = ConsContainerPayments2OtprContainerPays(cons_container.PAYMENTS);
            return otpr_container;
        }

        /// <summary>
        /// Конвертация оплат со стороны контейнера
        /// </summary>
        private List<OTPR_PAY_K_v1_10> ConsContainerPayments2OtprContainerPays(List<CONS_PAYMENT> cons_pays)
        {
            // Pays that PaysDB cannot map are dropped; null is returned when none remain.
            if (cons_pays == null || cons_pays.Count == 0)
            {
                return null;
            }
            List<OTPR_PAY_K_v1_10> pay_k_list = new List<OTPR_PAY_K_v1_10>();
            foreach (CONS_PAYMENT cons_pay in cons_pays)
            {
                OTPR_PAY_v1_10 otpr_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_10>(cons_pay.code, cons_pay.direction);
                if (otpr_pay != null)
                {
                    OTPR_PAY_K_v1_10 pay = new OTPR_PAY_K_v1_10();
                    pay.kod = otpr_pay.kod;
                    pay.podkod = otpr_pay.podkod;
                    pay.summa = ConsSum2OtprSum(cons_pay.sum);
                    pay_k_list.Add(pay);
                }
            }
            if (pay_k_list.Count == 0)
            {
                return null;
            }
            return pay_k_list;
        }

        /// <summary>
        /// Maps the pair of property and feature to one code. For example, "1" with "3" gives "4",
        /// and "0" with "0" gives "3". Any pair not in the table returns the property unchanged:
        /// "1" with "7" gives "1", and a null property gives null.
        /// </summary>
        private string GetOTPRContainerPrSobst(string cons_cont_property, string cons_cont_feature)
        {
            // Для контейнеров поле cons_pr_sobst и cons_feature не могут быть 1 одновременно
            if (cons_cont_property == "2") // Контейнер общей дороги
            {
                return "1";
            }
            if (cons_cont_property == "1") // Контейнер перевозчика
            {
                switch (cons_cont_feature)
                {
                    case "0": // Обычный контейнер
                        return "2";
                    case "1": // Контейнер ЖТЕ
                    case "2": // Трейлер автомобильный с установленым Контейнером
                    case "3": // Контейнер грузоотправителя, перевозимый в адрес грузополучателя
                        return "4"; // Частный контейнер
                }
            }
            if (cons_cont_property == "0") // Контейнер с группы
            {
                switch (cons_cont_feature)
                {
                    case "0": // Обычный контейнер
                        return "3";
                    case "1": // Контейнер ЖТЕ
                    case "2": // Трейлер автомобильный с установленым Контейнером
                    case "3": // Контейнер грузоотправителя, перевозимый в адрес грузополучателя
                        return "5";
                }
            }
            return cons_cont_property; // такого быть не должно - или свойство контейнера или признак, ни 1 ни 2 одновременно быть не может (прим. 1-частный, 2-специальный)
        }

        /// <summary>
        /// Конвертация режима пропуска ОТПР по правилу TGC-810
        /// </summary>
        private string Speed2OTPRSpeed(string cons_speed)
        {
            // Null stays null, "1" and "2" swap, "3" is kept, and any other value becomes "2". For
            // example, "5" gives "2".
            if (cons_speed == null) return null;
            switch (cons_speed)
            {
                case "1" /*обычный*/: return "2" /* Скорый*/;
                case "2" /*скорый*/: return "1" /*Обычный*/;
                case "3" /*грузобагажный*/: return "3" /*Грузобагажный*/;
            }
            return "2";
        }

        /// <summary>
        /// Конвертация режима пропуска ОТПР по правилу TGC-810 (обратная)
        /// </summary>
        internal static string OTPRSpeed2ConsingnmentSpeed(string otpr_speed)
        {
            // This reverses Speed2OTPRSpeed for known codes, so "1" goes to "2" and back to "1".
            // Unknown values end as "1": "5" becomes "2", which comes back as "1".
            if (otpr_speed == null) return null;
            switch (otpr_speed)
            {
                case "1" /*обычный*/: return "2" /*скорый*/;
                case "2" /*скорый*/: return "1" /*обычный*/;
                case "3" /*грузобагажный*/: return "3" /*грузобагажный*/;
            }
            return "1";
        }

        /// <summary>
        /// A null string returns the list unchanged, which may itself be null. Otherwise each
        /// comma-separated piece becomes one schema. For example, "A,B" marked manual gives two
        /// MANUAL entries, and "" gives one entry with an empty carry_sch.
        /// </summary>
        private List<OTPR_SCHEMA_v1_10> GetOTPRSchema(string cons_schema_str, bool is_manual, List<OTPR_SCHEMA_v1_10> otpr_schemas)
        {
            if (cons_schema_str == null)
            {
                return otpr_schemas;
            }
            if (otpr_schemas == null)
            {
                otpr_schemas = new List<OTPR_SCHEMA_v1_10>();
            }
            string[] cons_schemas = cons_schema_str.Split(',');
            foreach (string cons_schema in cons_schemas)
            {
                OTPR_SCHEMA_v1_10 schema = new OTPR_SCHEMA_v1_10();
                schema.carry_sch = cons_schema;
                schema.pr_sch = is_manual ? OTPR_SCHEMA_v1_10.KIND_PR_SHC.MANUAL.ToString("D") : OTPR_SCHEMA_v1_10.KIND_PR_SHC.AUMOMATIC.ToString("D");
                otpr_schemas.Add(schema);
            }
            if (otpr_schemas.Count > 0)
            {
                return otpr_schemas;
            }
            return null;
        }

        /// <summary>
        /// Null gives null, and strings of two characters or fewer come back whole. For example,
        /// "12345" gives "45" and "7" gives "7".
        /// </summary>
        private string GetTwoLastChars(string s)
        {
            if (s == null) return null;
            if (s.Length <= 2) return s;
            return s.Substring(s.Length - 2, 2);
        }

        /// <summary>
        /// Adds up the payer's summa strings, which hold whole minor units produced by
        /// ConsSum2OtprSum. Text that is negative or not a number makes Convert.ToUInt64 throw. A
        /// total of zero returns null, so a zero osum is never written.
        /// </summary>
        private string CalcPayerSum(OTPR_PL_v1_10 payer)
        {
            if (payer == null)
            {
                return null;
            }
            UInt64 sum = 0;
            if (payer.PAYS != null)
            {
                foreach (OTPR_PAY_v1_10 pay in payer.PAYS)
                {
                    if (pay.summa != null)
                    {
                        sum += Convert.ToUInt64(pay.summa);
                    }
                }
            }
            if (sum == 0)
            {
                return null;
            }
            return sum.ToString("D");
        }

        /// <summary>
        /// Same summing as CalcPayerSum, restricted to pays whose kod is exactly "26". Null and
        /// empty codes are skipped.
        /// </summary>
        private string CalcSumPereb(OTPR_PL_v1_10 payer)
        {
            if (payer == null)
            {
                return null;
            }
            UInt64 sum = 0;
            if (payer.PAYS != null)
            {
                foreach (OTPR_PAY_v1_10 pay in payer.PAYS)
                {
                    // код 26
                    if (string.IsNullOrEmpty(pay.kod) || pay.kod != "26")
                    {
                        continue;
                    }
                    if (pay.summa != null)
                    {
                        sum += Convert.ToUInt64(pay.summa);
                    }
                }
            }
            if (sum == 0)
            {
                return null;
            }
            return sum.ToString("D");
        }

        /// <summary>
        /// Конвертация информации о клиенте/плательщике
        /// </summary>
        internal OTPR_CLIENT_v1_10 ToOtprClient_v1_10(CONS_CLIENT cons_client)
        {
            // Copies the shared client fields. The type is then set from the runtime class: a
            // CONS_SENDER becomes SENDER and gets representative_pib from fio, and a
            // CONS_RECIPIENT becomes RECEPIENT. Any other class leaves type unset.
            OTPR_CLIENT_v1_10 client = new OTPR_CLIENT_v1_10();
            client.kod                = cons_client.code;
            client.carrier_kod        = cons_client.carrier_code;
            client.carrier_name       = cons_client.carrier_name;
            client.name               = cons_client.name;
            client.adress             = cons_client.adress;
            client.okpo               = cons_client.edrpou;
            client.email = cons_client.email;
            client.fax = cons_client.fax;
            client.mfo = cons_client.mfo;
            client.phone = cons_client.phone;
            client.nds_pay_code = cons_client.nds_pay_code;
            client.account            = cons_client.account_no;
            client.bank               = cons_client.bank;
            client.business_unit_num  = cons_client.business_unit_num;
            client.city               = cons_client.city;
            client.okpo               = cons_client.edrpou;
            if (cons_client is CONS_SENDER)
            {
                client.type = OTPR_CLIENT_TYPE.SENDER.ToString("D");
                CONS_SENDER cons_sender = (CONS_SENDER)cons_client;
                client.representative_pib = cons_sender.fio;
                client.CLIENT_LOC = ToOtprClientLoc_v1_10(cons_sender.LOC);
            }
            else if (cons_client is CONS_RECIPIENT)
            {
                client.type = OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
                CONS_RECIPIENT cons_recipient = (CONS_RECIPIENT)cons_client;
                client.CLIENT_LOC = ToOtprClientLoc_v1_10(cons_recipient.LOC);
            }
            return client;
        }

        /// <summary>
        /// Null or empty gives null. Otherwise each localization is copied with its lang, address
        /// and name.
        /// </summary>
        private List<OTPR_CLIENT_LOC_v1_10> ToOtprClientLoc_v1_10(List<CONS_CLIENT_LOC> cons_locs)
        {
            if (cons_locs == null || cons_locs.Count == 0)
            {
                return null;
            }
            List<OTPR_CLIENT_LOC_v1_10> loc_list = new List<OTPR_CLIENT_LOC_v1_10>();
            foreach (CONS_CLIENT_LOC cons_loc in cons_locs)
            {
                OTPR_CLIENT_LOC_v1_10 loc = new OTPR_CLIENT_LOC_v1_10();
                loc.lang = cons_loc.lang;
                loc.adress = cons_loc.adress;
                loc.name = cons_loc.name;
                loc_list.Add(loc);
            }
            return loc_list;
        }

        /// <summary>
        /// direction becomes the payer type, with null mapped to TRANSIT_PAYER. FindOtprPayer
        /// therefore never matches a payer whose direction was missing unless it searches for
        /// TRANSIT_PAYER. Localizations are copied only when at least one exists.
        /// </summary>
        private OTPR_PL_v1_10 ToOTPRPayer(CONS_PAYER cons_payer)
        {
            OTPR_PL_v1_10 payer = new OTPR_PL_v1_10();
            payer.carrier_kod         = cons_payer.carrier_code;
            payer.carrier_name        = cons_payer.carrier_name;
            payer.currency            = cons_payer.currency;
            payer.date_carrier_dog    = cons_payer.date_carrier_dog;
            payer.kod_adm             = cons_payer.rw_id;
            payer.kod_plat            = cons_payer.code;
            payer.num_carrier_dog     = cons_payer.num_carrier_dog;
            payer.podkod_exp          = cons_payer.subcode;
            payer.name_plat           = cons_payer.name; // Наименование плательщика
            payer.sector_num          = cons_payer.sector_num;
            payer.type                = cons_payer.direction ?? OTPR_PL_v1_10.TYPE.TRANSIT_PAYER.ToString("D");
            if (cons_payer.LOCALIZATION != null && cons_payer.LOCALIZATION.Count > 0)
            {
                payer.LOCALIZATION = new List<OTPR_PL_LOC_v1_10>();
                foreach (CONS_PAYER_LOC cons_loc in cons_payer.LOCALIZATION)
                {
                    OTPR_PL_LOC_v1_10 loc = new OTPR_PL_LOC_v1_10();
                    loc.lang = cons_loc.lang;
                    loc.name = cons_loc.name;
                    loc.adress = cons_loc.adress;
                    payer.LOCALIZATION.Add(loc);
                }
            }
            return payer;
        }
    }
}
