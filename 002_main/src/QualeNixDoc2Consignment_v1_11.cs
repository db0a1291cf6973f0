/*
 * Converts a list of parsed OTPR_v1_11 documents into one CONSIGNMENT. The last document supplies
 * almost every field, and the first document supplies only the departure-side recipients.
 * ConvertOtpr2Cons drives the conversion: it copies scalar fields itself and hands each section
 * (route, text, acts, carriers, payers, payments, wagons, containers, marks, conditions) to
 * private mapping helpers, most of which return null for a null or empty source. The instance flag
 * ItIsSmgs2015 is set at the start of each conversion and read by the route, joint, wagon and
 * act-cut helpers to replace railway codes with the last two characters of zd_* codes. The call
 * order inside ConvertOtpr2Cons matters, because later steps read what earlier steps wrote into
 * the consignment.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using LordaLia.CryptoLib2.Alrero.Canonicals2;


namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    /// <summary>
    /// Holds one piece of state, the format flag, between helper calls. ConvertOtpr2Cons sets it
    /// before any helper reads it, so the flag always reflects the document of the conversion in
    /// progress.
    /// </summary>
    class QualeNixDoc2Consignment_v1_11
    {
        private bool m_smgs2015;
        /// <summary>
        /// True when the last document's kod_doc equals "94". Route, joint and wagon helpers then
        /// overwrite rw_from, rw_to, rw_id, rw_owner and cut_stn_rw with GetTwoLastChars of the
        /// matching zd_* code instead of the administration code. The full zd_* codes are still
        /// kept in the rw_smgs* fields.
        /// </summary>
        private bool ItIsSmgs2015
        {
            set { m_smgs2015 = value; }
            get { return m_smgs2015; }
        }

        /// <summary>
        /// A null list throws on Count. Otherwise the last element must be an OTPR_v1_11: for any
        /// other IOTPR the as-cast yields null, and the first field read then throws
        /// NullReferenceException.
        /// </summary>
        internal CONSIGNMENT ConvertOtpr2Cons(List<IOTPR> doc_list)
        {
            CONSIGNMENT cons = new CONSIGNMENT();
            // An empty list returns a fresh consignment without touching ItIsSmgs2015, so the flag
            // keeps its value from the previous call. No helper reads it on this path.
            if (doc_list.Count == 0)
            {
                return cons;
            }

            OTPR_v1_11 otpr = doc_list[doc_list.Count - 1] as OTPR_v1_11;

            // Set before any helper runs, because FromOtprRoute, CreateJointFromOtprJoint and both
            // wagon mappers read it. A null kod_doc gives false.
            ItIsSmgs2015 = ((otpr.kod_doc != null) && (otpr.kod_doc == "94"));
            cons.rtt_edoc = otpr.f1;
            cons.set_time = otpr.date_otpr;
            cons.arrival_time = otpr.date_pr;

            cons.arrival_book = otpr.nom_book_pr;
            cons.delivery_time = otpr.srok_end;
            cons.message_time = otpr.date_grpol;
            cons.credit_time = otpr.date_vid;
            cons.finish_time = otpr.date_finish;

            // True when any of the arrival, message or credit times is non-empty. It is computed
            // after those three fields are copied, so it reflects the last document.
            // ConvertClients uses it to decide whether recipient-type clients of the last document
            // are added as BY_ARRIVAL recipients.
            bool arriving_work = (!String.IsNullOrEmpty(cons.arrival_time) || !String.IsNullOrEmpty(cons.message_time) || !String.IsNullOrEmpty(cons.credit_time));

            cons.num = otpr.nom_doc;
            cons.seria = otpr.ser_doc;

            // num_old and seria_old taken here can be overwritten later by OtprRoute2ConsRoute
            // whenever a route carries PEREADR_INFO, because that call runs afterwards.
            if (otpr.OTPRDP != null)
            {
                cons.num_old = otpr.OTPRDP.nom_osn_doc;
                cons.seria_old = otpr.OTPRDP.ser_osn_doc;
            }

            cons.docset_id = otpr.kod_doc;
            cons.doc_lang = otpr.doc_lang;
            cons.foreign_not_accept = otpr.foreign_not_accept;

            cons.locom = otpr.pr_locom;
            cons.speed = Consignment2QualeNixDoc_v1_11.OTPRSpeed2ConsingnmentSpeed(otpr.speed);
            cons.plan_num = otpr.nom_plan;
            cons.plan_date = otpr.date_plan;
            cons.trans_kind = otpr.rab_esr;
            cons.arrival_trans_kind = otpr.rab_esr_pr;
            cons.route_num = otpr.nom_marsh_grot;

            /* Детектим категорию */
            CONSIGNMENT.Category? category = DetectCategory(otpr);
            // ToString("D") writes the enum's numeric value as a string. A null category (missing
            // or unmapped vid) leaves the field null. DetectCategory can throw before this point
            // if vid is not numeric.
            cons.category = category.HasValue ? category.Value.ToString("D") : null;

            cons.kod_marsh_grot = otpr.kod_marsh_grot;
            cons.esr_rz_marsh_grot = otpr.esr_rz_marsh_grot;
            cons.use_sender_warrant = otpr.use_sender_warrant;
            cons.vid_nakaz_pr = otpr.vid_nakaz_pr;
            cons.vmd_customs_num = otpr.vmd_nom_custom;
            cons.vmd_num = otpr.vmd_nom_declar;
            cons.vmd_year = otpr.vmd_year_declar;
            cons.customs_reg_date = otpr.vmd_date_declar;

            // Both totals are held in hundredths, and Div100 inserts the decimal point: sum_deliv
            // "12345" becomes "123.45" on an ARRIVAL payment with code "556". The DEPARTURE entry
            // built from osum is the one OtprPayments2Cons later looks up as transport_payment, so
            // these entries must exist before that call. The list is created only when at least
            // one total is present.
            if (otpr.sum_deliv != null)
            {
                if (cons.PAYMENTS == null) { cons.PAYMENTS = new List<CONS_PAYMENT>(); }
                cons.PAYMENTS.Add(new CONS_PAYMENT("556", CONS_PAYMENT.DIRECTION.ARRIVAL, Div100(otpr.sum_deliv), "980"));
            }
            if (otpr.osum != null)
            {
                if (cons.PAYMENTS == null) { cons.PAYMENTS = new List<CONS_PAYMENT>(); }
                cons.PAYMENTS.Add(new CONS_PAYMENT("556", CONS_PAYMENT.DIRECTION.DEPARTURE, Div100(otpr.osum), "980"));
            }

            // CARGO_INFO is always created here, so OtprText2Cons can fill it without allocating.
            // It is dropped again near the end if IsEmpty reports that nothing useful was set.
            cons.CARGO_INFO = new CONS_CARGO_INFO();
            cons.CARGO_INFO.guard = otpr.pr_vohr;
            cons.CARGO_INFO.freeze = otpr.freeze;
            cons.CARGO_INFO.loader = otpr.loader;
            cons.CARGO_INFO.method = otpr.metod;
            cons.CARGO_INFO.measure_equip_num = otpr.measure_equip_num;

            cons.CARGO_INFO.country_from = otpr.country_otpr;
            cons.CARGO_INFO.country_to = otpr.country_nazn;
            cons.CARGO_INFO.cg_value = otpr.value;
            cons.CARGO_INFO.cg_currency = otpr.val_gr;
            // Package weights are copied only when a PAC block exists. PAC's kol_pac is used
            // separately in WagonsFromOTPRWagons.
            if (otpr.PAC != null)
            {
                cons.CARGO_INFO.place_brutto = otpr.PAC.weight_place_br;
                cons.CARGO_INFO.place_netto = otpr.PAC.weight_place_net;
            }

            /*--- Маршрут       ___*/
            cons = OtprRoute2ConsRoute(otpr, cons);
            /*--- ___ Маршрут       */

            OtprText2Cons(otpr.TEXT, cons);
            // Only writes fields when a reissue block exists. Earlier values of the three target
            // fields are otherwise left alone.
            ReissueInfo2Cons(otpr.REISSUE_INFO, ref cons);
            cons.ACTS = FromOtprActs(otpr.ACTS);
            cons.CARRIERS = FromOtprCarriers(otpr.CARRIERS);
            // PAY_INFO must exist before OtprPayments2Cons, which reads pay_type to choose
            // money_type for hand-mode payments. Otpr2ConsPayInfo never returns null, so only the
            // IsEmpty check at the end decides whether PAY_INFO is kept.
            cons.PAY_INFO = Otpr2ConsPayInfo(otpr);
            /* Плательщики - клиенты */
            List<OTPR_CLIENT_v1_11> clients = null;
            // doc_list is known to be non-empty here, so departure-side recipients always come
            // from the first document's CLIENTS. The sender and arrival recipients come from the
            // last document's CLIENTS, passed as the second argument.
            clients = (doc_list.Count > 0) ? ((OTPR_v1_11)doc_list[0]).CLIENTS : otpr.CLIENTS;
            ConvertClients(clients, otpr.CLIENTS,
            arriving_work, out cons.SENDER, out cons.RECIPIENT);
            cons.PAYERS = ConvertPayers(otpr.PAYERS);
            /* Плательщики - клиенты #############################*/

            /* Счета */
            cons = OtprPayments2Cons(otpr.PAYERS, cons);

            // The remaining sections are independent mappings. Each returns null for a null
            // source, and most also return null for an empty one.
            cons.FRONTIER_MARKS = FromOtprFrontier_marks(otpr.FRONTIER_MARKS);
            cons.PASS_MARKS = FromOtprPass_marks(otpr.PASS_MARKS);
            cons.PROLONGATIONS = FromOtprProlongations(otpr.PROLONGATIONS);
            cons.RW_STATMENTS = OtprRWStatments2Cons(otpr.RW_STATMENTS);
            cons.SENDER_DOCS = OtprSenderDocs2Cons(otpr.SENDER_DOCS);
            cons.SENDER_STATEMENTS = OtprSenderStatments2Cons(otpr.SENDER_STATMENTS);
            // Acts are passed alongside the wagons so that each wagon can pick up its own cut-off
            // act. FromOtprActs has already excluded those wagon acts from ACTS.
            cons.WAGONS = WagonsFromOTPRWagons(otpr.WAGONS, otpr.ACTS, otpr.PAC);
            cons.CONTAINERS = ContainersFromOTPRContainers(otpr.CONTAINERS);
            cons.SPECIAL_CONDS = OtprSpecialCond2Cons(otpr.SPEC_CONDS);
            cons.COMMERCIAL_CONDITIONS = OtprCommercialCond2Cons(otpr.COMMERCIAL_CONDITIONS);
            cons.SHTEMPELS = OtprShtempels2Cons(otpr.SHTEMPELS);
            cons.CIM_INFO = OtprCimInfo2Cons(otpr.CIM_INFO);
            cons.CARGO_RECIPIENT = Otpr2CargoRecipient(otpr);
            cons.REFUSE_EPD = Otpr2RefuseEPD(otpr.REFUSE_EPD);

            // Nulling happens only after every helper that writes these sections has run.
            // DetectTransType runs afterwards, so when CARGO_INFO was dropped it skips the country
            // checks and falls back to inner for same-railway UZ routes with different stations.
            if (cons.PAY_INFO.IsEmpty()) { cons.PAY_INFO = null; }
            if (cons.CARGO_INFO.IsEmpty()) { cons.CARGO_INFO = null; }

            // Stored as the numeric enum string, like category. It is null when DetectTransType
            // finds no usable first route.
            CONSIGNMENT.TransType? transtype = DetectTransType(cons);
            cons.trans_type = transtype.HasValue ? transtype.Value.ToString("D") : null;
            // stn_mount is the stn_from of the entry GetRoute returns for CURRENT_ROUTE, or null
            // when there is none.
            cons.stn_mount = DetectStnMount(cons);

            return cons;
        }

        /// <summary>
        /// Copies the series, number and dispatch date from before the reissue. A null reissue
        /// block leaves those consignment fields unchanged.
        /// </summary>
        private void ReissueInfo2Cons(OTPR_REISSUE_v1_11 reissue_info, ref CONSIGNMENT cons)
        {
            if (reissue_info == null)
            {
                return;
            }

            cons.ser_before_recons = reissue_info.doc_seria;
            cons.num_before_recons = reissue_info.doc_num;
            cons.set_time_before_recons = reissue_info.date_otpr;
        }

        /// <summary>
        /// An absent refusal block maps to null, so REFUSE_EPD stays unset on the consignment.
        /// </summary>
        private CONS_REFUSE_EPD Otpr2RefuseEPD(OTPR_REFUSE_EPD_v1_11 otpr_refuse_epd)
        {
            if (otpr_refuse_epd == null)
            {
                return null;
            }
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
        /// Collects only non-wagon acts; wagon acts (see IsWagonAct) are attached to their wagons
        /// in WagonsFromOTPRWagons instead. The list is created on the first kept act, so a null
        /// input, an empty input or one holding only wagon acts all yield null.
        /// </summary>
        private List<CONS_ACT> FromOtprActs(List<OTPR_ACT_v1_11> otpr_acts)
        {
            if (otpr_acts == null)
            {
                return null;
            }

            List<CONS_ACT> cons_acts = null;
            CONS_ACT cons_act;

            foreach (OTPR_ACT_v1_11 act in otpr_acts)
            {
                if (IsWagonAct(act)) continue;

                cons_act = OtprAct2ConsAct(act);
                if (cons_acts == null) { cons_acts = new List<CONS_ACT>(); }
                cons_acts.Add(cons_act);
            }

            return cons_acts;
        }

        /// <summary>
        /// The raw type is copied first and then replaced by a numeric code for three known names:
        /// "common" becomes "0", "commercial" becomes "1" and "GY-23a" becomes "4". Any other
        /// value, including one that is already numeric, passes through unchanged, and a null type
        /// stays null.
        /// </summary>
        private CONS_ACT OtprAct2ConsAct(OTPR_ACT_v1_11 otpr_act)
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
                    case "GY-23a":
                        cons_act.type = "4";
                        break;
                }
            }

            return cons_act;
        }

        /// <summary>
        /// Maps carriers one to one in input order. The list is allocated lazily, so null or empty
        /// input yields null rather than an empty list.
        /// </summary>
        private List<CONS_CARRIER> FromOtprCarriers(List<OTPR_CARRIER_v1_11> otpr_carriers)
        {
            if (otpr_carriers == null)
            {
                return null;
            }

            List<CONS_CARRIER> cons_carriers = null;
            CONS_CARRIER cons_carrier;

            foreach (OTPR_CARRIER_v1_11 carrier in otpr_carriers)
            {
                cons_carrier = OtprCarrier2ConsCarrier(carrier);
                if (cons_carriers == null) { cons_carriers = new List<CONS_CARRIER>(); }
                cons_carriers.Add(cons_carrier);
            }

            return cons_carriers;
        }

        /// <summary>
        /// A straight field copy. zd_kod_in and zd_kod_out go to rw_smgs_in and rw_smgs_out whole;
        /// carriers get no two-character reduction even when ItIsSmgs2015 is set.
        /// </summary>
        private CONS_CARRIER OtprCarrier2ConsCarrier(OTPR_CARRIER_v1_11 otpr_carrier)
        {
            CONS_CARRIER cons_carrier = new CONS_CARRIER();

            cons_carrier.address = otpr_carrier.address;
            cons_carrier.esr_in = otpr_carrier.esr_in;
            cons_carrier.esr_name_in = otpr_carrier.esr_name_in;
            cons_carrier.esr_name_out = otpr_carrier.esr_name_out;
            cons_carrier.esr_out = otpr_carrier.esr_out;
            cons_carrier.code = otpr_carrier.kod;
            cons_carrier.name = otpr_carrier.name;
            cons_carrier.sector_num = otpr_carrier.sector_num;
            cons_carrier.status = otpr_carrier.status;
            cons_carrier.rw_smgs_in = otpr_carrier.zd_kod_in;
            cons_carrier.rw_smgs_out = otpr_carrier.zd_kod_out;

            return cons_carrier;
        }

        #region borders

        /// <summary>
        /// Same lazy-list pattern as FromOtprCarriers: null or empty input yields null, otherwise
        /// one mark per input element in order.
        /// </summary>
        private List<CONS_FRONTIER_MARK> FromOtprFrontier_marks(List<OTPR_FRONTIER_MARK_v1_11> otpr_frontier_marks)
        {
            if (otpr_frontier_marks == null)
            {
                return null;
            }

            List<CONS_FRONTIER_MARK> cons_frontier_marks = null;
            CONS_FRONTIER_MARK cons_frontier_mark;

            foreach (OTPR_FRONTIER_MARK_v1_11 otpr_frontier_mark in otpr_frontier_marks)
            {
                cons_frontier_mark = OtprFrontier_mark2ConsFrontier_mark(otpr_frontier_mark);
                if (cons_frontier_marks == null) { cons_frontier_marks = new List<CONS_FRONTIER_MARK>(); }
                cons_frontier_marks.Add(cons_frontier_mark);
            }
            return cons_frontier_marks;
        }

        /// <summary>
        /// zd_kod is kept whole in rw_smgs. Frontier marks are not affected by the format flag.
        /// </summary>
        private CONS_FRONTIER_MARK OtprFrontier_mark2ConsFrontier_mark(OTPR_FRONTIER_MARK_v1_11 otpr_frontier_mark)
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
        /// Same null/empty-to-null behaviour and input order as the frontier mark mapper.
        /// </summary>
        private List<CONS_PASS_MARK> FromOtprPass_marks(List<OTPR_PASS_MARK_v1_11> otpr_pass_marks)
        {
            if (otpr_pass_marks == null)
            {
                return null;
            }

            List<CONS_PASS_MARK> cons_pass_marks = null;
            CONS_PASS_MARK cons_pass_mark;

            foreach (OTPR_PASS_MARK_v1_11 otpr_pass_mark in otpr_pass_marks)
            {
                cons_pass_mark = OtprPass_mark2ConsPass_mark(otpr_pass_mark);
                if (cons_pass_marks == null) { cons_pass_marks = new List<CONS_PASS_MARK>(); }
                cons_pass_marks.Add(cons_pass_mark);
            }

            return cons_pass_marks;
        }

        private CONS_PASS_MARK OtprPass_mark2ConsPass_mark(OTPR_PASS_MARK_v1_11 otpr_pass_mark)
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
        /// Lazy list like the mark mappers: null or empty gives null, otherwise one prolongation
        /// per element in order.
        /// </summary>
        private List<CONS_PROLONGATION> FromOtprProlongations(List<OTPR_PROLONGATION_v1_11> otpr_prolongations)
        {
            if (otpr_prolongations == null)
            {
                return null;
            }

            List<CONS_PROLONGATION> cons_prolongations = null;
            CONS_PROLONGATION cons_prolongation;

            foreach (OTPR_PROLONGATION_v1_11 otpr_prolongation in otpr_prolongations)
            {
                cons_prolongation = OtprProlongation2ConsProlongation(otpr_prolongation);
                if (cons_prolongations == null) { cons_prolongations = new List<CONS_PROLONGATION>(); }
                cons_prolongations.Add(cons_prolongation);
            }

            return cons_prolongations;
        }

        /// <summary>
        /// The source's reason lands in code and its type in type_pr. The delay start and end dates
        /// become date_from and date_to.
        /// </summary>
        private CONS_PROLONGATION OtprProlongation2ConsProlongation(OTPR_PROLONGATION_v1_11 otpr_prolongation)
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

        private string DetectStnMount(CONSIGNMENT cons)
        {
            // Relies on OtprRoute2ConsRoute having marked the current route. Returns null when
            // GetRoute finds no CURRENT_ROUTE entry.
            CONS_FROM_TO fromto = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            if (fromto == null) { return null; }
            return fromto.stn_from;
        }
        #endregion
        #region payments

        /// <summary>
        /// For each payer that has PAYS, every code/subcode pair is looked up through
        /// PaysDB.OtprPay2ConsPay, and pairs for which it returns null are dropped. Surviving
        /// payments get a decimal sum, the currency, station, date and domain "0", and are handed
        /// to cons.AddPayment. Returns the same consignment that was passed in.
        /// </summary>
        private CONSIGNMENT OtprPayments2Cons(List<OTPR_PL_v1_11> otpr_payers, CONSIGNMENT cons)
        {
            if (otpr_payers == null) { return cons; }
            CONS_PAYMENT cons_payment;
            CONS_PAYMENT transport_payment = null;
            CONS_GU57 cons_gu57;

            foreach (OTPR_PL_v1_11 payer in otpr_payers)
            {
                if (payer.PAYS == null) { continue; }

                // Searched again for each payer, so it can also match a "556" departure payment
                // added by AddPayment while an earlier payer was processed. The first match in
                // list order wins.
                transport_payment = null;
                if (cons.PAYMENTS != null)
                {
                    foreach(CONS_PAYMENT pmt in cons.PAYMENTS)
                    {
                        if ((pmt.code == "556") && (pmt.direction != null) && (pmt.direction == CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D")))
                        {
                            transport_payment = pmt;
                            break;
                        }
                    }
                }

                foreach (OTPR_PAY_v1_11 otpr_pay in payer.PAYS)
                {
                    cons_payment = PaysDB.OtprPay2ConsPay(otpr_pay.kod, otpr_pay.podkod);
                    if (cons_payment == null) { continue; }
                    
                    cons_payment.sum = OtprSum2ConsSum(otpr_pay.summa);
                    cons_payment.currency = otpr_pay.currency;
                    cons_payment.stn = otpr_pay.stn;
                    cons_payment.date = otpr_pay.date;
                    cons_payment.domain = "0";
                    // For payments whose looked-up template carries a hand_mode, money_type is
                    // CASH when PAY_INFO.pay_type is CASH_ARRIVE or CASH_DEPART, and ACCOUNT
                    // otherwise. hand_mode is then reset to "0". If PAY_INFO is null, money_type
                    // is left as the lookup returned it.
                    if (cons_payment.hand_mode != null)
                    {
                        if (cons.PAY_INFO != null)
                        {
                            cons_payment.money_type = ((cons.PAY_INFO.pay_type == CONS_PAY_INFO.PAY_TYPE.CASH_ARRIVE.ToString("D")) || (cons.PAY_INFO.pay_type == CONS_PAY_INFO.PAY_TYPE.CASH_DEPART.ToString("D"))) ? CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D") : CONS_PAYMENT.MONEY_TYPE.ACCOUNT.ToString("D");
                        }
                        cons_payment.hand_mode = "0";
                    }



                    // A departure payment with code "555" copies its sum onto the "556" departure
                    // payment found above. With several such pays, the last one processed
                    // determines that sum.
                    if ((cons_payment.code == "555") & (cons_payment.direction == CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D")) && (transport_payment != null))
                    {
                        transport_payment.sum = cons_payment.sum;
                    }


                    // A pay carrying a document number is treated as cash, overriding the
                    // hand-mode choice above. A GU57 record with the same code, direction and
                    // decimal sum is registered through AddGU57 before the payment itself is
                    // added.
                    if (otpr_pay.nom_doc != null)
                    {
                        cons_payment.money_type = CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D");
                        cons_gu57 = new CONS_GU57();
                        cons_gu57.code = cons_payment.code;
                        cons_gu57.direction = cons_payment.direction;
                        cons_gu57.num = otpr_pay.nom_doc;
                        cons_gu57.series = otpr_pay.ser_doc;
                        cons_gu57.sum = OtprSum2ConsSum(otpr_pay.summa);
                        cons.AddGU57(cons_gu57);
                    }
                    cons.AddPayment(cons_payment);

                }
            }
            return cons;
        }

        /// <summary>
        /// Treats the input as an amount in hundredths and inserts a point before the last two
        /// characters: "7" gives "0.07", "42" gives "0.42" and "12345" gives "123.45". Null stays
        /// null and an empty string stays empty; the characters are not checked for digits. Div100
        /// does the same shift but returns null for an empty string.
        /// </summary>
        public static string OtprSum2ConsSum(string otpr_sum)
        {
            if (otpr_sum == null) { return null; }
            if (otpr_sum.Length == 0) { return ""; }
            if (otpr_sum.Length == 1) { return "0.0"+otpr_sum; }
            if (otpr_sum.Length == 2) { return "0." + otpr_sum; }

            string s = otpr_sum.Substring(0, otpr_sum.Length - 2) + "." + otpr_sum.Substring(otpr_sum.Length - 2, 2);

            return s;
        }
        #endregion

        #region PAY_INFO

        /// <summary>
        /// Builds PAY_INFO from the document's own fields, the SCHEMA list, readdressing data of
        /// the highest-index route, TEXT and TAKS. It always returns a new object, even when
        /// nothing gets filled.
        /// </summary>
        private CONS_PAY_INFO Otpr2ConsPayInfo(OTPR_v1_11 otpr)
        {
            CONS_PAY_INFO pay_info = new CONS_PAY_INFO();

            pay_info.pay_type = otpr.type_pay;
            pay_info.distance = otpr.distance_way;
            // When the distance is flagged manual ("1"), the same value is stored both as distance
            // and as hand_distance.
            if (otpr.pr_distance == "1")//расстояние ручное
            {
                pay_info.hand_distance = otpr.distance_way;
            }

            // Automatic and manual schemas are joined separately. An empty manual result becomes
            // null, while an empty automatic result stays "".
            pay_info.carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, false);
            pay_info.hand_carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, true);
            if ((pay_info.hand_carry_sch != null) && (pay_info.hand_carry_sch.Length == 0)) { pay_info.hand_carry_sch = null; }

            // Uses the route with the largest numeric index, whatever list order
            // OtprRoute2ConsRoute sorted ROUTE into.
            OTPR_ROUTE_v1_11 route = GetLastRoute(otpr.ROUTE);
            if (route != null)
            {
                if (route.PEREADR_INFO != null)
                {
                    pay_info.pay_type_old = route.PEREADR_INFO.type_pay_old;
                }
            }

            if (otpr.TEXT != null)
            {
                pay_info.calc_reason = otpr.TEXT.calc_reason;
            }

            if (otpr.TAKS != null)
            {
                
                // Each TAKS entry may append its iskl_tar to the automatic or the manual code list
                // and set one coefficient. Codes are comma-joined in input order, so two automatic
                // entries with iskl_tar "A" and "B" give tariff_code "A,B". Coefficients are
                // overwritten, so the last matching entry wins.
                foreach (OTPR_TAKS_v1_11 taks in otpr.TAKS)
                {
                    if (taks.iskl_mode == OTPR_TAKS_v1_11.ISKL_MODE.AUTOMATIC.ToString("D"))
                    {
                        // Emptiness, not a counter, decides whether a comma is added, so an empty
                        // first code is not followed by a separator.
                        if (String.IsNullOrEmpty(pay_info.tariff_code)) { pay_info.tariff_code = ""; } else { pay_info.tariff_code += ","; }
                        pay_info.tariff_code += taks.iskl_tar;
                    }

                    if (taks.iskl_mode == OTPR_TAKS_v1_11.ISKL_MODE.MANUAL.ToString("D"))
                    {
                        if (String.IsNullOrEmpty(pay_info.hand_tariff_code)) { pay_info.hand_tariff_code = ""; } else { pay_info.hand_tariff_code += ","; }
                        pay_info.hand_tariff_code += taks.iskl_tar;
                    }

                    // COEFF_TYPE3_UP_DOWN feeds coeff_hilo or hand_coeff_hilo, and any other
                    // coeff_type feeds coeff or hand_coeff. A coeff_mode matching neither
                    // AUTOMATIC nor MANUAL sets nothing.
                    if (taks.coeff_type == OTPR_TAKS_v1_11.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D"))
                    {
                        if (taks.coeff_mode == OTPR_TAKS_v1_11.COEFF_MODE.AUTOMATIC.ToString("D"))
                        {
                            pay_info.coeff_hilo = taks.coeff_value;
                        }
                        else if (taks.coeff_mode == OTPR_TAKS_v1_11.COEFF_MODE.MANUAL.ToString("D"))
                        {
                            pay_info.hand_coeff_hilo = taks.coeff_value;
                        }
                    }
                    else
                    {
                        if (taks.coeff_mode == OTPR_TAKS_v1_11.COEFF_MODE.AUTOMATIC.ToString("D"))
                        {
                            pay_info.coeff = taks.coeff_value;
                        }
                        else if (taks.coeff_mode == OTPR_TAKS_v1_11.COEFF_MODE.MANUAL.ToString("D"))
                        {
                            pay_info.hand_coeff = taks.coeff_value;
                        }
                    }

                }
                
            }

            return pay_info;
        }

        /// <summary>
        /// Picks the route whose index converts to the greatest integer. On ties the earlier route
        /// wins, because the comparison is strict. A route whose index fails to convert keeps -1,
        /// and any route with a negative index can never be chosen, so an empty list or one where
        /// every index fails returns null.
        /// </summary>
        private OTPR_ROUTE_v1_11 GetLastRoute(List<OTPR_ROUTE_v1_11> routes)
        {
            if(routes==null){return null;}
            int max_ind = -1;
            OTPR_ROUTE_v1_11 last_route = null;
            int ind;

            foreach (OTPR_ROUTE_v1_11 rt in routes)
            {
                ind = -1;
                try
                {
                    ind = Convert.ToInt32(rt.index);
                } catch { ; }
                if (ind > max_ind)
                {
                    max_ind = ind;
                    last_route = rt;
                }

            }


            return last_route;
        }

        /// <summary>
        /// Checks Count up front, so an empty list gives null. Each element becomes one entry built
        /// from code, param and param_de.
        /// </summary>
        private List<CONS_COMMERCIAL_CONDITION> OtprCommercialCond2Cons(List<OTPR_COMMERCIAL_CONDITION_v1_11> otpr_conds)
        {
            if ((otpr_conds == null) || (otpr_conds.Count == 0)) { return null; }

            List<CONS_COMMERCIAL_CONDITION> cons_conds = new List<CONS_COMMERCIAL_CONDITION>();
            foreach (OTPR_COMMERCIAL_CONDITION_v1_11 cond in otpr_conds)
            {
                cons_conds.Add(new CONS_COMMERCIAL_CONDITION(cond.code, cond.param, cond.param_de));
            }
            return cons_conds;
        }

        /// <summary>
        /// Arguments go to the constructor by position, so reordering them changes which
        /// consignment field each value lands in. Null or empty input gives null.
        /// </summary>
        private List<CONS_SENDER_DOC> OtprSenderDocs2Cons(List<OTPR_SENDER_DOC_v1_11> otpr_sender_docs)
        {
            if ((otpr_sender_docs == null) || (otpr_sender_docs.Count == 0)) { return null; }

            List<CONS_SENDER_DOC> cons_sender_docs = new List<CONS_SENDER_DOC>();
            foreach (OTPR_SENDER_DOC_v1_11 otpr_sender_doc in otpr_sender_docs)
            {
                cons_sender_docs.Add(new CONS_SENDER_DOC(otpr_sender_doc.id, otpr_sender_doc.description, otpr_sender_doc.kol, otpr_sender_doc.doc_date, otpr_sender_doc.doc_num, otpr_sender_doc.doc_type, otpr_sender_doc.doc_type_name, otpr_sender_doc.kod_zd_use));
            }
            return cons_sender_docs;
        }

        /// <summary>
        /// Same shape as the commercial condition mapper: one statement per element built from
        /// code, param and param_de, and null for null or empty input.
        /// </summary>
        private List<CONS_SENDER_STATEMENT> OtprSenderStatments2Cons(List<OTPR_SENDER_STATMENT_v1_11> otpr_statments)
        {
            if ((otpr_statments == null) || (otpr_statments.Count == 0)) { return null; }

            List<CONS_SENDER_STATEMENT> list = new List<CONS_SENDER_STATEMENT>();
            foreach (OTPR_SENDER_STATMENT_v1_11 stmt in otpr_statments)
            {
                list.Add(new CONS_SENDER_STATEMENT(stmt.code, stmt.param, stmt.param_de));
            }
            return list;
        }

        /// <summary>
        /// The third constructor argument is always null here; name_metal and name_val follow it by
        /// position.
        /// </summary>
        private List<CONS_SPECIAL_COND> OtprSpecialCond2Cons(List<OTPR_SPEC_COND_v1_11> otpr_spec_conds)
        {
            if ((otpr_spec_conds == null) || (otpr_spec_conds.Count == 0)) { return null; }

            List<CONS_SPECIAL_COND> list = new List<CONS_SPECIAL_COND>();
            foreach (OTPR_SPEC_COND_v1_11 cond in otpr_spec_conds)
            {
                list.Add(new CONS_SPECIAL_COND(cond.code, cond.val, null, cond.name_metal, cond.name_val));
            }
            return list;
        }

        /// <summary>
        /// Null or empty input gives null. Otherwise each statement's code, param and param_de are
        /// copied into a new entry in order.
        /// </summary>
        private List<CONS_RW_STATMENT> OtprRWStatments2Cons(List<OTPR_RW_STATMENT_v1_11> otpr_statments)
        {
            if ((otpr_statments == null) || (otpr_statments.Count == 0)) { return null; }

            List<CONS_RW_STATMENT> cons_statments = new List<CONS_RW_STATMENT>();
            CONS_RW_STATMENT cons_statment;
            foreach (OTPR_RW_STATMENT_v1_11 otpr_statment in otpr_statments)
            {
                cons_statment = new CONS_RW_STATMENT();
                cons_statment.code = otpr_statment.code;
                cons_statment.param = otpr_statment.param;
                cons_statment.param_de = otpr_statment.param_de;
                cons_statments.Add(cons_statment);
            }
            return cons_statments;
        }

        #endregion

        /// <summary>
        /// route_num is the position after sorting and max_routes the total count. The last
        /// position becomes CURRENT_ROUTE without npp, and every other position becomes
        /// PREVIOUS_ROUTE with a 1-based npp. For three routes, positions 0 and 1 get npp "1" and
        /// "2", and position 2 is current.
        /// </summary>
        private CONS_FROM_TO FromOtprRoute(OTPR_ROUTE_v1_11 otpr_route, int route_num, int max_routes)
        {
            if (otpr_route == null) { return null; }

            CONS_FROM_TO cons_from_to = new CONS_FROM_TO();
            if (route_num == (max_routes - 1))
            {
                cons_from_to.ind = CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE.ToString("D");
            } else
            {
                cons_from_to.ind = CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE.ToString("D");
                cons_from_to.npp = (route_num + 1).ToString("D");
            }


            cons_from_to.stn_from = otpr_route.stn_from;
            cons_from_to.name_from = otpr_route.name_from;
            cons_from_to.rw_from = otpr_route.rw_from;
            cons_from_to.stn_to = otpr_route.stn_to;
            cons_from_to.name_to = otpr_route.name_to;
            cons_from_to.rw_to = otpr_route.rw_to;
            cons_from_to.rw_smgs_from = otpr_route.zd_otpr;
            cons_from_to.rw_smgs_to = otpr_route.zd_nazn;

            // In the flagged format the administration fields are replaced with the last two
            // characters of zd_otpr and zd_nazn, so "12345" becomes "45". The full codes remain in
            // rw_smgs_from and rw_smgs_to.
            if (ItIsSmgs2015)
            {
                cons_from_to.rw_from = GetTwoLastChars(otpr_route.zd_otpr);
                cons_from_to.rw_to = GetTwoLastChars(otpr_route.zd_nazn);
            }


            CONS_FROM_TO_LOC from_to_loc;
            if (otpr_route.LOCALIZATION != null)
            {
                from_to_loc = new CONS_FROM_TO_LOC();
                from_to_loc.lang = otpr_route.LOCALIZATION.lang;
                from_to_loc.name_from = otpr_route.LOCALIZATION.name_from;
                from_to_loc.name_to = otpr_route.LOCALIZATION.name_to;
                cons_from_to.FROM_TO_LOC = from_to_loc;
            }

            // Joints are converted in input order. A null joint element becomes a null entry in
            // JOINTS, because CreateJointFromOtprJoint returns null for it.
            CONS_JOINT cons_joint;
            if (otpr_route.JOINTS != null)
            {
                foreach (OTPR_JOINT_v1_11 otpr_joint in otpr_route.JOINTS)
                {
                    cons_joint = CreateJointFromOtprJoint(otpr_joint);
                    if (cons_from_to.JOINTS == null) { cons_from_to.JOINTS = new List<CONS_JOINT>(); }
                    cons_from_to.JOINTS.Add(cons_joint);
                }
            }
            return cons_from_to;
        }

        /// <summary>
        /// rw_id comes from admin unless the format flag is set, in which case it is the last two
        /// characters of zd_kod (null when zd_kod is null). zd_kod itself is kept whole in rw_smgs.
        /// </summary>
        private CONS_JOINT CreateJointFromOtprJoint(OTPR_JOINT_v1_11 otpr_joint)
        {
            if (otpr_joint == null) { return null; }
            CONS_JOINT cons_joint = new CONS_JOINT();
            cons_joint.cross_time = otpr_joint.cross_time;
            cons_joint.direction = otpr_joint.direction;
            cons_joint.stn = otpr_joint.stn;
            cons_joint.name = otpr_joint.stn_name;
            cons_joint.rw_id = otpr_joint.admin;
            cons_joint.port_name = otpr_joint.port_name;
            cons_joint.rw_smgs = otpr_joint.zd_kod;

            if (ItIsSmgs2015)
            {
                cons_joint.rw_id = GetTwoLastChars(otpr_joint.zd_kod);
            }

            if (otpr_joint.LOCALIZATION != null)
            {
                cons_joint.LOCALIZATION = new JOINT_LOC();
                cons_joint.LOCALIZATION.lang = otpr_joint.LOCALIZATION.lang;
                cons_joint.LOCALIZATION.name = otpr_joint.LOCALIZATION.stn_name;
            }

            return cons_joint;
        }

        /// <summary>
        /// Rebuilds FROM_TO from scratch: the document's routes in sorted order, optionally
        /// followed by a current route built from OTPRDP. The sort mutates otpr.ROUTE itself, so
        /// later readers of otpr.ROUTE see the sorted order.
        /// </summary>
        private CONSIGNMENT OtprRoute2ConsRoute(OTPR_v1_11 otpr, CONSIGNMENT cons)
        {
            cons.FROM_TO = new List<CONS_FROM_TO>();

            CONS_FROM_TO from_to;

            if (otpr.ROUTE != null)
            {
                SorterRoute_v1_11 sorter = new SorterRoute_v1_11();
                otpr.ROUTE.Sort(sorter);
                otpr.ROUTE.Sort(sorter);
                
                OTPR_ROUTE_v1_11 otpr_route;


                for (int i = 0; i < otpr.ROUTE.Count; i++)
                {
                    otpr_route = otpr.ROUTE[i];
                    from_to = FromOtprRoute(otpr_route, i, otpr.ROUTE.Count);
                    if (from_to != null) { cons.FROM_TO.Add(from_to); }

                    // Readdressing data on each route overwrites seria_old and num_old, including
                    // the values ConvertOtpr2Cons took from OTPRDP, so the last route with
                    // PEREADR_INFO wins. A non-null date_pereadr replaces REDIRECT with a fresh
                    // one-element list, keeping only the latest redirect time, with ind "0".
                    if (otpr_route.PEREADR_INFO != null)
                    {
                        cons.seria_old = otpr_route.PEREADR_INFO.ser_perv_doc;
                        cons.num_old = otpr_route.PEREADR_INFO.nom_perv_doc;
                        if (otpr_route.PEREADR_INFO.date_pereadr != null)
                        {
                            cons.REDIRECT = new List<CONS_REDIRECT>();
                            CONS_REDIRECT cons_redirect = new CONS_REDIRECT();
                            cons.REDIRECT.Add(cons_redirect);
                            cons_redirect.ind = "0";
                            cons_redirect.redirect_time = otpr_route.PEREADR_INFO.date_pereadr;
                        }
                    }
                }
            }

            // When OTPRDP is present, a lone route is first demoted to PREVIOUS_ROUTE, and a new
            // CURRENT_ROUTE entry is appended with its origin taken from OTPRDP. Its destination,
            // and rw_to, are copied from whatever GetRoute returns for PREVIOUS_ROUTE. With no
            // previous route the destination stays unset.
            if (otpr.OTPRDP != null)
            {
                if ((cons.FROM_TO != null) && (cons.FROM_TO.Count == 1))
                {
                    foreach (CONS_FROM_TO f in cons.FROM_TO)
                    {
                        f.ind = CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE.ToString("D");
                    }
                }

                CONS_JOINT cons_joint;

                if (cons.FROM_TO == null) { cons.FROM_TO = new List<CONS_FROM_TO>(); }
                from_to = new CONS_FROM_TO();
                cons.FROM_TO.Add(from_to);

                from_to.ind = CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE.ToString("D");
                from_to.name_from = otpr.OTPRDP.stn_name_otpr;
                from_to.stn_from = otpr.OTPRDP.stn_otpr;

                from_to.rw_from = otpr.OTPRDP.admin_otpr;
                from_to.rw_smgs_from = otpr.OTPRDP.zd_otpr;
                from_to.rw_smgs_to = otpr.OTPRDP.zd_nazn;

                // In the flagged format rw_from and rw_to are first set from the zd codes. rw_to
                // is then replaced by the previous route's rw_to if a previous route is found.
                if (ItIsSmgs2015)
                {
                    from_to.rw_from = GetTwoLastChars(otpr.OTPRDP.zd_otpr);
                    from_to.rw_to = GetTwoLastChars(otpr.OTPRDP.zd_nazn);
                }

                if (otpr.OTPRDP.JOINTS != null)
                {
                    foreach (OTPR_JOINT_v1_11 otpr_joint in otpr.OTPRDP.JOINTS)
                    {
                        cons_joint = CreateJointFromOtprJoint(otpr_joint);
                        if (from_to.JOINTS == null) { from_to.JOINTS = new List<CONS_JOINT>(); }
                        from_to.JOINTS.Add(cons_joint);
                    }
                }


                {
                    CONS_FROM_TO prev_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);
                    if (prev_route != null)
                    {
                        from_to.stn_to = prev_route.stn_to;
                        from_to.name_to = prev_route.name_to;
                        from_to.rw_to = prev_route.rw_to;

                        // A localisation block is created if either side has one. Its lang prefers
                        // the previous route's. The else branch is reached only when
                        // OTPRDP.LOCALIZATION is non-null, because the enclosing condition
                        // requires one of the two. name_from comes only from OTPRDP and name_to
                        // only from the previous route.
                        if ((prev_route.FROM_TO_LOC != null) || (otpr.OTPRDP.LOCALIZATION != null))
                        {
                            from_to.FROM_TO_LOC = new CONS_FROM_TO_LOC();

                            if (prev_route.FROM_TO_LOC != null)
                            {
                                from_to.FROM_TO_LOC.lang = prev_route.FROM_TO_LOC.lang;
                            }
                            else
                            {
                                from_to.FROM_TO_LOC.lang = otpr.OTPRDP.LOCALIZATION.lang;
                            }

                            if (otpr.OTPRDP.LOCALIZATION != null)
                            {
                                from_to.FROM_TO_LOC.name_from = otpr.OTPRDP.LOCALIZATION.stn_name_otpr;
                            }
                            if (prev_route.FROM_TO_LOC != null)
                            {
                                from_to.FROM_TO_LOC.name_to = prev_route.FROM_TO_LOC.name_to;
                            }
                        }
                    }

                }

            }

            // A single remaining entry is always the current route, whether it came from ROUTE or
            // from OTPRDP alone.
            if ((cons.FROM_TO != null) && (cons.FROM_TO.Count == 1))
            {
                cons.FROM_TO[0].ind = CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE.ToString("D");
            }

            // trans_plan is attached after the current/previous marking is final, so it lands on
            // the OTPRDP entry when one was appended.
            if ((otpr.TEXT != null) && (otpr.TEXT.trans_plan != null))
            {
                CONS_FROM_TO to = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
                if (to != null)
                {
                    to.transplan = otpr.TEXT.trans_plan;
                }
            }


            return cons;
        }






        #region support

        /// <summary>
        /// Same decimal shift as OtprSum2ConsSum, except that an empty string returns null instead
        /// of "": "5" gives "0.05" and "250" gives "2.50".
        /// </summary>
        private string Div100(string value)
        {
            if (value == null) { return null; }
            if (value.Length == 0) { return null; }
            if (value.Length == 1) { return "0.0" + value; };
            if (value.Length == 2) { return "0." + value; };
            return (value.Insert(value.Length - 2, "."));
        }



        /// <summary>
        /// priznak "1" takes precedence over vid. Otherwise vid goes through Convert.ToInt32, which
        /// throws on non-numeric text. Values 2, 3, 4, 6, 10, 14 and 15 map to a category; 5, 7, 8,
        /// 9 and every other number give null.
        /// </summary>
        private CONSIGNMENT.Category? DetectCategory(OTPR_v1_11 otpr)
        {
            if (otpr.priznak == "1") { return CONSIGNMENT.Category.no_work_park; }

            if ((otpr.vid != null) && (otpr.vid.Length > 0))
            {
                switch (Convert.ToInt32(otpr.vid))
                {
                    case 2: return CONSIGNMENT.Category.wagon;
                    case 3: return CONSIGNMENT.Category.route;
                    case 4: return CONSIGNMENT.Category.container;
                    case 5:
                    case 7:
                    case 8:
                    case 9:
                        break;
                    case 6: return CONSIGNMENT.Category.wagon_group;
                    case 10: return CONSIGNMENT.Category.scep;
                    case 14: return CONSIGNMENT.Category.container_route;
                    case 15: return CONSIGNMENT.Category.container_group;
                }
            }
            return null;
        }

        /// <summary>
        /// Classifies by the first FROM_TO entry. When there are several entries, that is the
        /// earliest sorted route, not necessarily the current one. Returns null when there is no
        /// route or either railway code on it is missing.
        /// </summary>
        private CONSIGNMENT.TransType? DetectTransType(CONSIGNMENT cons)
        {
            if ((cons.FROM_TO == null) || (cons.FROM_TO.Count == 0) || (cons.FROM_TO[0].rw_from == null) || (cons.FROM_TO[0].rw_to == null)) { return null; }
            if ((cons.FROM_TO != null) && (cons.FROM_TO.Count > 0))
            {
                CONS_FROM_TO vp = cons.FROM_TO[0];
                // When both ends are on the same railway: a non-UZ railway means transit, and UZ
                // with equal stations means local. Otherwise the cargo countries decide between
                // export and import, and anything else is inner. For example, rw_from = rw_to =
                // UZ, different stations, country_from equal to the UKRNAINE code and country_to
                // an SMGS country gives export_sng.
                if (vp.rw_from == vp.rw_to)
                {
                    if (vp.rw_from != CONSIGNMENT.RAILWAY.UZ.ToString("D"))
                    {
                        return CONSIGNMENT.TransType.transit;
                    }
                    else
                    {
                        if (vp.stn_from == vp.stn_to)
                        {
                            return CONSIGNMENT.TransType.local;
                        }
                        else
                        {
                            if (cons.CARGO_INFO != null)
                            {
                                string ukrainaCode = CONSIGNMENT.COUNTRY.UKRNAINE.ToString("D");
                                if ((cons.CARGO_INFO.country_from == ukrainaCode) && (cons.CARGO_INFO.country_to != ukrainaCode))
                                {
                                    if (CONSIGNMENT.IsSmgsCountry(cons.CARGO_INFO.country_to))
                                    {
                                        return CONSIGNMENT.TransType.export_sng;
                                    }
                                    return CONSIGNMENT.TransType.export_3rd_countries;

                                } else if ((cons.CARGO_INFO.country_to == ukrainaCode) && (cons.CARGO_INFO.country_from != ukrainaCode))
                                {
                                    if (CONSIGNMENT.IsSmgsCountry(cons.CARGO_INFO.country_from))
                                    {
                                        return CONSIGNMENT.TransType.import_sng;
                                    }
                                    return CONSIGNMENT.TransType.import_3rd_countries;
                                }

                            }

                            return CONSIGNMENT.TransType.inner;
                        }
                    }
                }
                else
                {
                    // When the ends are on different railways: starting and ending off UZ is
                    // transit, starting off UZ and ending on UZ is import_sng, and starting on UZ
                    // is export_sng. Cargo countries are not checked here.
                    if (vp.rw_from != CONSIGNMENT.RAILWAY.UZ.ToString("D"))
                    {
                        if (vp.rw_to != CONSIGNMENT.RAILWAY.UZ.ToString("D"))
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
            else
            {
                return CONSIGNMENT.TransType.inner;
            }
        }

        /// <summary>
        /// Joins, in input order and separated by commas, the carry_sch of every schema whose
        /// pr_sch equals the requested kind. For [A automatic, B manual, C automatic] this gives
        /// "A,C" for automatic and "B" for manual. Returns "" when there are entries but none
        /// match, and null for a null or empty list.
        /// </summary>
        private string OTPRSchema2ConsignmentSchema(List<OTPR_SCHEMA_v1_11> otpr_schemas, bool is_manual)
        {
            if (otpr_schemas == null) 
            { 
                return null;
            }

            if (otpr_schemas.Count == 0)
            {
                return null;
            }

            string result = "";

            String strSchema = is_manual ? OTPR_SCHEMA_v1_11.KIND_PR_SHC.MANUAL.ToString("D") : OTPR_SCHEMA_v1_11.KIND_PR_SHC.AUMOMATIC.ToString("D");
            foreach (OTPR_SCHEMA_v1_11 otpr_schema in otpr_schemas)
            {
                if (strSchema != otpr_schema.pr_sch)
                {
                    continue;
                }

                if (result.Length != 0)
                {
                    result += ",";
                }
                result += otpr_schema.carry_sch;
            }

            return result;
        }

        /// <summary>
        /// The sender is the last SENDER-type client of the last document, since each match
        /// replaces the previous one. Departure recipients come from the first document. Arrival
        /// recipients come from the last document, and only when arriving_work is true. A null
        /// otpr_clients returns both outputs as null, even if the first document has clients.
        /// </summary>
        private void ConvertClients(List<OTPR_CLIENT_v1_11> otpr_first_clients, List<OTPR_CLIENT_v1_11> otpr_clients, bool arriving_work, out CONS_SENDER cons_sender, out List<CONS_RECIPIENT> cons_recipients)
        {
            cons_sender = null;
            cons_recipients = null;
            if (otpr_clients == null) { return; }
            string smsender = OTPR_CLIENT_TYPE.SENDER.ToString("D");
            string recipient = OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");

            CONS_RECIPIENT cons_rec;

            if (otpr_first_clients != null)
            {
                foreach (OTPR_CLIENT_v1_11 client in otpr_first_clients)
                {
                    if (client.type != recipient)
                    {
                        continue;
                    }

                    // Unlike the arrival branch below, carrier_kod and carrier_name are copied for
                    // departure recipients.
                    cons_rec = new CONS_RECIPIENT();
                    cons_rec.direction = CONS_CLIENT.DIRECTION.BY_DEPARTURE.ToString("D");
                    cons_rec.code = client.kod;
                    cons_rec.carrier_code = client.carrier_kod;
                    cons_rec.carrier_name = client.carrier_name;
                    cons_rec.name = client.name;
                    cons_rec.adress = client.adress;
                    cons_rec.edrpou = client.okpo;
                    cons_rec.email = client.email;
                    cons_rec.fax = client.fax;
                    cons_rec.mfo = client.mfo;
                    cons_rec.phone = client.phone;
                    cons_rec.nds_pay_code = client.nds_pay_code;
                    cons_rec.account_no = client.account;
                    cons_rec.bank = client.bank;
                    cons_rec.business_unit_num = client.business_unit_num;
                    cons_rec.city = client.city;
                    cons_rec.LOC = OTPR_ClientLoc2CONS_Loc(client.CLIENT_LOC);

                    // The list is recreated for every recipient match, so after this loop it holds
                    // only the last recipient-type client of the first document. Arrival
                    // recipients found below are appended to that same list.
                    cons_recipients = new List<CONS_RECIPIENT>();
                    cons_recipients.Add(cons_rec);
                }
            }

            foreach (OTPR_CLIENT_v1_11 client in otpr_clients)
            {
                if (client.type == smsender)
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
                    cons_sender.fio = client.representative_pib;
                    cons_sender.LOC = OTPR_ClientLoc2CONS_Loc(client.CLIENT_LOC);
                }
                else if ((arriving_work) && (client.type == recipient))
                {
                    // Arrival recipients get no carrier code or carrier name, and no
                    // representative name is copied, unlike the sender.
                    cons_rec = new CONS_RECIPIENT();
                    cons_rec.direction = CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D");
                    cons_rec.code = client.kod;
                    cons_rec.name = client.name;
                    cons_rec.adress = client.adress;
                    cons_rec.edrpou = client.okpo;
                    cons_rec.email = client.email;
                    cons_rec.fax = client.fax;
                    cons_rec.mfo = client.mfo;
                    cons_rec.phone = client.phone;
                    cons_rec.nds_pay_code = client.nds_pay_code;
                    cons_rec.account_no = client.account;
                    cons_rec.bank = client.bank;
                    cons_rec.business_unit_num = client.business_unit_num;
                    cons_rec.city = client.city;
                    cons_rec.LOC = OTPR_ClientLoc2CONS_Loc(client.CLIENT_LOC);

                    if (cons_recipients == null) { cons_recipients = new List<CONS_RECIPIENT>(); }
                    cons_recipients.Add(cons_rec);
                }
            }
        }

        /// <summary>
        /// Produces one CONS_CLIENT_LOC per localisation, in order. Null or empty input gives null.
        /// </summary>
        private List<CONS_CLIENT_LOC> OTPR_ClientLoc2CONS_Loc(List<OTPR_CLIENT_LOC_v1_11> otpr_locs)
        {
            if ((otpr_locs == null)||(otpr_locs.Count==0))
            {
                return null;
            }

            List<CONS_CLIENT_LOC> cons_locs = new List<CONS_CLIENT_LOC>();
            CONS_CLIENT_LOC cons_loc;
            foreach (OTPR_CLIENT_LOC_v1_11 loc in otpr_locs)
            {
                cons_loc = new CONS_CLIENT_LOC();
                cons_loc.lang = loc.lang;
                cons_loc.name = loc.name;
                cons_loc.adress = loc.adress;
                cons_locs.Add(cons_loc);
            }

            return cons_locs;
        }

        /// <summary>
        /// Every payer element yields one CONS_PAYER, so a non-empty input always gives a non-empty
        /// list. direction is set only when type is DEPARTURE_PAYER, ARRIVAL_PAYER or
        /// ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ; other types leave it unset.
        /// </summary>
        private List<CONS_PAYER> ConvertPayers(List<OTPR_PL_v1_11> otpr_payers)
        {
            if ((otpr_payers == null)||(otpr_payers.Count==0))
            {
                return null;
            }
            List<CONS_PAYER> cons_payers = new List<CONS_PAYER>();

            if (otpr_payers != null)
            {
                CONS_PAYER payer;
                CONS_PAYER_LOC cons_payer_locale;

                foreach (OTPR_PL_v1_11 otpr_payers_element in otpr_payers)
                {
                    payer = new CONS_PAYER();
                    if ((otpr_payers_element.type == OTPR_PL_v1_11.TYPE.DEPARTURE_PAYER.ToString("D")) || (otpr_payers_element.type == OTPR_PL_v1_11.TYPE.ARRIVAL_PAYER.ToString("D")) || (otpr_payers_element.type == OTPR_PL_v1_11.TYPE.ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ.ToString("D")))
                    {
                        payer.direction = otpr_payers_element.type;
                    }
                    payer.carrier_code = otpr_payers_element.carrier_kod;
                    payer.carrier_name = otpr_payers_element.carrier_name;
                    payer.code = otpr_payers_element.kod_plat;
                    payer.currency = otpr_payers_element.currency;
                    payer.date_carrier_dog = otpr_payers_element.date_carrier_dog;
                    payer.subcode = otpr_payers_element.podkod_exp;
                    payer.name = otpr_payers_element.name_plat;
                    payer.num_carrier_dog = otpr_payers_element.num_carrier_dog;
                    payer.rw_id = otpr_payers_element.kod_adm;
                    payer.sector_num = otpr_payers_element.sector_num;
                    // The LOCALIZATION list is allocated only when there is at least one entry, so
                    // an empty source list leaves it unset and the loop does nothing.
                    if (otpr_payers_element.LOCALIZATION != null)
                    {
                        if (otpr_payers_element.LOCALIZATION.Count > 0)
                        {
                            payer.LOCALIZATION = new List<CONS_PAYER_LOC>();
                        }
                        foreach (OTPR_PL_LOC_v1_11 loc in otpr_payers_element.LOCALIZATION)
                        {
                            cons_payer_locale = new CONS_PAYER_LOC();
                            cons_payer_locale.lang = loc.lang;
                            cons_payer_locale.adress = loc.adress;
                            cons_payer_locale.name = loc.name;
                            payer.LOCALIZATION.Add(cons_payer_locale);
                        }
                    }

                    cons_payers.Add(payer);
                }
            }

            if (cons_payers.Count == 0) { return null; }

            return cons_payers;
        }




        /// <summary>
        /// A lighter wagon mapping through Wagon2ConsWagon: it does no act matching and produces no
        /// payments, no reload and no PAC fill-in.
        /// </summary>
        private List<CONS_WAGON> WagonsFromCanonicalWagons(List<OTPR_WAGON_v1_11> otpr_wagons)
        {
            if ((otpr_wagons == null) || (otpr_wagons.Count == 0))
            {
                return null;
            }

            List<CONS_WAGON> cons_wagons = new List<CONS_WAGON>();
            CONS_WAGON cons_wagon;
            foreach (OTPR_WAGON_v1_11 otpr_wagon in otpr_wagons)
            {
                cons_wagon = Wagon2ConsWagon(otpr_wagon);
                cons_wagons.Add(cons_wagon);
            }

            return cons_wagons;
        }

        /// <summary>
        /// Copies the wagon fields shared with Wagon2OTPRWagon, plus cargos and seals. The wagon's
        /// negab_v is handed to each cargo as size_overage_cargo.
        /// </summary>
        private CONS_WAGON Wagon2ConsWagon(OTPR_WAGON_v1_11 otpr_wagon)
        {
            CONS_WAGON cons_wagon = new CONS_WAGON();

            cons_wagon.wagon_num = otpr_wagon.nomer;
            cons_wagon.code_firm_owner = otpr_wagon.kod_firm_owner;
            cons_wagon.name_firm_owner = otpr_wagon.name_firm_owner;
            cons_wagon.name_firm_operator = otpr_wagon.name_firm_operator;
            cons_wagon.name_firm_renter = otpr_wagon.name_firm_renter;
            cons_wagon.promoted_by = otpr_wagon.promoted_by;
            cons_wagon.rw_owner = otpr_wagon.kod_adm;
            cons_wagon.axis = otpr_wagon.kol_os;
            cons_wagon.property = otpr_wagon.pr_sobst;
            cons_wagon.use_as = otpr_wagon.use;
            cons_wagon.cond_cnt = otpr_wagon.kol_conductor;
            cons_wagon.size_overage_tools = otpr_wagon.negab_do;
            cons_wagon.size_overage_ps = otpr_wagon.negab_rs;
            cons_wagon.cg_old = otpr_wagon.etsng_old;
            cons_wagon.gng_old = otpr_wagon.gng_old;
            
            cons_wagon.rw_smgs_owner = otpr_wagon.zd_kod;

            if (ItIsSmgs2015)
            {
                cons_wagon.rw_owner = GetTwoLastChars(otpr_wagon.zd_kod);
            }

            if ((otpr_wagon.CARGOS != null) && (otpr_wagon.CARGOS.Count > 0))
            {
                cons_wagon.CARGOS = new List<CONS_CARGO>();
                foreach (OTPR_COLLECT_V_v1_11 collect in otpr_wagon.CARGOS)
                {
                    cons_wagon.CARGOS.Add(LoadCargo(collect, otpr_wagon.negab_v));
                }
            }

            cons_wagon.SEALS = ConvertOtprZPUS2ConsZPUS(otpr_wagon.ZPUS);

            return cons_wagon;
        }

        /// <summary>
        /// An act belongs to a wagon when it names a non-empty vagon_nom and carries a nom_dved.
        /// Such acts are kept out of ACTS and matched to wagons by number instead.
        /// </summary>
        private bool IsWagonAct(OTPR_ACT_v1_11 act)
        {
            return ((act.vagon_nom != null) && (act.vagon_nom.Length > 0) && (act.nom_dved != null));
            
        }

        /// <summary>
        /// For each wagon, the first wagon act with the same number is passed to Wagon2OTPRWagon,
        /// or null when none matches. The acts are scanned again for every wagon.
        /// </summary>
        private List<CONS_WAGON> WagonsFromOTPRWagons(List<OTPR_WAGON_v1_11> otpr_wagons, List<OTPR_ACT_v1_11> otpr_acts, OTPR_PAC_v1_11 otpr_pac)
        {
            if ((otpr_wagons == null) || (otpr_wagons.Count == 0))
            {
                return null;
            }

            List<CONS_WAGON> cons_wagons = new List<CONS_WAGON>();
            OTPR_ACT_v1_11 otpr_act;
            CONS_WAGON cons_wagon;
            foreach (OTPR_WAGON_v1_11 otpr_wagon in otpr_wagons)
            {
                otpr_act = null;

                if (otpr_acts != null)
                {
                    foreach (OTPR_ACT_v1_11 act in otpr_acts)
                    {
                        if (IsWagonAct(act)
                            && (act.vagon_nom != null) && (act.vagon_nom == otpr_wagon.nomer))
                        {
                            otpr_act = act;
                            break;
                        }
                    }
                }

                cons_wagon = Wagon2OTPRWagon(otpr_wagon, otpr_act);
                cons_wagons.Add(cons_wagon);
            }

            // PAC's kol_pac fills places only on the first cargo of the first wagon, and only if
            // that cargo has no places of its own.
            if ((otpr_pac != null) && (cons_wagons.Count > 0) && (cons_wagons[0].CARGOS != null) && (cons_wagons[0].CARGOS.Count > 0))
            {
                if (cons_wagons[0].CARGOS[0].places == null)
                {
                    cons_wagons[0].CARGOS[0].places = otpr_pac.kol_pac;
                }
            }

            return cons_wagons;
        }

        /// <summary>
        /// Full wagon mapping: the shared fields of Wagon2ConsWagon plus weights, tank data, excise
        /// data, tool weight, cut-off act data, reload and payments. rod is translated through
        /// RodWagonDB.OtprRod2Cons.
        /// </summary>
        private CONS_WAGON Wagon2OTPRWagon(OTPR_WAGON_v1_11 otpr_wagon, OTPR_ACT_v1_11 otpr_act)
        {
            CONS_WAGON cons_wagon = new CONS_WAGON();

            cons_wagon.wagon_num = otpr_wagon.nomer;
            cons_wagon.code_firm_owner = otpr_wagon.kod_firm_owner;
            cons_wagon.name_firm_owner = otpr_wagon.name_firm_owner;
            cons_wagon.name_firm_operator = otpr_wagon.name_firm_operator;
            cons_wagon.name_firm_renter = otpr_wagon.name_firm_renter;
            cons_wagon.promoted_by = otpr_wagon.promoted_by;
            cons_wagon.rw_owner = otpr_wagon.kod_adm;
            cons_wagon.axis = otpr_wagon.kol_os;
            cons_wagon.property = otpr_wagon.pr_sobst;
            cons_wagon.use_as = otpr_wagon.use;
            cons_wagon.cond_cnt = otpr_wagon.kol_conductor;
            cons_wagon.size_overage_tools = otpr_wagon.negab_do;
            cons_wagon.size_overage_ps = otpr_wagon.negab_rs;
            cons_wagon.cg_old = otpr_wagon.etsng_old;
            cons_wagon.gng_old = otpr_wagon.gng_old;
            cons_wagon.is_removed = otpr_wagon.is_removed;

            cons_wagon.change = otpr_wagon.pr_zam;
            cons_wagon.remove_weight = otpr_wagon.remove_weight;

            cons_wagon.roller_weight = otpr_wagon.roller_weight;
            cons_wagon.rod = RodWagonDB.OtprRod2Cons(otpr_wagon.rod_vag);
            cons_wagon.max_weight = otpr_wagon.gruzp;
            cons_wagon.calc_weight = otpr_wagon.calc_weight;
            cons_wagon.tare = otpr_wagon.ves_tary_arc;
            cons_wagon.u_tare = otpr_wagon.u_tara;
            cons_wagon.tank_type = otpr_wagon.usl_tip;
            cons_wagon.rw_smgs_owner = otpr_wagon.zd_kod;

            if (ItIsSmgs2015)
            {
                cons_wagon.rw_owner = GetTwoLastChars(otpr_wagon.zd_kod);
            }

            cons_wagon.tank_residual_pressure = otpr_wagon.ostat_davl;
            cons_wagon.tank_release_date = otpr_wagon.pour_off_date;
            cons_wagon.tank_state = otpr_wagon.tank_state;

            cons_wagon.excise_date = otpr_wagon.excise_date;
            cons_wagon.excise_edrpou = otpr_wagon.excise_edrpou;
            cons_wagon.excise_num = otpr_wagon.excise_num;

            if (otpr_wagon.TOOLS!=null){
                cons_wagon.tool_weight = otpr_wagon.TOOLS.ves_tools;
            }


            // Act details are copied only for a wagon marked is_removed "1". A matched act on any
            // other wagon is ignored.
            if (otpr_act != null)
            {
                if (cons_wagon.is_removed == "1") 
                {
                    cons_wagon.ser = otpr_act.ser_dved;
                    cons_wagon.num = otpr_act.nom_dved;
                    cons_wagon.act_num = otpr_act.nom_akt;
                    cons_wagon.act_date = otpr_act.date_akt;
                    cons_wagon.esr = otpr_act.stn_akt;
                    cons_wagon.cut_stn_name = otpr_act.stn_name_akt;
                    cons_wagon.cut_stn_rw = otpr_act.admin_akt;
                    cons_wagon.carrier_kod = otpr_act.carrier_kod;
                    cons_wagon.carrier_name = otpr_act.carrier_name;
                    cons_wagon.cut_rw_smgs = otpr_act.zd_kod;
                    // cut_stn_rw starts as admin_akt and, in the flagged format, is replaced by
                    // the last two characters of the act's zd_kod.
                    if (ItIsSmgs2015)
                    {
                        cons_wagon.cut_stn_rw = GetTwoLastChars(otpr_act.zd_kod);
                    }
                    cons_wagon.act_reason = otpr_act.prichina_akt;
                    cons_wagon.cut_date = otpr_act.date_dved;
                }
            }

            if ((otpr_wagon.CARGOS != null) && (otpr_wagon.CARGOS.Count > 0))
            {
                cons_wagon.CARGOS = new List<CONS_CARGO>();
                foreach (OTPR_COLLECT_v1_11 otpr_collect in otpr_wagon.CARGOS)
                {
                    cons_wagon.CARGOS.Add(LoadCargo(otpr_collect, otpr_wagon.negab_v));
                }
            }

            cons_wagon.SEALS = ConvertOtprZPUS2ConsZPUS(otpr_wagon.ZPUS);
            cons_wagon.RELOAD = OtprReload2Cons(otpr_wagon.PEREGR_V);
            cons_wagon.PAYMENTS = OtprWagonPays2ConsWagonPays(otpr_wagon.PAYS);

            return cons_wagon;
        }

        /// <summary>
        /// Uses the same PaysDB lookup as the document pays, and codes it does not recognise are
        /// skipped. currency is fixed to "980" and domain to "0". Returns null when nothing
        /// survives.
        /// </summary>
        private List<CONS_PAYMENT> OtprWagonPays2ConsWagonPays(List<OTPR_PAY_V_v1_11> otpr_wagon_pays)
        {
            if ((otpr_wagon_pays == null) || (otpr_wagon_pays.Count == 0))
            {
                return null;
            }

            List<CONS_PAYMENT> cons_pays = new List<CONS_PAYMENT>();
            CONS_PAYMENT cons_pay;

            foreach (OTPR_PAY_V_v1_11 otpr_pay in otpr_wagon_pays)
            {
                cons_pay = PaysDB.OtprPay2ConsPay(otpr_pay.kod, otpr_pay.podkod);
                if (cons_pay == null)
                {
                    continue;
                }
                cons_pay.sum = OtprSum2ConsSum(otpr_pay.summa);
                cons_pay.currency = "980";
                cons_pay.domain = "0";
                cons_pays.Add(cons_pay);
            }

            if (cons_pays.Count == 0) 
            { 
                return null;
            }

            return cons_pays;
        }

        /// <summary>
        /// Null gives null; otherwise the reload block's counts, station, wagon number and weight
        /// are copied into a new CONS_RELOAD.
        /// </summary>
        private CONS_RELOAD OtprReload2Cons(OTPR_PEREGR_v1_11 otpr_peregr)
        {
            if (otpr_peregr == null) { return null; }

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
        /// Wagon seal overload. It iterates elements as OTPR_ZPU_v1_11 and maps each through
        /// OtprZPU2ConsZPU, so a null element becomes a null seal. Null or empty input gives null.
        /// </summary>
        private List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<OTPR_ZPU_V_v1_11> otpr_zpu_list)
        {
            if ((otpr_zpu_list == null) || (otpr_zpu_list.Count == 0))
            {
                return null;
            }

            List<CONS_SEAL> cons_zpu_list = new List<CONS_SEAL>();
            foreach (OTPR_ZPU_v1_11 otpr_zpu in otpr_zpu_list)
            {
                cons_zpu_list.Add(OtprZPU2ConsZPU(otpr_zpu));
            }

            return cons_zpu_list;
        }

        /// <summary>
        /// Container seal overload, with the same behaviour as the wagon version above.
        /// </summary>
        private List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<OTPR_ZPU_K_v1_11> otpr_zpu_list)
        {
            if ((otpr_zpu_list == null) || (otpr_zpu_list.Count == 0))
            {
                return null;
            }

            List<CONS_SEAL> cons_zpu_list = new List<CONS_SEAL>();
            foreach (OTPR_ZPU_v1_11 otpr_zpu in otpr_zpu_list)
            {
                cons_zpu_list.Add(OtprZPU2ConsZPU(otpr_zpu));
            }

            return cons_zpu_list;
        }

        /// <summary>
        /// Returns null for a null element. zd_kod is kept whole in rw_smgs; seals get no
        /// two-character reduction.
        /// </summary>
        private CONS_SEAL OtprZPU2ConsZPU(OTPR_ZPU_v1_11 otpr_zpu)
        {
            if (otpr_zpu == null) { return null; }

            CONS_SEAL cons_zpu = new CONS_SEAL();
            cons_zpu.zpu_id = otpr_zpu.zpu;
            cons_zpu.stn = otpr_zpu.esr_zpu;
            cons_zpu.check_sign = otpr_zpu.nom_zpu;
            cons_zpu.owner_zpu = otpr_zpu.sobst_zpu;
            cons_zpu.rw_smgs = otpr_zpu.zd_kod;

            return cons_zpu;
        }

        /// <summary>
        /// Produces one container per input element, in order. Null or empty input gives null.
        /// </summary>
        private List<CONS_CONTAINER> ContainersFromOTPRContainers(List<OTPR_CONTAINER_v1_11> otpr_containers)
        {
            if ((otpr_containers == null) || (otpr_containers.Count == 0)) 
            {
                return null;
            }

            List<CONS_CONTAINER> cons_containers = new List<CONS_CONTAINER>();
            foreach (OTPR_CONTAINER_v1_11 container in otpr_containers)
            {
                cons_containers.Add(Containter2ConsContainer(container));
            }

            return cons_containers;
        }

        /// <summary>
        /// Container cargos carry no size-overage value, so LoadCargo receives null for it.
        /// property is remapped through GetConsContainerProperty.
        /// </summary>
        private CONS_CONTAINER Containter2ConsContainer(OTPR_CONTAINER_v1_11 container)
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
            cons_container.excise_date = container.excise_date;
            cons_container.excise_edrpou = container.excise_edrpou;
            cons_container.excise_num = container.excise_num;

            if ((container.CARGOS != null) && (container.CARGOS.Count > 0))
            {
                cons_container.CARGOS = new List<CONS_CARGO>();
                foreach (OTPR_COLLECT_v1_11 collect in container.CARGOS)
                {
                    cons_container.CARGOS.Add(LoadCargo(collect, null));
                }
            }

            cons_container.SEALS = ConvertOtprZPUS2ConsZPUS(container.ZPUS);
            cons_container.PAYMENTS = OtprContainerPays2ConsContainerPays(container.PAYS);

            return cons_container;
        }

        /// <summary>
        /// Maps pr_sobst codes: "1" becomes "2", "2" and "4" become "1", and "3" and "5" become
        /// "0". Any other value, including null, is returned unchanged.
        /// </summary>
        private string GetConsContainerProperty(string pr_sobst, string prizn)
        {
            if (pr_sobst == "1")
            {
                return "2";
            } else if (pr_sobst == "2")
            {
                return "1";
            } else if (pr_sobst == "4") 
            {
                return "1";
            } else if ((pr_sobst == "3") || (pr_sobst == "5"))
            {
                return "0";
            }

            return pr_sobst;
        }

        /// <summary>
        /// Same lookup and fixed currency as the wagon version, but when every pay is skipped the
        /// result is an empty list, not null.
        /// </summary>
        private List<CONS_PAYMENT> OtprContainerPays2ConsContainerPays(List<OTPR_PAY_K_v1_11> otpr_cont_pays)
        {
            if ((otpr_cont_pays == null) || (otpr_cont_pays.Count == 0))
            {
                return null;
            }

            List<CONS_PAYMENT> cons_pays = new List<CONS_PAYMENT>();
            CONS_PAYMENT cons_pay;

            foreach(OTPR_PAY_K_v1_11 otpr_pay in otpr_cont_pays)
            {
                cons_pay = PaysDB.OtprPay2ConsPay(otpr_pay.kod, otpr_pay.podkod);
                if (cons_pay != null)
                {
                    cons_pay.sum = OtprSum2ConsSum(otpr_pay.summa);
                    cons_pay.currency = "980";
                    cons_pay.domain = "0";
                    cons_pays.Add(cons_pay);
                }
            }

            return cons_pays;
        }


        /// <summary>
        /// Copies the fields common to every cargo. When the cargo is the OTPR_COLLECT_V_v1_11
        /// subtype, its additional fields are copied as well; otherwise they stay unset. negab_v
        /// comes from the owning wagon and is null for containers.
        /// </summary>
        private CONS_CARGO LoadCargo(OTPR_COLLECT_v1_11 collect, string negab_v)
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
            cargo.nhm_name = collect.nhm_name;
            cargo.nhm_name_de = collect.nhm_name_de;
            cargo.places = collect.kol_pac;
            cargo.packet_count = collect.kol_packet;
            cargo.pack_id = collect.pac;
            cargo.danger_pack_group = collect.packing_group;
            cargo.send_weight = collect.vesg;
            cargo.attached_card_sign = collect.danger_ak_pr;
            /* Новые поля */
            cargo.danger_code = collect.danger_kod;
            cargo.danger_text = collect.danger_text;
            cargo.danger_info = collect.danger_info;
            cargo.danger_proper_name = collect.danger_proper_name;
            cargo.devices_count = collect.kol_devices;
            cargo.packet_sign = collect.pr_packet;
            if (collect is OTPR_COLLECT_V_v1_11) {
                OTPR_COLLECT_V_v1_11 collectv = collect as OTPR_COLLECT_V_v1_11;
                cargo.ballast = collectv.ballast;
                cargo.density = collectv.density;
                cargo.density20deg = collectv.density20deg;
                cargo.mark_gr = collectv.mark_gr;
                cargo.metod_gr = collectv.metod_gr;
                cargo.negab_gr = collectv.negab_gr;
                cargo.nomer_gr = collectv.nomer_gr;
                cargo.sing_gr = collectv.sing_gr;
                cargo.tank_level = collectv.tank_level;
                cargo.temperature = collectv.temp;
                cargo.waterlevel = collectv.waterlevel;
                cargo.weight_place_br_gr = collectv.weight_place_br_gr;
                cargo.weight_place_net_gr = collectv.weight_place_net_gr;
                cargo.zvvt_num = collectv.zvvt_num;
            }

            return cargo;
        }

        /// <summary>
        /// Null or empty input gives null. Otherwise each stamp's number, column and text become
        /// one entry, in order.
        /// </summary>
        private List<CONS_SHTEMPEL> OtprShtempels2Cons(List<OTPR_SHTEMPEL_v1_11> otpr_shtempels)
        {
            if (otpr_shtempels == null) 
            { 
                return null;
            }

            if (otpr_shtempels.Count == 0)
            {
                return null;
            }

            List<CONS_SHTEMPEL> cons_shtempels = new List<CONS_SHTEMPEL>();
            CONS_SHTEMPEL cons_shtempel;
            foreach (OTPR_SHTEMPEL_v1_11 shtempel in otpr_shtempels)
            {
                cons_shtempel = new CONS_SHTEMPEL();
                cons_shtempel.cod = shtempel.nom_sht;
                cons_shtempel.column_num = shtempel.column_num;
                cons_shtempel.info = shtempel.info_sht;

                cons_shtempels.Add(cons_shtempel);
            }

            return cons_shtempels;
        }

        /// <summary>
        /// Copies TEXT fields into the consignment, its CARGO_INFO, the last FROM_TO entry and the
        /// cashier list. Must run after OtprRoute2ConsRoute, or the last FROM_TO entry does not
        /// exist yet and stn_accum is not stored. A null TEXT changes nothing.
        /// </summary>
        private void OtprText2Cons(OTPR_TEXT_v1_11 otpr_text, CONSIGNMENT cons)
        {
            if (otpr_text == null) { return; }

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

            CONS_CARGO_INFO cons_cargo_info;
            cons_cargo_info = cons.CARGO_INFO;
            // Allocates CARGO_INFO only if it is missing; ConvertOtpr2Cons normally creates it
            // before this call.
            if (cons_cargo_info == null) { cons_cargo_info = cons.CARGO_INFO = new CONS_CARGO_INFO(); }
            cons_cargo_info.sender_note = otpr_text.sender_note;
            cons_cargo_info.signs = otpr_text.sing;
            cons_cargo_info.rw_mark = otpr_text.rw_mark;
            cons_cargo_info.nums = otpr_text.nom_gr;
            cons_cargo_info.cg_info = otpr_text.name_gr;
            cons_cargo_info.marks = otpr_text.marks_gr;
            cons_cargo_info.mount_chapter = otpr_text.mount_chapter;
            cons_cargo_info.mount_para = otpr_text.mount_para;
            cons_cargo_info.loader_position = otpr_text.loader_position;
            cons_cargo_info.loader_fio = otpr_text.loader_fio;
            cons_cargo_info.outside_payer_code = otpr_text.outside_payer_code;
            cons_cargo_info.outside_payer_name = otpr_text.outside_payer_name;

            // The accumulation station goes to the last FROM_TO entry, which is the OTPRDP-built
            // current route when one was appended.
            if ((cons.FROM_TO != null) && (cons.FROM_TO.Count>0))
            {
                cons.FROM_TO[cons.FROM_TO.Count-1].stn_accum = otpr_text.stn_accum;
                cons.FROM_TO[cons.FROM_TO.Count - 1].name_accum = otpr_text.stn_name_accum;
            }

            CONS_CASHIER cashier;
            // A name_tov reuses the cashier GetCashier finds for direction "0", or appends a new
            // one. Either way, direction "0" and last_name are set.
            if (otpr_text.name_tov != null)
            {
                cashier = cons.GetCashier("0");
                if (cashier == null)
                {
                    cashier = new CONS_CASHIER();
                    if (cons.CASHIERS == null) { cons.CASHIERS = new List<CONS_CASHIER>(); }
                    cons.CASHIERS.Add(cashier);
                }
                cashier.direction = "0";
                cashier.last_name = otpr_text.name_tov;
            }
        }

        /// <summary>
        /// Builds the cargo recipient's delivery, identification and insurance data from document
        /// fields, plus the representative name of the first recipient-type client of this
        /// document. Returns null when IsEmpty reports that nothing was set.
        /// </summary>
        private CONS_CARGO_RECIPIENT Otpr2CargoRecipient(OTPR_v1_11 otpr)
        {
            CONS_CARGO_RECIPIENT cons_recipient = new CONS_CARGO_RECIPIENT();
            cons_recipient.city = otpr.city;
            cons_recipient.house = otpr.house;
            cons_recipient.street = otpr.street;
            cons_recipient.apartment = otpr.apartam;
            cons_recipient.passp_ser = otpr.ser_passp;
            cons_recipient.passp_num = otpr.nom_passp;
            cons_recipient.warrant_num = otpr.nom_dover;
            cons_recipient.warrant_date = otpr.date_dover;
            cons_recipient.deliv_note = otpr.deliv_note;
            cons_recipient.use_recipient_warrant = otpr.use_recipient_warrant;
            cons_recipient.date_strah_dog_recipient = otpr.date_strah_dog_recipient;
            cons_recipient.strah_komp_recipient = otpr.strah_komp_recipient;
            cons_recipient.name_komp_recipient = otpr.name_strah_komp_recipient;
            cons_recipient.nom_polis_recipient = otpr.nom_strah_polis_recipient;

            OTPR_CLIENT_v1_11 cl = GetClient(otpr, OTPR_CLIENT_TYPE.RECEPIENT);
            if (cl != null)
            { 
                cons_recipient.name = cl.representative_pib;
            }

            if (cons_recipient.IsEmpty()) { return null; }
            return cons_recipient;
        }

        /// <summary>
        /// Returns the first client whose type equals the enum's numeric string, or null when
        /// CLIENTS is null or nothing matches.
        /// </summary>
        private OTPR_CLIENT_v1_11 GetClient(OTPR_v1_11 otpr, OTPR_CLIENT_TYPE type)
        {
            if (otpr.CLIENTS == null) { return null; }

            foreach (OTPR_CLIENT_v1_11 cl in otpr.CLIENTS)
            {
                if (cl.type == type.ToString("D")) { return cl; }
            }

            return null;
        }

        #endregion

        /// <summary>
        /// A null block, or one IsEmpty reports as empty, gives null. Otherwise every field is
        /// copied one for one.
        /// </summary>
        private CONS_CIM_INFO OtprCimInfo2Cons(OTPR_CIM_INFO_v1_11 otpr_cim_info)
        {
            if ((otpr_cim_info == null) || (otpr_cim_info.IsEmpty())) { return null; }

            CONS_CIM_INFO cim_info = new CONS_CIM_INFO();
            cim_info.arc_code = otpr_cim_info.arc_code;
            cim_info.mrn_code = otpr_cim_info.mrn_code;
            cim_info.mrn_condition = otpr_cim_info.mrn_condition;
            cim_info.export_mark = otpr_cim_info.export_mark;
            cim_info.arr_agent_code_1 = otpr_cim_info.arr_agent_code_1;
            cim_info.arr_agent_code_2 = otpr_cim_info.arr_agent_code_2;
            cim_info.arr_agent_code_3 = otpr_cim_info.arr_agent_code_3;
            cim_info.arr_agent_code_4 = otpr_cim_info.arr_agent_code_4;
            cim_info.custom_stn_code = otpr_cim_info.custom_stn_code;
            cim_info.custom_stn_name = otpr_cim_info.custom_stn_name;
            cim_info.custom_stn_name_de = otpr_cim_info.custom_stn_name_de;
            cim_info.cuv = otpr_cim_info.cuv;
            cim_info.dep_agent_code_1 = otpr_cim_info.dep_agent_code_1;
            cim_info.dep_agent_code_2 = otpr_cim_info.dep_agent_code_2;
            cim_info.dep_agent_code_3 = otpr_cim_info.dep_agent_code_3;
            cim_info.dep_agent_code_4 = otpr_cim_info.dep_agent_code_4;
            cim_info.extraordinarily = otpr_cim_info.extraordinarily;
            cim_info.fr_fracht_max = otpr_cim_info.fr_fracht_max;
            cim_info.fr_fracht_sum = otpr_cim_info.fr_fracht_sum;
            cim_info.incoterms_code = otpr_cim_info.incoterms_code;
            cim_info.incoterms_station = otpr_cim_info.incoterms_station;
            cim_info.interest_currency = otpr_cim_info.interest_currency;
            cim_info.interest_value = otpr_cim_info.interest_value;
            cim_info.nonexpert_system = otpr_cim_info.nonexpert_system;
            cim_info.others_agents = otpr_cim_info.others_agents;
            cim_info.payment = otpr_cim_info.payment;
            cim_info.payment_bill_date = otpr_cim_info.payment_bill_date;
            cim_info.payment_bill_num = otpr_cim_info.payment_bill_num;
            cim_info.payment_currency = otpr_cim_info.payment_currency;
            cim_info.place_date_from = otpr_cim_info.place_date_from;
            cim_info.place_from = otpr_cim_info.place_from;
            cim_info.place_name_from = otpr_cim_info.place_name_from;
            cim_info.place_name_from_de = otpr_cim_info.place_name_from_de;
            cim_info.place_name_to = otpr_cim_info.place_name_to;
            cim_info.place_rw_from = otpr_cim_info.place_rw_from;
            cim_info.place_rw_smgs_from = otpr_cim_info.place_rw_smgs_from;
            cim_info.place_to = otpr_cim_info.place_to;
            cim_info.place_transhipment_name = otpr_cim_info.place_transhipment_name;
            cim_info.place_transhipment_name_de = otpr_cim_info.place_transhipment_name_de;
            cim_info.place_transhipment_rw = otpr_cim_info.place_transhipment_rw;
            cim_info.place_transhipment_stn = otpr_cim_info.place_transhipment_stn;
            cim_info.primary_agent = otpr_cim_info.primary_agent;
            cim_info.responsible_person = otpr_cim_info.responsible_person;
            cim_info.route_info = otpr_cim_info.route_info;
            cim_info.sender_note = otpr_cim_info.sender_note;
            cim_info.weight_name_de = otpr_cim_info.weight_name_de;
            return cim_info;
        }

        /// <summary>
        /// Null stays null, and strings of two characters or fewer are returned whole. Longer
        /// strings keep only their last two characters: "12345" gives "45" and "7" gives "7".
        /// </summary>
        string GetTwoLastChars(string s)
        {
            if (s == null) { return null; }

            if (s.Length <= 2) { return s; }

            return s.Substring(s.Length - 2, 2);
        }
    }
}
