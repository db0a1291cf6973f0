/*
 * Converts one OTPR_v1_6 shipping document into a CONSIGNMENT object. ConvertOtpr2Cons drives the
 * work: it copies the flat header fields, hands each nested part (routes, text, acts, carriers,
 * clients, payers, wagons, containers, seals, CIM data and more) to a private helper that builds
 * the matching CONS_* object or list, and then derives category, transport type and mounting
 * station from the assembled result. A boolean field is set at the start of each conversion from
 * the document kind. The route, joint and wagon helpers read it to decide whether railway codes
 * are replaced by the last two characters of the zd_* codes. Most list helpers return null rather
 * than an empty list, and amounts given in minor units become decimal strings by putting a point
 * before the last two digits.
 */
using System;
using System.Collections.Generic;
using LordaLia.CryptoLib2.Alrero.Canonicals;
using LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    /// <summary>
    /// Holds the ItIsSmgs2015 flag between ConvertOtpr2Cons and its helpers, so each helper sees
    /// the flag of the document most recently passed to ConvertOtpr2Cons on the same instance;
    /// concurrent conversions on one instance would share it.
    /// </summary>
    class QualeNixDoc2Consignment_v1_6
    {
        //---------------------------------------------------------------------
        private Boolean m_smgs2015;

        //---------------------------------------------------------------------
        private Boolean ItIsSmgs2015 
        {
            // Read by FromOtprRoute, CreateJointFromOtprJoint, OtprRoute2ConsRoute,
            // Wagon2ConsWagon and Wagon2OTPRWagon to choose whether rw_* fields are overwritten
            // from the two-character tail of the matching zd_* code.
            get { return m_smgs2015; }
            set { m_smgs2015 = value; }
        }

        /// <summary>
        /// Convertation form OTPR_v1_6 Canonical to CONSIGNMENT
        /// </summary>
        /// <param name="otpr"></param>
        /// <returns></returns>
        internal CONSIGNMENT ConvertOtpr2Cons(OTPR_v1_6 otpr)
        {
            //declare 2015-1 smgs
            ItIsSmgs2015 = otpr.kod_doc != null && otpr.kod_doc == "94";

            // The flag must already hold its value here because the route, joint and wagon helpers
            // called below read it; kod_doc equal to "94" sets it, and any other value, null
            // included, clears it.
            CONSIGNMENT cons = new CONSIGNMENT();
            //start

            cons.set_time = otpr.date_otpr;
            // Header fields are copied one to one with no conversion; a null in the source stays
            // null in the consignment.
            cons.arrival_time = otpr.date_pr;
            cons.arrival_book = otpr.nom_book_pr;
            cons.delivery_time = otpr.srok_end;
            cons.message_time = otpr.date_grpol;
            cons.credit_time = otpr.date_vid;
            cons.finish_time = otpr.date_finish;
            cons.num = otpr.nom_doc;
            cons.seria = otpr.ser_doc;

            // The original document's series and number go to num_old and seria_old here, but
            // OtprRoute2ConsRoute runs later and overwrites both when a route carries
            // PEREADR_INFO, so the redirect data wins.
            if (otpr.OTPRDP != null)
            {
                cons.num_old = otpr.OTPRDP.nom_osn_doc;
                cons.seria_old = otpr.OTPRDP.ser_osn_doc;
            }

            cons.docset_id = otpr.kod_doc;
            cons.doc_lang = otpr.doc_lang;
            cons.locom = otpr.pr_locom;
            // Speed codes are translated by a static helper of Consignment2QualeNixDoc_v1_9
            // instead of being copied.
            cons.speed = Consignment2QualeNixDoc_v1_9.OTPRSpeed2ConsingnmentSpeed(otpr.speed);
            cons.plan_num = otpr.nom_plan;
            cons.plan_date = otpr.date_plan;
            cons.trans_kind = otpr.rab_esr;
            cons.arrival_trans_kind = otpr.rab_esr_pr;
            cons.route_num = otpr.nom_marsh_grot;

            CONSIGNMENT.Category? cat = DetectCategory(otpr);
            // A detected category is stored as the enum's underlying integer written as text; when
            // DetectCategory finds none the field stays null.
            cons.category = cat.HasValue ? ((int)cat.Value).ToString() : null;
            
            //third layer

            cons.kod_marsh_grot = otpr.kod_marsh_grot;
            cons.esr_rz_marsh_grot = otpr.esr_rz_marsh_grot;


            // Copied as given; not interpreted anywhere in this class.
            cons.use_sender_warrant = otpr.use_sender_warrant;

            // The four customs declaration fields map straight across under new names.
            cons.vmd_customs_num = otpr.vmd_nom_custom;
            cons.vmd_num = otpr.vmd_nom_declar;
            cons.vmd_year = otpr.vmd_year_declar;
            cons.customs_reg_date = otpr.vmd_date_declar;

            // Each of the two header amounts becomes a CONS_PAYMENT with code "556" and currency
            // "980": sum_deliv as an arrival payment, osum as a departure payment. Div100 turns
            // minor units into a decimal string, e.g. "12345" becomes "123.45". The list is
            // created lazily, so PAYMENTS stays null when both amounts are absent.
            if (otpr.sum_deliv != null)
            {
                if (cons.PAYMENTS == null)
                {
                    cons.PAYMENTS = new System.Collections.Generic.List<CONS_PAYMENT>();
                }

                cons.PAYMENTS.Add(new CONS_PAYMENT(
                    "556",
                    CONS_PAYMENT.DIRECTION.ARRIVAL,
                    Div100(otpr.sum_deliv),
                    "980"
                ));
            }
            // The departure payment added here is the one OtprPayments2Cons later finds by code
            // "556" and DEPARTURE direction and whose sum it may overwrite.
            if (otpr.osum != null)
            {
                if (cons.PAYMENTS == null)
                {
                    cons.PAYMENTS = new System.Collections.Generic.List<CONS_PAYMENT>();
                }

                cons.PAYMENTS.Add(new CONS_PAYMENT(
                    "556",
                    CONS_PAYMENT.DIRECTION.DEPARTURE,
                    Div100(otpr.osum),
                    "980"
                ));
            }

            // CARGO_INFO is always created first so OtprText2Cons and the PAC weights can write
            // into it; an object that ends up empty is dropped again further down.
            cons.CARGO_INFO = new CONS_CARGO_INFO();
            cons.CARGO_INFO.guard = otpr.pr_vohr;
            cons.CARGO_INFO.freeze = otpr.freeze;
            cons.CARGO_INFO.loader = otpr.loader;
            cons.CARGO_INFO.method = otpr.metod;
            cons.CARGO_INFO.measure_equip_num = otpr.measure_equip_num;
            cons.CARGO_INFO.country_from = otpr.country_otpr;
            cons.CARGO_INFO.country_to = otpr.country_nazn;

            // Packing weights are taken only when a PAC block exists; otherwise the two place
            // weights keep their defaults.
            if (otpr.PAC != null)
            {
                cons.CARGO_INFO.place_brutto = otpr.PAC.weight_place_br;
                cons.CARGO_INFO.place_netto = otpr.PAC.weight_place_net;
            }

            //devisions
            cons = OtprRoute2ConsRoute(otpr, cons);//too big functions
            // Writes into the CARGO_INFO created above and may add a departure cashier; a null
            // TEXT block leaves everything untouched.
            OtprText2Cons(otpr.TEXT, cons);//OTPRTEXT TO CONSIGNMENT
            // Only fills the three *_before_recons fields when REISSUE_INFO is present.
            ReissueInfo2Cons(otpr.REISSUE_INFO, ref cons);
            // Wagon acts are filtered out here; WagonsFromOTPRWagons later attaches them to the
            // matching wagon.
            cons.ACTS = FromOtprActs(otpr.ACTS);
            cons.CARRIERS = FromOtprCarriers(otpr.CARRIERS);
            // PAY_INFO has to exist before OtprPayments2Cons runs, because that method reads
            // PAY_INFO.pay_type to choose a money type; it is only nulled further down after all
            // payers are processed.
            cons.PAY_INFO = Otpr2ConsPayInfo(otpr);
            // Fills SENDER and RECIPIENT directly through out parameters; both become null when
            // CLIENTS is null.
            ConvertClients(otpr.CLIENTS, out cons.SENDER, out cons.RECIPIENT);
            cons.PAYERS = ConvertPayers(otpr.PAYERS);
            // Adds per-payer charges to the payments created above and may rewrite the sum of the
            // "556" departure payment.
            cons = OtprPayments2Cons(otpr.PAYERS, cons);
            cons.FRONTIER_MARKS = FromOtprFrontier_marks(otpr.FRONTIER_MARKS);
            cons.PASS_MARKS = FromOtprPass_marks(otpr.PASS_MARKS);
            cons.PROLONGATIONS = FromOtprProlongations(otpr.PROLONGATIONS);
            cons.RW_STATMENTS = OtprRWStatments2Cons(otpr.RW_STATMENTS);
            cons.SENDER_DOCS = OtprSenderDocs2Cons(otpr.SENDER_DOCS);
            cons.SENDER_STATEMENTS = OtprSenderStatments2Cons(otpr.SENDER_STATMENTS);
            // Acts and PAC travel with the wagons so wagon acts can be matched by wagon number and
            // the PAC package count can fill the first cargo.
            cons.WAGONS = WagonsFromOTPRWagons(otpr.WAGONS, otpr.ACTS, otpr.PAC);
            cons.CONTAINERS = ContainersFromOTPRContainers(otpr.CONTAINERS);
            cons.SPECIAL_CONDS = OtprSpecialCond2Cons(otpr.SPEC_CONDS);
            cons.COMMERCIAL_CONDITIONS = OtprCommercialCond2Cons(otpr.COMMERCIAL_CONDITIONS);
            cons.SHTEMPELS = OtprShtempels2Cons(otpr.SHTEMPELS);
            cons.CIM_INFO = OtprCimInfo2Cons(otpr.CIM_INFO);
            //new
            cons.CARGO_RECIPIENT = Otpr2CargoRecipient(otpr);
            cons.REFUSE_EPD = Otpr2RefuseEPD(otpr.REFUSE_EPD);
            //-----------------------------------------------

            if (cons.PAY_INFO.IsEmpty())
            {
                // Emptiness is checked only after every helper that can write into PAY_INFO has
                // run; an object holding nothing is replaced by null.
                cons.PAY_INFO = null;
            }

            if (cons.CARGO_INFO.IsEmpty())
            {
                // Dropping an empty CARGO_INFO here means DetectTransType below sees null and
                // skips the country comparison, falling back to the inner type.
                cons.CARGO_INFO = null;
            }


            // The transport type is worked out from the finished routes and cargo info, stored
            // like the category as the enum's integer in text, or null.
            CONSIGNMENT.TransType? tt = DetectTransType(cons);
            cons.trans_type = tt.HasValue ? ((int)tt.Value).ToString() : null;
            
            // Depends on the CURRENT_ROUTE mark set in OtprRoute2ConsRoute.
            cons.stn_mount = DetectStnMount(cons);


            return cons;
        }
        //---------------------------------------------------------------------
        private void ReissueInfo2Cons(OTPR_REISSUE_v1_6 reissue_info, ref CONSIGNMENT cons)
        {
            // A missing reissue block leaves the consignment unchanged.
            if (reissue_info == null)
            {
                return;
            }

            // Copies the series, number and dispatch date the document had before reissue; no
            // other consignment field is touched.
            cons.ser_before_recons = reissue_info.doc_seria;
            cons.num_before_recons = reissue_info.doc_num;
            cons.set_time_before_recons = reissue_info.date_otpr;
        }
        //---------------------------------------------------------------------
        private CONS_REFUSE_EPD Otpr2RefuseEPD(OTPR_REFUSE_EPD_v1_6 otpr_refuse_epd)
        {
            // No refusal data gives REFUSE_EPD null instead of an empty object.
            if (otpr_refuse_epd == null)
            {
                return null;
            }

            CONS_REFUSE_EPD cons_refuse_epd = new CONS_REFUSE_EPD();
            
            cons_refuse_epd.act_date = otpr_refuse_epd.act_date;
            cons_refuse_epd.act_num = otpr_refuse_epd.act_nom;
            cons_refuse_epd.esr = otpr_refuse_epd.esr;
            // The source pib value lands in fio; the other fields keep their meaning under English
            // names.
            cons_refuse_epd.fio = otpr_refuse_epd.pib;
            cons_refuse_epd.info = otpr_refuse_epd.info;
            cons_refuse_epd.rang = otpr_refuse_epd.rang;

            return cons_refuse_epd;
        }
        //---------------------------------------------------------------------
        private List<CONS_ACT> FromOtprActs(List<OTPR_ACT_v1_6> otpr_acts)
        {
            // Returns null both for null input and when no act survives the filter, because the
            // result list is only created when the first act is added.
            if (otpr_acts == null)
            {
                return null;
            }

            List<CONS_ACT> cons_acts = null;
            CONS_ACT cons_act;

            foreach (OTPR_ACT_v1_6 otpr in otpr_acts)
            {
                // IsWagonAct is the same test WagonsFromOTPRWagons uses, so each act ends up
                // either in ACTS or on a wagon, never in both.
                if (IsWagonAct(otpr))//2013
                {
                    continue;
                }

                cons_act = OtprAct2ConsAct(otpr);
                
                if (cons_acts == null)
                {
                    cons_acts = new List<CONS_ACT>();
                }
                cons_acts.Add(cons_act);
            }

            return cons_acts;
        }
        //---------------------------------------------------------------------
        private CONS_ACT OtprAct2ConsAct(OTPR_ACT_v1_6 otpr_act)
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

            //Преобразование типов
            if (otpr_act.type != null)
            {
                // The raw type was copied above; this switch only rewrites the two textual types,
                // "common" to "0" and "commercial" to "1", and any other value passes through
                // unchanged.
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

        //---------------------------------------------------------------------
        private System.Collections.Generic.List<CONS_CARRIER> FromOtprCarriers(System.Collections.Generic.List<OTPR_CARRIER_v1_6> otpr_carriers)
        {
            // Carriers are mapped one by one; the list is built lazily, so an empty input list
            // also yields null.
            if (otpr_carriers == null)
            {
                return null;
            }

            System.Collections.Generic.List<CONS_CARRIER> cons_carriers = null;
            CONS_CARRIER cons_carrier;

            foreach (OTPR_CARRIER_v1_6 otpr_carrier in otpr_carriers)
            {
                cons_carrier = OtprCarrier2ConsCarrier(otpr_carrier);
                
                if (cons_carriers == null)
                {
                    cons_carriers = new System.Collections.Generic.List<CONS_CARRIER>();
                }
                cons_carriers.Add(cons_carrier);
            }

            return cons_carriers;
        }
        //---------------------------------------------------------------------
        private CONS_CARRIER OtprCarrier2ConsCarrier(OTPR_CARRIER_v1_6 otpr_carrier)
        {
            CONS_CARRIER cons_carrier = new CONS_CARRIER();
            cons_carrier.esr_in = otpr_carrier.esr_in;
            cons_carrier.esr_name_in = otpr_carrier.esr_name_in;
            cons_carrier.esr_name_out = otpr_carrier.esr_name_out;
            cons_carrier.esr_out = otpr_carrier.esr_out;
            cons_carrier.code = otpr_carrier.kod;
            cons_carrier.name = otpr_carrier.name;
            cons_carrier.sector_num = otpr_carrier.sector_num;
            // The zd_kod_in and zd_kod_out codes go to the rw_smgs fields as they are; unlike
            // routes and wagons, no two-character tail is applied here whatever the flag says.
            cons_carrier.rw_smgs_in = otpr_carrier.zd_kod_in;
            cons_carrier.rw_smgs_out = otpr_carrier.zd_kod_out;
            return cons_carrier;
        }
        //---------------------------------------------------------------------
        private List<CONS_FRONTIER_MARK> FromOtprFrontier_marks(List<OTPR_FRONTIER_MARK_v1_6> otpr_frontier_marks)
        {
            // Same lazy pattern as the carriers: null or empty input gives null, otherwise one
            // frontier mark per source item in source order.
            if (otpr_frontier_marks == null)
            {
                return null;
            }

            List<CONS_FRONTIER_MARK> cons_frontier_marks = null;
            CONS_FRONTIER_MARK cons_frontier_mark;

            foreach (OTPR_FRONTIER_MARK_v1_6 otpr_frontier_mark in otpr_frontier_marks)
            {
                cons_frontier_mark = OtprFrontier_mark2ConsFrontier_mark(otpr_frontier_mark);
                
                if (cons_frontier_marks == null)
                {
                    cons_frontier_marks = new List<CONS_FRONTIER_MARK>();
                }
                cons_frontier_marks.Add(cons_frontier_mark);
            }

            return cons_frontier_marks;
        }
        //---------------------------------------------------------------------
        private CONS_FRONTIER_MARK OtprFrontier_mark2ConsFrontier_mark(OTPR_FRONTIER_MARK_v1_6 otpr_frontier_mark)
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
        //---------------------------------------------------------------------
        private List<CONS_PASS_MARK> FromOtprPass_marks(List<OTPR_PASS_MARK_v1_6> otpr_pass_marks)
        {
            // Same lazy pattern: null or empty input gives null, otherwise one pass mark per
            // source item.
            if (otpr_pass_marks == null)
            {
                return null;
            }

            List<CONS_PASS_MARK> cons_pass_marks = null;
            CONS_PASS_MARK cons_pass_mark;

            foreach (OTPR_PASS_MARK_v1_6 otpr_pass_mark in otpr_pass_marks)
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
        //---------------------------------------------------------------------
        private CONS_PASS_MARK OtprPass_mark2ConsPass_mark(OTPR_PASS_MARK_v1_6 otpr_pass_mark)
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
        //---------------------------------------------------------------------
        private List<CONS_PROLONGATION> FromOtprProlongations(List<OTPR_PROLONGATION_v1_6> otpr_prolongations)
        {
            // Same lazy pattern: null or empty input gives null, otherwise one prolongation per
            // source item.
            if (otpr_prolongations == null)
            {
                return null;
            }

            List<CONS_PROLONGATION> cons_prolongations = null;
            CONS_PROLONGATION cons_prolongation;

            foreach (OTPR_PROLONGATION_v1_6 otpr_prolongation in otpr_prolongations)
            {
                cons_prolongation = OtprProlongation2ConsProlongation(otpr_prolongation);
                
                if (cons_prolongations == null)
                {
                    cons_prolongations = new List<CONS_PROLONGATION>();
                }
                cons_prolongations.Add(cons_prolongation);
            }

            return cons_prolongations;
        }
        //---------------------------------------------------------------------
        private CONS_PROLONGATION OtprProlongation2ConsProlongation(OTPR_PROLONGATION_v1_6 otpr_prolongation)
        {
            CONS_PROLONGATION cons_prolongation = new CONS_PROLONGATION();
            cons_prolongation.carrier_code = otpr_prolongation.carrier_kod;
            cons_prolongation.carrier_name = otpr_prolongation.carrier_name;
            // The delay start and end dates become the from and to dates of the prolongation.
            cons_prolongation.date_from = otpr_prolongation.date_start_delay;
            cons_prolongation.date_to = otpr_prolongation.date_end_delay;
            cons_prolongation.esr = otpr_prolongation.esr;
            cons_prolongation.esr_name = otpr_prolongation.esr_name;
            // The source reason is stored in the code field.
            cons_prolongation.code = otpr_prolongation.reason;
            cons_prolongation.rw_smgs = otpr_prolongation.zd_kod;
            return cons_prolongation;
        }
        //---------------------------------------------------------------------
        private String DetectStnMount(CONSIGNMENT cons)
        {
            // Looks up the route OtprRoute2ConsRoute marked CURRENT_ROUTE and returns its
            // departure station, or null when no route carries that mark.
            CONS_FROM_TO curr_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);

            if (curr_route == null)
            {
                return null;
            }

            return curr_route.stn_from;
        }

        //---------------------------------------------------------------------
        private CONSIGNMENT OtprPayments2Cons(List<OTPR_PL_v1_6> otpr_payers, CONSIGNMENT cons)
        {
            // A document without payers leaves the consignment as it is.
            if (otpr_payers == null)
            {
                return cons;
            }

            foreach (OTPR_PL_v1_6 payer in otpr_payers)
            {
                // Payers without charges are skipped; they are still listed in PAYERS by
                // ConvertPayers.
                if (payer.PAYS == null)
                {
                    continue;
                }

                CONS_PAYMENT cons_payemnt = null;


                // For each payer, finds the first departure payment with code "556", which the
                // header step creates from osum; if none exists, the sum override further down
                // does nothing.
                if (cons.PAYMENTS != null)
                {
                    foreach (CONS_PAYMENT available_cons_payemnt in cons.PAYMENTS)
                    {
                        if (available_cons_payemnt.code == "556" && available_cons_payemnt.direction != null && available_cons_payemnt.direction == ((int)CONS_PAYMENT.DIRECTION.DEPARTURE).ToString())
                        {
                            cons_payemnt = available_cons_payemnt;
                            break;
                        }
                    }
                }
                
                

                 foreach (OTPR_PAY_v1_6 otpr_pay in payer.PAYS)
                 {
                     // PaysDB maps the source code and subcode to a ready CONS_PAYMENT; a null
                     // result means no mapping, and that charge is dropped.
                     CONS_PAYMENT pay = PaysDB.OtprPay2ConsPay(otpr_pay.kod, otpr_pay.podkod);
                     
                     if(pay == null)//it can be exception or have text-field or "2013"
                     {
                         continue;
                     }
                        
                     // Amounts arrive in minor units, e.g. summa "2550" becomes "25.50"; currency,
                     // station and date are taken from the charge itself.
                     pay.sum = OtprSum2ConsSum(otpr_pay.summa);
                     pay.currency = otpr_pay.currency;
                     pay.stn = otpr_pay.stn;
                     pay.date = otpr_pay.date;
                     pay.domain = "0";
                        

                     // A mapping that comes back with hand_mode set gets its money type from the
                     // document pay type: the two cash pay types give CASH, anything else gives
                     // ACCOUNT. Without PAY_INFO the money type keeps whatever PaysDB set, and
                     // hand_mode is then reset to "0" either way.
                     if(pay.hand_mode != null)
                     {
                         if( cons.PAY_INFO != null )
                         {
                             pay.money_type = cons.PAY_INFO.pay_type == ((int)CONS_PAY_INFO.PAY_TYPE.CASH_ARRIVE).ToString() || cons.PAY_INFO.pay_type == ((int)CONS_PAY_INFO.PAY_TYPE.CASH_DEPART).ToString() ? ((int)CONS_PAYMENT.MONEY_TYPE.CASH).ToString() : ((int)CONS_PAYMENT.MONEY_TYPE.ACCOUNT).ToString();
                         }

                         pay.hand_mode = "0";
                     }


                     // A "555" departure charge copies its converted sum into the "556" departure
                     // payment found above, e.g. summa "50000" makes that payment's sum "500.00";
                     // the "555" charge is still added as its own payment.
                     if(pay.code == "555" && pay.direction == ((int)CONS_PAYMENT.DIRECTION.DEPARTURE).ToString() && cons_payemnt != null)
                     {
                         cons_payemnt.sum = pay.sum;
                     }


                     // A charge with a document number is always booked as CASH, overriding the
                     // hand_mode choice above, and gets a GU57 record repeating its code,
                     // direction, number, series and converted sum.
                     if(otpr_pay.nom_doc != null)//Создание вспомогательного документа
                     {
                         pay.money_type = ((int)CONS_PAYMENT.MONEY_TYPE.CASH).ToString();
                         
                         CONS_GU57 cons_gu57 = new CONS_GU57();
                         cons_gu57.code = pay.code;
                         cons_gu57.direction = pay.direction;
                         cons_gu57.num = otpr_pay.nom_doc;
                         cons_gu57.series = otpr_pay.ser_doc;
                         cons_gu57.sum = OtprSum2ConsSum(otpr_pay.summa);

                         cons.AddGU57(cons_gu57);
                     }

                     // Every mapped charge is added, whether or not it produced a GU57 record.
                     cons.AddPayment(pay);
                 }
            }

            return cons;
        }
        //---------------------------------------------------------------------
        public static String OtprSum2ConsSum(String otpr_sum)
        {
            // Null stays null, so a missing amount does not become "0.00".
            if (otpr_sum == null)
            {
                return null;
            }

            // An empty string comes back empty here, whereas Div100 turns it into null.
            if (otpr_sum.Length == 0)
            {
                return "";
            }

            // One digit is padded to two decimals, e.g. "7" becomes "0.07".
            if (otpr_sum.Length == 1)
            {
                return "0.0" + otpr_sum;
            }

            // Two digits are all decimals, e.g. "42" becomes "0.42".
            if (otpr_sum.Length == 2)
            {
                return "0." + otpr_sum;
            }

            // Longer strings get a point before the last two characters, e.g. "12345" becomes
            // "123.45"; the characters are not checked to be digits.
            String s = otpr_sum.Substring(0, otpr_sum.Length - 2) + "." + otpr_sum.Substring(otpr_sum.Length - 2, 2);

            return s;
        }
        //---------------------------------------------------------------------
        private CONS_PAY_INFO Otpr2ConsPayInfo(OTPR_v1_6 otpr)
        {
            // Always returns an object, even when nothing is filled; ConvertOtpr2Cons nulls it
            // afterwards through IsEmpty.
            CONS_PAY_INFO payInfo = new CONS_PAY_INFO();
            payInfo.pay_type = otpr.type_pay;
            payInfo.distance = otpr.distance_way;
	            
            // distance is always copied; the same value also goes to hand_distance only when
            // pr_distance is "1".
            if(otpr.pr_distance == "1")
            {
                payInfo.hand_distance = otpr.distance_way;
            }

            // The same schema list is read twice, once for automatic and once for manual entries,
            // each joined into a comma-separated string.
            payInfo.carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, false);
            payInfo.hand_carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, true);


            // An empty manual schema string becomes null, while the automatic one keeps "" when
            // schemas exist but none are automatic.
            if (payInfo.hand_carry_sch != null && payInfo.hand_carry_sch.Length == 0)
            {
                payInfo.hand_carry_sch = null;
            }

            // The route with the highest numeric index is treated as the last one, and only its
            // PEREADR_INFO supplies the old pay type.
            OTPR_ROUTE_v1_6 last_route = GetLastRoute(otpr.ROUTE);

            if (last_route != null && last_route.PEREADR_INFO != null)
            {
                payInfo.pay_type_old = last_route.PEREADR_INFO.type_pay_old;
            }

            if (otpr.TEXT != null)
            {
                payInfo.calc_reason = otpr.TEXT.calc_reason;
            }

	        if(otpr.TAKS != null)
	        {
                // Each tariff entry fills at most one target, checked in this order: automatic or
                // manual exception tariff, then the up-down coefficient type in automatic or
                // manual mode, then a plain automatic or manual coefficient. Entries matching none
                // are ignored, and a later entry overwrites an earlier one aimed at the same
                // target.
                foreach (OTPR_TAKS_v1_6 taks in otpr.TAKS)
                {
	                if(taks.iskl_mode == ((int)OTPR_TAKS_v1_6.ISKL_MODE.AUTOMATIC).ToString())
	                {
		                payInfo.tariff_code = taks.iskl_tar;
	                }
	                else if (taks.iskl_mode == ((int)OTPR_TAKS_v1_6.ISKL_MODE.MANUAL).ToString())
	                {
		                payInfo.hand_tariff_code = taks.iskl_tar;
	                }
	                else if (taks.coeff_type == ((int)OTPR_TAKS_v1_6.COEFF_TYPE.COEFF_TYPE3_UP_DOWN).ToString())
	                {
		                if(taks.coeff_mode == ((int)OTPR_TAKS_v1_6.COEFF_MODE.AUTOMATIC).ToString())
		                {
			                payInfo.coeff_hilo = taks.coeff_value;
		                }
		                else if (taks.coeff_mode == ((int)OTPR_TAKS_v1_6.COEFF_MODE.MANUAL).ToString())
		                {
			                payInfo.hand_coeff_hilo = taks.coeff_value;
		                }
	                }
	                else if (taks.coeff_mode == ((int)OTPR_TAKS_v1_6.COEFF_MODE.AUTOMATIC).ToString())
	                {
		                payInfo.coeff = taks.coeff_value;
	                }
	                else if (taks.coeff_mode == ((int)OTPR_TAKS_v1_6.COEFF_MODE.MANUAL).ToString())
	                {
		                payInfo.hand_coeff = taks.coeff_value;
	                }
                }
	        }

            return payInfo;
        }
        //---------------------------------------------------------------------
        private OTPR_ROUTE_v1_6 GetLastRoute(List<OTPR_ROUTE_v1_6> routes)
	    {
		    // No routes means no last route.
		    if(routes == null)
		    {
			    return null;
		    }
		    
		    // Starting below every valid index lets a route with index 0 be chosen.
		    int max_index = -1;
		    OTPR_ROUTE_v1_6 route = null;
		    foreach(OTPR_ROUTE_v1_6 r in routes)
		    {
			    int r_index = -1;

			    try
			    {
				    // An index that cannot be converted leaves r_index at -1; since the comparison
				    // below is strict, such a route is never chosen.
				    r_index = System.Convert.ToInt32(r.index);
			    }
			    catch
			    { }

			    // Strict comparison keeps the earlier route on a tie, e.g. indexes "0", "2", "2"
			    // return the first route with "2".
			    if(r_index > max_index)
			    {
				    max_index = r_index;
				    route = r;
			    }
		    }

		    return route;
	    }
        //---------------------------------------------------------------------
        private List<CONS_COMMERCIAL_CONDITION> OtprCommercialCond2Cons(List<OTPR_COMMERCIAL_CONDITION_v1_6> otpr_conds)
        {
            // Null or empty input gives null; otherwise each condition's code, param and param_de
            // are passed to the constructor in source order.
            if (otpr_conds == null || otpr_conds.Count == 0)
            {
                return null;
            }

            List<CONS_COMMERCIAL_CONDITION> cons_conds = new List<CONS_COMMERCIAL_CONDITION>();

            foreach (OTPR_COMMERCIAL_CONDITION_v1_6 otpr_cond in otpr_conds)
            {
                cons_conds.Add(new CONS_COMMERCIAL_CONDITION(otpr_cond.code, otpr_cond.param, otpr_cond.param_de));
            }

            return cons_conds;
        }
        //---------------------------------------------------------------------
        private List<CONS_SENDER_DOC> OtprSenderDocs2Cons(List<OTPR_SENDER_DOC_v1_6> otpr_sender_docs)
        {
            // Null or empty input gives null; each document passes its id, description, count and
            // kod_zd_use to the constructor.
            if (otpr_sender_docs == null || otpr_sender_docs.Count == 0)
            {
                return null;
            }

            List<CONS_SENDER_DOC> cons_sender_docs = new List<CONS_SENDER_DOC>();

            foreach (OTPR_SENDER_DOC_v1_6 otpr_sender_doc in otpr_sender_docs)
            {
                cons_sender_docs.Add(new CONS_SENDER_DOC(otpr_sender_doc.id, otpr_sender_doc.description, otpr_sender_doc.kol, otpr_sender_doc.kod_zd_use));
            }

            return cons_sender_docs;
        }
        //---------------------------------------------------------------------
        private List<CONS_SENDER_STATEMENT> OtprSenderStatments2Cons(List<OTPR_SENDER_STATMENT_v1_6> otpr_statments)
        {
            // Null or empty input gives null; each statement maps code, param and param_de.
            if (otpr_statments == null || otpr_statments.Count == 0)
            {
                return null;
            }

            List<CONS_SENDER_STATEMENT> cons_statments = new List<CONS_SENDER_STATEMENT>();

            foreach (OTPR_SENDER_STATMENT_v1_6 otpr_statment in otpr_statments)
            {
                cons_statments.Add(new CONS_SENDER_STATEMENT(otpr_statment.code, otpr_statment.param, otpr_statment.param_de));
            }

            return cons_statments;
        }
        //---------------------------------------------------------------------
        private List<CONS_SPECIAL_COND> OtprSpecialCond2Cons(List<OTPR_SPEC_COND_v1_6> otpr_spec_conds)
        {
            // Null or empty input gives null.
            if (otpr_spec_conds == null || otpr_spec_conds.Count == 0)
            {
                return null;
            }

            List<CONS_SPECIAL_COND> cons_conds = new List<CONS_SPECIAL_COND>();

            foreach (OTPR_SPEC_COND_v1_6 otpr_cond in otpr_spec_conds)
            {
                // The third constructor argument is always passed as null; code, val, name_metal
                // and name_val come from the source.
                cons_conds.Add(new CONS_SPECIAL_COND(otpr_cond.code, otpr_cond.val, null, otpr_cond.name_metal, otpr_cond.name_val));
            }

            return cons_conds;
        }
        //---------------------------------------------------------------------
        private List<CONS_RW_STATMENT> OtprRWStatments2Cons(List<OTPR_RW_STATMENT_v1_6> otpr_statments)
        {
            // Null or empty input gives null; each statement is copied field by field rather than
            // through a constructor.
            if (otpr_statments == null || otpr_statments.Count == 0)
            {
                return null;
            }

            List<CONS_RW_STATMENT> cons_statments = new List<CONS_RW_STATMENT>();

            CONS_RW_STATMENT curr_cons_statment;
            foreach (OTPR_RW_STATMENT_v1_6 otpr in otpr_statments)
            {
                curr_cons_statment = new CONS_RW_STATMENT();
                curr_cons_statment.code = otpr.code;
                curr_cons_statment.param = otpr.param;
                curr_cons_statment.param_de = otpr.param_de;
                cons_statments.Add(curr_cons_statment);
            }

            return cons_statments;
        }
        //---------------------------------------------------------------------
        private CONS_FROM_TO FromOtprRoute(OTPR_ROUTE_v1_6 otpr_route)
        {
            // A null route yields null, which OtprRoute2ConsRoute then leaves out of FROM_TO.
            if (otpr_route == null)
            {
                return null;
            }

            CONS_FROM_TO route = new CONS_FROM_TO();

            route.ind = otpr_route.index;
            route.stn_from = otpr_route.stn_from;
            route.name_from = otpr_route.name_from;
            route.rw_from = otpr_route.rw_from;
            route.stn_to = otpr_route.stn_to;
            route.name_to = otpr_route.name_to;
            route.rw_to = otpr_route.rw_to;
            // The full zd codes are always kept in rw_smgs_from and rw_smgs_to, whether or not the
            // flag rewrites rw_from and rw_to.
            route.rw_smgs_from = otpr_route.zd_otpr;
            route.rw_smgs_to = otpr_route.zd_nazn;

            // With the flag set, rw_from and rw_to are replaced by the last two characters of the
            // zd codes, e.g. zd_otpr "12345" gives "45"; a null zd code makes the rw value null.
            if (ItIsSmgs2015)
            {                
                route.rw_from = GetTwoLastChars(otpr_route.zd_otpr);
                route.rw_to = GetTwoLastChars(otpr_route.zd_nazn);
            }

            // A single localization block becomes the route's FROM_TO_LOC with language and both
            // station names.
            if (otpr_route.LOCALIZATION != null)
            {
                CONS_FROM_TO_LOC route_loc = new CONS_FROM_TO_LOC();

                route_loc.lang = otpr_route.LOCALIZATION.lang;
                route_loc.name_from = otpr_route.LOCALIZATION.name_from;
                route_loc.name_to = otpr_route.LOCALIZATION.name_to;

                route.FROM_TO_LOC = route_loc;
            } 

            // Joints are converted in order into a lazily created list; a null joint entry
            // converts to null and is still added.
            if (otpr_route.JOINTS != null)
            {
                foreach (OTPR_JOINT_v1_6 otpr_joint in otpr_route.JOINTS)
                {
                    CONS_JOINT cons_joint = CreateJointFromOtprJoint(otpr_joint);

                    if (route.JOINTS == null)
                    {
                        route.JOINTS = new List<CONS_JOINT>();
                    }
                    route.JOINTS.Add(cons_joint);
                }
            }

            return route;
        }
        //---------------------------------------------------------------------
        private CONS_JOINT CreateJointFromOtprJoint(OTPR_JOINT_v1_6 otpr_joint)
        {
            // A null joint gives null, which the callers add to the joint list as it is.
            if (otpr_joint == null)
            {
                return null;
            }
            CONS_JOINT cons_joint = new CONS_JOINT();
            cons_joint.cross_time = otpr_joint.cross_time;
            cons_joint.direction = otpr_joint.direction;
            cons_joint.stn = otpr_joint.stn;
            cons_joint.name = otpr_joint.stn_name;
            // admin goes to rw_id, and with the flag set it is then replaced by the last two
            // characters of zd_kod.
            cons_joint.rw_id = otpr_joint.admin;
            cons_joint.port_name = otpr_joint.port_name;
            cons_joint.rw_smgs = otpr_joint.zd_kod;

            if (ItIsSmgs2015)
            {
                cons_joint.rw_id = GetTwoLastChars(otpr_joint.zd_kod);
            }

            // A joint's localization carries only language and station name.
            if (otpr_joint.LOCALIZATION != null)
            {
                cons_joint.LOCALIZATION = new JOINT_LOC();
                cons_joint.LOCALIZATION.lang = otpr_joint.LOCALIZATION.lang;
                cons_joint.LOCALIZATION.name = otpr_joint.LOCALIZATION.stn_name;
            }

            return cons_joint;
        }
        //---------------------------------------------------------------------
        private CONSIGNMENT OtprRoute2ConsRoute(OTPR_v1_6 otpr, CONSIGNMENT cons)
        {
            // FROM_TO is always replaced by a new list, so even a document without routes ends
            // with an empty, non-null list.
            cons.FROM_TO = new List<CONS_FROM_TO>();

            if (otpr.ROUTE != null)
            {
                foreach (OTPR_ROUTE_v1_6 route in otpr.ROUTE)
                {
                    CONS_FROM_TO new_route = FromOtprRoute(route);
                    
                    // Routes that FromOtprRoute returned as null are left out.
                    if(new_route != null)
                    {
                        cons.FROM_TO.Add(new_route);
                    }
                    //additional check in case of /2013
                    if (route.PEREADR_INFO != null)
                    {
                        // Redirect data overwrites the seria_old and num_old set from OTPRDP
                        // earlier; with several redirected routes the last one processed wins.
                        cons.seria_old = route.PEREADR_INFO.ser_perv_doc;
                        cons.num_old = route.PEREADR_INFO.nom_perv_doc;


                        // The REDIRECT list is recreated for each route with a redirect date, so
                        // it ends with a single entry, index "0", holding the date of the last
                        // such route.
                        if(route.PEREADR_INFO.date_pereadr != null)
                        {
                            //Создание REDIRECT, если есть переадрес
                            cons.REDIRECT = new List<CONS_REDIRECT>();

                            CONS_REDIRECT redirect = new CONS_REDIRECT();
                            cons.REDIRECT.Add(redirect);

                            redirect.ind = "0";
                            redirect.redirect_time = route.PEREADR_INFO.date_pereadr;
                        }
                    }
                }
            }

            // An OTPRDP block describes the current leg: the existing route becomes the previous
            // one and a new current route is added from OTPRDP.
            if (otpr.OTPRDP != null)
            {
                //prev_route
                //find prev
                //new route current

                if (cons.FROM_TO != null && cons.FROM_TO.Count == 1)
                {
                    // Only a single incoming route is relabelled PREVIOUS; with several routes
                    // their own index values decide which one GetRoute later finds as previous.
                    foreach (CONS_FROM_TO iteratedRoute in cons.FROM_TO)
                    {
                        //this is "prev" route
                        iteratedRoute.ind = ((int)CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE).ToString();
                    }
                }

                if (cons.FROM_TO == null)
                {
                    cons.FROM_TO = new List<CONS_FROM_TO>();
                }

                // The new current route is appended after the converted routes.
                CONS_FROM_TO curr_route = new CONS_FROM_TO();
                cons.FROM_TO.Add(curr_route);
                //this is "current" route
                curr_route.ind = ((int)CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE).ToString();
                // OTPRDP only supplies the departure side; the destination is taken from the
                // previous route further down.
                curr_route.name_from = otpr.OTPRDP.stn_name_otpr;
                curr_route.stn_from = otpr.OTPRDP.stn_otpr;
                curr_route.rw_from = otpr.OTPRDP.admin_otpr;
                curr_route.rw_smgs_from = otpr.OTPRDP.zd_otpr;
                curr_route.rw_smgs_to = otpr.OTPRDP.zd_nazn;


                // With the flag set, rw_from and rw_to come from the OTPRDP zd codes; when a
                // previous route is found, its rw_to replaces this rw_to again.
                if(ItIsSmgs2015)
                {
                    curr_route.rw_from = GetTwoLastChars(otpr.OTPRDP.zd_otpr);
                    curr_route.rw_to = GetTwoLastChars(otpr.OTPRDP.zd_nazn);
                }

                // OTPRDP joints are attached to the current route, not to the previous one.
                if (otpr.OTPRDP.JOINTS != null)
                {
                    foreach (OTPR_JOINT_v1_6 otpr_joint in otpr.OTPRDP.JOINTS)
                    {
                        CONS_JOINT cons_joint = CreateJointFromOtprJoint(otpr_joint);

                        if (curr_route.JOINTS == null)
                        {
                            curr_route.JOINTS = new List<CONS_JOINT>();
                        }
                        curr_route.JOINTS.Add(cons_joint);
                    }
                }

                // Without a previous route the current route keeps no destination station or name.
                CONS_FROM_TO prev_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);
                if (prev_route != null)
                {
                    // The destination of the previous route is reused, so both legs end at the
                    // same station.
                    curr_route.stn_to = prev_route.stn_to;
                    curr_route.name_to = prev_route.name_to;
                    curr_route.rw_to = prev_route.rw_to;
                    
                    // A localization block is made when either source has one: language from the
                    // previous route if present, else from OTPRDP; name_from only from OTPRDP and
                    // name_to only from the previous route.
                    if(prev_route.FROM_TO_LOC != null || otpr.OTPRDP.LOCALIZATION != null)
                    {
                        curr_route.FROM_TO_LOC = new CONS_FROM_TO_LOC();

                        if (prev_route.FROM_TO_LOC != null)
                        {
                            curr_route.FROM_TO_LOC.lang = prev_route.FROM_TO_LOC.lang;
                        }
                        else
                        {
                            curr_route.FROM_TO_LOC.lang = otpr.OTPRDP.LOCALIZATION.lang;
                        }

                        if (otpr.OTPRDP.LOCALIZATION != null)
                        {
                            curr_route.FROM_TO_LOC.name_from = otpr.OTPRDP.LOCALIZATION.stn_name_otpr;
                        }

                        if (prev_route.FROM_TO_LOC != null)
                        {
                            curr_route.FROM_TO_LOC.name_to = prev_route.FROM_TO_LOC.name_to;
                        }
                    }
                }
            }

            // A lone route is always marked current: a single route without OTPRDP, or OTPRDP with
            // no incoming routes. With one route plus OTPRDP the count is two and the marks set
            // above stay.
            if(cons.FROM_TO != null && cons.FROM_TO.Count == 1)
            {
                cons.FROM_TO[0].ind = ((int)CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE).ToString();
            }


            // The transport plan is attached only to the route marked current; without one it is
            // not stored.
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
        //---------------------------------------------------------------------
        private String Div100(String value)
        {
            // Null and empty input both give null, unlike OtprSum2ConsSum, which keeps "".
            if (value == null || value.Length == 0)
            {
                return null;
            }

            // One digit becomes hundredths, e.g. "5" gives "0.05".
            if (value.Length == 1)
            {
                return "0.0" + value;
            }

            // Two digits become the decimals, e.g. "42" gives "0.42".
            if (value.Length == 2)
            {
                return "0." + value;
            }

            // A point goes in before the last two characters, e.g. "1050" gives "10.50".
            return value.Insert(value.Length - 2, ".");
        }

        //---------------------------------------------------------------------
        private CONSIGNMENT.Category? DetectCategory(OTPR_v1_6 otpr)
        {
            // priznak "1" takes priority over vid.
            if (otpr.priznak == "1")
            {
                return CONSIGNMENT.Category.no_work_park;
            }

            if (otpr.vid != null && otpr.vid.Length > 0)
            {
                // vid must be numeric text; a non-numeric value makes Convert.ToInt32 throw and
                // the whole conversion fails.
                switch (System.Convert.ToInt32(otpr.vid))
                {
                    // These four codes, and any code not listed, give no category; e.g. vid "2"
                    // gives wagon and "15" gives container_group.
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
        //---------------------------------------------------------------------
        private CONSIGNMENT.TransType? DetectTransType(CONSIGNMENT cons)
        {
            // Only the first route is looked at; with no routes, or a missing railway on either
            // end, the transport type stays null.
            if (cons.FROM_TO == null || cons.FROM_TO.Count == 0
                || cons.FROM_TO[0].rw_from == null || cons.FROM_TO[0].rw_to == null)
            {
                return null;
            }

            if (cons.FROM_TO != null && cons.FROM_TO.Count > 0)
            {
                CONS_FROM_TO route = cons.FROM_TO[0];

                // Same railway at both ends: a railway other than UZ means transit, while UZ is
                // split further by station and country.
                if (route.rw_from == route.rw_to)
                {
                    if (route.rw_from != ((int)CONSIGNMENT.RAILWAY.UZ).ToString())//Not "UZ"
                    {
                        return CONSIGNMENT.TransType.transit;
                    }
                    else //Equals "UZ"
                    {
                        // Same UZ station at both ends gives local.
                        if (route.stn_from == route.stn_to)
                        {
                            return CONSIGNMENT.TransType.local;
                        }
                        else
                        {
                            // Different UZ stations: the departure and destination countries in
                            // CARGO_INFO decide between export, import and inner.
                            if (cons.CARGO_INFO != null)
                            {
                                String myCountryCode = ((int)CONSIGNMENT.COUNTRY.UKRNAINE).ToString();
                                // Leaving the home country for another country is export;
                                // IsSmgsCountry on the destination picks the sng or 3rd-countries
                                // variant.
                                if (cons.CARGO_INFO.country_from == myCountryCode && cons.CARGO_INFO.country_to != myCountryCode)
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
                                else if (cons.CARGO_INFO.country_to == myCountryCode && cons.CARGO_INFO.country_from != myCountryCode)
                                {
                                    // Arriving from another country is import; IsSmgsCountry on
                                    // the origin picks the variant.
                                    if (CONSIGNMENT.IsSmgsCountry(cons.CARGO_INFO.country_from))
                                    {
                                        return CONSIGNMENT.TransType.import_sng;
                                    }
                                    else
                                    {
                                        return CONSIGNMENT.TransType.import_3rd_countries;
                                    }
                                }
                                else
                                {
                                // Both countries home, both foreign, or either missing gives
                                // inner.
                                return CONSIGNMENT.TransType.inner;
                                }
                            }
                            else
                            {
                                // Reached when CARGO_INFO was dropped as empty in
                                // ConvertOtpr2Cons.
                                return CONSIGNMENT.TransType.inner;
                            }
                        }
                    }
                }
                else
                {
                    // Different railways: neither is UZ gives transit, only the destination is UZ
                    // gives import_sng, and a UZ origin gives export_sng with no country check.
                    if (route.rw_from != ((int)CONSIGNMENT.RAILWAY.UZ).ToString())
                    {
                        if (route.rw_to != ((int)CONSIGNMENT.RAILWAY.UZ).ToString())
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

        //---------------------------------------------------------------------
        private String OTPRSchema2ConsignmentSchema(List<OTPR_SCHEMA_v1_6> otpr_schemas, bool is_manual)
        {
            // Null or empty input gives null; a list with no entries of the requested kind gives
            // "".
            if (otpr_schemas == null || otpr_schemas.Count == 0)
            {
                return null;
            }

            String result = "";

            // The flag selects which pr_sch value to keep, manual or automatic, written as the
            // enum's integer text.
            String type = is_manual ? ((int)OTPR_SCHEMA_v1_6.KIND_PR_SHC.MANUAL).ToString() :((int)OTPR_SCHEMA_v1_6.KIND_PR_SHC.AUMOMATIC).ToString();
            foreach (OTPR_SCHEMA_v1_6 otpr_schema in otpr_schemas)
            {
                if (type != otpr_schema.pr_sch)
                {
                    continue;
                }

                // Entries are joined with commas in list order, e.g. "A" then "B" give "A,B".
                if (result.Length != 0)
                {
                    result += ",";
                }
                result += otpr_schema.carry_sch;
            }

            return result;
        }

        //---------------------------------------------------------------------
        private void  ConvertClients(List<OTPR_CLIENT_v1_6> otpr_clients, out CONS_SENDER cons_sender, out List<CONS_RECIPIENT> cons_recipients)
        {
            // Both outputs start null so they are defined on every return path.
            cons_sender = null;
            cons_recipients = null;

            if (otpr_clients == null)
            {
                return;
            }

            foreach (OTPR_CLIENT_v1_6 client in otpr_clients)
            {
                // Each sender entry builds a new CONS_SENDER, so with several senders the last one
                // is kept.
                if (client.type == ((int)OTPR_CLIENT_TYPE.SENDER).ToString())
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
                    cons_sender.city = client.city;
                    // The sender takes the representative name as fio; recipients do not, and
                    // Otpr2CargoRecipient uses it as the cargo recipient's name instead.
                    cons_sender.fio = client.representative_pib;
                    cons_sender.LOC = OTPR_ClientLoc2CONS_Loc(client.CLIENT_LOC);
                
                }
                else if (client.type == ((int)OTPR_CLIENT_TYPE.RECEPIENT).ToString())
                {
                    // Each recipient client yields two identical recipients differing only in
                    // direction, BY_DEPARTURE and BY_ARRIVAL.
                    CONS_RECIPIENT recip1 = new CONS_RECIPIENT();
                    recip1.direction = ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString();
                    recip1.code = client.kod;
                    recip1.carrier_code = client.carrier_kod;
                    recip1.carrier_name = client.carrier_name;
                    recip1.name = client.name;
                    recip1.adress = client.adress;
                    recip1.edrpou = client.okpo;
                    recip1.email = client.email;
                    recip1.fax = client.fax;
                    recip1.mfo = client.mfo;
                    recip1.phone = client.phone;
                    recip1.nds_pay_code = client.nds_pay_code;
                    recip1.account_no = client.account;
                    recip1.bank = client.bank;
                    recip1.city = client.city; 
                    recip1.LOC = OTPR_ClientLoc2CONS_Loc(client.CLIENT_LOC);

                    // The list is recreated for every recipient client, so the output holds the
                    // pair for the last recipient in CLIENTS.
                    cons_recipients = new List<CONS_RECIPIENT>();
                    cons_recipients.Add(recip1);


                    //2 recipients - it can be 2 recipients (by departure and arriva)
                    CONS_RECIPIENT recip2 = new CONS_RECIPIENT();
                    recip2.direction = ((int)CONS_CLIENT.DIRECTION.BY_ARRIVAL).ToString();
                    recip2.code = client.kod;
                    recip2.carrier_code = client.carrier_kod;
                    recip2.carrier_name = client.carrier_name;
                    recip2.name = client.name;
                    recip2.adress = client.adress;
                    recip2.edrpou = client.okpo;
                    recip2.email = client.email;
                    recip2.fax = client.fax;
                    recip2.mfo = client.mfo;
                    recip2.phone = client.phone;
                    recip2.nds_pay_code = client.nds_pay_code;
                    recip2.account_no = client.account;
                    recip2.bank = client.bank;
                    recip2.city = client.city;
                    recip2.LOC = OTPR_ClientLoc2CONS_Loc(client.CLIENT_LOC);

                    cons_recipients.Add(recip2);

                }
            }

            return;
        }
        //---------------------------------------------------------------------
        private System.Collections.Generic.List<CONS_CLIENT_LOC> OTPR_ClientLoc2CONS_Loc(System.Collections.Generic.List<OTPR_CLIENT_LOC_v1_6> otpr_locs)
        {
            // Null or empty localization gives null; otherwise language, name and address are
            // copied per entry.
            if (otpr_locs == null || otpr_locs.Count == 0)
            {
                return null;
            }

            System.Collections.Generic.List<CONS_CLIENT_LOC> cons_locs = new System.Collections.Generic.List<CONS_CLIENT_LOC>();
            foreach(OTPR_CLIENT_LOC_v1_6 otpr_loc in otpr_locs)
            {
                CONS_CLIENT_LOC cons_loc = new CONS_CLIENT_LOC();
                cons_loc.lang = otpr_loc.lang;
                cons_loc.name = otpr_loc.name;
                cons_loc.adress = otpr_loc.adress;

                cons_locs.Add(cons_loc);

            }

            return cons_locs;

        }
        //---------------------------------------------------------------------
        private System.Collections.Generic.List<CONS_PAYER> ConvertPayers(System.Collections.Generic.List<OTPR_PL_v1_6> otpr_payers)
        {
            // No payers gives null.
            if(otpr_payers == null || otpr_payers.Count == 0)
            {
                return null;
            }

            System.Collections.Generic.List<CONS_PAYER> cons_payers = new System.Collections.Generic.List<CONS_PAYER>();
            if (otpr_payers != null)
            {
                foreach (OTPR_PL_v1_6 otpr_payer in otpr_payers)
                {
                    CONS_PAYER cons_payer = new CONS_PAYER();
                    
                    // The type is copied as direction only for the three known payer types; any
                    // other type leaves direction unset, but the payer is still added.
                    if (otpr_payer.type == ((int)OTPR_PL_v1_6.TYPE.DEPARTURE_PAYER).ToString() || 
                        otpr_payer.type == ((int)OTPR_PL_v1_6.TYPE.ARRIVAL_PAYER).ToString() ||
                        otpr_payer.type == ((int)OTPR_PL_v1_6.TYPE.ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ).ToString())
                    {
                        cons_payer.direction = otpr_payer.type;
                    }
                    cons_payer.carrier_code = otpr_payer.carrier_kod;
                    cons_payer.carrier_name = otpr_payer.carrier_name;
                    cons_payer.code = otpr_payer.kod_plat;
                    cons_payer.date_carrier_dog = otpr_payer.date_carrier_dog;
                    cons_payer.subcode = otpr_payer.podkod_exp;
                    cons_payer.name = otpr_payer.name_plat;
                    cons_payer.num_carrier_dog = otpr_payer.num_carrier_dog;
                    // The administration code is stored as rw_id without the two-character
                    // handling applied to routes and wagons.
                    cons_payer.rw_id = otpr_payer.kod_adm;
                    cons_payer.sector_num = otpr_payer.sector_num;



                    // Localization is built only when at least one entry exists, so an empty
                    // source list stays null.
                    if (otpr_payer.LOCALIZATION != null && otpr_payer.LOCALIZATION.Count > 0)
                    {
                        cons_payer.LOCALIZATION = new List<CONS_PAYER_LOC>();
                        foreach (OTPR_PL_LOC_v1_6 otpr_loc in otpr_payer.LOCALIZATION)
                        {
                            CONS_PAYER_LOC cons_loc = new CONS_PAYER_LOC();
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
            {
                return null;
            }

            return cons_payers;
        }

        //---------------------------------------------------------------------
        private List<CONS_WAGON> WagonsFromCanonicalWagons(List<OTPR_WAGON_v1_6> otpr_wagons)
        {
            // Maps wagons with no acts; it uses Wagon2ConsWagon, which copies fewer fields than
            // Wagon2OTPRWagon.
            if (otpr_wagons == null || otpr_wagons.Count == 0)
            {
                return null;
            }

            List<CONS_WAGON> cons_wagons = new List<CONS_WAGON>();
            
            
            CONS_WAGON cons_wagon = null;
            foreach (OTPR_WAGON_v1_6 otpr_wagon in otpr_wagons)
            {
                cons_wagon = Wagon2ConsWagon(otpr_wagon);

                cons_wagons.Add(cons_wagon);
            }

            return cons_wagons;
        }
        //---------------------------------------------------------------------
        private CONS_WAGON Wagon2ConsWagon(OTPR_WAGON_v1_6 otpr_wagon)
        {
            // Copies only identity, ownership and size fields: no removal, weight, rod, act,
            // reload or payment data.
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


            // The full zd code is kept in rw_smgs_owner; with the flag set rw_owner is then cut to
            // its last two characters.
            cons_wagon.rw_smgs_owner = otpr_wagon.zd_kod;



            if (ItIsSmgs2015)
            {
                cons_wagon.rw_owner = GetTwoLastChars(otpr_wagon.zd_kod);
            }


            // Each cargo receives the wagon's negab_v as its size overage value.
            if (otpr_wagon.CARGOS != null && otpr_wagon.CARGOS.Count > 0)
            {
                cons_wagon.CARGOS = new List<CONS_CARGO>();
                foreach (OTPR_COLLECT_V_v1_6 co in otpr_wagon.CARGOS)
                {
                    cons_wagon.CARGOS.Add(LoadCargo(co, otpr_wagon.negab_v));
                }
            }

            cons_wagon.SEALS = ConvertOtprZPUS2ConsZPUS(otpr_wagon.ZPUS);
            
            return cons_wagon;
        }
        //---------------------------------------------------------------------
        private Boolean IsWagonAct(OTPR_ACT_v1_6 act)
        {
            // An act counts as a wagon act when it names a wagon (non-empty vagon_nom) and has a
            // nom_dved value, which may be empty.
            return act.vagon_nom != null && act.vagon_nom.Length > 0 && act.nom_dved != null;
        }
        //---------------------------------------------------------------------
        private List<CONS_WAGON> WagonsFromOTPRWagons(List<OTPR_WAGON_v1_6> otpr_wagons, List<OTPR_ACT_v1_6> otpr_acts, OTPR_PAC_v1_6 otpr_pac)
        {
            // No wagons gives null, and the PAC fallback below is skipped too.
            if (otpr_wagons == null || otpr_wagons.Count == 0)
            {
                return null;
            }

            List<CONS_WAGON> cons_wagons = new List<CONS_WAGON>();
            
            OTPR_ACT_v1_6 curr_wagon_act;            
            CONS_WAGON cons_wagon = null;
            foreach (OTPR_WAGON_v1_6 otpr_wagon in otpr_wagons)
            {
                // Reset for every wagon so an act matched for one wagon never carries over to the
                // next.
                curr_wagon_act = null;
                if (otpr_acts != null)
                {
                    // Takes the first wagon act whose vagon_nom equals the wagon number; non-wagon
                    // acts are ignored.
                    foreach (OTPR_ACT_v1_6 act in otpr_acts)
                    {
                        if (IsWagonAct(act) == false)
                        {
                            continue;
                        }

                        if (act.vagon_nom != null && act.vagon_nom == otpr_wagon.nomer)
                        {
                            curr_wagon_act = act;
                            break;
                        }

                    }
                }

                cons_wagon = Wagon2OTPRWagon(otpr_wagon, curr_wagon_act);

                cons_wagons.Add(cons_wagon);
            }
            // The PAC package count fills only the first cargo of the first wagon, and only when
            // that cargo has no places of its own, e.g. kol_pac "12" with places null gives places
            // "12".
            if (otpr_pac != null)
            {
                if (cons_wagons.Count > 0)
                {
                    if (cons_wagons[0].CARGOS != null)
                    {
                        if (cons_wagons[0].CARGOS.Count > 0)
                        {
                            if (cons_wagons[0].CARGOS[0].places == null)
                            {
                                cons_wagons[0].CARGOS[0].places = otpr_pac.kol_pac;
                            }
                        }
                    }
                }
            }

            return cons_wagons;
        }
        //---------------------------------------------------------------------
        private CONS_WAGON Wagon2OTPRWagon(OTPR_WAGON_v1_6 otpr_wagon, OTPR_ACT_v1_6 otpr_act)
        {
            // Full wagon mapping, including removal, weights, rod, act details, cargos, seals,
            // reload and payments.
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
            // The wagon rod code is translated through RodWagonDB rather than copied.
            cons_wagon.rod = RodWagonDB.OtprRod2Cons(otpr_wagon.rod_vag);
            cons_wagon.max_weight = otpr_wagon.gruzp;
            cons_wagon.calc_weight = otpr_wagon.calc_weight;
            cons_wagon.tare = otpr_wagon.ves_tary_arc;
            cons_wagon.u_tare = otpr_wagon.u_tara;
            cons_wagon.tank_type = otpr_wagon.usl_tip;



            cons_wagon.rw_smgs_owner = otpr_wagon.zd_kod;



            // With the flag set, rw_owner becomes the last two characters of zd_kod, e.g. "12345"
            // gives "45".
            if (ItIsSmgs2015)
            {
                cons_wagon.rw_owner = GetTwoLastChars(otpr_wagon.zd_kod);
            }
            
            // Tool weight is taken only when a TOOLS block exists.
            if (otpr_wagon.TOOLS != null)
            {
                cons_wagon.tool_weight = otpr_wagon.TOOLS.ves_tools;
            }

            // Act details are copied only for a wagon marked removed ("1"); a matching act on any
            // other wagon is ignored.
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
               
                
                
                // The act's zd code is kept whole in cut_rw_smgs; with the flag set cut_stn_rw
                // takes its last two characters.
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
                // Cargo items are read as OTPR_COLLECT_v1_6; LoadCargo copies the extra density,
                // level and temperature fields only when the item's runtime type is
                // OTPR_COLLECT_V_v1_6.
                foreach (OTPR_COLLECT_v1_6 co in otpr_wagon.CARGOS)
                {
                    cons_wagon.CARGOS.Add(LoadCargo(co, otpr_wagon.negab_v));
                }
            }

            cons_wagon.SEALS = ConvertOtprZPUS2ConsZPUS(otpr_wagon.ZPUS);
            // Reload and wagon charges are null when the wagon has none.
            cons_wagon.RELOAD = OtprReload2Cons(otpr_wagon.PEREGR_V);
            cons_wagon.PAYMENTS = OtprWagonPays2ConsWagonPays(otpr_wagon.PAYS);
            return cons_wagon;
        }

        //---------------------------------------------------------------------
        private System.Collections.Generic.List<CONS_PAYMENT> OtprWagonPays2ConsWagonPays(System.Collections.Generic.List<OTPR_PAY_V_v1_6> otpr_wagon_pays)
        {
            // No charges gives null.
            if (otpr_wagon_pays == null || otpr_wagon_pays.Count == 0)
            {
                return null;
            }

            System.Collections.Generic.List<CONS_PAYMENT> cons_pays = new System.Collections.Generic.List<CONS_PAYMENT>();
            foreach (OTPR_PAY_V_v1_6 otpr_pay in otpr_wagon_pays)
            {
                CONS_PAYMENT pay = PaysDB.OtprPay2ConsPay(otpr_pay.kod, otpr_pay.podkod);



                // Charges without a PaysDB mapping are dropped.
                if (pay != null)
                {

                    pay.sum = OtprSum2ConsSum(otpr_pay.summa);
                    // Wagon charges always get currency "980" and domain "0"; the source carries
                    // only code, subcode and amount here.
                    pay.currency = "980";
                    pay.domain = "0";
                    cons_pays.Add(pay);     

                }



            }

            // When no charge maps, null is returned instead of an empty list.
            if (cons_pays.Count == 0)
            {
                return null;
            }

            return cons_pays;
        }

        //---------------------------------------------------------------------
        private CONS_RELOAD OtprReload2Cons(OTPR_PEREGR_v1_6 otpr_peregr)
        {
            // No reload block gives null.
            if (otpr_peregr == null)
            {
                return null;
            }

            CONS_RELOAD cons_reload = new CONS_RELOAD();
            cons_reload.devices_count = otpr_peregr.kol_devices;
            cons_reload.reload_pac_count = otpr_peregr.kol_pac;
            cons_reload.packet_count = otpr_peregr.kol_packet;
            // esr_per is stored as the reload station and nom_pereg as the reload wagon number.
            cons_reload.stn = otpr_peregr.esr_per;
            cons_reload.wagon_num = otpr_peregr.nom_pereg;
            cons_reload.rw_weight = otpr_peregr.vesg;

            return cons_reload;
        }

        //---------------------------------------------------------------------
        private List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<OTPR_ZPU_V_v1_6> otpr_zpu_list)
        {
            // Wagon seal overload; items are read through the base type OTPR_ZPU_v1_6, so both
            // overloads share OtprZPU2ConsZPU.
            if (otpr_zpu_list == null || otpr_zpu_list.Count == 0)
            {
                return null;
            }

            List<CONS_SEAL> cons_zpu_list = new List<CONS_SEAL>();
            foreach(OTPR_ZPU_v1_6 otpr_zpu in otpr_zpu_list)
            {
                cons_zpu_list.Add(OtprZPU2ConsZPU(otpr_zpu));
            }
            
            return cons_zpu_list;
        }
        //---------------------------------------------------------------------
        private List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<OTPR_ZPU_K_v1_6> otpr_zpu_list)
        {
            // Container seal overload with the same behaviour: null or empty gives null, otherwise
            // one seal per item.
            if (otpr_zpu_list == null || otpr_zpu_list.Count == 0)
            {
                return null;
            }

            List<CONS_SEAL> cons_zpu_list = new List<CONS_SEAL>();
            foreach (OTPR_ZPU_v1_6 otpr_zpu in otpr_zpu_list)
            {
                cons_zpu_list.Add(OtprZPU2ConsZPU(otpr_zpu));
            }

            return cons_zpu_list;
        }
        //---------------------------------------------------------------------
        private CONS_SEAL OtprZPU2ConsZPU(OTPR_ZPU_v1_6 otpr_zpu)
        {
            // A null item converts to null, which the list methods above still add.
            if (otpr_zpu == null)
            {
                return null;
            }

            CONS_SEAL cons_zpu = new CONS_SEAL();
            cons_zpu.zpu_id = otpr_zpu.zpu;
            cons_zpu.stn = otpr_zpu.esr_zpu;
            // nom_zpu goes to check_sign and zpu to zpu_id.
            cons_zpu.check_sign = otpr_zpu.nom_zpu;
            cons_zpu.owner_zpu = otpr_zpu.sobst_zpu;
            cons_zpu.rw_smgs = otpr_zpu.zd_kod;

            return cons_zpu;
        }

        //---------------------------------------------------------------------
        private List<CONS_CONTAINER> ContainersFromOTPRContainers(List<OTPR_CONTAINER_v1_6> otpr_containers)
        {
            // Null or empty input gives null; otherwise one container per source item in order.
            if (otpr_containers == null || otpr_containers.Count == 0)
            {
                return null;
            }

            List<CONS_CONTAINER> cons_containers = new List<CONS_CONTAINER>();
            foreach (OTPR_CONTAINER_v1_6 otpr_container in otpr_containers)
            {
                cons_containers.Add(Containter2ConsContainer(otpr_container));
            }

            return cons_containers;
        }
        //---------------------------------------------------------------------
        private CONS_CONTAINER Containter2ConsContainer(OTPR_CONTAINER_v1_6 container)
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
            // Ownership is recoded by GetConsContainerProperty.
            cons_container.property = GetConsContainerProperty(container.pr_sobst, container.prizn);

            if (container.CARGOS != null && container.CARGOS.Count > 0)
            {
                cons_container.CARGOS = new List<CONS_CARGO>();
                foreach (OTPR_COLLECT_v1_6 co in container.CARGOS)
                {
                    // Containers have no size overage value, so each cargo's size_overage_cargo is
                    // null.
                    cons_container.CARGOS.Add(LoadCargo(co, null));
                }
            }

            cons_container.SEALS = ConvertOtprZPUS2ConsZPUS(container.ZPUS);
            // Container seals use the OTPR_ZPU_K_v1_6 overload; charges follow the same PaysDB
            // lookup as wagon charges.
            cons_container.PAYMENTS = OtprContainerPays2ConsContainerPays(container.PAYS);
            return cons_container;
        }
        //---------------------------------------------------------------------
        private String GetConsContainerProperty(String pr_sobst, String prizn)
        {
            // Recodes ownership: "1" gives "2", "2" and "4" give "1", "3" and "5" give "0"; the
            // prizn argument plays no part.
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

            if (pr_sobst == "3" || pr_sobst == "5")
            {
                return "0";
            }
        

            // Any other value, null included, is returned unchanged.
            return pr_sobst;
        }
        private System.Collections.Generic.List<CONS_PAYMENT> OtprContainerPays2ConsContainerPays(System.Collections.Generic.List<OTPR_PAY_K_v1_6> otpr_cont_pays)
        {
            // No charges gives null.
            if (otpr_cont_pays == null || otpr_cont_pays.Count == 0)
            {
                return null;
            }

            System.Collections.Generic.List<CONS_PAYMENT> cons_conts = new System.Collections.Generic.List<CONS_PAYMENT>();
            foreach (OTPR_PAY_K_v1_6 otpr_cont in otpr_cont_pays)
            {
                CONS_PAYMENT cons_cont = PaysDB.OtprPay2ConsPay(otpr_cont.kod, otpr_cont.podkod);

                if (cons_cont != null)
                {
                
                    // Converted like wagon charges: decimal sum, currency "980", domain "0".
                    cons_cont.sum = OtprSum2ConsSum(otpr_cont.summa);
                    cons_cont.currency = "980";
                    cons_cont.domain = "0";

                    cons_conts.Add(cons_cont);
                }
            }

            // Unlike the wagon version, an empty list is returned when no charge maps.
            return cons_conts;
        }
        //---------------------------------------------------------------------
        private CONS_CARGO LoadCargo(OTPR_COLLECT_v1_6 collect, String negab_v)
        {
            CONS_CARGO cons_cargo = new CONS_CARGO();
            // The size overage value comes from the caller: the wagon's negab_v for wagon cargos,
            // null for container cargos.
            cons_cargo.size_overage_cargo = negab_v;
            cons_cargo.cg_id = collect.kod_etsng;
            cons_cargo.cg_name = collect.name_etsng;
            cons_cargo.gng_id = collect.kod_gng;
            cons_cargo.gng_name = collect.name_gng;
            cons_cargo.dang_cls = collect.danger;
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
            cons_cargo.send_weight = collect.vesg;
            cons_cargo.attached_card_sign = collect.pr_attached_card;
            cons_cargo.danger_code = collect.danger_kod;
            cons_cargo.danger_text = collect.danger_text;
            cons_cargo.devices_count = collect.kol_devices;
            cons_cargo.packet_sign = collect.pr_packet;
            // Density, tank level and temperature are copied only when the item is
            // OTPR_COLLECT_V_v1_6; other items leave them unset.
            if (collect is OTPR_COLLECT_V_v1_6)
            {
                cons_cargo.density = collect.density;
                cons_cargo.tank_level = collect.tank_level;
                cons_cargo.temperature = collect.temp;
            }

            return cons_cargo;
        }
        //---------------------------------------------------------------------
        private List<CONS_SHTEMPEL> OtprShtempels2Cons(List<OTPR_SHTEMPEL_v1_6> otpr_shtempels)
        {
            // Null or empty input gives null; nom_sht becomes cod, and column number and info are
            // copied.
            if (otpr_shtempels == null || otpr_shtempels.Count == 0)
            {
                return null;
            }

            List<CONS_SHTEMPEL> cons_stamps = new List<CONS_SHTEMPEL>();
            foreach (OTPR_SHTEMPEL_v1_6 otpr_shtempel in otpr_shtempels)
            {
                CONS_SHTEMPEL cons_stamp = new CONS_SHTEMPEL();
                cons_stamp.cod = otpr_shtempel.nom_sht;
                cons_stamp.column_num = otpr_shtempel.column_num;
                cons_stamp.info = otpr_shtempel.info_sht;
                cons_stamps.Add(cons_stamp);
            }

            return cons_stamps;
        }
        //---------------------------------------------------------------------
        private void OtprText2Cons(OTPR_TEXT_v1_6 otpr_text, CONSIGNMENT cons)
        {
            // Without a TEXT block no text fields, cargo-info text or cashier are set.
            if (otpr_text == null)
            {
                return;
            }

            //---fullness cons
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
            // Reuses the CARGO_INFO created in ConvertOtpr2Cons and creates one only if none
            // exists, so fields already set there are kept.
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

            // A name_tov value fills last_name of the direction "0" cashier, reusing an existing
            // one from GetCashier or creating it and the CASHIERS list on demand.
            if (otpr_text.name_tov != null)
            {
                CONS_CASHIER cashier = cons.GetCashier("0");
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
        //---------------------------------------------------------------------
        private CONS_CARGO_RECIPIENT Otpr2CargoRecipient(OTPR_v1_6 otpr)
        {
            // Address, passport and warrant data come straight from the document header.
            CONS_CARGO_RECIPIENT recipient = new CONS_CARGO_RECIPIENT();

            recipient.city = otpr.city;
            recipient.house = otpr.house;
            recipient.street = otpr.street;
            recipient.apartment = otpr.apartam;
            recipient.passp_ser = otpr.ser_passp;
            recipient.passp_num = otpr.nom_passp;
            recipient.warrant_num = otpr.nom_dover;
            recipient.warrant_date = otpr.date_dover;
            recipient.deliv_note = otpr.deliv_note;
            recipient.use_recipient_warrant = otpr.use_recipient_warrant;

            // The name comes from the representative of the first recipient client, the same field
            // ConvertClients does not copy to recipients.
            OTPR_CLIENT_v1_6 client = GetClient(otpr, OTPR_CLIENT_TYPE.RECEPIENT);
            if (client != null)
            {
                recipient.name = client.representative_pib;
            }

            // A recipient with nothing filled is returned as null.
            if (recipient.IsEmpty())
            {
                return null;
            }
            return recipient;
        }
        //---------------------------------------------------------------------
        private OTPR_CLIENT_v1_6 GetClient(OTPR_v1_6 otpr, OTPR_CLIENT_TYPE type)
        {
            // Returns the first client whose type equals the enum's integer text, or null when
            // there is none.
            if (otpr.CLIENTS == null)
            {
                return null;
            }

            foreach (OTPR_CLIENT_v1_6 client in otpr.CLIENTS)
            {
                if (client.type == ((int)type).ToString())
                {
                    return client;
                }
            }

            return null;
        }
        //---------------------------------------------------------------------
        private CONS_CIM_INFO OtprCimInfo2Cons(OTPR_CIM_INFO_v1_6 otpr_cim_info)
        {
            // Null or empty CIM data gives null; otherwise every field is copied one to one under
            // the same name.
            if (otpr_cim_info == null || otpr_cim_info.IsEmpty())
            {
                return null;
            }

            CONS_CIM_INFO cim_info = new CONS_CIM_INFO();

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
            cim_info.place_to = otpr_cim_info.place_to;
            cim_info.place_transhipment_name = otpr_cim_info.place_transhipment_name;
            cim_info.place_transhipment_name_de = otpr_cim_info.place_transhipment_name_de;
            cim_info.place_transhipment_rw = otpr_cim_info.place_transhipment_rw;
            cim_info.place_transhipment_stn = otpr_cim_info.place_transhipment_stn;
            cim_info.primary_agent = otpr_cim_info.primary_agent;
            cim_info.responsible_person = otpr_cim_info.responsible_person;
            cim_info.route_info = otpr_cim_info.route_info;
            cim_info.sender_note = otpr_cim_info.sender_note;

            return cim_info;
        }

        //---------------------------------------------------------------------
        private String GetTwoLastChars(String s)
        {
            // Null stays null, so rw fields become null when the zd code is missing.
            if (s == null)
            {
                return null;
            }

            // Strings of two characters or fewer are returned whole, e.g. "7" stays "7".
            if (s.Length <= 2)
            {
                return s;
            }

            // Longer strings keep only their last two characters, e.g. "12345" gives "45".
            return s.Substring(s.Length - 2, 2);
        }



        
    }
}
