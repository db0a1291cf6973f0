/*
 * Maps an OTPR_v1_7 document into a CONSIGNMENT object. ConvertOtpr2Cons is the entry point. It
 * copies the header fields, then calls the helper mappers for routes, text, payments, clients,
 * payers, wagons, containers and the other sub-lists, and finally derives the category, transport
 * type and mounting station. Most helpers return null for null or empty input, so absent sections
 * stay null rather than becoming empty lists. The ItIsSmgs2015 flag is set at the start of every
 * conversion and read by the route, joint, wagon and cut-act mappers. The order of steps matters,
 * because several later steps read or update values that earlier steps create.
 */
using System;
using System.Collections.Generic;
using LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    class QualeNixDoc2Consignment_v1_7
    {
        /// <summary>
        /// Per-conversion switch held in m_smgs2015. When true, the railway ids on routes, joints,
        /// wagons and cut acts are replaced by the last two characters of the matching zd_ code.
        /// ConvertOtpr2Cons sets it on every call, so helpers that read it give a meaningful result
        /// only when called from inside that method.
        /// </summary>
        private bool ItIsSmgs2015
        {
            get { return m_smgs2015; }
            set { m_smgs2015 = value; }
        }

        /// <summary>
        /// Builds a new CONSIGNMENT from otpr and returns it. The helper calls below depend on each
        /// other, so their order is fixed. Routes are built before stn_mount and trans_type are
        /// derived. PAY_INFO exists before OtprPayments2Cons reads its pay_type. The payments from
        /// sum_deliv and osum exist before OtprPayments2Cons looks up the departure "556" entry.
        /// CARGO_INFO exists before OtprText2Cons fills it, and it is pruned only after all writers
        /// have run.
        /// </summary>
        internal CONSIGNMENT ConvertOtpr2Cons(OTPR_v1_7 otpr)
        {
            // Must be set first, because FromOtprRoute, CreateJointFromOtprJoint and both wagon
            // mappers read the flag while the later steps run. Any kod_doc other than "94",
            // including null, gives false.
            ItIsSmgs2015 = otpr.kod_doc != null && otpr.kod_doc == "94";
            CONSIGNMENT cons = new CONSIGNMENT();
            cons.set_time = otpr.date_otpr;
            cons.arrival_time = otpr.date_pr;
            cons.arrival_book = otpr.nom_book_pr;
            cons.delivery_time = otpr.srok_end;
            cons.message_time = otpr.date_grpol;
            cons.credit_time = otpr.date_vid;
            cons.finish_time = otpr.date_finish;
            cons.num = otpr.nom_doc;
            cons.seria = otpr.ser_doc;
            if (otpr.OTPRDP != null)
            {
                // These values are provisional. OtprRoute2ConsRoute, which runs later, overwrites
                // seria_old and num_old with PEREADR_INFO values when any route carries them.
                cons.num_old = otpr.OTPRDP.nom_osn_doc;
                cons.seria_old = otpr.OTPRDP.ser_osn_doc;
            }
            cons.docset_id = otpr.kod_doc;
            cons.doc_lang = otpr.doc_lang;
            cons.locom = otpr.pr_locom;
            // Speed translation is delegated to a static helper of Consignment2QualeNixDoc_v1_9
            // rather than done here.
            cons.speed = Consignment2QualeNixDoc_v1_9.OTPRSpeed2ConsingnmentSpeed(otpr.speed);
            cons.plan_num = otpr.nom_plan;
            cons.plan_date = otpr.date_plan;
            cons.trans_kind = otpr.rab_esr;
            cons.arrival_trans_kind = otpr.rab_esr_pr;
            cons.route_num = otpr.nom_marsh_grot;
            // DetectCategory returns a nullable enum. ToString("D") gives its numeric value as a
            // string, and the null-conditional operator leaves category null when no category was
            // detected.
            cons.category = ((CONSIGNMENT.Category?)DetectCategory(otpr))?.ToString("D");
            cons.kod_marsh_grot = otpr.kod_marsh_grot;
            cons.esr_rz_marsh_grot = otpr.esr_rz_marsh_grot;
            cons.use_sender_warrant = otpr.use_sender_warrant;
            cons.vmd_customs_num = otpr.vmd_nom_custom;
            cons.vmd_num = otpr.vmd_nom_declar;
            cons.vmd_year = otpr.vmd_year_declar;
            cons.customs_reg_date = otpr.vmd_date_declar;
            // sum_deliv becomes an ARRIVAL payment with code "556". Div100 turns the integer text
            // into a decimal string, for example "12345" becomes "123.45". An empty sum_deliv
            // still adds a payment, but with a null sum.
            if (otpr.sum_deliv != null)
            {
                if (cons.PAYMENTS == null)
                {
                    cons.PAYMENTS = new System.Collections.Generic.List<CONS_PAYMENT>();
                }
                cons.PAYMENTS.Add(new CONS_PAYMENT("556", CONS_PAYMENT.DIRECTION.ARRIVAL, Div100(otpr.sum_deliv), "980"));
            }
            // osum becomes the DEPARTURE "556" payment. OtprPayments2Cons later finds this entry
            // and can replace its sum with the sum of a departure "555" payment.
            if (otpr.osum != null)
            {
                if (cons.PAYMENTS == null)
                {
                    cons.PAYMENTS = new System.Collections.Generic.List<CONS_PAYMENT>();
                }
                cons.PAYMENTS.Add(new CONS_PAYMENT("556", CONS_PAYMENT.DIRECTION.DEPARTURE, Div100(otpr.osum), "980"));
            }
            // CARGO_INFO is always created here so that OtprText2Cons and the PAC copy can fill
            // it. It is set back to null near the end if nothing ended up in it.
            cons.CARGO_INFO = new CONS_CARGO_INFO();
            cons.CARGO_INFO.guard = otpr.pr_vohr;
            cons.CARGO_INFO.freeze = otpr.freeze;
            cons.CARGO_INFO.loader = otpr.loader;
            cons.CARGO_INFO.method = otpr.metod;
            cons.CARGO_INFO.measure_equip_num = otpr.measure_equip_num;
            cons.CARGO_INFO.country_from = otpr.country_otpr;
            cons.CARGO_INFO.country_to = otpr.country_nazn;
            if (otpr.PAC != null)
            {
                cons.CARGO_INFO.place_brutto = otpr.PAC.weight_place_br;
                cons.CARGO_INFO.place_netto = otpr.PAC.weight_place_net;
            }


            // Must run before DetectStnMount and DetectTransType, which read FROM_TO. It also
            // overwrites seria_old and num_old set above when a route has PEREADR_INFO.
            cons = OtprRoute2ConsRoute(otpr, cons);
            OtprText2Cons(otpr.TEXT, cons);
            ReissueInfo2Cons(otpr.REISSUE_INFO, ref cons);

            // Acts tied to a wagon are left out here. WagonsFromOTPRWagons attaches them to their
            // wagons instead.
            cons.ACTS = FromOtprActs(otpr.ACTS);
            cons.CARRIERS = FromOtprCarriers(otpr.CARRIERS);
            // PAY_INFO is assigned before OtprPayments2Cons runs, so its pay_type can decide the
            // money_type of hand-mode payments.
            cons.PAY_INFO = Otpr2ConsPayInfo(otpr);
            // Fills SENDER and RECIPIENT directly through out parameters. Both become null when
            // CLIENTS is null.
            ConvertClients(otpr.CLIENTS, out cons.SENDER, out cons.RECIPIENT);
            cons.PAYERS = ConvertPayers(otpr.PAYERS);

            // Adds the per-payer payments to cons and may rewrite the sum of the departure "556"
            // entry created from osum, so it must follow the osum step above.
            cons = OtprPayments2Cons(otpr.PAYERS, cons);
            cons.FRONTIER_MARKS = FromOtprFrontier_marks(otpr.FRONTIER_MARKS);
            cons.PASS_MARKS = FromOtprPass_marks(otpr.PASS_MARKS);
            cons.PROLONGATIONS = FromOtprProlongations(otpr.PROLONGATIONS);
            cons.RW_STATMENTS = OtprRWStatments2Cons(otpr.RW_STATMENTS);
            cons.SENDER_DOCS = OtprSenderDocs2Cons(otpr.SENDER_DOCS);
            cons.SENDER_STATEMENTS = OtprSenderStatments2Cons(otpr.SENDER_STATMENTS);
            // ACTS and PAC are passed along so that removed wagons get their cut-act data and the
            // first cargo can get its place count.
            cons.WAGONS = WagonsFromOTPRWagons(otpr.WAGONS, otpr.ACTS, otpr.PAC);
            cons.CONTAINERS = ContainersFromOTPRContainers(otpr.CONTAINERS);
            cons.SPECIAL_CONDS = OtprSpecialCond2Cons(otpr.SPEC_CONDS);
            cons.COMMERCIAL_CONDITIONS = OtprCommercialCond2Cons(otpr.COMMERCIAL_CONDITIONS);
            cons.SHTEMPELS = OtprShtempels2Cons(otpr.SHTEMPELS);
            cons.CIM_INFO = OtprCimInfo2Cons(otpr.CIM_INFO);
            cons.CARGO_RECIPIENT = Otpr2CargoRecipient(otpr);
            cons.REFUSE_EPD = Otpr2RefuseEPD(otpr.REFUSE_EPD);
            // Pruning happens only after OtprPayments2Cons has read PAY_INFO. Nulling it earlier
            // would change how hand-mode payments get their money_type.
            if (cons.PAY_INFO.IsEmpty())
            {
                cons.PAY_INFO = null;
            }
            // Must follow OtprText2Cons, which also writes into CARGO_INFO. It must also precede
            // DetectTransType, which skips the country checks when CARGO_INFO is null.
            if (cons.CARGO_INFO.IsEmpty())
            {
                cons.CARGO_INFO = null;
            }
            // Uses the first FROM_TO entry and the pruned CARGO_INFO. A null result leaves
            // trans_type null.
            cons.trans_type = ((CONSIGNMENT.TransType?)DetectTransType(cons))?.ToString("D");
            cons.stn_mount = DetectStnMount(cons);

            return cons;
        }

        /// <summary>
        /// Copies the seria, number and dispatch date that the document had before reissue. A null
        /// reissue_info leaves cons untouched. The ref parameter is only assigned through, never
        /// replaced.
        /// </summary>
        void ReissueInfo2Cons(OTPR_REISSUE_v1_7 reissue_info, ref CONSIGNMENT cons)
        {
            if (reissue_info == null)
                return;

            cons.ser_before_recons = reissue_info.doc_seria;
            cons.num_before_recons = reissue_info.doc_num;
            cons.set_time_before_recons = reissue_info.date_otpr;
        }

        /// <summary>
        /// Maps the refusal record one field at a time, with act_nom becoming act_num and pib
        /// becoming fio. Null input gives null.
        /// </summary>
        CONS_REFUSE_EPD Otpr2RefuseEPD(LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_REFUSE_EPD_v1_7 otpr_refuse_epd)
        {
            if (otpr_refuse_epd == null)
            {
                return null;
            }

            CONS_REFUSE_EPD result = new CONS_REFUSE_EPD();
            result.act_date = otpr_refuse_epd.act_date;
            result.act_num = otpr_refuse_epd.act_nom;
            result.esr = otpr_refuse_epd.esr;
            result.fio = otpr_refuse_epd.pib;
            result.info = otpr_refuse_epd.info;
            result.rang = otpr_refuse_epd.rang;
            return result;
        }

        /// <summary>
        /// Keeps only acts that IsWagonAct rejects, meaning general acts. The list is created
        /// lazily, so an empty input, or one where every act belongs to a wagon, returns null
        /// rather than an empty list.
        /// </summary>
        List<CONS_ACT> FromOtprActs(List<OTPR_ACT_v1_7> otpr_acts)
        {
            if (otpr_acts == null)
            {
                return null;
            }
            List<CONS_ACT> cons_act_list = null;
            CONS_ACT cons_act = null;
            foreach (OTPR_ACT_v1_7 otpr_act in otpr_acts)
            {
                if (IsWagonAct(otpr_act) == false)
                {
                    cons_act = OtprAct2ConsAct(otpr_act);
                    if (cons_act_list == null)
                    {
                        cons_act_list = new List<CONS_ACT>();
                    }
                    cons_act_list.Add(cons_act);
                }
            }
            return cons_act_list;
        }

        /// <summary>
        /// Copies the act fields, then normalises type. "common" becomes "0" and "commercial"
        /// becomes "1". Any other non-null value, or null, is kept exactly as received.
        /// </summary>
        CONS_ACT OtprAct2ConsAct(OTPR_ACT_v1_7 otpr_act)
        {
            CONS_ACT cons_act = new CONS_ACT();
            cons_act.act_num = otpr_act.nom_akt;
            cons_act.date = otpr_act.date_akt;
            cons_act.oper_date = otpr_act.oper_date;
            cons_act.reason = otpr_act.prichina_akt;
            cons_act.stn = otpr_act.stn_akt;
            cons_act.stn_name = otpr_act.stn_name_akt;
            cons_act.type = otpr_act.type;
            cons_act.responsible_person = otpr_act.responsible_person;
            cons_act.carrier_code = otpr_act.carrier_kod;
            cons_act.carrier_name = otpr_act.carrier_name;
            cons_act.rw_smgs = otpr_act.zd_kod;

            if (otpr_act.type != null)
            {
                switch (otpr_act.type)
                {
                    case "common":
                        cons_act.type = "0";
                        break;
                    case "commercial":
                        cons_act.type = "1";
                        break;
                }
            }
            return cons_act;
        }

        /// <summary>
        /// Converts each carrier in order. Because the list is created lazily, an empty input
        /// returns null, the same as a null input.
        /// </summary>
        List<CONS_CARRIER> FromOtprCarriers(List<OTPR_CARRIER_v1_7> otpr_carriers)
        {
            if (otpr_carriers == null)
            {
                return null;
            }
            List<CONS_CARRIER> cons_car_list = null;
            CONS_CARRIER cons_car;
            foreach (OTPR_CARRIER_v1_7 otpr_car in otpr_carriers)
            {
                cons_car = OtprCarrier2ConsCarrier(otpr_car);
                if (cons_car_list == null)
                {
                    cons_car_list = new List<CONS_CARRIER>();
                }
                cons_car_list.Add(cons_car);
            }
            return cons_car_list;
        }

        /// <summary>
        /// Plain field copy. kod becomes code, and zd_kod_in and zd_kod_out become rw_smgs_in and
        /// rw_smgs_out.
        /// </summary>
        CONS_CARRIER OtprCarrier2ConsCarrier(OTPR_CARRIER_v1_7 otpr_carrier)
        {
            CONS_CARRIER cons_carrier = new CONS_CARRIER();
            cons_carrier.esr_in = otpr_carrier.esr_in;
            cons_carrier.esr_name_in = otpr_carrier.esr_name_in;
            cons_carrier.esr_name_out = otpr_carrier.esr_name_out;
            cons_carrier.esr_out = otpr_carrier.esr_out;
            cons_carrier.code = otpr_carrier.kod;
            cons_carrier.name = otpr_carrier.name;
            cons_carrier.sector_num = otpr_carrier.sector_num;
            cons_carrier.rw_smgs_in = otpr_carrier.zd_kod_in;
            cons_carrier.rw_smgs_out = otpr_carrier.zd_kod_out;

            return cons_carrier;
        }

        /// <summary>
        /// Same lazy-list pattern as the carriers: a null or empty input gives null, and otherwise
        /// the marks come back in input order.
        /// </summary>
        List<CONS_FRONTIER_MARK> FromOtprFrontier_marks(List<OTPR_FRONTIER_MARK_v1_7> otpr_frontier_marks)
        {
            if (otpr_frontier_marks == null)
            {
                return null;
            }
            List<CONS_FRONTIER_MARK> cons_frontier_marks = null;
            CONS_FRONTIER_MARK cons_frontier_mark;
            foreach (OTPR_FRONTIER_MARK_v1_7 occumentation in otpr_frontier_marks)
            {
                cons_frontier_mark = OtprFrontier_mark2ConsFrontier_mark(occumentation);
                if (cons_frontier_marks == null)
                {
                    cons_frontier_marks = new List<CONS_FRONTIER_MARK>();
                }
                cons_frontier_marks.Add(cons_frontier_mark);
            }
            return cons_frontier_marks;
        }

        /// <summary>
        /// Plain field copy of one border crossing mark, with zd_kod stored as rw_smgs.
        /// </summary>
        CONS_FRONTIER_MARK OtprFrontier_mark2ConsFrontier_mark(OTPR_FRONTIER_MARK_v1_7 otpr_frontier_mark)
        {
            CONS_FRONTIER_MARK cons_frontier_mark = new CONS_FRONTIER_MARK();
            cons_frontier_mark.carrier_code = otpr_frontier_mark.carrier_kod;
            cons_frontier_mark.carrier_name = otpr_frontier_mark.carrier_name;
            cons_frontier_mark.cross_date = otpr_frontier_mark.cross_date;
            cons_frontier_mark.direction = otpr_frontier_mark.direction;
            cons_frontier_mark.esr = otpr_frontier_mark.esr;
            cons_frontier_mark.esr_name = otpr_frontier_mark.esr_name;
            cons_frontier_mark.rw_smgs = otpr_frontier_mark.zd_kod;

            return cons_frontier_mark;
        }

        /// <summary>
        /// A null or empty input returns null. Otherwise each mark is converted in order.
        /// </summary>
        List<CONS_PASS_MARK> FromOtprPass_marks(List<OTPR_PASS_MARK_v1_7> otpr_pass_marks)
        {
            if (otpr_pass_marks == null)
            {
                return null;
            }
            List<CONS_PASS_MARK> cons_pass_marks = null;
            CONS_PASS_MARK cons_pass_mark;
            foreach (OTPR_PASS_MARK_v1_7 otpr_pass_mark in otpr_pass_marks)
            {
                cons_pass_mark = OtprPass_mark2ConsPass_mark(otpr_pass_mark);
                if (cons_pass_marks == null)
                {
                    cons_pass_marks = new List<CONS_PASS_MARK>();
                }
                cons_pass_marks.Add(cons_pass_mark);
            }
            return cons_pass_marks;
        }

        /// <summary>
        /// Plain field copy of one pass mark, with zd_kod stored as rw_smgs.
        /// </summary>
        CONS_PASS_MARK OtprPass_mark2ConsPass_mark(OTPR_PASS_MARK_v1_7 otpr_pass_mark)
        {
            CONS_PASS_MARK cons_pass_mark = new CONS_PASS_MARK();
            cons_pass_mark.carrier_code = otpr_pass_mark.carrier_kod;
            cons_pass_mark.carrier_name = otpr_pass_mark.carrier_name;
            cons_pass_mark.esr = otpr_pass_mark.esr;
            cons_pass_mark.esr_name = otpr_pass_mark.esr_name;
            cons_pass_mark.pass_date = otpr_pass_mark.pass_date;
            cons_pass_mark.rw_smgs = otpr_pass_mark.zd_kod;

            return cons_pass_mark;
        }

        /// <summary>
        /// A null or empty input returns null. Otherwise each prolongation is converted in order.
        /// </summary>
        List<CONS_PROLONGATION> FromOtprProlongations(List<OTPR_PROLONGATION_v1_7> otpr_prolongations)
        {
            if (otpr_prolongations == null)
            {
                return null;
            }
            List<CONS_PROLONGATION> cons_prolongations_list = null;
            CONS_PROLONGATION cons_prolongation;
            foreach (OTPR_PROLONGATION_v1_7 otpr_prolongation in otpr_prolongations)
            {
                cons_prolongation = OtprProlongation2ConsProlongation(otpr_prolongation);
                if (cons_prolongations_list == null)
                {
                    cons_prolongations_list = new List<CONS_PROLONGATION>();
                }
                cons_prolongations_list.Add(cons_prolongation);
            }
            return cons_prolongations_list;
        }

        /// <summary>
        /// The source fields are renamed on the way. date_start_delay and date_end_delay become
        /// date_from and date_to, reason becomes code, and type becomes type_pr.
        /// </summary>
        CONS_PROLONGATION OtprProlongation2ConsProlongation(OTPR_PROLONGATION_v1_7 otpr_prolongation)
        {
            CONS_PROLONGATION cons_prolongation = new CONS_PROLONGATION();
            cons_prolongation.carrier_code = otpr_prolongation.carrier_kod;
            cons_prolongation.carrier_name = otpr_prolongation.carrier_name;
            cons_prolongation.date_from = otpr_prolongation.date_start_delay;
            cons_prolongation.date_to = otpr_prolongation.date_end_delay;
            cons_prolongation.esr = otpr_prolongation.esr;
            cons_prolongation.esr_name = otpr_prolongation.esr_name;
            cons_prolongation.code = otpr_prolongation.reason;
            cons_prolongation.type_pr = otpr_prolongation.type;
            cons_prolongation.user_reason_name = otpr_prolongation.user_reason_name;
            cons_prolongation.rw_smgs = otpr_prolongation.zd_kod;

            return cons_prolongation;
        }

        /// <summary>
        /// The mounting station is the departure station of the route marked CURRENT_ROUTE.
        /// OtprRoute2ConsRoute assigns that mark, so this must run after it. With no such route the
        /// result is null.
        /// </summary>
        String DetectStnMount(CONSIGNMENT cons)
        {
            CONS_FROM_TO route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            if (route == null)
            {
                return null;
            }
            return route.stn_from;
        }

        /// <summary>
        /// Adds one CONS_PAYMENT per recognised payer payment and returns the same cons it was
        /// given. Unknown kod and podkod pairs, for which PaysDB returns null, are skipped. A
        /// payment that has a document number also produces a GU57 record.
        /// </summary>
        CONSIGNMENT OtprPayments2Cons(List<OTPR_PL_v1_7> otpr_payers, CONSIGNMENT cons)
        {
            if (otpr_payers == null)
            {
                return cons;
            }
            CONS_PAYMENT cons_pay;
            CONS_PAYMENT cons_comission;
            CONS_GU57 cons_gu57;
            foreach (OTPR_PL_v1_7 otpr_payer in otpr_payers)
            {
                if (otpr_payer.PAYS != null)
                {
                    // The commission entry is looked up again for each payer. Only the first
                    // departure "556" payment is used. That is the one ConvertOtpr2Cons created
                    // from osum, unless earlier AddPayment calls placed another one before it.
                    cons_comission = null;
                    if (cons.PAYMENTS != null)
                    {
                        foreach (CONS_PAYMENT pay in cons.PAYMENTS)
                        {
                            if (pay.code == "556"
                                && pay.direction != null
                                && pay.direction == CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D"))
                            {
                                cons_comission = pay;
                                break;
                            }
                        }
                    }

                    foreach (OTPR_PAY_v1_7 otpr_pay in otpr_payer.PAYS)
                    {
                        // PaysDB supplies a pre-filled payment for the code pair, including code,
                        // direction and hand_mode. The fields below overwrite what this document
                        // provides.
                        cons_pay = PaysDB.OtprPay2ConsPay(otpr_pay.kod, otpr_pay.podkod);
                        if (cons_pay == null)
                        {
                            continue;
                        }
                        cons_pay.sum = OtprSum2ConsSum(otpr_pay.summa);
                        cons_pay.currency = otpr_pay.currency;
                        cons_pay.stn = otpr_pay.stn;
                        cons_pay.date = otpr_pay.date;
                        // Every payer payment is stamped with domain "0" and gets its sum through
                        // OtprSum2ConsSum, so "150" becomes "1.50".
                        cons_pay.domain = "0";

                        // For hand-mode payments the money type follows the document's pay_type.
                        // Both cash pay types give CASH and every other value gives ACCOUNT.
                        // Without PAY_INFO the money type is left as PaysDB set it. hand_mode is
                        // then reset to "0".
                        if (cons_pay.hand_mode != null)
                        {
                            if (null != cons.PAY_INFO)
                            {
                                cons_pay.money_type = cons.PAY_INFO.pay_type == CONS_PAY_INFO.PAY_TYPE.CASH_ARRIVE.ToString("D")
                                    || cons.PAY_INFO.pay_type == CONS_PAY_INFO.PAY_TYPE.CASH_DEPART.ToString("D") ? CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D") : CONS_PAYMENT.MONEY_TYPE.ACCOUNT.ToString("D");
                            }
                            cons_pay.hand_mode = "0";
                        }
                        // A departure "555" payment copies its sum into the "556" commission
                        // entry. When several such payments exist, the last one processed decides
                        // the sum.
                        if (cons_pay.code == "555" & cons_pay.direction == CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D") && cons_comission != null)
                        {
                            cons_comission.sum = cons_pay.sum;
                        }

                        // A payment with a document number is forced to CASH, overriding the
                        // hand-mode choice above. Its code, direction, number, series and sum are
                        // also recorded as a GU57 entry.
                        if (otpr_pay.nom_doc != null)
                        {
                            cons_pay.money_type = CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D");
                            cons_gu57 = new CONS_GU57();
                            cons_gu57.code = cons_pay.code;
                            cons_gu57.direction = cons_pay.direction;
                            cons_gu57.num = otpr_pay.nom_doc;
                            cons_gu57.series = otpr_pay.ser_doc;
                            cons_gu57.sum = OtprSum2ConsSum(otpr_pay.summa);
                            cons.AddGU57(cons_gu57);
                        }
                        cons.AddPayment(cons_pay);
                    }
                }
            }


            return cons;
        }

        /// <summary>
        /// Turns an integer amount in hundredths into a decimal string by inserting a point before
        /// the last two digits. "7" becomes "0.07", "45" becomes "0.45", and "12345" becomes
        /// "123.45". Null stays null and an empty string stays empty, whereas Div100 returns null
        /// for empty input.
        /// </summary>
        static public String OtprSum2ConsSum(String otpr_sum)
        {
            if (otpr_sum == null)
            {
                return null;
            }
            if (otpr_sum.Length == 0)
            {
                return "";
            }
            else if (otpr_sum.Length == 1)
            {
                return "0.0" + otpr_sum;
            }
            else if (otpr_sum.Length == 2)
            {
                return "0." + otpr_sum;
            }
            else
            {
                string rubs = otpr_sum.Substring(0, otpr_sum.Length - 2) + "." + otpr_sum.Substring(otpr_sum.Length - 2, 2);
                return rubs;
            }
        }

        /// <summary>
        /// Builds the tariff and payment block from the document header, the carriage schemes, the
        /// last route and the TAKS entries. The result is never null; ConvertOtpr2Cons nulls it
        /// later when IsEmpty reports nothing set.
        /// </summary>
        CONS_PAY_INFO Otpr2ConsPayInfo(OTPR_v1_7 otpr)
        {
            CONS_PAY_INFO pay_info = new CONS_PAY_INFO();

            pay_info.pay_type = otpr.type_pay;
            pay_info.distance = otpr.distance_way;
            // The distance is always copied. It is also copied as the manually entered distance
            // only when pr_distance is "1".
            if (otpr.pr_distance == "1")
            {
                pay_info.hand_distance = otpr.distance_way;
            }
            // The automatic scheme list is kept even when it is the empty string. The manual list
            // is turned into null when empty, so only a non-empty manual scheme is stored.
            pay_info.carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, false);
            pay_info.hand_carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, true);
            if (pay_info.hand_carry_sch != null && pay_info.hand_carry_sch.Length == 0)
            {
                pay_info.hand_carry_sch = null;
            }
            // Only the route with the highest index contributes pay_type_old. Lower routes with
            // PEREADR_INFO are ignored here.
            OTPR_ROUTE_v1_7 route2 = GetLastRoute(otpr.ROUTE);
            if (route2 != null)
            {
                if (route2.PEREADR_INFO != null)
                {
                    pay_info.pay_type_old = route2.PEREADR_INFO.type_pay_old;
                }
            }
            if (otpr.TEXT != null)
            {
                pay_info.calc_reason = otpr.TEXT.calc_reason;
            }

            if (otpr.TAKS != null)
            {
                // The checks below are tried in order, and the first match wins. A non-empty
                // tariff exception mode makes coefficient data on the same entry be ignored. A
                // COEFF_TYPE3_UP_DOWN entry only ever fills the hi-lo fields. If several entries
                // fill the same field, the later one wins.
                foreach (OTPR_TAKS_v1_7 taks in otpr.TAKS)
                {
                    if (taks.iskl_mode == OTPR_TAKS_v1_7.ISKL_MODE.AUTOMATIC.ToString("D"))
                    {
                        pay_info.tariff_code = taks.iskl_tar;
                    }
                    else if (taks.iskl_mode == OTPR_TAKS_v1_7.ISKL_MODE.MANUAL.ToString("D"))
                    {
                        pay_info.hand_tariff_code = taks.iskl_tar;
                    }
                    else if (taks.coeff_type == OTPR_TAKS_v1_7.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D"))
                    {
                        if (taks.coeff_mode == OTPR_TAKS_v1_7.COEFF_MODE.AUTOMATIC.ToString("D"))
                        {
                            pay_info.coeff_hilo = taks.coeff_value;
                        }
                        else if (taks.coeff_mode == OTPR_TAKS_v1_7.COEFF_MODE.MANUAL.ToString("D"))
                        {
                            pay_info.hand_coeff_hilo = taks.coeff_value;
                        }
                    }
                    else if (taks.coeff_mode == OTPR_TAKS_v1_7.COEFF_MODE.AUTOMATIC.ToString("D"))
                    {
                        pay_info.coeff = taks.coeff_value;
                    }
                    else if (taks.coeff_mode == OTPR_TAKS_v1_7.COEFF_MODE.MANUAL.ToString("D"))
                    {
                        pay_info.hand_coeff = taks.coeff_value;
                    }
                }
            }

            return pay_info;
        }

        /// <summary>
        /// Returns the route with the largest numeric index, keeping the first one on ties. An
        /// index that Convert.ToInt32 cannot parse counts as -1 and is never picked. For indexes
        /// "0", "2" and "1" the route "2" is returned. Null input, an empty list, or no parseable
        /// index gives null.
        /// </summary>
        OTPR_ROUTE_v1_7 GetLastRoute(List<OTPR_ROUTE_v1_7> routes)
        {
            if (routes == null)
            {
                return null;
            }
            int last = -1;
            OTPR_ROUTE_v1_7 last_route = null;
            int ind;
            foreach (OTPR_ROUTE_v1_7 route in routes)
            {
                ind = -1;
                try
                {
                    // The empty catch below swallows conversion failures, so a malformed index
                    // disqualifies only that route instead of aborting the whole conversion.
                    ind = Convert.ToInt32(route.index);
                }
                catch
                {
                }
                if (ind > last)
                {
                    last = ind;
                    last_route = route;
                }
            }
            return last_route;
        }

        /// <summary>
        /// A null or empty input gives null. Otherwise the code, param and param_de of each
        /// condition are passed to the constructor in input order.
        /// </summary>
        List<CONS_COMMERCIAL_CONDITION> OtprCommercialCond2Cons(List<OTPR_COMMERCIAL_CONDITION_v1_7> otpr_conds)
        {
            if (otpr_conds == null || otpr_conds.Count == 0)
            {
                return null;
            }
            List<CONS_COMMERCIAL_CONDITION> cons_conds = new List<CONS_COMMERCIAL_CONDITION>();
            foreach (OTPR_COMMERCIAL_CONDITION_v1_7 otpr_cond in otpr_conds)
            {
                cons_conds.Add(new CONS_COMMERCIAL_CONDITION(otpr_cond.code, otpr_cond.param, otpr_cond.param_de));
            }
            return cons_conds;
        }

        /// <summary>
        /// A null or empty input gives null. Otherwise each sender document becomes a
        /// CONS_SENDER_DOC built from its eight fields, with kol passed as the count.
        /// </summary>
        List<CONS_SENDER_DOC> OtprSenderDocs2Cons(List<OTPR_SENDER_DOC_v1_7> otpr_sender_docs)
        {
            if (otpr_sender_docs == null || otpr_sender_docs.Count == 0)
            {
                return null;
            }
            List<CONS_SENDER_DOC> cons_docs = new List<CONS_SENDER_DOC>();
            foreach (OTPR_SENDER_DOC_v1_7 otpr_doc in otpr_sender_docs)
            {
                cons_docs.Add(new CONS_SENDER_DOC(otpr_doc.id, otpr_doc.description, otpr_doc.kol,
                    otpr_doc.doc_date, otpr_doc.doc_num, otpr_doc.doc_type, otpr_doc.doc_type_name, otpr_doc.kod_zd_use));
            }
            return cons_docs;
        }

        /// <summary>
        /// Same null-for-empty rule as the other condition lists. Each statement keeps its code,
        /// param and param_de.
        /// </summary>
        List<CONS_SENDER_STATEMENT> OtprSenderStatments2Cons(List<OTPR_SENDER_STATMENT_v1_7> otpr_statments)
        {
            if (otpr_statments == null || otpr_statments.Count == 0)
            {
                return null;
            }
            List<CONS_SENDER_STATEMENT> cons_stats = new List<CONS_SENDER_STATEMENT>();
            foreach (OTPR_SENDER_STATMENT_v1_7 otpr_stat in otpr_statments)
            {
                cons_stats.Add(new CONS_SENDER_STATEMENT(otpr_stat.code, otpr_stat.param, otpr_stat.param_de));
            }
            return cons_stats;
        }

        /// <summary>
        /// The third constructor argument is always null here, and name_metal and name_val are
        /// passed in the last two positions.
        /// </summary>
        List<CONS_SPECIAL_COND> OtprSpecialCond2Cons(List<OTPR_SPEC_COND_v1_7> otpr_spec_conds)
        {
            if (otpr_spec_conds == null || otpr_spec_conds.Count == 0)
            {
                return null;
            }
            List<CONS_SPECIAL_COND> cons_conds = new List<CONS_SPECIAL_COND>();
            foreach (OTPR_SPEC_COND_v1_7 otpr_cond in otpr_spec_conds)
            {
                cons_conds.Add(new CONS_SPECIAL_COND(otpr_cond.code, otpr_cond.val, null, otpr_cond.name_metal, otpr_cond.name_val));
            }
            return cons_conds;
        }


        /// <summary>
        /// Railway statements are copied field by field into new objects. A null or empty input
        /// returns null.
        /// </summary>
        List<CONS_RW_STATMENT> OtprRWStatments2Cons(List<OTPR_RW_STATMENT_v1_7> otpr_statments)
        {
            if (otpr_statments == null || otpr_statments.Count == 0)
            {
                return null;
            }
            List<CONS_RW_STATMENT> cons_stats = new List<CONS_RW_STATMENT>();
            CONS_RW_STATMENT cons_stat;
            foreach (OTPR_RW_STATMENT_v1_7 otpr_stat in otpr_statments)
            {
                cons_stat = new CONS_RW_STATMENT();
                cons_stat.code = otpr_stat.code;
                cons_stat.param = otpr_stat.param;
                cons_stat.param_de = otpr_stat.param_de;
                cons_stats.Add(cons_stat);
            }
            return cons_stats;
        }

        /// <summary>
        /// Converts one route leg. The zd_otpr and zd_nazn codes are always kept in rw_smgs_from
        /// and rw_smgs_to. In SMGS 2015 mode they also replace rw_from and rw_to with their last
        /// two characters, so "123" gives "23". Localisation is copied only when present, and
        /// joints only when present.
        /// </summary>
        CONS_FROM_TO FromOtprRoute(OTPR_ROUTE_v1_7 otpr_route)
        {
            if (otpr_route == null)
            {
                return null;
            }

            CONS_FROM_TO cons_route = new CONS_FROM_TO();
            cons_route.ind = otpr_route.index;
            cons_route.stn_from = otpr_route.stn_from;
            cons_route.name_from = otpr_route.name_from;
            cons_route.rw_from = otpr_route.rw_from;
            cons_route.stn_to = otpr_route.stn_to;
            cons_route.name_to = otpr_route.name_to;
            cons_route.rw_to = otpr_route.rw_to;
            cons_route.rw_smgs_from = otpr_route.zd_otpr;
            cons_route.rw_smgs_to = otpr_route.zd_nazn;

            if (ItIsSmgs2015)
            {
                cons_route.rw_from = GetTwoLastChars(otpr_route.zd_otpr);
                cons_route.rw_to = GetTwoLastChars(otpr_route.zd_nazn);
            }

            if (otpr_route.LOCALIZATION != null)
            {
                CONS_FROM_TO_LOC local = new CONS_FROM_TO_LOC();
                local.lang = otpr_route.LOCALIZATION.lang;
                local.name_from = otpr_route.LOCALIZATION.name_from;
                local.name_to = otpr_route.LOCALIZATION.name_to;
                cons_route.FROM_TO_LOC = local;
            }

            if (otpr_route.JOINTS != null)
            {
                CONS_JOINT joint;
                foreach (OTPR_JOINT_v1_7 otpr_joint in otpr_route.JOINTS)
                {
                    // CreateJointFromOtprJoint returns null for a null joint, and that null is
                    // still added to JOINTS.
                    joint = CreateJointFromOtprJoint(otpr_joint);
                    if (cons_route.JOINTS == null)
                    {
                        cons_route.JOINTS = new List<CONS_JOINT>();
                    }
                    cons_route.JOINTS.Add(joint);
                }
            }

            return cons_route;
        }

        /// <summary>
        /// Copies one border joint. In SMGS 2015 mode rw_id becomes the last two characters of
        /// zd_kod instead of admin. A null joint gives null.
        /// </summary>
        CONS_JOINT CreateJointFromOtprJoint(OTPR_JOINT_v1_7 otpr_joint)
        {
            if (otpr_joint == null)
            {
                return null;
            }
            CONS_JOINT joint = new CONS_JOINT();
            joint.cross_time = otpr_joint.cross_time;
            joint.direction = otpr_joint.direction;
            joint.stn = otpr_joint.stn;
            joint.name = otpr_joint.stn_name;
            joint.rw_id = otpr_joint.admin;
            joint.port_name = otpr_joint.port_name;
            joint.rw_smgs = otpr_joint.zd_kod;

            if (ItIsSmgs2015)
            {
                joint.rw_id = GetTwoLastChars(otpr_joint.zd_kod);
            }

            if (otpr_joint.LOCALIZATION != null)
            {
                joint.LOCALIZATION = new JOINT_LOC();
                joint.LOCALIZATION.lang = otpr_joint.LOCALIZATION.lang;
                joint.LOCALIZATION.name = otpr_joint.LOCALIZATION.stn_name;
            }

            return joint;
        }

        /// <summary>
        /// Builds FROM_TO. FROM_TO always ends up as a list, possibly empty. Redirect data and the
        /// OTPRDP original document reshape the list. With OTPRDP present, the converted route is
        /// marked PREVIOUS_ROUTE and a new CURRENT_ROUTE entry is added. Without it, a single route
        /// is marked CURRENT_ROUTE. Finally trans_plan is attached to whichever route is
        /// CURRENT_ROUTE.
        /// </summary>
        CONSIGNMENT OtprRoute2ConsRoute(OTPR_v1_7 otpr, CONSIGNMENT cons)
        {
            cons.FROM_TO = new List<CONS_FROM_TO>();

            CONS_FROM_TO route;

            if (otpr.ROUTE != null)
            {
                foreach (OTPR_ROUTE_v1_7 otpr_route in otpr.ROUTE)
                {
                    route = FromOtprRoute(otpr_route);
                    if (route != null)
                    {
                        cons.FROM_TO.Add(route);
                    }
                    // Each route with PEREADR_INFO overwrites seria_old and num_old, including
                    // values copied from OTPRDP earlier. When several routes carry it, the last
                    // one wins. REDIRECT is rebuilt as a fresh one-element list with ind "0" each
                    // time a redirect date is present.
                    if (otpr_route.PEREADR_INFO != null)
                    {
                        cons.seria_old = otpr_route.PEREADR_INFO.ser_perv_doc;
                        cons.num_old = otpr_route.PEREADR_INFO.nom_perv_doc;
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
            CONS_FROM_TO prev_route;

            if (otpr.OTPRDP != null)
            {
                // The relabelling to PREVIOUS_ROUTE happens only when exactly one route was
                // converted. With two or more routes their own index values stand, and the
                // GetRoute lookup below depends on them.
                if (cons.FROM_TO != null && cons.FROM_TO.Count == 1)
                {
                    foreach (CONS_FROM_TO this_r in cons.FROM_TO)
                    {
                        this_r.ind = CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE.ToString("D");
                    }
                }
                if (cons.FROM_TO == null)
                {
                    cons.FROM_TO = new List<CONS_FROM_TO>();
                }
                // Despite the variable name, this new entry is tagged CURRENT_ROUTE. Its departure
                // side comes from OTPRDP, and its destination is copied below from the route
                // tagged PREVIOUS_ROUTE.
                prev_route = new CONS_FROM_TO();
                cons.FROM_TO.Add(prev_route);
                prev_route.ind = CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE.ToString("D");
                prev_route.name_from = otpr.OTPRDP.stn_name_otpr;
                prev_route.stn_from = otpr.OTPRDP.stn_otpr;
                prev_route.rw_from = otpr.OTPRDP.admin_otpr;
                prev_route.rw_smgs_from = otpr.OTPRDP.zd_otpr;
                prev_route.rw_smgs_to = otpr.OTPRDP.zd_nazn;

                // rw_to is only ever set here in SMGS 2015 mode. Otherwise it is filled from the
                // previous route below, if one exists.
                if (ItIsSmgs2015)
                {
                    prev_route.rw_from = GetTwoLastChars(otpr.OTPRDP.zd_otpr);
                    prev_route.rw_to = GetTwoLastChars(otpr.OTPRDP.zd_nazn);
                }

                if (otpr.OTPRDP.JOINTS != null)
                {
                    CONS_JOINT joint;
                    foreach (OTPR_JOINT_v1_7 otpr_joint in otpr.OTPRDP.JOINTS)
                    {
                        joint = CreateJointFromOtprJoint(otpr_joint);
                        if (prev_route.JOINTS == null)
                        {
                            prev_route.JOINTS = new List<CONS_JOINT>();
                        }
                        prev_route.JOINTS.Add(joint);
                    }
                }
                // If no route is tagged PREVIOUS_ROUTE, the new entry keeps a departure side only,
                // with no stn_to, name_to or localisation.
                CONS_FROM_TO curr = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);
                if (curr != null)
                {
                    prev_route.stn_to = curr.stn_to;
                    prev_route.name_to = curr.name_to;
                    prev_route.rw_to = curr.rw_to;
                    // The localisation is built when either source has one. lang prefers the
                    // previous route's value and falls back to OTPRDP's. The outer condition
                    // guarantees that OTPRDP.LOCALIZATION is non-null when the fallback branch
                    // runs.
                    if (curr.FROM_TO_LOC != null || otpr.OTPRDP.LOCALIZATION != null)
                    {
                        prev_route.FROM_TO_LOC = new CONS_FROM_TO_LOC();
                        if (curr.FROM_TO_LOC != null)
                        {
                            prev_route.FROM_TO_LOC.lang = curr.FROM_TO_LOC.lang;
                        }
                        else
                        {
                            prev_route.FROM_TO_LOC.lang = otpr.OTPRDP.LOCALIZATION.lang;
                        }
                        if (otpr.OTPRDP.LOCALIZATION != null)
                        {
                            prev_route.FROM_TO_LOC.name_from = otpr.OTPRDP.LOCALIZATION.stn_name_otpr;
                        }
                        if (curr.FROM_TO_LOC != null)
                        {
                            prev_route.FROM_TO_LOC.name_to = curr.FROM_TO_LOC.name_to;
                        }
                    }
                }

            }
            else
            {
                // With no OTPRDP, a single route becomes CURRENT_ROUTE. Multiple routes keep their
                // own index strings.
                if (cons.FROM_TO != null && cons.FROM_TO.Count == 1)
                {
                    cons.FROM_TO[0].ind = CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE.ToString("D");
                }
            }

            // trans_plan is attached only to the CURRENT_ROUTE entry. If there is none, it is
            // dropped.
            if (otpr.trans_plan != null)
            {
                CONS_FROM_TO curr_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
                if (curr_route != null)
                {
                    curr_route.transplan = otpr.trans_plan;
                }
            }

            return cons;
        }

        /// <summary>
        /// Inserts a decimal point two places from the right. "5" becomes "0.05", "12" becomes
        /// "0.12" and "12345" becomes "123.45". Unlike OtprSum2ConsSum, an empty string returns
        /// null.
        /// </summary>
        String Div100(String value)
        {
            if (value == null || value.Length == 0)
            {
                return null;
            }
            if (value.Length == 1)
            {
                return "0.0" + value;
            }
            else if (value.Length == 2)
            {
                return "0." + value;
            }
            else
            {
                return value.Insert(value.Length - 2, ".");
            }
        }

        /// <summary>
        /// priznak "1" always wins. Otherwise vid is read as an integer and mapped to a category.
        /// The codes 5, 7, 8 and 9, and any code not listed, give null. vid must be numeric text,
        /// because Convert.ToInt32 throws on anything else and nothing here catches it.
        /// </summary>
        CONSIGNMENT.Category? DetectCategory(OTPR_v1_7 otpr)
        {
            if (otpr.priznak == "1")
            {
                return CONSIGNMENT.Category.no_work_park;
            }
            else if (otpr.vid != null && otpr.vid.Length > 0)
            {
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
                }
            }
            return null;
        }

        /// <summary>
        /// Decides the transport type from the first FROM_TO entry only. With OTPRDP present, that
        /// is the route marked PREVIOUS_ROUTE. Both rw_from and rw_to must be set, or the result is
        /// null.
        /// </summary>
        CONSIGNMENT.TransType? DetectTransType(CONSIGNMENT cons)
        {
            if (cons.FROM_TO == null || cons.FROM_TO.Count == 0 || cons.FROM_TO[0].rw_from == null || cons.FROM_TO[0].rw_to == null)
            {
                return null;
            }
            if (cons.FROM_TO != null && cons.FROM_TO.Count > 0)
            {
                CONS_FROM_TO route = cons.FROM_TO[0];
                // Same railway at both ends. A non-UZ railway gives transit. For UZ, the same
                // station at both ends gives local, and otherwise the cargo countries decide
                // between export, import and inner.
                if (route.rw_from == route.rw_to)
                {
                    if (route.rw_from != CONSIGNMENT.RAILWAY.UZ.ToString("D"))
                    {
                        return CONSIGNMENT.TransType.transit;
                    }
                    else
                    {
                        if (route.stn_from == route.stn_to)
                        {
                            return CONSIGNMENT.TransType.local;
                        }
                        // Example: country_from is UKRNAINE and country_to is a country that
                        // IsSmgsCountry accepts, so the result is export_sng. If country_to is not
                        // accepted, the result is export_3rd_countries. When both countries are
                        // Ukraine, neither is, or CARGO_INFO is null, the result falls through to
                        // inner.
                        if (cons.CARGO_INFO != null)
                        {
                            string code_ukr = CONSIGNMENT.COUNTRY.UKRNAINE.ToString("D");
                            if (cons.CARGO_INFO.country_from == code_ukr && cons.CARGO_INFO.country_to != code_ukr)
                            {
                                if (CONSIGNMENT.IsSmgsCountry(cons.CARGO_INFO.country_to))
                                {
                                    return CONSIGNMENT.TransType.export_sng;
                                }
                                else
                                {
                                    return CONSIGNMENT.TransType.export_3rd_countries;
                                }
                            }
                            else if (cons.CARGO_INFO.country_to == code_ukr && cons.CARGO_INFO.country_from != code_ukr)
                            {
                                if (CONSIGNMENT.IsSmgsCountry(cons.CARGO_INFO.country_from))
                                {
                                    return CONSIGNMENT.TransType.import_sng;
                                }
                                else
                                {
                                    return CONSIGNMENT.TransType.import_3rd_countries;
                                }
                            }
                        }
                        return CONSIGNMENT.TransType.inner;
                    }
                }
                else
                {
                    // Different railways at the two ends. Leaving UZ gives export_sng, arriving at
                    // UZ gives import_sng, and neither gives transit. Cargo countries are not
                    // consulted on this path.
                    if (route.rw_from != CONSIGNMENT.RAILWAY.UZ.ToString("D"))
                    {
                        if (route.rw_to != CONSIGNMENT.RAILWAY.UZ.ToString("D"))
                        {
                            return CONSIGNMENT.TransType.transit;
                        }
                        else
                        {
                            return CONSIGNMENT.TransType.import_sng;
                        }
                    }
                    else
                    {
                        return CONSIGNMENT.TransType.export_sng;
                    }
                }
            }
            return CONSIGNMENT.TransType.inner;
        }

        /// <summary>
        /// Joins, with commas, the carry_sch values of every scheme whose pr_sch matches the
        /// requested kind. Schemes marked automatic "A", manual "B" and automatic "C" give "A,C"
        /// for automatic and "B" for manual. No match gives the empty string, not null. A null or
        /// empty list gives null.
        /// </summary>
        String OTPRSchema2ConsignmentSchema(List<OTPR_SCHEMA_v1_7> otpr_schemas, bool is_manual)
        {
            if (otpr_schemas == null || otpr_schemas.Count == 0)
            {
                return null;
            }
            string result = "";
            string seek_role = is_manual ? OTPR_SCHEMA_v1_7.KIND_PR_SHC.MANUAL.ToString("D") : OTPR_SCHEMA_v1_7.KIND_PR_SHC.AUMOMATIC.ToString("D");
            foreach (OTPR_SCHEMA_v1_7 otpr_sch in otpr_schemas)
            {
                if (seek_role == otpr_sch.pr_sch)
                {
                    if (result.Length > 0)
                    {
                        result += ",";
                    }
                    result += otpr_sch.carry_sch;
                }
            }
            return result;
        }

        /// <summary>
        /// Splits the clients into the sender and the recipients. A later SENDER client replaces an
        /// earlier one. Each RECEPIENT client replaces the whole recipient list, so only the last
        /// recipient survives. Clients of other types are ignored.
        /// </summary>
        void ConvertClients(List<OTPR_CLIENT_v1_7> otpr_clients, out CONS_SENDER cons_sender, out List<CONS_RECIPIENT> cons_recipients)
        {
            cons_sender = null;
            cons_recipients = null;
            if (otpr_clients == null)
            {
                return;
            }
            CONS_RECIPIENT rec1, rec2;
            foreach (OTPR_CLIENT_v1_7 client in otpr_clients)
            {
                if (client.type == LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_CLIENT_TYPE.SENDER.ToString("D"))
                {
                    cons_sender = new CONS_SENDER();
                    cons_sender.code = client.kod;
                    cons_sender.carrier_code = client.carrier_kod;
                    cons_sender.carrier_name = client.carrier_name;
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
                    cons_sender.business_unit_num = client.business_unit_num;
                    cons_sender.city = client.city;
                    // Only the sender receives the representative's name here. Otpr2CargoRecipient
                    // uses the recipient's representative_pib for CARGO_RECIPIENT instead.
                    cons_sender.fio = client.representative_pib;
                    cons_sender.LOC = OTPR_ClientLoc2CONS_Loc(client.CLIENT_LOC);

                }
                else if (client.type == LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_CLIENT_TYPE.RECEPIENT.ToString("D"))
                {
                    // One recipient client yields two identical CONS_RECIPIENT entries that differ
                    // only in direction: one BY_DEPARTURE and one BY_ARRIVAL.
                    rec1 = new CONS_RECIPIENT();
                    rec1.direction = CONS_CLIENT.DIRECTION.BY_DEPARTURE.ToString("D");
                    rec1.code = client.kod;
                    rec1.carrier_code = client.carrier_kod;
                    rec1.carrier_name = client.carrier_name;
                    rec1.name = client.name;
                    rec1.adress = client.adress;
                    rec1.edrpou = client.okpo;
                    rec1.email = client.email;
                    rec1.fax = client.fax;
                    rec1.mfo = client.mfo;
                    rec1.phone = client.phone;
                    rec1.nds_pay_code = client.nds_pay_code;
                    rec1.account_no = client.account;
                    rec1.bank = client.bank;
                    rec1.business_unit_num = client.business_unit_num;
                    rec1.city = client.city;
                    rec1.LOC = OTPR_ClientLoc2CONS_Loc(client.CLIENT_LOC);

                    cons_recipients = new List<CONS_RECIPIENT>();
                    cons_recipients.Add(rec1);

                    rec2 = new CONS_RECIPIENT();
                    rec2.direction = CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D");
                    rec2.code = client.kod;
                    rec2.carrier_code = client.carrier_kod;
                    rec2.carrier_name = client.carrier_name;
                    rec2.name = client.name;
                    rec2.adress = client.adress;
                    rec2.edrpou = client.okpo;
                    rec2.email = client.email;
                    rec2.fax = client.fax;
                    rec2.mfo = client.mfo;
                    rec2.phone = client.phone;
                    rec2.nds_pay_code = client.nds_pay_code;
                    rec2.account_no = client.account;
                    rec2.bank = client.bank;
                    rec2.business_unit_num = client.business_unit_num;
                    rec2.city = client.city;
                    rec2.LOC = OTPR_ClientLoc2CONS_Loc(client.CLIENT_LOC);
                    cons_recipients.Add(rec2);
                }
            }
        }

        /// <summary>
        /// Copies lang, name and adress of each client localisation. A null or empty input gives
        /// null, which keeps LOC absent rather than empty.
        /// </summary>
        List<CONS_CLIENT_LOC> OTPR_ClientLoc2CONS_Loc(List<OTPR_CLIENT_LOC_v1_7> otpr_locs)
        {
            if (otpr_locs == null || otpr_locs.Count == 0)
            {
                return null;
            }
            List<CONS_CLIENT_LOC> cons_locs = new List<CONS_CLIENT_LOC>();
            CONS_CLIENT_LOC cons_loc;
            foreach (OTPR_CLIENT_LOC_v1_7 otpr_loc in otpr_locs)
            {
                cons_loc = new CONS_CLIENT_LOC();
                cons_loc.lang = otpr_loc.lang;
                cons_loc.name = otpr_loc.name;
                cons_loc.adress = otpr_loc.adress;
                cons_locs.Add(cons_loc);
            }
            return cons_locs;
        }

        /// <summary>
        /// Creates one CONS_PAYER for every payer in input order. direction is set only for the
        /// departure payer type, the arrival payer type and the arrival payer pointed by entering
        /// UZ. For other types it stays unset, but the payer is still kept.
        /// </summary>
        List<CONS_PAYER> ConvertPayers(List<OTPR_PL_v1_7> otpr_payers)
        {
            if (otpr_payers == null || otpr_payers.Count == 0)
            {
                return null;
            }
            List<CONS_PAYER> cons_payers = new List<CONS_PAYER>();
            if (otpr_payers != null)
            {
                CONS_PAYER payer;
                CONS_PAYER_LOC loc;
                foreach (OTPR_PL_v1_7 o_payer in otpr_payers)
                {
                    payer = new CONS_PAYER();
                    if (o_payer.type == LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_PL_v1_7.TYPE.DEPARTURE_PAYER.ToString("D") || o_payer.type == LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_PL_v1_7.TYPE.ARRIVAL_PAYER.ToString("D") || o_payer.type == LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_PL_v1_7.TYPE.ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ.ToString("D"))
                    {
                        payer.direction = o_payer.type;
                    }

                    payer.carrier_code = o_payer.carrier_kod;
                    payer.carrier_name = o_payer.carrier_name;
                    payer.code = o_payer.kod_plat;
                    payer.date_carrier_dog = o_payer.date_carrier_dog;
                    payer.subcode = o_payer.podkod_exp;
                    payer.name = o_payer.name_plat;
                    payer.num_carrier_dog = o_payer.num_carrier_dog;
                    payer.rw_id = o_payer.kod_adm;
                    payer.sector_num = o_payer.sector_num;
                    // LOCALIZATION is created only when the payer has at least one localisation,
                    // so an empty source list leaves it null.
                    if (o_payer.LOCALIZATION != null && o_payer.LOCALIZATION.Count > 0)
                    {
                        payer.LOCALIZATION = new List<CONS_PAYER_LOC>();
                        foreach (OTPR_PL_LOC_v1_7 otpr_payer_loc in o_payer.LOCALIZATION)
                        {
                            loc = new CONS_PAYER_LOC();
                            loc.lang = otpr_payer_loc.lang;
                            loc.adress = otpr_payer_loc.adress;
                            loc.name = otpr_payer_loc.name;
                            payer.LOCALIZATION.Add(loc);
                        }
                    }

                    cons_payers.Add(payer);
                }
            }
            if (cons_payers.Count == 0)
            {
                return null;
            }
            return cons_payers;
        }

        /// <summary>
        /// Converts wagons through Wagon2ConsWagon, which copies no act data, reload data or wagon
        /// payments. A null or empty input gives null.
        /// </summary>
        List<CONS_WAGON> WagonsFromCanonicalWagons(List<OTPR_WAGON_v1_7> otpr_wagons)
        {
            if (otpr_wagons == null || otpr_wagons.Count == 0)
            {
                return null;
            }
            List<CONS_WAGON> cons_wagons = new List<CONS_WAGON>();
            CONS_WAGON cons_wagon;
            foreach (OTPR_WAGON_v1_7 otpr_wagon in otpr_wagons)
            {
                cons_wagon = Wagon2ConsWagon(otpr_wagon);
                cons_wagons.Add(cons_wagon);
            }
            return cons_wagons;
        }

        /// <summary>
        /// A lighter wagon mapping than Wagon2OTPRWagon. It copies owner, axle, ownership and
        /// oversize fields, the cargos and the seals. In SMGS 2015 mode rw_owner becomes the last
        /// two characters of zd_kod.
        /// </summary>
        CONS_WAGON Wagon2ConsWagon(OTPR_WAGON_v1_7 otpr_wagon)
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
            if (ItIsSmgs2015)
            {
                wagon.rw_owner = GetTwoLastChars(otpr_wagon.zd_kod);
            }

            if (otpr_wagon.CARGOS != null && otpr_wagon.CARGOS.Count > 0)
            {
                wagon.CARGOS = new List<CONS_CARGO>();
                foreach (OTPR_COLLECT_V_v1_7 collect in otpr_wagon.CARGOS)
                {
                    // negab_v is a wagon-level value pushed down to every cargo of the wagon as
                    // its oversize mark.
                    wagon.CARGOS.Add(LoadCargo(collect, otpr_wagon.negab_v));
                }
            }

            wagon.SEALS = ConvertOtprZPUS2ConsZPUS(otpr_wagon.ZPUS);
            return wagon;
        }

        /// <summary>
        /// An act belongs to a wagon when it names a non-empty wagon number and has a nom_dved
        /// value, even an empty one. Such acts are kept out of cons.ACTS and matched to wagons
        /// instead.
        /// </summary>
        bool IsWagonAct(OTPR_ACT_v1_7 act)
        {
            return act.vagon_nom != null && act.vagon_nom.Length > 0 && act.nom_dved != null;
        }

        /// <summary>
        /// Converts each wagon together with the first wagon act whose vagon_nom equals the wagon's
        /// nomer. When PAC is present, the first cargo of the first wagon takes kol_pac as its
        /// place count, but only if it has no place count of its own.
        /// </summary>
        List<CONS_WAGON> WagonsFromOTPRWagons(List<OTPR_WAGON_v1_7> otpr_wagons, List<OTPR_ACT_v1_7> otpr_acts, OTPR_PAC_v1_7 otpr_pac)
        {
            if (otpr_wagons == null || otpr_wagons.Count == 0)
            {
                return null;
            }
            List<CONS_WAGON> cons_wagons = new List<CONS_WAGON>();
            OTPR_ACT_v1_7 wagon_act;
            CONS_WAGON cons_wagon;
            foreach (OTPR_WAGON_v1_7 otpr_wagon in otpr_wagons)
            {
                wagon_act = null;
                if (otpr_acts != null)
                {
                    foreach (OTPR_ACT_v1_7 otpr_act in otpr_acts)
                    {
                        if (IsWagonAct(otpr_act) && otpr_act.vagon_nom != null && otpr_act.vagon_nom == otpr_wagon.nomer)
                        {
                            wagon_act = otpr_act;
                            break;
                        }
                    }
                }
                cons_wagon = Wagon2OTPRWagon(otpr_wagon, wagon_act);
                cons_wagons.Add(cons_wagon);
            }
            if (otpr_pac != null && cons_wagons.Count > 0 && cons_wagons[0].CARGOS != null && cons_wagons[0].CARGOS.Count > 0 && cons_wagons[0].CARGOS[0].places == null)
            {
                cons_wagons[0].CARGOS[0].places = otpr_pac.kol_pac;
            }
            return cons_wagons;
        }

        /// <summary>
        /// Full wagon mapping. It copies weights, tare, tank type, tools, cargos, seals, reload
        /// data and wagon payments. Cut-off data from the matched act is copied only when the wagon
        /// is marked is_removed "1", so an act matched to a wagon that was not removed is ignored.
        /// </summary>
        CONS_WAGON Wagon2OTPRWagon(OTPR_WAGON_v1_7 otpr_wagon, OTPR_ACT_v1_7 otpr_act)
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
            // The wagon kind code is translated through RodWagonDB, not copied as is.
            wagon.rod = RodWagonDB.OtprRod2Cons(otpr_wagon.rod_vag);
            wagon.max_weight = otpr_wagon.gruzp;
            wagon.calc_weight = otpr_wagon.calc_weight;
            wagon.tare = otpr_wagon.ves_tary_arc;
            wagon.u_tare = otpr_wagon.u_tara;
            wagon.tank_type = otpr_wagon.usl_tip;
            wagon.rw_smgs_owner = otpr_wagon.zd_kod;
            if (ItIsSmgs2015)
            {
                wagon.rw_owner = GetTwoLastChars(otpr_wagon.zd_kod);
            }
            if (otpr_wagon.TOOLS != null)
            {
                wagon.tool_weight = otpr_wagon.TOOLS.ves_tools;
            }
            if (otpr_act != null && wagon.is_removed == "1")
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
                // In SMGS 2015 mode the cut station's railway comes from the last two characters
                // of the act's zd_kod instead of admin_akt.
                if (ItIsSmgs2015)
                {
                    wagon.cut_stn_rw = GetTwoLastChars(otpr_act.zd_kod);
                }
                wagon.act_reason = otpr_act.prichina_akt;
                wagon.cut_date = otpr_act.date_dved;
            }
            if (otpr_wagon.CARGOS != null && otpr_wagon.CARGOS.Count > 0)
            {
                wagon.CARGOS = new List<CONS_CARGO>();
                foreach (OTPR_COLLECT_v1_7 collect in otpr_wagon.CARGOS)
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
        /// Payments whose code pair PaysDB does not know are dropped. Every kept payment gets
        /// currency "980" and domain "0". If nothing is kept, the result is null rather than an
        /// empty list.
        /// </summary>
        List<CONS_PAYMENT> OtprWagonPays2ConsWagonPays(List<OTPR_PAY_V_v1_7> otpr_wagon_pays)
        {
            if (otpr_wagon_pays == null || otpr_wagon_pays.Count == 0)
            {
                return null;
            }
            List<CONS_PAYMENT> pays = new List<CONS_PAYMENT>();
            CONS_PAYMENT cons_pay;
            foreach (OTPR_PAY_V_v1_7 otpr_pay in otpr_wagon_pays)
            {
                cons_pay = PaysDB.OtprPay2ConsPay(otpr_pay.kod, otpr_pay.podkod);
                if (cons_pay != null)
                {
                    cons_pay.sum = OtprSum2ConsSum(otpr_pay.summa);
                    cons_pay.currency = "980";
                    cons_pay.domain = "0";
                    pays.Add(cons_pay);
                }
            }
            if (pays.Count == 0)
            {
                return null;
            }
            return pays;
        }

        /// <summary>
        /// Copies the reload record. esr_per becomes stn, nom_pereg becomes wagon_num and vesg
        /// becomes rw_weight. A null input gives null.
        /// </summary>
        CONS_RELOAD OtprReload2Cons(OTPR_PEREGR_v1_7 otpr_peregr)
        {
            if (otpr_peregr == null)
            {
                return null;
            }

            CONS_RELOAD cons_reload = new CONS_RELOAD();
            cons_reload.devices_count = otpr_peregr.kol_devices;
            cons_reload.reload_pac_count = otpr_peregr.kol_pac;
            cons_reload.packet_count = otpr_peregr.kol_packet;
            cons_reload.stn = otpr_peregr.esr_per;
            cons_reload.wagon_num = otpr_peregr.nom_pereg;
            cons_reload.rw_weight = otpr_peregr.vesg;
            return cons_reload;
        }

        /// <summary>
        /// This overload takes wagon seals (OTPR_ZPU_V_v1_7). The loop treats each one as
        /// OTPR_ZPU_v1_7 so the shared OtprZPU2ConsZPU can convert it. A null or empty input gives
        /// null.
        /// </summary>
        List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<OTPR_ZPU_V_v1_7> otpr_zpu_list)
        {
            if (otpr_zpu_list == null || otpr_zpu_list.Count == 0)
            {
                return null;
            }
            List<CONS_SEAL> cons_zpu_list = new List<CONS_SEAL>();
            foreach (OTPR_ZPU_v1_7 otpr_zpu in otpr_zpu_list)
            {
                cons_zpu_list.Add(OtprZPU2ConsZPU(otpr_zpu));
            }
            return cons_zpu_list;
        }

        /// <summary>
        /// This overload takes container seals (OTPR_ZPU_K_v1_7) and is otherwise identical to the
        /// wagon overload. The compiler picks between them by the list type.
        /// </summary>
        List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<OTPR_ZPU_K_v1_7> otpr_zpu_list)
        {
            if (otpr_zpu_list == null || otpr_zpu_list.Count == 0)
            {
                return null;
            }
            List<CONS_SEAL> cons_zpu_list = new List<CONS_SEAL>();
            foreach (OTPR_ZPU_v1_7 otpr_zpu in otpr_zpu_list)
            {
                cons_zpu_list.Add(OtprZPU2ConsZPU(otpr_zpu));
            }
            return cons_zpu_list;
        }

        /// <summary>
        /// Copies the seal id, station, check sign, owner and zd_kod. A null seal gives null, and
        /// callers add that null to their lists unchanged.
        /// </summary>
        CONS_SEAL OtprZPU2ConsZPU(OTPR_ZPU_v1_7 otpr_zpu)
        {
            if (otpr_zpu == null)
            {
                return null;
            }
            CONS_SEAL cons_zpu = new CONS_SEAL();
            cons_zpu.zpu_id = otpr_zpu.zpu;
            cons_zpu.stn = otpr_zpu.esr_zpu;
            cons_zpu.check_sign = otpr_zpu.nom_zpu;
            cons_zpu.owner_zpu = otpr_zpu.sobst_zpu;
            cons_zpu.rw_smgs = otpr_zpu.zd_kod;
            return cons_zpu;
        }

        /// <summary>
        /// Converts every container in order through Containter2ConsContainer. A null or empty
        /// input gives null.
        /// </summary>
        List<CONS_CONTAINER> ContainersFromOTPRContainers(List<OTPR_CONTAINER_v1_7> otpr_containers)
        {
            if (otpr_containers == null || otpr_containers.Count == 0)
            {
                return null;
            }
            List<CONS_CONTAINER> cons_containers = new List<CONS_CONTAINER>();
            foreach (OTPR_CONTAINER_v1_7 container in otpr_containers)
            {
                cons_containers.Add(Containter2ConsContainer(container));
            }
            return cons_containers;
        }

        /// <summary>
        /// Cargos are loaded with no oversize mark, unlike wagon cargos. The ownership code is
        /// recoded by GetConsContainerProperty.
        /// </summary>
        CONS_CONTAINER Containter2ConsContainer(OTPR_CONTAINER_v1_7 container)
        {
            CONS_CONTAINER cons_container = new CONS_CONTAINER();
            cons_container.cont_num = container.nom_cont;
            cons_container.wagon_num = container.nom_vag;
            cons_container.max_weight = container.gruzp;
            cons_container.rw_owner = container.kod_adm;
            cons_container.size_type_code = container.kod_tiporazmer;
            cons_container.feature = container.prizn;
            cons_container.size_type = container.tiporazmer;
            cons_container.tare = container.ves_tary_arc;
            cons_container.cim_size_type = container.cim_size_type;
            cons_container.info = container.info_cont;
            cons_container.property = GetConsContainerProperty(container.pr_sobst, container.prizn);

            if (container.CARGOS != null && container.CARGOS.Count > 0)
            {
                cons_container.CARGOS = new List<CONS_CARGO>();
                foreach (OTPR_COLLECT_v1_7 collect in container.CARGOS)
                {
                    cons_container.CARGOS.Add(LoadCargo(collect, null));
                }
            }

            cons_container.SEALS = ConvertOtprZPUS2ConsZPUS(container.ZPUS);
            cons_container.PAYMENTS = OtprContainerPays2ConsContainerPays(container.PAYS);

            return cons_container;
        }

        /// <summary>
        /// Recodes the ownership value. "1" becomes "2", "2" and "4" become "1", and "3" and "5"
        /// become "0". Any other value, including null, is returned unchanged.
        /// </summary>
        string GetConsContainerProperty(string pr_sobst, string prizn)
        {
            if (pr_sobst == "1")
            {
                return "2";
            }
            else if (pr_sobst == "2")
            {
                return "1";
            }
            else if (pr_sobst == "4")
            {
                return "1";
            }
            else if (pr_sobst == "3" || pr_sobst == "5")
            {
                return "0";
            }
            return pr_sobst;
        }


        /// <summary>
        /// Same mapping as the wagon payments, with currency "980" and domain "0". However, when
        /// PaysDB knows none of the code pairs, an empty list is returned rather than null. Only a
        /// null or empty input gives null.
        /// </summary>
        List<CONS_PAYMENT> OtprContainerPays2ConsContainerPays(List<OTPR_PAY_K_v1_7> otpr_cont_pays)
        {
            if (otpr_cont_pays == null || otpr_cont_pays.Count == 0)
            {
                return null;
            }
            List<CONS_PAYMENT> pays = new List<CONS_PAYMENT>();
            CONS_PAYMENT cons_pay;
            foreach (OTPR_PAY_K_v1_7 otpr_pay in otpr_cont_pays)
            {
                cons_pay = PaysDB.OtprPay2ConsPay(otpr_pay.kod, otpr_pay.podkod);
                if (cons_pay != null)
                {
                    cons_pay.sum = OtprSum2ConsSum(otpr_pay.summa);
                    cons_pay.currency = "980";
                    cons_pay.domain = "0";
                    pays.Add(cons_pay);
                }
            }
            return pays;
        }

        /// <summary>
        /// Copies the cargo and danger fields of one collect entry. negab_v comes from the wagon,
        /// and containers pass null. Density, tank level and temperature are copied only when the
        /// runtime type is OTPR_COLLECT_V_v1_7.
        /// </summary>
        CONS_CARGO LoadCargo(OTPR_COLLECT_v1_7 collect, string negab_v)
        {
            CONS_CARGO cargo = new CONS_CARGO();
            cargo.size_overage_cargo = negab_v;
            cargo.cg_id = collect.kod_etsng;
            cargo.cg_name = collect.name_etsng;
            cargo.gng_id = collect.kod_gng;
            cargo.gng_name = collect.name_gng;
            cargo.dang_cls = collect.danger;
            cargo.danger_signs = collect.danger_signs;
            cargo.danger_sng = collect.danger_sng;
            cargo.danger_sng_name = collect.danger_sng_name;
            cargo.dang_subcls = collect.p_danger;
            cargo.un_code = collect.nom_oon;
            cargo.crash_card = collect.nom_card;
            cargo.insur_cont = collect.nom_polis;
            cargo.insur_date = collect.date_strah_dog;
            cargo.insur_code = collect.strah_komp;
            cargo.insur_name = collect.name_komp;
            cargo.nhm_id = collect.nhm_id;
            cargo.places = collect.kol_pac;
            cargo.packet_count = collect.kol_packet;
            cargo.pack_id = collect.pac;
            cargo.danger_pack_group = collect.packing_group;
            cargo.send_weight = collect.vesg;
            cargo.attached_card_sign = collect.pr_attached_card;
            cargo.danger_code = collect.danger_kod;
            cargo.danger_text = collect.danger_text;
            cargo.devices_count = collect.kol_devices;
            cargo.packet_sign = collect.pr_packet;
            if (collect is OTPR_COLLECT_V_v1_7)
            {
                cargo.density = collect.density;
                cargo.tank_level = collect.tank_level;
                cargo.temperature = collect.temp;
            }
            return cargo;
        }

        /// <summary>
        /// Copies nom_sht into cod, along with column_num and info_sht, for each stamp. A null or
        /// empty input gives null.
        /// </summary>
        List<CONS_SHTEMPEL> OtprShtempels2Cons(List<OTPR_SHTEMPEL_v1_7> otpr_shtempels)
        {
            if (otpr_shtempels == null || otpr_shtempels.Count == 0)
            {
                return null;
            }
            List<CONS_SHTEMPEL> cons_shtempels = new List<CONS_SHTEMPEL>();
            CONS_SHTEMPEL cons_shtempel;
            foreach (OTPR_SHTEMPEL_v1_7 otpr_shtempel in otpr_shtempels)
            {
                cons_shtempel = new CONS_SHTEMPEL();
                cons_shtempel.cod = otpr_shtempel.nom_sht;
                cons_shtempel.column_num = otpr_shtempel.column_num;
                cons_shtempel.info = otpr_shtempel.info_sht;

                cons_shtempels.Add(cons_shtempel);
            }
            return cons_shtempels;
        }

        /// <summary>
        /// Copies the free-text block into the consignment header and into CARGO_INFO. CARGO_INFO
        /// is created here if it is missing. A null text leaves cons untouched.
        /// </summary>
        void OtprText2Cons(OTPR_TEXT_v1_7 otpr_text, CONSIGNMENT cons)
        {
            if (otpr_text == null)
            {
                return;
            }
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

            CONS_CARGO_INFO cargo_info = cons.CARGO_INFO;
            if (cargo_info == null)
            {
                cargo_info = cons.CARGO_INFO = new CONS_CARGO_INFO();
            }
            cargo_info.sender_note = otpr_text.sender_note;
            cargo_info.signs = otpr_text.sing;
            cargo_info.rw_mark = otpr_text.rw_mark;
            cargo_info.nums = otpr_text.nom_gr;
            cargo_info.cg_info = otpr_text.name_gr;
            cargo_info.marks = otpr_text.marks_gr;
            cargo_info.mount_chapter = otpr_text.mount_chapter;
            cargo_info.mount_para = otpr_text.mount_para;
            cargo_info.loader_position = otpr_text.loader_position;
            cargo_info.loader_fio = otpr_text.loader_fio;
            cargo_info.outside_payer_code = otpr_text.outside_payer_code;
            cargo_info.outside_payer_name = otpr_text.outside_payer_name;

            // A non-null name_tov fills the last_name of the cashier with direction "0".
            // GetCashier supplies an existing one if present. Otherwise a new cashier is created,
            // and CASHIERS is created first if needed.
            CONS_CASHIER cashier;
            if (otpr_text.name_tov != null)
            {
                cashier = cons.GetCashier("0");
                if (cashier == null)
                {
                    cashier = new CONS_CASHIER();
                    if (cons.CASHIERS == null)
                    {
                        cons.CASHIERS = new List<CONS_CASHIER>();
                    }
                    cons.CASHIERS.Add(cashier);
                }
                cashier.direction = "0";
                cashier.last_name = otpr_text.name_tov;
            }
        }

        /// <summary>
        /// Gathers the recipient's address, passport and warrant data from the document header. The
        /// name comes from the first RECEPIENT client's representative_pib. If IsEmpty reports
        /// nothing set, the result is null.
        /// </summary>
        CONS_CARGO_RECIPIENT Otpr2CargoRecipient(OTPR_v1_7 otpr)
        {
            CONS_CARGO_RECIPIENT cargo_recipient = new CONS_CARGO_RECIPIENT();
            cargo_recipient.city = otpr.city;
            cargo_recipient.house = otpr.house;
            cargo_recipient.street = otpr.street;
            cargo_recipient.apartment = otpr.apartam;
            cargo_recipient.passp_ser = otpr.ser_passp;
            cargo_recipient.passp_num = otpr.nom_passp;
            cargo_recipient.warrant_num = otpr.nom_dover;
            cargo_recipient.warrant_date = otpr.date_dover;
            cargo_recipient.deliv_note = otpr.deliv_note;
            cargo_recipient.use_recipient_warrant = otpr.use_recipient_warrant;

            OTPR_CLIENT_v1_7 otpr_recip = GetClient(otpr, OTPR_CLIENT_TYPE.RECEPIENT);
            if (otpr_recip != null)
            {
                cargo_recipient.name = otpr_recip.representative_pib;
            }
            if (cargo_recipient.IsEmpty())
            {
                return null;
            }
            return cargo_recipient;
        }

        /// <summary>
        /// Returns the first client whose type string equals the numeric form of the requested
        /// type, or null when there are no clients or none match.
        /// </summary>
        LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_CLIENT_v1_7 GetClient(OTPR_v1_7 otpr, OTPR_CLIENT_TYPE type)
        {
            if (otpr.CLIENTS == null)
            {
                return null;
            }
            foreach (LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_CLIENT_v1_7 client in otpr.CLIENTS)
            {
                if (client.type == type.ToString("D"))
                {
                    return client;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the international consignment note block field by field. A null block, or one
        /// whose IsEmpty is true, gives null so that the section stays absent.
        /// </summary>
        CONS_CIM_INFO OtprCimInfo2Cons(LordaLia.CryptoLib2.Alrero.Canonicals2.OTPR_CIM_INFO_v1_7 otpr_cim_info)
        {
            if (otpr_cim_info == null || otpr_cim_info.IsEmpty())
            {
                return null;
            }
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
            return cons_cim_info;
        }

        /// <summary>
        /// Used in SMGS 2015 mode to derive a two-character railway id from a longer zd_ code.
        /// "12345" gives "45". Strings of two characters or fewer, such as "7", come back
        /// unchanged, and null stays null.
        /// </summary>
        String GetTwoLastChars(String s)
        {
            if (s == null)
            {
                return null;
            }
            else if (s.Length <= 2)
            {
                return s;
            }
            else
            {
                return s.Substring(s.Length - 2, 2);
            }
        }

        /// <summary>
        /// Backing field for ItIsSmgs2015. It starts false and is overwritten at the start of each
        /// ConvertOtpr2Cons call.
        /// </summary>
        bool m_smgs2015 = false;
    }
}
