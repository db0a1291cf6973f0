/*
 * Builds one CONSIGNMENT object from a list of parsed version 1.13 consignment documents.
 * ConvertOtpr2Cons takes the last document in the list as the source of almost every field, and
 * the first document only for departure-side recipients. It copies scalar fields directly and
 * hands each nested section (routes, text, payments, clients, wagons, containers and others) to a
 * private helper that returns a converted piece or null. The per-call ItIsSmgs2015 flag is set at
 * the start and read by the route, joint and wagon helpers. Several helpers depend on results
 * produced by earlier ones, so the call order inside ConvertOtpr2Cons matters.
 */
using System;
using System.Collections.Generic;
using LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    class QualeNixDoc2Consignment_v1_13
    {
        /// <summary>
        /// Backs ItIsSmgs2015. It is overwritten at the start of every ConvertOtpr2Cons call and
        /// then read by FromOtprRoute, CreateJointFromOtprJoint, Wagon2ConsWagon and
        /// Wagon2OTPRWagon. Those helpers therefore reflect whichever document was converted most
        /// recently on this instance.
        /// </summary>
        private bool m_smgs2015;

        /// <summary>
        /// When true, railway codes (rw_from, rw_to, rw_id, rw_owner, cut_stn_rw) are taken from
        /// the last two characters of the matching zd code fields instead of from the plain
        /// administration fields.
        /// </summary>
        private bool ItIsSmgs2015
        {
            get { return m_smgs2015; }
            set { m_smgs2015 = value; }
        }

        /// <summary>
        /// Builds the consignment from doc_list. The list must not be null, because Count is read
        /// first, and an empty list yields a new, unfilled CONSIGNMENT. The last element is the
        /// document being converted and must be an OTPR_v1_13, since the as cast otherwise gives
        /// null. The first element, which is the same object when the list has one entry, supplies
        /// only the departure recipients. Sections without data end up null, including PAY_INFO and
        /// CARGO_INFO, which are cleared after all filling is done.
        /// </summary>
        internal CONSIGNMENT ConvertOtpr2Cons(List<IOTPR> doc_list)
        {
            var cons = new CONSIGNMENT();
            
            if (doc_list.Count == 0)
            {
                return cons;
            }

            OTPR_v1_13 otpr = doc_list[doc_list.Count - 1] as OTPR_v1_13;

            // Only document code "94" turns on the two-character railway code mode. It must be set
            // here, before OtprRoute2ConsRoute and WagonsFromOTPRWagons run below, because they
            // read it while converting.
            ItIsSmgs2015 = otpr.kod_doc != null && otpr.kod_doc == "94";
            cons.rtt_edoc = otpr.rtt_edoc;
            cons.create_date = otpr.date_sozdan;
            cons.set_time = otpr.date_otpr;
            cons.arrival_time = otpr.date_pr;
            cons.arrival_book = otpr.nom_book_pr;
            cons.delivery_time = otpr.srok_end;
            cons.message_time = otpr.date_grpol;
            cons.credit_time = otpr.date_vid;
            cons.finish_time = otpr.date_finish;

            // True when any arrival-side time (arrival, message or credit) is present.
            // ConvertClients uses it to decide whether recipient-type clients of the last document
            // are added with the by-arrival direction.
            bool arriving_work = !String.IsNullOrEmpty(cons.arrival_time) || !String.IsNullOrEmpty(cons.message_time) || !String.IsNullOrEmpty(cons.credit_time);

            cons.num = otpr.nom_doc;
            cons.seria = otpr.ser_doc;
            // These old number and series values may be overwritten later by OtprRoute2ConsRoute.
            // That helper runs afterwards and copies them again from any route carrying
            // PEREADR_INFO.
            if (otpr.OTPRDP != null)
            {
                cons.num_old = otpr.OTPRDP.nom_osn_doc;
                cons.seria_old = otpr.OTPRDP.ser_osn_doc;
            }
            
            cons.docset_id = otpr.kod_doc;
            cons.doc_lang = otpr.doc_lang;
            cons.double_op_cnt = otpr.double_op_cnt;
            cons.foreign_not_accept = otpr.foreign_not_accept;
            cons.locom = otpr.pr_locom;
            cons.speed = Consignment2QualeNixDoc_v1_13.OTPRSpeed2ConsingnmentSpeed(otpr.speed);
            cons.plan_num = otpr.nom_plan;
            cons.plan_date = otpr.date_plan;

            cons.trans_kind = otpr.rab_esr;
            cons.arrival_trans_kind = otpr.rab_esr_pr;
            cons.route_num = otpr.nom_marsh_grot;
            // DetectCategory returns a nullable enum, and ToString("D") renders its underlying
            // number as text. category therefore holds a numeric string, or null when no category
            // applies.
            var category = DetectCategory(otpr);
            cons.category = category.HasValue ? category.Value.ToString("D") : null;
            cons.kod_marsh_grot = otpr.kod_marsh_grot;
            cons.esr_rz_marsh_grot = otpr.esr_rz_marsh_grot;

            cons.use_sender_warrant = otpr.use_sender_warrant;
            cons.vid_nakaz_pr = otpr.vid_nakaz_pr;
            
            cons.frd_num = otpr.frd_num;
            cons.route_train_num = otpr.route_train_num;
            cons.frd_arrival_date = otpr.frd_arrival_date;
            
            cons.uz_wags_cnt_by_sender = otpr.uz_wags_cnt_by_sender;
            cons.uz_wags_cnt_by_uz = otpr.uz_wags_cnt_by_uz;
            cons.uz_wags_rod_by_sender = otpr.uz_wags_rod_by_sender;
            cons.uz_wags_rod_by_uz = otpr.uz_wags_rod_by_uz;
            
            cons.vmd_customs_num = otpr.vmd_nom_custom;
            cons.vmd_num = otpr.vmd_nom_declar;
            cons.vmd_year = otpr.vmd_year_declar;
            cons.customs_reg_date = otpr.vmd_date_declar;

            cons.wags_sign_by_sender = otpr.wags_sign_by_sender;

            // Div100 places a decimal point before the last two digits, so "15075" becomes
            // "150.75". The osum entry must be added here, before OtprPayments2Cons, because that
            // helper looks for this code-556 departure payment and may overwrite its sum with the
            // sum of a code-555 departure payment.
            if (otpr.sum_deliv != null)
            {
                if (cons.PAYMENTS == null)
                {
                    cons.PAYMENTS = new List<CONS_PAYMENT>();
                }
                cons.PAYMENTS.Add(new CONS_PAYMENT("556", CONS_PAYMENT.DIRECTION.ARRIVAL, Div100(otpr.sum_deliv), "980"));
            }

            if (otpr.osum != null)
            {
                if (cons.PAYMENTS == null)
                {
                    cons.PAYMENTS = new List<CONS_PAYMENT>();
                }
                cons.PAYMENTS.Add(new CONS_PAYMENT("556", CONS_PAYMENT.DIRECTION.DEPARTURE, Div100(otpr.osum), "980"));
            }

            // CARGO_INFO is always created here so that the TEXT, PAC and OtprText2Cons steps have
            // an object to fill. It is reset to null near the end when nothing in it was set.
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
            // Terminal and final-destination data exist only in TEXT, so these fields stay unset
            // when TEXT is absent.
            if (otpr.TEXT != null)
            {
                cons.CARGO_INFO.termianl_agr_date = otpr.TEXT.termianl_agr_date;
                cons.CARGO_INFO.terminal_agr_num = otpr.TEXT.terminal_agr_num;
                cons.CARGO_INFO.terminal_code = otpr.TEXT.terminal_code;
                cons.CARGO_INFO.terminal_edrpou = otpr.TEXT.terminal_edrpou;
                cons.CARGO_INFO.terminal_k_fil = otpr.TEXT.terminal_k_fil;
                cons.CARGO_INFO.terminal_name = otpr.TEXT.terminal_name; 
                cons.CARGO_INFO.terminal_oper_type = otpr.TEXT.terminal_oper_type;
                cons.CARGO_INFO.terminal_station_adm = otpr.TEXT.terminal_station_adm;
                cons.CARGO_INFO.terminal_station_esr = otpr.TEXT.terminal_station_esr;
                cons.CARGO_INFO.terminal_station_name = otpr.TEXT.terminal_station_name;

                cons.CARGO_INFO.final_country_code = otpr.TEXT.final_country_code;
                cons.CARGO_INFO.final_station_esr = otpr.TEXT.final_station_esr;
                cons.CARGO_INFO.final_station_name = otpr.TEXT.final_station_name;
                cons.CARGO_INFO.final_recipient_name = otpr.TEXT.final_recipient_name;
                cons.CARGO_INFO.final_recipient_address = otpr.TEXT.final_recipient_address;
                cons.CARGO_INFO.intmd_train_num = otpr.TEXT.intmd_train_num;
                cons.CARGO_INFO.intmd_train_sign = otpr.TEXT.intmd_train_sign;
                cons.CARGO_INFO.intmd_train_date = otpr.TEXT.intmd_train_date;
            }

            if (otpr.PAC != null)
            {
                cons.CARGO_INFO.place_brutto = otpr.PAC.weight_place_br;
                cons.CARGO_INFO.place_netto = otpr.PAC.weight_place_net;
            }

            // Routes must be built first. OtprText2Cons writes the accumulation station onto the
            // last FROM_TO entry, and DetectTransType and DetectStnMount read FROM_TO at the end.
            // OtprRoute2ConsRoute also sorts otpr.ROUTE in place, which Otpr2ConsPayInfo later
            // sees.
            cons = OtprRoute2ConsRoute(otpr, cons);
            OtprText2Cons(otpr.TEXT, cons);
            ReissueInfo2Cons(otpr.REISSUE_INFO, ref cons);
            cons.ACTS = FromOtprActs(otpr.ACTS);
            cons.CARRIERS = FromOtprCarriers(otpr.CARRIERS);
            cons.EORDERS = FromOtprEorder(otpr.EORDERS);
            // PAY_INFO must exist before OtprPayments2Cons, because that helper chooses a
            // payment's money_type from PAY_INFO.pay_type.
            cons.PAY_INFO = Otpr2ConsPayInfo(otpr);

            // Departure recipients come from the first document in the list, and the sender and
            // arrival recipients come from the last one. With a single document, both arguments
            // are the same client list.
            var doc_clients = doc_list == null || doc_list.Count == 0 ? otpr.CLIENTS : ((OTPR_v1_13)doc_list[0]).CLIENTS;
            ConvertClients(doc_clients, otpr.CLIENTS, arriving_work, out cons.SENDER, out cons.RECIPIENT);
            cons.PAYERS = ConvertPayers(otpr.PAYERS);

            // Runs after the direct PAYMENTS entries above, so the code-556 departure entry built
            // from osum already exists when payer payments are merged in.
            cons = OtprPayments2Cons(otpr.PAYERS, cons);

            cons.FRONTIER_MARKS = FromOtprFrontier_marks(otpr.FRONTIER_MARKS);
            cons.PASS_MARKS = FromOtprPass_marks(otpr.PASS_MARKS);
            cons.PROLONGATIONS = FromOtprProlongations(otpr.PROLONGATIONS);
            cons.RW_STATMENTS = OtprRWStatments2Cons(otpr.RW_STATMENTS);
            cons.SENDER_DOCS = OtprSenderDocs2Cons(otpr.SENDER_DOCS);
            cons.SENDER_STATEMENTS = OtprSenderStatments2Cons(otpr.SENDER_STATMENTS);
            // Acts are passed again so each wagon can pick up its cut act. FromOtprActs above left
            // those wagon acts out of cons.ACTS.
            cons.WAGONS = WagonsFromOTPRWagons(otpr.WAGONS, otpr.ACTS, otpr.PAC);
            cons.CONTAINERS = ContainersFromOTPRContainers(otpr.CONTAINERS);
            cons.SPECIAL_CONDS = OtprSpecialCond2Cons(otpr.SPEC_CONDS);
            cons.COMMERCIAL_CONDITIONS = OtprCommercialCond2Cons(otpr.COMMERCIAL_CONDITIONS);
            cons.SHTEMPELS = OtprShtempels2Cons(otpr.SHTEMPELS);
            cons.CIM_INFO = OtprCimInfo2Cons(otpr.CIM_INFO);
            cons.CARGO_RECIPIENT = Otpr2CargoRecipient(otpr);
            cons.REFUSE_EPD = Otpr2RefuseEPD(otpr.REFUSE_EPD);

            // PAY_INFO and CARGO_INFO are built unconditionally, so they are cleared here when
            // IsEmpty reports that nothing was filled. This has to come after every step that
            // writes into them.
            if (cons.PAY_INFO.IsEmpty())
            {
                cons.PAY_INFO = null;
            }
            if (cons.CARGO_INFO.IsEmpty())
            {
                cons.CARGO_INFO = null;
            }
            // DetectTransType runs after CARGO_INFO may have been nulled. In that case its country
            // checks are skipped, and a UZ route with different stations falls back to inner.
            var trans_type = DetectTransType(cons);
            cons.trans_type = trans_type.HasValue ? trans_type.Value.ToString("D") : null;

            // stn_mount is the departure station of the route marked current. It therefore depends
            // on the route kinds fixed in OtprRoute2ConsRoute.
            cons.stn_mount = DetectStnMount(cons);

            return cons;
        }

        /// <summary>
        /// Keeps only load_num from each e-order. Null or empty input gives null rather than an
        /// empty list.
        /// </summary>
        private List<CONS_EORDER> FromOtprEorder(List<OTPR_EORDER_v1_13> eorders)
        {
            if (eorders == null || eorders.Count == 0)
            {
                return null;
            }

            var result = new List<CONS_EORDER>();
            foreach (var otpr_eorder in eorders)
            {
                var cons_eorder = new CONS_EORDER();
                cons_eorder.load_num = otpr_eorder.load_num;
                result.Add(cons_eorder);
            }
            return result;
        }

        /// <summary>
        /// Leaves cons untouched when there is no reissue block. Otherwise it copies the series,
        /// number and dispatch date that the document had before it was reissued.
        /// </summary>
        private void ReissueInfo2Cons(OTPR_REISSUE_v1_13 reissue_info, ref CONSIGNMENT cons) 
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
        /// A one-to-one copy with renamed fields: act_nom goes to act_num and pib to fio. A null
        /// source gives null.
        /// </summary>
        private CONS_REFUSE_EPD Otpr2RefuseEPD(OTPR_REFUSE_EPD_v1_13 otpr_refuse_epd)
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
        /// Keeps only acts that IsWagonAct rejects; wagon acts are attached to their wagons in
        /// WagonsFromOTPRWagons instead. The list is created on the first kept act, so an empty
        /// input, or one holding only wagon acts, returns null rather than an empty list.
        /// </summary>
        private List<CONS_ACT> FromOtprActs(List<OTPR_ACT_v1_13> otpr_acts)
        {
            if (otpr_acts == null)
            {
                return null;
            }

            List<CONS_ACT> result = null;
            CONS_ACT act;
            foreach (var otpr_act in otpr_acts)
            {
                if (!IsWagonAct(otpr_act))
                {
                    act = OtprAct2ConsAct(otpr_act);
                    if (result == null)
                    {
                        result = new List<CONS_ACT>();
                    }
                    result.Add(act);
                }
            }
            return result;
        }


        /// <summary>
        /// Copies act fields with renamed targets: nom_akt goes to act_num, prichina_akt to reason,
        /// stn_akt to stn and zd_kod to rw_smgs.
        /// </summary>
        private CONS_ACT OtprAct2ConsAct(OTPR_ACT_v1_13 otpr_act)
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
            // Maps textual act types to numeric codes: "common" becomes "0", "commercial" "1",
            // "GY-23a" "4" and "unsealing" "5". Any other type string, including one that is
            // already numeric, keeps the value copied from otpr_act.type above.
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
                    case "unsealing":
                        cons_act.type = "5";
                        break;
                }
            }
            return cons_act;
        }

        /// <summary>
        /// Converts every carrier in list order. The result list is created inside the loop, so an
        /// empty input returns null, the same as a null input.
        /// </summary>
        private List<CONS_CARRIER> FromOtprCarriers(List<OTPR_CARRIER_v1_13> otpr_carriers)
        {
            if (otpr_carriers == null)
            {
                return null;
            }

            List<CONS_CARRIER> result = null;

            CONS_CARRIER carrier;
            foreach (var otpr_carrier in otpr_carriers)
            {
                carrier = OtprCarrier2ConsCarrier(otpr_carrier);
                if (result == null)
                {
                    result = new List<CONS_CARRIER>();
                }
                result.Add(carrier);
            }
            return result;
        }

        /// <summary>
        /// zd_kod_in and zd_kod_out are kept in rw_smgs_in and rw_smgs_out. Unlike routes and
        /// wagons, no two-character railway code is derived here, even in the 2015 mode.
        /// </summary>
        private CONS_CARRIER OtprCarrier2ConsCarrier(OTPR_CARRIER_v1_13 otpr_carrier)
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

        /// <summary>
        /// Same lazy-list pattern as FromOtprCarriers: both a null and an empty source give null,
        /// and otherwise every mark is converted in order.
        /// </summary>
        private List<CONS_FRONTIER_MARK> FromOtprFrontier_marks(List<OTPR_FRONTIER_MARK_v1_13> otpr_frontier_marks)
        {
            if (otpr_frontier_marks == null)
            {
                return null;
            }

            List<CONS_FRONTIER_MARK> result = null;

            CONS_FRONTIER_MARK item;
            foreach (var otpr_item in otpr_frontier_marks)
            {
                item = OtprFrontier_mark2ConsFrontier_mark(otpr_item);
                if (result == null)
                {
                    result = new List<CONS_FRONTIER_MARK>();
                }
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Copies the border-crossing data. carrier_kod becomes carrier_code and zd_kod becomes
        /// rw_smgs, and no 2015-mode override is applied.
        /// </summary>
        private CONS_FRONTIER_MARK OtprFrontier_mark2ConsFrontier_mark(OTPR_FRONTIER_MARK_v1_13 otpr_frontier_mark)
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
        /// Same lazy-list pattern as the carrier and frontier-mark converters: both null and empty
        /// input give null.
        /// </summary>
        private List<CONS_PASS_MARK> FromOtprPass_marks(List<OTPR_PASS_MARK_v1_13> otpr_pass_marks)
        {
            if (otpr_pass_marks == null)
            {
                return null;
            }

            List<CONS_PASS_MARK> result = null;

            CONS_PASS_MARK item;
            foreach (var otpr_item in otpr_pass_marks)
            {
                item = OtprPass_mark2ConsPass_mark(otpr_item);
                if (result == null)
                {
                    result = new List<CONS_PASS_MARK>();
                }
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Copies the pass mark with carrier_kod renamed to carrier_code and zd_kod to rw_smgs.
        /// </summary>
        private CONS_PASS_MARK OtprPass_mark2ConsPass_mark(OTPR_PASS_MARK_v1_13 otpr_pass_mark)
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
        /// Same lazy-list pattern as the other mark converters: both null and empty input give
        /// null.
        /// </summary>
        private List<CONS_PROLONGATION> FromOtprProlongations(List<OTPR_PROLONGATION_v1_13> otpr_prolongations)
        {
            if (otpr_prolongations == null)
            {
                return null;
            }

            List<CONS_PROLONGATION> result = null;

            CONS_PROLONGATION item;
            foreach (var otpr_item in otpr_prolongations)
            {
                item = OtprProlongation2ConsProlongation(otpr_item);
                if (result == null)
                {
                    result = new List<CONS_PROLONGATION>();
                }
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Renames the delay fields: date_start_delay and date_end_delay become date_from and
        /// date_to, reason becomes code and type becomes type_pr.
        /// </summary>
        private CONS_PROLONGATION OtprProlongation2ConsProlongation(OTPR_PROLONGATION_v1_13 otpr_prolongation)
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
        /// The mounting station is the departure station of the route that GetRoute reports as
        /// current. The result is null when there is no such route, for example when no route was
        /// converted at all.
        /// </summary>
        private String DetectStnMount(CONSIGNMENT cons)
        {
            CONS_FROM_TO cons_from_to = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            if (cons_from_to == null)
            {
                return null;
            }
            return cons_from_to.stn_from;
        }

        /// <summary>
        /// Turns each payer's PAYS entries into CONS_PAYMENT objects and adds them to cons.
        /// PaysDB.OtprPay2ConsPay chooses the payment from kod and podkod, and entries it returns
        /// null for are dropped. The same cons object is returned.
        /// </summary>
        private CONSIGNMENT OtprPayments2Cons(List<OTPR_PL_v1_13> otpr_payers, CONSIGNMENT cons)
        {
            if (otpr_payers == null)
            {
                return cons;
            }

            // Enum values are compared as the numeric strings produced by ToString("D"), matching
            // how the string fields on payments and payers are compared below.
            string DIRECTION_DEPARTURE = CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D");
            foreach (OTPR_PL_v1_13 payer in otpr_payers)
            {
                if (payer.PAYS != null)
                {
                    string direction_type = DIRECTION_DEPARTURE;
                    // IN07 is the first code-556 departure payment already in cons.PAYMENTS, such
                    // as the one built from osum in ConvertOtpr2Cons. It is looked up again for
                    // each payer that has payments.
                    CONS_PAYMENT IN07 = null;
                    if (cons.PAYMENTS != null)
                    {
                        foreach (CONS_PAYMENT item in cons.PAYMENTS)
                        {
                            if (item.code == "556" && item.direction != null && item.direction == DIRECTION_DEPARTURE)
                            {
                                IN07 = item;
                                break;
                            }
                        }
                    }
                    foreach (OTPR_PAY_v1_13 otpr_pay in payer.PAYS)
                    {
                        CONS_PAYMENT cons_payment = PaysDB.OtprPay2ConsPay(otpr_pay.kod, otpr_pay.podkod);
                        if (cons_payment != null)
                        {
                            // A departure payment under a payer of type
                            // ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ takes that payer type as its
                            // direction. The changed direction then feeds the code-555 check and
                            // the GU-57 record below.
                            if (cons_payment.direction == direction_type && payer.type == OTPR_PL_v1_13.TYPE.ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ.ToString("D"))
                            {
                                cons_payment.direction = payer.type; //GU-57
                            }
                            cons_payment.sum = OtprSum2ConsSum(otpr_pay.summa);
                            cons_payment.currency = otpr_pay.currency;
                            cons_payment.stn = otpr_pay.stn;
                            cons_payment.date = otpr_pay.date;
                            cons_payment.domain = "0";

                            // When the mapped payment comes back with hand_mode set, its money
                            // type is chosen from the pay type: CASH_ARRIVE or CASH_DEPART gives
                            // CASH, and any other value gives ACCOUNT. Without PAY_INFO the money
                            // type stays unset. hand_mode is then forced to "0" either way.
                            if (cons_payment.hand_mode != null)
                            {
                                if (cons.PAY_INFO != null)
                                {
                                    cons_payment.money_type = cons.PAY_INFO.pay_type == CONS_PAY_INFO.PAY_TYPE.CASH_ARRIVE.ToString("D")
                                        || cons.PAY_INFO.pay_type == CONS_PAY_INFO.PAY_TYPE.CASH_DEPART.ToString("D")
                                        ? CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D") : CONS_PAYMENT.MONEY_TYPE.ACCOUNT.ToString("D");
                                }
                                cons_payment.hand_mode = "0";
                            }

                            // A code-555 departure payment copies its sum onto IN07. If several
                            // such payments exist across the payers, the last one processed
                            // decides the final sum.
                            if (IN07 != null && cons_payment.code == "555"
                                && cons_payment.direction == CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D"))
                            {
                                IN07.sum = cons_payment.sum;
                            }

                            // A document number on the pay sets the money type to cash, overriding
                            // any choice made above. It also adds a GU-57 record carrying the
                            // payment's code, direction, the pay's series and number, and the
                            // converted sum.
                            if (otpr_pay.nom_doc != null) //GU-57
                            {
                                cons_payment.money_type = CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D");
                                CONS_GU57 gu_57 = new CONS_GU57();
                                gu_57.code = cons_payment.code;
                                gu_57.direction = cons_payment.direction;
                                gu_57.num = otpr_pay.nom_doc;
                                gu_57.series = otpr_pay.ser_doc;
                                gu_57.sum = OtprSum2ConsSum(otpr_pay.summa);
                                cons.AddGU57(gu_57);
                            }
                            cons.AddPayment(cons_payment);

                        }
                    }
                }
            }
            return cons;
        }

        /// <summary>
        /// Inserts a decimal point before the last two characters. For example, "7" gives "0.07",
        /// "42" gives "0.42" and "15075" gives "150.75". Null stays null and an empty string stays
        /// empty, whereas Div100 turns an empty string into null.
        /// </summary>
        public static string OtprSum2ConsSum(string otpr_sum)
        {
            if (otpr_sum == null)
            {
                return null;
            }
            if (otpr_sum.Length == 0)
            {
                return "";
            }
            if (otpr_sum.Length == 1)
            {
                return "0.0" + otpr_sum;
            }

            if (otpr_sum.Length == 2)
            {
                return "0." + otpr_sum;
            }

            string result = otpr_sum.Substring(0, otpr_sum.Length - 2) + "." + otpr_sum.Substring(otpr_sum.Length - 2, 2);
            return result;
        }

        /// <summary>
        /// Always returns a new object, even when no source field applies. ConvertOtpr2Cons clears
        /// it afterwards when IsEmpty holds.
        /// </summary>
        private CONS_PAY_INFO Otpr2ConsPayInfo(OTPR_v1_13 otpr)
        {
            CONS_PAY_INFO pay_info = new CONS_PAY_INFO();
            pay_info.pay_type = otpr.type_pay;
            pay_info.distance = otpr.distance_way;
            // When pr_distance is "1", the same distance_way value is also stored as the
            // hand-entered distance.
            if (otpr.pr_distance == "1")
            {
                pay_info.hand_distance = otpr.distance_way;
            }
            // The schema list is read twice: automatic entries go to carry_sch and manual ones to
            // hand_carry_sch. An empty manual result is turned into null, while an empty automatic
            // result stays an empty string.
            pay_info.carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, false);
            pay_info.hand_carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, true);
            if (pay_info.hand_carry_sch != null && pay_info.hand_carry_sch.Length == 0)
            {
                pay_info.hand_carry_sch = null;
            }

            // The old pay type comes from the route with the highest numeric index, found by
            // GetLastRoute. That lookup does not depend on the list order, so the earlier in-place
            // sort does not change which route is chosen.
            OTPR_ROUTE_v1_13 lastRoute = GetLastRoute(otpr.ROUTE);
            if (lastRoute != null && lastRoute.PEREADR_INFO != null)
            {
                pay_info.pay_type_old = lastRoute.PEREADR_INFO.type_pay_old;
            }
            if (otpr.TEXT != null)
            {
                pay_info.calc_reason = otpr.TEXT.calc_reason;
            }

            if (otpr.TAKS != null)
            {
                foreach (OTPR_TAKS_v1_13 otpr_taks in otpr.TAKS)
                {
                    // Tariff codes of each mode are joined with commas in list order, so automatic
                    // entries "A1" then "B2" give "A1,B2". Because of the IsNullOrEmpty test, an
                    // empty first code adds no comma: "" then "B2" gives "B2".
                    if (otpr_taks.iskl_mode == OTPR_TAKS_v1_13.ISKL_MODE.AUTOMATIC.ToString("D"))
                    {
                        if (String.IsNullOrEmpty(pay_info.tariff_code))
                        {
                            pay_info.tariff_code = "";
                        }
                        else
                        {
                            pay_info.tariff_code += ",";
                        }
                        pay_info.tariff_code += otpr_taks.iskl_tar;
                    }
                    if (otpr_taks.iskl_mode == OTPR_TAKS_v1_13.ISKL_MODE.MANUAL.ToString("D"))
                    {
                        if (String.IsNullOrEmpty(pay_info.hand_tariff_code))
                        {
                            pay_info.hand_tariff_code = "";
                        }
                        else
                        {
                            pay_info.hand_tariff_code += ",";
                        }
                        pay_info.hand_tariff_code += otpr_taks.iskl_tar;
                    }
                    // Type-3 up/down coefficients go to the hilo fields, and every other type goes
                    // to the plain coefficient fields, split by automatic or manual mode. A later
                    // entry of the same kind overwrites an earlier one, and an entry in neither
                    // mode sets nothing.
                    if (otpr_taks.coeff_type == OTPR_TAKS_v1_13.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D"))
                    {
                        if (otpr_taks.coeff_mode == OTPR_TAKS_v1_13.COEFF_MODE.AUTOMATIC.ToString("D"))
                        {
                            pay_info.coeff_hilo = otpr_taks.coeff_value;
                        }
                        else if (otpr_taks.coeff_mode == OTPR_TAKS_v1_13.COEFF_MODE.MANUAL.ToString("D"))
                        {
                            pay_info.hand_coeff_hilo = otpr_taks.coeff_value;
                        }
                    }
                    else
                    {
                        if (otpr_taks.coeff_mode == OTPR_TAKS_v1_13.COEFF_MODE.AUTOMATIC.ToString("D"))
                        {
                            pay_info.coeff = otpr_taks.coeff_value;
                        }
                        else if (otpr_taks.coeff_mode == OTPR_TAKS_v1_13.COEFF_MODE.MANUAL.ToString("D"))
                        {
                            pay_info.hand_coeff = otpr_taks.coeff_value;
                        }
                    }
                }
            }
            return pay_info;
        }

        /// <summary>
        /// Returns the route with the largest integer index. An index that fails to convert counts
        /// as -1 and, because the comparison is strict, never wins; among equal indexes the first
        /// one seen is kept. For example, indexes "0", "2", "1" pick the route with "2". When no
        /// index converts, or the list is empty, the result is null.
        /// </summary>
        private OTPR_ROUTE_v1_13 GetLastRoute(List<OTPR_ROUTE_v1_13> routes)
        {
            if (routes == null)
            {
                return null;
            }
            int maxIndex = -1;
            OTPR_ROUTE_v1_13 result = null;
            int val;
            foreach (OTPR_ROUTE_v1_13 route in routes)
            {
                val = -1;
                try
                {
                    val = Convert.ToInt32(route.index);
                }
                catch { }
                if (val > maxIndex)
                {
                    maxIndex = val;
                    result = route;
                }
            }
            return result;
        }

        /// <summary>
        /// Copies code, param and param_de into each condition. Null or empty input gives null.
        /// </summary>
        private List<CONS_COMMERCIAL_CONDITION> OtprCommercialCond2Cons(List<OTPR_COMMERCIAL_CONDITION_v1_13> otpr_conds)
        {
            if (otpr_conds == null || otpr_conds.Count == 0)
            {
                return null;
            }
            List<CONS_COMMERCIAL_CONDITION> cons_conds = new List<CONS_COMMERCIAL_CONDITION>();
            foreach (OTPR_COMMERCIAL_CONDITION_v1_13 cond in otpr_conds)
            {
                cons_conds.Add(new CONS_COMMERCIAL_CONDITION(cond.code, cond.param, cond.param_de));
            }

            return cons_conds;
        }

        /// <summary>
        /// Each sender document is passed to the CONS_SENDER_DOC constructor field by field. Null
        /// or empty input gives null.
        /// </summary>
        private List<CONS_SENDER_DOC> OtprSenderDocs2Cons(List<OTPR_SENDER_DOC_v1_13> otpr_sender_docs)
        {
            if (otpr_sender_docs == null || otpr_sender_docs.Count == 0)
            {
                return null;
            }
            List<CONS_SENDER_DOC> cons_docs = new List<CONS_SENDER_DOC>();
            foreach (OTPR_SENDER_DOC_v1_13 doc in otpr_sender_docs)
            {
#pragma warning disable 618

                // Warning 618 is the C# warning for use of a member marked obsolete. It is
                // switched off only around this constructor call.
                cons_docs.Add(new CONS_SENDER_DOC(doc.id, doc.description, doc.kol, doc.doc_date, doc.doc_num, doc.doc_type, 
                    doc.doc_type_name, doc.kod_zd_use));
#pragma warning restore 618
            }

            return cons_docs;
        }

        /// <summary>
        /// Copies code, param and param_de into each sender statement. Null or empty input gives
        /// null.
        /// </summary>
        private List<CONS_SENDER_STATEMENT> OtprSenderStatments2Cons(List<OTPR_SENDER_STATMENT_v1_13> otpr_statments)
        {
            if (otpr_statments == null || otpr_statments.Count == 0)
            {
                return null;
            }
            List<CONS_SENDER_STATEMENT> cons_state = new List<CONS_SENDER_STATEMENT>();
            foreach (OTPR_SENDER_STATMENT_v1_13 state in otpr_statments)
            {
                cons_state.Add(new CONS_SENDER_STATEMENT(state.code, state.param, state.param_de));
            }

            return cons_state;
        }

        /// <summary>
        /// Converts special conditions in order. Null or empty input gives null.
        /// </summary>
        private List<CONS_SPECIAL_COND> OtprSpecialCond2Cons(List<OTPR_SPEC_COND_v1_13> otpr_spec_conds)
        {
            if (otpr_spec_conds == null || otpr_spec_conds.Count == 0)
            {
                return null;
            }
            List<CONS_SPECIAL_COND> cons_conds = new List<CONS_SPECIAL_COND>();
            foreach (OTPR_SPEC_COND_v1_13 cond in otpr_spec_conds)
            {
                // The third constructor argument is always passed as null, and name_metal and
                // name_val fill the last two.
                cons_conds.Add(new CONS_SPECIAL_COND(cond.code, cond.val, null, cond.name_metal, cond.name_val));
            }

            return cons_conds;
        }

        /// <summary>
        /// Builds each railway statement by setting code, param and param_de on a new object. Null
        /// or empty input gives null.
        /// </summary>
        private List<CONS_RW_STATMENT> OtprRWStatments2Cons(List<OTPR_RW_STATMENT_v1_13> otpr_statments)
        {
            if (otpr_statments == null || otpr_statments.Count == 0)
            {
                return null;
            }
            List<CONS_RW_STATMENT> cons_state = new List<CONS_RW_STATMENT>();
            CONS_RW_STATMENT cons_statment;
            foreach (OTPR_RW_STATMENT_v1_13 state in otpr_statments)
            {
                cons_statment = new CONS_RW_STATMENT();
                cons_statment.code = state.code;
                cons_statment.param = state.param;
                cons_statment.param_de = state.param_de;

                cons_state.Add(cons_statment);
            }

            return cons_state;
        }

        /// <summary>
        /// Converts one route at position route_num out of max_routes. Only the final position is
        /// marked current; every earlier one is marked previous and gets a 1-based npp. With three
        /// routes, positions 0 and 1 get npp "1" and "2", and position 2 becomes current without
        /// npp.
        /// </summary>
        private CONS_FROM_TO FromOtprRoute(OTPR_ROUTE_v1_13 otpr_route, int route_num, int max_routes)
        {
            if (otpr_route == null)
            {
                return null;
            }
            CONS_FROM_TO cons_route = new CONS_FROM_TO();
            if (route_num == max_routes - 1)
            {
                cons_route.ind = CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE.ToString("D");
            }
            else
            {
                cons_route.ind = CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE.ToString("D");
                cons_route.npp = (route_num + 1).ToString("D");
            }
            cons_route.stn_from = otpr_route.stn_from;
            cons_route.name_from = otpr_route.name_from;
            cons_route.rw_from = otpr_route.rw_from;
            cons_route.stn_to = otpr_route.stn_to;
            cons_route.name_to = otpr_route.name_to;
            cons_route.rw_to = otpr_route.rw_to;
            cons_route.rw_smgs_from = otpr_route.zd_otpr;
            cons_route.rw_smgs_to = otpr_route.zd_nazn;

            // In the 2015 mode the railway codes are replaced by the last two characters of
            // zd_otpr and zd_nazn, so a zd code "ABCD" yields "CD". The full zd codes remain in
            // rw_smgs_from and rw_smgs_to.
            if (ItIsSmgs2015)
            {
                cons_route.rw_from = GetTwoLastChars(otpr_route.zd_otpr);
                cons_route.rw_to = GetTwoLastChars(otpr_route.zd_nazn);
            }

            CONS_FROM_TO_LOC cons_loc;
            if (otpr_route.LOCALIZATION != null)
            {
                cons_loc = new CONS_FROM_TO_LOC();
                cons_loc.lang = otpr_route.LOCALIZATION.lang;
                cons_loc.name_from = otpr_route.LOCALIZATION.name_from;
                cons_loc.name_to = otpr_route.LOCALIZATION.name_to;
                cons_route.FROM_TO_LOC = cons_loc;
            }

            CONS_JOINT cons_joint;
            // The joint list is created on first use, so a route with an empty JOINTS list leaves
            // JOINTS null.
            if (otpr_route.JOINTS != null)
            {
                foreach (var joint in otpr_route.JOINTS)
                {
                    cons_joint = CreateJointFromOtprJoint(joint);
                    if (cons_route.JOINTS == null)
                    {
                        cons_route.JOINTS = new List<CONS_JOINT>();
                    }
                    cons_route.JOINTS.Add(cons_joint);
                }
            }

            return cons_route;
        }

        /// <summary>
        /// Null in, null out. A null joint in the source list therefore becomes a null entry in the
        /// route's JOINTS.
        /// </summary>
        private CONS_JOINT CreateJointFromOtprJoint(OTPR_JOINT_v1_13 otpr_joint)
        {
            if (otpr_joint == null)
            {
                return null;
            }
            CONS_JOINT cons_joint = new CONS_JOINT();
            cons_joint.cross_time = otpr_joint.cross_time;
            cons_joint.direction = otpr_joint.direction;
            cons_joint.stn = otpr_joint.stn;
            cons_joint.name = otpr_joint.stn_name;
            cons_joint.rw_id = otpr_joint.admin;
            cons_joint.port_name = otpr_joint.port_name;
            cons_joint.rw_smgs = otpr_joint.zd_kod;

            // In the 2015 mode rw_id is taken from the last two characters of zd_kod instead of
            // from admin.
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
        /// Rebuilds cons.FROM_TO from the source routes, adds an entry for OTPRDP when present,
        /// fixes which route is current and attaches the transport plan. The sort works in place,
        /// so the caller's otpr.ROUTE list is reordered too.
        /// </summary>
        private CONSIGNMENT OtprRoute2ConsRoute(OTPR_v1_13 otpr, CONSIGNMENT cons)
        {
            cons.FROM_TO = new List<CONS_FROM_TO>();

            if (otpr.ROUTE != null)
            {
                SorterRoute_v1_13 comparer = new SorterRoute_v1_13();
                // SorterRoute_v1_13 sets the order, and FromOtprRoute then treats the last element
                // after sorting as the current route.
                otpr.ROUTE.Sort(comparer);
                otpr.ROUTE.Sort(comparer);
                OTPR_ROUTE_v1_13 otpr_route;
                CONS_FROM_TO cons_route;
                for (int i = 0; i < otpr.ROUTE.Count; i++)
                {
                    otpr_route = otpr.ROUTE[i];
                    cons_route = FromOtprRoute(otpr_route, i, otpr.ROUTE.Count);
                    if (cons_route != null)
                    {
                        cons.FROM_TO.Add(cons_route);
                    }
                    // Each route with PEREADR_INFO overwrites seria_old and num_old. The last such
                    // route in sorted order therefore wins over earlier routes and over the OTPRDP
                    // values set in ConvertOtpr2Cons. A redirect date replaces REDIRECT with a
                    // one-element list, so only the last dated redirect is kept.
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

            // With OTPRDP present, a single converted route is demoted to previous, and a new
            // entry built from OTPRDP is appended as current. Its destination side is then copied
            // from the route that GetRoute returns for PREVIOUS_ROUTE.
            if (otpr.OTPRDP != null)
            {
                if (cons.FROM_TO != null && cons.FROM_TO.Count == 1)
                { //we add new route => prev_route
                    foreach (CONS_FROM_TO cons_from_to in cons.FROM_TO)
                    {
                        cons_from_to.ind = CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE.ToString("D");
                    }
                }
                //prev_route
                if (cons.FROM_TO == null)
                {
                    cons.FROM_TO = new List<CONS_FROM_TO>();
                }

                CONS_FROM_TO prev_route = new CONS_FROM_TO();
                cons.FROM_TO.Add(prev_route);
                prev_route.ind = CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE.ToString("D");
                prev_route.name_from = otpr.OTPRDP.stn_name_otpr;
                prev_route.stn_from = otpr.OTPRDP.stn_otpr;
                prev_route.rw_from = otpr.OTPRDP.admin_otpr;
                prev_route.rw_smgs_from = otpr.OTPRDP.zd_otpr;
                prev_route.rw_smgs_to = otpr.OTPRDP.zd_nazn;

                // The 2015 mode also fills rw_to here. Outside that mode, rw_to is set only below,
                // from the previous route when one exists.
                if (ItIsSmgs2015)
                {
                    prev_route.rw_from = GetTwoLastChars(otpr.OTPRDP.zd_otpr);
                    prev_route.rw_to = GetTwoLastChars(otpr.OTPRDP.zd_nazn);
                }

                CONS_JOINT cons_joint;
                if (otpr.OTPRDP.JOINTS != null)
                {
                    foreach (var joint in otpr.OTPRDP.JOINTS)
                    {
                        cons_joint = CreateJointFromOtprJoint(joint);
                        if (prev_route.JOINTS == null)
                        {
                            prev_route.JOINTS = new List<CONS_JOINT>();
                        }
                        prev_route.JOINTS.Add(cons_joint);
                    }
                }

                // The route returned for PREVIOUS_ROUTE supplies stn_to, name_to and rw_to, so the
                // appended entry ends where that route ends. With no such route these fields stay
                // unset.
                CONS_FROM_TO curr_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);
                if (curr_route != null)
                {
                    prev_route.stn_to = curr_route.stn_to;
                    prev_route.name_to = curr_route.name_to;
                    prev_route.rw_to = curr_route.rw_to;

                    // A localisation block is made when either side has one. lang prefers the
                    // previous route's value, name_from comes from the OTPRDP localisation and
                    // name_to comes from the previous route.
                    if (curr_route.FROM_TO_LOC != null || otpr.OTPRDP.LOCALIZATION != null)
                    {
                        prev_route.FROM_TO_LOC = new CONS_FROM_TO_LOC();

                        if (curr_route.FROM_TO_LOC != null)
                        {
                            prev_route.FROM_TO_LOC.lang = curr_route.FROM_TO_LOC.lang;
                        }
                        else
                        {
                            prev_route.FROM_TO_LOC.lang = otpr.OTPRDP.LOCALIZATION.lang;
                        }

                        if (otpr.OTPRDP.LOCALIZATION != null)
                        {
                            prev_route.FROM_TO_LOC.name_from = otpr.OTPRDP.LOCALIZATION.stn_name_otpr;
                        }
                        if (curr_route.FROM_TO_LOC != null)
                        {
                            prev_route.FROM_TO_LOC.name_to = curr_route.FROM_TO_LOC.name_to;
                        }
                    }

                }
            }

            // Makes sure a lone route is marked current, whichever path produced it.
            if (cons.FROM_TO != null && cons.FROM_TO.Count == 1)
            {
                cons.FROM_TO[0].ind = CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE.ToString("D");
            }

            //transplan
            if (otpr.TEXT != null && otpr.TEXT.trans_plan != null)
            {
                // The transport plan from TEXT is attached only to the route that GetRoute reports
                // as current, and is dropped when there is none.
                CONS_FROM_TO cons_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
                if (cons_route != null)
                {
                    cons_route.transplan = otpr.TEXT.trans_plan;
                }
            }
            return cons;
        }

        /// <summary>
        /// Uses the same decimal placement as OtprSum2ConsSum: "5" gives "0.05", "42" gives "0.42"
        /// and "98765" gives "987.65". Null or empty input gives null.
        /// </summary>
        private String Div100(String value)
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
            return value.Insert(value.Length - 2, ".");
        }

        /// <summary>
        /// priznak "1" takes precedence over vid. Otherwise vid must be integer text, because
        /// Convert.ToInt32 throws on anything else. The seven listed codes map to categories, for
        /// example 4 to container and 2 to wagon, and any other number gives null.
        /// </summary>
        private CONSIGNMENT.Category? DetectCategory(OTPR_v1_13 otpr)
        {
            if (otpr.priznak == "1")
            {
                return CONSIGNMENT.Category.no_work_park;
            }
            if (otpr.vid != null && otpr.vid.Length > 0)
            {
                switch (Convert.ToInt32(otpr.vid))
                {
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
        /// Classifies the transport by the first FROM_TO entry only, and needs both rw_from and
        /// rw_to set, otherwise it returns null. Trace: both railway codes equal the UZ code, the
        /// stations differ, and CARGO_INFO goes from Ukraine to a country IsSmgsCountry accepts, so
        /// the result is export_sng. The same case with both countries Ukraine gives inner.
        /// </summary>
        private CONSIGNMENT.TransType? DetectTransType(CONSIGNMENT cons)
        {
            if (cons.FROM_TO == null || cons.FROM_TO.Count == 0 || cons.FROM_TO[0].rw_from == null || cons.FROM_TO[0].rw_to == null)
            {
                return null;
            }
            if (cons.FROM_TO != null && cons.FROM_TO.Count > 0)
            {
                CONS_FROM_TO cons_from_to = cons.FROM_TO[0];
                // Same railway at both ends: any railway other than UZ is transit. On UZ, an
                // identical station is local; otherwise the cargo countries choose export, import
                // or inner.
                if (cons_from_to.rw_from == cons_from_to.rw_to)
                {
                    if (cons_from_to.rw_from != CONSIGNMENT.RAILWAY.UZ.ToString("D"))
                    {
                        return CONSIGNMENT.TransType.transit;
                    }
                    if (cons_from_to.stn_from == cons_from_to.stn_to)
                    {
                        return CONSIGNMENT.TransType.local;
                    }
                    else
                    {
                        if (cons.CARGO_INFO != null)
                        {
                            string ukraine = CONSIGNMENT.COUNTRY.UKRNAINE.ToString("D");
                            if (cons.CARGO_INFO.country_from == ukraine
                                && cons.CARGO_INFO.country_to != ukraine)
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
                            else if (cons.CARGO_INFO.country_to == ukraine
                                && cons.CARGO_INFO.country_from != ukraine)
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
                    // Different railways: when neither end is UZ the result is transit, when only
                    // the destination is UZ it is import_sng, and departure from UZ gives
                    // export_sng regardless of the countries.
                    if (cons_from_to.rw_from != CONSIGNMENT.RAILWAY.UZ.ToString("D"))
                    {
                        if (cons_from_to.rw_to != CONSIGNMENT.RAILWAY.UZ.ToString("D"))
                        {
                            return CONSIGNMENT.TransType.transit;
                        }
                        return CONSIGNMENT.TransType.import_sng;
                    }
                    return CONSIGNMENT.TransType.export_sng;
                }
            }
            return CONSIGNMENT.TransType.inner;
        }

        /// <summary>
        /// Comma-joins carry_sch of the schemas whose pr_sch matches the wanted kind, in list
        /// order. For example, automatic schemas "S1" and "S2" give "S1,S2". Null or empty input
        /// gives null, and a list with no match gives an empty string.
        /// </summary>
        private String OTPRSchema2ConsignmentSchema(List<OTPR_SCHEMA_v1_13> otpr_schemas, bool is_manual)
        {
            if (otpr_schemas == null || otpr_schemas.Count == 0)
            {
                return null;
            }
            String result = "";
            String wanted_type = is_manual ? OTPR_SCHEMA_v1_13.KIND_PR_SHC.MANUAL.ToString("D") : OTPR_SCHEMA_v1_13.KIND_PR_SHC.AUMOMATIC.ToString("D");
            foreach (OTPR_SCHEMA_v1_13 schema in otpr_schemas)
            {
                if (wanted_type == schema.pr_sch)
                {
                    if (result.Length != 0)
                    {
                        result += ",";
                    }
                    result += schema.carry_sch;
                }
            }
            return result;
        }

        /// <summary>
        /// Both outputs start as null and stay null when otpr_clients is null, even if the first
        /// document has clients. Departure recipients come from recipient-type clients of the first
        /// document. The sender, and the arrival recipients when arriving_work is true, come from
        /// the last document. If several sender-type clients exist, the last one wins.
        /// </summary>
        private void ConvertClients(List<OTPR_CLIENT_v1_13> otpr_first_clients, List<OTPR_CLIENT_v1_13> otpr_clients, 
            bool arriving_work, out CONS_SENDER cons_sender, out List<CONS_RECIPIENT> cons_recipients)
        {
            cons_sender = null;
            cons_recipients = null;
            if (otpr_clients == null)
            {
                return;
            }

            string SENDER_CLIENT_TYPE = OTPR_CLIENT_TYPE.SENDER.ToString("D");
            string RECIPIENT_CLIENT_TYPE = OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");

            CONS_RECIPIENT cons_rec;
            if (otpr_first_clients != null)
            {
                foreach (OTPR_CLIENT_v1_13 otpr_first_client in otpr_first_clients)
                {
                    if (otpr_first_client.type != RECIPIENT_CLIENT_TYPE)
                    {
                        continue;
                    }
                    cons_rec = new CONS_RECIPIENT();
                    cons_rec.direction = CONS_CLIENT.DIRECTION.BY_DEPARTURE.ToString("D");
                    cons_rec.code = otpr_first_client.kod;
                    cons_rec.carrier_code = otpr_first_client.carrier_kod;
                    cons_rec.carrier_name = otpr_first_client.carrier_name;
                    cons_rec.name = otpr_first_client.name;
                    cons_rec.adress = otpr_first_client.adress;
                    cons_rec.edrpou = otpr_first_client.okpo;
                    cons_rec.email = otpr_first_client.email;
                    cons_rec.fax = otpr_first_client.fax;
                    cons_rec.mfo = otpr_first_client.mfo;
                    cons_rec.phone = otpr_first_client.phone;
                    cons_rec.nds_pay_code = otpr_first_client.nds_pay_code;
                    cons_rec.account_no = otpr_first_client.account;
                    cons_rec.bank = otpr_first_client.bank;
                    cons_rec.business_unit_num = otpr_first_client.business_unit_num;
                    cons_rec.city = otpr_first_client.city;
                    cons_rec.LOC = OTPR_ClientLoc2CONS_Loc(otpr_first_client.CLIENT_LOC);

                    cons_recipients = new List<CONS_RECIPIENT>();
                    cons_recipients.Add(cons_rec);
                }
            }

            CONS_RECIPIENT work_cons_cons;
            foreach (OTPR_CLIENT_v1_13 otpr_client in otpr_clients)
            {
                if (otpr_client.type == SENDER_CLIENT_TYPE)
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
                else if (arriving_work && otpr_client.type == RECIPIENT_CLIENT_TYPE)
                {
                    // Arrival recipients are appended after any departure recipient. Unlike
                    // departure recipients, they carry no carrier code or name.
                    work_cons_cons = new CONS_RECIPIENT();
                    work_cons_cons.direction = CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D");
                    work_cons_cons.code = otpr_client.kod;
                    work_cons_cons.name = otpr_client.name;
                    work_cons_cons.adress = otpr_client.adress;
                    work_cons_cons.edrpou = otpr_client.okpo;
                    work_cons_cons.email = otpr_client.email;
                    work_cons_cons.fax = otpr_client.fax;
                    work_cons_cons.mfo = otpr_client.mfo;
                    work_cons_cons.phone = otpr_client.phone;
                    work_cons_cons.nds_pay_code = otpr_client.nds_pay_code;
                    work_cons_cons.account_no = otpr_client.account;
                    work_cons_cons.bank = otpr_client.bank;
                    work_cons_cons.business_unit_num = otpr_client.business_unit_num;
                    work_cons_cons.city = otpr_client.city;
                    work_cons_cons.LOC = OTPR_ClientLoc2CONS_Loc(otpr_client.CLIENT_LOC);

                    if (cons_recipients == null)
                    {
                        cons_recipients = new List<CONS_RECIPIENT>();
                    }
                    cons_recipients.Add(work_cons_cons);
                }
            }
        }

        /// <summary>
        /// Copies lang, name and adress for each entry. Null or empty input gives null.
        /// </summary>
        private List<CONS_CLIENT_LOC> OTPR_ClientLoc2CONS_Loc(List<OTPR_CLIENT_LOC_v1_13> otpr_locs)
        {
            if (otpr_locs == null || otpr_locs.Count == 0)
            {
                return null;
            }
            List<CONS_CLIENT_LOC> result = new List<CONS_CLIENT_LOC>();
            CONS_CLIENT_LOC cons_loc;
            foreach (OTPR_CLIENT_LOC_v1_13 otp_loc in otpr_locs)
            {
                cons_loc = new CONS_CLIENT_LOC();
                cons_loc.lang = otp_loc.lang;
                cons_loc.name = otp_loc.name;
                cons_loc.adress = otp_loc.adress;
                result.Add(cons_loc);
            }
            return result;
        }

        /// <summary>
        /// Produces one CONS_PAYER per source payer, in order. direction is set only for the three
        /// recognised payer types and is otherwise left unset. Localisations are copied only when
        /// the source list is non-empty.
        /// </summary>
        private List<CONS_PAYER> ConvertPayers(List<OTPR_PL_v1_13> otpr_payers)
        {
            if (otpr_payers == null || otpr_payers.Count == 0)
            {
                return null;
            }

            List<CONS_PAYER> result = new List<CONS_PAYER>();

            if (otpr_payers != null)
            {
                string DINAMIC_PAYER = OTPR_PL_v1_13.TYPE.DEPARTURE_PAYER.ToString("D");
                string PAYED_BY_RW = OTPR_PL_v1_13.TYPE.ARRIVAL_PAYER.ToString("D");
                string PAYED_BY_CASH_OFFICE = OTPR_PL_v1_13.TYPE.ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ.ToString("D");
                CONS_PAYER payer;
                CONS_PAYER_LOC loc;
                foreach (OTPR_PL_v1_13 otpr_payer in otpr_payers)
                {
                    payer = new CONS_PAYER();
                    if (otpr_payer.type == DINAMIC_PAYER || otpr_payer.type == PAYED_BY_RW || otpr_payer.type == PAYED_BY_CASH_OFFICE)
                    {
                        payer.direction = otpr_payer.type;
                    }
                    payer.carrier_code = otpr_payer.carrier_kod;
                    payer.carrier_name = otpr_payer.carrier_name;
                    payer.code = otpr_payer.kod_plat;
                    payer.currency = otpr_payer.currency;
                    payer.date_carrier_dog = otpr_payer.date_carrier_dog;
                    payer.subcode = otpr_payer.podkod_exp;
                    payer.name = otpr_payer.name_plat;
                    payer.num_carrier_dog = otpr_payer.num_carrier_dog;
                    payer.rw_id = otpr_payer.kod_adm;
                    payer.sector_num = otpr_payer.sector_num;
                    if (otpr_payer.LOCALIZATION != null && otpr_payer.LOCALIZATION.Count > 0)
                    {
                        payer.LOCALIZATION = new List<CONS_PAYER_LOC>();
                        foreach (OTPR_PL_LOC_v1_13 otpr_loc in otpr_payer.LOCALIZATION)
                        {
                            loc = new CONS_PAYER_LOC();
                            loc.lang = otpr_loc.lang;
                            loc.adress = otpr_loc.adress;
                            loc.name = otpr_loc.name;
                            payer.LOCALIZATION.Add(loc);
                        }
                    }
                    result.Add(payer);
                }
            }
            if (result.Count == 0)
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// Converts wagons with the smaller Wagon2ConsWagon mapping, which leaves out acts,
        /// reloads, payments and forwarding data. Null or empty input gives null.
        /// </summary>
        private List<CONS_WAGON> WagonsFromCanonicalWagons(List<OTPR_WAGON_v1_13> otpr_wagons)
        {
            if (otpr_wagons == null || otpr_wagons.Count == 0)
            {
                return null;
            }
            List<CONS_WAGON> result = new List<CONS_WAGON>();
            CONS_WAGON cons_wagon;
            foreach (OTPR_WAGON_v1_13 otpr_wagon in otpr_wagons)
            {
                cons_wagon = Wagon2ConsWagon(otpr_wagon);
                result.Add(cons_wagon);
            }
            return result;
        }

        /// <summary>
        /// Maps a subset of the fields that Wagon2OTPRWagon maps. The loop types each cargo as
        /// OTPR_COLLECT_V_v1_13, and the wagon's negab_v is passed to every cargo as its size
        /// overage.
        /// </summary>
        private CONS_WAGON Wagon2ConsWagon(OTPR_WAGON_v1_13 otpr_wagon)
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

            if (otpr_wagon.CARGOS != null && otpr_wagon.CARGOS.Count > 0)
            {
                cons_wagon.CARGOS = new List<CONS_CARGO>();
                foreach (OTPR_COLLECT_V_v1_13 otpr_collect in otpr_wagon.CARGOS)
                {
                    cons_wagon.CARGOS.Add(LoadCargo(otpr_collect, otpr_wagon.negab_v));
                }
            }

            cons_wagon.SEALS = ConvertOtprZPUS2ConsZPUS(otpr_wagon.ZPUS);

            return cons_wagon;
        }

        /// <summary>
        /// An act counts as a wagon act when it names a non-empty wagon number and has a non-null
        /// nom_dved. Such acts are kept out of cons.ACTS and are matched to wagons instead.
        /// </summary>
        private bool IsWagonAct(OTPR_ACT_v1_13 act)
        {
            return act.vagon_nom != null && act.vagon_nom.Length > 0 && act.nom_dved != null;
        }

        /// <summary>
        /// For each wagon, the first wagon act whose vagon_nom equals the wagon number becomes its
        /// cut act. Afterwards, if PAC exists and the first cargo of the first wagon has no places,
        /// that count is taken from PAC.kol_pac. Later wagons and cargos are left as they are.
        /// </summary>
        private List<CONS_WAGON> WagonsFromOTPRWagons(List<OTPR_WAGON_v1_13> otpr_wagons, List<OTPR_ACT_v1_13> otpr_acts, OTPR_PAC_v1_13 otpr_pac)
        {
            if (otpr_wagons == null || otpr_wagons.Count == 0)
            {
                return null;
            }
            List<CONS_WAGON> result = new List<CONS_WAGON>();

            OTPR_ACT_v1_13 wagon_cut_act;
            CONS_WAGON wagon;
            foreach (OTPR_WAGON_v1_13 otpr_wagon in otpr_wagons)
            {
                wagon_cut_act = null;
                if (otpr_acts != null)
                {
                    foreach (OTPR_ACT_v1_13 otpr_act in otpr_acts)
                    {
                        if (IsWagonAct(otpr_act) && otpr_act.vagon_nom != null && otpr_act.vagon_nom == otpr_wagon.nomer)
                        {
                            wagon_cut_act = otpr_act;
                            break;
                        }
                    }
                }
                wagon = Wagon2OTPRWagon(otpr_wagon, wagon_cut_act);
                result.Add(wagon);
            }
            if (otpr_pac != null && result.Count > 0 && result[0].CARGOS != null && result[0].CARGOS.Count > 0 && result[0].CARGOS[0].places == null)
            {
                result[0].CARGOS[0].places = otpr_pac.kol_pac;
            }

            return result;
        }

        /// <summary>
        /// Full wagon mapping, covering identity, owners, weights, tank and excise data, the cut
        /// act, cargos, seals, reload, payments and forwarding documents.
        /// </summary>
        private CONS_WAGON Wagon2OTPRWagon(OTPR_WAGON_v1_13 otpr_wagon, OTPR_ACT_v1_13 otpr_act)
        {
            CONS_WAGON cons_wagon = new CONS_WAGON();
            cons_wagon.auction_num = otpr_wagon.auction_num;

            cons_wagon.wagon_num = otpr_wagon.nomer;
            cons_wagon.code_firm_owner = otpr_wagon.kod_firm_owner;
            cons_wagon.name_firm_owner = otpr_wagon.name_firm_owner;
            cons_wagon.name_firm_operator = otpr_wagon.name_firm_operator;
            cons_wagon.name_firm_renter = otpr_wagon.name_firm_renter;
            cons_wagon.edrpou_firm_owner = otpr_wagon.edrpou_firm_owner;
            cons_wagon.edrpou_firm_operator = otpr_wagon.edrpou_firm_operator;
            cons_wagon.edrpou_firm_renter = otpr_wagon.edrpou_firm_renter;
            cons_wagon.load_num = otpr_wagon.load_num;
            cons_wagon.eorder_property = otpr_wagon.property_sign_eorder;
            cons_wagon.double_oper = otpr_wagon.double_oper;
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
            cons_wagon.opus_num = otpr_wagon.opus_num;
            cons_wagon.remove_weight = otpr_wagon.remove_weight;
            cons_wagon.roller_weight = otpr_wagon.roller_weight;
            cons_wagon.rod = RodWagonDB.OtprRod2Cons(otpr_wagon.rod_vag);
            cons_wagon.max_weight = otpr_wagon.gruzp;
            cons_wagon.calc_weight = otpr_wagon.calc_weight;
            cons_wagon.tare = otpr_wagon.ves_tary_arc;
            cons_wagon.u_tare = otpr_wagon.u_tara;
            cons_wagon.tank_type = otpr_wagon.usl_tip;
            cons_wagon.rw_smgs_owner = otpr_wagon.zd_kod;
            // As in the other helpers, the 2015 mode overrides rw_owner with the last two
            // characters of zd_kod.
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
            if (otpr_wagon.TOOLS != null)
            {
                cons_wagon.tool_weight = otpr_wagon.TOOLS.ves_tools;
            }

            // Cut data is copied only when the wagon is flagged removed ("1") and a matching act
            // was found. An act for a wagon that is not flagged removed is ignored.
            if (otpr_act != null && cons_wagon.is_removed == "1")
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

                if (ItIsSmgs2015)
                {
                    cons_wagon.cut_stn_rw = GetTwoLastChars(otpr_act.zd_kod);
                }
                cons_wagon.act_reason = otpr_act.prichina_akt;
                cons_wagon.cut_date = otpr_act.date_dved;
            }

            if (otpr_wagon.CARGOS != null && otpr_wagon.CARGOS.Count > 0)
            {
                cons_wagon.CARGOS = new List<CONS_CARGO>();
                // Cargos are read as OTPR_COLLECT_v1_13 here, so LoadCargo checks the runtime type
                // to decide whether the wagon-specific fields are present.
                foreach (OTPR_COLLECT_v1_13 otpr_collect in otpr_wagon.CARGOS)
                {
                    cons_wagon.CARGOS.Add(LoadCargo(otpr_collect, otpr_wagon.negab_v));
                }
            }

            cons_wagon.SEALS = ConvertOtprZPUS2ConsZPUS(otpr_wagon.ZPUS);

            cons_wagon.RELOAD = OtprReload2Cons(otpr_wagon.PEREGR_V);
            cons_wagon.PAYMENTS = OtprWagonPays2ConsWagonPays(otpr_wagon.PAYS);

            cons_wagon.FORWARD_DOC = ForwardDocToCons(otpr_wagon.FORWARD_DOC);
            cons_wagon.FORWARD_SURPLUS = VagonForwardSurplusToCons(otpr_wagon.FORWARD_SURPLUS);

            return cons_wagon;
        }

        /// <summary>
        /// Copies the act and document fields and converts the three nested parts; each nested part
        /// may be null independently of the others.
        /// </summary>
        private CONS_FORWARD_DOC ForwardDocToCons(OTPR_VAGON_FORWARD_DOC_v1_13 otpr_FORWARD_DOC)
        {
            if (otpr_FORWARD_DOC == null)
            {
                return null;
            }
            CONS_FORWARD_DOC result = new CONS_FORWARD_DOC();

            result.act_adm = otpr_FORWARD_DOC.act_adm;
            result.act_carrier_code = otpr_FORWARD_DOC.act_carrier_code;
            result.act_carrier_name = otpr_FORWARD_DOC.act_carrier_name;
            result.act_date = otpr_FORWARD_DOC.act_date;
            result.act_emr = otpr_FORWARD_DOC.act_emr;
            result.act_num = otpr_FORWARD_DOC.act_num;
            result.act_reason = otpr_FORWARD_DOC.act_reason;

            result.doc_date = otpr_FORWARD_DOC.doc_date;
            result.doc_num = otpr_FORWARD_DOC.doc_num;
            result.FORWARD_PAY = ForwardDocForwardPayToCons(otpr_FORWARD_DOC.FORWARD_PAY);
            result.REVIEWED = ForwardDocReviewedToCons(otpr_FORWARD_DOC.REVIEWED);
            result.SURPLUS = ForwardDocSurplusToCons(otpr_FORWARD_DOC.SURPLUS);
            return result;
        }

        /// <summary>
        /// Field-for-field copy of surplus data, wagon number included. A null source gives null.
        /// </summary>
        private CONS_FDOC_SURPLUS ForwardDocSurplusToCons(OTPR_FDOC_SURPLUS_v1_13 otpr_fdoc_surplus)
        {
            if (otpr_fdoc_surplus == null)
            {
                return null;
            }
            CONS_FDOC_SURPLUS result = new CONS_FDOC_SURPLUS();
            result.doc_date = otpr_fdoc_surplus.doc_date;
            result.doc_num = otpr_fdoc_surplus.doc_num;
            result.surplus_count = otpr_fdoc_surplus.surplus_count;
            result.surplus_date = otpr_fdoc_surplus.surplus_date;
            result.surplus_weight = otpr_fdoc_surplus.surplus_weight;
            result.wagon_num = otpr_fdoc_surplus.wagon_num;
            return result;
        }

        /// <summary>
        /// uncredited_cashier and uncredited_date are renamed to uncredit_cashier and
        /// uncredit_date, and all other fields keep their names.
        /// </summary>
        private CONS_FDOC_REVIEWED ForwardDocReviewedToCons(OTPR_FDOC_REVIEWED_v1_13 otpr_fdoc_reviewed)
        {
            if (otpr_fdoc_reviewed == null)
            {
                return null;
            }
            CONS_FDOC_REVIEWED result = new CONS_FDOC_REVIEWED();
            result.apartam = otpr_fdoc_reviewed.apartam;
            result.arrival_date = otpr_fdoc_reviewed.arrival_date;
            result.city = otpr_fdoc_reviewed.city;
            result.date_sign = otpr_fdoc_reviewed.date_sign;
            result.delivery_date = otpr_fdoc_reviewed.delivery_date;
            result.enotification = otpr_fdoc_reviewed.enotification;
            result.house = otpr_fdoc_reviewed.house;
            result.passp_num = otpr_fdoc_reviewed.passp_num;
            result.passp_ser = otpr_fdoc_reviewed.passp_ser;
            result.signer = otpr_fdoc_reviewed.signer;
            result.street = otpr_fdoc_reviewed.street;
            result.surplus_doc_date = otpr_fdoc_reviewed.surplus_doc_date;
            result.surplus_doc_num = otpr_fdoc_reviewed.surplus_doc_num;
            result.uncredit_cashier = otpr_fdoc_reviewed.uncredited_cashier;
            result.uncredit_date = otpr_fdoc_reviewed.uncredited_date;
            result.warrant_date = otpr_fdoc_reviewed.warrant_date;
            result.warrant_num = otpr_fdoc_reviewed.warrant_num;
            result.warrant_type = otpr_fdoc_reviewed.warrant_type;
            return result;
        }

        /// <summary>
        /// Copies the wagon surplus document and quantities. Unlike the document-level surplus, it
        /// has no wagon_num.
        /// </summary>
        private CONS_VAGON_FORWARD_SURPLUS VagonForwardSurplusToCons(OTPR_VAGON_FORWARD_SURPLUS_v1_13 otpr_fdoc_forward_surplus)
        {
            if (otpr_fdoc_forward_surplus == null)
            {
                return null;
            }
            CONS_VAGON_FORWARD_SURPLUS res = new CONS_VAGON_FORWARD_SURPLUS();
            res.doc_date = otpr_fdoc_forward_surplus.doc_date;
            res.doc_num = otpr_fdoc_forward_surplus.doc_num;
            res.surplus_count = otpr_fdoc_forward_surplus.surplus_count;
            res.surplus_date = otpr_fdoc_forward_surplus.surplus_date;
            res.surplus_weight = otpr_fdoc_forward_surplus.surplus_weight;
            return res;
        }

        /// <summary>
        /// sum is copied as it is, without the decimal point insertion applied to the payment sums
        /// elsewhere.
        /// </summary>
        private CONS_FDOC_FORWARD_PAY ForwardDocForwardPayToCons(OTPR_FDOC_FORWARD_PAY_v1_13 otpr_fdoc_forward_pay)
        {
            if (otpr_fdoc_forward_pay == null)
            {
                return null;
            }
            CONS_FDOC_FORWARD_PAY result = new CONS_FDOC_FORWARD_PAY();
            result.code = otpr_fdoc_forward_pay.code;
            result.currency = otpr_fdoc_forward_pay.currency;
            result.doc_date = otpr_fdoc_forward_pay.doc_date;
            result.doc_num = otpr_fdoc_forward_pay.doc_num;
            result.nds = otpr_fdoc_forward_pay.nds;
            result.subcode = otpr_fdoc_forward_pay.subcode;
            result.sum = otpr_fdoc_forward_pay.sum;
            return result;
        }

        /// <summary>
        /// Each pay is mapped by PaysDB from kod and podkod, and unmapped pays are dropped. Sums
        /// get a decimal point through OtprSum2ConsSum, and currency and domain are set to fixed
        /// codes. When nothing maps, null is returned.
        /// </summary>
        private List<CONS_PAYMENT> OtprWagonPays2ConsWagonPays(List<OTPR_PAY_V_v1_13> otpr_wagon_pays)
        {
            if (otpr_wagon_pays == null || otpr_wagon_pays.Count == 0)
            {
                return null;
            }

            List<CONS_PAYMENT> cons_pays = new List<CONS_PAYMENT>();

            CONS_PAYMENT cons_pay;
            foreach (OTPR_PAY_V_v1_13 pay in otpr_wagon_pays)
            {
                cons_pay = PaysDB.OtprPay2ConsPay(pay.kod, pay.podkod);
                if (cons_pay != null)
                {
                    cons_pay.sum = OtprSum2ConsSum(pay.summa);
                    cons_pay.currency = "980";
                    cons_pay.domain = "0";
                    cons_pays.Add(cons_pay);
                }
            }
            if (cons_pays.Count == 0)
            {
                return null;
            }

            return cons_pays;
        }

        /// <summary>
        /// Renames reload fields: kol_pac becomes reload_pac_count, esr_per becomes stn, nom_pereg
        /// becomes wagon_num and vesg becomes rw_weight.
        /// </summary>
        private CONS_RELOAD OtprReload2Cons(OTPR_PEREGR_v1_13 otpr_peregr)
        {
            if (otpr_peregr == null)
            {
                return null;
            }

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
        /// Overload for wagon seal lists. The foreach casts each element to OTPR_ZPU_v1_13 and
        /// OtprZPU2ConsZPU converts it, so a null element becomes a null seal.
        /// </summary>
        private List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<OTPR_ZPU_V_v1_13> otpr_zpu_list)
        {
            if (otpr_zpu_list == null || otpr_zpu_list.Count == 0)
            {
                return null;
            }

            List<CONS_SEAL> result = new List<CONS_SEAL>();
            foreach (OTPR_ZPU_v1_13 otpr_zpu in otpr_zpu_list)
            {
                result.Add(OtprZPU2ConsZPU(otpr_zpu));
            }

            return result;
        }

        /// <summary>
        /// Same conversion for container seal lists; only the element type of the input list
        /// differs.
        /// </summary>
        private List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<OTPR_ZPU_K_v1_13> otpr_zpu_list)
        {
            if (otpr_zpu_list == null || otpr_zpu_list.Count == 0)
            {
                return null;
            }

            List<CONS_SEAL> result = new List<CONS_SEAL>();
            foreach (OTPR_ZPU_v1_13 otpr_zpu in otpr_zpu_list)
            {
                result.Add(OtprZPU2ConsZPU(otpr_zpu));
            }

            return result;
        }

        /// <summary>
        /// nom_zpu goes to check_sign and zd_kod to rw_smgs. No 2015-mode override is applied to
        /// seals.
        /// </summary>
        private CONS_SEAL OtprZPU2ConsZPU(OTPR_ZPU_v1_13 otpr_zpu)
        {
            if (otpr_zpu == null)
            {
                return null;
            }
            CONS_SEAL result = new CONS_SEAL();
            result.zpu_id = otpr_zpu.zpu;
            result.stn = otpr_zpu.esr_zpu;
            result.check_sign = otpr_zpu.nom_zpu;
            result.owner_zpu = otpr_zpu.sobst_zpu;
            result.rw_smgs = otpr_zpu.zd_kod;
            return result;
        }

        /// <summary>
        /// Converts every container in order. Null or empty input gives null.
        /// </summary>
        private List<CONS_CONTAINER> ContainersFromOTPRContainers(List<OTPR_CONTAINER_v1_13> otpr_containers)
        {
            if(otpr_containers == null || otpr_containers.Count == 0)
            {
                return null;
            }
            List<CONS_CONTAINER> result = new List<CONS_CONTAINER>();
            foreach (OTPR_CONTAINER_v1_13 otpr_container in otpr_containers)
            {
                result.Add(Containter2ConsContainer(otpr_container));
            }
            return result;
        }

        /// <summary>
        /// Cargos get a null size overage because no container value is passed to LoadCargo.
        /// property goes through GetConsContainerProperty rather than being copied.
        /// </summary>
        private CONS_CONTAINER Containter2ConsContainer(OTPR_CONTAINER_v1_13 container)
        {
            CONS_CONTAINER cons_container = new CONS_CONTAINER();
            cons_container.cont_num = container.nom_cont;
            cons_container.cont_cnt_by_sender = container.cont_cnt_by_sender;
            cons_container.cont_cnt_by_uz = container.cont_cnt_by_uz;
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
            if (container.CARGOS != null && container.CARGOS.Count > 0)
            {
                cons_container.CARGOS = new List<CONS_CARGO>();
                foreach (OTPR_COLLECT_v1_13 otpr_collect in container.CARGOS)
                {
                    cons_container.CARGOS.Add(LoadCargo(otpr_collect, null));
                }
            }
            cons_container.SEALS = ConvertOtprZPUS2ConsZPUS(container.ZPUS);
            cons_container.PAYMENTS = OtprContainerPays2ConsContainerPays(container.PAYS);
            return cons_container;
        }

        /// <summary>
        /// Remaps ownership codes: "1" becomes "2", "2" and "4" become "1", and "3" and "5" become
        /// "0". Any other value, including null, passes through unchanged.
        /// </summary>
        private string GetConsContainerProperty(string pr_sobst, string prizn)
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
            else if(pr_sobst == "3" || pr_sobst == "5")
            {
                return "0";
            }
            return pr_sobst;
        }

        /// <summary>
        /// Works like the wagon version, except that it returns an empty list rather than null when
        /// every pay fails to map.
        /// </summary>
        private List<CONS_PAYMENT> OtprContainerPays2ConsContainerPays(List<OTPR_PAY_K_v1_13> otpr_cont_pays)
        {
            if (otpr_cont_pays == null || otpr_cont_pays.Count == 0)
            {
                return null;
            }
            List<CONS_PAYMENT> cons_pays = new List<CONS_PAYMENT>();
            CONS_PAYMENT cons_pay;
            foreach (OTPR_PAY_K_v1_13 pay in otpr_cont_pays)
            {
                cons_pay = PaysDB.OtprPay2ConsPay(pay.kod, pay.podkod);
                if (cons_pay != null)
                {
                    cons_pay.sum = OtprSum2ConsSum(pay.summa);
                    cons_pay.currency = "980";
                    cons_pay.domain = "0";
                    cons_pays.Add(cons_pay);
                }
            }
            return cons_pays;
        }

        /// <summary>
        /// Copies the common cargo fields, and negab_v becomes size_overage_cargo. When the runtime
        /// type is OTPR_COLLECT_V_v1_13, it also copies the wagon-only fields such as density,
        /// temperature and tank level.
        /// </summary>
        private CONS_CARGO LoadCargo(OTPR_COLLECT_v1_13 collect, String negab_v)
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
            cons_cargo.nhm_name = collect.nhm_name;
            cons_cargo.nhm_name_de = collect.nhm_name_de;
            cons_cargo.places = collect.kol_pac;
            cons_cargo.packet_count = collect.kol_packet;
            cons_cargo.pack_id = collect.pac;
            cons_cargo.danger_pack_group = collect.packing_group;
            cons_cargo.send_weight = collect.vesg;
            cons_cargo.attached_card_sign = collect.danger_ak_pr;
            cons_cargo.danger_code = collect.danger_kod;
            cons_cargo.danger_text = collect.danger_text;
            cons_cargo.danger_info = collect.danger_info;
            cons_cargo.danger_proper_name = collect.danger_proper_name;
            cons_cargo.devices_count = collect.kol_devices;
            cons_cargo.packet_sign = collect.pr_packet;
            cons_cargo.remaining_count = collect.remaining_count;
            cons_cargo.remaining_weight = collect.remaining_weight;
            if (collect is OTPR_COLLECT_V_v1_13)
            {
                OTPR_COLLECT_V_v1_13 collect_v = collect as OTPR_COLLECT_V_v1_13;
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
        /// nom_sht goes to cod and info_sht to info. Null or empty input gives null.
        /// </summary>
        private List<CONS_SHTEMPEL> OtprShtempels2Cons(List<OTPR_SHTEMPEL_v1_13> otpr_shtempels)
        {
            if (otpr_shtempels == null || otpr_shtempels.Count == 0)
            {
                return null;
            }
            List<CONS_SHTEMPEL> cons_shtempels = new List<CONS_SHTEMPEL>();
            CONS_SHTEMPEL shtempel;
            foreach (OTPR_SHTEMPEL_v1_13 otpr_shtempel in otpr_shtempels)
            {
                shtempel = new CONS_SHTEMPEL();
                shtempel.cod = otpr_shtempel.nom_sht;
                shtempel.column_num = otpr_shtempel.column_num;
                shtempel.info = otpr_shtempel.info_sht;
                cons_shtempels.Add(shtempel);
            }
            return cons_shtempels;
        }

        /// <summary>
        /// Copies text-block fields onto the consignment, its cargo info, its last route and its
        /// cashier list. It must run after OtprRoute2ConsRoute so that FROM_TO exists. CARGO_INFO
        /// is created here if it is missing.
        /// </summary>
        private void OtprText2Cons(OTPR_TEXT_v1_13 otpr_text, CONSIGNMENT cons)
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
            CONS_CARGO_INFO cg = cons.CARGO_INFO;
            if (cg == null)
            {
                cg = cons.CARGO_INFO = new CONS_CARGO_INFO();
            }            
            cg.sender_note = otpr_text.sender_note;
            cg.signs = otpr_text.sing;
            cg.rw_mark = otpr_text.rw_mark;
            cg.nums = otpr_text.nom_gr;
            cg.cg_info = otpr_text.name_gr;
            cg.marks = otpr_text.marks_gr;
            cg.mount_chapter = otpr_text.mount_chapter;
            cg.mount_para = otpr_text.mount_para;
            cg.loader_position = otpr_text.loader_position;
            cg.loader_fio = otpr_text.loader_fio;
            cg.outside_payer_code = otpr_text.outside_payer_code;
            cg.outside_payer_name = otpr_text.outside_payer_name;

            // The accumulation station is stored on the last FROM_TO entry. That is the appended
            // OTPRDP entry when there is one, otherwise the last route in sorted order.
            if (cons.FROM_TO != null && cons.FROM_TO.Count > 0)
            {
                cons.FROM_TO[cons.FROM_TO.Count - 1].stn_accum = otpr_text.stn_accum;
                cons.FROM_TO[cons.FROM_TO.Count - 1].name_accum = otpr_text.stn_name_accum;
            }
            CONS_CASHIER cashier;
            // name_tov fills the last name of the cashier with direction "0". A cashier found by
            // GetCashier is reused; otherwise a new one is created, along with the list if needed.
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
        /// Collects the recipient's address, passport, warrant and insurance fields from the
        /// document. name comes from the representative of the first recipient-type client. Returns
        /// null when IsEmpty reports that nothing was set.
        /// </summary>
        private CONS_CARGO_RECIPIENT Otpr2CargoRecipient(OTPR_v1_13 otpr)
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
            cargo_recipient.date_strah_dog_recipient = otpr.date_strah_dog_recipient;
            cargo_recipient.strah_komp_recipient = otpr.strah_komp_recipient;
            cargo_recipient.name_komp_recipient = otpr.name_strah_komp_recipient;
            cargo_recipient.nom_polis_recipient = otpr.nom_strah_polis_recipient;
            OTPR_CLIENT_v1_13 cargo_recipient_client = GetClient(otpr, OTPR_CLIENT_TYPE.RECEPIENT);
            if (cargo_recipient_client != null)
            {
                cargo_recipient.name = cargo_recipient_client.representative_pib;
            }
            if (cargo_recipient.IsEmpty())
            {
                return null;
            }
            return cargo_recipient;
        }

        /// <summary>
        /// Returns the first client whose type equals the numeric string of the enum value, or null
        /// when CLIENTS is null or has no match.
        /// </summary>
        private OTPR_CLIENT_v1_13 GetClient(OTPR_v1_13 otpr, OTPR_CLIENT_TYPE type)
        {
            if (otpr.CLIENTS == null)
            {
                return null;
            }
            foreach (var client in otpr.CLIENTS)
            {
                if (client.type == type.ToString("D"))
                {
                    return client;
                }
            }
            return null;
        }

        /// <summary>
        /// A null or IsEmpty source gives null; otherwise the result is a field-for-field copy.
        /// </summary>
        private CONS_CIM_INFO OtprCimInfo2Cons(OTPR_CIM_INFO_v1_13 otpr_cim_info)
        {
            if (otpr_cim_info == null || otpr_cim_info.IsEmpty())
            {
                return null;
            }

            CONS_CIM_INFO cons_cim_info = new CONS_CIM_INFO();
            cons_cim_info.arc_code = otpr_cim_info.arc_code;
            cons_cim_info.mrn_code = otpr_cim_info.mrn_code;
            cons_cim_info.mrn_condition = otpr_cim_info.mrn_condition;
            cons_cim_info.export_mark = otpr_cim_info.export_mark;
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
            cons_cim_info.place_rw_smgs_from = otpr_cim_info.place_rw_smgs_from;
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
        /// Returns the last two characters, so "ABCD" gives "CD". Strings of length two or less are
        /// returned whole, and null stays null.
        /// </summary>
        string GetTwoLastChars(String s)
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
    }
}
