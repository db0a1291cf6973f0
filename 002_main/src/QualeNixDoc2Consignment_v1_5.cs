/*
 * Converts an SA.OTPR_v1_5 shipment record into a CONSIGNMENT. ConvertOtpr2Cons is the entry
 * point: it sets the per-instance SMGS flag from kod_doc, copies the header fields, and fills each
 * section through private helpers in a fixed order. It then drops empty PAY_INFO and CARGO_INFO
 * blocks and derives trans_type and stn_mount from the finished routes. The order matters because
 * later steps read what earlier ones wrote: payments read PAY_INFO, the text block writes into
 * CARGO_INFO, and route detection needs FROM_TO. PaysDB and RodWagonDB translate payment and wagon
 * kind codes, and most list helpers return null rather than an empty list when there is nothing to
 * convert.
 */
using System;
using System.Collections.Generic;
using LordaLia.CryptoLib2.Alrero.Canonicals;
using SA = LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    /// <summary>
    /// The SMGS flag is instance state that every route, joint, wagon and act helper reads during a
    /// conversion. Two conversions running at the same time on one instance would therefore share
    /// one value.
    /// </summary>
    internal class QualeNixDoc2Consignment_v1_5
    {
        /// <summary>
        /// Backing store for ItIsSmgs2015; it stays false until ConvertOtpr2Cons sets it from the
        /// record's kod_doc.
        /// </summary>
        bool m_smgs2015;
        /// <summary>
        /// When true, values from the zd_* fields replace rw_from, rw_to, rw_id, rw_owner and
        /// cut_stn_rw, cut down to their last two characters by GetTwoLastChars.
        /// </summary>
        bool ItIsSmgs2015
        {
            get { return m_smgs2015; }
            set { m_smgs2015 = value; }
        }

        #region главная процедура
        /// <summary>
        /// Builds the consignment in a fixed order: header fields, the two lump-sum payments, cargo
        /// info, routes, text, acts, carriers, pay info, clients, payers, per-payer payments,
        /// marks, wagons, containers and the rest. Empty blocks are then cleared and the derived
        /// fields computed. Reordering can break results: OtprPayments2Cons needs PAY_INFO,
        /// OtprText2Cons writes into CARGO_INFO, and DetectTransType needs both FROM_TO and the
        /// cleaned CARGO_INFO.
        /// </summary>
        internal CONSIGNMENT ConvertOtpr2Cons(SA.OTPR_v1_5 otpr)
        {
            // This must run before any helper that converts routes, joints, wagons or acts, since
            // they all read the flag. Only a kod_doc equal to "94" sets it; a null or different
            // kod_doc leaves it false for this conversion.
            ItIsSmgs2015 = otpr.kod_doc != null && otpr.kod_doc == "94"; 
            
            CONSIGNMENT cons = new CONSIGNMENT();

            // Dates, book and document numbers are copied as the source strings, with no parsing
            // or reformatting.
            cons.set_time = otpr.date_otpr;
            cons.arrival_time = otpr.date_pr;
            cons.arrival_book = otpr.nom_book_pr;
            cons.delivery_time = otpr.srok_end;
            cons.message_time = otpr.date_grpol;
            cons.credit_time = otpr.date_vid;
            cons.num = otpr.nom_doc;
            cons.seria = otpr.ser_doc;

            // для приватизированных предприятий переносится несколько данных из OTPRDP
            if (otpr.OTPRDP != null)
            {
                // These old number and series values are provisional: OtprRoute2ConsRoute
                // overwrites both when any route carries PEREADR_INFO, so redirect data wins over
                // OTPRDP.
                cons.num_old = otpr.OTPRDP.nom_osn_doc;
                cons.seria_old = otpr.OTPRDP.ser_osn_doc;
            }
            
            cons.docset_id = otpr.kod_doc;
            cons.doc_lang = otpr.doc_lang;
            cons.locom = otpr.pr_locom;
            // Speed is not copied directly; it goes through the static OTPRSpeed2ConsingnmentSpeed
            // helper of Consignment2QualeNixDoc_v1_9.
            cons.speed = Consignment2QualeNixDoc_v1_9.OTPRSpeed2ConsingnmentSpeed(otpr.speed);

            // Plan, transport kind and route number fields are straight renames of the source
            // fields.
            cons.plan_num = otpr.nom_plan;
            cons.plan_date = otpr.date_plan;
            cons.trans_kind = otpr.rab_esr;
            cons.arrival_trans_kind = otpr.rab_esr_pr;
            cons.route_num = otpr.nom_marsh_grot;

            // DetectCategory returns a nullable enum. Its integer value is stored as text, and an
            // undetected category leaves the field null rather than writing a default.
            CONSIGNMENT.Category? category = DetectCategory(otpr);
            cons.category = category.HasValue ? ((int)category).ToString() : null;
            cons.kod_marsh_grot = otpr.kod_marsh_grot;
            cons.esr_rz_marsh_grot = otpr.esr_rz_marsh_grot;
            cons.use_sender_warrant = otpr.use_sender_warrant;

            // Customs declaration fields are renamed only, with no validation.
            cons.vmd_customs_num = otpr.vmd_nom_custom;
            cons.vmd_num = otpr.vmd_nom_declar;
            cons.vmd_year = otpr.vmd_year_declar;
            cons.customs_reg_date = otpr.vmd_date_declar;

            // Two fixed payments are built from the totals: sum_deliv becomes an ARRIVAL payment
            // and osum a DEPARTURE payment, both with code "556" and currency "980". Div100 turns
            // the amount in hundredths into a decimal string, so "150075" becomes "1500.75".
            if (otpr.sum_deliv != null)
            {
                // PAYMENTS is created on demand, so the consignment keeps a null list when neither
                // total is present.
                if (cons.PAYMENTS == null)
                    cons.PAYMENTS = new List<CONS_PAYMENT>();
                
                cons.PAYMENTS.Add(new CONS_PAYMENT(
                    "556",
                    CONS_PAYMENT.DIRECTION.ARRIVAL,
                    Div100(otpr.sum_deliv),
                    "980"));
            }

            if (otpr.osum != null)
            {
                if (cons.PAYMENTS == null)
                    cons.PAYMENTS = new List<CONS_PAYMENT>();

                cons.PAYMENTS.Add(new CONS_PAYMENT(
                    "556",
                    CONS_PAYMENT.DIRECTION.DEPARTURE,
                    Div100(otpr.osum),
                    "980"));
            }

            #region CONS_CARGO_INFO
            // CARGO_INFO is always created here, before OtprText2Cons adds its text fields. The
            // cleanup near the end sets it back to null if IsEmpty finds nothing filled.
            cons.CARGO_INFO = new CONS_CARGO_INFO();
            cons.CARGO_INFO.guard = otpr.pr_vohr;
            cons.CARGO_INFO.freeze = otpr.freeze;
            cons.CARGO_INFO.loader = otpr.loader;
            cons.CARGO_INFO.method = otpr.metod;

            cons.CARGO_INFO.measure_equip_num = otpr.measure_equip_num;

            // Departure and destination countries stored here are what DetectTransType later
            // compares to tell export from import.
            cons.CARGO_INFO.country_from = otpr.country_otpr;
            cons.CARGO_INFO.country_to = otpr.country_nazn;
            
            // Per-place gross and net weights are taken only when the package block exists. The
            // same PAC block later supplies the place count of the first wagon cargo in
            // WagonsFromOTPRWagons.
            if (otpr.PAC != null)
            {
                cons.CARGO_INFO.place_brutto = otpr.PAC.weight_place_br;
                cons.CARGO_INFO.place_netto = otpr.PAC.weight_place_net;
            }
            #endregion CONS_CARGO_INFO

            #region маршрут (FROM-TO)
            // Fills FROM_TO and REDIRECT and may overwrite num_old and seria_old. It must come
            // before DetectStnMount and DetectTransType, which read the routes it builds.
            cons = OtprRoute2ConsRoute(otpr, cons);
            #endregion маршрут (FROM-TO)
            #region тексты и ссылки на документы
            // Writes header text fields and further CARGO_INFO fields, and may add a cashier
            // entry. A null TEXT block leaves everything untouched.
            OtprText2Cons(otpr.TEXT, cons);
            #endregion тексты и ссылки на документы

            #region акты (ACT)
            // Only acts that do not belong to a single wagon are converted here. Wagon acts are
            // matched to wagons by number later in WagonsFromOTPRWagons.
            cons.ACTS = FromOtprActs(otpr.ACTS);
            #endregion акты (ACT)
            #region перевозчики (CARRIER)

            // Carriers are mapped one to one; a null source gives null.
            cons.CARRIERS = FromOtprCarriers(otpr.CARRIERS);
            #endregion перевозчики (CARRIER)
            #region информация о платеже (PAY_INFO)
            // Otpr2ConsPayInfo never returns null, so PAY_INFO is set when OtprPayments2Cons reads
            // its pay_type. Emptiness is checked only in the cleanup below.
            cons.PAY_INFO = Otpr2ConsPayInfo(otpr);
            #endregion информация о платеже (PAY_INFO)
            #region клиенты (SENDER RECIPIENT)
            // отправители и получатели
            ConvertClients(otpr.CLIENTS, out cons.SENDER, out cons.RECIPIENT);
            #endregion клиенты (SENDER RECIPIENT)
            #region плательщики (PAYER)
            // плательщики
            cons.PAYERS = ConvertPayers(otpr.PAYERS);
            #endregion плательщики (PAYER)
            #region платежи (PAYMENT & GU57)
            // платежи и бланки ГУ-57
            cons = OtprPayments2Cons(otpr.PAYERS, cons);
            #endregion платежи (PAYMENT & GU57)
            #region границные досмотры (FRONTIER_MARK, PASS_MARK)
            // границные досмотры 
            cons.FRONTIER_MARKS = FromOtprFrontier_marks(otpr.FRONTIER_MARKS);
            // Both mark lists are copied entry by entry; a null source list leaves the target
            // null.
            cons.PASS_MARKS = FromOtprPass_marks(otpr.PASS_MARKS);
            #endregion границные досмотры (FRONTIER_MARK, PASS_MARK)
            #region текущие и прошлые задержки (PROLONGATION)
            // текущие и прошлые задержки
            cons.PROLONGATIONS = FromOtprProlongations(otpr.PROLONGATIONS);
            #endregion текущие и прошлые задержки (PROLONGATION)
            #region решения владельцев подъездных путей (RW_STATMENT)
            // решения владельцев подъездных путей
            cons.RW_STATMENTS = OtprRWStatments2Cons(otpr.RW_STATMENTS);
            #endregion решения владельцев подъездных путей (RW_STATMENT)
            #region документы отправителя (SENDER_DOC)
            // документы отправителя
            cons.SENDER_DOCS = OtprSenderDocs2Cons(otpr.SENDER_DOCS);
            #endregion документы отправителя (SENDER_DOC)
            #region заявления отправителя (SENDER_STATEMENT)
            // заявления отправителя
            cons.SENDER_STATEMENTS = OtprSenderStatments2Cons(otpr.SENDER_STATMENTS);
            #endregion заявления отправителя (SENDER_STATEMENT)
            #region вагоны (WAGON)
            // Acts and the package block are passed along so that removed wagons receive their act
            // data and the first cargo can get a place count.
            cons.WAGONS = WagonsFromOTPRWagons(otpr.WAGONS, otpr.ACTS, otpr.PAC);
            #endregion вагоны (WAGON)
            #region контейнеры (CONTAINER)
            // Each container brings its own cargos, seals and payments.
            cons.CONTAINERS = ContainersFromOTPRContainers(otpr.CONTAINERS);
            #endregion контейнеры (CONTAINER)
            #region особые условия (SPECIAL_COND)
            // особые условия
            cons.SPECIAL_CONDS = OtprSpecialCond2Cons(otpr.SPEC_CONDS);
            #endregion особые условия (SPECIAL_COND)
            #region коммерческие условия (COMMERCIAL_CONDITION)
            // коммерческие условия
            cons.COMMERCIAL_CONDITIONS = OtprCommercialCond2Cons(otpr.COMMERCIAL_CONDITIONS);
            #endregion коммерческие условия (COMMERCIAL_CONDITION)
            #region штемпели (SHTEMPEL)
            // штемпели
            cons.SHTEMPELS = OtprShtempels2Cons(otpr.SHTEMPELS);
            #endregion штемпели (SHTEMPEL)
            #region реквизиты CIM MI (CIM_INFO)
            // реквизиты CIM MI
            cons.CIM_INFO = OtprCimInfo2Cons(otpr.CIM_INFO);
            #endregion реквизиты CIM MI (CIM_INFO)
            #region реквизиты получателя (CARGO_RECIPIENT)
            // реквизиты получателя груза
            cons.CARGO_RECIPIENT = Otpr2CargoRecipient(otpr);
            #endregion реквизиты получателя (CARGO_RECIPIENT)
            #region отказ от ЭПД (REFUSE_EPD)
            // Refusal data is copied only when the source block exists.
            cons.REFUSE_EPD = Otpr2RefuseEPD(otpr.REFUSE_EPD);
            #endregion отказ от ЭПД (REFUSE_EPD)
            
            #region очистки
            // Cleanup runs only after every section is filled, because OtprPayments2Cons and
            // OtprText2Cons still read or write these two blocks. Both are non-null here, so
            // IsEmpty can be called without a check.
            if (cons.PAY_INFO.IsEmpty())
                cons.PAY_INFO = null;

            // CARGO_INFO is non-null at this point because it was created before the text
            // conversion.
            if (cons.CARGO_INFO.IsEmpty())
                cons.CARGO_INFO = null;
            #endregion очистки

            // Derived values come last because they depend on the final FROM_TO list and on
            // CARGO_INFO after cleanup. A null CARGO_INFO skips the country-based export and
            // import checks.
            CONSIGNMENT.TransType? transType = DetectTransType(cons);
            cons.trans_type = transType.HasValue ? ((int)transType).ToString() : null;
            // stn_mount is the departure station of the current route, or null when there is none.
            cons.stn_mount = DetectStnMount(cons);

            return cons;
        }
        #endregion

        /// <summary>
        /// A null block gives null; otherwise the fields are copied, with pib going to fio and
        /// act_nom to act_num.
        /// </summary>
        private CONS_REFUSE_EPD Otpr2RefuseEPD(SA.OTPR_REFUSE_EPD_v1_5 otpr_refuse_epd)
        {
            if (otpr_refuse_epd == null)
                return null;

            CONS_REFUSE_EPD refuse_epd = new CONS_REFUSE_EPD();
            refuse_epd.act_date = otpr_refuse_epd.act_date;
            refuse_epd.act_num = otpr_refuse_epd.act_nom;
            refuse_epd.esr = otpr_refuse_epd.esr;
            refuse_epd.fio = otpr_refuse_epd.pib;
            refuse_epd.info = otpr_refuse_epd.info;
            refuse_epd.rang = otpr_refuse_epd.rang;

            return refuse_epd;
        }

        #region Otpr2Cons
        /// <summary>
        /// Returns null for a null list and also when every act is a wagon act, because the result
        /// list is created only when the first act is kept.
        /// </summary>
        private List<CONS_ACT> FromOtprActs(List<SA.OTPR_ACT_v1_5> otpr_acts)
        {
            if (otpr_acts == null)
                return null;
            List<CONS_ACT> cons_acts = null;

            CONS_ACT cons_act;
            foreach (SA.OTPR_ACT_v1_5 otpr_act in otpr_acts)
            {
                // Acts that IsWagonAct accepts are not converted here; Wagon2OTPRWagon copies
                // their data into the matching removed wagon instead.
                if (!IsWagonAct(otpr_act))
                {
                    cons_act = OtprAct2ConsAct(otpr_act);
                    if (cons_acts == null)
                        cons_acts = new List<CONS_ACT>();
                    cons_acts.Add(cons_act);
                }
            }
            return cons_acts;
        }
        /// <summary>
        /// Copies the act fields, then replaces type with a numeric code when the name is one of
        /// three known values.
        /// </summary>
        private CONS_ACT OtprAct2ConsAct(SA.OTPR_ACT_v1_5 otpr_act)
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
            // "common" becomes "0", "commercial" becomes "1" and "GY-23a" becomes "4". Any other
            // type string stays as copied above, and a null type stays null.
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
        /// Same pattern as FromOtprActs but without filtering: null for a null list, and also null
        /// for an empty one, since the result is created only on the first element.
        /// </summary>
        private List<CONS_CARRIER> FromOtprCarriers(List<SA.OTPR_CARRIER_v1_5> otpr_carriers)
        {
            if (otpr_carriers == null)
                return null;
            List<CONS_CARRIER> cons_carriers = null;

            CONS_CARRIER cons_carrier;
            foreach (SA.OTPR_CARRIER_v1_5 otpr_carrier in otpr_carriers)
            {
                cons_carrier = OtprCarrier2ConsCarrier(otpr_carrier);
                if (cons_carriers == null)
                    cons_carriers = new List<CONS_CARRIER>();
                cons_carriers.Add(cons_carrier);
            }
            return cons_carriers;
        }
        /// <summary>
        /// Field copy: kod becomes code, and zd_kod_in and zd_kod_out go to rw_smgs_in and
        /// rw_smgs_out. Carriers get no SMGS two-character reduction.
        /// </summary>
        private CONS_CARRIER OtprCarrier2ConsCarrier(SA.OTPR_CARRIER_v1_5 otpr_carrier)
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
        /// Returns null for a null or empty list; otherwise it returns one mark per source entry,
        /// in source order.
        /// </summary>
        private List<CONS_FRONTIER_MARK> FromOtprFrontier_marks(List<SA.OTPR_FRONTIER_MARK_v1_5> otpr_frontier_marks)
        {
            if (otpr_frontier_marks == null)
                return null;
            List<CONS_FRONTIER_MARK> cons_frontier_marks = null;

            CONS_FRONTIER_MARK cons_frontier_mark;
            foreach (SA.OTPR_FRONTIER_MARK_v1_5 otpr_frontier_mark in otpr_frontier_marks)
            {
                cons_frontier_mark = OtprFrontier_mark2ConsFrontier_mark(otpr_frontier_mark);
                if (cons_frontier_marks == null)
                    cons_frontier_marks = new List<CONS_FRONTIER_MARK>();
                cons_frontier_marks.Add(cons_frontier_mark);
            }
            return cons_frontier_marks;
        }
        /// <summary>
        /// Field copy; zd_kod goes to rw_smgs unchanged.
        /// </summary>
        private CONS_FRONTIER_MARK OtprFrontier_mark2ConsFrontier_mark(SA.OTPR_FRONTIER_MARK_v1_5 otpr_frontier_mark)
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
        /// Returns null for a null or empty list; otherwise it returns one pass mark per source
        /// entry.
        /// </summary>
        private List<CONS_PASS_MARK> FromOtprPass_marks(List<SA.OTPR_PASS_MARK_v1_5> otpr_pass_marks)
        {
            if (otpr_pass_marks == null)
                return null;
            List<CONS_PASS_MARK> cons_pass_marks = null;

            CONS_PASS_MARK cons_pass_mark;
            foreach (SA.OTPR_PASS_MARK_v1_5 otpr_pass_mark in otpr_pass_marks)
            {
                cons_pass_mark = OtprPass_mark2ConsPass_mark(otpr_pass_mark);
                if (cons_pass_marks == null)
                    cons_pass_marks = new List<CONS_PASS_MARK>();
                cons_pass_marks.Add(cons_pass_mark);
            }
            return cons_pass_marks;
        }
        private CONS_PASS_MARK OtprPass_mark2ConsPass_mark(SA.OTPR_PASS_MARK_v1_5 otpr_pass_mark)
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
        /// Returns null for a null or empty list; otherwise it returns one prolongation per source
        /// entry.
        /// </summary>
        private List<CONS_PROLONGATION> FromOtprProlongations(List<SA.OTPR_PROLONGATION_v1_5> otpr_prolongations)
        {
            if (otpr_prolongations == null)
                return null;
            List<CONS_PROLONGATION> cons_prolongations = null;

            CONS_PROLONGATION cons_prolongation;
            foreach (SA.OTPR_PROLONGATION_v1_5 otpr_prolongation in otpr_prolongations)
            {
                cons_prolongation = OtprProlongation2ConsProlongation(otpr_prolongation);
                if (cons_prolongations == null)
                    cons_prolongations = new List<CONS_PROLONGATION>();
                cons_prolongations.Add(cons_prolongation);
            }
            return cons_prolongations;
        }
        /// <summary>
        /// The source reason becomes code, and the delay start and end dates become date_from and
        /// date_to.
        /// </summary>
        private CONS_PROLONGATION OtprProlongation2ConsProlongation(SA.OTPR_PROLONGATION_v1_5 otpr_prolongation)
        {
            CONS_PROLONGATION cons_prolongation = new CONS_PROLONGATION();
            cons_prolongation.carrier_code = otpr_prolongation.carrier_kod;
            cons_prolongation.carrier_name = otpr_prolongation.carrier_name;
            cons_prolongation.date_from = otpr_prolongation.date_start_delay;
            cons_prolongation.date_to = otpr_prolongation.date_end_delay;
            cons_prolongation.esr = otpr_prolongation.esr;
            cons_prolongation.esr_name = otpr_prolongation.esr_name;
            cons_prolongation.code = otpr_prolongation.reason;
            cons_prolongation.rw_smgs = otpr_prolongation.zd_kod;
            return cons_prolongation;
        }
        /// <summary>
        /// Looks up the CURRENT_ROUTE entry through CONSIGNMENT.GetRoute and returns its departure
        /// station, or null if no such route exists.
        /// </summary>
        private string DetectStnMount(CONSIGNMENT cons)
        {
            CONS_FROM_TO route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            if (route == null) return null;

            return route.stn_from;
        }
        /// <summary>
        /// Walks every payer's PAYS list and turns each payment whose kod/podkod pair PaysDB
        /// recognizes into a CONS_PAYMENT. Unrecognized pairs are skipped without error. A payment
        /// that carries a document number also produces a GU-57 blank. Returns the same consignment
        /// it was given, unchanged when the payer list is null.
        /// </summary>
        private CONSIGNMENT OtprPayments2Cons(List<SA.OTPR_PL_v1_5> otpr_payers, CONSIGNMENT cons)
        {
            if (otpr_payers == null)
                return cons;

            CONS_PAYMENT cons_payment;
            CONS_GU57 gu57;

            foreach (SA.OTPR_PL_v1_5 otpr_payer in otpr_payers)
            {
                // Payers without payments are skipped here. The payers themselves are converted
                // separately by ConvertPayers.
                if (otpr_payer.PAYS == null) continue;

                foreach (SA.OTPR_PAY_v1_5 otpr_pay in otpr_payer.PAYS)
                {
                    // PaysDB supplies a payment object for the code pair, already carrying fields
                    // such as code, direction and hand_mode; null means the pair has no mapping.
                    cons_payment = PaysDB.OtprPay2ConsPay(otpr_pay.kod, otpr_pay.podkod);
                    if (cons_payment != null)
                    {
                        // Amounts arrive in hundredths and become decimal strings, so "2500"
                        // becomes "25.00". Unlike wagon and container payments, the currency is
                        // taken from the source payment.
                        cons_payment.sum = OtprSum2ConsSum(otpr_pay.summa);
                        cons_payment.currency = otpr_pay.currency;
                        cons_payment.stn = otpr_pay.stn;
                        cons_payment.date = otpr_pay.date;
                        cons_payment.domain = "0"; // В накладной или акте
                        // When the template has hand_mode set, money_type follows the consignment
                        // pay type: CASH_ARRIVE or CASH_DEPART give CASH, and any other pay type
                        // gives ACCOUNT. With PAY_INFO null, money_type stays as PaysDB set it.
                        // hand_mode is then forced to "0".
                        if (cons_payment.hand_mode != null)
                        {
                            if (cons.PAY_INFO != null)
                                cons_payment.money_type = cons.PAY_INFO.pay_type == ((int) CONS_PAY_INFO.PAY_TYPE.CASH_ARRIVE).ToString() ||
                                                         cons.PAY_INFO.pay_type == ((int) CONS_PAY_INFO.PAY_TYPE.CASH_DEPART).ToString()
                                                             ? ((int) CONS_PAYMENT.MONEY_TYPE.CASH).ToString()
                                                             : ((int) CONS_PAYMENT.MONEY_TYPE.ACCOUNT).ToString();
                            cons_payment.hand_mode = "0"; // Непосредственно
                        }

                        // A document number means a GU-57 blank exists. money_type is forced to
                        // CASH, overriding the choice above, and the blank takes the payment's
                        // code and direction plus the document number, series and converted sum.
                        if (otpr_pay.nom_doc != null)
                        {
                            cons_payment.money_type = ((int) CONS_PAYMENT.MONEY_TYPE.CASH).ToString();
                            gu57 = new CONS_GU57();
                            gu57.code = cons_payment.code;
                            gu57.direction = cons_payment.direction;
                            gu57.num = otpr_pay.nom_doc;
                            gu57.series = otpr_pay.ser_doc;
                            gu57.sum = OtprSum2ConsSum(otpr_pay.summa);
                            cons.AddGU57(gu57);
                        }

                        // Every mapped payment is added, whether or not it produced a GU-57 blank.
                        cons.AddPayment(cons_payment);
                    }
                }
            }

            return cons;
        }
        /// <summary>
        /// Inserts a decimal point two digits from the right, padding short values: "7" gives
        /// "0.07", "45" gives "0.45" and "12345" gives "123.45". Null stays null and an empty
        /// string stays empty. It is static, so it needs no instance or SMGS flag.
        /// </summary>
        static public string OtprSum2ConsSum(string otpr_sum)
        {
            if (otpr_sum == null)
                return null;

            if (otpr_sum.Length == 0)
                return "";

            if (otpr_sum.Length == 1)
                return "0.0" + otpr_sum;
            
            if (otpr_sum.Length == 2)
                return "0." + otpr_sum;

            string cons_sum = otpr_sum.Substring(0, otpr_sum.Length - 2) + "." + otpr_sum.Substring(otpr_sum.Length - 2, 2);
            return cons_sum;
        }
        /// <summary>
        /// Builds a PAY_INFO that is never null. ConvertOtpr2Cons drops it later if IsEmpty reports
        /// nothing set.
        /// </summary>
        private CONS_PAY_INFO Otpr2ConsPayInfo(SA.OTPR_v1_5 otpr)
        {
            CONS_PAY_INFO cons_pay_info = new CONS_PAY_INFO();

            cons_pay_info.pay_type = otpr.type_pay;
            cons_pay_info.distance = otpr.distance_way;
            // distance is always copied; hand_distance repeats the same value only when
            // pr_distance is "1".
            if (otpr.pr_distance == "1")
                cons_pay_info.hand_distance = otpr.distance_way;

            // Schemas are split into automatic and manual by their pr_sch flag. A list with no
            // manual entries yields "" for hand_carry_sch, which is turned into null below;
            // carry_sch keeps "" in the matching case.
            cons_pay_info.carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, false);
            cons_pay_info.hand_carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, true);
            if (cons_pay_info.hand_carry_sch != null && cons_pay_info.hand_carry_sch.Length == 0) cons_pay_info.hand_carry_sch = null;

            // The old pay type comes from the route with the highest numeric index, as chosen by
            // GetLastRoute.
            SA.OTPR_ROUTE_v1_5 last_route = GetLastRoute(otpr.ROUTE);
            if (last_route != null && last_route.PEREADR_INFO != null)
                cons_pay_info.pay_type_old = last_route.PEREADR_INFO.type_pay_old;

            if (otpr.TEXT != null)
                cons_pay_info.calc_reason = otpr.TEXT.calc_reason;

            // мероприятие
            if (otpr.TAKS != null)
            {
                // Each TAKS entry may add a tariff code and set one coefficient. Tariff codes are
                // comma-joined per mode, so automatic entries "A" then "B" give tariff_code "A,B".
                // Coefficients are not joined: for each target field the last matching entry wins.
                foreach (SA.OTPR_TAKS_v1_5 otpr_taks in otpr.TAKS)
                {
                    if (otpr_taks.iskl_mode == ((int)SA.OTPR_TAKS_v1_5.ISKL_MODE.AUTOMATIC).ToString())
                    {
                        // The first code starts from an empty string so that no leading comma is
                        // written; each later code is preceded by ",".
                        if (String.IsNullOrEmpty(cons_pay_info.tariff_code))
                            cons_pay_info.tariff_code = "";
                        else
                            cons_pay_info.tariff_code += ",";
                        cons_pay_info.tariff_code = cons_pay_info.tariff_code + otpr_taks.iskl_tar;
                    }
                    if (otpr_taks.iskl_mode == ((int)SA.OTPR_TAKS_v1_5.ISKL_MODE.MANUAL).ToString())
                    {
                        if (String.IsNullOrEmpty(cons_pay_info.hand_tariff_code))
                            cons_pay_info.hand_tariff_code = "";
                        else
                            cons_pay_info.hand_tariff_code += ",";
                        cons_pay_info.hand_tariff_code = cons_pay_info.hand_tariff_code + otpr_taks.iskl_tar;
                    }

                    // Type-3 up/down coefficients go to coeff_hilo or hand_coeff_hilo, and all
                    // other coefficient types go to coeff or hand_coeff, chosen by coeff_mode. A
                    // mode that matches neither AUTOMATIC nor MANUAL sets nothing.
                    if (otpr_taks.coeff_type == ((int)SA.OTPR_TAKS_v1_5.COEFF_TYPE.COEFF_TYPE3_UP_DOWN).ToString())
                    {
                        if (otpr_taks.coeff_mode == ((int)SA.OTPR_TAKS_v1_5.COEFF_MODE.AUTOMATIC).ToString())
                            cons_pay_info.coeff_hilo = otpr_taks.coeff_value;
                        else if (otpr_taks.coeff_mode == ((int)SA.OTPR_TAKS_v1_5.COEFF_MODE.MANUAL).ToString())
                            cons_pay_info.hand_coeff_hilo = otpr_taks.coeff_value;
                    }
                    else
                    {
                        if (otpr_taks.coeff_mode == ((int)SA.OTPR_TAKS_v1_5.COEFF_MODE.AUTOMATIC).ToString())
                            cons_pay_info.coeff = otpr_taks.coeff_value;
                        else if (otpr_taks.coeff_mode == ((int)SA.OTPR_TAKS_v1_5.COEFF_MODE.MANUAL).ToString())
                            cons_pay_info.hand_coeff = otpr_taks.coeff_value;
                    }
                }
            }

            return cons_pay_info;
        }
        /// <summary>
        /// Returns the route with the largest integer index, or null for a null list. Indexes that
        /// Convert.ToInt32 cannot parse count as -1, so they are never chosen. On equal indexes the
        /// first route seen is kept, because the comparison is strict. For example, indexes "0",
        /// "x", "1" return the route with "1".
        /// </summary>
        SA.OTPR_ROUTE_v1_5 GetLastRoute(List<SA.OTPR_ROUTE_v1_5> routes)
        {
            if (routes == null)
                return null;

            int max_n = -1;
            SA.OTPR_ROUTE_v1_5 last_route = null;
            int n;
            foreach (SA.OTPR_ROUTE_v1_5 route in routes)
            {
                n = -1;
                try
                {
                    // Any exception from the conversion is swallowed, and n keeps its -1.
                    n = Convert.ToInt32(route.index);
                }
                catch
                {}
                if (n > max_n)
                {
                    max_n = n;
                    last_route = route;
                }
            }
            return last_route;
        }
        /// <summary>
        /// Null or empty input gives null; otherwise each condition is built from its code, param
        /// and param_de through the CONS_COMMERCIAL_CONDITION constructor.
        /// </summary>
        private List<CONS_COMMERCIAL_CONDITION> OtprCommercialCond2Cons(List<SA.OTPR_COMMERCIAL_CONDITION_v1_5> otpr_conds)
        {
            if (otpr_conds == null || otpr_conds.Count == 0) return null;
            
            List<CONS_COMMERCIAL_CONDITION> cons_conds = new List<CONS_COMMERCIAL_CONDITION>();
            foreach (SA.OTPR_COMMERCIAL_CONDITION_v1_5 otpr_cond in otpr_conds)
                cons_conds.Add(new CONS_COMMERCIAL_CONDITION(otpr_cond.code, otpr_cond.param, otpr_cond.param_de));

            return cons_conds;
        }
        /// <summary>
        /// Each sender document becomes a CONS_SENDER_DOC built from id, description, kol and
        /// kod_zd_use; null or empty input gives null.
        /// </summary>
        private List<CONS_SENDER_DOC> OtprSenderDocs2Cons(List<SA.OTPR_SENDER_DOC_v1_5> otpr_sender_docs)
        {
            if (otpr_sender_docs == null || otpr_sender_docs.Count == 0) return null;
            List<CONS_SENDER_DOC> cons_sender_docs = new List<CONS_SENDER_DOC>();
            foreach (SA.OTPR_SENDER_DOC_v1_5 otpr_sender_doc in otpr_sender_docs)
                cons_sender_docs.Add(new CONS_SENDER_DOC(otpr_sender_doc.id, otpr_sender_doc.description, otpr_sender_doc.kol, otpr_sender_doc.kod_zd_use));

            return cons_sender_docs;
        }

        /// <summary>
        /// Null or empty input gives null; each statement is built from its code, param and
        /// param_de.
        /// </summary>
        private List<CONS_SENDER_STATEMENT> OtprSenderStatments2Cons(List<SA.OTPR_SENDER_STATMENT_v1_5> otpr_statments)
        {
            if (otpr_statments == null || otpr_statments.Count == 0) return null;
            List<CONS_SENDER_STATEMENT> cons_statments = new List<CONS_SENDER_STATEMENT>();
            foreach (SA.OTPR_SENDER_STATMENT_v1_5 otpr_statment in otpr_statments)
                cons_statments.Add(new CONS_SENDER_STATEMENT(otpr_statment.code, otpr_statment.param, otpr_statment.param_de));

            return cons_statments;
        }
        /// <summary>
        /// Null or empty input gives null. The third constructor argument is always null here, and
        /// name_metal and name_val follow it.
        /// </summary>
        private List<CONS_SPECIAL_COND> OtprSpecialCond2Cons(List<SA.OTPR_SPEC_COND_v1_5> otpr_spec_conds)
        {
            if (otpr_spec_conds == null || otpr_spec_conds.Count == 0) return null;
            List<CONS_SPECIAL_COND> cons_spec_conds = new List<CONS_SPECIAL_COND>();
            foreach (SA.OTPR_SPEC_COND_v1_5 otpr_spec_cond in otpr_spec_conds)
                cons_spec_conds.Add(new CONS_SPECIAL_COND(otpr_spec_cond.code, otpr_spec_cond.val, null, otpr_spec_cond.name_metal, otpr_spec_cond.name_val));

            return cons_spec_conds;
        }
        /// <summary>
        /// Null or empty input gives null; otherwise code, param and param_de are copied into a new
        /// statement object per entry.
        /// </summary>
        private List<CONS_RW_STATMENT> OtprRWStatments2Cons(List<SA.OTPR_RW_STATMENT_v1_5> otpr_statments)
        {
            if (otpr_statments == null || otpr_statments.Count == 0)
                return null;

            List<CONS_RW_STATMENT> cons_statments = new List<CONS_RW_STATMENT>();

            CONS_RW_STATMENT cons_rw_statment;
            foreach (SA.OTPR_RW_STATMENT_v1_5 otpr_stmt in otpr_statments)
            {
                cons_rw_statment = new CONS_RW_STATMENT();
                cons_rw_statment.code = otpr_stmt.code;
                cons_rw_statment.param = otpr_stmt.param;
                cons_rw_statment.param_de = otpr_stmt.param_de;
                cons_statments.Add(cons_rw_statment);
            }
            return cons_statments;
        }
        /// <summary>
        /// Converts one source route into a FROM_TO entry and keeps the source index in ind.
        /// zd_otpr and zd_nazn go to rw_smgs_from and rw_smgs_to. Under the SMGS flag they also
        /// overwrite rw_from and rw_to with their last two characters, so "0025" gives "25".
        /// </summary>
        private CONS_FROM_TO FromOtprRoute(SA.OTPR_ROUTE_v1_5 otpr_route)
        {
            if (otpr_route == null)
                return null;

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

            // локализация 
            if (otpr_route.LOCALIZATION != null)
            {
                // A single localization block becomes FROM_TO_LOC with its language and both
                // station names.
                CONS_FROM_TO_LOC cons_loc = new CONS_FROM_TO_LOC();
                cons_loc.lang = otpr_route.LOCALIZATION.lang;
                cons_loc.name_from = otpr_route.LOCALIZATION.name_from;
                cons_loc.name_to = otpr_route.LOCALIZATION.name_to;
                cons_route.FROM_TO_LOC = cons_loc;
            }

            // разъединения
            if (otpr_route.JOINTS != null)
            {
                // JOINTS stays null when the source route has none. Each joint is converted by
                // CreateJointFromOtprJoint, and a null source joint is added as a null entry.
                CONS_JOINT cons_joint;
                foreach (SA.OTPR_JOINT_v1_5 otpr_joint in otpr_route.JOINTS)
                {
                    cons_joint = CreateJointFromOtprJoint(otpr_joint);
                    if (cons_route.JOINTS == null)
                        cons_route.JOINTS = new List<CONS_JOINT>();
                    cons_route.JOINTS.Add(cons_joint);
                }
            }
            return cons_route;
        }
        /// <summary>
        /// Copies one border joint, with admin going to rw_id unless the SMGS flag replaces it with
        /// the last two characters of zd_kod. Null input returns null.
        /// </summary>
        private CONS_JOINT CreateJointFromOtprJoint(SA.OTPR_JOINT_v1_5 otpr_joint)
        {
            if (otpr_joint == null)
                return null;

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

            // Joint localization carries one language and one station name.
            if (otpr_joint.LOCALIZATION != null)
            {
                joint.LOCALIZATION = new JOINT_LOC();
                joint.LOCALIZATION.lang = otpr_joint.LOCALIZATION.lang;
                joint.LOCALIZATION.name = otpr_joint.LOCALIZATION.stn_name;
            }

            return joint;
        }
        /// <summary>
        /// Rebuilds FROM_TO and returns the same consignment. Source routes are converted in order,
        /// and redirect info on a route also sets the old document number and series. With OTPRDP
        /// present, an extra CURRENT_ROUTE entry is added, built from OTPRDP. Finally, a lone entry
        /// is marked CURRENT_ROUTE and the transport plan is attached to the current route.
        /// </summary>
        private CONSIGNMENT OtprRoute2ConsRoute(SA.OTPR_v1_5 otpr, CONSIGNMENT cons)
        {
            // FROM_TO is replaced by a new list, so it is never null after this method, even when
            // ROUTE is null.
            cons.FROM_TO = new List<CONS_FROM_TO>();

            CONS_FROM_TO cons_from_to;
            CONS_REDIRECT cons_redirect;
            if (otpr.ROUTE != null)
            {
                foreach (SA.OTPR_ROUTE_v1_5 otpr_route in otpr.ROUTE)
                {
                    cons_from_to = FromOtprRoute(otpr_route);
                    if (cons_from_to != null)
                        cons.FROM_TO.Add(cons_from_to);

                    // Every route with PEREADR_INFO overwrites seria_old and num_old, including
                    // values set earlier from OTPRDP, so the last such route decides them.
                    if (otpr_route.PEREADR_INFO != null)
                    {
                        cons.seria_old = otpr_route.PEREADR_INFO.ser_perv_doc;
                        cons.num_old = otpr_route.PEREADR_INFO.nom_perv_doc;
                        // The redirect entry is created only when a redirect date exists, and it
                        // always gets ind "0".
                        if (otpr_route.PEREADR_INFO.date_pereadr != null)
                        {
                            // REDIRECT is recreated for each route that has a redirect date, so it
                            // ends with a single entry taken from the last such route.
                            cons.REDIRECT = new List<CONS_REDIRECT>();
                            cons_redirect = new CONS_REDIRECT();
                            cons.REDIRECT.Add(cons_redirect);
                            cons_redirect.ind = "0";
                            cons_redirect.redirect_time = otpr_route.PEREADR_INFO.date_pereadr;
                        }
                    }
                }
            }

            // совместка -> конвертируемся также как и СПОТ 2.6
            if (otpr.OTPRDP != null)
            {
                // With OTPRDP, a single converted route is relabelled as the previous route. A new
                // current route is then built from the OTPRDP departure data, with its destination
                // taken from that previous route.
                if (cons.FROM_TO != null && cons.FROM_TO.Count == 1)
                {
                    foreach (CONS_FROM_TO cft in cons.FROM_TO)
                        cft.ind = ((int)CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE).ToString();
                }

                if (cons.FROM_TO == null)
                    cons.FROM_TO = new List<CONS_FROM_TO>();

                CONS_FROM_TO fromTo = new CONS_FROM_TO();
                cons.FROM_TO.Add(fromTo);

                // The added entry is the current route; its departure station, name and railway
                // come from OTPRDP.
                fromTo.ind = ((int)CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE).ToString();
                fromTo.name_from = otpr.OTPRDP.stn_name_otpr;
                fromTo.stn_from = otpr.OTPRDP.stn_otpr;
                fromTo.rw_from = otpr.OTPRDP.admin_otpr;
                fromTo.rw_smgs_from = otpr.OTPRDP.zd_otpr;
                fromTo.rw_smgs_to = otpr.OTPRDP.zd_nazn;
                // Under the SMGS flag, rw_to is set here, but when a previous route is found its
                // rw_to replaces this value below.
                if (ItIsSmgs2015)
                {
                    fromTo.rw_from = GetTwoLastChars(otpr.OTPRDP.zd_otpr);
                    fromTo.rw_to = GetTwoLastChars(otpr.OTPRDP.zd_nazn);
                }

                if (otpr.OTPRDP.JOINTS != null)
                {
                    foreach (SA.OTPR_JOINT_v1_5 otpr_joint in otpr.OTPRDP.JOINTS)
                    {
                        CONS_JOINT joint = CreateJointFromOtprJoint(otpr_joint);
                        if (fromTo.JOINTS == null)
                            fromTo.JOINTS = new List<CONS_JOINT>();
                        fromTo.JOINTS.Add(joint);
                    }
                }

                // When GetRoute finds no previous route, the added current route keeps a null
                // destination station and name.
                CONS_FROM_TO from_prev_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);
                if (from_prev_route != null)
                {
                    fromTo.stn_to = from_prev_route.stn_to;
                    fromTo.name_to = from_prev_route.name_to;
                    fromTo.rw_to = from_prev_route.rw_to;

                    // Localization is built when either side has it. The language comes from the
                    // previous route if it has one, otherwise from OTPRDP. name_from comes from
                    // the OTPRDP localization and name_to from the previous route, each only when
                    // that side exists.
                    if (from_prev_route.FROM_TO_LOC != null || otpr.OTPRDP.LOCALIZATION != null)
                    {
                        fromTo.FROM_TO_LOC = new CONS_FROM_TO_LOC();
                        if (from_prev_route.FROM_TO_LOC != null)
                            fromTo.FROM_TO_LOC.lang = from_prev_route.FROM_TO_LOC.lang;
                        else
                            fromTo.FROM_TO_LOC.lang = otpr.OTPRDP.LOCALIZATION.lang;
                        if (otpr.OTPRDP.LOCALIZATION != null)
                            fromTo.FROM_TO_LOC.name_from = otpr.OTPRDP.LOCALIZATION.stn_name_otpr;
                        if (from_prev_route.FROM_TO_LOC != null)
                            fromTo.FROM_TO_LOC.name_to = from_prev_route.FROM_TO_LOC.name_to;
                    }
                }
            }

            // A single remaining entry is always labelled the current route, whatever index the
            // source gave it; one route with index "1" ends up with the CURRENT_ROUTE code.
            if (cons.FROM_TO != null && cons.FROM_TO.Count == 1)
                cons.FROM_TO[0].ind = ((int)CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE).ToString();

            // планы перевозок
            if (otpr.trans_plan != null)
            {
                // The transport plan is attached only to the current route; if GetRoute finds
                // none, trans_plan is not stored anywhere.
                CONS_FROM_TO route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
                if (route != null)
                    route.transplan = otpr.trans_plan;
            }

            return cons;
        }
        /// <summary>
        /// Same decimal shift as OtprSum2ConsSum, except that an empty string returns null instead
        /// of "". For example, "9" gives "0.09" and "100" gives "1.00".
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
        /// priznak "1" takes priority over vid. Otherwise vid is parsed as an integer and mapped: 2
        /// wagon, 3 route, 4 container, 6 wagon_group, 10 scep, 14 container_route, 15
        /// container_group. The values 5, 7, 8, 9 and any other number give null. A non-numeric vid
        /// makes Convert.ToInt32 throw, and nothing here catches it.
        /// </summary>
        private CONSIGNMENT.Category? DetectCategory(SA.OTPR_v1_5 otpr)
        {
            if (otpr.priznak == "1")
                return CONSIGNMENT.Category.no_work_park;
            if (otpr.vid != null && otpr.vid.Length > 0)
            {
                switch (Convert.ToInt32(otpr.vid))
                {
                    case 5:
                    case 7:
                    case 8:
                    case 9:
                        return null;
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
        /// Classifies the shipment from the first FROM_TO entry, which is the first converted
        /// source route whenever one exists. It returns null unless both rw_from and rw_to are set.
        /// Equal railways other than UZ give transit. Equal UZ railways give local for equal
        /// stations, then export or import by cargo countries, otherwise inner.
        /// </summary>
        private CONSIGNMENT.TransType? DetectTransType(CONSIGNMENT cons)
        {
            if (cons.FROM_TO == null || cons.FROM_TO.Count == 0 ||
                cons.FROM_TO[0].rw_from == null || cons.FROM_TO[0].rw_to == null)
                return null;

            if (cons.FROM_TO != null && cons.FROM_TO.Count > 0)
            {
                CONS_FROM_TO ft = cons.FROM_TO[0];
                if (ft.rw_from == ft.rw_to)
                {
                    if (ft.rw_from != ((int)CONSIGNMENT.RAILWAY.UZ).ToString())
                        return CONSIGNMENT.TransType.transit;

                    if (ft.stn_from == ft.stn_to)
                        return CONSIGNMENT.TransType.local;

                    // The country check runs only when CARGO_INFO survived cleanup. A departure
                    // country equal to the UKRNAINE code with a different destination gives
                    // export, and the reverse gives import. IsSmgsCountry picks the sng or
                    // third-country variant, so shipping from UKRNAINE to an SMGS country gives
                    // export_sng.
                    if (cons.CARGO_INFO != null)
                    {
                        string own_country = ((int) CONSIGNMENT.COUNTRY.UKRNAINE).ToString();
                        if (cons.CARGO_INFO.country_from == own_country &&
                            cons.CARGO_INFO.country_to != own_country)
                        {
                            if (CONSIGNMENT.IsSmgsCountry(cons.CARGO_INFO.country_to))
                                return CONSIGNMENT.TransType.export_sng;
                            else
                                return CONSIGNMENT.TransType.export_3rd_countries;
                        }

                        if (cons.CARGO_INFO.country_to == own_country &&
                            cons.CARGO_INFO.country_from != own_country)
                        {
                            if (CONSIGNMENT.IsSmgsCountry(cons.CARGO_INFO.country_from))
                                return CONSIGNMENT.TransType.import_sng;
                            else
                                return CONSIGNMENT.TransType.import_3rd_countries;
                        }
                    }
                    // Reached when no country rule applies, for example when both countries are
                    // equal or differ from UKRNAINE, or when CARGO_INFO is null.
                    return CONSIGNMENT.TransType.inner;
                }
                else
                {
                    // Different railways: a non-UZ origin with a non-UZ destination is transit, a
                    // non-UZ origin with a UZ destination is import_sng, and a UZ origin is
                    // export_sng whatever the destination.
                    if (ft.rw_from != ((int) CONSIGNMENT.RAILWAY.UZ).ToString())
                        if (ft.rw_to != ((int) CONSIGNMENT.RAILWAY.UZ).ToString())
                            return CONSIGNMENT.TransType.transit;
                        else
                            return CONSIGNMENT.TransType.import_sng;
                    else
                        return CONSIGNMENT.TransType.export_sng;
                }
            }
            else
                return CONSIGNMENT.TransType.inner;
        }

        /// <summary>
        /// Joins the carry_sch values of schemas whose pr_sch matches the requested kind,
        /// comma-separated in list order. Null or empty input gives null, and a list without
        /// matches gives "". For example, automatic schemas "1" and "3" give "1,3".
        /// </summary>
        private string OTPRSchema2ConsignmentSchema(List<SA.OTPR_SCHEMA_v1_5> otpr_schemas, bool is_manual)
        {
            if (otpr_schemas == null || otpr_schemas.Count == 0) return null;

            string result = "";
            string pr_sch = is_manual ? ((int)SA.OTPR_SCHEMA_v1_5.KIND_PR_SHC.MANUAL).ToString() : 
                                        ((int)SA.OTPR_SCHEMA_v1_5.KIND_PR_SHC.AUMOMATIC).ToString();
            foreach (SA.OTPR_SCHEMA_v1_5 otpr_schema in otpr_schemas)
                if (pr_sch == otpr_schema.pr_sch)
                {
                    if (result.Length != 0)
                        result += ",";
                    result += otpr_schema.carry_sch;
                }

            return result;
        }
        /// <summary>
        /// Sets the sender and the recipient list from the client list; both start as null. A
        /// sender-type client overwrites any earlier sender. A recipient-type client produces two
        /// recipients with identical data, one BY_DEPARTURE and one BY_ARRIVAL, and a later
        /// recipient client replaces that list. Clients of other types are ignored.
        /// </summary>
        private void ConvertClients(List<SA.OTPR_CLIENT_v1_5> otpr_clients, out CONS_SENDER cons_sender, out List<CONS_RECIPIENT> cons_recipients)
        {
            cons_sender = null;
            cons_recipients = null;
            if (otpr_clients == null)
                return;

            CONS_RECIPIENT cons_recipient_departure;
            CONS_RECIPIENT cons_recipient_arrival;
            foreach (SA.OTPR_CLIENT_v1_5 otpr_client in otpr_clients)
            {
                if (otpr_client.type == ((int)SA.OTPR_CLIENT_TYPE.SENDER).ToString())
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
                    cons_sender.city = otpr_client.city;
                    // The sender keeps the representative name as fio. For recipients, that name
                    // goes to CARGO_RECIPIENT.name in Otpr2CargoRecipient instead.
                    cons_sender.fio = otpr_client.representative_pib;
                    cons_sender.LOC = OTPR_ClientLoc2CONS_Loc(otpr_client.CLIENT_LOC);
                }
                else if (otpr_client.type == ((int)SA.OTPR_CLIENT_TYPE.RECEPIENT).ToString())
                {
                    // Получатель по отправлению относится только к прямой перевозке
                    cons_recipient_departure = new CONS_RECIPIENT();
                    // This entry and the BY_ARRIVAL entry below carry the same client data and
                    // differ only in direction.
                    cons_recipient_departure.direction = ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString();
                    cons_recipient_departure.code = otpr_client.kod;
                    cons_recipient_departure.carrier_code = otpr_client.carrier_kod;
                    cons_recipient_departure.carrier_name = otpr_client.carrier_name;
                    cons_recipient_departure.name = otpr_client.name;
                    cons_recipient_departure.adress = otpr_client.adress;
                    cons_recipient_departure.edrpou = otpr_client.okpo;
                    cons_recipient_departure.email = otpr_client.email;
                    cons_recipient_departure.fax = otpr_client.fax;
                    cons_recipient_departure.mfo = otpr_client.mfo;
                    cons_recipient_departure.phone = otpr_client.phone;
                    cons_recipient_departure.nds_pay_code = otpr_client.nds_pay_code;
                    cons_recipient_departure.account_no = otpr_client.account;
                    cons_recipient_departure.bank = otpr_client.bank;
                    cons_recipient_departure.city = otpr_client.city;
                    cons_recipient_departure.LOC = OTPR_ClientLoc2CONS_Loc(otpr_client.CLIENT_LOC);

                    cons_recipients = new List<CONS_RECIPIENT>();
                    cons_recipients.Add(cons_recipient_departure);

                    cons_recipient_arrival = new CONS_RECIPIENT();
                    cons_recipient_arrival.direction = ((int)CONS_CLIENT.DIRECTION.BY_ARRIVAL).ToString();
                    cons_recipient_arrival.code = otpr_client.kod;
                    cons_recipient_arrival.carrier_code = otpr_client.carrier_kod;
                    cons_recipient_arrival.carrier_name = otpr_client.carrier_name;
                    cons_recipient_arrival.name = otpr_client.name;
                    cons_recipient_arrival.adress = otpr_client.adress;
                    cons_recipient_arrival.edrpou = otpr_client.okpo;
                    cons_recipient_arrival.email = otpr_client.email;
                    cons_recipient_arrival.fax = otpr_client.fax;
                    cons_recipient_arrival.mfo = otpr_client.mfo;
                    cons_recipient_arrival.phone = otpr_client.phone;
                    cons_recipient_arrival.nds_pay_code = otpr_client.nds_pay_code;
                    cons_recipient_arrival.account_no = otpr_client.account;
                    cons_recipient_arrival.bank = otpr_client.bank;
                    cons_recipient_arrival.city = otpr_client.city;
                    // Each recipient gets its own localization list, because
                    // OTPR_ClientLoc2CONS_Loc builds a new list on every call.
                    cons_recipient_arrival.LOC = OTPR_ClientLoc2CONS_Loc(otpr_client.CLIENT_LOC);

                    cons_recipients.Add(cons_recipient_arrival);
                }
            }
        }
        /// <summary>
        /// Null or empty input gives null; each entry's language, name and address are copied.
        /// </summary>
        private List<CONS_CLIENT_LOC> OTPR_ClientLoc2CONS_Loc(List<SA.OTPR_CLIENT_LOC_v1_5> otpr_locs)
        {
            if (otpr_locs == null || otpr_locs.Count == 0) return null;

            List<CONS_CLIENT_LOC> cons_locs = new List<CONS_CLIENT_LOC>();
            CONS_CLIENT_LOC cons_loc;
            foreach (SA.OTPR_CLIENT_LOC_v1_5 otpr_loc in otpr_locs)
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
        /// Converts every payer; null or empty input gives null. direction is set only for the
        /// departure payer, arrival payer and arrival-payer-pointed-by-entering-UZ types, and stays
        /// unset for any other type. Payments under each payer are handled separately by
        /// OtprPayments2Cons.
        /// </summary>
        private List<CONS_PAYER> ConvertPayers(List<SA.OTPR_PL_v1_5> otpr_payers)
        {
            if (otpr_payers == null || otpr_payers.Count == 0) return null;
            List<CONS_PAYER> cons_payers = new List<CONS_PAYER>();
            if (otpr_payers != null)
            {
                CONS_PAYER cons_payer;
                CONS_PAYER_LOC cons_loc;
                foreach (SA.OTPR_PL_v1_5 otpr_payer in otpr_payers)
                {
                    cons_payer = new CONS_PAYER();
                    if (otpr_payer.type == ((int)SA.OTPR_PL_v1_5.TYPE.DEPARTURE_PAYER).ToString() ||
                        otpr_payer.type == ((int)SA.OTPR_PL_v1_5.TYPE.ARRIVAL_PAYER).ToString() ||
                        otpr_payer.type == ((int)SA.OTPR_PL_v1_5.TYPE.ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ).ToString())
                        cons_payer.direction = otpr_payer.type;
                    cons_payer.carrier_code = otpr_payer.carrier_kod; 
                    cons_payer.carrier_name = otpr_payer.carrier_name;
                    cons_payer.code = otpr_payer.kod_plat;
                    cons_payer.date_carrier_dog = otpr_payer.date_carrier_dog;
                    cons_payer.subcode = otpr_payer.podkod_exp;
                    cons_payer.name = otpr_payer.name_plat;
                    cons_payer.num_carrier_dog = otpr_payer.num_carrier_dog;
                    cons_payer.rw_id = otpr_payer.kod_adm;
                    cons_payer.sector_num = otpr_payer.sector_num;
                    // LOCALIZATION stays null when the source has none or only an empty list.
                    if (otpr_payer.LOCALIZATION != null && otpr_payer.LOCALIZATION.Count > 0)
                    {
                        cons_payer.LOCALIZATION = new List<CONS_PAYER_LOC>();
                        foreach (SA.OTPR_PL_LOC_v1_5 otpr_loc in otpr_payer.LOCALIZATION)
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
            if (cons_payers.Count == 0)
                return null;
            return cons_payers;
        }
        /// <summary>
        /// Converts wagons through Wagon2ConsWagon, which carries no act, removal, weight, reload
        /// or payment data. Null or empty input gives null.
        /// </summary>
        private List<CONS_WAGON> WagonsFromCanonicalWagons(List<SA.OTPR_WAGON_v1_5> otpr_wagons)
        {
            if (otpr_wagons == null || otpr_wagons.Count == 0) return null;

            List<CONS_WAGON> cons_wagons = new List<CONS_WAGON>();

            CONS_WAGON cons_wagon;
            foreach (SA.OTPR_WAGON_v1_5 otpr_wagon in otpr_wagons)
            {
                cons_wagon = Wagon2ConsWagon(otpr_wagon);
                cons_wagons.Add(cons_wagon);
            }
            return cons_wagons;
        }
        /// <summary>
        /// Copies wagon identity and ownership fields, converts cargos with the wagon's oversize
        /// value, and converts seals. The SMGS flag replaces rw_owner with the last two characters
        /// of zd_kod.
        /// </summary>
        private CONS_WAGON Wagon2ConsWagon(SA.OTPR_WAGON_v1_5 otpr_wagon)
        {
            CONS_WAGON cons_wagon = new CONS_WAGON();
            cons_wagon.wagon_num = otpr_wagon.nomer;
            cons_wagon.code_firm_owner = otpr_wagon.kod_firm_owner;
            cons_wagon.name_firm_owner = otpr_wagon.name_firm_owner;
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

            // отправки
            if (otpr_wagon.CARGOS != null && otpr_wagon.CARGOS.Count > 0)
            {
                cons_wagon.CARGOS = new List<CONS_CARGO>();
                foreach (SA.OTPR_COLLECT_V_v1_5 collect in otpr_wagon.CARGOS)
                    cons_wagon.CARGOS.Add(LoadCargo(collect, otpr_wagon.negab_v));
            }
            // пломбы
            cons_wagon.SEALS = ConvertOtprZPUS2ConsZPUS(otpr_wagon.ZPUS);

            return cons_wagon;
        }

        /// <summary>
        /// A wagon act names a non-empty wagon number and has a non-null nom_dved. Such acts are
        /// kept out of ACTS and matched to wagons by number.
        /// </summary>
        private bool IsWagonAct(SA.OTPR_ACT_v1_5 act)
        {
            return act.vagon_nom != null && act.vagon_nom.Length > 0 &&
                   act.nom_dved != null;
        }
        /// <summary>
        /// Converts every wagon in order, passing along the first wagon act whose wagon number
        /// matches; an act whose number matches no wagon is not used anywhere. Afterwards, when PAC
        /// exists, the first cargo of the first wagon takes PAC.kol_pac as its place count, but
        /// only if it had none. For example, a null places value with kol_pac "12" becomes "12".
        /// </summary>
        private List<CONS_WAGON> WagonsFromOTPRWagons(List<SA.OTPR_WAGON_v1_5> otpr_wagons, List<SA.OTPR_ACT_v1_5> otpr_acts, SA.OTPR_PAC_v1_5 otpr_pac)
        {
            if (otpr_wagons == null || otpr_wagons.Count == 0) return null;

            List<CONS_WAGON> cons_wagons = new List<CONS_WAGON>();

            SA.OTPR_ACT_v1_5 wag_act;
            CONS_WAGON cons_wagon;
            foreach (SA.OTPR_WAGON_v1_5 otpr_wagon in otpr_wagons)
            {
                wag_act = null;
                if (otpr_acts != null)
                {
                    foreach (SA.OTPR_ACT_v1_5 act in otpr_acts)
                    {
                        // The first matching act wins, so a second act for the same wagon number
                        // is ignored.
                        if (IsWagonAct(act) &&
                            act.vagon_nom != null && act.vagon_nom == otpr_wagon.nomer)
                        {
                            wag_act = act;
                            break;
                        }
                    }                    
                }
                
                cons_wagon = Wagon2OTPRWagon(otpr_wagon, wag_act);
                cons_wagons.Add(cons_wagon);

            }
            if (otpr_pac != null && cons_wagons.Count > 0 && cons_wagons[0].CARGOS != null && cons_wagons[0].CARGOS.Count > 0)
                if (cons_wagons[0].CARGOS[0].places == null)
                    cons_wagons[0].CARGOS[0].places = otpr_pac.kol_pac;

            return cons_wagons;
        }

        /// <summary>
        /// Full wagon conversion: identity, weights, wagon kind, tool weight, removal act data,
        /// cargos, seals, reload and payments.
        /// </summary>
        private CONS_WAGON Wagon2OTPRWagon(SA.OTPR_WAGON_v1_5 otpr_wagon, SA.OTPR_ACT_v1_5 otpr_act)
        {
            CONS_WAGON cons_wagon = new CONS_WAGON();
            cons_wagon.wagon_num = otpr_wagon.nomer;
            cons_wagon.code_firm_owner = otpr_wagon.kod_firm_owner;
            cons_wagon.name_firm_owner = otpr_wagon.name_firm_owner;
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
            // The wagon kind code is translated through RodWagonDB rather than copied.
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

            // tool_weight is set only when the TOOLS block exists.
            if (otpr_wagon.TOOLS != null)
            {
                cons_wagon.tool_weight = otpr_wagon.TOOLS.ves_tools;
            }
            // для снятых вагонов - данные об акте
            if (otpr_act != null && cons_wagon.is_removed == "1")
            {
                // Only a removed wagon (is_removed "1") with a matched act gets the act's
                // document, date, station, railway and carrier data. cut_stn_rw also follows the
                // SMGS two-character rule.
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

            // отправки
            if (otpr_wagon.CARGOS != null && otpr_wagon.CARGOS.Count > 0)
            {
                // Each cargo is converted by LoadCargo with the wagon's negab_v as its oversize
                // value. Entries of the OTPR_COLLECT_V_v1_5 subtype also get density, level and
                // temperature.
                cons_wagon.CARGOS = new List<CONS_CARGO>();
                foreach (SA.OTPR_COLLECT_v1_5 collect in otpr_wagon.CARGOS)
                    cons_wagon.CARGOS.Add(LoadCargo(collect, otpr_wagon.negab_v));
            }
            // пломбы
            cons_wagon.SEALS = ConvertOtprZPUS2ConsZPUS(otpr_wagon.ZPUS);
            // перегрузы
            cons_wagon.RELOAD = OtprReload2Cons(otpr_wagon.PEREGR_V);
            // платежа
            cons_wagon.PAYMENTS = OtprWagonPays2ConsWagonPays(otpr_wagon.PAYS);

            return cons_wagon;
        }

        /// <summary>
        /// Maps wagon payments through PaysDB like the consignment payments and skips unknown code
        /// pairs. It forces currency "980" and takes no station or date. Returns null when nothing
        /// maps, even for a non-empty source list.
        /// </summary>
        private List<CONS_PAYMENT> OtprWagonPays2ConsWagonPays(List<SA.OTPR_PAY_V_v1_5> otpr_wagon_pays)
        {
            if (otpr_wagon_pays == null || otpr_wagon_pays.Count == 0)
                return null;
            List<CONS_PAYMENT> cons_pays = new List<CONS_PAYMENT>();
            CONS_PAYMENT payment;
            foreach (SA.OTPR_PAY_V_v1_5 otpr_pay in otpr_wagon_pays)
            {
                payment = PaysDB.OtprPay2ConsPay(otpr_pay.kod, otpr_pay.podkod);
                if (payment != null)
                {
                    payment.sum = OtprSum2ConsSum(otpr_pay.summa);
                    payment.currency = "980"; // Для констэнса всегда в гривне
                    payment.domain = "0"; // "В накладной или акте"
                    cons_pays.Add(payment);
                }
            }

            if (cons_pays.Count == 0)
                return null;
            return cons_pays;
        }

        /// <summary>
        /// A null source gives null; otherwise the counts, station, reload wagon number and weight
        /// are copied.
        /// </summary>
        private CONS_RELOAD OtprReload2Cons(SA.OTPR_PEREGR_v1_5 otpr_peregr)
        {
            if (otpr_peregr == null)
                return null;

            CONS_RELOAD cons_peregr = new CONS_RELOAD();
            cons_peregr.devices_count = otpr_peregr.kol_devices;
            cons_peregr.reload_pac_count = otpr_peregr.kol_pac;
            cons_peregr.packet_count = otpr_peregr.kol_packet;
            cons_peregr.stn = otpr_peregr.esr_per;
            cons_peregr.wagon_num = otpr_peregr.nom_pereg;
            cons_peregr.rw_weight = otpr_peregr.vesg;

            return cons_peregr;
        }

        /// <summary>
        /// Seal list overload for wagons. Each element goes through OtprZPU2ConsZPU, so a null
        /// element becomes a null entry; null or empty input gives null.
        /// </summary>
        private List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<SA.OTPR_ZPU_V_v1_5> otpr_zpu_list)
        {
            if (otpr_zpu_list == null || otpr_zpu_list.Count == 0)
                return null;

            List<CONS_SEAL> cons_seals = new List<CONS_SEAL>();
            foreach (SA.OTPR_ZPU_v1_5 otpr_zpu in otpr_zpu_list)
                cons_seals.Add(OtprZPU2ConsZPU(otpr_zpu));

            return cons_seals;
        }
        /// <summary>
        /// Seal list overload for containers, with the same behaviour as the wagon version.
        /// </summary>
        private List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<SA.OTPR_ZPU_K_v1_5> otpr_zpu_list)
        {
            if (otpr_zpu_list == null || otpr_zpu_list.Count == 0)
                return null;

            List<CONS_SEAL> cons_seals = new List<CONS_SEAL>();
            foreach (SA.OTPR_ZPU_v1_5 otpr_zpu in otpr_zpu_list)
                cons_seals.Add(OtprZPU2ConsZPU(otpr_zpu));

            return cons_seals;
        }
        /// <summary>
        /// Copies the seal id, station, check sign, owner and zd_kod; a null seal gives null.
        /// </summary>
        private CONS_SEAL OtprZPU2ConsZPU(SA.OTPR_ZPU_v1_5 otpr_zpu)
        {
            if (otpr_zpu == null)
                return null;
            CONS_SEAL cons_zpu = new CONS_SEAL();

            cons_zpu.zpu_id = otpr_zpu.zpu;
            cons_zpu.stn = otpr_zpu.esr_zpu;
            cons_zpu.check_sign = otpr_zpu.nom_zpu;
            cons_zpu.owner_zpu = otpr_zpu.sobst_zpu;
            cons_zpu.rw_smgs = otpr_zpu.zd_kod;

            return cons_zpu;
        }

        /// <summary>
        /// Null or empty input gives null; otherwise every container is converted in order.
        /// </summary>
        private List<CONS_CONTAINER> ContainersFromOTPRContainers(List<SA.OTPR_CONTAINER_v1_5> otpr_containers)
        {
            if (otpr_containers == null || otpr_containers.Count == 0) return null;

            List<CONS_CONTAINER> cons_containers = new List<CONS_CONTAINER>();

            foreach (SA.OTPR_CONTAINER_v1_5 container in otpr_containers)
            {
                cons_containers.Add(Containter2ConsContainer(container));
            }
            return cons_containers;
        }
        /// <summary>
        /// Copies the container fields, recodes ownership through GetConsContainerProperty, and
        /// converts cargos, seals and payments. Container cargos get a null oversize value.
        /// </summary>
        private CONS_CONTAINER Containter2ConsContainer(SA.OTPR_CONTAINER_v1_5 container)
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
                foreach (SA.OTPR_COLLECT_v1_5 collect in container.CARGOS)
                    cons_container.CARGOS.Add(LoadCargo(collect, null));
            }
            cons_container.SEALS = ConvertOtprZPUS2ConsZPUS(container.ZPUS);
            cons_container.PAYMENTS = OtprContainerPays2ConsContainerPays(container.PAYS);
            return cons_container;
        }

        /// <summary>
        /// Recodes the ownership flag: "1" becomes "2", "2" and "4" become "1", "3" and "5" become
        /// "0". Any other value, null included, passes through unchanged.
        /// </summary>
        private string GetConsContainerProperty(string pr_sobst, string prizn)
        {
            if (pr_sobst == "1")
                return "2";
            if (pr_sobst == "2")
                return "1";
            if (pr_sobst == "4")
                return "1";
            
            if (pr_sobst == "3" || 
                    pr_sobst == "5")
                return "0";

            return pr_sobst;
        }

        /// <summary>
        /// Uses the same PaysDB mapping as wagon payments, with currency forced to "980". When the
        /// source list is non-empty but no code pair maps, the result is an empty list rather than
        /// null.
        /// </summary>
        private List<CONS_PAYMENT> OtprContainerPays2ConsContainerPays(List<SA.OTPR_PAY_K_v1_5> otpr_cont_pays)
        {
            if (otpr_cont_pays == null || otpr_cont_pays.Count == 0)
                return null;

            List<CONS_PAYMENT> cons_pays = new List<CONS_PAYMENT>();

            CONS_PAYMENT cons_payment;
            foreach (SA.OTPR_PAY_K_v1_5 otpr_payment in otpr_cont_pays)
            {
                cons_payment = PaysDB.OtprPay2ConsPay(otpr_payment.kod, otpr_payment.podkod);
                if (cons_payment != null)
                {
                    cons_payment.sum = OtprSum2ConsSum(otpr_payment.summa);
                    cons_payment.currency = "980"; // Для констэнса всегда в гривне
                    cons_payment.domain = "0"; // "В накладной или акте"
                    cons_pays.Add(cons_payment);
                }
            }
            return cons_pays;
        }

        /// <summary>
        /// Creates one cargo from a collect entry. The oversize value comes from the caller because
        /// it belongs to the wagon; container callers pass null.
        /// </summary>
        private CONS_CARGO LoadCargo(SA.OTPR_COLLECT_v1_5 collect, string negab_v)
        {
            CONS_CARGO cargo = new CONS_CARGO();
            cargo.size_overage_cargo = negab_v;
            cargo.cg_id = collect.kod_etsng;
            cargo.cg_name = collect.name_etsng;
            cargo.gng_id = collect.kod_gng;
            cargo.gng_name = collect.name_gng;
            cargo.dang_cls = collect.danger;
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
            cargo.send_weight = collect.vesg;
            cargo.attached_card_sign = collect.pr_attached_card;
            cargo.danger_code = collect.danger_kod;
            cargo.danger_text = collect.danger_text;
            cargo.devices_count = collect.kol_devices;
            cargo.packet_sign = collect.pr_packet;
            // Density, tank level and temperature are copied only for the OTPR_COLLECT_V_v1_5
            // subtype; for other cargo they stay unset.
            if (collect is SA.OTPR_COLLECT_V_v1_5)
            {
                cargo.density = collect.density;
                cargo.tank_level = collect.tank_level;
                cargo.temperature = collect.temp;
            }
            return cargo;
        }

        /// <summary>
        /// Null or empty input gives null; otherwise nom_sht becomes cod and info_sht becomes info.
        /// </summary>
        private List<CONS_SHTEMPEL> OtprShtempels2Cons(List<SA.OTPR_SHTEMPEL_v1_5> otpr_shtempels)
        {
            if (otpr_shtempels == null || otpr_shtempels.Count == 0) return null;

            List<CONS_SHTEMPEL> cons_shtempels = new List<CONS_SHTEMPEL>();

            CONS_SHTEMPEL cons_shtempel;
            foreach (SA.OTPR_SHTEMPEL_v1_5 otpr_shtempel in otpr_shtempels)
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
        /// Copies the text block into header fields and into CARGO_INFO, creating CARGO_INFO if it
        /// is null. A null text block changes nothing.
        /// </summary>
        private void OtprText2Cons(SA.OTPR_TEXT_v1_5 otpr_text, CONSIGNMENT cons)
        {
            if (otpr_text == null)
                return;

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
            CONS_CARGO_INFO cPar = cons.CARGO_INFO;
            if (cPar == null)
                cPar = cons.CARGO_INFO = new CONS_CARGO_INFO();
            cPar.sender_note = otpr_text.sender_note;
            cPar.signs = otpr_text.sing;
            cPar.rw_mark = otpr_text.rw_mark;
            cPar.nums = otpr_text.nom_gr;
            cPar.cg_info = otpr_text.name_gr;
            cPar.marks = otpr_text.marks_gr;
            cPar.mount_chapter = otpr_text.mount_chapter;
            cPar.mount_para = otpr_text.mount_para;
            cPar.loader_position = otpr_text.loader_position;
            cPar.loader_fio = otpr_text.loader_fio;
            cPar.outside_payer_code = otpr_text.outside_payer_code;
            cPar.outside_payer_name = otpr_text.outside_payer_name;
            // A name_tov value becomes the last name of the direction "0" cashier. An existing
            // cashier for that direction is reused; otherwise one is created and appended, with
            // CASHIERS created if needed.
            if (otpr_text.name_tov != null)
            {
                CONS_CASHIER cashier = cons.GetCashier("0");
                if (cashier == null)
                {
                    cashier = new CONS_CASHIER();
                    if (cons.CASHIERS == null)
                        cons.CASHIERS = new List<CONS_CASHIER>();
                    cons.CASHIERS.Add(cashier);
                }
                cashier.direction = "0";
                cashier.last_name = otpr_text.name_tov;
            }
        }

        /// <summary>
        /// Builds the recipient's address, passport and warrant data from header fields, plus the
        /// representative name of the first recipient-type client. Returns null when IsEmpty
        /// reports nothing set.
        /// </summary>
        private CONS_CARGO_RECIPIENT Otpr2CargoRecipient(SA.OTPR_v1_5 otpr)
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
            SA.OTPR_CLIENT_v1_5 receiver = GetClient(otpr, SA.OTPR_CLIENT_TYPE.RECEPIENT);
            if (receiver != null)
                cargo_recipient.name = receiver.representative_pib;

            if (cargo_recipient.IsEmpty())
                return null;

            return cargo_recipient;
        }

        /// <summary>
        /// Returns the first client whose type string equals the numeric code of the requested
        /// type, or null when CLIENTS is null or nothing matches.
        /// </summary>
        private SA.OTPR_CLIENT_v1_5 GetClient(SA.OTPR_v1_5 otpr, SA.OTPR_CLIENT_TYPE type)
        {
            if (otpr.CLIENTS == null) return null;

            foreach (SA.OTPR_CLIENT_v1_5 client in otpr.CLIENTS)
                if (client.type == ((int)type).ToString())
                    return client;

            return null;
        }
        /// <summary>
        /// A null or empty CIM block gives null; otherwise every field is copied under the same
        /// name.
        /// </summary>
        private CONS_CIM_INFO OtprCimInfo2Cons(SA.OTPR_CIM_INFO_v1_5 otpr_cim_info)
        {
            if (otpr_cim_info == null || otpr_cim_info.IsEmpty())
                return null;

            CONS_CIM_INFO cim = new CONS_CIM_INFO();
            cim.arr_agent_code_1 = otpr_cim_info.arr_agent_code_1;
            cim.arr_agent_code_2 = otpr_cim_info.arr_agent_code_2;
            cim.arr_agent_code_3 = otpr_cim_info.arr_agent_code_3;
            cim.arr_agent_code_4 = otpr_cim_info.arr_agent_code_4;
            cim.custom_stn_code = otpr_cim_info.custom_stn_code;
            cim.custom_stn_name = otpr_cim_info.custom_stn_name;
            cim.custom_stn_name_de = otpr_cim_info.custom_stn_name_de;
            cim.cuv = otpr_cim_info.cuv;
            cim.dep_agent_code_1 = otpr_cim_info.dep_agent_code_1;
            cim.dep_agent_code_2 = otpr_cim_info.dep_agent_code_2;
            cim.dep_agent_code_3 = otpr_cim_info.dep_agent_code_3;
            cim.dep_agent_code_4 = otpr_cim_info.dep_agent_code_4;
            cim.extraordinarily = otpr_cim_info.extraordinarily;
            cim.fr_fracht_max = otpr_cim_info.fr_fracht_max;
            cim.fr_fracht_sum = otpr_cim_info.fr_fracht_sum;
            cim.incoterms_code = otpr_cim_info.incoterms_code;
            cim.incoterms_station = otpr_cim_info.incoterms_station;
            cim.interest_currency = otpr_cim_info.interest_currency;
            cim.interest_value = otpr_cim_info.interest_value;
            cim.nonexpert_system = otpr_cim_info.nonexpert_system;
            cim.others_agents = otpr_cim_info.others_agents;
            cim.payment = otpr_cim_info.payment;
            cim.payment_bill_date = otpr_cim_info.payment_bill_date;
            cim.payment_bill_num = otpr_cim_info.payment_bill_num;
            cim.payment_currency = otpr_cim_info.payment_currency;
            cim.place_date_from = otpr_cim_info.place_date_from;
            cim.place_from = otpr_cim_info.place_from;
            cim.place_name_from = otpr_cim_info.place_name_from;
            cim.place_name_from_de = otpr_cim_info.place_name_from_de;
            cim.place_name_to = otpr_cim_info.place_name_to;
            cim.place_rw_from = otpr_cim_info.place_rw_from;
            cim.place_to = otpr_cim_info.place_to;
            cim.place_transhipment_name = otpr_cim_info.place_transhipment_name;
            cim.place_transhipment_name_de = otpr_cim_info.place_transhipment_name_de;
            cim.place_transhipment_rw = otpr_cim_info.place_transhipment_rw;
            cim.place_transhipment_stn = otpr_cim_info.place_transhipment_stn;
            cim.primary_agent = otpr_cim_info.primary_agent;
            cim.responsible_person = otpr_cim_info.responsible_person;
            cim.route_info = otpr_cim_info.route_info;
            cim.sender_note = otpr_cim_info.sender_note;
            return cim;
        }
        #endregion

        /// <summary>
        /// Returns the last two characters, so "0025" gives "25". Null stays null, and strings of
        /// up to two characters are returned as they are.
        /// </summary>
        private string GetTwoLastChars(string s)
        {
            if (s == null) return null;
            if (s.Length <= 2)
                return s;
            return s.Substring(s.Length - 2, 2);
        }

    }   // class QualeNixDoc2Consignment_v1_5
}
