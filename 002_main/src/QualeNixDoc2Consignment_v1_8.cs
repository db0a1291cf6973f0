/*
 * Converts one OTPR_v1_8 record into a new CONSIGNMENT. Scalar fields are copied directly, and
 * each nested section (routes, text, clients, payers, payments, wagons, containers, acts, marks,
 * CIM data) goes to a private helper that mostly returns null for absent or empty input.
 * ConvertOtpr2Cons is the single entry point and fixes the order of work. Routes are built before
 * the text section writes into the last route. Pay info is built before payer charges read its pay
 * type. The fixed 556 entries exist before payer charges look one of them up. The instance field
 * ItIsSmgs2015 is set at the start of each conversion and read by the route, joint, wagon and act
 * helpers, which then take railway ids from the last two characters of the zd codes. After
 * everything is filled, empty pay and cargo info is dropped, and the transport type and mounting
 * station are derived from the finished result.
 */
using System;
using System.Collections.Generic;
using LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    /// <summary>
    /// Keeps one piece of state, the ItIsSmgs2015 flag, on the instance. Helpers called outside
    /// ConvertOtpr2Cons see whatever value the most recent conversion left, and the flag is false
    /// before any conversion has run.
    /// </summary>
    internal class QualeNixDoc2Consignment_v1_8
    {
        /// <summary>
        /// Backing field for ItIsSmgs2015; false until ConvertOtpr2Cons assigns it.
        /// </summary>
        private bool m_smgs2015;
        private bool ItIsSmgs2015 { get => m_smgs2015; set => m_smgs2015 = value; }
        /// <summary>
        /// Builds and returns a fresh CONSIGNMENT and reads otpr without assigning to it. The
        /// helper calls below depend on each other's output, so their relative order matters
        /// wherever one helper reads a field another has filled.
        /// </summary>
        internal CONSIGNMENT ConvertOtpr2Cons(OTPR_v1_8 otpr)
        {
            // The flag becomes true only for document code "94"; a null or any other code sets it
            // false, so the value from a previous conversion never carries over. It must be set
            // before the route and wagon helpers run, because they read it.
            ItIsSmgs2015 = otpr.kod_doc != null && otpr.kod_doc == "94";
            CONSIGNMENT result = new CONSIGNMENT();
            result.set_time = otpr.date_otpr;
            result.arrival_time = otpr.date_pr;
            result.arrival_book = otpr.nom_book_pr;
            result.delivery_time = otpr.srok_end;
            result.message_time = otpr.date_grpol;
            result.credit_time = otpr.date_vid;
            result.finish_time = otpr.date_finish;
            result.num = otpr.nom_doc;
            result.seria = otpr.ser_doc;

            // These previous-document numbers are provisional: OtprRoute2ConsRoute overwrites
            // num_old and seria_old whenever a route carries PEREADR_INFO.
            if (otpr.OTPRDP != null)
            {
                result.num_old = otpr.OTPRDP.nom_osn_doc;
                result.seria_old = otpr.OTPRDP.ser_osn_doc;
            }

            result.docset_id = otpr.kod_doc;
            result.doc_lang = otpr.doc_lang;
            result.foreign_not_accept = otpr.foreign_not_accept;
            result.locom = otpr.pr_locom;
            result.speed = Consignment2QualeNixDoc_v1_9.OTPRSpeed2ConsingnmentSpeed(otpr.speed);
            result.plan_num = otpr.nom_plan;
            result.plan_date = otpr.date_plan;
            result.trans_kind = otpr.rab_esr;
            result.arrival_trans_kind = otpr.rab_esr_pr;
            result.route_num = otpr.nom_marsh_grot;
            CONSIGNMENT.Category? category = DetectCategory(otpr);
            // A found category is stored as its numeric enum value through the "D" format; when
            // DetectCategory returns null the field stays null.
            result.category = category.HasValue ? category.Value.ToString("D") : null;
            result.kod_marsh_grot = otpr.kod_marsh_grot;
            result.esr_rz_marsh_grot = otpr.esr_rz_marsh_grot;
            result.use_sender_warrant = otpr.use_sender_warrant;
            result.vid_nakaz_pr = otpr.vid_nakaz_pr;

            result.vmd_customs_num = otpr.vmd_nom_custom;
            result.vmd_num = otpr.vmd_nom_declar;
            result.vmd_year = otpr.vmd_year_declar;
            result.customs_reg_date = otpr.vmd_date_declar;

            // Each amount adds one fixed-code 556 payment, ARRIVAL for sum_deliv and DEPARTURE for
            // osum, and the list is created only when needed. Div100 shifts two decimals: "12345"
            // becomes "123.45". The DEPARTURE entry is the one OtprPayments2Cons later finds as
            // its main payment.
            if (otpr.sum_deliv != null)
            {
                if (result.PAYMENTS == null) result.PAYMENTS = new List<CONS_PAYMENT>();
                result.PAYMENTS.Add(new CONS_PAYMENT("556", CONS_PAYMENT.DIRECTION.ARRIVAL, Div100(otpr.sum_deliv), "980"));
            }
            if (otpr.osum != null)
            {
                if (result.PAYMENTS == null) result.PAYMENTS = new List<CONS_PAYMENT>();
                result.PAYMENTS.Add(new CONS_PAYMENT("556", CONS_PAYMENT.DIRECTION.DEPARTURE, Div100(otpr.osum), "980"));
            }

            // CARGO_INFO is always created so that the PAC weights and OtprText2Cons can fill it;
            // if nothing ends up set, the IsEmpty check near the end replaces it with null.
            result.CARGO_INFO = new CONS_CARGO_INFO();
            result.CARGO_INFO.guard = otpr.pr_vohr;
            result.CARGO_INFO.freeze = otpr.freeze;
            result.CARGO_INFO.loader = otpr.loader;
            result.CARGO_INFO.method = otpr.metod;
            result.CARGO_INFO.measure_equip_num = otpr.measure_equip_num;
            result.CARGO_INFO.country_from = otpr.country_otpr;
            result.CARGO_INFO.country_to = otpr.country_nazn;

            if (otpr.PAC != null)
            {
                result.CARGO_INFO.place_brutto = otpr.PAC.weight_place_br;
                result.CARGO_INFO.place_netto = otpr.PAC.weight_place_net;
            }

            // Must run before OtprText2Cons, which writes stn_accum into the last FROM_TO entry,
            // and before DetectTransType and DetectStnMount, which read the routes built here.
            result = OtprRoute2ConsRoute(otpr, result);
            OtprText2Cons(otpr.TEXT, result);
            ReissueInfo2Cons(otpr.REISSUE_INFO, ref result);
            result.ACTS = FromOtprActs(otpr.ACTS);
            result.CARRIERS = FromOtprCarriers(otpr.CARRIERS);
            // Set before OtprPayments2Cons runs, because that method picks the money type of
            // hand-mode charges from PAY_INFO.pay_type.
            result.PAY_INFO = Otpr2ConsPayInfo(otpr);
            // The out arguments write the sender and recipient list straight into the result's
            // fields; both are null when no matching client exists.
            ConvertClients(otpr.CLIENTS, out result.SENDER, out result.RECIPIENT);
            result.PAYERS = ConvertPayers(otpr.PAYERS);
            // Appends payer charges and GU57 records to the result; it relies on the 556 DEPARTURE
            // payment added above and on PAY_INFO already being set.
            result = OtprPayments2Cons(otpr.PAYERS, result);
            result.FRONTIER_MARKS = FromOtprFrontier_marks(otpr.FRONTIER_MARKS);
            result.PASS_MARKS = FromOtprPass_marks(otpr.PASS_MARKS);
            result.PROLONGATIONS = FromOtprProlongations(otpr.PROLONGATIONS);
            result.RW_STATMENTS = OtprRWStatments2Cons(otpr.RW_STATMENTS);
            result.SENDER_DOCS = OtprSenderDocs2Cons(otpr.SENDER_DOCS);
            result.SENDER_STATEMENTS = OtprSenderStatments2Cons(otpr.SENDER_STATMENTS);
            // The act list is passed here as well, because wagon-specific acts skipped by
            // FromOtprActs are attached to their wagons; PAC supplies a fallback place count.
            result.WAGONS = WagonsFromOTPRWagons(otpr.WAGONS, otpr.ACTS, otpr.PAC);
            result.CONTAINERS = ContainersFromOTPRContainers(otpr.CONTAINERS);
            result.SPECIAL_CONDS = OtprSpecialCond2Cons(otpr.SPEC_CONDS);
            result.COMMERCIAL_CONDITIONS = OtprCommercialCond2Cons(otpr.COMMERCIAL_CONDITIONS);
            result.SHTEMPELS = OtprShtempels2Cons(otpr.SHTEMPELS);
            result.CIM_INFO = OtprCimInfo2Cons(otpr.CIM_INFO);
            result.CARGO_RECIPIENT = Otpr2CargoRecipient(otpr);
            result.REFUSE_EPD = Otpr2RefuseEPD(otpr.REFUSE_EPD);

            // The emptiness checks come after every helper, since OtprText2Cons also fills
            // CARGO_INFO. Otpr2ConsPayInfo always returns an object, so calling IsEmpty on
            // PAY_INFO does not meet a null.
            if (result.PAY_INFO.IsEmpty()) result.PAY_INFO = null;
            if (result.CARGO_INFO.IsEmpty()) result.CARGO_INFO = null;
            // Runs after CARGO_INFO may have been nulled; in that case the country-based export
            // and import branches are skipped and a same-station-free UZ-to-UZ route falls through
            // to inner.
            CONSIGNMENT.TransType? trType = DetectTransType(result);
            result.trans_type = trType.HasValue ? trType.Value.ToString("D") : null;
            result.stn_mount = DetectStnMount(result);
            return result;
        }

        /// <summary>
        /// A null reissue section leaves the before-reconsignment fields untouched.
        /// </summary>
        private void ReissueInfo2Cons(OTPR_REISSUE_v1_8 reissue_info, ref CONSIGNMENT cons)
        {
            if (reissue_info == null) return;

            cons.ser_before_recons = reissue_info.doc_seria;
            cons.num_before_recons = reissue_info.doc_num;
            cons.set_time_before_recons = reissue_info.date_otpr;
        }

        /// <summary>
        /// Returns null when the section is absent; otherwise copies the fields one by one, with
        /// act_nom becoming act_num and pib becoming fio.
        /// </summary>
        private CONS_REFUSE_EPD Otpr2RefuseEPD(OTPR_REFUSE_EPD_v1_8 otpr_refuse_epd)
        {
            if (otpr_refuse_epd == null) return null;

            CONS_REFUSE_EPD cons_refuse_epd = new CONS_REFUSE_EPD();
            cons_refuse_epd.act_date = otpr_refuse_epd.act_date;
            cons_refuse_epd.act_num = otpr_refuse_epd.act_nom;
            cons_refuse_epd.esr = otpr_refuse_epd.esr;
            cons_refuse_epd.fio = otpr_refuse_epd.pib;
            cons_refuse_epd.info = otpr_refuse_epd.info;
            cons_refuse_epd.rang = otpr_refuse_epd.rang;

            return cons_refuse_epd;
        }

        /// <summary>
        /// Wagon acts, as IsWagonAct defines them, are left out here and handled in the wagon
        /// conversion instead. The result stays null when the input is empty or holds only wagon
        /// acts, so callers never get an empty list from this method.
        /// </summary>
        private List<CONS_ACT> FromOtprActs(List<OTPR_ACT_v1_8> otpr_acts)
        {
            if (otpr_acts == null) return null;
            List<CONS_ACT> result = null;
            foreach (var otpr_act in otpr_acts)
            {
                if (IsWagonAct(otpr_act)) continue;
                CONS_ACT act = OtprAct2ConsAct(otpr_act);
                if (result == null) result = new List<CONS_ACT>();
                result.Add(act);
            }
            return result;
        }

        /// <summary>
        /// The type is first copied raw, then the three known names are replaced by codes: "common"
        /// to "0", "commercial" to "1", "GY-23a" to "4". Any other value passes through unchanged,
        /// and null stays null.
        /// </summary>
        private CONS_ACT OtprAct2ConsAct(OTPR_ACT_v1_8 otpr_act)
        {
            CONS_ACT result = new CONS_ACT();

            result.act_num = otpr_act.nom_akt;
            result.date = otpr_act.date_akt;
            result.oper_date = otpr_act.oper_date;
            result.reason = otpr_act.prichina_akt;
            result.stn = otpr_act.stn_akt;
            result.stn_name = otpr_act.stn_name_akt;

            result.type = otpr_act.type;
            result.responsible_person = otpr_act.responsible_person;
            result.carrier_code = otpr_act.carrier_kod;
            result.carrier_name = otpr_act.carrier_name;
            result.rw_smgs = otpr_act.zd_kod;

            if (otpr_act.type != null)
            {
                switch (otpr_act.type)
                {
                    case "common":
                        result.type = "0";
                        break;
                    case "commercial":
                        result.type = "1";
                        break;
                    case "GY-23a":
                        result.type = "4";
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Converts each carrier in input order; the list is created on the first element, so both
        /// null and empty input give null.
        /// </summary>
        private List<CONS_CARRIER> FromOtprCarriers(List<OTPR_CARRIER_v1_8> otpr_carriers)
        {
            if (otpr_carriers == null) return null;
            List<CONS_CARRIER> result = null;
            foreach (var otpr_carrier in otpr_carriers)
            {
                CONS_CARRIER cons_carrier = OtprCarrier2ConsCarrier(otpr_carrier);
                if (result == null) result = new List<CONS_CARRIER>();
                result.Add(cons_carrier);
            }
            return result;
        }

        /// <summary>
        /// Field-by-field copy in which kod becomes code and the zd in/out codes become rw_smgs_in
        /// and rw_smgs_out.
        /// </summary>
        private CONS_CARRIER OtprCarrier2ConsCarrier(OTPR_CARRIER_v1_8 otpr_carrier)
        {
            CONS_CARRIER result = new CONS_CARRIER();

            result.esr_in = otpr_carrier.esr_in;
            result.esr_name_in = otpr_carrier.esr_name_in;
            result.esr_name_out = otpr_carrier.esr_name_out;
            result.esr_out = otpr_carrier.esr_out;
            result.code = otpr_carrier.kod;
            result.name = otpr_carrier.name;
            result.sector_num = otpr_carrier.sector_num;
            result.rw_smgs_in = otpr_carrier.zd_kod_in;
            result.rw_smgs_out = otpr_carrier.zd_kod_out;

            return result;
        }

        /// <summary>
        /// Same lazy-list pattern as the carriers: one mark per input entry, in order, and null for
        /// null or empty input.
        /// </summary>
        private List<CONS_FRONTIER_MARK> FromOtprFrontier_marks(List<OTPR_FRONTIER_MARK_v1_8> otpr_frontier_marks)
        {
            if (otpr_frontier_marks == null) return null;
            List<CONS_FRONTIER_MARK> result = null;
            foreach (var otpr_frontier_mark in otpr_frontier_marks)
            {
                CONS_FRONTIER_MARK cons_frontier_mark = OtprFrontier_mark2ConsFrontier_mark(otpr_frontier_mark);
                if (result == null) result = new List<CONS_FRONTIER_MARK>();
                result.Add(cons_frontier_mark);
            }
            return result;
        }

        /// <summary>
        /// Copies one frontier mark, with zd_kod stored as rw_smgs and carrier_kod as carrier_code.
        /// </summary>
        private CONS_FRONTIER_MARK OtprFrontier_mark2ConsFrontier_mark(OTPR_FRONTIER_MARK_v1_8 otpr_frontier_mark)
        {
            CONS_FRONTIER_MARK result = new CONS_FRONTIER_MARK();

            result.carrier_code = otpr_frontier_mark.carrier_kod;
            result.carrier_name = otpr_frontier_mark.carrier_name;
            result.cross_date = otpr_frontier_mark.cross_date;
            result.direction = otpr_frontier_mark.direction;
            result.esr = otpr_frontier_mark.esr;
            result.esr_name = otpr_frontier_mark.esr_name;
            result.rw_smgs = otpr_frontier_mark.zd_kod;

            return result;
        }
        
        /// <summary>
        /// One pass mark per input entry in order; null for null or empty input because the list is
        /// created only on the first element.
        /// </summary>
        private List<CONS_PASS_MARK> FromOtprPass_marks(List<OTPR_PASS_MARK_v1_8> otpr_pass_marks)
        {
            if (otpr_pass_marks == null) return null;
            List<CONS_PASS_MARK> result = null;
            foreach (var otpr_pass_mark in otpr_pass_marks)
            {
                CONS_PASS_MARK cons_pass_mark = OtprPass_mark2ConsPass_mark(otpr_pass_mark);
                if (result == null) result = new List<CONS_PASS_MARK>();
                result.Add(cons_pass_mark);
            }
            return result;
        }

        private CONS_PASS_MARK OtprPass_mark2ConsPass_mark(OTPR_PASS_MARK_v1_8 otpr_pass_mark)
        {
            CONS_PASS_MARK result = new CONS_PASS_MARK();

            result.carrier_code = otpr_pass_mark.carrier_kod;
            result.carrier_name = otpr_pass_mark.carrier_name;
            result.esr = otpr_pass_mark.esr;
            result.esr_name = otpr_pass_mark.esr_name;
            result.pass_date = otpr_pass_mark.pass_date;
            result.rw_smgs = otpr_pass_mark.zd_kod;

            return result;
        }

        /// <summary>
        /// One prolongation per input entry in order; null for null or empty input.
        /// </summary>
        private List<CONS_PROLONGATION> FromOtprProlongations(List<OTPR_PROLONGATION_v1_8> otpr_prolongations)
        {
            if (otpr_prolongations == null) return null;
            List<CONS_PROLONGATION> result = null;
            foreach (var otpr_prolongation in otpr_prolongations)
            {
                CONS_PROLONGATION cons_prolongation = OtprProlongation2ConsProlongation(otpr_prolongation);
                if (result == null) result = new List<CONS_PROLONGATION>();
                result.Add(cons_prolongation);
            }
            return result;
        }

        /// <summary>
        /// The delay start and end dates become date_from and date_to, the source reason becomes
        /// code, and the source type becomes type_pr.
        /// </summary>
        private CONS_PROLONGATION OtprProlongation2ConsProlongation(OTPR_PROLONGATION_v1_8 otpr_prolongation)
        {
            CONS_PROLONGATION result = new CONS_PROLONGATION();

            result.carrier_code = otpr_prolongation.carrier_kod;
            result.carrier_name = otpr_prolongation.carrier_name;
            result.date_from = otpr_prolongation.date_start_delay;
            result.date_to = otpr_prolongation.date_end_delay;
            result.esr = otpr_prolongation.esr;
            result.esr_name = otpr_prolongation.esr_name;
            result.code = otpr_prolongation.reason;
            result.type_pr = otpr_prolongation.type;
            result.user_reason_name = otpr_prolongation.user_reason_name;
            result.rw_smgs = otpr_prolongation.zd_kod;

            return result;
        }

        /// <summary>
        /// The mounting station is the departure station of the route marked CURRENT_ROUTE. The
        /// method returns null when no route carries that mark.
        /// </summary>
        private string DetectStnMount(CONSIGNMENT cons)
        {
            CONS_FROM_TO cons_from_to = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            if (cons_from_to == null) return null;

            return cons_from_to.stn_from;
        }

        /// <summary>
        /// Walks every payer's PAYS list and turns each charge that PaysDB can map into a
        /// CONS_PAYMENT on the consignment. Along the way it may update the main 556 DEPARTURE
        /// payment's sum and add a GU57 record. Payers without PAYS are skipped, and a null payer
        /// list returns cons unchanged.
        /// </summary>
        private CONSIGNMENT OtprPayments2Cons(List<OTPR_PL_v1_8> otpr_payers, CONSIGNMENT cons)
        {
            if (otpr_payers == null) return cons;
            foreach (OTPR_PL_v1_8 otpr_payer in otpr_payers)
            {
                if (otpr_payer.PAYS == null) continue;

                // The main payment is searched again for each payer, so a 556 DEPARTURE payment
                // added while handling an earlier payer can be found for later ones. The first
                // match in list order wins.
                CONS_PAYMENT main_payment = null;
                if (cons.PAYMENTS != null)
                {
                    foreach (var payment in cons.PAYMENTS)
                    {
                        if (payment.code == "556" && payment.direction != null && payment.direction == CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D"))
                        {
                            main_payment = payment;
                            break;
                        }
                    }
                }

                foreach (OTPR_PAY_v1_8 uz_pay in otpr_payer.PAYS)
                {
                    // PaysDB maps the code and subcode pair to a payment template. A null result
                    // means there is no mapping, and the charge is dropped without any trace in
                    // the output.
                    CONS_PAYMENT payment = PaysDB.OtprPay2ConsPay(uz_pay.kod, uz_pay.podkod);
                    if (payment != null)
                    {
                        // The raw summa is an integer string in hundredths, converted by
                        // OtprSum2ConsSum: "250" becomes "2.50".
                        payment.sum = OtprSum2ConsSum(uz_pay.summa);
                        payment.currency = uz_pay.currency;
                        payment.stn = uz_pay.stn;
                        payment.date = uz_pay.date;
                        payment.domain = "0";

                        // For charges whose template has hand_mode set, the money type follows
                        // PAY_INFO: either cash pay type gives CASH, any other gives ACCOUNT. If
                        // PAY_INFO is null the template's money type is kept. hand_mode is then
                        // reset to "0" in both cases.
                        if (payment.hand_mode != null)
                        {
                            if (cons.PAY_INFO != null)
                                payment.money_type = cons.PAY_INFO.pay_type == CONS_PAY_INFO.PAY_TYPE.CASH_ARRIVE.ToString("D") ||
                                    cons.PAY_INFO.pay_type == CONS_PAY_INFO.PAY_TYPE.CASH_DEPART.ToString("D") ?
                                    CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D") :
                                    CONS_PAYMENT.MONEY_TYPE.ACCOUNT.ToString("D"); ;

                            payment.hand_mode = "0";
                        }

                        // A 555 DEPARTURE charge replaces the main payment's sum. For example,
                        // osum "15000" first produced a 556 payment of "150.00"; a 555 charge with
                        // summa "16250" then sets it to "162.50".
                        if (payment.code == "555" & payment.direction == CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D") && main_payment != null)
                        {
                            main_payment.sum = payment.sum;
                        }

                        // A charge carrying a document number is forced to CASH, overriding the
                        // choice made above, and gets a GU57 record with the same code, direction
                        // and sum.
                        if (uz_pay.nom_doc != null)
                        {
                            payment.money_type = CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D");
                            CONS_GU57 gu57 = new CONS_GU57();

                            gu57.code = payment.code;
                            gu57.direction = payment.direction;
                            gu57.num = uz_pay.nom_doc;
                            gu57.series = uz_pay.ser_doc;
                            gu57.sum = OtprSum2ConsSum(uz_pay.summa);

                            cons.AddGU57(gu57);
                        }

                        // The payment is added only after the main-payment lookup for this payer,
                        // so it cannot serve as this payer's main payment.
                        cons.AddPayment(payment);
                    }
                }
            }

            return cons;
        }

        /// <summary>
        /// Inserts a decimal point two digits from the right: "5" becomes "0.05", "12" becomes
        /// "0.12" and "12345" becomes "123.45". Null returns null and an empty string returns an
        /// empty string; Div100 returns null for the empty case instead.
        /// </summary>
        public static string OtprSum2ConsSum(string otpr_sum)
        {
            if (otpr_sum == null) return null;
            if (otpr_sum.Length == 0) return "";
            if (otpr_sum.Length == 1) return "0.0" + otpr_sum;
            if (otpr_sum.Length == 2) return ("0." + otpr_sum);
            string tmp = otpr_sum.Substring(0, otpr_sum.Length - 2) + "." + otpr_sum.Substring(otpr_sum.Length - 2, 2);
            return tmp;
        }

        /// <summary>
        /// Always returns a new object, even when nothing is set, and leaves it to the caller to
        /// drop an empty result.
        /// </summary>
        private CONS_PAY_INFO Otpr2ConsPayInfo(OTPR_v1_8 otpr)
        {
            CONS_PAY_INFO result = new CONS_PAY_INFO();
            result.pay_type = otpr.type_pay;
            result.distance = otpr.distance_way;
            // hand_distance is filled only when pr_distance is "1", and then it takes the same
            // value as distance.
            if (otpr.pr_distance == "1") result.hand_distance = otpr.distance_way;
            // Automatic schemas are left as "" when none match, while an empty manual result is
            // turned into null on the next line; both are null when the schema list is null or
            // empty.
            result.carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, false);
            result.hand_carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, true);
            if (result.hand_carry_sch != null && result.hand_carry_sch.Length == 0) result.hand_carry_sch = null;

            // The old pay type comes only from the route with the highest numeric index, as chosen
            // by GetLastRoute.
            OTPR_ROUTE_v1_8 lastRoute = GetLastRoute(otpr.ROUTE);
            if (lastRoute != null && lastRoute.PEREADR_INFO != null)
            {
                result.pay_type_old = lastRoute.PEREADR_INFO.type_pay_old;
            }

            if (otpr.TEXT != null)
            {
                result.calc_reason = otpr.TEXT.calc_reason;
            }

            if (otpr.TAKS != null)
            {
                foreach (OTPR_TAKS_v1_8 taks_v in otpr.TAKS)
                {
                    // Codes are comma-joined in TAKS order: "A" then "B" gives "A,B". Because the
                    // check uses IsNullOrEmpty, a first code that is null or empty leaves no
                    // leading comma, so "" then "B" gives "B".
                    if (taks_v.iskl_mode == OTPR_TAKS_v1_8.ISKL_MODE.AUTOMATIC.ToString("D"))
                    {
                        if (string.IsNullOrEmpty(result.tariff_code)) result.tariff_code = "";
                        else result.tariff_code += ",";
                        result.tariff_code += taks_v.iskl_tar;
                    }

                    if (taks_v.iskl_mode == OTPR_TAKS_v1_8.ISKL_MODE.MANUAL.ToString("D"))
                    {
                        if (string.IsNullOrEmpty(result.hand_tariff_code)) result.hand_tariff_code = "";
                        else result.hand_tariff_code += ",";
                        result.hand_tariff_code += taks_v.iskl_tar;
                    }

                    // Type-3 coefficients go to the hilo fields and every other type to the plain
                    // coeff fields. A later TAKS entry overwrites an earlier one in the same
                    // field, and a mode that is neither automatic nor manual is ignored.
                    if (taks_v.coeff_type == OTPR_TAKS_v1_8.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D"))
                    {
                        if (taks_v.coeff_mode == OTPR_TAKS_v1_8.COEFF_MODE.AUTOMATIC.ToString("D"))
                        {
                            result.coeff_hilo = taks_v.coeff_value;
                        }
                        else if (taks_v.coeff_mode == OTPR_TAKS_v1_8.COEFF_MODE.MANUAL.ToString("D"))
                        {
                            result.hand_coeff_hilo = taks_v.coeff_value;
                        }
                    }
                    else
                    {
                        if (taks_v.coeff_mode == OTPR_TAKS_v1_8.COEFF_MODE.AUTOMATIC.ToString("D"))
                        {
                            result.coeff = taks_v.coeff_value;
                        }
                        else if (taks_v.coeff_mode == OTPR_TAKS_v1_8.COEFF_MODE.MANUAL.ToString("D"))
                        {
                            result.hand_coeff = taks_v.coeff_value;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the route with the largest numeric index. On a tie the first one seen is kept,
        /// and null or an empty list gives null.
        /// </summary>
        private OTPR_ROUTE_v1_8 GetLastRoute(List<OTPR_ROUTE_v1_8> routes)
        {
            if (routes == null) return null;
            int biggestIndex = -1;
            OTPR_ROUTE_v1_8 theRoute = null;

            foreach (OTPR_ROUTE_v1_8 route in routes)
            {
                int currentIndex = -1;
                try
                {
                    // When Convert.ToInt32 throws, the exception is swallowed and the index stays
                    // -1. Because the comparison is strictly greater than -1, such a route is
                    // never selected.
                    currentIndex = Convert.ToInt32(route.index);
                }
                catch { };

                if (currentIndex > biggestIndex)
                {
                    biggestIndex = currentIndex;
                    theRoute = route;
                }
            }

            return theRoute;
        }

        /// <summary>
        /// Null or empty input gives null; otherwise each condition's code, param and param_de are
        /// passed in order to the CONS_COMMERCIAL_CONDITION constructor.
        /// </summary>
        private List<CONS_COMMERCIAL_CONDITION> OtprCommercialCond2Cons(List<OTPR_COMMERCIAL_CONDITION_v1_8> otpr_conds)
        {
            if (otpr_conds == null || otpr_conds.Count == 0) return null;
            List<CONS_COMMERCIAL_CONDITION> result = new List<CONS_COMMERCIAL_CONDITION>();
            foreach (OTPR_COMMERCIAL_CONDITION_v1_8 ocond in otpr_conds)
            {
                result.Add(new CONS_COMMERCIAL_CONDITION(ocond.code, ocond.param, ocond.param_de));
            }
            return result;
        }

        /// <summary>
        /// One CONS_SENDER_DOC per entry, built positionally from eight source fields; null for
        /// null or empty input.
        /// </summary>
        private List<CONS_SENDER_DOC> OtprSenderDocs2Cons(List<OTPR_SENDER_DOC_v1_8> otpr_sender_docs)
        {
            if (otpr_sender_docs == null || otpr_sender_docs.Count == 0) return null;
            List<CONS_SENDER_DOC> result = new List<CONS_SENDER_DOC>();
            foreach (OTPR_SENDER_DOC_v1_8 otpr_sender_doc in otpr_sender_docs)
            {
                result.Add(new CONS_SENDER_DOC(otpr_sender_doc.id,
                    otpr_sender_doc.description,
                    otpr_sender_doc.kol,
                    otpr_sender_doc.doc_date,
                    otpr_sender_doc.doc_num,
                    otpr_sender_doc.doc_type,
                    otpr_sender_doc.doc_type_name,
                    otpr_sender_doc.kod_zd_use));
            }
            return result;
        }

        /// <summary>
        /// One statement per entry from code, param and param_de; null for null or empty input.
        /// </summary>
        private List<CONS_SENDER_STATEMENT> OtprSenderStatments2Cons(List<OTPR_SENDER_STATMENT_v1_8> otpr_statments)
        {
            if (otpr_statments == null || otpr_statments.Count == 0) return null;
            List<CONS_SENDER_STATEMENT> result = new List<CONS_SENDER_STATEMENT>();
            foreach (OTPR_SENDER_STATMENT_v1_8 st in otpr_statments)
            {
                result.Add(new CONS_SENDER_STATEMENT(st.code, st.param, st.param_de));
            }
            return result;
        }

        private List<CONS_SPECIAL_COND> OtprSpecialCond2Cons(List<OTPR_SPEC_COND_v1_8> otpr_spec_conds)
        {
            if (otpr_spec_conds == null || otpr_spec_conds.Count == 0) return null;
            List<CONS_SPECIAL_COND> result = new List<CONS_SPECIAL_COND>();
            foreach (OTPR_SPEC_COND_v1_8 otpr_spec_cond in otpr_spec_conds)
            {
                // The third constructor argument is always null here; the name_metal and name_val
                // fields fill the last two positions.
                result.Add(new CONS_SPECIAL_COND(otpr_spec_cond.code, otpr_spec_cond.val, null, otpr_spec_cond.name_metal, otpr_spec_cond.name_val));
            }
            return result;
        }

        /// <summary>
        /// Copies code, param and param_de into a new object for each entry; null for null or empty
        /// input.
        /// </summary>
        private List<CONS_RW_STATMENT> OtprRWStatments2Cons(List<OTPR_RW_STATMENT_v1_8> otpr_statments)
        {
            if (otpr_statments == null || otpr_statments.Count == 0) return null;
            List<CONS_RW_STATMENT> result = new List<CONS_RW_STATMENT>();
            foreach (OTPR_RW_STATMENT_v1_8 st in otpr_statments)
            {
                CONS_RW_STATMENT cs = new CONS_RW_STATMENT();
                cs.code = st.code;
                cs.param = st.param;
                cs.param_de = st.param_de;
                result.Add(cs);
            }
            return result;
        }

        /// <summary>
        /// The source index is copied into ind unchanged. That copied value is what GetRoute later
        /// compares with the route-kind codes.
        /// </summary>
        private CONS_FROM_TO FromOtprRoute(OTPR_ROUTE_v1_8 otpr_route)
        {
            if (otpr_route == null) return null;
            CONS_FROM_TO cons_from_to = new CONS_FROM_TO();

            cons_from_to.ind = otpr_route.index;
            cons_from_to.stn_from = otpr_route.stn_from;
            cons_from_to.name_from = otpr_route.name_from;
            cons_from_to.rw_from = otpr_route.rw_from;
            cons_from_to.stn_to = otpr_route.stn_to;
            cons_from_to.name_to = otpr_route.name_to;
            cons_from_to.rw_to = otpr_route.rw_to;
            cons_from_to.rw_smgs_from = otpr_route.zd_otpr;
            cons_from_to.rw_smgs_to = otpr_route.zd_nazn;

            // For document code "94" the railway ids are replaced by the last two characters of
            // the zd codes, so zd_otpr "2022" gives rw_from "22". This overrides the rw_from and
            // rw_to values copied just above.
            if (ItIsSmgs2015)
            {
                cons_from_to.rw_from = GetTwoLastChars(otpr_route.zd_otpr);
                cons_from_to.rw_to = GetTwoLastChars(otpr_route.zd_nazn);
            }

            if (otpr_route.LOCALIZATION != null)
            {
                CONS_FROM_TO_LOC cft_loc = new CONS_FROM_TO_LOC();
                cft_loc.lang = otpr_route.LOCALIZATION.lang;
                cft_loc.name_from = otpr_route.LOCALIZATION.name_from;
                cft_loc.name_to = otpr_route.LOCALIZATION.name_to;
                cons_from_to.FROM_TO_LOC = cft_loc;
            }
            // Each joint is converted in order. A null joint entry becomes a null element in
            // JOINTS, because CreateJointFromOtprJoint returns null for it.
            if (otpr_route.JOINTS != null)
            {
                foreach (OTPR_JOINT_v1_8 otpr_joint in otpr_route.JOINTS)
                {
                    CONS_JOINT new_joint = CreateJointFromOtprJoint(otpr_joint);
                    if (cons_from_to.JOINTS == null) cons_from_to.JOINTS = new List<CONS_JOINT>();
                    cons_from_to.JOINTS.Add(new_joint);
                }
            }
            return cons_from_to;
        }

        /// <summary>
        /// Copies one joint, with admin becoming rw_id. Under the "94" flag, rw_id is instead taken
        /// from the last two characters of zd_kod.
        /// </summary>
        private CONS_JOINT CreateJointFromOtprJoint(OTPR_JOINT_v1_8 otpr_joint)
        {
            if (otpr_joint == null) return null;

            CONS_JOINT cons_joint = new CONS_JOINT();
            cons_joint.cross_time = otpr_joint.cross_time;
            cons_joint.direction = otpr_joint.direction;
            cons_joint.stn = otpr_joint.stn;
            cons_joint.name = otpr_joint.stn_name;
            cons_joint.rw_id = otpr_joint.admin;
            cons_joint.port_name = otpr_joint.port_name;
            cons_joint.rw_smgs = otpr_joint.zd_kod;

            if (ItIsSmgs2015) cons_joint.rw_id = GetTwoLastChars(otpr_joint.zd_kod);

            if (otpr_joint.LOCALIZATION != null)
            {
                cons_joint.LOCALIZATION = new JOINT_LOC();
                cons_joint.LOCALIZATION.lang = otpr_joint.LOCALIZATION.lang;
                cons_joint.LOCALIZATION.name = otpr_joint.LOCALIZATION.stn_name;
            }

            return cons_joint;
        }

        /// <summary>
        /// Rebuilds FROM_TO from scratch and may also set REDIRECT and the old document numbers. It
        /// then marks which entry is the current route, which GetRoute, DetectStnMount and
        /// DetectTransType depend on.
        /// </summary>
        private CONSIGNMENT OtprRoute2ConsRoute(OTPR_v1_8 otpr, CONSIGNMENT cons)
        {
            cons.FROM_TO = new List<CONS_FROM_TO>();
            if (otpr.ROUTE != null)
            {
                foreach (OTPR_ROUTE_v1_8 otpr_route in otpr.ROUTE)
                {
                    CONS_FROM_TO cons_from_to = FromOtprRoute(otpr_route);
                    if (cons_from_to != null) cons.FROM_TO.Add(cons_from_to);
                    // Any route with PEREADR_INFO overwrites the old series and number, including
                    // values set earlier from OTPRDP; the last such route in list order wins.
                    if (otpr_route.PEREADR_INFO != null)
                    {
                        cons.seria_old = otpr_route.PEREADR_INFO.ser_perv_doc;
                        cons.num_old = otpr_route.PEREADR_INFO.nom_perv_doc;
                        // REDIRECT is recreated each time a redirect date is found, so only the
                        // last one survives, always with ind "0".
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
                // A lone source route is relabeled as the previous route so the route built from
                // OTPRDP can take the current slot. With two or more source routes, their copied
                // ind values are kept as they are.
                if (cons.FROM_TO != null && cons.FROM_TO.Count == 1)
                {
                    foreach (var sty in cons.FROM_TO)
                    {
                        sty.ind = CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE.ToString("D");
                    }
                }

                if (cons.FROM_TO == null) cons.FROM_TO = new List<CONS_FROM_TO>();

                // The route from the previous-document section is appended and marked
                // CURRENT_ROUTE; its departure side comes from OTPRDP.
                CONS_FROM_TO new_star = new CONS_FROM_TO();
                cons.FROM_TO.Add(new_star);
                new_star.ind = CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE.ToString("D");

                new_star.name_from = otpr.OTPRDP.stn_name_otpr;
                new_star.stn_from = otpr.OTPRDP.stn_otpr;
                new_star.rw_from = otpr.OTPRDP.admin_otpr;

                new_star.rw_smgs_from = otpr.OTPRDP.zd_otpr;
                new_star.rw_smgs_to = otpr.OTPRDP.zd_nazn;
                // Under the "94" flag both railway ids come from the zd codes; rw_to set here is
                // overwritten below when a previous route exists.
                if (ItIsSmgs2015)
                {
                    new_star.rw_from = GetTwoLastChars(otpr.OTPRDP.zd_otpr);
                    new_star.rw_to = GetTwoLastChars(otpr.OTPRDP.zd_nazn);
                }

                if (otpr.OTPRDP.JOINTS != null)
                {
                    foreach (OTPR_JOINT_v1_8 otpr_joint in otpr.OTPRDP.JOINTS)
                    {
                        CONS_JOINT new_joint = CreateJointFromOtprJoint(otpr_joint);
                        if (new_star.JOINTS == null) new_star.JOINTS = new List<CONS_JOINT>();
                        new_star.JOINTS.Add(new_joint);
                    }
                }

                // The destination side is copied from the route marked PREVIOUS_ROUTE, so the
                // current route ends where that route ends. When no such route exists, stn_to and
                // name_to stay unset.
                CONS_FROM_TO prevRoute = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);
                if (prevRoute != null)
                {
                    new_star.stn_to = prevRoute.stn_to;
                    new_star.name_to = prevRoute.name_to;
                    new_star.rw_to = prevRoute.rw_to;

                    // The localization is built when either side has one. The language comes from
                    // the previous route when present and otherwise from OTPRDP. name_from comes
                    // only from OTPRDP and name_to only from the previous route.
                    if (prevRoute.FROM_TO_LOC != null || otpr.OTPRDP.LOCALIZATION != null)
                    {
                        new_star.FROM_TO_LOC = new CONS_FROM_TO_LOC();

                        if (prevRoute.FROM_TO_LOC != null)
                            new_star.FROM_TO_LOC.lang = prevRoute.FROM_TO_LOC.lang;
                        else
                            new_star.FROM_TO_LOC.lang = otpr.OTPRDP.LOCALIZATION.lang;

                        if (otpr.OTPRDP.LOCALIZATION != null)
                            new_star.FROM_TO_LOC.name_from = otpr.OTPRDP.LOCALIZATION.stn_name_otpr;

                        if (prevRoute.FROM_TO_LOC != null)
                            new_star.FROM_TO_LOC.name_to = prevRoute.FROM_TO_LOC.name_to;
                    }
                }
            }

            // A single route is always current, whatever index the source gave it. After the
            // OTPRDP step this applies only when neither step produced a second route.
            if (cons.FROM_TO != null && cons.FROM_TO.Count == 1) cons.FROM_TO[0].ind = CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE.ToString("D");
            // The transport plan is stored on the current route; with no current route it is not
            // stored anywhere.
            if (otpr.trans_plan != null)
            {
                CONS_FROM_TO star = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
                if (star != null) star.transplan = otpr.trans_plan;
            }
            return cons;
        }
        /// <summary>
        /// Same two-decimal shift as OtprSum2ConsSum, through String.Insert: "7" gives "0.07" and
        /// "980" gives "9.80", but null and "" both give null.
        /// </summary>
        private string Div100(string value)
        {
            if (value == null || value.Length == 0) return null;
            if (value.Length == 1) return "0.0" + value;
            if (value.Length == 2) return "0." + value;
            return value.Insert(value.Length - 2, ".");
        }

        /// <summary>
        /// A priznak of "1" takes priority over vid. Otherwise the numeric vid picks one of seven
        /// categories, and any other number gives null.
        /// </summary>
        private CONSIGNMENT.Category? DetectCategory(OTPR_v1_8 otpr)
        {
            if (otpr.priznak == "1") return CONSIGNMENT.Category.no_work_park;
            if (otpr.vid == null || otpr.vid.Length == 0) return null;
            // Convert.ToInt32 throws FormatException for a non-numeric vid; that exception is not
            // caught here and propagates out of ConvertOtpr2Cons.
            switch (Convert.ToInt32(otpr.vid))
            {
                case 4: { return CONSIGNMENT.Category.container; }
                case 15: { return CONSIGNMENT.Category.container_group; }
                case 14: { return CONSIGNMENT.Category.container_route; }
                case 3: { return CONSIGNMENT.Category.route; }
                case 10: { return CONSIGNMENT.Category.scep; }
                case 2: { return CONSIGNMENT.Category.wagon; }
                case 6: { return CONSIGNMENT.Category.wagon_group; }

            }

            return null;
        }

        /// <summary>
        /// Classifies the shipment from the first FROM_TO entry only, which is the relabeled
        /// previous route when OTPRDP added a second entry. It returns null when that entry or
        /// either of its railway ids is missing.
        /// </summary>
        private CONSIGNMENT.TransType? DetectTransType(CONSIGNMENT cons)
        {
            if (cons.FROM_TO == null || cons.FROM_TO.Count == 0 || cons.FROM_TO[0].rw_from == null || cons.FROM_TO[0].rw_to == null) return null;
            if (cons.FROM_TO != null && cons.FROM_TO.Count > 0)
            {
                CONS_FROM_TO star = cons.FROM_TO[0];
                // When both ends are on the same railway: a non-UZ railway gives transit; UZ with
                // the same station at both ends gives local. Otherwise the cargo countries decide
                // export or import, and with no deciding countries the result is inner.
                if (star.rw_from == star.rw_to)
                {
                    if (star.rw_from != CONSIGNMENT.RAILWAY.UZ.ToString("D")) return CONSIGNMENT.TransType.transit;
                    if (star.stn_from == star.stn_to) return CONSIGNMENT.TransType.local;
                    if (cons.CARGO_INFO != null)
                    {
                        string nUZ = CONSIGNMENT.COUNTRY.UKRNAINE.ToString("D");
                        // Export means the cargo leaves Ukraine for another country; IsSmgsCountry
                        // then splits it into export_sng or export_3rd_countries. Import mirrors
                        // this on the departure country.
                        if (cons.CARGO_INFO.country_from == nUZ && cons.CARGO_INFO.country_to != nUZ)
                        {
                            if (CONSIGNMENT.IsSmgsCountry(cons.CARGO_INFO.country_to)) return CONSIGNMENT.TransType.export_sng;
                            return CONSIGNMENT.TransType.export_3rd_countries;
                        }
                        if (cons.CARGO_INFO.country_to == nUZ && cons.CARGO_INFO.country_from != nUZ)
                        {
                            if (CONSIGNMENT.IsSmgsCountry(cons.CARGO_INFO.country_from)) return CONSIGNMENT.TransType.import_sng;
                            return CONSIGNMENT.TransType.import_3rd_countries;
                        }
                    }
                    return CONSIGNMENT.TransType.inner;
                }

                // With different railways at the two ends: non-UZ to non-UZ is transit, non-UZ to
                // UZ is import_sng, and any route departing on UZ is export_sng. Countries are not
                // consulted in this branch.
                if (star.rw_from != CONSIGNMENT.RAILWAY.UZ.ToString("D"))
                {
                    if (star.rw_to != CONSIGNMENT.RAILWAY.UZ.ToString("D")) return CONSIGNMENT.TransType.transit;
                    return CONSIGNMENT.TransType.import_sng;
                }
                else return CONSIGNMENT.TransType.export_sng;
            }
            return CONSIGNMENT.TransType.inner;
        }

        /// <summary>
        /// Joins the carry_sch values whose pr_sch matches the requested kind, in list order, with
        /// commas: two matching schemas "A" and "B" give "A,B". It returns "" when none match and
        /// null when the list is null or empty.
        /// </summary>
        private string OTPRSchema2ConsignmentSchema(List<OTPR_SCHEMA_v1_8> otpr_schemas, bool is_manual)
        {
            if (otpr_schemas == null || otpr_schemas.Count == 0) return null;
            string result = "";
            string needSchemaProp = is_manual ? OTPR_SCHEMA_v1_8.KIND_PR_SHC.MANUAL.ToString("D") : OTPR_SCHEMA_v1_8.KIND_PR_SHC.AUMOMATIC.ToString("D");
            foreach (OTPR_SCHEMA_v1_8 schema in otpr_schemas)
            {
                if (needSchemaProp != schema.pr_sch) continue;
                if (result.Length > 0) result += ",";
                result += schema.carry_sch;
            }
            return result;
        }

        /// <summary>
        /// Both outputs start as null and are filled only from clients whose type matches SENDER or
        /// RECEPIENT; other client types are ignored.
        /// </summary>
        private void ConvertClients(List<OTPR_CLIENT_v1_8> otpr_clients, out CONS_SENDER cons_sender, out List<CONS_RECIPIENT> cons_recipients)
        {
            cons_sender = null;
            cons_recipients = null;

            if (otpr_clients == null) return;
            foreach (OTPR_CLIENT_v1_8 otpr_client in otpr_clients)
            {
                // Each sender client builds a new CONS_SENDER, so with several senders the last
                // one wins. representative_pib is copied to fio only for the sender.
                if (otpr_client.type == OTPR_CLIENT_TYPE.SENDER.ToString("D"))
                {
                    cons_sender = new CONS_SENDER();
                    cons_sender.code = otpr_client.kod;
                    cons_sender.carrier_code = otpr_client.carrier_kod;
                    cons_sender.carrier_name = otpr_client.carrier_name;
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
                    cons_sender.business_unit_num = otpr_client.business_unit_num;
                    cons_sender.city = otpr_client.city;
                    cons_sender.fio = otpr_client.representative_pib;
                    cons_sender.LOC = OTPR_ClientLoc2CONS_Loc(otpr_client.CLIENT_LOC);
                }
                else if (otpr_client.type == OTPR_CLIENT_TYPE.RECEPIENT.ToString("D"))
                {
                    // Each recipient client yields two identical recipients, one marked
                    // BY_DEPARTURE and one BY_ARRIVAL. Because the list is recreated here, only
                    // the last recipient client in the input survives.
                    CONS_RECIPIENT r1 = new CONS_RECIPIENT();
                    r1.direction = CONS_CLIENT.DIRECTION.BY_DEPARTURE.ToString("D");
                    r1.code = otpr_client.kod;
                    r1.carrier_code = otpr_client.carrier_kod;
                    r1.carrier_name = otpr_client.carrier_name;
                    r1.name = otpr_client.name;
                    r1.adress = otpr_client.adress;
                    r1.edrpou = otpr_client.okpo;
                    r1.email = otpr_client.email;
                    r1.fax = otpr_client.fax;
                    r1.mfo = otpr_client.mfo;
                    r1.phone = otpr_client.phone;
                    r1.nds_pay_code = otpr_client.nds_pay_code;
                    r1.account_no = otpr_client.account;
                    r1.bank = otpr_client.bank;
                    r1.business_unit_num = otpr_client.business_unit_num;
                    r1.city = otpr_client.city;
                    r1.LOC = OTPR_ClientLoc2CONS_Loc(otpr_client.CLIENT_LOC);

                    cons_recipients = new List<CONS_RECIPIENT>();
                    cons_recipients.Add(r1);

                    CONS_RECIPIENT r2 = new CONS_RECIPIENT();
                    r2.direction = CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D");
                    r2.code = otpr_client.kod;
                    r2.carrier_code = otpr_client.carrier_kod;
                    r2.carrier_name = otpr_client.carrier_name;
                    r2.name = otpr_client.name;
                    r2.adress = otpr_client.adress;
                    r2.edrpou = otpr_client.okpo;
                    r2.email = otpr_client.email;
                    r2.fax = otpr_client.fax;
                    r2.mfo = otpr_client.mfo;
                    r2.phone = otpr_client.phone;
                    r2.nds_pay_code = otpr_client.nds_pay_code;
                    r2.account_no = otpr_client.account;
                    r2.bank = otpr_client.bank;
                    r2.business_unit_num = otpr_client.business_unit_num;
                    r2.city = otpr_client.city;
                    r2.LOC = OTPR_ClientLoc2CONS_Loc(otpr_client.CLIENT_LOC);

                    cons_recipients.Add(r2);
                }
            }
        }

        /// <summary>
        /// Copies lang, name and address for each localization; null for null or empty input.
        /// </summary>
        private List<CONS_CLIENT_LOC> OTPR_ClientLoc2CONS_Loc(List<OTPR_CLIENT_LOC_v1_8> otpr_locs)
        {
            if (otpr_locs == null || otpr_locs.Count == 0) return null;
            List<CONS_CLIENT_LOC> cons_locs = new List<CONS_CLIENT_LOC>();
            foreach (OTPR_CLIENT_LOC_v1_8 otpr_loc in otpr_locs)
            {
                CONS_CLIENT_LOC cc_loc = new CONS_CLIENT_LOC();
                cc_loc.lang = otpr_loc.lang;
                cc_loc.name = otpr_loc.name;
                cc_loc.adress = otpr_loc.adress;
                cons_locs.Add(cc_loc);
            }
            return cons_locs;
        }

        /// <summary>
        /// Builds one payer per entry. direction is set only for the three recognised payer types;
        /// any other type leaves it null while the rest of the fields are still copied.
        /// </summary>
        private List<CONS_PAYER> ConvertPayers(List<OTPR_PL_v1_8> otpr_payers)
        {
            if (otpr_payers == null || otpr_payers.Count == 0) return null;
            List<CONS_PAYER> result = new List<CONS_PAYER>();
            if (otpr_payers != null)
            {
                foreach (OTPR_PL_v1_8 otpr_payer in otpr_payers)
                {
                    CONS_PAYER cons_payer = new CONS_PAYER();
                    if (otpr_payer.type == OTPR_PL_v1_8.TYPE.DEPARTURE_PAYER.ToString("D")
                        || otpr_payer.type == OTPR_PL_v1_8.TYPE.ARRIVAL_PAYER.ToString("D")
                        || otpr_payer.type == OTPR_PL_v1_8.TYPE.ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ.ToString("D"))
                    {
                        cons_payer.direction = otpr_payer.type;
                    }
                    cons_payer.carrier_code = otpr_payer.carrier_kod;
                    cons_payer.carrier_name = otpr_payer.carrier_name;
                    cons_payer.code = otpr_payer.kod_plat;
                    cons_payer.currency = otpr_payer.currency;
                    cons_payer.date_carrier_dog = otpr_payer.date_carrier_dog;
                    cons_payer.subcode = otpr_payer.podkod_exp;
                    cons_payer.name = otpr_payer.name_plat;
                    cons_payer.num_carrier_dog = otpr_payer.num_carrier_dog;
                    cons_payer.rw_id = otpr_payer.kod_adm;
                    cons_payer.sector_num = otpr_payer.sector_num;

                    // Localization is attached only when it has entries, so an empty source list
                    // stays null rather than becoming an empty list.
                    if (otpr_payer.LOCALIZATION != null && otpr_payer.LOCALIZATION.Count > 0)
                    {
                        cons_payer.LOCALIZATION = new List<CONS_PAYER_LOC>();
                        foreach (OTPR_PL_LOC_v1_8 otpr_payer_loc in otpr_payer.LOCALIZATION)
                        {
                            CONS_PAYER_LOC cons_payer_loc = new CONS_PAYER_LOC();
                            cons_payer_loc.lang = otpr_payer_loc.lang;
                            cons_payer_loc.adress = otpr_payer_loc.adress;
                            cons_payer_loc.name = otpr_payer_loc.name;
                            cons_payer.LOCALIZATION.Add(cons_payer_loc);
                        }
                    }

                    result.Add(cons_payer);
                }
            }
            if (result.Count == 0) return null;
            return result;
        }

        /// <summary>
        /// Converts wagons through Wagon2ConsWagon, which does no act matching, payments, reload or
        /// PAC fallback; null for null or empty input.
        /// </summary>
        private List<CONS_WAGON> WagonsFromCanonicalWagons(List<OTPR_WAGON_v1_8> otpr_wagons)
        {
            if (otpr_wagons == null || otpr_wagons.Count == 0) return null;
            List<CONS_WAGON> result = new List<CONS_WAGON>();
            foreach (OTPR_WAGON_v1_8 otpr_wagon in otpr_wagons)
            {
                CONS_WAGON wagon = Wagon2ConsWagon(otpr_wagon);
                result.Add(wagon);
            }
            return result;
        }

        /// <summary>
        /// Copies the basic wagon fields and seals. Under the "94" flag, rw_owner is taken from the
        /// last two characters of zd_kod.
        /// </summary>
        private CONS_WAGON Wagon2ConsWagon(OTPR_WAGON_v1_8 otpr_wagon)
        {
            CONS_WAGON wagon = new CONS_WAGON();

            wagon.wagon_num = otpr_wagon.nomer;
            wagon.code_firm_owner = otpr_wagon.kod_firm_owner;
            wagon.name_firm_owner = otpr_wagon.name_firm_owner;
            wagon.promoted_by = otpr_wagon.promoted_by;
            wagon.rw_owner = otpr_wagon.kod_adm;
            wagon.axis = otpr_wagon.kol_os;
            wagon.property = otpr_wagon.pr_sobst;
            wagon.use_as = otpr_wagon.use;
            wagon.cond_cnt = otpr_wagon.kol_conductor;
            wagon.size_overage_tools = otpr_wagon.negab_do;
            wagon.size_overage_ps = otpr_wagon.negab_rs;
            wagon.cg_old = otpr_wagon.etsng_old;
            wagon.gng_old = otpr_wagon.gng_old;
            wagon.rw_smgs_owner = otpr_wagon.zd_kod;

            if (ItIsSmgs2015) wagon.rw_owner = GetTwoLastChars(otpr_wagon.zd_kod);

            if (otpr_wagon.CARGOS != null && otpr_wagon.CARGOS.Count > 0)
            {
                wagon.CARGOS = new List<CONS_CARGO>();
                // The loop variable is typed as OTPR_COLLECT_V_v1_8, so each cargo entry is cast
                // to that subtype before LoadCargo copies the subtype fields. The wagon-level
                // negab_v is passed to every cargo.
                foreach (OTPR_COLLECT_V_v1_8 collect in otpr_wagon.CARGOS)
                {
                    wagon.CARGOS.Add(LoadCargo(collect, otpr_wagon.negab_v));
                }
            }

            wagon.SEALS = ConvertOtprZPUS2ConsZPUS(otpr_wagon.ZPUS);

            return wagon;
        }

        /// <summary>
        /// A wagon act names a non-empty wagon number and has a non-null nom_dved. FromOtprActs
        /// skips exactly these acts and WagonsFromOTPRWagons matches them to wagons.
        /// </summary>
        private bool IsWagonAct(OTPR_ACT_v1_8 act)
        {
            return act.vagon_nom != null && act.vagon_nom.Length > 0 && act.nom_dved != null;
        }

        /// <summary>
        /// Converts each wagon together with its wagon act. Afterwards, if the first cargo of the
        /// first wagon has no place count, it takes the PAC count instead.
        /// </summary>
        private List<CONS_WAGON> WagonsFromOTPRWagons(List<OTPR_WAGON_v1_8> otpr_wagons, List<OTPR_ACT_v1_8> otpr_acts, OTPR_PAC_v1_8 otpr_pac)
        {
            if (otpr_wagons == null || otpr_wagons.Count == 0) return null;
            List<CONS_WAGON> result = new List<CONS_WAGON>();
            foreach (OTPR_WAGON_v1_8 otpr_wagon in otpr_wagons)
            {
                OTPR_ACT_v1_8 specific_act = null;
                if (otpr_acts != null)
                {
                    // Only the first wagon act whose number equals the wagon's number is used;
                    // further acts for the same wagon are ignored.
                    foreach (OTPR_ACT_v1_8 act in otpr_acts)
                    {
                        if (!IsWagonAct(act)) continue;
                        if (act.vagon_nom != null && act.vagon_nom == otpr_wagon.nomer)
                        {
                            specific_act = act;
                            break;
                        }
                    }
                }
                CONS_WAGON cons_wagon = Wagon2OTPRWagon(otpr_wagon, specific_act);
                result.Add(cons_wagon);
            }
            // The PAC fallback touches only the first cargo of the first wagon. For example, with
            // PAC kol_pac "12" and that cargo's places null, places becomes "12"; a non-null
            // places is left unchanged.
            if (otpr_pac != null && result.Count > 0 && result[0].CARGOS != null && result[0].CARGOS.Count > 0 && result[0].CARGOS[0].places == null)
            {
                result[0].CARGOS[0].places = otpr_pac.kol_pac;
            }
            return result;
        }

        /// <summary>
        /// The full wagon conversion used by ConvertOtpr2Cons. It adds weights, the wagon kind via
        /// RodWagonDB, removal data from the matched act, cargo, seals, reload and per-wagon
        /// payments.
        /// </summary>
        private CONS_WAGON Wagon2OTPRWagon(OTPR_WAGON_v1_8 otpr_wagon, OTPR_ACT_v1_8 otpr_act)
        {
            CONS_WAGON wagon = new CONS_WAGON();
            wagon.wagon_num = otpr_wagon.nomer;
            wagon.code_firm_owner = otpr_wagon.kod_firm_owner;
            wagon.name_firm_owner = otpr_wagon.name_firm_owner;
            wagon.promoted_by = otpr_wagon.promoted_by;
            wagon.rw_owner = otpr_wagon.kod_adm;
            wagon.axis = otpr_wagon.kol_os;
            wagon.property = otpr_wagon.pr_sobst;
            wagon.use_as = otpr_wagon.use;
            wagon.cond_cnt = otpr_wagon.kol_conductor;
            wagon.size_overage_tools = otpr_wagon.negab_do;
            wagon.size_overage_ps = otpr_wagon.negab_rs;
            wagon.cg_old = otpr_wagon.etsng_old;
            wagon.gng_old = otpr_wagon.gng_old;
            wagon.is_removed = otpr_wagon.is_removed;
            wagon.change = otpr_wagon.pr_zam;
            wagon.remove_weight = otpr_wagon.remove_weight;
            wagon.roller_weight = otpr_wagon.roller_weight;
            wagon.rod = RodWagonDB.OtprRod2Cons(otpr_wagon.rod_vag);
            wagon.max_weight = otpr_wagon.gruzp;
            wagon.calc_weight = otpr_wagon.calc_weight;
            wagon.tare = otpr_wagon.ves_tary_arc;
            wagon.u_tare = otpr_wagon.u_tara;
            wagon.tank_type = otpr_wagon.usl_tip;
            wagon.rw_smgs_owner = otpr_wagon.zd_kod;

            if (ItIsSmgs2015) wagon.rw_owner = GetTwoLastChars(otpr_wagon.zd_kod);

            // tool_weight is set only when the TOOLS section exists.
            if (otpr_wagon.TOOLS != null) wagon.tool_weight = otpr_wagon.TOOLS.ves_tools;
            if (otpr_act != null)
            {
                // Act data is copied only for a wagon whose is_removed is "1". A matched act on a
                // wagon that is not removed is therefore absent from the output, since
                // FromOtprActs also skipped it.
                if (wagon.is_removed == "1")
                {
                    wagon.ser = otpr_act.ser_dved;
                    wagon.num = otpr_act.nom_dved;
                    wagon.act_num = otpr_act.nom_akt;
                    wagon.act_date = otpr_act.date_akt;
                    wagon.esr = otpr_act.stn_akt;
                    wagon.cut_stn_name = otpr_act.stn_name_akt;
                    wagon.cut_stn_rw = otpr_act.admin_akt;
                    wagon.carrier_kod = otpr_act.carrier_kod;
                    wagon.carrier_name = otpr_act.carrier_name;
                    wagon.cut_rw_smgs = otpr_act.zd_kod;

                    // Under the "94" flag, the cut station's railway comes from the last two
                    // characters of the act's zd_kod instead of admin_akt.
                    if (ItIsSmgs2015) wagon.cut_stn_rw = GetTwoLastChars(otpr_act.zd_kod);

                    wagon.act_reason = otpr_act.prichina_akt;
                    wagon.cut_date = otpr_act.date_dved;
                }
            }

            if (otpr_wagon.CARGOS != null && otpr_wagon.CARGOS.Count > 0)
            {
                wagon.CARGOS = new List<CONS_CARGO>();
                // Entries are taken as the base type here; LoadCargo copies the extra fields only
                // when an entry is the V subtype.
                foreach (OTPR_COLLECT_v1_8 collect in otpr_wagon.CARGOS)
                {
                    wagon.CARGOS.Add(LoadCargo(collect, otpr_wagon.negab_v));
                }
            }

            wagon.SEALS = ConvertOtprZPUS2ConsZPUS(otpr_wagon.ZPUS);
            wagon.RELOAD = OtprReload2Cons(otpr_wagon.PEREGR_V);
            wagon.PAYMENTS = OtprWagonPays2ConsWagonPays(otpr_wagon.PAYS);

            return wagon;
        }

        /// <summary>
        /// Maps each wagon charge through PaysDB and drops the ones with no mapping. currency and
        /// domain are fixed, and the method returns null when nothing maps.
        /// </summary>
        private List<CONS_PAYMENT> OtprWagonPays2ConsWagonPays(List<OTPR_PAY_V_v1_8> otpr_wagon_pays)
        {
            if (otpr_wagon_pays == null || otpr_wagon_pays.Count == 0) return null;
            List<CONS_PAYMENT> result = new List<CONS_PAYMENT>();
            foreach (OTPR_PAY_V_v1_8 otpr_pays in otpr_wagon_pays)
            {
                CONS_PAYMENT pay = PaysDB.OtprPay2ConsPay(otpr_pays.kod, otpr_pays.podkod);
                if (pay != null)
                {
                    pay.sum = OtprSum2ConsSum(otpr_pays.summa);
                    pay.currency = "980";
                    pay.domain = "0";
                    result.Add(pay);
                }
            }
            if (result.Count == 0) return null;
            return result;
        }

        /// <summary>
        /// Returns null when the reload section is absent; otherwise copies counts, station, wagon
        /// number and weight.
        /// </summary>
        private CONS_RELOAD OtprReload2Cons(OTPR_PEREGR_v1_8 otpr_peregr)
        {
            if (otpr_peregr == null) return null;
            CONS_RELOAD result = new CONS_RELOAD();

            result.devices_count = otpr_peregr.kol_devices;
            result.reload_pac_count = otpr_peregr.kol_pac;
            result.packet_count = otpr_peregr.kol_packet;
            result.stn = otpr_peregr.esr_per;
            result.wagon_num = otpr_peregr.nom_pereg;
            result.rw_weight = otpr_peregr.vesg;

            return result;
        }

        /// <summary>
        /// Overload for wagon seals; each element is used as OTPR_ZPU_v1_8. A null element becomes
        /// a null seal in the result.
        /// </summary>
        private List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<OTPR_ZPU_V_v1_8> otpr_zpu_list)
        {
            if (otpr_zpu_list == null || otpr_zpu_list.Count == 0) return null;
            List<CONS_SEAL> result = new List<CONS_SEAL>();
            foreach (OTPR_ZPU_v1_8 otpr_zpu in otpr_zpu_list)
            {
                result.Add(OtprZPU2ConsZPU(otpr_zpu));
            }
            return result;
        }

        /// <summary>
        /// Overload for container seals, working the same way as the wagon overload; null for null
        /// or empty input.
        /// </summary>
        private List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<OTPR_ZPU_K_v1_8> otpr_zpu_list)
        {
            if (otpr_zpu_list == null || otpr_zpu_list.Count == 0) return null;
            List<CONS_SEAL> result = new List<CONS_SEAL>();
            foreach (OTPR_ZPU_v1_8 otpr_zpu in otpr_zpu_list)
            {
                result.Add(OtprZPU2ConsZPU(otpr_zpu));
            }
            return result;
        }

        /// <summary>
        /// Copies one seal, with esr_zpu becoming stn and nom_zpu becoming check_sign; a null input
        /// gives null.
        /// </summary>
        private CONS_SEAL OtprZPU2ConsZPU(OTPR_ZPU_v1_8 otpr_zpu)
        {
            if (otpr_zpu == null) return null;
            CONS_SEAL cons_zpu = new CONS_SEAL();
            cons_zpu.zpu_id = otpr_zpu.zpu;
            cons_zpu.stn = otpr_zpu.esr_zpu;
            cons_zpu.check_sign = otpr_zpu.nom_zpu;
            cons_zpu.owner_zpu = otpr_zpu.sobst_zpu;
            cons_zpu.rw_smgs = otpr_zpu.zd_kod;
            return cons_zpu;
        }

        /// <summary>
        /// One container per entry in order; null for null or empty input.
        /// </summary>
        private List<CONS_CONTAINER> ContainersFromOTPRContainers(List<OTPR_CONTAINER_v1_8> otpr_containers)
        {
            if (otpr_containers == null || otpr_containers.Count == 0) return null;
            List<CONS_CONTAINER> result = new List<CONS_CONTAINER>();

            foreach (OTPR_CONTAINER_v1_8 container in otpr_containers)
            {
                result.Add(Containter2ConsContainer(container));
            }

            return result;
        }

        /// <summary>
        /// Copies the container fields, recodes ownership through GetConsContainerProperty, and
        /// converts cargo, seals and per-container payments.
        /// </summary>
        private CONS_CONTAINER Containter2ConsContainer(OTPR_CONTAINER_v1_8 container)
        {
            CONS_CONTAINER result = new CONS_CONTAINER();

            result.cont_num = container.nom_cont;
            result.wagon_num = container.nom_vag;
            result.max_weight = container.gruzp;
            result.rw_owner = container.kod_adm;
            result.size_type_code = container.kod_tiporazmer;
            result.feature = container.prizn;
            result.size_type = container.tiporazmer;
            result.tare = container.ves_tary_arc;
            result.cim_size_type = container.cim_size_type;
            result.info = container.info_cont;
            result.property = GetConsContainerProperty(container.pr_sobst, container.prizn);

            if (container.CARGOS != null && container.CARGOS.Count > 0)
            {
                result.CARGOS = new List<CONS_CARGO>();
                foreach (OTPR_COLLECT_v1_8 collect in container.CARGOS)
                {
                    // Container cargo has no wagon-level oversize value, so LoadCargo receives
                    // null for it.
                    result.CARGOS.Add(LoadCargo(collect, null));
                }
            }

            result.SEALS = ConvertOtprZPUS2ConsZPUS(container.ZPUS);
            result.PAYMENTS = OtprContainerPays2ConsContainerPays(container.PAYS);

            return result;
        }

        /// <summary>
        /// Recodes pr_sobst: "1" becomes "2", "2" and "4" become "1", "3" and "5" become "0". Any
        /// other value, including null, is returned unchanged.
        /// </summary>
        private string GetConsContainerProperty(string pr_sobst, string prizn)
        {
            if (pr_sobst == "1")
            {
                return "2";
            }
            if (pr_sobst == "2")
            {
                return "1";
            }
            if (pr_sobst == "4")
            {
                return "1";
            }
            if (pr_sobst == "3" ||
                pr_sobst == "5")
            {
                return "0";
            }
            return pr_sobst;
        }

        /// <summary>
        /// Maps container charges as the wagon version does, with fixed currency and domain. When
        /// entries exist but none maps, it returns an empty list rather than null.
        /// </summary>
        private List<CONS_PAYMENT> OtprContainerPays2ConsContainerPays(List<OTPR_PAY_K_v1_8> otpr_cont_pays)
        {
            if (otpr_cont_pays == null || otpr_cont_pays.Count == 0) return null;
            List<CONS_PAYMENT> result = new List<CONS_PAYMENT>();
            foreach (OTPR_PAY_K_v1_8 otpr_pay in otpr_cont_pays)
            {
                CONS_PAYMENT pay = PaysDB.OtprPay2ConsPay(otpr_pay.kod, otpr_pay.podkod);
                if (pay != null)
                {
                    pay.sum = OtprSum2ConsSum(otpr_pay.summa);
                    pay.currency = "980";
                    pay.domain = "0";
                    result.Add(pay);
                }
            }
            return result;
        }

        /// <summary>
        /// Copies the common cargo fields from either cargo type. negab_v is the wagon-level
        /// oversize value and is null for container cargo.
        /// </summary>
        private CONS_CARGO LoadCargo(OTPR_COLLECT_v1_8 collect, string negab_v)
        {
            CONS_CARGO cons_cargo = new CONS_CARGO();
            cons_cargo.size_overage_cargo = negab_v;
            cons_cargo.cg_id = collect.kod_etsng;
            cons_cargo.cg_name = collect.name_etsng;
            cons_cargo.gng_id = collect.kod_gng;
            cons_cargo.gng_name = collect.name_gng;
            cons_cargo.dang_cls = collect.danger;
            cons_cargo.danger_signs = collect.danger_signs;
            cons_cargo.danger_sng = collect.danger_sng;
            cons_cargo.danger_sng_name = collect.danger_sng_name;
            cons_cargo.dang_subcls = collect.p_danger;
            cons_cargo.un_code = collect.nom_oon;
            cons_cargo.crash_card = collect.nom_card;
            cons_cargo.insur_cont = collect.nom_polis;
            cons_cargo.insur_date = collect.date_strah_dog;
            cons_cargo.insur_code = collect.strah_komp;
            cons_cargo.insur_name = collect.name_komp;
            cons_cargo.nhm_id = collect.nhm_id;
            cons_cargo.places = collect.kol_pac;
            cons_cargo.packet_count = collect.kol_packet;
            cons_cargo.pack_id = collect.pac;
            cons_cargo.danger_pack_group = collect.packing_group;
            cons_cargo.send_weight = collect.vesg;
            cons_cargo.attached_card_sign = collect.pr_attached_card;
            cons_cargo.danger_code = collect.danger_kod;
            cons_cargo.danger_text = collect.danger_text;
            cons_cargo.devices_count = collect.kol_devices;
            cons_cargo.packet_sign= collect.pr_packet;

            // Only V-subtype entries, which come from wagons, carry ballast, density, tank level
            // and the other wagon-specific values.
            if (collect is OTPR_COLLECT_V_v1_8)
            {
                OTPR_COLLECT_V_v1_8 collect_v = collect as OTPR_COLLECT_V_v1_8;
                cons_cargo.ballast = collect_v.ballast;
                cons_cargo.density = collect_v.density;
                cons_cargo.density20deg = collect_v.density20deg;
                cons_cargo.mark_gr = collect_v.mark_gr;
                cons_cargo.metod_gr = collect_v.metod_gr;
                cons_cargo.negab_gr = collect_v.negab_gr;
                cons_cargo.nomer_gr = collect_v.nomer_gr;
                cons_cargo.sing_gr = collect_v.sing_gr;
                cons_cargo.tank_level = collect_v.tank_level;
                cons_cargo.temperature = collect_v.temp;
                cons_cargo.waterlevel = collect_v.waterlevel;
                cons_cargo.weight_place_br_gr = collect_v.weight_place_br_gr;
                cons_cargo.weight_place_net_gr = collect_v.weight_place_net_gr;
                cons_cargo.zvvt_num = collect_v.zvvt_num;
            }

            return cons_cargo;
        }

        /// <summary>
        /// Copies number, column and text for each stamp; null for null or empty input.
        /// </summary>
        private List<CONS_SHTEMPEL> OtprShtempels2Cons(List<OTPR_SHTEMPEL_v1_8> otpr_shtempels)
        {
            if (otpr_shtempels == null || otpr_shtempels.Count == 0) return null;
            List<CONS_SHTEMPEL> result = new List<CONS_SHTEMPEL>();
            foreach (OTPR_SHTEMPEL_v1_8 shempel in otpr_shtempels)
            {
                CONS_SHTEMPEL cons_shempel = new CONS_SHTEMPEL();
                cons_shempel.cod = shempel.nom_sht;
                cons_shempel.column_num = shempel.column_num;
                cons_shempel.info = shempel.info_sht;
                result.Add(cons_shempel);
            }
            return result;
        }

        /// <summary>
        /// Fills document-level text fields, CARGO_INFO text, the accumulation station of the last
        /// route and a cashier name. It returns without changes when the text section is null.
        /// </summary>
        private void OtprText2Cons(OTPR_TEXT_v1_8 otpr_text, CONSIGNMENT cons)
        {
            if (otpr_text == null) return;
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

            CONS_CARGO_INFO cci = cons.CARGO_INFO;
            // CARGO_INFO is reused when it already exists and created otherwise, so this method
            // works even if it is called before the cargo info is set up.
            if (cci == null) cci = cons.CARGO_INFO = new CONS_CARGO_INFO();
            cci.sender_note = otpr_text.sender_note;
            cci.signs = otpr_text.sing;
            cci.rw_mark = otpr_text.rw_mark;
            cci.nums = otpr_text.nom_gr;
            cci.cg_info = otpr_text.name_gr;
            cci.marks = otpr_text.marks_gr;
            cci.mount_chapter = otpr_text.mount_chapter;
            cci.mount_para = otpr_text.mount_para;
            cci.loader_position = otpr_text.loader_position;
            cci.loader_fio = otpr_text.loader_fio;
            cci.outside_payer_code = otpr_text.outside_payer_code;
            cci.outside_payer_name = otpr_text.outside_payer_name;

            // stn_accum goes to the last FROM_TO entry, which is the route built from OTPRDP when
            // one was appended. That is why route conversion must run first.
            if (cons.FROM_TO != null && cons.FROM_TO.Count > 0)
            {
                cons.FROM_TO[cons.FROM_TO.Count - 1].stn_accum = otpr_text.stn_accum;
            }

            // The cashier returned by GetCashier for "0" is reused if present; otherwise a new one
            // is added. Either way its direction is "0" and its last name is name_tov.
            if (otpr_text.name_tov != null)
            {
                CONS_CASHIER cashier = cons.GetCashier("0");
                if (cashier == null)
                {
                    cashier = new CONS_CASHIER();
                    if (cons.CASHIERS == null) cons.CASHIERS = new List<CONS_CASHIER>();
                    cons.CASHIERS.Add(cashier);
                }

                cashier.direction = "0";
                cashier.last_name = otpr_text.name_tov;
            }
        }

        /// <summary>
        /// Copies the recipient's address, passport and warrant fields, and takes the name from the
        /// first recipient client's representative. It returns null when the result is empty.
        /// </summary>
        private CONS_CARGO_RECIPIENT Otpr2CargoRecipient(OTPR_v1_8 otpr)
        {
            CONS_CARGO_RECIPIENT result = new CONS_CARGO_RECIPIENT();
            result.city = otpr.city;
            result.house = otpr.house;
            result.street = otpr.street;
            result.apartment = otpr.apartam;
            result.passp_ser = otpr.ser_passp;
            result.passp_num = otpr.nom_passp;
            result.warrant_num = otpr.nom_dover;
            result.warrant_date = otpr.date_dover;
            result.deliv_note = otpr.deliv_note;
            result.use_recipient_warrant = otpr.use_recipient_warrant;

            var client = GetClient(otpr, OTPR_CLIENT_TYPE.RECEPIENT);
            if (client != null)
            {
                result.name = client.representative_pib;
            }

            if (result.IsEmpty()) return null;
            return result;
        }

        /// <summary>
        /// Returns the first client whose type equals the enum's numeric string, or null when there
        /// is none or CLIENTS is null.
        /// </summary>
        private OTPR_CLIENT_v1_8 GetClient(OTPR_v1_8 otpr, OTPR_CLIENT_TYPE type)
        {
            if (otpr.CLIENTS == null) return null;
            foreach (var client in otpr.CLIENTS)
            {
                if(client.type == type.ToString("D")) return client;
            }
            return null;
        }

        /// <summary>
        /// Returns null when the section is absent or empty; otherwise it is a straight
        /// field-for-field copy.
        /// </summary>
        private CONS_CIM_INFO OtprCimInfo2Cons(OTPR_CIM_INFO_v1_8 otpr_cim_info)
        {
            if (otpr_cim_info == null || otpr_cim_info.IsEmpty()) return null;
            CONS_CIM_INFO cons_cim_info = new CONS_CIM_INFO();
            cons_cim_info.arr_agent_code_1 = otpr_cim_info.arr_agent_code_1;
            cons_cim_info.arr_agent_code_2 = otpr_cim_info.arr_agent_code_2;
            cons_cim_info.arr_agent_code_3 = otpr_cim_info.arr_agent_code_3;
            cons_cim_info.arr_agent_code_4 = otpr_cim_info.arr_agent_code_4;
            cons_cim_info.custom_stn_code = otpr_cim_info.custom_stn_code;
            cons_cim_info.custom_stn_name = otpr_cim_info.custom_stn_name;
            cons_cim_info.custom_stn_name_de = otpr_cim_info.custom_stn_name_de;
            cons_cim_info.cuv = otpr_cim_info.cuv;
            cons_cim_info.dep_agent_code_1 = otpr_cim_info.dep_agent_code_1;
            cons_cim_info.dep_agent_code_2 = otpr_cim_info.dep_agent_code_2;
            cons_cim_info.dep_agent_code_3 = otpr_cim_info.dep_agent_code_3;
            cons_cim_info.dep_agent_code_4 = otpr_cim_info.dep_agent_code_4;
            cons_cim_info.extraordinarily = otpr_cim_info.extraordinarily;
            cons_cim_info.fr_fracht_max = otpr_cim_info.fr_fracht_max;
            cons_cim_info.fr_fracht_sum = otpr_cim_info.fr_fracht_sum;
            cons_cim_info.incoterms_code = otpr_cim_info.incoterms_code;
            cons_cim_info.incoterms_station = otpr_cim_info.incoterms_station;
            cons_cim_info.interest_currency = otpr_cim_info.interest_currency;
            cons_cim_info.interest_value = otpr_cim_info.interest_value;
            cons_cim_info.nonexpert_system = otpr_cim_info.nonexpert_system;
            cons_cim_info.others_agents = otpr_cim_info.others_agents;
            cons_cim_info.payment = otpr_cim_info.payment;
            cons_cim_info.payment_bill_date = otpr_cim_info.payment_bill_date;
            cons_cim_info.payment_bill_num = otpr_cim_info.payment_bill_num;
            cons_cim_info.payment_currency = otpr_cim_info.payment_currency;
            cons_cim_info.place_date_from = otpr_cim_info.place_date_from;
            cons_cim_info.place_from = otpr_cim_info.place_from;
            cons_cim_info.place_name_from = otpr_cim_info.place_name_from;
            cons_cim_info.place_name_from_de = otpr_cim_info.place_name_from_de;
            cons_cim_info.place_name_to = otpr_cim_info.place_name_to;
            cons_cim_info.place_rw_from = otpr_cim_info.place_rw_from;
            cons_cim_info.place_to = otpr_cim_info.place_to;
            cons_cim_info.place_transhipment_name = otpr_cim_info.place_transhipment_name;
            cons_cim_info.place_transhipment_name_de = otpr_cim_info.place_transhipment_name_de;
            cons_cim_info.place_transhipment_rw = otpr_cim_info.place_transhipment_rw;
            cons_cim_info.place_transhipment_stn = otpr_cim_info.place_transhipment_stn;
            cons_cim_info.primary_agent = otpr_cim_info.primary_agent;
            cons_cim_info.responsible_person = otpr_cim_info.responsible_person;
            cons_cim_info.route_info = otpr_cim_info.route_info;
            cons_cim_info.sender_note = otpr_cim_info.sender_note;
            cons_cim_info.weight_name_de = otpr_cim_info.weight_name_de;

            return cons_cim_info;
        }

        /// <summary>
        /// Returns the last two characters, so "12345" gives "45". Strings of length two or less
        /// are returned whole, and null stays null.
        /// </summary>
        private string GetTwoLastChars(string s)
        {
            if (s == null) return null;
            if (s.Length <= 2) return s;
            return s.Substring(s.Length - 2, 2);
        }
    }
}
