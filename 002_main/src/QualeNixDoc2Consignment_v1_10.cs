/*
 * Converts a list of OTPR_v1_10 transport documents into one CONSIGNMENT. ConvertOtpr2Cons reads
 * nearly every field from the last document in the list, and only the recipients by departure from
 * the first. It fills the consignment section by section through private helpers that copy fields,
 * recode some values and turn absent or empty input collections into null. A per-instance flag,
 * set at the start of each conversion from the document code, makes the route, joint, wagon and
 * act helpers take railway codes from the last two characters of the matching zd code. Later steps
 * read what earlier steps wrote into the consignment, so the call order in ConvertOtpr2Cons
 * matters.
 */
using System;
using System.Collections.Generic;
using LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    /// <summary>
    /// The only instance state is the flag below. ConvertOtpr2Cons overwrites it at the start of
    /// every call, and helpers read it during that call, so conversions on one instance must not
    /// overlap.
    /// </summary>
    internal class QualeNixDoc2Consignment_v1_10
    {
        /// <summary>
        /// True when the document being converted has kod_doc "94". It is assigned once per
        /// conversion, before any helper that reads it runs.
        /// </summary>
        private bool m_smgs2015;
        /// <summary>
        /// When true, FromOtprRoute, CreateJointFromOtprJoint, Wagon2ConsWagon, Wagon2OTPRWagon and
        /// the OTPRDP branch of OtprRoute2ConsRoute replace railway codes with the last two
        /// characters of the zd_* codes.
        /// </summary>
        private bool ItIsSmgs2015
        {
            get { return m_smgs2015; }
            set { m_smgs2015 = value; }
        }
        /// <summary>
        /// The list is taken in document order. Its last element, read as OTPR_v1_10, supplies
        /// almost every field, and its first element supplies the recipients by departure. Helper
        /// results that come back null stay null on the consignment. PAY_INFO and CARGO_INFO are
        /// the exceptions: they are always built and are dropped near the end only when IsEmpty
        /// reports them empty.
        /// </summary>
        internal CONSIGNMENT ConvertOtpr2Cons(List<IOTPR> doc_list)
        {
            CONSIGNMENT cons = new CONSIGNMENT();
            // An empty list gives a fresh CONSIGNMENT with nothing set. Returning here also keeps
            // the index Count - 1 below from going out of range.
            if (doc_list.Count == 0)
                return cons;

            // The last document describes the current state of the consignment and is the source
            // for all the copies that follow.
            OTPR_v1_10 otpr = doc_list[doc_list.Count - 1] as OTPR_v1_10;
            // The flag is set here, before OtprRoute2ConsRoute and WagonsFromOTPRWagons read it.
            // It replaces whatever value the previous conversion left behind.
            ItIsSmgs2015 = otpr.kod_doc != null && otpr.kod_doc == "94";

            //время начала действия транспортной накладной(дата/время регистрации в приёмоотправочной операции 1210)
            cons.set_time = otpr.date_otpr;
            // Arrival, delivery, notification, credit and finish times are copied as strings
            // without parsing. Three of them decide AlreadyArrived below.
            cons.arrival_time = otpr.date_pr;
            cons.arrival_book = otpr.nom_book_pr;
            cons.delivery_time = otpr.srok_end;
            cons.message_time = otpr.date_grpol;
            cons.credit_time = otpr.date_vid;
            cons.finish_time = otpr.date_finish;
            // A non-empty value in any of arrival_time, message_time or credit_time marks the
            // consignment as already worked at arrival. ConvertClients then also adds the
            // recipients listed in the current document, with arrival direction. With all three
            // null or "", only recipients by departure are produced.
            bool AlreadyArrived = !string.IsNullOrEmpty(cons.arrival_time) || !string.IsNullOrEmpty(cons.message_time) || !string.IsNullOrEmpty(cons.credit_time);
            cons.num = otpr.nom_doc;
            cons.seria = otpr.ser_doc;
            // When OTPRDP is present, its base document series and number become the old ones.
            // OtprRoute2ConsRoute may overwrite them later from a route's PEREADR_INFO.
            if (otpr.OTPRDP != null)
            {
                cons.num_old = otpr.OTPRDP.nom_osn_doc;
                cons.seria_old = otpr.OTPRDP.ser_osn_doc;
            }
            cons.docset_id = otpr.kod_doc;
            cons.doc_lang = otpr.doc_lang;
            cons.foreign_not_accept = otpr.foreign_not_accept;
            cons.locom = otpr.pr_locom;
            // Speed is recoded by the static helper of the reverse converter
            // Consignment2QualeNixDoc_v1_10 rather than copied.
            cons.speed = Consignment2QualeNixDoc_v1_10.OTPRSpeed2ConsingnmentSpeed(otpr.speed);
            cons.plan_num = otpr.nom_plan;
            cons.plan_date = otpr.date_plan;
            cons.trans_kind = otpr.rab_esr;
            cons.arrival_trans_kind = otpr.rab_esr_pr;
            cons.route_num = otpr.nom_marsh_grot;
            // DetectCategory returns a nullable enum. ToString("D") stores the enum's underlying
            // integer as a decimal string instead of its name, and "no category" is stored as
            // null.
            CONSIGNMENT.Category? cat = DetectCategory(otpr);
            cons.category = cat.HasValue ? cat.Value.ToString("D") : null;

            cons.kod_marsh_grot = otpr.kod_marsh_grot;
            cons.esr_rz_marsh_grot = otpr.esr_rz_marsh_grot;
            cons.use_sender_warrant = otpr.use_sender_warrant;
            cons.vid_nakaz_pr = otpr.vid_nakaz_pr;
            cons.vmd_customs_num = otpr.vmd_nom_custom;
            cons.vmd_num = otpr.vmd_nom_declar;
            cons.vmd_year = otpr.vmd_year_declar;
            cons.customs_reg_date = otpr.vmd_date_declar;
            // Source sums are integers in hundredths, and Div100 inserts the decimal point, so
            // sum_deliv "12345" becomes "123.45". Both payments use code "556" and currency "980".
            // OtprPayments2Cons later finds the departure one built from osum and may replace its
            // sum.
            if (otpr.sum_deliv != null)
            {
                if (cons.PAYMENTS == null)
                    cons.PAYMENTS = new List<CONS_PAYMENT>();
                cons.PAYMENTS.Add(new CONS_PAYMENT("556", CONS_PAYMENT.DIRECTION.ARRIVAL, Div100(otpr.sum_deliv), "980"));
            }
            if (otpr.osum != null)
            {
                if (cons.PAYMENTS == null)
                    cons.PAYMENTS = new List<CONS_PAYMENT>();
                cons.PAYMENTS.Add(new CONS_PAYMENT("556", CONS_PAYMENT.DIRECTION.DEPARTURE, Div100(otpr.osum), "980"));
            }
            // Created before OtprText2Cons adds text fields to the same object. It is set to null
            // near the end if it is still empty.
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
            // Only the package weights are taken from PAC here. The package count kol_pac goes to
            // the first cargo of the first wagon in WagonsFromOTPRWagons.
            if (otpr.PAC != null)
            {
                cons.CARGO_INFO.place_brutto = otpr.PAC.weight_place_br;
                cons.CARGO_INFO.place_netto = otpr.PAC.weight_place_net;
            }

            // Routes must exist before OtprText2Cons writes the accumulation station into the last
            // route. DetectTransType and DetectStnMount read them at the end.
            cons = OtprRoute2ConsRoute(otpr, cons);
            OtprText2Cons(otpr.TEXT, cons);
            // Reissue data goes into the *_before_recons fields. Nothing changes when REISSUE_INFO
            // is null.
            ReissueInfo2Cons(otpr.REISSUE_INFO, ref cons);
            // Acts tied to a wagon are left out here. WagonsFromOTPRWagons attaches them to their
            // wagons by wagon number.
            cons.ACTS = FromOtprActs(otpr.ACTS);
            cons.CARRIERS = FromOtprCarriers(otpr.CARRIERS);
            // PAY_INFO must be assigned before OtprPayments2Cons runs, because that method reads
            // pay_type to choose the money type of hand-mode payments.
            cons.PAY_INFO = Otpr2ConsPayInfo(otpr);

            // Recipients by departure come from the first document, and sender and arrival
            // recipients from the current one. With a single-element list, both arguments are the
            // same list.
            List<OTPR_CLIENT_v1_10> first_clients = doc_list != null && doc_list.Count > 0 ? ((OTPR_v1_10)doc_list[0]).CLIENTS : otpr.CLIENTS;

            // SENDER and RECIPIENT are passed as out arguments, so ConvertClients writes straight
            // into the fields of cons, null included.
            ConvertClients(first_clients, otpr.CLIENTS, AlreadyArrived, out cons.SENDER, out cons.RECIPIENT);

            // ConvertPayers and OtprPayments2Cons read the same payer list. The first builds payer
            // records; the second turns each payer's PAYS into payments and GU57 records.
            cons.PAYERS = ConvertPayers(otpr.PAYERS);
            // Runs after the sum_deliv and osum payments are added, so that the departure "556"
            // payment can be found and its sum replaced by a "555" departure pay.
            cons = OtprPayments2Cons(otpr.PAYERS, cons);
            cons.FRONTIER_MARKS = FromOtprFrontier_marks(otpr.FRONTIER_MARKS);
            cons.PASS_MARKS = FromOtprPass_marks(otpr.PASS_MARKS);
            cons.PROLONGATIONS = FromOtprProlongations(otpr.PROLONGATIONS);
            cons.RW_STATMENTS = OtprRWStatments2Cons(otpr.RW_STATMENTS);
            cons.SENDER_DOCS = OtprSenderDocs2Cons(otpr.SENDER_DOCS);
            cons.SENDER_STATEMENTS = OtprSenderStatments2Cons(otpr.SENDER_STATMENTS);
            // ACTS and PAC are passed as well: wagon acts supply removal details, and PAC supplies
            // the package count of the first cargo.
            cons.WAGONS = WagonsFromOTPRWagons(otpr.WAGONS, otpr.ACTS, otpr.PAC);
            cons.CONTAINERS = ContainersFromOTPRContainers(otpr.CONTAINERS);
            cons.SPECIAL_CONDS = OtprSpecialCond2Cons(otpr.SPEC_CONDS);

            cons.COMMERCIAL_CONDITIONS = OtprCommercialCond2Cons(otpr.COMMERCIAL_CONDITIONS);
            cons.SHTEMPELS = OtprShtempels2Cons(otpr.SHTEMPELS);
            cons.CIM_INFO = OtprCimInfo2Cons(otpr.CIM_INFO);


            cons.CARGO_RECIPIENT = Otpr2CargoRecipient(otpr);
            cons.REFUSE_EPD = Otpr2RefuseEPD(otpr.REFUSE_EPD);




            // Empty sub-objects are dropped here, before DetectTransType, which falls back to
            // inner when CARGO_INFO is null.
            if (cons.PAY_INFO.IsEmpty()) cons.PAY_INFO = null;
            if (cons.CARGO_INFO.IsEmpty()) cons.CARGO_INFO = null;



            // The transport type comes from the first route's railways and, within one railway,
            // from the cargo countries. It is stored as a numeric string, or null when it cannot
            // be decided.
            CONSIGNMENT.TransType? ttype = DetectTransType(cons);
            cons.trans_type = ttype.HasValue ? ttype.Value.ToString("D") : null;
            // The loading station is stn_from of the route that GetRoute returns for
            // CURRENT_ROUTE, or null when there is none.
            cons.stn_mount = DetectStnMount(cons);

            return cons;
        }
        /// <summary>
        /// Copies the series, number and dispatch date of the document as it was before reissue. A
        /// null reissue_info leaves cons untouched.
        /// </summary>
        private void ReissueInfo2Cons(OTPR_REISSUE_v1_10 reissue_info, ref CONSIGNMENT cons)
        {
            if (reissue_info == null) return;
            cons.ser_before_recons = reissue_info.doc_seria;
            cons.num_before_recons = reissue_info.doc_num;
            cons.set_time_before_recons = reissue_info.date_otpr;
        }
        /// <summary>
        /// Null in, null out. Otherwise a field-by-field copy in which act_nom becomes act_num and
        /// pib becomes fio.
        /// </summary>
        private CONS_REFUSE_EPD Otpr2RefuseEPD(OTPR_REFUSE_EPD_v1_10 otpr_refuse_epd)
        {
            if (otpr_refuse_epd == null) return null;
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
        /// Returns null both for a null list and for a list made only of wagon acts, because the
        /// result list is created only when the first act is kept.
        /// </summary>
        private List<CONS_ACT> FromOtprActs(List<OTPR_ACT_v1_10> otpr_acts)
        {
            if (otpr_acts == null) return null;
            List<CONS_ACT> true_acts = null;
            CONS_ACT true_act;
            foreach (var otpr_act in otpr_acts)
            {
                // Wagon acts, as defined by IsWagonAct, are skipped here and matched to wagons by
                // WagonsFromOTPRWagons.
                if (IsWagonAct(otpr_act)) continue;
                true_act = OtprAct2ConsAct(otpr_act);
                if (true_acts == null) true_acts = new List<CONS_ACT>();
                true_acts.Add(true_act);
            }
            return true_acts;
        }
        /// <summary>
        /// Copies the act and then recodes its type: "common" to "0", "commercial" to "1", "GY-23a"
        /// to "4". Any other value keeps the value copied from otpr_act.type, and null stays null.
        /// </summary>
        private CONS_ACT OtprAct2ConsAct(OTPR_ACT_v1_10 otpr_act)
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
                    case "common": result.type = "0"; break;
                    case "commercial": result.type = "1"; break;
                    case "GY-23a": result.type = "4"; break;
                }
            }
            return result;
        }
        /// <summary>
        /// Maps every carrier in order. The list is created lazily, so an empty input list gives
        /// null, the same as a null one.
        /// </summary>
        private List<CONS_CARRIER> FromOtprCarriers(List<OTPR_CARRIER_v1_10> otpr_carriers)
        {
            if (otpr_carriers == null) return null;
            List<CONS_CARRIER> true_carrier = null;
            CONS_CARRIER true_carr;
            foreach (var otpr_carr in otpr_carriers)
            {
                true_carr = OtprCarrier2ConsCarrier(otpr_carr);
                if (true_carrier == null) true_carrier = new List<CONS_CARRIER>();
                true_carrier.Add(true_carr);
            }
            return true_carrier;
        }
        /// <summary>
        /// The zd_kod_in and zd_kod_out codes are kept whole as SMGS railway codes; carriers do not
        /// get the two-character reduction.
        /// </summary>
        private CONS_CARRIER OtprCarrier2ConsCarrier(OTPR_CARRIER_v1_10 otpr_carrier)
        {
            CONS_CARRIER result = new CONS_CARRIER();
            result.address = otpr_carrier.address;
            result.esr_in = otpr_carrier.esr_in;
            result.esr_name_in = otpr_carrier.esr_name_in;
            result.esr_name_out = otpr_carrier.esr_name_out;
            result.esr_out = otpr_carrier.esr_out;
            result.code = otpr_carrier.kod;
            result.name = otpr_carrier.name;
            result.sector_num = otpr_carrier.sector_num;
            result.status = otpr_carrier.status;
            result.rw_smgs_in = otpr_carrier.zd_kod_in;
            result.rw_smgs_out = otpr_carrier.zd_kod_out;
            return result;
        }
        /// <summary>
        /// Same lazy-list pattern: null or empty input gives null, otherwise one mark per input
        /// entry, in order.
        /// </summary>
        private List<CONS_FRONTIER_MARK> FromOtprFrontier_marks(List<OTPR_FRONTIER_MARK_v1_10> otpr_frontier_marks)
        {
            if (otpr_frontier_marks == null) return null;
            List<CONS_FRONTIER_MARK> true_frontier_marks = null;
            CONS_FRONTIER_MARK true_frontier_mark;
            foreach (var otpr_frontier_mark in otpr_frontier_marks)
            {
                true_frontier_mark = OtprFrontier_mark2ConsFrontier_mark(otpr_frontier_mark);
                if (true_frontier_marks == null) true_frontier_marks = new List<CONS_FRONTIER_MARK>();
                true_frontier_marks.Add(true_frontier_mark);
            }
            return true_frontier_marks;
        }
        /// <summary>
        /// Field copy in which carrier_kod becomes carrier_code and zd_kod becomes rw_smgs.
        /// </summary>
        private CONS_FRONTIER_MARK OtprFrontier_mark2ConsFrontier_mark(OTPR_FRONTIER_MARK_v1_10 otpr_frontier_mark)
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
        /// Same pattern as the frontier marks: null or empty gives null, otherwise one mark per
        /// entry, in order.
        /// </summary>
        private List<CONS_PASS_MARK> FromOtprPass_marks(List<OTPR_PASS_MARK_v1_10> otpr_pass_marks)
        {
            if (otpr_pass_marks == null) return null;
            List<CONS_PASS_MARK> true_pass_marks = null;
            CONS_PASS_MARK true_pass_mark;
            foreach (var otpr_pass_mark in otpr_pass_marks)
            {
                true_pass_mark = OtprPass_mark2ConsPass_mark(otpr_pass_mark);
                if (true_pass_marks == null) true_pass_marks = new List<CONS_PASS_MARK>();
                true_pass_marks.Add(true_pass_mark);
            }
            return true_pass_marks;
        }
        /// <summary>
        /// Field copy; zd_kod goes to rw_smgs, as for frontier marks.
        /// </summary>
        private CONS_PASS_MARK OtprPass_mark2ConsPass_mark(OTPR_PASS_MARK_v1_10 otpr_pass_mark)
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
        /// Same lazy-list pattern: null or empty gives null.
        /// </summary>
        private List<CONS_PROLONGATION> FromOtprProlongations(List<OTPR_PROLONGATION_v1_10> otpr_prolongations)
        {
            if (otpr_prolongations == null) return null;
            List<CONS_PROLONGATION> true_prolongations = null;
            CONS_PROLONGATION true_prolongation;
            foreach (var otpr_prolongation in otpr_prolongations)
            {
                true_prolongation = OtprProlongation2ConsProlongation(otpr_prolongation);
                if (true_prolongations == null) true_prolongations = new List<CONS_PROLONGATION>();
                true_prolongations.Add(true_prolongation);
            }
            return true_prolongations;
        }
        /// <summary>
        /// The delay start and end become date_from and date_to, reason goes into code, and type
        /// into type_pr.
        /// </summary>
        private CONS_PROLONGATION OtprProlongation2ConsProlongation(OTPR_PROLONGATION_v1_10 otpr_prolongation)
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
        /// Null when no route carries the current-route kind, for example when the document had no
        /// routes and no OTPRDP.
        /// </summary>
        private string DetectStnMount(CONSIGNMENT cons)
        {
            CONS_FROM_TO first_from_to = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            if (first_from_to == null) return null;
            return first_from_to.stn_from;
        }
        /// <summary>
        /// For each payer with PAYS, maps every pay through PaysDB by code and subcode, and skips
        /// pays that have no mapping. Sums are converted from hundredths and domain is fixed to
        /// "0". Payments with hand_mode set get a money type derived from the pay type, and their
        /// hand_mode is reset to "0". Pays with a document number are forced to cash and also
        /// produce a GU57 record. Returns the same cons it was given.
        /// </summary>
        private CONSIGNMENT OtprPayments2Cons(List<OTPR_PL_v1_10> otpr_payers, CONSIGNMENT cons)
        {
            if (otpr_payers == null) return cons;
            CONS_PAYMENT dep_payment, otpr_pay;
            CONS_GU57 gu57;
            foreach (var otpr_payer in otpr_payers)
            {
                // A payer without pays contributes no payments here. ConvertPayers still lists it
                // as a payer.
                if (otpr_payer.PAYS == null)
                    continue;

                dep_payment = null;
                // The lookup is repeated for every payer and takes the first "556" payment whose
                // direction is departure, normally the one built from osum. When none exists, the
                // "555" override below has no effect.
                if (cons.PAYMENTS != null)
                {
                    //find existed payment
                    foreach (CONS_PAYMENT payment in cons.PAYMENTS)
                    {
                        if (payment.code == "556" && payment.direction != null && payment.direction == CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D"))
                        {
                            dep_payment = payment;
                            break;
                        }
                    }
                }
                foreach (OTPR_PAY_v1_10 pay in otpr_payer.PAYS)
                {
                    // PaysDB decides whether a source code and subcode pair has a consignment
                    // counterpart. A null result drops the pay entirely.
                    otpr_pay = PaysDB.OtprPay2ConsPay(pay.kod, pay.podkod);
                    if (otpr_pay != null)
                    {
                        otpr_pay.sum = OtprSum2ConsSum(pay.summa);
                        otpr_pay.currency = pay.currency;
                        otpr_pay.stn = pay.stn;
                        otpr_pay.date = pay.date;
                        otpr_pay.domain = "0";
                        // Cash pay types (CASH_ARRIVE, CASH_DEPART) give CASH, and every other pay
                        // type gives ACCOUNT. Without PAY_INFO the money type keeps whatever
                        // PaysDB set, but hand_mode is still reset to "0".
                        if (otpr_pay.hand_mode != null)
                        {
                            if (cons.PAY_INFO!=null)
                                otpr_pay.money_type = cons.PAY_INFO.pay_type == CONS_PAY_INFO.PAY_TYPE.CASH_ARRIVE.ToString("D") || cons.PAY_INFO.pay_type == CONS_PAY_INFO.PAY_TYPE.CASH_DEPART.ToString("D") ? CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D") : CONS_PAYMENT.MONEY_TYPE.ACCOUNT.ToString("D");
                            otpr_pay.hand_mode = "0";
                        }

                        // & binds tighter than &&, so this reads as dep_payment != null && (code
                        // is "555" & direction is departure). Such a pay copies its sum into the
                        // "556" departure payment, and the "555" payment itself is still added
                        // below.
                        if (dep_payment != null && otpr_pay.code == "555" & otpr_pay.direction == CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D"))
                            dep_payment.sum = otpr_pay.sum;

                        //строим ГУ57 если есть реквизиты
                        if (pay.nom_doc != null)
                        {
                            // A document number forces the cash money type, overriding the choice
                            // made above for hand-mode payments.
                            otpr_pay.money_type = CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D");
                            gu57 = new CONS_GU57();
                            gu57.code = otpr_pay.code;
                            gu57.direction = otpr_pay.direction;
                            gu57.num = pay.nom_doc;
                            gu57.series = pay.ser_doc;
                            // The GU57 sum is converted again from pay.summa rather than taken
                            // from otpr_pay.sum; both paths give the same string.
                            gu57.sum = OtprSum2ConsSum(pay.summa);
                            cons.AddGU57(gu57);
                        }
                        // The payment is added whether or not a GU57 record was built for it.
                        cons.AddPayment(otpr_pay);
                    }
                }
            }
            return cons;
        }
        /// <summary>
        /// Turns an integer amount in hundredths into a decimal string by inserting a point,
        /// without parsing: "5" gives "0.05", "45" gives "0.45", "12345" gives "123.45". Null stays
        /// null and "" stays "", whereas Div100 returns null for "". It is public and static and is
        /// also used for wagon, container and GU57 sums.
        /// </summary>
        public static string OtprSum2ConsSum(string otpr_sum)
        {
            if (otpr_sum == null) return null;
            if (otpr_sum.Length == 0) return "";
            if (otpr_sum.Length == 1) return "0.0" + otpr_sum;
            if (otpr_sum.Length == 2) return "0." + otpr_sum;
            string ixnotra_sum = otpr_sum.Substring(0, otpr_sum.Length - 2) + "." + otpr_sum.Substring(otpr_sum.Length - 2, 2);
            return ixnotra_sum;
        }
        /// <summary>
        /// Builds pay information from the current document: the distance, automatic and manual
        /// carriage schemes, the old pay type from the last route's redirect, the calculation
        /// reason, and tariff codes and coefficients from TAKS. The result is never null;
        /// ConvertOtpr2Cons drops it when IsEmpty.
        /// </summary>
        private CONS_PAY_INFO Otpr2ConsPayInfo(OTPR_v1_10 otpr)
        {
            CONS_PAY_INFO result = new CONS_PAY_INFO();
            result.pay_type = otpr.type_pay;
            result.distance = otpr.distance_way;
            // hand_distance repeats distance_way only when pr_distance is "1"; otherwise it stays
            // unset.
            if (otpr.pr_distance == "1") result.hand_distance = otpr.distance_way;
            result.carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, false);
            result.hand_carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, true);
            // OTPRSchema2ConsignmentSchema returns "" when schemas exist but none is manual. That
            // "" becomes null here for hand_carry_sch, while carry_sch keeps what it was given.
            if (result.hand_carry_sch!= null && result.hand_carry_sch.Length==0) result.hand_carry_sch = null;

            // The route with the highest numeric index counts as the latest. Its PEREADR_INFO
            // holds the pay type from before redirection.
            OTPR_ROUTE_v1_10 last_route = GetLastRoute(otpr.ROUTE);
            if (last_route != null && last_route.PEREADR_INFO != null)
                result.pay_type_old = last_route.PEREADR_INFO.type_pay_old;
            if (otpr.TEXT != null)
                result.calc_reason = otpr.TEXT.calc_reason;

            // One TAKS entry can contribute both an exception tariff and a coefficient. Modes and
            // types are compared as the numeric strings of their enums.
            if (otpr.TAKS != null)
                foreach (OTPR_TAKS_v1_10 taks in otpr.TAKS)
                {
                    // Automatic exception tariffs are joined with commas in list order, so codes
                    // "A1" and then "B2" give "A1,B2". The first append starts from "", so no
                    // leading comma appears.
                    if (taks.iskl_mode == ((int)OTPR_TAKS_v1_10.ISKL_MODE.AUTOMATIC).ToString("D"))
                    {
                        if (string.IsNullOrEmpty(result.tariff_code))
                            result.tariff_code = "";
                        else
                            result.tariff_code += ",";

                        result.tariff_code += taks.iskl_tar;
                    }
                    // Manual exception tariffs are joined the same way into hand_tariff_code.
                    if (taks.iskl_mode == ((int)OTPR_TAKS_v1_10.ISKL_MODE.MANUAL).ToString("D"))
                    {
                        if (string.IsNullOrEmpty(result.hand_tariff_code))
                            result.hand_tariff_code = "";
                        else
                            result.hand_tariff_code += ",";

                        result.hand_tariff_code += taks.iskl_tar;
                    }


                    // Type-3 up/down coefficients go to coeff_hilo or hand_coeff_hilo, and every
                    // other type goes to coeff or hand_coeff. Within each field a later TAKS entry
                    // overwrites an earlier one, and a coeff_mode that is neither automatic nor
                    // manual is ignored.
                    if (taks.coeff_type == ((int)OTPR_TAKS_v1_10.COEFF_TYPE.COEFF_TYPE3_UP_DOWN).ToString("D"))
                    {
                        if (taks.coeff_mode == ((int)OTPR_TAKS_v1_10.COEFF_MODE.AUTOMATIC).ToString("D"))
                            result.coeff_hilo = taks.coeff_value;
                        else if (taks.coeff_mode == ((int)OTPR_TAKS_v1_10.COEFF_MODE.MANUAL).ToString("D"))
                            result.hand_coeff_hilo = taks.coeff_value;
                    }
                    else
                    {
                        if (taks.coeff_mode == ((int)OTPR_TAKS_v1_10.COEFF_MODE.AUTOMATIC).ToString("D"))
                            result.coeff = taks.coeff_value;
                        else if (taks.coeff_mode == ((int)OTPR_TAKS_v1_10.COEFF_MODE.MANUAL).ToString("D"))
                            result.hand_coeff = taks.coeff_value;
                    }
                }

            return result;
        }
        /// <summary>
        /// Picks the route with the greatest integer index. The comparison is strict, so on equal
        /// indexes the first route wins. Indexes "0", "2", "x", "2" select the second route. Null
        /// input, or no route with index 0 or more, gives null.
        /// </summary>
        private OTPR_ROUTE_v1_10 GetLastRoute(List<OTPR_ROUTE_v1_10> routes)
        {
            if (routes == null)
                return null;
            int max_index = -1;
            OTPR_ROUTE_v1_10 last_route = null;
            int tmp_index;
            foreach (var route in routes)
            {
                tmp_index = -1;
                // An index that Convert.ToInt32 rejects keeps -1, which never beats max_index, so
                // such a route is never chosen.
                try { tmp_index = Convert.ToInt32(route.index); }
                catch { }
                if (tmp_index > max_index)
                {
                    max_index = tmp_index;
                    last_route = route;
                }
            }
            return last_route;
        }
        /// <summary>
        /// Null or empty gives null. Each condition is rebuilt through the constructor from code,
        /// param and param_de.
        /// </summary>
        private List<CONS_COMMERCIAL_CONDITION> OtprCommercialCond2Cons(List<OTPR_COMMERCIAL_CONDITION_v1_10> otpr_conds)
        {
            if (otpr_conds == null || otpr_conds.Count == 0) return null;
            List<CONS_COMMERCIAL_CONDITION> commercial_conds = new List<CONS_COMMERCIAL_CONDITION>();
            foreach (OTPR_COMMERCIAL_CONDITION_v1_10 otpr_cond in otpr_conds)
            {
                commercial_conds.Add(new CONS_COMMERCIAL_CONDITION(otpr_cond.code, otpr_cond.param, otpr_cond.param_de));
            }
            return commercial_conds;
        }
        /// <summary>
        /// Null or empty gives null. Each sender document is rebuilt through the constructor, so
        /// the argument order must match CONS_SENDER_DOC's parameters.
        /// </summary>
        private List<CONS_SENDER_DOC> OtprSenderDocs2Cons(List<OTPR_SENDER_DOC_v1_10> otpr_sender_docs)
        {
            if (otpr_sender_docs == null || otpr_sender_docs.Count == 0) return null;
            List<CONS_SENDER_DOC> sender_docs = new List<CONS_SENDER_DOC>();
            foreach (OTPR_SENDER_DOC_v1_10 otpr_sender_doc in otpr_sender_docs)
            {
                sender_docs.Add(new CONS_SENDER_DOC(otpr_sender_doc.id, otpr_sender_doc.description, otpr_sender_doc.kol, otpr_sender_doc.doc_date, otpr_sender_doc.doc_num, otpr_sender_doc.doc_type, otpr_sender_doc.doc_type_name, otpr_sender_doc.kod_zd_use));
            }
            return sender_docs;
        }
        private List<CONS_SENDER_STATEMENT> OtprSenderStatments2Cons(List<OTPR_SENDER_STATMENT_v1_10> otpr_statments)
        {
            if (otpr_statments == null || otpr_statments.Count == 0) return null;
            List<CONS_SENDER_STATEMENT> sender_statments = new List<CONS_SENDER_STATEMENT>();
            foreach (OTPR_SENDER_STATMENT_v1_10 otpr_statment in otpr_statments)
            {
                sender_statments.Add(new CONS_SENDER_STATEMENT(otpr_statment.code, otpr_statment.param, otpr_statment.param_de));
            }
            return sender_statments;
        }
        /// <summary>
        /// The third constructor argument is passed as null for every special condition; the metal
        /// name and value name follow.
        /// </summary>
        private List<CONS_SPECIAL_COND> OtprSpecialCond2Cons(List<OTPR_SPEC_COND_v1_10> otpr_spec_conds)
        {
            if (otpr_spec_conds == null || otpr_spec_conds.Count == 0) return null;
            List<CONS_SPECIAL_COND> spec_conds = new List<CONS_SPECIAL_COND>();
            foreach (OTPR_SPEC_COND_v1_10 otpr_spec_cond in otpr_spec_conds)
            {
                spec_conds.Add(new CONS_SPECIAL_COND(otpr_spec_cond.code, otpr_spec_cond.val, null, otpr_spec_cond.name_metal, otpr_spec_cond.name_val));
            }
            return spec_conds;
        }
        /// <summary>
        /// Null or empty gives null. Code, param and param_de are copied one by one into each new
        /// statement.
        /// </summary>
        private List<CONS_RW_STATMENT> OtprRWStatments2Cons(List<OTPR_RW_STATMENT_v1_10> otpr_statments)
        {
            if (otpr_statments == null || otpr_statments.Count == 0) return null;
            List<CONS_RW_STATMENT> rw_statments = new List<CONS_RW_STATMENT>();
            CONS_RW_STATMENT rw_statment;
            foreach (OTPR_RW_STATMENT_v1_10 otpr_statment in otpr_statments)
            {
                rw_statment = new CONS_RW_STATMENT();
                rw_statment.code = otpr_statment.code;
                rw_statment.param = otpr_statment.param;
                rw_statment.param_de = otpr_statment.param_de;
                rw_statments.Add(rw_statment);
            }
            return rw_statments;
        }
        /// <summary>
        /// Converts one route leg. rw_from and rw_to are copied first, and for SMGS 2015 documents
        /// they are replaced by the last two characters of zd_otpr and zd_nazn, so "1234" gives
        /// "34". The full zd codes stay in rw_smgs_from and rw_smgs_to either way. JOINTS stays
        /// null when the route has no joints.
        /// </summary>
        private CONS_FROM_TO FromOtprRoute(OTPR_ROUTE_v1_10 otpr_route)
        {
            if (otpr_route == null) return null;
            CONS_FROM_TO fs2 = new CONS_FROM_TO();
            fs2.ind = otpr_route.index;
            fs2.stn_from = otpr_route.stn_from;
            fs2.name_from = otpr_route.name_from;
            fs2.rw_from = otpr_route.rw_from;
            fs2.stn_to = otpr_route.stn_to;
            fs2.name_to = otpr_route.name_to;
            fs2.rw_to = otpr_route.rw_to;
            fs2.rw_smgs_from = otpr_route.zd_otpr;
            fs2.rw_smgs_to = otpr_route.zd_nazn;
            // Runs after the plain copies above so that it can overwrite them.
            if (ItIsSmgs2015)
            {
                fs2.rw_from = GetTwoLastChars(otpr_route.zd_otpr);
                fs2.rw_to = GetTwoLastChars(otpr_route.zd_nazn);
            }
            if (otpr_route.LOCALIZATION != null)
            {
                CONS_FROM_TO_LOC fs2_loc = new CONS_FROM_TO_LOC();
                fs2_loc.lang = otpr_route.LOCALIZATION.lang;
                fs2_loc.name_from = otpr_route.LOCALIZATION.name_from;
                fs2_loc.name_to = otpr_route.LOCALIZATION.name_to;
                fs2.FROM_TO_LOC = fs2_loc;
            }
            // Joints keep their source order. A null joint entry becomes a null element in the
            // list.
            if (otpr_route.JOINTS != null)
            {
                CONS_JOINT yh5;
                foreach (var otpr_joint in otpr_route.JOINTS)
                {
                    yh5 = CreateJointFromOtprJoint(otpr_joint);
                    if (fs2.JOINTS == null) fs2.JOINTS = new List<CONS_JOINT>();
                    fs2.JOINTS.Add(yh5);
                }
            }
            return fs2;
        }
        /// <summary>
        /// Null in, null out. The SMGS 2015 rule replaces rw_id with the last two characters of
        /// zd_kod, while rw_smgs keeps the full code.
        /// </summary>
        private CONS_JOINT CreateJointFromOtprJoint(OTPR_JOINT_v1_10 otpr_joint)
        {
            if (otpr_joint == null) return null;
            CONS_JOINT yh5 = new CONS_JOINT();
            yh5.cross_time = otpr_joint.cross_time;
            yh5.direction = otpr_joint.direction;
            yh5.stn = otpr_joint.stn;
            yh5.name = otpr_joint.stn_name;
            yh5.rw_id = otpr_joint.admin;
            yh5.port_name = otpr_joint.port_name;
            yh5.rw_smgs = otpr_joint.zd_kod;
            if (ItIsSmgs2015)
            {
                yh5.rw_id = GetTwoLastChars(otpr_joint.zd_kod);
            }
            if (otpr_joint.LOCALIZATION != null)
            {
                yh5.LOCALIZATION = new JOINT_LOC();
                yh5.LOCALIZATION.lang = otpr_joint.LOCALIZATION.lang;
                yh5.LOCALIZATION.name = otpr_joint.LOCALIZATION.stn_name;
            }
            return yh5;
        }
        /// <summary>
        /// Rebuilds cons.FROM_TO from scratch in source order. A dated redirect on a route produces
        /// a REDIRECT entry, and any redirect info sets the old series and number. With OTPRDP, a
        /// new current route starts at its dispatch station and ends where the previous route
        /// ended. Then a lone route is marked current, and the transport plan is attached to the
        /// current route. Returns the same cons.
        /// </summary>
        private CONSIGNMENT OtprRoute2ConsRoute(OTPR_v1_10 otpr, CONSIGNMENT cons)
        {
            cons.FROM_TO = new List<CONS_FROM_TO>();
            CONS_FROM_TO fs2;
            if (otpr.ROUTE != null)
                foreach (var otpr_route in otpr.ROUTE)
                {
                    fs2 = FromOtprRoute(otpr_route);
                    if (fs2 != null)
                        cons.FROM_TO.Add(fs2);
                    // PEREADR_INFO overwrites the seria_old and num_old that ConvertOtpr2Cons may
                    // have taken from OTPRDP. REDIRECT is replaced by a new one-element list for
                    // every dated redirect, so only the last such route's date remains, always
                    // with ind "0".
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
            // With OTPRDP, the source routes are treated as earlier legs. Only a single source
            // route is relabelled as previous; with two or more, their copied ind values are kept.
            if (otpr.OTPRDP != null)
            {
                //устанавливаем замещеные маршруты в предыдушие
                if (cons.FROM_TO != null && cons.FROM_TO.Count == 1)
                    foreach (CONS_FROM_TO fs2old in cons.FROM_TO)
                        fs2old.ind = CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE.ToString("D");

                if (cons.FROM_TO == null) cons.FROM_TO = new List<CONS_FROM_TO>();
                // The new current route is appended after the source routes. OTPRDP gives no
                // destination, so the destination is filled below from the previous route.
                CONS_FROM_TO fs2new = new CONS_FROM_TO();
                cons.FROM_TO.Add(fs2new);
                fs2new.ind = CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE.ToString("D");
                fs2new.name_from = otpr.OTPRDP.stn_name_otpr;
                fs2new.stn_from = otpr.OTPRDP.stn_otpr;
                fs2new.rw_from = otpr.OTPRDP.admin_otpr;
                fs2new.rw_smgs_from = otpr.OTPRDP.zd_otpr;
                fs2new.rw_smgs_to = otpr.OTPRDP.zd_nazn;
                if (ItIsSmgs2015)
                {
                    fs2new.rw_from = GetTwoLastChars(otpr.OTPRDP.zd_otpr);
                    fs2new.rw_to = GetTwoLastChars(otpr.OTPRDP.zd_nazn);
                }

                if (otpr.OTPRDP.JOINTS != null)
                {
                    CONS_JOINT yh5;
                    foreach (var otpr_joint in otpr.OTPRDP.JOINTS)
                    {
                        yh5 = CreateJointFromOtprJoint(otpr_joint);
                        if (fs2new.JOINTS == null) fs2new.JOINTS = new List<CONS_JOINT>();
                        fs2new.JOINTS.Add(yh5);
                    }
                }

                //устанавливаем конец для OTPRDP
                CONS_FROM_TO fs2final = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);
                // When no previous route exists, for example when the source had no routes, the
                // new route gets no destination and no localization.
                if (fs2final != null)
                {
                    fs2new.stn_to = fs2final.stn_to;
                    fs2new.name_to = fs2final.name_to;
                    fs2new.rw_to = fs2final.rw_to;
                    //устанавливаем локализaцию
                    if (fs2final.FROM_TO_LOC != null || otpr.OTPRDP.LOCALIZATION != null)
                    {
                        // Built when either side has a localization. The condition ensures
                        // OTPRDP.LOCALIZATION is non-null whenever the previous route has none, so
                        // the else branch has an object to read. The language comes from the
                        // previous route first, the from-name from OTPRDP and the to-name from the
                        // previous route.
                        fs2new.FROM_TO_LOC = new CONS_FROM_TO_LOC();
                        if (fs2final.FROM_TO_LOC != null) fs2new.FROM_TO_LOC.lang = fs2final.FROM_TO_LOC.lang;
                        else fs2new.FROM_TO_LOC.lang = otpr.OTPRDP.LOCALIZATION.lang;

                        if (otpr.OTPRDP.LOCALIZATION != null) fs2new.FROM_TO_LOC.name_from = otpr.OTPRDP.LOCALIZATION.stn_name_otpr;
                        if (fs2final.FROM_TO_LOC != null) fs2new.FROM_TO_LOC.name_to = fs2final.FROM_TO_LOC.name_to;
                    }

                }

            }
            //если не было reroute и otpr.OTPRDP==null, то делаем текущий(один)
            if (cons.FROM_TO != null && cons.FROM_TO.Count == 1)
                cons.FROM_TO[0].ind = CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE.ToString("D");


            //добавляем плановый маршрут к текущему
            if (otpr.TEXT != null && otpr.TEXT.trans_plan != null)
            {
                // Runs after the ind values are final, because it looks up the current route. If
                // no route has the current kind, for example two source routes without OTPRDP
                // whose indexes are not the current value, the plan is not stored.
                CONS_FROM_TO fs2plan = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
                if (fs2plan != null)
                    fs2plan.transplan = otpr.TEXT.trans_plan;
            }

            return cons;
        }
        /// <summary>
        /// Same hundredths-to-decimal step as OtprSum2ConsSum, but an empty string gives null: "7"
        /// gives "0.07" and "1500" gives "15.00". Used for the document-level sum_deliv and osum.
        /// </summary>
        private string Div100(string value)
        {
            if (value == null || value.Length == 0)
                return null;
            if (value.Length == 1)
                return "0.0" + value;
            if (value.Length == 2)
                return "0." + value;
            return value.Insert(value.Length - 2, ".");
        }
        /// <summary>
        /// Определяет категорию перевозки
        /// </summary>
        /// <param name="otpr"></param>
        /// <returns></returns>
        private CONSIGNMENT.Category? DetectCategory(OTPR_v1_10 otpr)
        {
            // priznak "1" wins over any vid value.
            if (otpr.priznak == "1")
                return CONSIGNMENT.Category.no_work_park;
            // vid must be an integer string, because Convert.ToInt32 throws FormatException
            // otherwise. Codes 5, 7, 8, 9 and any code not listed fall through to null, the same
            // as a missing vid.
            if (otpr.vid != null && otpr.vid.Length > 0)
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
            return null;
        }

        /// <summary>
        /// Classifies by FROM_TO[0]. After OTPRDP handling with one source route, that is the
        /// previous leg, not the new current one. Returns null unless the route has both rw_from
        /// and rw_to. Within one railway: outside UZ is transit, the same station is local,
        /// otherwise the cargo countries decide. Across railways: both outside UZ is transit,
        /// ending on UZ is import_sng, starting on UZ is export_sng.
        /// </summary>
        private CONSIGNMENT.TransType? DetectTransType(CONSIGNMENT cons)
        {
            if (cons.FROM_TO == null || cons.FROM_TO.Count == 0 || cons.FROM_TO[0].rw_from == null || cons.FROM_TO[0].rw_to == null)
                return null;

            if (cons.FROM_TO != null && cons.FROM_TO.Count > 0)
            {
                CONS_FROM_TO fst = cons.FROM_TO[0];

                // Both ends on one railway administration; compared as strings against the numeric
                // form of RAILWAY.UZ.
                if (fst.rw_from == fst.rw_to)
                {
                    if (fst.rw_from != CONSIGNMENT.RAILWAY.UZ.ToString("D"))
                        return CONSIGNMENT.TransType.transit;       //без начала и конца транзит       
                    if (fst.stn_from == fst.stn_to)
                        return CONSIGNMENT.TransType.local;           //местное
                    // Reached for routes that start and end on UZ at different stations. When
                    // CARGO_INFO was dropped as empty, or both countries are UKRAINE or neither
                    // is, the result is inner. With country_from UKRAINE and a country_to that
                    // IsSmgsCountry accepts, the result is export_sng.
                    if (cons.CARGO_INFO != null)
                    {
                        string UKRAINE = CONSIGNMENT.COUNTRY.UKRNAINE.ToString("D");
                        if (cons.CARGO_INFO.country_from == UKRAINE && cons.CARGO_INFO.country_to != UKRAINE)
                        {
                            if (CONSIGNMENT.IsSmgsCountry(cons.CARGO_INFO.country_to))
                                return CONSIGNMENT.TransType.export_sng;           //экспорт СНГ
                            return CONSIGNMENT.TransType.export_3rd_countries;      //экспорт 3-е страны
                        }
                        if (cons.CARGO_INFO.country_to == UKRAINE && cons.CARGO_INFO.country_from != UKRAINE)
                        {
                            if (CONSIGNMENT.IsSmgsCountry(cons.CARGO_INFO.country_from))
                                return CONSIGNMENT.TransType.import_sng;           //импорт СНГ
                            return CONSIGNMENT.TransType.import_3rd_countries;      //импорт 3-е страны
                        }
                    }
                    return CONSIGNMENT.TransType.inner;//внутренняя
                }

                // The railways differ, so at most one end is on UZ and the three outcomes below
                // cover every case.
                if (fst.rw_from != CONSIGNMENT.RAILWAY.UZ.ToString("D"))
                {
                    if (fst.rw_to != CONSIGNMENT.RAILWAY.UZ.ToString("D"))
                        return CONSIGNMENT.TransType.transit;       //транзит       
                    return CONSIGNMENT.TransType.import_sng;           //импорт СНГ
                }
                return CONSIGNMENT.TransType.export_sng;           //экспорт СНГ
            }
            return CONSIGNMENT.TransType.inner;//внутренняя 
        }
        /// <summary>
        /// Joins carry_sch of the schemes whose pr_sch equals the manual or automatic kind code,
        /// using commas in list order, so matches "S1" and "S2" give "S1,S2". Null or empty input
        /// gives null, while a list with no match gives "".
        /// </summary>
        private string OTPRSchema2ConsignmentSchema(List<OTPR_SCHEMA_v1_10> otpr_schemas, bool is_manual)
        {
            if (otpr_schemas == null || otpr_schemas.Count == 0) return null;
            string schema_string = "";
            string pr_shc = is_manual ? ((int)OTPR_SCHEMA_v1_10.KIND_PR_SHC.MANUAL).ToString("D") : ((int)OTPR_SCHEMA_v1_10.KIND_PR_SHC.AUMOMATIC).ToString("D");
            foreach (OTPR_SCHEMA_v1_10 carry_sch_otpr in otpr_schemas)
            {
                if (pr_shc != carry_sch_otpr.pr_sch) continue;
                if (schema_string.Length != 0)
                    schema_string += ",";
                schema_string += carry_sch_otpr.carry_sch;
            }
            return schema_string;
        }
        /// <summary>
        /// Fills the sender from the current clients and the recipients from both lists. Both
        /// outputs start null and stay null when the current list is null, even if the first list
        /// has recipients. Departure recipients get direction BY_DEPARTURE. Current-document
        /// recipients are appended after them with BY_ARRIVAL, and only when arriving_work is true.
        /// </summary>
        private void ConvertClients(
            List<OTPR_CLIENT_v1_10> otpr_first_clients,
            List<OTPR_CLIENT_v1_10> otpr_current_clients,
            bool arriving_work,
            out CONS_SENDER cons_sender,
            out List<CONS_RECIPIENT> cons_recipients)
        {
            cons_sender = null;
            cons_recipients = null;

            if (otpr_current_clients == null) return;

            string otprclient_type_sender = ((int)OTPR_CLIENT_TYPE.SENDER).ToString("D");
            string otprclient_type_RECIPIENT = ((int)OTPR_CLIENT_TYPE.RECEPIENT).ToString("D");

            CONS_RECIPIENT cons_recipient;
            // Recipients by departure are read from otpr_first_clients, not from the current list.
            // Only recipient-type entries are used, and carrier code and name are copied for them.
            if (otpr_first_clients != null)
            {
                foreach (OTPR_CLIENT_v1_10 otpr_client in otpr_first_clients)
                {
                    if (otpr_client.type != otprclient_type_RECIPIENT)continue;
                    cons_recipient = new CONS_RECIPIENT();
                    cons_recipient.direction = CONS_CLIENT.DIRECTION.BY_DEPARTURE.ToString("D");
                    cons_recipient.code = otpr_client.kod;
                    cons_recipient.carrier_code = otpr_client.carrier_kod;
                    cons_recipient.carrier_name = otpr_client.carrier_name;
                    cons_recipient.name = otpr_client.name;
                    cons_recipient.adress = otpr_client.adress;
                    cons_recipient.edrpou = otpr_client.okpo;
                    cons_recipient.email = otpr_client.email;
                    cons_recipient.fax = otpr_client.fax;
                    cons_recipient.mfo = otpr_client.mfo;
                    cons_recipient.phone = otpr_client.phone;
                    cons_recipient.nds_pay_code = otpr_client.nds_pay_code;
                    cons_recipient.account_no = otpr_client.account;
                    cons_recipient.bank = otpr_client.bank;
                    cons_recipient.business_unit_num = otpr_client.business_unit_num;
                    cons_recipient.city = otpr_client.city;
                    cons_recipient.LOC = OTPR_ClientLoc2CONS_Loc(otpr_client.CLIENT_LOC);
                    cons_recipients = new List<CONS_RECIPIENT>();
                    cons_recipients.Add(cons_recipient);
                }
            }
            CONS_RECIPIENT other_payer;
            foreach (OTPR_CLIENT_v1_10 otpr_client in otpr_current_clients)
            {
                // A later sender-type entry replaces an earlier one. Only the sender takes fio
                // from representative_pib.
                if (otpr_client.type == otprclient_type_sender)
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
                else
                    if (arriving_work)
                {
                    // Arrival recipients get no carrier code or carrier name, unlike departure
                    // recipients. The list is created here if the first document had no
                    // recipients.
                    if (otpr_client.type == otprclient_type_RECIPIENT)
                    {
                        other_payer = new CONS_RECIPIENT();
                        other_payer.direction = CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D");
                        other_payer.code = otpr_client.kod;
                        other_payer.name = otpr_client.name;
                        other_payer.adress = otpr_client.adress;
                        other_payer.edrpou = otpr_client.okpo;
                        other_payer.email = otpr_client.email;
                        other_payer.fax = otpr_client.fax;
                        other_payer.mfo = otpr_client.mfo;
                        other_payer.phone = otpr_client.phone;
                        other_payer.nds_pay_code = otpr_client.nds_pay_code;
                        other_payer.account_no = otpr_client.account;
                        other_payer.bank = otpr_client.bank;
                        other_payer.business_unit_num = otpr_client.business_unit_num;
                        other_payer.city = otpr_client.city;
                        other_payer.LOC = OTPR_ClientLoc2CONS_Loc(otpr_client.CLIENT_LOC);
                        if (cons_recipients == null)
                            cons_recipients = new List<CONS_RECIPIENT>();
                        cons_recipients.Add(other_payer);
                    }
                }
            }
        }
        /// <summary>
        /// Null or empty gives null. Otherwise lang, name and adress are copied for each entry, in
        /// order.
        /// </summary>
        private List<CONS_CLIENT_LOC> OTPR_ClientLoc2CONS_Loc(List<OTPR_CLIENT_LOC_v1_10> otpr_locs)
        {
            if (otpr_locs == null || otpr_locs.Count == 0) return null;
            List<CONS_CLIENT_LOC> cons_locs = new List<CONS_CLIENT_LOC>();
            CONS_CLIENT_LOC cons_loc;
            foreach (OTPR_CLIENT_LOC_v1_10 otpr_loc in otpr_locs)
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
        /// Maps every payer in order, and null or empty input gives null. kod_plat goes into code,
        /// podkod_exp into subcode and kod_adm into rw_id.
        /// </summary>
        private List<CONS_PAYER> ConvertPayers(List<OTPR_PL_v1_10> otpr_payers)
        {
            if (otpr_payers == null || otpr_payers.Count == 0) return null;
            List<CONS_PAYER> cons_payers = new List<CONS_PAYER>();
            if (otpr_payers != null)
            {
                CONS_PAYER cons_payer;
                CONS_PAYER_LOC cons_loc;
                foreach (OTPR_PL_v1_10 otpr_payer in otpr_payers)
                {
                    cons_payer = new CONS_PAYER();
                    // direction is set only for the three payer types listed, compared as numeric
                    // strings; any other type leaves it unset.
                    if (otpr_payer.type == ((int)OTPR_PL_v1_10.TYPE.DEPARTURE_PAYER).ToString("D") || otpr_payer.type == ((int)OTPR_PL_v1_10.TYPE.ARRIVAL_PAYER).ToString("D") || otpr_payer.type == ((int)OTPR_PL_v1_10.TYPE.ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ).ToString("D"))
                        cons_payer.direction = otpr_payer.type;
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
                    // LOCALIZATION is created only for a non-empty source list, so an empty one
                    // stays null.
                    if (otpr_payer.LOCALIZATION != null && otpr_payer.LOCALIZATION.Count > 0)
                    {
                        cons_payer.LOCALIZATION = new List<CONS_PAYER_LOC>();
                        foreach (OTPR_PL_LOC_v1_10 otpr_loc in otpr_payer.LOCALIZATION)
                        {
                            cons_loc = new CONS_PAYER_LOC();
                            cons_loc.lang = otpr_loc.lang;
                            cons_loc.adress = otpr_loc.adress;
                            cons_loc.name = otpr_loc.name;
                            cons_payer.LOCALIZATION.Add(cons_loc);
                        }
                    }
                    cons_payers.Add(cons_payer);
                }
            }
            if (cons_payers.Count == 0) return null;
            return cons_payers;
        }
        /// <summary>
        /// Maps wagons through Wagon2ConsWagon, without acts, packages or pays. Null or empty input
        /// gives null.
        /// </summary>
        private List<CONS_WAGON> WagonsFromCanonicalWagons(List<OTPR_WAGON_v1_10> otpr_wagons)
        {
            if (otpr_wagons == null || otpr_wagons.Count == 0) return null;
            List<CONS_WAGON> cons_wagons = new List<CONS_WAGON>();
            CONS_WAGON cons_wagon;
            foreach (OTPR_WAGON_v1_10 otpr_wagon in otpr_wagons)
            {
                cons_wagon = Wagon2ConsWagon(otpr_wagon);
                cons_wagons.Add(cons_wagon);
            }
            return cons_wagons;
        }

        /// <summary>
        /// A shorter wagon mapping than Wagon2OTPRWagon: owner, axes, use, conductors, oversize
        /// marks, old cargo codes and seals, with the SMGS 2015 owner rule. The foreach types cargo
        /// entries as OTPR_COLLECT_V_v1_10, so LoadCargo also fills the wagon-only cargo fields.
        /// </summary>
        private CONS_WAGON Wagon2ConsWagon(OTPR_WAGON_v1_10 otpr_wagon)
        {
            CONS_WAGON result = new CONS_WAGON();
            result.wagon_num = otpr_wagon.nomer;
            result.code_firm_owner = otpr_wagon.kod_firm_owner;
            result.name_firm_owner = otpr_wagon.name_firm_owner;
            result.promoted_by = otpr_wagon.promoted_by;
            result.rw_owner = otpr_wagon.kod_adm;
            result.axis = otpr_wagon.kol_os;
            result.property = otpr_wagon.pr_sobst;
            result.use_as = otpr_wagon.use;
            result.cond_cnt = otpr_wagon.kol_conductor;
            result.size_overage_tools = otpr_wagon.negab_do;
            result.size_overage_ps = otpr_wagon.negab_rs;
            result.cg_old = otpr_wagon.etsng_old;
            result.gng_old = otpr_wagon.gng_old;
            result.rw_smgs_owner = otpr_wagon.zd_kod;
            if (ItIsSmgs2015)
            {
                result.rw_owner = GetTwoLastChars(otpr_wagon.zd_kod);
            }
            //ИНФОРМАЦИЯ О ЗАМЕЩЕНИИ Не экспортируем в ТВК, т.к. это справочник
            if (otpr_wagon.CARGOS != null && otpr_wagon.CARGOS.Count > 0)
            {
                result.CARGOS = new List<CONS_CARGO>();
                foreach (OTPR_COLLECT_V_v1_10 otpr_collect in otpr_wagon.CARGOS)
                {
                    result.CARGOS.Add(LoadCargo(otpr_collect, otpr_wagon.negab_v));
                }
            }
            result.SEALS = ConvertOtprZPUS2ConsZPUS(otpr_wagon.ZPUS);
            return result;
        }

        /// <summary>
        /// A wagon act has a non-empty wagon number and a non-null removal document number
        /// nom_dved. FromOtprActs leaves these out, and WagonsFromOTPRWagons attaches them to
        /// wagons.
        /// </summary>
        private bool IsWagonAct(OTPR_ACT_v1_10 act)
        {
            return act.vagon_nom != null && act.vagon_nom.Length > 0 && act.nom_dved != null;
        }
        /// <summary>
        /// For each wagon in order, finds the first wagon act with the same wagon number and passes
        /// it to Wagon2OTPRWagon; wagon acts whose number matches no wagon end up nowhere in the
        /// consignment. Null or empty wagons give null. Afterwards PAC's package count fills places
        /// of the first cargo of the first wagon, but only when that cargo has no places of its
        /// own.
        /// </summary>
        private List<CONS_WAGON> WagonsFromOTPRWagons(List<OTPR_WAGON_v1_10> otpr_wagons, List<OTPR_ACT_v1_10> otpr_acts, OTPR_PAC_v1_10 otpr_pac)
        {
            if (otpr_wagons == null || otpr_wagons.Count == 0) return null;
            List<CONS_WAGON> cons_wagons = new List<CONS_WAGON>();
            OTPR_ACT_v1_10 otpr_act;
            CONS_WAGON cons_wagon;
            foreach (OTPR_WAGON_v1_10 otpr_wagon in otpr_wagons)
            {
                otpr_act = null;
                if (otpr_acts != null)
                {
                    foreach (OTPR_ACT_v1_10 act in otpr_acts)
                    {
                        if (!IsWagonAct(act)) continue;
                        if (act.vagon_nom != null && act.vagon_nom == otpr_wagon.nomer)
                        {
                            otpr_act = act;
                            break;
                        }
                    }
                }
                cons_wagon = Wagon2OTPRWagon(otpr_wagon, otpr_act);
                cons_wagons.Add(cons_wagon);
            }
            //add pac to first cargo
            if (otpr_pac != null && cons_wagons.Count > 0 && cons_wagons[0].CARGOS != null && cons_wagons[0].CARGOS.Count > 0)
                if (cons_wagons[0].CARGOS[0].places == null)
                    cons_wagons[0].CARGOS[0].places = otpr_pac.kol_pac;
            return cons_wagons;
        }

        /// <summary>
        /// The full wagon mapping: weights, tank state and pressure, tools and the wagon kind
        /// through RodWagonDB. The matched act's removal details are copied only when is_removed is
        /// "1", so any other value ignores a matching act. The SMGS 2015 rule applies to rw_owner
        /// and to cut_stn_rw.
        /// </summary>
        private CONS_WAGON Wagon2OTPRWagon(OTPR_WAGON_v1_10 otpr_wagon, OTPR_ACT_v1_10 otpr_act)
        {
            CONS_WAGON result = new CONS_WAGON();
            result.wagon_num = otpr_wagon.nomer;
            result.code_firm_owner = otpr_wagon.kod_firm_owner;
            result.name_firm_owner = otpr_wagon.name_firm_owner;
            result.promoted_by = otpr_wagon.promoted_by;
            result.rw_owner = otpr_wagon.kod_adm;
            result.axis = otpr_wagon.kol_os;
            result.property = otpr_wagon.pr_sobst;
            result.use_as = otpr_wagon.use;
            result.cond_cnt = otpr_wagon.kol_conductor;
            result.size_overage_tools = otpr_wagon.negab_do;
            result.size_overage_ps = otpr_wagon.negab_rs;
            result.cg_old = otpr_wagon.etsng_old;
            result.gng_old = otpr_wagon.gng_old;
            result.is_removed = otpr_wagon.is_removed;
            result.change = otpr_wagon.pr_zam;
            result.remove_weight = otpr_wagon.remove_weight;
            result.roller_weight = otpr_wagon.roller_weight;
            result.rod = RodWagonDB.OtprRod2Cons(otpr_wagon.rod_vag);
            result.max_weight = otpr_wagon.gruzp;
            result.calc_weight = otpr_wagon.calc_weight;
            result.tare = otpr_wagon.ves_tary_arc;
            result.u_tare = otpr_wagon.u_tara;
            result.tank_type = otpr_wagon.usl_tip;
            result.rw_smgs_owner = otpr_wagon.zd_kod;
            if (ItIsSmgs2015)
            {
                result.rw_owner = GetTwoLastChars(otpr_wagon.zd_kod);
            }
            result.tank_residual_pressure = otpr_wagon.ostat_davl;
            result.tank_release_date = otpr_wagon.pour_off_date;
            result.tank_state = otpr_wagon.tank_state;
            // Tool weight is set only when TOOLS is present.
            if (otpr_wagon.TOOLS != null)
            {
                result.tool_weight = otpr_wagon.TOOLS.ves_tools;
            }
            // Removal details come from the act: removal document series and number, act number
            // and date, station and its railway, carrier, reason and cut date.
            if (otpr_act != null && result.is_removed == "1")
            {
                result.ser = otpr_act.ser_dved;
                result.num = otpr_act.nom_dved;
                result.act_num = otpr_act.nom_akt;
                result.act_date = otpr_act.date_akt;
                result.esr = otpr_act.stn_akt;
                result.cut_stn_name = otpr_act.stn_name_akt;
                result.cut_stn_rw = otpr_act.admin_akt;
                result.carrier_kod = otpr_act.carrier_kod;
                result.carrier_name = otpr_act.carrier_name;
                result.cut_rw_smgs = otpr_act.zd_kod;
                if (ItIsSmgs2015)
                {
                    result.cut_stn_rw = GetTwoLastChars(otpr_act.zd_kod);
                }
                result.act_reason = otpr_act.prichina_akt;
                result.cut_date = otpr_act.date_dved;
            }
            // LoadCargo receives the wagon's negab_v as the cargo oversize mark. Entries that are
            // OTPR_COLLECT_V_v1_10 also get the extra wagon cargo fields.
            if (otpr_wagon.CARGOS != null && otpr_wagon.CARGOS.Count > 0)
            {
                result.CARGOS = new List<CONS_CARGO>();
                foreach (OTPR_COLLECT_v1_10 otpr_collect in otpr_wagon.CARGOS)
                {
                    result.CARGOS.Add(LoadCargo(otpr_collect, otpr_wagon.negab_v));
                }
            }
            result.SEALS = ConvertOtprZPUS2ConsZPUS(otpr_wagon.ZPUS);
            result.RELOAD = OtprReload2Cons(otpr_wagon.PEREGR_V);
            result.PAYMENTS = OtprWagonPays2ConsWagonPays(otpr_wagon.PAYS);
            return result;
        }
        /// <summary>
        /// Maps wagon pays through PaysDB like document pays and skips unmapped ones. The sum is
        /// converted from hundredths, currency is fixed to "980" and domain to "0". Gives null when
        /// the input is null or empty, or when no pay maps.
        /// </summary>
        private List<CONS_PAYMENT> OtprWagonPays2ConsWagonPays(List<OTPR_PAY_V_v1_10> otpr_wagon_pays)
        {
            if (otpr_wagon_pays == null || otpr_wagon_pays.Count == 0) return null;
            List<CONS_PAYMENT> cons_wagon_pays = new List<CONS_PAYMENT>();
            CONS_PAYMENT cons_pay;
            foreach (OTPR_PAY_V_v1_10 otpr_pay_v in otpr_wagon_pays)
            {
                cons_pay = PaysDB.OtprPay2ConsPay(otpr_pay_v.kod, otpr_pay_v.podkod);
                if (cons_pay == null) continue;
                cons_pay.sum = OtprSum2ConsSum(otpr_pay_v.summa);
                cons_pay.currency = "980";
                cons_pay.domain = "0";
                cons_wagon_pays.Add(cons_pay);
            }
            if (cons_wagon_pays.Count == 0) return null;
            return cons_wagon_pays;
        }
        /// <summary>
        /// Null in, null out. Otherwise device, package and packet counts, the reload station, the
        /// reload wagon number and the weight are copied.
        /// </summary>
        private CONS_RELOAD OtprReload2Cons(OTPR_PEREGR_v1_10 otpr_peregr)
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
        /// Overload for wagon seals. The foreach converts each element to OTPR_ZPU_v1_10, so both
        /// overloads share OtprZPU2ConsZPU. Null or empty gives null.
        /// </summary>
        private List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<OTPR_ZPU_V_v1_10> otpr_zpu_list)
        {
            if (otpr_zpu_list == null || otpr_zpu_list.Count == 0) return null;
            List<CONS_SEAL> cons_seal_list = new List<CONS_SEAL>();
            foreach (OTPR_ZPU_v1_10 otpr_zpu in otpr_zpu_list)
            {
                cons_seal_list.Add(OtprZPU2ConsZPU(otpr_zpu));
            }
            return cons_seal_list;
        }
        /// <summary>
        /// Overload for container seals, with the same body as the wagon overload.
        /// </summary>
        private List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<OTPR_ZPU_K_v1_10> otpr_zpu_list)
        {
            if (otpr_zpu_list == null || otpr_zpu_list.Count == 0) return null;
            List<CONS_SEAL> cons_seal_list = new List<CONS_SEAL>();
            foreach (OTPR_ZPU_v1_10 otpr_zpu in otpr_zpu_list)
            {
                cons_seal_list.Add(OtprZPU2ConsZPU(otpr_zpu));
            }
            return cons_seal_list;
        }

        /// <summary>
        /// A null seal entry becomes a null element in the result list. Otherwise zpu, station,
        /// seal number, owner and SMGS code are copied.
        /// </summary>
        private CONS_SEAL OtprZPU2ConsZPU(OTPR_ZPU_v1_10 otpr_zpu)
        {
            if (otpr_zpu == null) return null;
            CONS_SEAL cons_seal = new CONS_SEAL();
            cons_seal.zpu_id = otpr_zpu.zpu;
            cons_seal.stn = otpr_zpu.esr_zpu;
            cons_seal.check_sign = otpr_zpu.nom_zpu;
            cons_seal.owner_zpu = otpr_zpu.sobst_zpu;
            cons_seal.rw_smgs = otpr_zpu.zd_kod;
            return cons_seal;
        }

        /// <summary>
        /// Null or empty gives null. Otherwise one container per entry, in order.
        /// </summary>
        private List<CONS_CONTAINER> ContainersFromOTPRContainers(List<OTPR_CONTAINER_v1_10> otpr_containers)
        {
            if (otpr_containers == null || otpr_containers.Count == 0) return null;
            List<CONS_CONTAINER> cons_containers = new List<CONS_CONTAINER>();
            foreach (OTPR_CONTAINER_v1_10 otpr_container in otpr_containers)
            {
                cons_containers.Add(Containter2ConsContainer(otpr_container));
            }
            return cons_containers;
        }
        /// <summary>
        /// Container cargos get a null oversize mark, since containers have no negab_v. The
        /// ownership code is recoded by GetConsContainerProperty, and pays use
        /// OtprContainerPays2ConsContainerPays.
        /// </summary>
        private CONS_CONTAINER Containter2ConsContainer(OTPR_CONTAINER_v1_10 container)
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
                foreach (OTPR_COLLECT_v1_10 otpr_collect in container.CARGOS)
                {
                    result.CARGOS.Add(LoadCargo(otpr_collect, null));
                }
            }
            result.SEALS = ConvertOtprZPUS2ConsZPUS(container.ZPUS);
            result.PAYMENTS = OtprContainerPays2ConsContainerPays(container.PAYS);
            return result;
        }
        /// <summary>
        /// Recodes ownership: "1" to "2", "2" and "4" to "1", "3" and "5" to "0". Any other value,
        /// null included, passes through unchanged.
        /// </summary>
        private string GetConsContainerProperty(string pr_sobst, string prizn)
        {
            if (pr_sobst == "1") return "2";
            if (pr_sobst == "2") return "1";
            if (pr_sobst == "4") return "1";
            if (pr_sobst == "3" || pr_sobst == "5") return "0";
            return pr_sobst;
        }
        /// <summary>
        /// Same as the wagon pays, except that it returns an empty list, not null, when every pay
        /// fails to map.
        /// </summary>
        private List<CONS_PAYMENT> OtprContainerPays2ConsContainerPays(List<OTPR_PAY_K_v1_10> otpr_cont_pays)
        {
            if (otpr_cont_pays == null || otpr_cont_pays.Count == 0) return null;
            List<CONS_PAYMENT> cons_cont_pays = new List<CONS_PAYMENT>();
            CONS_PAYMENT cons_pay;
            foreach (OTPR_PAY_K_v1_10 otpr_pay_k in otpr_cont_pays)
            {
                cons_pay = PaysDB.OtprPay2ConsPay(otpr_pay_k.kod, otpr_pay_k.podkod);
                if (cons_pay == null) continue;
                cons_pay.sum = OtprSum2ConsSum(otpr_pay_k.summa);
                cons_pay.currency = "980";
                cons_pay.domain = "0";
                cons_cont_pays.Add(cons_pay);
            }
            return cons_cont_pays;
        }

        /// <summary>
        /// Copies the cargo fields common to wagon and container cargos, and stores negab_v as
        /// size_overage_cargo. The number of places comes from kol_pac, and WagonsFromOTPRWagons
        /// may fill it from PAC when it is null.
        /// </summary>
        private CONS_CARGO LoadCargo(OTPR_COLLECT_v1_10 collect, string negab_v)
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
            // Wagon cargos of type OTPR_COLLECT_V_v1_10 also carry ballast, density, temperature,
            // tank and water levels, marks and per-place weights. Other cargo types leave these
            // unset.
            if (collect is OTPR_COLLECT_V_v1_10)
            {
                OTPR_COLLECT_V_v1_10 collect_v = collect as OTPR_COLLECT_V_v1_10;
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
        #region NEW
        /// <summary>
        /// Null or empty gives null. nom_sht becomes cod and info_sht becomes info, and column_num
        /// is kept.
        /// </summary>
        private List<CONS_SHTEMPEL> OtprShtempels2Cons(List<OTPR_SHTEMPEL_v1_10> otpr_shtempels)
        {
            if (otpr_shtempels == null || otpr_shtempels.Count == 0) return null;
            List<CONS_SHTEMPEL> cons_shtempels = new List<CONS_SHTEMPEL>();
            CONS_SHTEMPEL cons_shtempel;
            foreach (OTPR_SHTEMPEL_v1_10 otpr_Shtempel in otpr_shtempels)
            {
                cons_shtempel = new CONS_SHTEMPEL();
                cons_shtempel.cod = otpr_Shtempel.nom_sht;
                cons_shtempel.column_num = otpr_Shtempel.column_num;
                cons_shtempel.info = otpr_Shtempel.info_sht;
                cons_shtempels.Add(cons_shtempel);
            }
            return cons_shtempels;
        }
        /// <summary>
        /// Copies free-text fields into the consignment and into CARGO_INFO, creating CARGO_INFO
        /// when it is missing. It depends on FROM_TO already being built, because the accumulation
        /// station goes into the last route in the list, whatever its kind. A non-null name_tov
        /// becomes the last name of the direction "0" cashier.
        /// </summary>
        private void OtprText2Cons(OTPR_TEXT_v1_10 otpr_text, CONSIGNMENT cons)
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
            CONS_CARGO_INFO cargo_info = cons.CARGO_INFO;
            if (cargo_info == null) cargo_info = cons.CARGO_INFO = new CONS_CARGO_INFO();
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

            // Without routes the accumulation station is not stored anywhere.
            if (cons.FROM_TO != null && cons.FROM_TO.Count > 0)
            {
                //stn_accum name_accum
                cons.FROM_TO[cons.FROM_TO.Count - 1].stn_accum = otpr_text.stn_accum;
                cons.FROM_TO[cons.FROM_TO.Count - 1].name_accum = otpr_text.stn_name_accum;
            }

            //CONSIGEE_FULL_NAME ->CASHIER[направление =  0]
            CONS_CASHIER sender_cashier;
            if (otpr_text.name_tov != null)
            {
                // An existing direction "0" cashier is reused, so repeated calls do not add
                // duplicates.
                sender_cashier = cons.GetCashier("0");
                if (sender_cashier == null)
                {
                    sender_cashier = new CONS_CASHIER();
                    if (cons.CASHIERS == null)
                        cons.CASHIERS = new List<CONS_CASHIER>();
                    cons.CASHIERS.Add(sender_cashier);
                }
                sender_cashier.direction = "0";
                sender_cashier.last_name = otpr_text.name_tov;
            }
        }
        /// <summary>
        /// Builds recipient delivery data from document-level address, passport, warrant and
        /// insurance fields. The name is the representative of the first recipient-type client.
        /// Returns null when IsEmpty reports nothing filled.
        /// </summary>
        private CONS_CARGO_RECIPIENT Otpr2CargoRecipient(OTPR_v1_10 otpr)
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
            result.date_strah_dog_recipient = otpr.date_strah_dog_recipient;
            result.strah_komp_recipient = otpr.strah_komp_recipient;
            result.name_komp_recipient = otpr.name_strah_komp_recipient;
            result.nom_polis_recipient = otpr.nom_strah_polis_recipient;

            // GetClient stops at the first recipient-type entry, so any later recipients are not
            // consulted.
            OTPR_CLIENT_v1_10 RECIPIENT = GetClient(otpr, OTPR_CLIENT_TYPE.RECEPIENT);
            if (RECIPIENT != null)
            {
                result.name = RECIPIENT.representative_pib;
            }
            if (result.IsEmpty())
                return null;
            return result;
        }
        /// <summary>
        /// Returns the first client whose type equals the enum's numeric string. Null when CLIENTS
        /// is null or no client matches.
        /// </summary>
        private OTPR_CLIENT_v1_10 GetClient(OTPR_v1_10 otpr, OTPR_CLIENT_TYPE type)
        {
            if (otpr.CLIENTS == null) return null;
            foreach (OTPR_CLIENT_v1_10 item in otpr.CLIENTS)
            {
                if (item.type == type.ToString("D"))
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Null or IsEmpty input gives null. Otherwise every CIM field is copied under the same
        /// name.
        /// </summary>
        private CONS_CIM_INFO OtprCimInfo2Cons(OTPR_CIM_INFO_v1_10 otpr_cim_info)
        {
            if (otpr_cim_info == null || otpr_cim_info.IsEmpty()) return null;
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
        /// Returns the last two characters, so "ABCD" gives "CD". Null stays null, and strings of
        /// length 2 or less, "" included, come back unchanged.
        /// </summary>
        private string GetTwoLastChars(string s)
        {
            if (s == null) return null;
            if (s.Length <= 2) return s;
            return s.Substring(s.Length - 2, 2);
        }
        #endregion
    }
}
