/*
 * Converts the consignment held in cons into a version 1.4 OTPR document. ToOTPR picks the
 * concrete OTPR subclass from an explicit change kind. When no kind is given, it derives one from
 * the consignment's timestamps and wagons. It then fills the document through a fixed sequence of
 * private mapping steps, most of which take the partly built otpr and return it. Several steps
 * depend on earlier ones: payments read the payers and pay type already set, the cargo recipient
 * looks up the recipient client already added, and three steps share one TEXT block. Money strings
 * go through ConsSum2OtprSum, and speed codes are translated both ways by a pair of mirror tables.
 */
using System;
using System.Collections.Generic;

using LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    /// <summary>
    /// Maps a consignment to the version 1.4 OTPR structures. The instance methods read the
    /// consignment through the inherited cons member, so it has to be set before ToOTPR runs.
    /// </summary>
    public class Consignment2QualeNixDoc_v1_4 : BaseConsignment2QualeNixDoc
    {
        /// <summary>
        /// The constructor sets nothing; all state comes from cons.
        /// </summary>
        public Consignment2QualeNixDoc_v1_4()
        {
        }

        /// <summary>
        /// Builds the complete OTPR for one change kind. A null kind is replaced by
        /// AutoDetectLastDocumentState. Foreign, Entered and Exited can only be reached by passing
        /// them explicitly, since detection never returns them. Any kind outside the nine cases
        /// throws before anything is read from cons.
        /// </summary>
        internal override IOTPR ToOTPR(QualeNixDocChangeKind? change_kind)
        {
            if (change_kind == null)
            {
                change_kind = AutoDetectLastDocumentState();
            }
            
            OTPR_v1_4 otpr;
            // Each case picks the subclass that marks the OTPR's state. All later steps work only
            // through the shared OTPR_v1_4 base, so a new kind needs just another case here.
            switch (change_kind)
            {
                case QualeNixDocChangeKind.Project:
                    otpr = new OTPR_As_ProjectDoc_v1_4();
                    break;
                case QualeNixDocChangeKind.Resend:
                    otpr = new OTPR_As_ResendDoc_v1_4();
                    break;
                case QualeNixDocChangeKind.Review:
                    otpr = new OTPR_As_ReviewedDoc_v1_4();
                    break;
                case QualeNixDocChangeKind.Arrive:
                    otpr = new OTPR_As_ArrivedDoc_v1_4();
                    break;
                case QualeNixDocChangeKind.Uncredit:
                    otpr = new OTPR_As_UncreditedDoc_v1_4();
                    break;
                case QualeNixDocChangeKind.Foreign:
                    otpr = new OTPR_As_ForeignDoc_v1_4();
                    break;
                case QualeNixDocChangeKind.Entered:
                    otpr = new OTPR_As_EnteredDoc_v1_4();
                    break;
                case QualeNixDocChangeKind.Exited:
                    otpr = new OTPR_As_ExitedDoc_v1_4();
                    break;
                case QualeNixDocChangeKind.Accept:
                    otpr = new OTPR_As_AcceptedDoc_v1_4();
                    break;
                default:
                    // Reached by any QualeNixDocChangeKind value that has no case above; the
                    // exception text does not include the kind value.
                    throw new Exception("Unknown kind of QualeNixDoc changes.");
            }
        
            // The copies below move values unchanged, except money, which goes through
            // ConsSum2OtprSum, and speed, which goes through Speed2OTPRSpeed.
            otpr.nom_doc = cons.num;
            otpr.ser_doc = cons.seria;
            otpr.date_otpr = cons.set_time;
            otpr.date_vid = cons.credit_time;
            otpr.date_pr = cons.arrival_time;
            otpr.date_grpol = cons.message_time;
            otpr.srok_end = cons.delivery_time;
            otpr.nom_book_pr = cons.arrival_book;
            // The same payment code "556" is summed for both directions: the arrival total becomes
            // sum_deliv and the departure total becomes osum.
            otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.ARRIVAL));
            otpr.osum = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.DEPARTURE));
            // This line must stay after the two lines above, because CalcSumPereb is handed the
            // already converted osum and sum_deliv strings.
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

            // ConsCategory2Otpr relies on cons.CONTAINERS, cons.WAGONS and route_num, not on
            // anything set so far in otpr.
            otpr = ConsCategory2Otpr(cons, otpr);
            otpr.trans_plan = GetTransplan(cons);
            // The order of the TEXT steps matters. CargoInfo2Otpr and Cons2OtprText each create
            // TEXT when it is missing and clear it when IsEmpty reports it empty. ConsCashier2Otpr
            // runs after both, so a cashier name can recreate a TEXT that the earlier steps
            // dropped.
            otpr = CargoInfo2Otpr(cons.CARGO_INFO, otpr);
            otpr = Cons2OtprText(cons, otpr);

            otpr = ConsCashier2Otpr(cons.CASHIERS, otpr);
            // Route mapping may put the current route into OTPRDP instead of ROUTE; see
            // ConsRoute2Otpr.
            otpr = ConsRoute2Otpr(cons.FROM_TO, otpr);
            // The sender, if any, becomes the first client. Its type is set inside
            // ToOtprClient_v1_4 from the runtime class of cons.SENDER.
            if (cons.SENDER != null)
            {
                if (otpr.CLIENTS == null)
                {
                    otpr.CLIENTS = new List<OTPR_CLIENT_v1_4>();
                }
                otpr.CLIENTS.Add(ToOtprClient_v1_4(cons.SENDER));
            }
            // Only one recipient is kept. The scan stops at the first BY_ARRIVAL entry; until one
            // appears, each BY_DEPARTURE entry replaces the previous pick. Example: [departure A,
            // departure B, arrival C, departure D] yields C, and [departure A, departure B] yields
            // B. Entries with any other direction are ignored.
            if (cons.RECIPIENT != null)
            {
                CONS_CLIENT last_recipient = null;
                foreach (CONS_CLIENT recipient in cons.RECIPIENT)
                {
                    // The direction strings are compared with the enum's numeric form, because
                    // ToString("D") renders the underlying integer value.
                    if (recipient.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D"))
                    {
                        last_recipient = recipient;
                        break;
                    }
                    else if (recipient.direction == CONS_CLIENT.DIRECTION.BY_DEPARTURE.ToString("D"))
                    {
                        last_recipient = recipient;
                    }
                }
                if (last_recipient != null)
                {
                    if (otpr.CLIENTS == null)
                    {
                        otpr.CLIENTS = new List<OTPR_CLIENT_v1_4>();
                    }
                    otpr.CLIENTS.Add(ToOtprClient_v1_4(last_recipient));
                }
            }

            // Wagon cut acts come first, then the acts recorded on the consignment itself.
            otpr.ACTS = GetConsActs();
            otpr.WAGONS = Wagons2OTPRWagons();
            otpr.CONTAINERS = Containers2OTPRContainers();
            otpr.PAC = Cons2OtprPac(cons);
            // PAYERS has to be in place before ConsPayInfo2OtprTaks and ConsPayments2Otpr. The
            // payment step looks payers up in otpr.PAYERS and checks otpr.type_pay, which
            // ConsPayInfo2OtprTaks sets.
            otpr.PAYERS = ConsPayers2OtprPayers(cons.PAYERS);
            otpr = ConsPayInfo2OtprTaks(cons.PAY_INFO, otpr);
            otpr = ConsPayments2Otpr(cons.PAYMENTS, cons.GU57S, otpr);
            otpr.SPEC_CONDS = ConsSpecialCond2Otpr(cons.SPECIAL_CONDS);
            otpr = ConsShtempel2Otpr(cons.SHTEMPELS, otpr);
            otpr.CIM_INFO = ConsCimInfo2Otpr(cons.CIM_INFO);
            // Runs after CLIENTS is built, so a recipient client added above gets the
            // representative name instead of a second recipient entry being created.
            otpr = ConsCargoRecipient(cons.CARGO_RECIPIENT, otpr);
            otpr.RW_STATMENTS = ConsRWStatments2Otpr(cons.RW_STATMENTS);
            otpr.SENDER_DOCS = ConsSenderDocs2Otpr(cons.SENDER_DOCS);
            otpr.SENDER_STATMENTS = ConsSenderStatments2Otpr(cons.SENDER_STATEMENTS);
            otpr.COMMERCIAL_CONDITIONS = ConsCommercialConds2Otpr(cons.COMMERCIAL_CONDITIONS);
            otpr.REFUSE_EPD = RefuseEPD2Otpr(cons.REFUSE_EPD);
            return otpr;
        }

        /// <summary>
        /// Guesses the latest state from which data is present, checking in a fixed order where the
        /// first hit wins. credit_time gives Uncredit, then CARGO_RECIPIENT gives Review, then
        /// message_time gives Arrive, then set_time gives Accept or Resend. When none is present
        /// the result is Project. A consignment with both credit_time and CARGO_RECIPIENT is
        /// therefore Uncredit.
        /// </summary>
        private QualeNixDocChangeKind AutoDetectLastDocumentState()
        {
            if (cons.credit_time != null)
            {
                return QualeNixDocChangeKind.Uncredit;
            }
            else if (cons.CARGO_RECIPIENT != null)
            {
                return QualeNixDocChangeKind.Review;
            }
            else if (cons.message_time != null)
            {
                return QualeNixDocChangeKind.Arrive;
            }
            else if (cons.set_time != null)
            {
                // Resend needs at least two wagons with at least one marked is_removed "1"; a
                // single removed wagon still yields Accept.
                if (cons.WAGONS != null && cons.WAGONS.Count > 1)
                {
                    foreach (CONS_WAGON wagon in cons.WAGONS)
                    {
                        if (wagon.is_removed == "1")
                        {
                            return QualeNixDocChangeKind.Resend;
                        }
                    }
                }
                return QualeNixDocChangeKind.Accept;
            }
            else
            {
                return QualeNixDocChangeKind.Project;
            }
        }

        /// <summary>
        /// Returns null when there is no refusal, so the OTPR omits the block. Otherwise it copies
        /// the six act fields, with fio landing in pib.
        /// </summary>
        private OTPR_REFUSE_EPD_v1_4 RefuseEPD2Otpr(CONS_REFUSE_EPD cons_refuse_epd)
        {
            if (cons_refuse_epd == null)
            {
                return null;
            }
            OTPR_REFUSE_EPD_v1_4 result = new OTPR_REFUSE_EPD_v1_4();
            result.act_date = cons_refuse_epd.act_date;
            result.act_nom = cons_refuse_epd.act_num;
            result.esr = cons_refuse_epd.esr;
            result.info = cons_refuse_epd.info;
            result.pib = cons_refuse_epd.fio;
            result.rang = cons_refuse_epd.rang;
            return result;
        }

        /// <summary>
        /// Starts from the acts of removed wagons and appends each consignment act whose IsEmpty is
        /// false. The list is created only when something is added, so the result is null when
        /// there are neither wagon acts nor non-empty consignment acts.
        /// </summary>
        private List<OTPR_ACT_v1_4> GetConsActs()
        {
            List<OTPR_ACT_v1_4> wagons_acts = Wagons2Acts();
            if (cons.ACTS != null)
            {
                foreach (CONS_ACT cons_act in cons.ACTS)
                {
                    if (!cons_act.IsEmpty())
                    {
                        var act = ConsAct2OtprAct(cons_act);
                        if (wagons_acts == null)
                        {
                            wagons_acts = new List<OTPR_ACT_v1_4>();
                        }
                        wagons_acts.Add(act); // should not be checked to be removed wagon ACT
                    }
                }
            }
            return wagons_acts;
        }

        /// <summary>
        /// Copies one consignment act and translates the type code to text: "0" becomes "common"
        /// and "1" becomes "commercial". Any other value or null leaves act.type unassigned.
        /// </summary>
        private OTPR_ACT_v1_4 ConsAct2OtprAct(CONS_ACT cons_act)
        {
            var act = new OTPR_ACT_v1_4();
            act.nom_akt = cons_act.act_num;
            act.date_akt = cons_act.date;
            act.oper_date = cons_act.oper_date;
            act.prichina_akt = cons_act.reason;
            act.stn_akt = cons_act.stn;
            act.stn_name_akt = cons_act.stn_name;
            act.responsible_person = cons_act.responsible_person;
            if (cons_act.type != null)
            {
                switch (cons_act.type)
                {
                    case "0":
                        act.type = "common";
                        break;
                    case "1":
                        act.type = "commercial";
                        break;
                }

            }
            return act;
        }
        
        /// <summary>
        /// Sets priznak and vid. For the no_work_park category, priznak becomes "1" and vid is
        /// derived from the load. Exactly one container gives container; more than one gives
        /// container_route when route_num is set, else container_group. With no containers, more
        /// than one wagon gives route or wagon_group the same way, and everything else, including
        /// zero or one wagon, gives wagon. Containers are tested first, so two wagons with one
        /// container give container.
        /// </summary>
        private OTPR_v1_4 ConsCategory2Otpr(CONSIGNMENT cons, OTPR_v1_4 otpr)
        {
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
                // Any other category is passed through as vid, with priznak cleared.
                otpr.priznak = null;
                otpr.vid = cons.category;
            }
            return otpr;
        }

        /// <summary>
        /// Attaches consignment-level payments to the payers already in otpr.PAYERS, skipping codes
        /// that PaysDB cannot map. When FindOtprUzPayer finds a payer, only arrival payments are
        /// attached, all to that payer and with just the sum. Otherwise each payment is enriched
        /// and routed by direction to the departure or arrival payer.
        /// </summary>
        private OTPR_v1_4 ConsPayments2Otpr(List<CONS_PAYMENT> cons_payments, List<CONS_GU57> cons_gu57s, OTPR_v1_4 otpr)
        {
            if (cons_payments == null)
            {
                return otpr;
            }

            OTPR_PL_v1_4 otpr_payer = FindOtprPayer(otpr, OTPR_PL_v1_4.TYPE.DEPARTURE_PAYER);
            OTPR_PL_v1_4 otpr_railway = FindOtprPayer(otpr, OTPR_PL_v1_4.TYPE.ARRIVAL_PAYER);
            // Passing true makes the UZ payer count only when otpr.type_pay is the UZ pay type, so
            // ConsPayInfo2OtprTaks must have run first.
            OTPR_PL_v1_4 otpr_uz_payer = FindOtprUzPayer(otpr, true);

            foreach (CONS_PAYMENT cons_pay in cons_payments)
            {
                // Maps the code and direction to an OTPR payment through PaysDB. A null result
                // means the pair has no mapping, and the payment is skipped.
                OTPR_PAY_v1_4 otpr_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_4>(cons_pay.code, cons_pay.direction);
                if (otpr_pay != null)
                {
                    if (otpr_uz_payer != null)
                    {
                        // In the UZ case a departure payment is skipped entirely. Arrival payments
                        // get no currency, station, date or receipt data.
                        if (cons_pay.direction == CONS_PAYMENT.DIRECTION.ARRIVAL.ToString("D"))
                        {
                            otpr_pay.summa = ConsSum2OtprSum(cons_pay.sum);
                            otpr_uz_payer.AddPay(otpr_pay);
                        }
                    }
                    else
                    {
                        // Only cash payments look for a matching GU57 receipt, matched on both
                        // code and direction. The receipt's number and series become the payment's
                        // document.
                        if (cons_pay.money_type == CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D"))
                        {
                            CONS_GU57 gu57 = FindGU57(cons_gu57s, cons_pay.code, cons_pay.direction);
                            if (gu57 != null)
                            {
                                otpr_pay.nom_doc = gu57.num;
                                otpr_pay.ser_doc = gu57.series;
                            }
                        }
                        // A payment is kept only when it has a code from PaysDB or a receipt
                        // number from GU57; otherwise it is neither filled nor attached.
                        if ((otpr_pay.kod != null) || (otpr_pay.nom_doc != null))
                        {

                            otpr_pay.summa = ConsSum2OtprSum(cons_pay.sum);
                            otpr_pay.currency = cons_pay.currency;
                            // A missing currency is given the fixed code "980".
                            if (otpr_pay.currency == null)
                            {
                                otpr_pay.currency = "980";
                            }
                            otpr_pay.stn = cons_pay.stn;
                            otpr_pay.date = cons_pay.date;
                            // Any hand mode other than MANUAL, including null, is recorded as
                            // AUTOMATIC.
                            otpr_pay.pr_avt = cons_pay.hand_mode == CONS_PAYMENT.HAND_MODE.MANUAL.ToString("D") ? OTPR_PAY_v1_4.PR_AVT.MANUAL.ToString("D") : OTPR_PAY_v1_4.PR_AVT.AUTOMATIC.ToString("D");


                            if (cons_pay.direction == CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D"))
                            {
                                // When no payer of the matching type exists, the payment is
                                // dropped; there is no fallback payer.
                                if (otpr_payer != null)
                                {
                                    otpr_payer.AddPay(otpr_pay);
                                }
                            }
                            else if (cons_pay.direction == CONS_PAYMENT.DIRECTION.ARRIVAL.ToString("D"))
                            {
                                if (otpr_railway != null)
                                {
                                    otpr_railway.AddPay(otpr_pay);
                                }
                            }
                        }
                    }
                }
            }
            return otpr;
        }

        /// <summary>
        /// Returns the first payer whose kod_adm equals the UZ railway code. It returns null when
        /// PAYERS is null, when check_pay_type is set and type_pay is not the UZ pay type, or when
        /// no payer matches.
        /// </summary>
        private OTPR_PL_v1_4 FindOtprUzPayer(OTPR_v1_4 otpr, bool check_pay_type)
        {
            if (otpr.PAYERS == null)
            {
                return null;
            }
            else
            {
                if (check_pay_type && otpr.type_pay != CONS_PAY_INFO.PAY_TYPE.UZ.ToString("D"))
                {
                    return null;
                }
                string otpr_uz_kod_adm = CONSIGNMENT.RAILWAY.UZ.ToString("D");
                foreach (OTPR_PL_v1_4 otpr_payer in otpr.PAYERS)
                {
                    if (otpr_payer.kod_adm == otpr_uz_kod_adm)
                    {
                        return otpr_payer;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the first payer whose type equals the numeric string of the requested TYPE;
        /// later payers of the same type are never used.
        /// </summary>
        private OTPR_PL_v1_4 FindOtprPayer(OTPR_v1_4 otpr, OTPR_PL_v1_4.TYPE type)
        {
            if (otpr.PAYERS == null)
            {
                return null;
            }
            else
            {
                string otpr_type = type.ToString("D");
                foreach (OTPR_PL_v1_4 otpr_payer in otpr.PAYERS)
                {
                    if (otpr_payer.type == otpr_type)
                    {
                        return otpr_payer;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the first GU57 with the same code and direction, or null when there is no list,
        /// no code or no match.
        /// </summary>
        private CONS_GU57 FindGU57(List<CONS_GU57> cons_gu57s, string payment_code, string payment_direction)
        {
            if (cons_gu57s == null || payment_code == null)
            {
                return null;
            }
            else
            {
                foreach (CONS_GU57 gu57 in cons_gu57s)
                {
                    if (gu57.code == payment_code && gu57.direction == payment_direction)
                    {
                        return gu57;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Turns a decimal string into a whole number of hundredths by joining the integer part
        /// with exactly two fraction digits, without rounding. Examples: "12" gives "1200", "12."
        /// gives "1200", "12.5" gives "1250" and "12.345" gives "1234". Only the first two parts
        /// are used, so "1.2.3" gives "120". Null stays null.
        /// </summary>
        public static string ConsSum2OtprSum(string cons_sum)
        {
            if (cons_sum == null)
            {
                return null;
            }
            
            string[] arr = cons_sum.Split(g_cons_sum_separator);
            if (arr.Length <= 1)
            {
                // With no dot, the whole string is taken as units and two zeros are appended. A
                // comma decimal such as "1,5" is not split and becomes "1,500".
                return cons_sum + "00";
            }
            else
            {
                // Pads a one-digit fraction with one zero and an empty fraction with two, so the
                // Substring below always has two characters to take.
                if (arr[1].Length == 0)
                {
                    arr[1] = "00";
                }
                else if (arr[1].Length == 1)
                {
                    arr[1] = arr[1] + "0";
                }
                // Substring(0, 2) truncates longer fractions, so extra digits are dropped rather
                // than rounded.
                return arr[0] + arr[1].Substring(0, 2);
            }
        }

        /// <summary>
        /// Reads transplan from the current route. Returns null when the consignment has no routes
        /// or no current route.
        /// </summary>
        private string GetTransplan(CONSIGNMENT cons)
        {
            if (cons.FROM_TO == null)
            {
                return null;
            }
            CONS_FROM_TO route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            return route == null ? null : route.transplan;
        }

        /// <summary>
        /// Copies pay type, distance, carriage schemas and tariff coefficients from the pay info.
        /// The null test is on the parameter, and the body reads cons.PAY_INFO, which is the object
        /// ToOTPR passes in.
        /// </summary>
        private OTPR_v1_4 ConsPayInfo2OtprTaks(CONS_PAY_INFO cons_pay_info, OTPR_v1_4 otpr)
        {
            if (cons_pay_info == null)
            {
                return otpr;
            }

            otpr.type_pay = cons.PAY_INFO.pay_type;

            // A non-empty manual distance wins and sets pr_distance to "1". Otherwise the computed
            // distance is used and pr_distance is left as it was.
            if (cons.PAY_INFO.hand_distance != null && cons.PAY_INFO.hand_distance.Length > 0)
            {
                otpr.pr_distance = "1";
                otpr.distance_way = cons.PAY_INFO.hand_distance;
            }
            else
            {
                otpr.distance_way = cons.PAY_INFO.distance;
            }
            // Manual schemas are appended first and automatic ones after, into the same list, so
            // both kinds can appear together.
            otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.hand_carry_sch, true, otpr.SCHEMA);
            otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.carry_sch, false, otpr.SCHEMA);
        
            // Each of up to six sources adds its own TAKS entry in a fixed order: automatic
            // coefficient, manual coefficient, automatic and manual up-down coefficients, then
            // automatic and manual exception tariff code. When none is set, TAKS keeps whatever
            // value it had.
            if (
                cons.PAY_INFO.coeff                 != null || 
                cons.PAY_INFO.hand_coeff            != null || 
                cons.PAY_INFO.coeff_hilo            != null || 
                cons.PAY_INFO.hand_coeff_hilo       != null || 
                cons.PAY_INFO.tariff_code           != null || 
                cons.PAY_INFO.hand_tariff_code      != null
                )
            {
                var otpr_takses = new List<OTPR_TAKS_v1_4>();
                if (cons.PAY_INFO.coeff != null)
                {
                    var takse = new OTPR_TAKS_v1_4();
                    takse.coeff_value = cons.PAY_INFO.coeff;
                    takse.coeff_mode = OTPR_TAKS_v1_4.COEFF_MODE.AUTOMATIC.ToString("D"); 
                    otpr_takses.Add(takse);
                }
                if (cons.PAY_INFO.hand_coeff != null)
                {
                    var takse = new OTPR_TAKS_v1_4();
                    takse.coeff_value = cons.PAY_INFO.hand_coeff;
                    takse.coeff_mode = OTPR_TAKS_v1_4.COEFF_MODE.MANUAL.ToString("D");
                    otpr_takses.Add(takse);
                }
                if (cons.PAY_INFO.coeff_hilo != null)
                {
                    var takse = new OTPR_TAKS_v1_4();
                    takse.coeff_value = cons.PAY_INFO.coeff_hilo;
                    takse.coeff_mode = OTPR_TAKS_v1_4.COEFF_MODE.AUTOMATIC.ToString("D");
                    // The up-down coefficients differ from the plain ones only by coeff_type;
                    // plain coefficient entries leave coeff_type unset.
                    takse.coeff_type = OTPR_TAKS_v1_4.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D");
                    otpr_takses.Add(takse);
                }
                if (cons.PAY_INFO.hand_coeff_hilo != null)
                {
                    var takse = new OTPR_TAKS_v1_4();
                    takse.coeff_value = cons.PAY_INFO.hand_coeff_hilo;
                    takse.coeff_mode = OTPR_TAKS_v1_4.COEFF_MODE.MANUAL.ToString("D");
                    takse.coeff_type = OTPR_TAKS_v1_4.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D");
                    otpr_takses.Add(takse);
                }
                if (cons.PAY_INFO.tariff_code != null)
                {
                    var takse = new OTPR_TAKS_v1_4();
                    // Tariff code entries carry iskl_tar and iskl_mode instead of the coefficient
                    // fields.
                    takse.iskl_tar = cons.PAY_INFO.tariff_code;
                    takse.iskl_mode = OTPR_TAKS_v1_4.ISKL_MODE.AUTOMATIC.ToString("D");
                    otpr_takses.Add(takse);
                }
                if (cons.PAY_INFO.hand_tariff_code != null)
                {
                    var takse = new OTPR_TAKS_v1_4();
                    takse.iskl_tar = cons.PAY_INFO.hand_tariff_code;
                    takse.iskl_mode = OTPR_TAKS_v1_4.ISKL_MODE.MANUAL.ToString("D");
                    otpr_takses.Add(takse);
                }
                if (otpr_takses.Count > 0)
                {
                    otpr.TAKS = otpr_takses;
                }
            }
            return otpr;
        }

        /// <summary>
        /// Builds the package block from the brutto and netto place weights in CARGO_INFO and a
        /// place count summed over all wagon cargos. Container cargos are not counted. Returns null
        /// when IsEmpty reports nothing set.
        /// </summary>
        private OTPR_PAC_v1_4 Cons2OtprPac(CONSIGNMENT cons)
        {
            var pac = new OTPR_PAC_v1_4();
            if (cons.CARGO_INFO != null)
            {
                pac.weight_place_br = cons.CARGO_INFO.place_brutto;
                pac.weight_place_net = cons.CARGO_INFO.place_netto;
            }
            int total_pacs = 0;
            if (cons.WAGONS != null)
            {
                foreach (CONS_WAGON wag in cons.WAGONS)
                {
                    int total_wag_pacs = TotalPlaces(wag.CARGOS);
                    total_pacs += total_wag_pacs;
                }
            }
            // A total of zero leaves kol_pac unset, so a count of "0" is never written.
            if (total_pacs > 0)
            {
                pac.kol_pac = Convert.ToString(total_pacs);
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

        /// <summary>
        /// Sums places over the cargos, skipping null entries. Convert.ToInt32 throws on a
        /// non-numeric string and on values beyond the int range. Example: places "3", null and "2"
        /// give 5.
        /// </summary>
        private int TotalPlaces(List<CONS_CARGO> cons_cargos)
        {
            if (cons_cargos == null)
            {
                return 0;
            }
            int result = 0;
            foreach (CONS_CARGO cargo in cons_cargos)
            {
                if (cargo.places != null)
                {
                    result += Convert.ToInt32(cargo.places);
                }
            }
            return result;
        }

        /// <summary>
        /// Null or empty input gives null. Otherwise it builds one OTPR condition per input, in the
        /// same order, from code, param and param_de.
        /// </summary>
        private List<OTPR_COMMERCIAL_CONDITION_v1_4> ConsCommercialConds2Otpr(List<CONS_COMMERCIAL_CONDITION> cons_conds)
        {
            if (cons_conds == null || cons_conds.Count == 0)
            {
                return null;
            }
            List<OTPR_COMMERCIAL_CONDITION_v1_4> result = new List<OTPR_COMMERCIAL_CONDITION_v1_4>();
            foreach (CONS_COMMERCIAL_CONDITION cons_cond in cons_conds)
            {
                result.Add(new OTPR_COMMERCIAL_CONDITION_v1_4(cons_cond.code, cons_cond.param, cons_cond.param_de));
            }
            return result;
        }

        /// <summary>
        /// Follows the same pattern as the commercial conditions: null or empty gives null,
        /// otherwise one statement per input in order.
        /// </summary>
        private List<OTPR_SENDER_STATMENT_v1_4> ConsSenderStatments2Otpr(List<CONS_SENDER_STATEMENT> cons_statments)
        {
            if (cons_statments == null || cons_statments.Count == 0)
            {
                return null;
            }
            List<OTPR_SENDER_STATMENT_v1_4> result = new List<OTPR_SENDER_STATMENT_v1_4>();
            foreach (CONS_SENDER_STATEMENT cons_statment in cons_statments)
            {
                result.Add(new OTPR_SENDER_STATMENT_v1_4(cons_statment.code, cons_statment.param, cons_statment.param_de));
            }
            return result;
        }

        /// <summary>
        /// Null or empty gives null; each document keeps its id and description.
        /// </summary>
        private List<OTPR_SENDER_DOC_v1_4> ConsSenderDocs2Otpr(List<CONS_SENDER_DOC> cons_sender_docs)
        {
            if (cons_sender_docs == null || cons_sender_docs.Count == 0)
            {
                return null;
            }
            List<OTPR_SENDER_DOC_v1_4> result = new List<OTPR_SENDER_DOC_v1_4>();
            foreach (CONS_SENDER_DOC cons_sender_doc in cons_sender_docs)
            {
                result.Add(new OTPR_SENDER_DOC_v1_4(cons_sender_doc.id, cons_sender_doc.description));
            }
            return result;
        }

        /// <summary>
        /// The emptiness test reads cons.SPECIAL_CONDS while the loop walks the parameter. ToOTPR
        /// passes cons.SPECIAL_CONDS, so both see the same list. Each condition carries its code,
        /// value and three scrap metal fields.
        /// </summary>
        private List<OTPR_SPEC_COND_v1_4> ConsSpecialCond2Otpr(List<CONS_SPECIAL_COND> cons_special_conds)
        {
            if (cons.SPECIAL_CONDS == null || cons.SPECIAL_CONDS.Count == 0)
            {
                return null;
            }
            List<OTPR_SPEC_COND_v1_4> result = new List<OTPR_SPEC_COND_v1_4>();
            foreach (CONS_SPECIAL_COND cons_special_cond in cons_special_conds)
            {
                result.Add(new OTPR_SPEC_COND_v1_4(cons_special_cond.code, cons_special_cond.val, cons_special_cond.scrap_metal_name,
                    cons_special_cond.scrap_metal_owner, cons_special_cond.scrap_metal_code));
            }
            return result;
        }

        /// <summary>
        /// Null or empty gives null; each statement is copied field by field.
        /// </summary>
        private List<OTPR_RW_STATMENT_v1_4> ConsRWStatments2Otpr(List<CONS_RW_STATMENT> cons_statments)
        {
            if (cons_statments == null || cons_statments.Count == 0)
            {
                return null;
            }
            List<OTPR_RW_STATMENT_v1_4> result = new List<OTPR_RW_STATMENT_v1_4>();
            foreach (CONS_RW_STATMENT cons_statment in cons_statments)
            {
                OTPR_RW_STATMENT_v1_4 otpr_statment = new OTPR_RW_STATMENT_v1_4();
                otpr_statment.code = cons_statment.code;
                otpr_statment.param = cons_statment.param;
                otpr_statment.param_de = cons_statment.param_de;
                result.Add(otpr_statment);
            }
            return result;
        }

        /// <summary>
        /// Reads cons.PAYERS directly. Unlike the other list mappers, an empty list comes back as
        /// an empty list; only a null PAYERS gives null. Payer order is kept, which matters because
        /// FindOtprPayer and FindOtprUzPayer take the first match.
        /// </summary>
        private List<OTPR_PL_v1_4> ConsPayers2OtprPayers(List<CONS_PAYER> cons_payers)
        {
            if (cons.PAYERS == null)
            {
                return null;
            }
            List<OTPR_PL_v1_4> otpr_payers = new List<OTPR_PL_v1_4>();
            foreach (CONS_PAYER cons_payer in cons.PAYERS)
            {
                OTPR_PL_v1_4 otpr_payer = ToOTPRPayer(cons_payer);
                otpr_payers.Add(otpr_payer);
            }
            return otpr_payers;
        }

        /// <summary>
        /// Converts one route with the given index into the OTPR route. Localisation is copied only
        /// when present, and joints go through CreateJointsFromConsJoints.
        /// </summary>
        private OTPR_ROUTE_v1_4 ConsFromTo2OtrpRoute(CONS_FROM_TO cons_route, string route_index)
        {
            if (cons_route == null)
            {
                return null;
            }
            OTPR_ROUTE_v1_4 result = new OTPR_ROUTE_v1_4();
            result.index = route_index;
            result.stn_from = cons_route.stn_from;
            result.name_from = cons_route.name_from;
            result.rw_from = cons_route.rw_from;
            result.stn_to = cons_route.stn_to;
            result.name_to = cons_route.name_to;
            result.rw_to = cons_route.rw_to;
            if (cons_route.FROM_TO_LOC != null)
            {
                result.LOCALIZATION = new OTPR_ROUTE_LOC_v1_4();
                result.LOCALIZATION.lang = cons_route.FROM_TO_LOC.lang;
                result.LOCALIZATION.name_from = cons_route.FROM_TO_LOC.name_from;
                result.LOCALIZATION.name_to = cons_route.FROM_TO_LOC.name_to;
            }
            result.JOINTS = CreateJointsFromConsJoints(cons_route.JOINTS);
            return result;
        }

        /// <summary>
        /// Null or empty gives null. Each joint is added to the list before its fields are filled,
        /// which works because the list holds the same object. rw_id lands in admin.
        /// </summary>
        private List<OTPR_JOINT_v1_4> CreateJointsFromConsJoints(List<CONS_JOINT> cons_joints)
        {
            if (cons_joints == null || cons_joints.Count == 0)
            {
                return null;
            }
            List<OTPR_JOINT_v1_4> result = new List<OTPR_JOINT_v1_4>();
            OTPR_JOINT_v1_4 otpr_jnt;
            foreach (CONS_JOINT jnt in cons_joints)
            {
                otpr_jnt = new OTPR_JOINT_v1_4();
                result.Add(otpr_jnt);
                otpr_jnt.cross_time = jnt.cross_time;
                otpr_jnt.direction = jnt.direction;
                otpr_jnt.admin = jnt.rw_id;
                otpr_jnt.stn = jnt.stn;
                otpr_jnt.stn_name = jnt.name;
                if (jnt.LOCALIZATION != null)
                {
                    otpr_jnt.LOCALIZATION = new OTPR_JOINT_LOC_v1_4();
                    otpr_jnt.LOCALIZATION.lang = jnt.LOCALIZATION.lang;
                    otpr_jnt.LOCALIZATION.stn_name = jnt.LOCALIZATION.name;
                }
            }
            return result;
        }

        /// <summary>
        /// Counts the routes already in otpr; the count serves as the next route's index.
        /// </summary>
        private int RouteCount(OTPR_v1_4 otpr)
        {
            if (otpr.ROUTE == null)
            {
                return 0;
            }
            return otpr.ROUTE.Count;
        }

        /// <summary>
        /// Adds the previous route first, then the current one, numbering each by the count of
        /// routes already present. With both routes, the previous route gets index "0" and the
        /// current one "1"; with only the current route, it gets "0". For additional sending the
        /// current route goes into OTPRDP instead of ROUTE, so ROUTE may hold only the previous
        /// route or stay null.
        /// </summary>
        private OTPR_v1_4 ConsRoute2Otpr(List<CONS_FROM_TO> cons_routes, OTPR_v1_4 otpr)
        {
            if (cons_routes == null || cons_routes.Count == 0)
            {
                return otpr;
            }
            CONS_FROM_TO cons_current_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            CONS_FROM_TO cons_pr_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);
            if (cons_pr_route != null)
            {
                OTPR_ROUTE_v1_4 otpr_pr_route = ConsFromTo2OtrpRoute(cons_pr_route, RouteCount(otpr).ToString());
                if (otpr.ROUTE == null)
                {
                    otpr.ROUTE = new List<OTPR_ROUTE_v1_4>();
                }
                otpr.ROUTE.Add(otpr_pr_route);
            }
            if (cons_current_route != null)
            {
                // The index is computed before the additional-sending check, so it is set even
                // when this route never enters ROUTE.
                OTPR_ROUTE_v1_4 otpr_current_route = ConsFromTo2OtrpRoute(cons_current_route, RouteCount(otpr).ToString());
                if (cons.trans_kind == CONSIGNMENT.TRANS_KIND.ADDON_SENDING.ToString("D"))
                {
                    // For additional sending, the current route's departure side becomes OTPRDP.
                    // The old series and number then name the base document instead of going into
                    // PEREADR_INFO.
                    otpr.OTPRDP = new OTPR_DP_v1_4();
                    otpr.OTPRDP.admin_otpr = otpr_current_route.rw_from;
                    otpr.OTPRDP.stn_otpr = otpr_current_route.stn_from;
                    otpr.OTPRDP.stn_name_otpr = otpr_current_route.name_from;
                    if (otpr_current_route.LOCALIZATION != null)
                    {
                        otpr.OTPRDP.LOCALIZATION = new OTPR_DP_LOC_v1_4();
                        otpr.OTPRDP.LOCALIZATION.lang = otpr_current_route.LOCALIZATION.lang;
                        otpr.OTPRDP.LOCALIZATION.stn_name_otpr = otpr_current_route.LOCALIZATION.name_from;
                    }
                    otpr.OTPRDP.ser_osn_doc = cons.seria_old;
                    otpr.OTPRDP.nom_osn_doc = cons.num_old;
                    // OTPRDP shares the same joint list object as the route built above rather
                    // than a copy.
                    otpr.OTPRDP.JOINTS = otpr_current_route.JOINTS;
                }
                else
                {
                    if (otpr.ROUTE == null)
                    {
                        otpr.ROUTE = new List<OTPR_ROUTE_v1_4>();
                    }
                    otpr.ROUTE.Add(otpr_current_route);

                    // PEREADR_INFO is created on first need by any of three sources: old series or
                    // number, an old pay type, or a redirect time. It stays null when none is
                    // present.
                    if ((cons.seria_old != null) || (cons.num_old != null))
                    {
                        otpr_current_route.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_4();
                        otpr_current_route.PEREADR_INFO.ser_perv_doc = cons.seria_old;
                        otpr_current_route.PEREADR_INFO.nom_perv_doc = cons.num_old;
                    }
                    if (cons.PAY_INFO != null && cons.PAY_INFO.pay_type_old != null)
                    {
                        if (otpr_current_route.PEREADR_INFO == null)
                        {
                            otpr_current_route.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_4();
                        }
                        otpr_current_route.PEREADR_INFO.type_pay_old = cons.PAY_INFO.pay_type_old;
                    }
                    // Only the first REDIRECT entry is looked at; later redirects do not affect
                    // date_pereadr.
                    if (cons.REDIRECT != null && cons.REDIRECT.Count > 0 && cons.REDIRECT[0].redirect_time != null)
                    {
                        if (otpr_current_route.PEREADR_INFO == null)
                        {
                            otpr_current_route.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_4();
                        }
                        otpr_current_route.PEREADR_INFO.date_pereadr = cons.REDIRECT[0].redirect_time;
                    }
                }
            }
            return otpr;
        }

        /// <summary>
        /// Copies the recipient's address, passport and warrant fields to the top level of otpr.
        /// When a name is given, it is stored as representative_pib on the first recipient client.
        /// </summary>
        private OTPR_v1_4 ConsCargoRecipient(CONS_CARGO_RECIPIENT cargo_recipient, OTPR_v1_4 otpr)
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
                OTPR_CLIENT_v1_4 representative = GetClient(otpr, OTPR_CLIENT_TYPE.RECEPIENT);
                // A recipient client added earlier from cons.RECIPIENT is reused here. Otherwise a
                // bare client carrying only its type is appended, creating CLIENTS if needed.
                if (representative == null)
                {
                    if (otpr.CLIENTS == null)
                    {
                        otpr.CLIENTS = new List<OTPR_CLIENT_v1_4>();
                    }
                    representative = new OTPR_CLIENT_v1_4();
                    representative.type = OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
                    otpr.CLIENTS.Add(representative);

                }
                representative.representative_pib = cargo_recipient.name;
            }
            return otpr;
        }

        /// <summary>
        /// Returns the first client whose type equals the numeric string of the requested type, or
        /// null.
        /// </summary>
        private OTPR_CLIENT_v1_4 GetClient(OTPR_v1_4 otpr, OTPR_CLIENT_TYPE type)
        {
            if (otpr.CLIENTS == null)
            {
                return null;
            }
            else
            {
                foreach (OTPR_CLIENT_v1_4 client in otpr.CLIENTS)
                {
                    if (client.type == type.ToString("D"))
                    {
                        return client;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Copies every CIM field one to one. Returns null when IsEmpty reports the result empty,
        /// so an all-null CIM block is omitted.
        /// </summary>
        private OTPR_CIM_INFO_v1_4 ConsCimInfo2Otpr(CONS_CIM_INFO cons_cim_info)
        {
            if (cons_cim_info == null)
            {
                return null;
            }
            OTPR_CIM_INFO_v1_4 otpr_cim_info = new OTPR_CIM_INFO_v1_4();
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
            else
            {
                return otpr_cim_info;
            }
        }
  
        /// <summary>
        /// Null or empty input leaves SHTEMPELS untouched. Otherwise SHTEMPELS is replaced by a new
        /// list, with cod becoming nom_sht.
        /// </summary>
        private OTPR_v1_4 ConsShtempel2Otpr(List<CONS_SHTEMPEL> cons_shtempels, OTPR_v1_4 otpr)
        {
            if (cons_shtempels == null || cons_shtempels.Count == 0)
            {
                return otpr;
            }
            List<OTPR_SHTEMPEL_v1_4> shtempels = new List<OTPR_SHTEMPEL_v1_4>();
            OTPR_SHTEMPEL_v1_4 otpr_shtempel;
            foreach (CONS_SHTEMPEL cons_shtempel in cons_shtempels)
            {
                otpr_shtempel = new OTPR_SHTEMPEL_v1_4();
                otpr_shtempel.nom_sht = cons_shtempel.cod;
                otpr_shtempel.info_sht = cons_shtempel.info;
                shtempels.Add(otpr_shtempel);
            }
            otpr.SHTEMPELS = shtempels;
            return otpr;
         }

        /// <summary>
        /// Uses only the first cashier whose direction is "0", storing its last name as
        /// TEXT.name_tov and creating TEXT when needed. Other cashiers are ignored, and a null list
        /// changes nothing.
        /// </summary>
        private OTPR_v1_4 ConsCashier2Otpr(List<CONS_CASHIER> cashiers, OTPR_v1_4 otpr)
        {
            if (cashiers == null)
            {
                return otpr;
            }
            OTPR_TEXT_v1_4 text;
            foreach (CONS_CASHIER cashier in cashiers)
            {
                if (cashier.direction == "0")
                {
                    text = otpr.TEXT;
                    if (text == null)
                    {
                        text = otpr.TEXT = new OTPR_TEXT_v1_4();
                    }
                    text.name_tov = cashier.last_name;
                    break;
                }
            }
            return otpr;
        }

        /// <summary>
        /// The null test reads cons.CARGO_INFO, and the body reads both cons.CARGO_INFO and the
        /// parameter; ToOTPR passes cons.CARGO_INFO, so they are the same object. Flags and
        /// countries go on otpr, text fields on TEXT.
        /// </summary>
        private OTPR_v1_4 CargoInfo2Otpr(CONS_CARGO_INFO cargo_info, OTPR_v1_4 otpr)
        {
            if (cons.CARGO_INFO == null)
            {
                return otpr;
            }

            otpr.pr_vohr = cons.CARGO_INFO.guard;
            otpr.freeze = cons.CARGO_INFO.freeze;
            otpr.loader = cons.CARGO_INFO.loader;
            otpr.metod = cons.CARGO_INFO.method;
            otpr.country_otpr = cons.CARGO_INFO.country_from;
            otpr.country_nazn = cons.CARGO_INFO.country_to;
            OTPR_TEXT_v1_4 text = otpr.TEXT;
            if (text == null)
            {
                text = otpr.TEXT = new OTPR_TEXT_v1_4();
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
            // An empty TEXT is set back to null, so the OTPR omits it unless a later step fills it
            // again.
            if (text.IsEmpty())
            {
                otpr.TEXT = null;
            }
            return otpr;
        }

        /// <summary>
        /// Creates TEXT if missing and fills it from consignment-level notes, warrant and contract
        /// fields and the pay info's calc_reason. It removes TEXT again when IsEmpty reports it
        /// empty. Because it runs after CargoInfo2Otpr, it adds to the same block rather than
        /// replacing it.
        /// </summary>
        private OTPR_v1_4 Cons2OtprText(CONSIGNMENT cons, OTPR_v1_4 otpr)
        {
            OTPR_TEXT_v1_4 text = otpr.TEXT;
            if (text == null)
            {
                text = otpr.TEXT = new OTPR_TEXT_v1_4();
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

        /// <summary>
        /// Collects one act for each removed wagon that yields one. The list is created lazily, so
        /// the result is null when no wagon yields an act.
        /// </summary>
        private List<OTPR_ACT_v1_4> Wagons2Acts()
        {
            if (cons.WAGONS == null)
            {
                return null;
            }
            List<OTPR_ACT_v1_4> result = null;
            foreach (CONS_WAGON wagon in cons.WAGONS)
            {
                OTPR_ACT_v1_4 act = Wagon2Act(wagon);
                if (act != null)
                {
                    if (result == null)
                    {
                        result = new List<OTPR_ACT_v1_4>();
                    }
                    result.Add(act);
                }
            }
            return result;
        }

        /// <summary>
        /// Only wagons with is_removed "1" produce an act, built from the wagon's cut data: act
        /// number, date, station, railway and reason, plus the series, number and date of the cut.
        /// Returns null when the filled act still reports IsEmpty.
        /// </summary>
        private OTPR_ACT_v1_4 Wagon2Act(CONS_WAGON cons_wagon)
        {
            if (cons_wagon.is_removed != null && cons_wagon.is_removed == "1")
            {
                OTPR_ACT_v1_4 otpr_act = new OTPR_ACT_v1_4();
                otpr_act.vagon_nom = cons_wagon.wagon_num;
                otpr_act.nom_akt = cons_wagon.act_num;
                otpr_act.date_akt = cons_wagon.act_date;
                otpr_act.stn_akt = cons_wagon.esr;
                otpr_act.stn_name_akt = cons_wagon.cut_stn_name;
                otpr_act.admin_akt = cons_wagon.cut_stn_rw;
                otpr_act.prichina_akt = cons_wagon.act_reason;
                
                otpr_act.ser_dved = cons_wagon.ser;
                otpr_act.nom_dved = cons_wagon.num;
                otpr_act.date_dved = cons_wagon.cut_date;
                if (otpr_act.IsEmpty())
                {
                    return null;
                }
                else
                {
                    return otpr_act;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds one OTPR wagon per consignment wagon in the same order, removed wagons included.
        /// An empty WAGONS gives an empty list, and a null one gives null.
        /// </summary>
        private List<OTPR_WAGON_v1_4> Wagons2OTPRWagons()
        {
            if (cons.WAGONS == null)
            {
                return null;
            }
            List<OTPR_WAGON_v1_4> otpr_wagons = new List<OTPR_WAGON_v1_4>();
            OTPR_WAGON_v1_4 wagon;
            foreach (CONS_WAGON cons_wagon in cons.WAGONS)
            {
                wagon = Wagon2OTPRWagon(cons_wagon);
                otpr_wagons.Add(wagon);
            }
            return otpr_wagons;
        }

        /// <summary>
        /// Copies the wagon attributes, translating rod through RodWagonDB, then adds tools,
        /// cargos, seals, reload and wagon payments.
        /// </summary>
        private OTPR_WAGON_v1_4 Wagon2OTPRWagon(CONS_WAGON cons_wagon)
        {
            OTPR_WAGON_v1_4 otpr_wagon = new OTPR_WAGON_v1_4();
            otpr_wagon.nomer = cons_wagon.wagon_num;
            otpr_wagon.kod_adm = cons_wagon.rw_owner;
            otpr_wagon.kol_os = cons_wagon.axis;
            otpr_wagon.pr_sobst = cons_wagon.property;
            otpr_wagon.use = cons_wagon.use_as;
            otpr_wagon.kol_conductor = cons_wagon.cond_cnt;
            otpr_wagon.negab_do = cons_wagon.size_overage_tools;
            otpr_wagon.negab_rs = cons_wagon.size_overage_ps;
            otpr_wagon.rod_vag = RodWagonDB.ConsRod2Otpr(cons_wagon.rod);
            otpr_wagon.etsng_old = cons_wagon.cg_old;
            otpr_wagon.gng_old = cons_wagon.gng_old;
            otpr_wagon.is_removed = cons_wagon.is_removed;
            otpr_wagon.pr_zam = cons_wagon.change;
            otpr_wagon.remove_weight = cons_wagon.remove_weight;
            otpr_wagon.roller_weight = cons_wagon.roller_weight;
            otpr_wagon.calc_weight = cons_wagon.calc_weight;
            otpr_wagon.gruzp = cons_wagon.max_weight;
            otpr_wagon.ves_tary_arc = cons_wagon.tare;
            otpr_wagon.usl_tip = cons_wagon.tank_type;
            // TOOLS is created only when a tool weight is given.
            if (cons_wagon.tool_weight != null)
            {
                otpr_wagon.TOOLS = new OTPR_TOOLS_v1_4();
                otpr_wagon.TOOLS.ves_tools = cons_wagon.tool_weight;
            }
            if (cons_wagon.CARGOS != null && cons_wagon.CARGOS.Count > 0)
            {
                // negab_v comes from the first cargo only; oversize flags on later cargos are not
                // read.
                otpr_wagon.negab_v = cons_wagon.CARGOS[0].size_overage_cargo;
                otpr_wagon.CARGOS = new List<OTPR_COLLECT_V_v1_4>();
                foreach (CONS_CARGO cons_cargo in cons_wagon.CARGOS)
                {
                    OTPR_COLLECT_V_v1_4 collect = new OTPR_COLLECT_V_v1_4();
                    // LoadCargo fills and returns the very object passed in, so the cast back to
                    // the wagon cargo type always succeeds.
                    otpr_wagon.CARGOS.Add((OTPR_COLLECT_V_v1_4)LoadCargo(cons_cargo, collect));
                }
            }
            // Unlike cargos, a non-null but empty seal list still yields an empty ZPUS list.
            if (cons_wagon.SEALS != null)
            {
                otpr_wagon.ZPUS = new List<OTPR_ZPU_V_v1_4>();
                foreach (CONS_SEAL cons_seal in cons_wagon.SEALS)
                {
                    OTPR_ZPU_V_v1_4 seal = new OTPR_ZPU_V_v1_4();
                    otpr_wagon.ZPUS.Add((OTPR_ZPU_V_v1_4)Zpu2OTPRZpu(cons_seal, seal));
                }
            }
            otpr_wagon.PEREGR_V = ConsReload2Otpr(cons_wagon.RELOAD);
            otpr_wagon.PAYS = ConsWagonPayments2OtprWagonPays(cons_wagon.PAYMENTS);

            return otpr_wagon;
        }

        /// <summary>
        /// Maps each wagon payment that PaysDB can resolve to its code, subcode and converted sum.
        /// Unresolved codes are skipped, and null is returned when nothing is left.
        /// </summary>
        private List<OTPR_PAY_V_v1_4> ConsWagonPayments2OtprWagonPays(List<CONS_PAYMENT> cons_pays)
        {
            if (cons_pays == null || cons_pays.Count == 0)
            {
                return null;
            }
            List<OTPR_PAY_V_v1_4> otpr_pays = new List<OTPR_PAY_V_v1_4>();
            foreach (CONS_PAYMENT cons_pay in cons_pays)
            {
                OTPR_PAY_v1_4 otpr_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_4>(cons_pay.code, cons_pay.direction);
                if (otpr_pay != null)
                {
                    OTPR_PAY_V_v1_4 otpr_pay_v = new OTPR_PAY_V_v1_4();
                    otpr_pay_v.kod = otpr_pay.kod;
                    otpr_pay_v.podkod = otpr_pay.podkod;
                    otpr_pay_v.summa = ConsSum2OtprSum(cons_pay.sum);
                    otpr_pays.Add(otpr_pay_v);

                }

            }
            return otpr_pays.Count == 0 ? null : otpr_pays;
        }

        /// <summary>
        /// Null gives null; otherwise station, reload wagon number and weight are copied.
        /// </summary>
        private OTPR_PEREGR_v1_4 ConsReload2Otpr(CONS_RELOAD cons_reload)
        {
            if (cons_reload == null)
            {
                return null;
            }
            OTPR_PEREGR_v1_4 otpr_reload = new OTPR_PEREGR_v1_4();
            otpr_reload.esr_per = cons_reload.stn;
            otpr_reload.nom_pereg = cons_reload.wagon_num;
            otpr_reload.vesg = cons_reload.rw_weight;
            return otpr_reload;
        }

        /// <summary>
        /// Fills the given seal object and returns it, so callers can pass a wagon or container
        /// seal subtype and cast the result back.
        /// </summary>
        private OTPR_ZPU_v1_4 Zpu2OTPRZpu(CONS_SEAL cons_seal, OTPR_ZPU_v1_4 otpr_zpu)
        {
            otpr_zpu.zpu = cons_seal.zpu_id;
            otpr_zpu.esr_zpu = cons_seal.stn;
            otpr_zpu.nom_zpu = cons_seal.check_sign;
            otpr_zpu.sobst_zpu = cons_seal.owner_zpu;
            return otpr_zpu;
        }

        /// <summary>
        /// Shared by wagon and container cargos: fills the collect object passed in and returns
        /// that same instance. places is copied unchanged here, while Cons2OtprPac parses the same
        /// field as a number.
        /// </summary>
        private OTPR_COLLECT_v1_4 LoadCargo(CONS_CARGO cons_cargo, OTPR_COLLECT_v1_4 collect)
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
            collect.pac = cons_cargo.pack_id;
            collect.vesg = cons_cargo.send_weight;
            return collect;
        }

        /// <summary>
        /// Builds one OTPR container per consignment container, in order; null gives null.
        /// </summary>
        private List<OTPR_CONTAINER_v1_4> Containers2OTPRContainers()
        {
            if (cons.CONTAINERS == null)
            {
                return null;
            }
            List<OTPR_CONTAINER_v1_4> otpr_containers = new List<OTPR_CONTAINER_v1_4>();
            foreach (CONS_CONTAINER cons_container in cons.CONTAINERS)
            {
                otpr_containers.Add(Container2OTPRContainer(cons_container));
            }
            return otpr_containers;
        }

        /// <summary>
        /// Copies the container attributes; pr_sobst combines property and feature through
        /// GetOTPRContainerPrSobst.
        /// </summary>
        private OTPR_CONTAINER_v1_4 Container2OTPRContainer(CONS_CONTAINER cons_container)
        {
            OTPR_CONTAINER_v1_4 otpr_container = new OTPR_CONTAINER_v1_4();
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

            // A non-null empty cargo list yields an empty CARGOS list; only null skips it.
            if (cons_container.CARGOS != null)
            {
                otpr_container.CARGOS = new List<OTPR_COLLECT_K_v1_4>();
                foreach (CONS_CARGO cons_cargo in cons_container.CARGOS)
                {
                    OTPR_COLLECT_K_v1_4 collect = new OTPR_COLLECT_K_v1_4();
                    otpr_container.CARGOS.Add((OTPR_COLLECT_K_v1_4)LoadCargo(cons_cargo, collect));
                }
            }
            if (cons_container.SEALS != null)
            {
                otpr_container.ZPUS = new List<OTPR_ZPU_K_v1_4>();
                foreach (CONS_SEAL cons_seal in cons_container.SEALS)
                {
                    OTPR_ZPU_K_v1_4 seal = new OTPR_ZPU_K_v1_4();
                    otpr_container.ZPUS.Add((OTPR_ZPU_K_v1_4)Zpu2OTPRZpu(cons_seal, seal));
                }
            }

            otpr_container.PAYS = ConsContainerPayments2OtprContainerPays(cons_container.PAYMENTS);

            return otpr_container;
        }

        /// <summary>
        /// Works like the wagon version but builds container payment items. Unresolved codes are
        /// skipped, and an empty result becomes null.
        /// </summary>
        private List<OTPR_PAY_K_v1_4> ConsContainerPayments2OtprContainerPays(List<CONS_PAYMENT> cons_pays)
        {
            if (cons_pays == null || cons_pays.Count == 0)
            {
                return null;
            }
            List<OTPR_PAY_K_v1_4> otpr_pays = new List<OTPR_PAY_K_v1_4>();
            foreach (CONS_PAYMENT cons_pay in cons_pays)
            {
                OTPR_PAY_v1_4 otpr_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_4>(cons_pay.code, cons_pay.direction);
                if (otpr_pay != null)
                {
                    OTPR_PAY_K_v1_4 otpr_pay_v = new OTPR_PAY_K_v1_4();
                    otpr_pay_v.kod = otpr_pay.kod;
                    otpr_pay_v.podkod = otpr_pay.podkod;
                    otpr_pay_v.summa = ConsSum2OtprSum(cons_pay.sum);
                    otpr_pays.Add(otpr_pay_v);

                }

            }
            return otpr_pays.Count == 0 ? null : otpr_pays;
        }

        /// <summary>
        /// Combines property and feature into one code. Property "2" gives "1" whatever the
        /// feature. Property "1" gives "2" for feature "0" and "4" for features "1" to "3".
        /// Property "0" gives "3" for feature "0" and "5" for features "1" to "3". Every other
        /// combination, such as property "1" with feature null, returns the property unchanged.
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
                    case "0": return "2";
                    case "1":
                    case "2":
                    case "3": return "4";
                }
            }
            else if (cons_cont_property == "0")
            {
                switch (cons_cont_feature)
                {
                    case "0": return "3";
                    case "1":
                    case "2":
                    case "3": return "5";
                }
            }
            return cons_cont_property;
        }
        
        /// <summary>
        /// Swaps codes "1" and "2", keeps "3", and maps any other non-null value to "2"; null stays
        /// null.
        /// </summary>
        private string Speed2OTPRSpeed(string cons_speed)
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
        /// Inverts Speed2OTPRSpeed, mapping unknown values to "1". The two defaults mirror each
        /// other, so an unknown consignment speed such as "7" becomes "2" and comes back as "1".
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

        

        /// <summary>
        /// Splits a comma-separated schema list and appends one entry per piece to otpr_schemas,
        /// marked manual or automatic. Pieces are not trimmed, so "4, 5" yields "4" and " 5". A
        /// null string returns the list unchanged, which lets the manual and automatic calls chain
        /// on the same list.
        /// </summary>
        private List<OTPR_SCHEMA_v1_4> GetOTPRSchema(string cons_schema_str, bool is_manual, List<OTPR_SCHEMA_v1_4> otpr_schemas)
        {
            if (cons_schema_str == null)
            {
                return otpr_schemas;
            }
            if (otpr_schemas == null)
            {
                otpr_schemas = new List<OTPR_SCHEMA_v1_4>();
            }
            string[] cons_schema_arr = cons_schema_str.Split(',');

            OTPR_SCHEMA_v1_4 otpr_schema;
            foreach (string cons_schema in cons_schema_arr)
            {
                otpr_schema = new OTPR_SCHEMA_v1_4();
                otpr_schema.carry_sch = cons_schema;
                otpr_schema.pr_sch = is_manual 
                    ? OTPR_SCHEMA_v1_4.KIND_PR_SHC.MANUAL.ToString("D") 
                    : OTPR_SCHEMA_v1_4.KIND_PR_SHC.AUMOMATIC.ToString("D");
                otpr_schemas.Add(otpr_schema);
            }

            return otpr_schemas.Count > 0 ? otpr_schemas : null;
        }

        /// <summary>
        /// Copies the shared client fields, then sets type and localisations from the runtime
        /// class. Senders also get representative_pib from fio, recipients do not, and any other
        /// CONS_CLIENT subtype leaves type and CLIENT_LOC unset.
        /// </summary>
        internal OTPR_CLIENT_v1_4 ToOtprClient_v1_4(CONS_CLIENT cons_client)
        {
            OTPR_CLIENT_v1_4 otpr_client = new OTPR_CLIENT_v1_4();
            otpr_client.kod = cons_client.code;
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
            otpr_client.city = cons_client.city;
            otpr_client.okpo = cons_client.edrpou;
            // The sender test runs first; the recipient branch is taken only for clients that are
            // not CONS_SENDER.
            if (cons_client is CONS_SENDER)
            {
                otpr_client.type = OTPR_CLIENT_TYPE.SENDER.ToString("D");
                CONS_SENDER cons_sender_t = (CONS_SENDER)cons_client;
                otpr_client.representative_pib = cons_sender_t.fio;
                otpr_client.CLIENT_LOC = ToOtprClientLoc_v1_4(cons_sender_t.LOC);
            }
            else if (cons_client is CONS_RECIPIENT)
            {
                otpr_client.type = OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
                CONS_RECIPIENT cons_recipient_t = (CONS_RECIPIENT)cons_client;
                otpr_client.CLIENT_LOC = ToOtprClientLoc_v1_4(cons_recipient_t.LOC);
            }
            
            return otpr_client;
        }

        /// <summary>
        /// Null or empty gives null; otherwise one localisation per entry with language, address
        /// and name.
        /// </summary>
        private List<OTPR_CLIENT_LOC_v1_4> ToOtprClientLoc_v1_4(List<CONS_CLIENT_LOC> cons_locs)
        {
            if (cons_locs == null || cons_locs.Count == 0)
            {
                return null;
            }
            List<OTPR_CLIENT_LOC_v1_4> result = new List<OTPR_CLIENT_LOC_v1_4>();
            OTPR_CLIENT_LOC_v1_4 otpr_loc;
            foreach (CONS_CLIENT_LOC cons_loc in cons_locs)
            {
                otpr_loc = new OTPR_CLIENT_LOC_v1_4();
                otpr_loc.lang = cons_loc.lang;
                otpr_loc.adress = cons_loc.adress;
                otpr_loc.name = cons_loc.name; 
                result.Add(otpr_loc);
            }
            return result;
        }

        /// <summary>
        /// Copies railway, code, subcode and name. The type comes from the railway code when rw_id
        /// is non-empty and from the payer's direction string otherwise, so FindOtprPayer's type
        /// search depends on this choice. Localisations are copied only when at least one exists.
        /// </summary>
        private OTPR_PL_v1_4 ToOTPRPayer(CONS_PAYER cons_payer)
        {
            OTPR_PL_v1_4 otpr_payer = new OTPR_PL_v1_4();

            otpr_payer.kod_adm = cons_payer.rw_id;
            otpr_payer.kod_plat = cons_payer.code;
            otpr_payer.podkod_exp = cons_payer.subcode;
            otpr_payer.name_plat = cons_payer.name;
            // An empty rw_id string counts as absent, the same as null.
            if (otpr_payer.kod_adm != null && otpr_payer.kod_adm.Length > 0)
            {
                otpr_payer.type = OTPR_PL_v1_4.TYPE.TRANSIT_PAYER.ToString("D"); // case when payer belongs to railway
            }
            else
            {
                otpr_payer.type = cons_payer.direction;
            }
            
            if (cons_payer.LOCALIZATION != null && cons_payer.LOCALIZATION.Count > 0)
            {
                otpr_payer.LOCALIZATION = new List<OTPR_PL_LOC_v1_4>();
                OTPR_PL_LOC_v1_4 otpr_loc;
                foreach (CONS_PAYER_LOC cons_loc in cons_payer.LOCALIZATION)
                {
                    otpr_loc = new OTPR_PL_LOC_v1_4();
                    otpr_loc.lang = cons_loc.lang;
                    otpr_loc.name = cons_loc.name;
                    otpr_loc.adress = cons_loc.adress;
                    otpr_payer.LOCALIZATION.Add(otpr_loc);
                }
            }

            return otpr_payer;
        }

        /// <summary>
        /// Only '.' splits a sum; see ConsSum2OtprSum for how the parts are joined.
        /// </summary>
        private static char[] g_cons_sum_separator = new char[] {'.'};
    }
}
