/*
 * Converts an internal consignment record, read through the inherited cons field, into a canonical
 * v1_8 OTPR document. ToOTPR first chooses which OTPR subclass to build. It uses the caller's
 * change kind when one is given, and otherwise infers a kind from which timestamps and sections of
 * the consignment are filled. It then copies scalar fields and passes the growing document through
 * a chain of helpers, each of which fills one section and returns the same object. Several helpers
 * read sections that earlier steps wrote, such as payers, payment type and clients, so the call
 * order inside ToOTPR matters. Most absent or unmapped sections stay null, and the consignment's
 * payment lists are pruned in place during conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    /// <summary>
    /// Declares only one field of its own, a static separator array. Every helper reads the
    /// consignment through cons or its arguments, and writes into the OTPR_v1_8 object it is given
    /// or returns a new piece for ToOTPR to attach.
    /// </summary>
    public class Consignment2QualeNixDoc_v1_8 : BaseConsignment2QualeNixDoc
    {
        public Consignment2QualeNixDoc_v1_8()
        {
        }

        // Переводить внутрішній документ у канонічний формат alrero.
        internal override IOTPR ToOTPR(QualeNixDocChangeKind? change_kind)
        {
            // A null kind is replaced by the one AutoDetectLastDocumentState infers from the
            // filled consignment fields. An explicit kind is always used as given, even if those
            // fields point to a different stage.
            if(change_kind == null)
            {
                change_kind = AutoDetectLastDocumentState();
            }

            OTPR_v1_8 otpr;

            // Each kind creates a different OTPR_v1_8 subclass. The copying code below does not
            // branch on the kind, so within this method the kind only decides the concrete type
            // that is returned.
            switch(change_kind)
            {
            case QualeNixDocChangeKind.Project:
                otpr = new OTPR_As_ProjectDoc_v1_8();break;// Проекта
            case QualeNixDocChangeKind.Resend:
                otpr = new OTPR_As_ResendDoc_v1_8();break;// Доотоварення
            case QualeNixDocChangeKind.Review:
                otpr = new OTPR_As_ReviewedDoc_v1_8();break;// Переоформлення
            case QualeNixDocChangeKind.Arrive:
                otpr = new OTPR_As_ArrivedDoc_v1_8();break;// Прибуття
            case QualeNixDocChangeKind.Uncredit:
                otpr = new OTPR_As_UncreditedDoc_v1_8();break;// Зарахування розбіжностей
            case QualeNixDocChangeKind.Foreign:
                otpr = new OTPR_As_ForeignDoc_v1_8();break;// Змiни пiсля митного контролю
            case QualeNixDocChangeKind.Entered:
                otpr = new OTPR_As_EnteredDoc_v1_8();break;// Вступ у зону навантаження
            case QualeNixDocChangeKind.Exited:
                otpr = new OTPR_As_ExitedDoc_v1_8();break;// Вихiд з зони вивантаження;
            case QualeNixDocChangeKind.Accept:
                otpr = new OTPR_As_AcceptedDoc_v1_8();break;// Приймання
            // Any enum value outside the nine listed cases ends the conversion with a plain
            // Exception before any field is copied. A newly added kind therefore fails here until
            // it gets its own case.
            default:
                throw new Exception("Unknown kind of QualeNixDoc changes.");
            }

            // сносим все в форматку отправления канонической alrero.
            // сначала основные данные
            otpr.nom_doc = cons.num;
            otpr.ser_doc = cons.seria;
            otpr.date_otpr = cons.set_time;
            otpr.date_vid = cons.credit_time;
            otpr.date_pr = cons.arrival_time;
            otpr.date_grpol = cons.message_time;
            otpr.date_finish = cons.finish_time;
            otpr.srok_end = cons.delivery_time;
            otpr.nom_book_pr = cons.arrival_book;
            // The arrival sum comes from payment code "558" and falls back to "556" only when the
            // first lookup yields null. ConsSum2OtprSum turns the decimal text into minor units,
            // so "1500.5" becomes "150050".
            otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("558", CONS_PAYMENT.DIRECTION.ARRIVAL));
            if(otpr.sum_deliv == null) otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.ARRIVAL));
            // The departure sum uses the same two codes in the same fallback order, but with the
            // departure direction.
            otpr.osum = ConsSum2OtprSum(cons.GetPaymentSum("558", CONS_PAYMENT.DIRECTION.DEPARTURE));
            if(otpr.osum == null) otpr.osum = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.DEPARTURE));
            // sum_pereb is computed only when a departure sum exists. For example, osum "120000"
            // and sum_deliv "150000" give "30000". A missing sum_deliv counts as 0, which gives a
            // negative difference and therefore null.
            if(otpr.osum != null) otpr.sum_pereb = CalcSumPereb(otpr.osum, otpr.sum_deliv);
            otpr.kod_doc = cons.docset_id;
            otpr.doc_lang = cons.doc_lang;
            // "0" is the source default and is not copied, so the OTPR field keeps whatever value
            // the new object already had. Any other non-null value is copied unchanged.
            if(cons.foreign_not_accept != null && cons.foreign_not_accept != "0")// по умолчанию 0.
                otpr.foreign_not_accept = cons.foreign_not_accept;
            // route_num is written twice, to vid_marsh here and to nom_marsh_grot a few lines
            // below. ConsCategory2Otpr also reads it to tell route categories from group
            // categories.
            otpr.vid_marsh = cons.route_num;
            otpr.vid_nakaz_pr = cons.vid_nakaz_pr;
            otpr.pr_locom = cons.locom;
            // The speed code is not copied as is: "1" and "2" are swapped, "3" is kept, and any
            // other non-null value becomes "2" (see Speed2OTPRSpeed).
            otpr.speed = Speed2OTPRSpeed(cons.speed);
            otpr.nom_plan = cons.plan_num;
            otpr.date_plan = cons.plan_date;
            otpr.nom_marsh_grot = cons.route_num;
            otpr.kod_marsh_grot = cons.kod_marsh_grot;
            otpr.esr_rz_marsh_grot = cons.esr_rz_marsh_grot;
            // trans_kind is read again by ConsRoute2Otpr, where the addon-sending value sends the
            // current route to OTPRDP instead of to the ROUTE list.
            otpr.rab_esr = cons.trans_kind;
            otpr.rab_esr_pr = cons.arrival_trans_kind;
            otpr.use_sender_warrant = cons.use_sender_warrant;
            otpr.vmd_nom_custom = cons.vmd_customs_num;
            otpr.vmd_nom_declar = cons.vmd_num;
            otpr.vmd_year_declar = cons.vmd_year;
            otpr.vmd_date_declar = cons.customs_reg_date;

            // Sets priznak and vid from cons.category. For the no_work_park category, the
            // container count, wagon count and route_num decide vid.
            otpr = ConsCategory2Otpr(cons, otpr);

            otpr.trans_plan = GetTransplan(cons);

            // The TEXT section is shared by CargoInfo2Otpr, Cons2OtprText, ConsCashier2Otpr and
            // the stn_accum block below. Each of them creates TEXT when it is missing. The first
            // two reset it to null when IsEmpty reports it empty, and the later steps create it
            // again if they have something to add.
            otpr = CargoInfo2Otpr(cons.CARGO_INFO, otpr);
            otpr = Cons2OtprText(cons, otpr);
            otpr = ConsCashier2Otpr(cons.CASHIERS, otpr);
            // ConsRoute2Otpr also reads cons.trans_kind, cons.PAY_INFO and cons.REDIRECT directly.
            // Route indexes are assigned in the order in which routes are appended.
            otpr = ConsRoute2Otpr(cons.FROM_TO, otpr);
            // Stays null unless at least one value from before the reconsignment is present.
            otpr.REISSUE_INFO = ReissueInfo(cons);

            // The sender is added before the recipient, so CLIENTS holds the sender first.
            // ConsCargoRecipient later finds the recipient entry by its type rather than by
            // position.
            if(cons.SENDER != null)
            {
                if(otpr.CLIENTS == null)
                    otpr.CLIENTS = new List<OTPR_CLIENT_v1_8>();
                otpr.CLIENTS.Add(ToOtprClient_v1_8(cons.SENDER));
            }

            // At most one recipient reaches CLIENTS, even when RECIPIENT holds several entries.
            if(cons.RECIPIENT != null)
            {
                CONS_CLIENT recip = null;
                // The first BY_ARRIVAL item ends the search at once. Otherwise the last
                // BY_DEPARTURE item seen wins, and items with any other direction are ignored. For
                // example, [departure A, departure B] picks B, and [departure A, arrival C,
                // departure D] picks C.
                foreach(var item in cons.RECIPIENT)
                {
                    if(item.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D"))
                    {
                        recip = item;
                        break;
                    }
                    if(item.direction == CONS_CLIENT.DIRECTION.BY_DEPARTURE.ToString("D"))
                    {
                        recip = item;
                    }
                }

                if(recip != null)
                {
                    if(otpr.CLIENTS == null)
                        otpr.CLIENTS = new List<OTPR_CLIENT_v1_8>();
                    otpr.CLIENTS.Add(ToOtprClient_v1_8(recip));
                }
            }

            // Only the last FROM_TO entry is checked for stn_accum, and values in earlier entries
            // are ignored. TEXT may be null at this point, because the earlier steps drop it when
            // it is empty.
            if(cons.FROM_TO != null && cons.FROM_TO.Count > 0 && !string.IsNullOrEmpty(cons.FROM_TO[cons.FROM_TO.Count - 1].stn_accum))//Номер станции накопительного сборщика
            {
                if(otpr.TEXT == null)
                    otpr.TEXT = new OTPR_TEXT_v1_8();
                var text = otpr.TEXT;
                text.stn_accum = cons.FROM_TO[cons.FROM_TO.Count - 1].stn_accum;
            }

            // Acts for removed wagons come first, followed by the non-empty acts from the
            // consignment. The result is null when both sources give nothing.
            otpr.ACTS = GetConsActs();
            otpr.CARRIERS = GetOTPRCarriers();
            // Converting the wagons also removes duplicate payment entries from each wagon's
            // payment list in place.
            otpr.WAGONS = Wagons2OTPRWagons();
            otpr.CONTAINERS = Containers2OTPRContainers();
            otpr.PAC = Cons2OtprPac(cons);
            // PAYERS must be filled before ConsPayments2Otpr runs, because that method finds
            // payers by type and administration code and attaches payments to them.
            otpr.PAYERS = ConsPayers2OtprPayers(cons.PAYERS);

            // Sets otpr.type_pay, which FindOtprUzPayer checks in the next call, so these two
            // steps cannot be swapped.
            otpr = ConsPayInfo2OtprTaks(cons.PAY_INFO, otpr);
            // Payments attach to the payer objects already in otpr.PAYERS. With no payers, the
            // cash receipt data is still looked up, but no payment is kept.
            otpr = ConsPayments2Otpr(cons.PAYMENTS, cons.GU57S, otpr);

            otpr.SPEC_CONDS = ConsSpecialCond2Otpr(cons.SPECIAL_CONDS);

            otpr = ConsShtempel2Otpr(cons.SHTEMPELS, otpr);
            otpr.CIM_INFO = ConsCimInfo2Otpr(cons.CIM_INFO);

            // Runs after the clients have been added, so a recipient representative name lands on
            // the existing recipient client instead of creating a second one.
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
        /// Автоопределение последнего состояния документа.
        /// </summary>
        QualeNixDocChangeKind AutoDetectLastDocumentState()
        {
            // определяет что это будет за документация
            if(cons.credit_time != null || cons.finish_time != null) return QualeNixDocChangeKind.Uncredit;// 60-я зачисление;
            // The checks apply in a fixed order: credit or finish time beats a cargo recipient,
            // which beats message time, which beats set time. For example, a consignment with
            // set_time and message_time but no credit time, finish time or cargo recipient yields
            // Arrive.
            if(cons.CARGO_RECIPIENT != null) return QualeNixDocChangeKind.Review;// 13-я переоформления - сообщение о грузополучателе.
            if(cons.message_time != null) return QualeNixDocChangeKind.Arrive;// 85-я прибытия;
            // With only set_time among these signals, Resend needs more than one wagon with at
            // least one marked is_removed "1". Two wagons with one removed give Resend, while a
            // single removed wagon still gives Accept.
            if(cons.set_time != null) return cons.WAGONS != null && cons.WAGONS.Count > 1 && cons.WAGONS.Any(elm => elm.is_removed == "1") ? QualeNixDocChangeKind.Resend : QualeNixDocChangeKind.Accept;// 01-е - после приемки; 37-й доотоварения - если есть снятый вагон.
            // When none of the checked fields is set, the document is treated as a project.
            return QualeNixDocChangeKind.Project;
        }

        /// <summary>
        /// Copies each of the three values from before the reconsignment only when it is non-null.
        /// Returns null when IsEmpty reports nothing set, so the OTPR leaves the reissue section
        /// out.
        /// </summary>
        OTPR_REISSUE_v1_8 ReissueInfo(CONSIGNMENT cons)
        {
            OTPR_REISSUE_v1_8 reissue_info = new OTPR_REISSUE_v1_8();
            if(cons.ser_before_recons != null) reissue_info.doc_seria = cons.ser_before_recons;
            if(cons.num_before_recons != null) reissue_info.doc_num = cons.num_before_recons;
            if(cons.set_time_before_recons != null) reissue_info.date_otpr = cons.set_time_before_recons;
            return reissue_info.IsEmpty() ? null : reissue_info;
        }

        /// <summary>
        /// Returns null for a null source. Otherwise it copies the fields one to one, with fio
        /// becoming pib and act_num becoming act_nom.
        /// </summary>
        OTPR_REFUSE_EPD_v1_8 RefuseEPD2Otpr(CONS_REFUSE_EPD cons_refuse_epd)
        {
            if(cons_refuse_epd == null) return null;
            OTPR_REFUSE_EPD_v1_8 otpr_refuse_epd = new OTPR_REFUSE_EPD_v1_8();
            otpr_refuse_epd.act_date = cons_refuse_epd.act_date;
            otpr_refuse_epd.act_nom = cons_refuse_epd.act_num;
            otpr_refuse_epd.esr = cons_refuse_epd.esr;
            otpr_refuse_epd.info = cons_refuse_epd.info;
            otpr_refuse_epd.pib = cons_refuse_epd.fio;
            otpr_refuse_epd.rang = cons_refuse_epd.rang;
            return otpr_refuse_epd;
        }

        /// <summary>
        /// Starts from the list that Wagons2Acts built and appends to it, creating the list only
        /// when the first real act appears. With no removed wagons and only empty acts, the result
        /// is null.
        /// </summary>
        List<OTPR_ACT_v1_8> GetConsActs()
        {
            List<OTPR_ACT_v1_8> acts = Wagons2Acts();//wargon removed acts
            if(cons.ACTS != null)//acts
                foreach(CONS_ACT cons_act in cons.ACTS)
                    if(!cons_act.IsEmpty())
                    {
                        OTPR_ACT_v1_8 otpr_act = ConsAct2OtprAct(cons_act);
                        if(acts == null) acts = new List<OTPR_ACT_v1_8>();
                        acts.Add(otpr_act);
                    }
            return acts;
        }

        /// <summary>
        /// Copies the act fields one to one. rw_smgs becomes zd_kod and reason becomes
        /// prichina_akt.
        /// </summary>
        OTPR_ACT_v1_8 ConsAct2OtprAct(CONS_ACT cons_act)
        {
            OTPR_ACT_v1_8 otpr_act = new OTPR_ACT_v1_8();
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
            if(cons_act.type != null)
            {
                // Only the codes "0", "1" and "4" are translated into type names. Any other code,
                // including "2" or "3", leaves type unassigned on the new act.
                switch(cons_act.type)
                {
                case "0":
                    otpr_act.type = "common"; break;
                case "1":
                    otpr_act.type = "commercial"; break;
                case "4":
                    otpr_act.type = "GY-23a"; break;
                }
            }

            return otpr_act;
        }

        /// <summary>
        /// Returns null only when the source list is null. Empty carriers are skipped, so a list
        /// that contains only empty items produces an empty list rather than null.
        /// </summary>
        List<OTPR_CARRIER_v1_8> GetOTPRCarriers()
        {
            if(cons.CARRIERS == null)
            {
                return null;
            }
            var otpr_carriers = new List<OTPR_CARRIER_v1_8>();
            foreach(CONS_CARRIER item in cons.CARRIERS)
            {
                if(!item.IsEmpty())
                {
                    OTPR_CARRIER_v1_8 otpr_carrier = ConsCarrier2OtprCarrier(item);
                    otpr_carriers.Add(otpr_carrier);
                }
            }
            return otpr_carriers;
        }

        /// <summary>
        /// The inbound and outbound railway codes rw_smgs_in and rw_smgs_out become zd_kod_in and
        /// zd_kod_out.
        /// </summary>
        OTPR_CARRIER_v1_8 ConsCarrier2OtprCarrier(CONS_CARRIER cons_carrier)
        {
            var otpr_carrier = new OTPR_CARRIER_v1_8();
            otpr_carrier.esr_in = cons_carrier.esr_in;
            otpr_carrier.esr_name_in = cons_carrier.esr_name_in;
            otpr_carrier.esr_name_out = cons_carrier.esr_name_out;
            otpr_carrier.esr_out = cons_carrier.esr_out;
            otpr_carrier.kod = cons_carrier.code;
            otpr_carrier.name = cons_carrier.name;
            otpr_carrier.sector_num = cons_carrier.sector_num;
            otpr_carrier.zd_kod_in = cons_carrier.rw_smgs_in;
            otpr_carrier.zd_kod_out = cons_carrier.rw_smgs_out;
            return otpr_carrier;
        }

        /// <summary>
        /// Follows the same pattern as the carriers: null in gives null out, empty marks are
        /// skipped, and an all-empty source gives an empty list.
        /// </summary>
        List<OTPR_FRONTIER_MARK_v1_8> GetOTPRFrontier_marks()
        {
            if(cons.FRONTIER_MARKS == null)
            {
                return null;
            }
            var otpr_frontier_marks = new List<OTPR_FRONTIER_MARK_v1_8>();
            foreach(CONS_FRONTIER_MARK item in cons.FRONTIER_MARKS)
            {
                if(!item.IsEmpty())
                {
                    OTPR_FRONTIER_MARK_v1_8 otpr_frontier_mark = ConsFrontier_mark2OtprFrontier_mark(item);
                    otpr_frontier_marks.Add(otpr_frontier_mark);
                }
            }
            return otpr_frontier_marks;
        }

        OTPR_FRONTIER_MARK_v1_8 ConsFrontier_mark2OtprFrontier_mark(CONS_FRONTIER_MARK cons_frontier_mark)
        {
            var otpr_frontier_mark = new OTPR_FRONTIER_MARK_v1_8();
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
        /// Same pattern: null in gives null out, and empty pass marks are skipped without removing
        /// the list.
        /// </summary>
        List<OTPR_PASS_MARK_v1_8> GetOTPRPass_marks()
        {
            if(cons.PASS_MARKS == null)
            {
                return null;
            }
            List<OTPR_PASS_MARK_v1_8> otpr_pass_marks = new List<OTPR_PASS_MARK_v1_8>();
            foreach(CONS_PASS_MARK item in cons.PASS_MARKS)
            {
                if(!item.IsEmpty())
                {
                    OTPR_PASS_MARK_v1_8 otpr_pass_mark = ConsPass_mark2OtprPass_mark(item);
                    otpr_pass_marks.Add(otpr_pass_mark);
                }
            }
            return otpr_pass_marks;
        }

        OTPR_PASS_MARK_v1_8 ConsPass_mark2OtprPass_mark(CONS_PASS_MARK cons_pass_mark)
        {
            OTPR_PASS_MARK_v1_8 otpr_pass_mark = new OTPR_PASS_MARK_v1_8();
            otpr_pass_mark.carrier_kod = cons_pass_mark.carrier_code;
            otpr_pass_mark.carrier_name = cons_pass_mark.carrier_name;
            otpr_pass_mark.esr = cons_pass_mark.esr;
            otpr_pass_mark.esr_name = cons_pass_mark.esr_name;
            otpr_pass_mark.pass_date = cons_pass_mark.pass_date;
            otpr_pass_mark.zd_kod = cons_pass_mark.rw_smgs;
            return otpr_pass_mark;
        }

        /// <summary>
        /// Same pattern for delay prolongations: empty entries are dropped, and a null source gives
        /// null.
        /// </summary>
        List<OTPR_PROLONGATION_v1_8> GetOTPRProlongations()
        {
            if(cons.PROLONGATIONS == null)
            {
                return null;
            }
            List<OTPR_PROLONGATION_v1_8> otpr_prolongations = new List<OTPR_PROLONGATION_v1_8>();
            foreach(CONS_PROLONGATION item in cons.PROLONGATIONS)
            {
                if(!item.IsEmpty())
                {
                    OTPR_PROLONGATION_v1_8 otpr_prolongation = ConsProlongation2OtprProlongation(item);
                    otpr_prolongations.Add(otpr_prolongation);
                }
            }
            return otpr_prolongations;
        }

        OTPR_PROLONGATION_v1_8 ConsProlongation2OtprProlongation(CONS_PROLONGATION cons_prolongation)
        {
            OTPR_PROLONGATION_v1_8 otpr_prolongation = new OTPR_PROLONGATION_v1_8();
            otpr_prolongation.carrier_kod = cons_prolongation.carrier_code;
            otpr_prolongation.carrier_name = cons_prolongation.carrier_name;
            // The delay interval is copied with its ends swapped into the target's naming: date_to
            // becomes date_end_delay and date_from becomes date_start_delay.
            otpr_prolongation.date_end_delay = cons_prolongation.date_to;
            otpr_prolongation.date_start_delay = cons_prolongation.date_from;
            otpr_prolongation.esr = cons_prolongation.esr;
            otpr_prolongation.esr_name = cons_prolongation.esr_name;
            otpr_prolongation.reason = cons_prolongation.code;
            // A null or empty type_pr becomes "0", so the target always carries a type value.
            otpr_prolongation.type = String.IsNullOrEmpty(cons_prolongation.type_pr) ? "0" : cons_prolongation.type_pr;
            otpr_prolongation.user_reason_name = cons_prolongation.user_reason_name;
            otpr_prolongation.zd_kod = cons_prolongation.rw_smgs;
            return otpr_prolongation;
        }

        // корректировка признака категории отправки для неполновагонных
        OTPR_v1_8 ConsCategory2Otpr(CONSIGNMENT cons, OTPR_v1_8 otpr)
        {
            // For the no_work_park category, priznak is set to "1" and vid is derived from the
            // contents. For example, three containers with route_num set give container_route, and
            // three containers without it give container_group.
            if(cons.category == CONSIGNMENT.Category.no_work_park.ToString("D"))
            {
                otpr.priznak = "1";

                // Containers are checked before wagons. A consignment with exactly one container
                // is classed as a single container no matter how many wagons it has.
                if(cons.CONTAINERS != null && cons.CONTAINERS.Count == 1)//Одиночный контейнер.
                    otpr.vid = CONSIGNMENT.Category.container.ToString("D");
                else if(cons.CONTAINERS != null && cons.CONTAINERS.Count > 1)
                {
                    if(cons.route_num != null)//Маневровый контейнерный маршрут.
                        otpr.vid = CONSIGNMENT.Category.container_route.ToString("D");
                    else//Неполный контейнерный поезд.
                        otpr.vid = CONSIGNMENT.Category.container_group.ToString("D");
                }
                else if(cons.WAGONS != null && cons.WAGONS.Count > 1)
                {
                    if(cons.route_num != null)//Маневровый вагонный маршрут.
                        otpr.vid = CONSIGNMENT.Category.route.ToString("D");
                    else//Попутки.
                        otpr.vid = CONSIGNMENT.Category.wagon_group.ToString("D");
                }
                else
                    otpr.vid = CONSIGNMENT.Category.wagon.ToString("D");
            }
            else
            {
                // For every other category, priznak is cleared and vid copies the category string
                // unchanged.
                otpr.priznak = null;
                otpr.vid = cons.category;
            }

            return otpr;
        }

        /// <summary>
        /// Attaches the consignment's top-level payments to the payer objects already in
        /// otpr.PAYERS. It returns otpr unchanged when there are no payments.
        /// </summary>
        OTPR_v1_8 ConsPayments2Otpr(List<CONS_PAYMENT> cons_payments, List<CONS_GU57> cons_gu57s, OTPR_v1_8 otpr)
        {
            if(cons_payments == null)
            {
                return otpr;
            }

            // Removes duplicate entries directly from cons.PAYMENTS, so the consignment itself
            // changes before the loop reads it.
            DeleteDublicateArrivalPayments(cons_payments);

            var depar_payer = FindOtprPayer(otpr, OTPR_PL_v1_8.TYPE.DEPARTURE_PAYER);
            var arriv_payer = FindOtprPayer(otpr, OTPR_PL_v1_8.TYPE.ARRIVAL_PAYER);
            // uz_payer is non-null only when type_pay is the UZ type and some payer has the UZ
            // administration code. In that case it takes over all routing below.
            var uz_payer = FindOtprUzPayer(otpr, true);

            foreach(CONS_PAYMENT cons_pay in cons_payments)// заполняем сборы
            {
                // PaysDB maps a code and direction pair to a pre-filled OTPR pay object. A null
                // result means the code is not mapped, and the payment is skipped.
                var otpr_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_8>(cons_pay.code, cons_pay.direction);

                if(otpr_pay != null)// коды собираем если нужные и совпали с ссылочными
                {
                    // In UZ mode only arrival payments are attached, and only their sum is set.
                    // Departure payments are dropped, and currency, station and date are not
                    // filled.
                    if(uz_payer != null)
                    {
                        if(cons_pay.direction == CONS_PAYMENT.DIRECTION.ARRIVAL.ToString("D"))
                        {
                            otpr_pay.summa = ConsSum2OtprSum(cons_pay.sum);
                            uz_payer.AddPay(otpr_pay);
                        }
                    }
                    else
                    {
                        // Cash payments look up their receipt by code and direction. The first
                        // matching GU57 entry provides the receipt number and series.
                        if(cons_pay.money_type == CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D"))
                        {
                            var cons_gu57 = FindGU57(cons_gu57s, cons_pay.code, cons_pay.direction);
                            if(cons_gu57 != null)// есть если сбор наличными
                            {
                                otpr_pay.nom_doc = cons_gu57.num;
                                otpr_pay.ser_doc = cons_gu57.series;
                            }
                        }
                        // A payment is kept only if the lookup gave it a kod or a cash receipt
                        // number was found. Otherwise it is silently discarded.
                        if(otpr_pay.kod != null || otpr_pay.nom_doc != null)
                        {
                            otpr_pay.summa = ConsSum2OtprSum(cons_pay.sum);
                            otpr_pay.currency = cons_pay.currency;
                            // A missing currency is replaced with the fixed code "980".
                            if(otpr_pay.currency == null)
                                otpr_pay.currency = "980";
                            otpr_pay.stn = cons_pay.stn;              // код ЕСР
                            otpr_pay.date = cons_pay.date;
                            // Only an explicit MANUAL hand_mode marks the payment as manual. Any
                            // other value, including null, marks it as automatic.
                            otpr_pay.pr_avt = (cons_pay.hand_mode == CONS_PAYMENT.HAND_MODE.MANUAL.ToString("D")) ? OTPR_PAY_v1_8.PR_AVT.MANUAL.ToString("D") : OTPR_PAY_v1_8.PR_AVT.AUTOMATIC.ToString("D");
                            // Each payment goes to the payer of the matching type. When that payer
                            // is missing, the built payment object is discarded.
                            if(cons_pay.direction == CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D"))
                            {
                                if(depar_payer != null)
                                    depar_payer.AddPay(otpr_pay);
                            }
                            else if(cons_pay.direction == CONS_PAYMENT.DIRECTION.ARRIVAL.ToString("D"))
                            {
                                if(arriv_payer != null)
                                    arriv_payer.AddPay(otpr_pay);
                            }
                        }
                    }
                }
            }
            return otpr;
        }

        /// <summary>
        /// With check_pay_type set, the search only runs when type_pay equals the UZ payment type.
        /// It returns the first payer whose kod_adm is the UZ railway code, or null.
        /// </summary>
        OTPR_PL_v1_8 FindOtprUzPayer(OTPR_v1_8 otpr, bool check_pay_type)
        {
            if(otpr.PAYERS == null)
                return null;

            if(check_pay_type && otpr.type_pay != CONS_PAY_INFO.PAY_TYPE.UZ.ToString("D"))
                return null;

            string uz_code = CONSIGNMENT.RAILWAY.UZ.ToString("D");

            foreach(var item in otpr.PAYERS)
            {
                if(item.kod_adm == uz_code)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Returns the first payer whose type string equals the enum's numeric form. Later payers
        /// of the same type are never found.
        /// </summary>
        OTPR_PL_v1_8 FindOtprPayer(OTPR_v1_8 otpr, OTPR_PL_v1_8.TYPE type)
        {
            if(otpr.PAYERS == null)
                return null;

            string str_type = type.ToString("D");
            foreach(var item in otpr.PAYERS)
            {
                if(item.type == str_type)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first receipt whose code and direction both match. A null list or a null
        /// code gives null without searching.
        /// </summary>
        CONS_GU57 FindGU57(List<CONS_GU57> cons_gu57s, string payment_code, string payment_direction)
        {
            if(cons_gu57s == null || payment_code == null)
                return null;

            foreach(var item in cons_gu57s)
            {
                if(item.code == payment_code && item.direction == payment_direction)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// A shared static array, so ConsSum2OtprSum does not allocate a new separator array on
        /// each call.
        /// </summary>
        static char[] g_cons_sum_separator = new char[] { '.' };

        /// <summary>
        /// Параметры:
        /// cons_sum:  Стоимость в формате рубли.копейки
        /// </summary>
        /// <param name="cons_sum"></param>
        /// <returns></returns>
        static public string ConsSum2OtprSum(string cons_sum)
        {
            // Turns a "units.cents" string into one string of minor units by dropping the dot. A
            // null input gives null.
            if(cons_sum == null)
                return null;

            // Splits on '.' only. A comma decimal separator is not recognised, so "12,5" is
            // treated as having no fraction.
            string[] ar = cons_sum.Split(g_cons_sum_separator);
            // Without a dot, two zeros are appended: "12" becomes "1200", and an empty string
            // becomes "00".
            if(ar.Length <= 1)
                return cons_sum + "00";

            //ar.Length > 1
            if(ar[1].Length == 0)
                ar[1] = "00";
            else if(ar[1].Length == 1)
                ar[1] += "0";

            // Only the first two fraction digits are kept, and the rest are cut off without
            // rounding. "12.345" gives "1234", and text after a second dot is ignored, so "1.2.3"
            // gives "120".
            string res = ar[0] + ar[1].Substring(0, 2);
            return res;
        }
        /// <summary>
        /// Returns the transplan of the route that cons.GetRoute reports as current. It gives null
        /// when FROM_TO is null or no current route exists.
        /// </summary>
        string GetTransplan(CONSIGNMENT cons)
        {
            if(cons.FROM_TO == null)
                return null;

            var cons_from_to = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            if(cons_from_to != null)
                return cons_from_to.transplan;
            return null;
        }

        /// <summary>
        /// Copies the payment type, distance, carriage schemas and tariff coefficients from
        /// PAY_INFO into otpr. type_pay set here is what FindOtprUzPayer checks later.
        /// </summary>
        OTPR_v1_8 ConsPayInfo2OtprTaks(CONS_PAY_INFO cons_pay_info, OTPR_v1_8 otpr)
        {
            if(cons_pay_info == null)
                return otpr;

            otpr.type_pay = cons.PAY_INFO.pay_type;									//ТИП ОПЛАТИ
            // A non-empty manual distance wins and also sets pr_distance to "1". Otherwise the
            // automatic distance is used and pr_distance is left unchanged.
            if(cons.PAY_INFO.hand_distance != null && cons.PAY_INFO.hand_distance.Length > 0)
            {
                otpr.pr_distance = "1";
                otpr.distance_way = cons.PAY_INFO.hand_distance;
            }
            else
                otpr.distance_way = cons.PAY_INFO.distance;

            // Manual schemas are added before automatic ones in the same list, with one entry for
            // each comma-separated code.
            otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.hand_carry_sch, true, otpr.SCHEMA);
            otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.carry_sch, false, otpr.SCHEMA);

            // TAKS_ARR_v1_8 assembling
            if(cons.PAY_INFO.coeff != null
                || cons.PAY_INFO.hand_coeff != null
                || cons.PAY_INFO.coeff_hilo != null
                || cons.PAY_INFO.hand_coeff_hilo != null
                || cons.PAY_INFO.tariff_code != null
                || cons.PAY_INFO.hand_tariff_code != null
                )
            {
                // TAKS is built only when at least one coefficient or tariff code is present, as
                // the condition above checks.
                List<OTPR_TAKS_v1_8> otpr_taks_arr = new List<OTPR_TAKS_v1_8>();
                List<OTPR_TAKS_v1_8> otpr_iskl_tariff = null;
                if(cons.PAY_INFO != null)
                    otpr_iskl_tariff = ReadTariffs(cons.PAY_INFO.tariff_code, cons.PAY_INFO.hand_tariff_code);

                // Coefficient entries are created in a fixed order: coeff, hand_coeff, coeff_hilo,
                // hand_coeff_hilo. For example, coeff and hand_coeff with tariff_code "a,b,c" give
                // coeff+a, hand_coeff+b, and then a separate entry for c.
                if(cons.PAY_INFO.coeff != null)
                {
                    var otpr_taks = new OTPR_TAKS_v1_8();
                    otpr_taks.coeff_value = cons.PAY_INFO.coeff;
                    otpr_taks.coeff_mode = OTPR_TAKS_v1_8.COEFF_MODE.AUTOMATIC.ToString("D");
                    AddIsklTariff(otpr_taks, ref otpr_iskl_tariff);
                    otpr_taks_arr.Add(otpr_taks);
                }

                if(cons.PAY_INFO.hand_coeff != null)
                {
                    var otpr_taks = new OTPR_TAKS_v1_8();
                    otpr_taks.coeff_value = cons.PAY_INFO.hand_coeff;
                    otpr_taks.coeff_mode = OTPR_TAKS_v1_8.COEFF_MODE.MANUAL.ToString("D");
                    AddIsklTariff(otpr_taks, ref otpr_iskl_tariff);
                    otpr_taks_arr.Add(otpr_taks);
                }

                if(cons.PAY_INFO.coeff_hilo != null)
                {
                    var otpr_taks = new OTPR_TAKS_v1_8();
                    otpr_taks.coeff_value = cons.PAY_INFO.coeff_hilo;
                    otpr_taks.coeff_mode = OTPR_TAKS_v1_8.COEFF_MODE.AUTOMATIC.ToString("D");
                    // The two hilo coefficients are tagged COEFF_TYPE3_UP_DOWN. The plain
                    // coefficients leave coeff_type unassigned.
                    otpr_taks.coeff_type = OTPR_TAKS_v1_8.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D");
                    AddIsklTariff(otpr_taks, ref otpr_iskl_tariff);
                    otpr_taks_arr.Add(otpr_taks);
                }

                if(cons.PAY_INFO.hand_coeff_hilo != null)
                {
                    var otpr_taks = new OTPR_TAKS_v1_8();
                    otpr_taks.coeff_value = cons.PAY_INFO.hand_coeff_hilo;
                    otpr_taks.coeff_mode = OTPR_TAKS_v1_8.COEFF_MODE.MANUAL.ToString("D");
                    otpr_taks.coeff_type = OTPR_TAKS_v1_8.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D");
                    AddIsklTariff(otpr_taks, ref otpr_iskl_tariff);
                    otpr_taks_arr.Add(otpr_taks);
                }

                // Each tariff left after the coefficients gets its own entry with no coefficient.
                // The loop ends because AddIsklTariff removes one item on every pass.
                while(otpr_iskl_tariff != null && otpr_iskl_tariff.Count > 0)
                {
                    var otpr_taks = new OTPR_TAKS_v1_8();
                    AddIsklTariff(otpr_taks, ref otpr_iskl_tariff);
                    otpr_taks_arr.Add(otpr_taks);
                }

                // The list can still be empty here, for example when tariff_code is "" and no
                // coefficient is set. In that case TAKS keeps its previous value.
                if(otpr_taks_arr.Count > 0)
                    otpr.TAKS = otpr_taks_arr;
            }

            return otpr;
        }

        /// <summary>
        /// Copies the exclusion mode and tariff from the head of the queue into taks, then removes
        /// that head. An empty or null queue leaves taks without a tariff.
        /// </summary>
        void AddIsklTariff(OTPR_TAKS_v1_8 taks, ref List<OTPR_TAKS_v1_8> tariff)
        {
            if(tariff == null || tariff.Count == 0)
                return;
            var cur_tariff = tariff[0];
            taks.iskl_mode = cur_tariff.iskl_mode;
            taks.iskl_tar = cur_tariff.iskl_tar;
            tariff.RemoveAt(0);
        }

        /// <summary>
        /// Builds a list with one entry per comma-separated tariff, with the automatic ones before
        /// the manual ones. Items are not trimmed and empty items are kept, so "a,,b" gives three
        /// entries and "a, b" keeps the space in " b".
        /// </summary>
        List<OTPR_TAKS_v1_8> ReadTariffs(string cons_tariff, string cons_hand_tariff)
        {
            List<OTPR_TAKS_v1_8> res = null;

            if(!String.IsNullOrEmpty(cons_tariff))
            {
                if(res == null)
                    res = new List<OTPR_TAKS_v1_8>();
                foreach(var item in cons_tariff.Split(','))
                {
                    var otpr_taks = new OTPR_TAKS_v1_8();
                    otpr_taks.iskl_mode = OTPR_TAKS_v1_8.ISKL_MODE.AUTOMATIC.ToString("D");
                    otpr_taks.iskl_tar = item;
                    res.Add(otpr_taks);
                }
            }
            if(!String.IsNullOrEmpty(cons_hand_tariff))
            {
                if(res == null)
                    res = new List<OTPR_TAKS_v1_8>();
                foreach(var item in cons_hand_tariff.Split(','))
                {
                    var otpr_taks = new OTPR_TAKS_v1_8();
                    otpr_taks.iskl_mode = OTPR_TAKS_v1_8.ISKL_MODE.MANUAL.ToString("D");
                    otpr_taks.iskl_tar = item;
                    res.Add(otpr_taks);
                }
            }

            // Returns null when both inputs are null or empty, which AddIsklTariff and the while
            // loop above both accept.
            if(res == null) return null;
            if(res.Count <= 0) return null;
            return res;
        }

        /// <summary>
        /// Takes the place weights from CARGO_INFO and counts the packages over every cargo of
        /// every wagon. Returns null when IsEmpty reports nothing set.
        /// </summary>
        OTPR_PAC_v1_8 Cons2OtprPac(CONSIGNMENT cons)
        {
            var otpr_pac = new OTPR_PAC_v1_8();
            if(cons.CARGO_INFO != null)
            {
                otpr_pac.weight_place_br = cons.CARGO_INFO.place_brutto;
                otpr_pac.weight_place_net = cons.CARGO_INFO.place_netto;
            }
            int pac_cnt = 0;
            if(cons.WAGONS != null)
            {
                foreach(var item in cons.WAGONS)
                    pac_cnt += TotalPlaces(item.CARGOS);
            }
            // A total of zero leaves kol_pac unset. For example, cargos with places "3" and "4" in
            // two different wagons give "7".
            if(pac_cnt > 0) otpr_pac.kol_pac = Convert.ToString(pac_cnt);
            return otpr_pac.IsEmpty() ? null : otpr_pac;
        }

        /// <summary>
        /// Adds up the places of the given cargos and skips null counts. A null list counts as 0.
        /// </summary>
        int TotalPlaces(List<CONS_CARGO> cons_cargos)
        {
            if(cons_cargos == null)
                return 0;
            int total = 0;
            foreach(var item in cons_cargos)
            {
                if(item.places != null)
                    total += Convert.ToInt32(item.places);
            }
            return total;
        }

        /// <summary>
        /// Returns null for a null or empty list. Otherwise each condition maps through the
        /// constructor with its code, its parameter and its param_de text, in the source order.
        /// </summary>
        List<OTPR_COMMERCIAL_CONDITION_v1_8> ConsCommercialConds2Otpr(List<CONS_COMMERCIAL_CONDITION> cons_conds)
        {
            if((cons_conds == null) || (cons_conds.Count == 0)) return null;
            var otpr_conds = new List<OTPR_COMMERCIAL_CONDITION_v1_8>();
            foreach(var item in cons_conds)
            {
                otpr_conds.Add(new OTPR_COMMERCIAL_CONDITION_v1_8(item.code, item.param, item.param_de));
            }
            return otpr_conds;
        }

        /// <summary>
        /// Same shape as the commercial conditions: null or empty gives null, and each statement
        /// keeps code, param and param_de.
        /// </summary>
        List<OTPR_SENDER_STATMENT_v1_8> ConsSenderStatments2Otpr(List<CONS_SENDER_STATEMENT> cons_statments)
        {
            if((cons_statments == null) || (cons_statments.Count == 0)) return null;
            var otpr_statments = new List<OTPR_SENDER_STATMENT_v1_8>();
            foreach(var item in cons_statments)
            {
                otpr_statments.Add(new OTPR_SENDER_STATMENT_v1_8(item.code, item.param, item.param_de));
            }
            return otpr_statments;
        }

        /// <summary>
        /// Null or empty gives null. Each sender document copies its id, description, date, number,
        /// type, type name, railway code and count through the constructor.
        /// </summary>
        List<OTPR_SENDER_DOC_v1_8> ConsSenderDocs2Otpr(List<CONS_SENDER_DOC> cons_sender_docs)
        {
            if((cons_sender_docs == null) || (cons_sender_docs.Count == 0)) return null;
            var otpr_sender_docs = new List<OTPR_SENDER_DOC_v1_8>();
            foreach(var item in cons_sender_docs)
            {
                otpr_sender_docs.Add(new OTPR_SENDER_DOC_v1_8(item.id, item.description, item.doc_date, item.doc_num, item.doc_type, item.doc_type_name, item.rw_smgs, item.doc_count));
            }
            return otpr_sender_docs;
        }

        /// <summary>
        /// Returns null when the consignment has no special conditions. Each condition carries its
        /// code, its value and three scrap metal details.
        /// </summary>
        List<OTPR_SPEC_COND_v1_8> ConsSpecialCond2Otpr(List<CONS_SPECIAL_COND> cons_special_conds)
        {
            if((cons.SPECIAL_CONDS == null) || (cons.SPECIAL_CONDS.Count == 0)) return null;
            var otpr_spec_conds = new List<OTPR_SPEC_COND_v1_8>();

            foreach(var item in cons_special_conds)
            {
                otpr_spec_conds.Add(new OTPR_SPEC_COND_v1_8(item.code, item.val, item.scrap_metal_name, item.scrap_metal_owner, item.scrap_metal_code));
            }

            return otpr_spec_conds;
        }

        /// <summary>
        /// Null or empty gives null. Each railway statement copies code, param and param_de field
        /// by field.
        /// </summary>
        List<OTPR_RW_STATMENT_v1_8> ConsRWStatments2Otpr(List<CONS_RW_STATMENT> cons_statments)
        {
            if(cons_statments == null || cons_statments.Count == 0)
                return null;

            var otpr_statments = new List<OTPR_RW_STATMENT_v1_8>();
            foreach(var cons_statment in cons_statments)
            {
                var otpr_statment = new OTPR_RW_STATMENT_v1_8();
                otpr_statment.code = cons_statment.code;
                otpr_statment.param = cons_statment.param;
                otpr_statment.param_de = cons_statment.param_de;
                otpr_statments.Add(otpr_statment);
            }

            return otpr_statments;
        }

        /// <summary>
        /// Converts every consignment payer with ToOTPRPayer and skips none. The list keeps the
        /// source order, which decides which payer FindOtprPayer finds first for each type.
        /// </summary>
        List<OTPR_PL_v1_8> ConsPayers2OtprPayers(List<CONS_PAYER> cons_payers)
        {
            if(cons.PAYERS == null)
                return null;

            var otpr_payers = new List<OTPR_PL_v1_8>();
            foreach(CONS_PAYER cons_payer in cons.PAYERS)
            {
                OTPR_PL_v1_8 otpr_payer = ToOTPRPayer(cons_payer);
                otpr_payers.Add(otpr_payer);
            }

            return otpr_payers;
        }

        /// <summary>
        /// index is the position string chosen by the caller. The localized names and the joints
        /// are attached only when the source has them.
        /// </summary>
        OTPR_ROUTE_v1_8 ConsFromTo2OtrpRoute(CONS_FROM_TO cons_route, string route_index)
        {
            if(cons_route == null)
                return null;

            var otpr_route = new OTPR_ROUTE_v1_8();
            otpr_route.index = route_index;
            otpr_route.stn_from = cons_route.stn_from;
            otpr_route.name_from = cons_route.name_from;
            otpr_route.rw_from = cons_route.rw_from;
            otpr_route.stn_to = cons_route.stn_to;
            otpr_route.name_to = cons_route.name_to;
            otpr_route.rw_to = cons_route.rw_to;
            otpr_route.zd_otpr = cons_route.rw_smgs_from;
            otpr_route.zd_nazn = cons_route.rw_smgs_to;
            if(cons_route.FROM_TO_LOC != null)
            {
                otpr_route.LOCALIZATION = new OTPR_ROUTE_LOC_v1_8();
                otpr_route.LOCALIZATION.lang = cons_route.FROM_TO_LOC.lang;
                otpr_route.LOCALIZATION.name_from = cons_route.FROM_TO_LOC.name_from;
                otpr_route.LOCALIZATION.name_to = cons_route.FROM_TO_LOC.name_to;
            }
            otpr_route.JOINTS = CreateJointsFromConsJoints(cons_route.JOINTS);
            return otpr_route;
        }

        /// <summary>
        /// Returns null for a null or empty list. Each joint is added to the list first and filled
        /// afterwards, which works because the list holds a reference to the object.
        /// </summary>
        List<OTPR_JOINT_v1_8> CreateJointsFromConsJoints(List<CONS_JOINT> cons_joints)
        {
            if(cons_joints == null || cons_joints.Count == 0)
                return null;

            List<OTPR_JOINT_v1_8> otpr_joints = new List<OTPR_JOINT_v1_8>();
            foreach(CONS_JOINT cons_joint in cons_joints)
            {
                OTPR_JOINT_v1_8 otpr_joint = new OTPR_JOINT_v1_8();
                otpr_joints.Add(otpr_joint);
                otpr_joint.cross_time = cons_joint.cross_time;
                otpr_joint.direction = cons_joint.direction;
                otpr_joint.admin = cons_joint.rw_id;
                otpr_joint.port_name = cons_joint.port_name;
                otpr_joint.zd_kod = cons_joint.rw_smgs;
                otpr_joint.stn = cons_joint.stn;
                otpr_joint.stn_name = cons_joint.name;

                // With _IsSMGS2015 set, admin is replaced by the last two characters of zd_kod, so
                // "1234" gives "34", and a null zd_kod gives null.
                if(_IsSMGS2015)
                    otpr_joint.admin = this.GetTwoLastChars(otpr_joint.zd_kod);

                if(cons_joint.LOCALIZATION != null)
                {
                    otpr_joint.LOCALIZATION = new OTPR_JOINT_LOC_v1_8();
                    otpr_joint.LOCALIZATION.lang = cons_joint.LOCALIZATION.lang;
                    otpr_joint.LOCALIZATION.stn_name = cons_joint.LOCALIZATION.name;
                }

            }
            return otpr_joints;
        }

        /// <summary>
        /// The current number of routes doubles as the next route index, so the first route
        /// appended gets "0" and the next gets "1".
        /// </summary>
        int RouteCount(OTPR_v1_8 otpr)
        {
            if(otpr.ROUTE == null)
                return 0;
            return otpr.ROUTE.Count;
        }

        /// <summary>
        /// Appends the previous route first and then places the current route, either into ROUTE or
        /// into OTPRDP for addon sending. Returns otpr unchanged when FROM_TO is null or empty.
        /// </summary>
        OTPR_v1_8 ConsRoute2Otpr(List<CONS_FROM_TO> cons_routes, OTPR_v1_8 otpr)
        {
            if(cons_routes == null || cons_routes.Count == 0)
                return otpr;

            var cur_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            // When both routes exist, the previous route gets index "0" and the current one gets
            // "1". A current route alone gets "0".
            var renew_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);
            if(renew_route != null)
            {
                var otpr_route = ConsFromTo2OtrpRoute(renew_route, RouteCount(otpr).ToString());
                if(otpr.ROUTE == null)
                    otpr.ROUTE = new List<OTPR_ROUTE_v1_8>();
                // With _IsSMGS2015 set, rw_from and rw_to are overwritten by the last two
                // characters of the matching zd codes, e.g. zd_otpr "1234" gives rw_from "34".
                if(_IsSMGS2015 && otpr_route != null)
                {
                    otpr_route.rw_from = this.GetTwoLastChars(otpr_route.zd_otpr);
                    otpr_route.rw_to = this.GetTwoLastChars(otpr_route.zd_nazn);
                }
                otpr.ROUTE.Add(otpr_route);
            }


            if(cur_route != null)
            {
                var otpr_route = ConsFromTo2OtrpRoute(cur_route, RouteCount(otpr).ToString());

                // For addon sending, the current route is not added to ROUTE. It becomes the
                // OTPRDP block, with the old series and number as the base document.
                if(cons.trans_kind == CONSIGNMENT.TRANS_KIND.ADDON_SENDING.ToString("D"))
                {
                    otpr.OTPRDP = new OTPR_DP_v1_8();
                    otpr.OTPRDP.admin_otpr = otpr_route.rw_from;
                    otpr.OTPRDP.stn_otpr = otpr_route.stn_from;
                    otpr.OTPRDP.stn_name_otpr = otpr_route.name_from;
                    otpr.OTPRDP.zd_otpr = otpr_route.zd_otpr;
                    otpr.OTPRDP.zd_nazn = otpr_route.zd_nazn;

                    if(_IsSMGS2015 && otpr_route != null)
                        otpr.OTPRDP.admin_otpr = this.GetTwoLastChars(otpr_route.zd_otpr);
                    if(otpr_route.LOCALIZATION != null)
                    {
                        otpr.OTPRDP.LOCALIZATION = new OTPR_DP_LOC_v1_8();
                        otpr.OTPRDP.LOCALIZATION.lang = otpr_route.LOCALIZATION.lang;
                        otpr.OTPRDP.LOCALIZATION.stn_name_otpr = otpr_route.LOCALIZATION.name_from;
                    }
                    otpr.OTPRDP.ser_osn_doc = cons.seria_old;
                    otpr.OTPRDP.nom_osn_doc = cons.num_old;

                    // OTPRDP shares the joint list object of the route built above, and that route
                    // object is not stored anywhere else.
                    otpr.OTPRDP.JOINTS = otpr_route.JOINTS;
                }
                else
                {
                    if(otpr.ROUTE == null)
                        otpr.ROUTE = new List<OTPR_ROUTE_v1_8>();
                    if(_IsSMGS2015 && otpr_route != null)
                    {
                        otpr_route.rw_from = this.GetTwoLastChars(otpr_route.zd_otpr);
                        otpr_route.rw_to = this.GetTwoLastChars(otpr_route.zd_nazn);
                    }
                    otpr.ROUTE.Add(otpr_route);

                    // PEREADR_INFO is created by whichever of three sources appears first: the old
                    // document number or series, the old payment type, or the first redirect time.
                    // Later sources add to the same object.
                    if(cons.seria_old != null || cons.num_old != null)//1-й перпредел Информация о передаче по накладной
                    {
                        otpr_route.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_8();
                        otpr_route.PEREADR_INFO.ser_perv_doc = cons.seria_old;
                        otpr_route.PEREADR_INFO.nom_perv_doc = cons.num_old;
                    }
                    if(cons.PAY_INFO != null && cons.PAY_INFO.pay_type_old != null)// 2-й перпредел тип оплаты на пред документе
                    {
                        if(otpr_route.PEREADR_INFO == null)
                            otpr_route.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_8();
                        otpr_route.PEREADR_INFO.type_pay_old = cons.PAY_INFO.pay_type_old;
                    }
                    // Only the first REDIRECT entry is used, and only when its redirect_time is
                    // set.
                    if(cons.REDIRECT != null && cons.REDIRECT.Count > 0 && cons.REDIRECT[0].redirect_time != null)// 3-й Дата перепрвеления
                    {
                        if(otpr_route.PEREADR_INFO == null)
                            otpr_route.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_8();
                        otpr_route.PEREADR_INFO.date_pereadr = cons.REDIRECT[0].redirect_time;// Дата перенаправления из информации перенаправления по внутренней документации
                    }

                }
            }
            return otpr;
        }

        /// <summary>
        /// Copies the recipient's address, passport, warrant and delivery note onto top-level OTPR
        /// fields. The representative name goes onto the recipient client.
        /// </summary>
        OTPR_v1_8 ConsCargoRecipient(CONS_CARGO_RECIPIENT cargo_recipient, OTPR_v1_8 otpr)
        {
            if(cargo_recipient == null)
                return otpr;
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
            // A null name leaves CLIENTS untouched. Otherwise the name goes onto the first
            // RECEPIENT client, or onto a new client that has only its type and that name.
            if(cargo_recipient.name != null)
            {
                var client = GetClient(otpr, OTPR_CLIENT_TYPE.RECEPIENT);
                if(client == null)
                {
                    if(otpr.CLIENTS == null)
                        otpr.CLIENTS = new List<OTPR_CLIENT_v1_8>();
                    client = new OTPR_CLIENT_v1_8();
                    client.type = OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
                    otpr.CLIENTS.Add(client);
                }
                client.representative_pib = cargo_recipient.name;

            }
            return otpr;
        }

        /// <summary>
        /// Returns the first client whose type equals the enum's numeric form, or null when there
        /// are no clients.
        /// </summary>
        OTPR_CLIENT_v1_8 GetClient(OTPR_v1_8 otpr, OTPR_CLIENT_TYPE type)
        {
            if(otpr.CLIENTS == null)
                return null;

            string type_str = type.ToString("D");
            foreach(var item in otpr.CLIENTS)
            {
                if(item.type == type_str)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Copies every CIM field one to one. Returns null when IsEmpty reports nothing set, so the
        /// section is left out.
        /// </summary>
        OTPR_CIM_INFO_v1_8 ConsCimInfo2Otpr(CONS_CIM_INFO cons_cim_info)
        {
            if(cons_cim_info == null)
                return null;

            OTPR_CIM_INFO_v1_8 otpr_cim_info = new OTPR_CIM_INFO_v1_8();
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
            otpr_cim_info.weight_name_de = cons_cim_info.weight_name_de;
            return otpr_cim_info.IsEmpty() ? null : otpr_cim_info;
        }

        /// <summary>
        /// A null or empty source leaves SHTEMPELS as it was. Otherwise the section is replaced by
        /// the newly built list, in the source order.
        /// </summary>
        OTPR_v1_8 ConsShtempel2Otpr(List<CONS_SHTEMPEL> cons_shtempels, OTPR_v1_8 otpr)
        {
            if(cons_shtempels == null || cons_shtempels.Count == 0)
                return otpr;

            var otpr_shtempels = new List<OTPR_SHTEMPEL_v1_8>();
            foreach(var cons_shtempel in cons_shtempels)
            {
                var otpr_shtempel = new OTPR_SHTEMPEL_v1_8();
                otpr_shtempel.column_num = cons_shtempel.column_num;
                otpr_shtempel.nom_sht = cons_shtempel.cod;
                otpr_shtempel.info_sht = cons_shtempel.info;
                otpr_shtempels.Add(otpr_shtempel);
            }

            otpr.SHTEMPELS = otpr_shtempels;

            return otpr;
        }

        /// <summary>
        /// Only the first cashier with direction "0" is used, and only its last name goes into
        /// name_tov. Cashiers after it are ignored.
        /// </summary>
        OTPR_v1_8 ConsCashier2Otpr(List<CONS_CASHIER> cashiers, OTPR_v1_8 otpr)
        {
            if(cashiers == null)
                return otpr;

            foreach(var item in cashiers)
            {
                if(item.direction == "0")// ref => ALRERO.CONS_CASHIER::direction (0 - отправления, 1 - назначения)
                {
                    var text = otpr.TEXT;
                    if(text == null)
                        text = otpr.TEXT = new OTPR_TEXT_v1_8();
                    text.name_tov = item.last_name;// только фамилия
                    break;
                }
            }
            return otpr;
        }

        /// <summary>
        /// The guard and the scalar copies read cons.CARGO_INFO, which ToOTPR passes in as
        /// cargo_info, so both refer to the same object there.
        /// </summary>
        OTPR_v1_8 CargoInfo2Otpr(CONS_CARGO_INFO cargo_info, OTPR_v1_8 otpr)
        {
            if(cons.CARGO_INFO == null)
                return otpr;

            otpr.pr_vohr = cons.CARGO_INFO.guard;
            // freeze "0" is treated as the default and not copied, like foreign_not_accept in
            // ToOTPR.
            if(cons.CARGO_INFO.freeze != null && cons.CARGO_INFO.freeze != "0")
                otpr.freeze = cons.CARGO_INFO.freeze;
            otpr.loader = cons.CARGO_INFO.loader;
            otpr.metod = cons.CARGO_INFO.method;
            otpr.measure_equip_num = cons.CARGO_INFO.measure_equip_num;
            otpr.country_otpr = cons.CARGO_INFO.country_from;
            otpr.country_nazn = cons.CARGO_INFO.country_to;
            var text = otpr.TEXT;
            if(text == null)
                text = otpr.TEXT = new OTPR_TEXT_v1_8();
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
            // If the text block is empty after the copies, TEXT is reset to null so that later
            // steps can decide whether to create it again.
            if(text.IsEmpty())
                otpr.TEXT = null;
            return otpr;
        }

        /// <summary>
        /// Always makes sure TEXT exists, fills the consignment-level notes, and then drops TEXT
        /// again if IsEmpty reports nothing set.
        /// </summary>
        OTPR_v1_8 Cons2OtprText(CONSIGNMENT cons, OTPR_v1_8 otpr)
        {
            var text = otpr.TEXT;
            if(text == null)
                text = otpr.TEXT = new OTPR_TEXT_v1_8();
            if(cons.PAY_INFO != null)
                text.calc_reason = cons.PAY_INFO.calc_reason;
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
            if(text.IsEmpty())
                otpr.TEXT = null;
            return otpr;
        }

        /// <summary>
        /// Only removed wagons produce acts. Returns null when no wagon produces one.
        /// </summary>
        List<OTPR_ACT_v1_8> Wagons2Acts()
        {
            // отмененные вагоны = акты <ACT>
            if(cons.WAGONS == null)
                return null;
            List<OTPR_ACT_v1_8> acts = null;
            foreach(var cons_wagon in cons.WAGONS)
            {
                OTPR_ACT_v1_8 act = Wagon2Act(cons_wagon);
                if(act != null)
                {
                    if(acts == null)
                        acts = new List<OTPR_ACT_v1_8>();
                    acts.Add(act);
                }
            }
            return acts;
        }

        OTPR_ACT_v1_8 Wagon2Act(CONS_WAGON cons_wagon)
        {
            // Only is_removed exactly "1" counts. The act records the cut station, the carrier and
            // the removal document series, number and date.
            if(cons_wagon.is_removed != null && cons_wagon.is_removed == "1")
            {
                var act = new OTPR_ACT_v1_8();
                act.vagon_nom = cons_wagon.wagon_num;
                act.nom_akt = cons_wagon.act_num;
                act.date_akt = cons_wagon.act_date;
                act.stn_akt = cons_wagon.esr;
                act.stn_name_akt = cons_wagon.cut_stn_name;
                act.admin_akt = cons_wagon.cut_stn_rw;
                act.carrier_kod = cons_wagon.carrier_kod;
                act.carrier_name = cons_wagon.carrier_name;
                act.zd_kod = cons_wagon.cut_rw_smgs;

                // With _IsSMGS2015 set, admin_akt is taken from the last two characters of the
                // railway code instead of cut_stn_rw.
                if(_IsSMGS2015)
                    act.admin_akt = this.GetTwoLastChars(act.zd_kod);

                act.prichina_akt = cons_wagon.act_reason;
                act.ser_dved = cons_wagon.ser;
                act.nom_dved = cons_wagon.num;
                act.date_dved = cons_wagon.cut_date;
                // A removed wagon whose act fields are all empty per IsEmpty produces no act.
                return act.IsEmpty() ? null : act;
            }
            return null;
        }

        /// <summary>
        /// Every wagon produces an entry, including removed ones, which keep their is_removed flag.
        /// Returns null only when WAGONS is null.
        /// </summary>
        List<OTPR_WAGON_v1_8> Wagons2OTPRWagons()
        {
            if((cons.WAGONS == null))
                return null;
            var wagons = new List<OTPR_WAGON_v1_8>();

            foreach(var cons_wagon in cons.WAGONS)
            {
                OTPR_WAGON_v1_8 otpr_wagon = Wagon2OTPRWagon(cons_wagon);
                wagons.Add(otpr_wagon);
            }

            return wagons;
        }

        OTPR_WAGON_v1_8 Wagon2OTPRWagon(CONS_WAGON cons_wagon)
        {
            var otpr_wagon = new OTPR_WAGON_v1_8();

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
            // The wagon kind code is translated through RodWagonDB rather than copied.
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

            // With _IsSMGS2015 set, kod_adm is replaced by the last two characters of the owner
            // railway code.
            if(_IsSMGS2015)
                otpr_wagon.kod_adm = this.GetTwoLastChars(otpr_wagon.zd_kod);

            // tools
            if(cons_wagon.tool_weight != null)
            {
                // TOOLS is created only when a tool weight exists.
                if(otpr_wagon.TOOLS == null)
                    otpr_wagon.TOOLS = new OTPR_TOOLS_v1_8();
                otpr_wagon.TOOLS.ves_tools = cons_wagon.tool_weight;
            }
            // cargos
            if(cons_wagon.CARGOS != null && cons_wagon.CARGOS.Count > 0)
            {
                // The wagon's out-of-gauge mark is taken from the first cargo only.
                otpr_wagon.negab_v = cons_wagon.CARGOS[0].size_overage_cargo;
                otpr_wagon.CARGOS = new List<OTPR_COLLECT_V_v1_8>();
                foreach(var cons_cargo in cons_wagon.CARGOS)
                {
                    var otpr_collect = new OTPR_COLLECT_V_v1_8();
                    otpr_collect.ballast = cons_cargo.ballast;
                    otpr_collect.density = cons_cargo.density;
                    otpr_collect.density20deg = cons_cargo.density20deg;
                    otpr_collect.mark_gr = cons_cargo.mark_gr;
                    otpr_collect.metod_gr = cons_cargo.metod_gr;
                    otpr_collect.negab_gr = cons_cargo.negab_gr;
                    otpr_collect.nomer_gr = cons_cargo.nomer_gr;
                    otpr_collect.sing_gr = cons_cargo.sing_gr;
                    otpr_collect.tank_level = cons_cargo.tank_level;
                    otpr_collect.temp = cons_cargo.temperature;
                    otpr_collect.waterlevel = cons_cargo.waterlevel;
                    otpr_collect.weight_place_br_gr = cons_cargo.weight_place_br_gr;
                    otpr_collect.weight_place_net_gr = cons_cargo.weight_place_net_gr;
                    otpr_collect.zvvt_num = cons_cargo.zvvt_num;
                    // LoadCargo fills the common fields on the object it receives and returns that
                    // same object, so the cast back to the wagon subtype succeeds.
                    otpr_wagon.CARGOS.Add((OTPR_COLLECT_V_v1_8)LoadCargo(cons_cargo, otpr_collect));
                }
            }

            // seals
            if(cons_wagon.SEALS != null)
            {
                // A non-null but empty seal list still yields an empty ZPUS list, not null.
                otpr_wagon.ZPUS = new List<OTPR_ZPU_V_v1_8>();
                foreach(var cons_seal in cons_wagon.SEALS)
                {
                    var otpr_zpu = new OTPR_ZPU_V_v1_8();
                    otpr_wagon.ZPUS.Add((OTPR_ZPU_V_v1_8)Zpu2OTPRZpu(cons_seal, otpr_zpu));
                }
            }

            //reload
            otpr_wagon.PEREGR_V = ConsReload2Otpr(cons_wagon.RELOAD);
            // Prunes duplicates in the wagon's own payment list in place before converting it, so
            // the consignment wagon is changed too.
            DeleteDublicateArrivalPayments(cons_wagon.PAYMENTS);
            otpr_wagon.PAYS = ConsWagonPayments2OtprWagonPays(cons_wagon.PAYMENTS);
            return otpr_wagon;
        }

        /// <summary>
        /// For each of the codes "381" and "382", removes one entry whose direction is not "0" when
        /// an entry with direction "0" and the same code also exists. A null list is left alone.
        /// </summary>
        void DeleteDublicateArrivalPayments(List<CONS_PAYMENT> pays)
        {
            if(pays == null)
                return;
            string[] dub_payment_arr = { "381", "382" }; //  "381" and "382" (departure payment code) payments should be deleted if there are payments with the same code "381" and "382" (arrival payment code)
            foreach(string dir_code in dub_payment_arr)
            {
                bool has_arrival_payment_code = false;
                int departure_payment_ind = -1;
                // Records whether any entry with direction "0" has the code, and the index of the
                // last entry with another direction that has it. For example, [("1","381"),
                // ("0","381")] drops the first entry.
                for(int ind = 0; ind < pays.Count; ind++)// delete from departure collection
                {
                    var pay = pays[ind];
                    if(pay.direction == "0")
                    {
                        if(pay.code == dir_code)
                            has_arrival_payment_code = true;
                    }
                    else
                    {
                        if(pay.code == dir_code)
                            departure_payment_ind = ind;
                    }
                }
                // At most one entry is removed per code in each call. When two entries with a
                // direction other than "0" share the code, only the later one goes. The scan
                // restarts for the next code, so the removal does not upset the remaining indexes.
                if(has_arrival_payment_code)
                    if(departure_payment_ind != -1)
                        pays.RemoveAt(departure_payment_ind);
            }
        }

        /// <summary>
        /// Keeps only payments that PaysDB can map, with their kod, podkod and converted sum.
        /// Returns null when none map.
        /// </summary>
        List<OTPR_PAY_V_v1_8> ConsWagonPayments2OtprWagonPays(List<CONS_PAYMENT> cons_pays)
        {
            if(cons_pays == null || cons_pays.Count == 0)
                return null;

            var otpr_pays = new List<OTPR_PAY_V_v1_8>();

            foreach(var cons_pay in cons_pays)
            {
                var otpr_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_8>(cons_pay.code, cons_pay.direction);
                if(otpr_pay != null)
                {
                    var otpr_payment = new OTPR_PAY_V_v1_8();
                    otpr_payment.kod = otpr_pay.kod;
                    otpr_payment.podkod = otpr_pay.podkod;
                    otpr_payment.summa = ConsSum2OtprSum(cons_pay.sum);
                    otpr_pays.Add(otpr_payment);
                }
            }

            if(otpr_pays.Count == 0)
                return null;

            return otpr_pays;
        }

        /// <summary>
        /// Null in gives null out. Otherwise the reload station, counts, wagon number and weight
        /// are copied one to one.
        /// </summary>
        OTPR_PEREGR_v1_8 ConsReload2Otpr(CONS_RELOAD cons_reload)
        {
            if(cons_reload == null)
                return null;
            var otpr_reload = new OTPR_PEREGR_v1_8();
            otpr_reload.esr_per = cons_reload.stn;
            otpr_reload.kol_devices = cons_reload.devices_count;
            otpr_reload.kol_pac = cons_reload.reload_pac_count;
            otpr_reload.kol_packet = cons_reload.packet_count;
            otpr_reload.nom_pereg = cons_reload.wagon_num;
            otpr_reload.vesg = cons_reload.rw_weight;
            return otpr_reload;
        }

        /// <summary>
        /// Fills the seal object passed in and returns it, so callers can create the wagon or
        /// container subtype and cast the result back.
        /// </summary>
        OTPR_ZPU_v1_8 Zpu2OTPRZpu(CONS_SEAL cons_seal, OTPR_ZPU_v1_8 otpr_zpu)
        {
            otpr_zpu.zpu = cons_seal.zpu_id;
            otpr_zpu.esr_zpu = cons_seal.stn;
            otpr_zpu.nom_zpu = cons_seal.check_sign;
            otpr_zpu.sobst_zpu = cons_seal.owner_zpu;
            otpr_zpu.zd_kod = cons_seal.rw_smgs;
            return otpr_zpu;
        }

        /// <summary>
        /// Fills the cargo fields shared by wagon and container cargos on the given object and
        /// returns it unchanged in identity.
        /// </summary>
        OTPR_COLLECT_v1_8 LoadCargo(CONS_CARGO cons_cargo, OTPR_COLLECT_v1_8 collect)
        {
            collect.kod_etsng = cons_cargo.cg_id;
            collect.name_etsng = cons_cargo.cg_name;
            collect.kod_gng = cons_cargo.gng_id;
            collect.name_gng = cons_cargo.gng_name;
            collect.nhm_id = cons_cargo.nhm_id;
            collect.danger = cons_cargo.dang_cls;
            collect.danger_signs = cons_cargo.danger_signs;
            collect.danger_sng = cons_cargo.danger_sng;
            collect.danger_sng_name = cons_cargo.danger_sng_name;//ALRERO.CONS_CARGO::danger_sng_name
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
            collect.vesg = cons_cargo.send_weight;                                      // Масса брутто отправки
            collect.danger_kod = cons_cargo.danger_code;                                // Информация об опасном грузе
            collect.danger_text = cons_cargo.danger_text;
            collect.kol_devices = cons_cargo.devices_count;                             // количество устройств

            collect.pr_attached_card = cons_cargo.attached_card_sign;                   // Признак приложенной карточки
            collect.pr_packet = cons_cargo.packet_sign;                                 // Признак приложенной упаковки (пакета)

            return collect;
        }

        /// <summary>
        /// Converts every container. Returns null only when CONTAINERS is null, and an empty list
        /// gives an empty list.
        /// </summary>
        List<OTPR_CONTAINER_v1_8> Containers2OTPRContainers()
        {
            if(cons.CONTAINERS == null)
                return null;

            var containers = new List<OTPR_CONTAINER_v1_8>();
            foreach(var cons_cont in cons.CONTAINERS)
            {
                containers.Add(Container2OTPRContainer(cons_cont));
            }
            return containers;
        }

        OTPR_CONTAINER_v1_8 Container2OTPRContainer(CONS_CONTAINER cons_container)
        {
            var otpr_cont = new OTPR_CONTAINER_v1_8();
            otpr_cont.nom_cont = cons_container.cont_num;
            otpr_cont.nom_vag = cons_container.wagon_num;
            otpr_cont.gruzp = cons_container.max_weight;
            otpr_cont.kod_adm = cons_container.rw_owner;
            otpr_cont.kod_tiporazmer = cons_container.size_type_code;
            otpr_cont.prizn = cons_container.feature;
            otpr_cont.tiporazmer = cons_container.size_type;
            otpr_cont.ves_tary_arc = cons_container.tare;
            otpr_cont.cim_size_type = cons_container.cim_size_type;
            otpr_cont.info_cont = cons_container.info;// Информация о контейнере
            // Ownership is derived from both property and feature, not copied (see
            // GetOTPRContainerPrSobst).
            otpr_cont.pr_sobst = GetOTPRContainerPrSobst(cons_container.property, cons_container.feature);

            // Container cargos get only the shared LoadCargo fields. None of the wagon-only fields
            // such as density or temperature are set.
            if(cons_container.CARGOS != null)
            {
                otpr_cont.CARGOS = new List<OTPR_COLLECT_K_v1_8>();
                foreach(var cons_cargo in cons_container.CARGOS)
                {
                    var otpr_collect = new OTPR_COLLECT_K_v1_8();
                    otpr_cont.CARGOS.Add((OTPR_COLLECT_K_v1_8)LoadCargo(cons_cargo, otpr_collect));
                }
            }

            // seals
            if(cons_container.SEALS != null)
            {
                otpr_cont.ZPUS = new List<OTPR_ZPU_K_v1_8>();
                foreach(var cons_seal in cons_container.SEALS)
                {
                    var otpr_zpu = new OTPR_ZPU_K_v1_8();
                    otpr_cont.ZPUS.Add((OTPR_ZPU_K_v1_8)Zpu2OTPRZpu(cons_seal, otpr_zpu));
                }
            }

            // pays
            otpr_cont.PAYS = ConsContainerPayments2OtprContainerPays(cons_container.PAYMENTS);
            return otpr_cont;
        }

        /// <summary>
        /// Same as the wagon version but builds the container pay type. Unmapped codes are skipped,
        /// and an empty result becomes null.
        /// </summary>
        List<OTPR_PAY_K_v1_8> ConsContainerPayments2OtprContainerPays(List<CONS_PAYMENT> cons_pays)
        {
            if(cons_pays == null || cons_pays.Count == 0)
                return null;

            var otpr_pays = new List<OTPR_PAY_K_v1_8>();
            foreach(var cons_pay in cons_pays)
            {
                var otpr_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_8>(cons_pay.code, cons_pay.direction);
                if(otpr_pay != null)
                {
                    var otpr_payment = new OTPR_PAY_K_v1_8();
                    otpr_payment.kod = otpr_pay.kod;
                    otpr_payment.podkod = otpr_pay.podkod;
                    otpr_payment.summa = ConsSum2OtprSum(cons_pay.sum);
                    otpr_pays.Add(otpr_payment);
                }
            }

            if(otpr_pays.Count == 0)
                return null;

            return otpr_pays;
        }

        /// <summary>
        /// property "2" maps to "1". property "1" maps to "2" for feature "0" and to "4" for
        /// features "1" to "3". property "0" maps to "3" for feature "0" and to "5" for features
        /// "1" to "3".
        /// </summary>
        string GetOTPRContainerPrSobst(string cons_cont_property, string cons_cont_feature)
        {
            if(cons_cont_property == "2")
                return "1";

            if(cons_cont_property == "1")
            {
                switch(cons_cont_feature)
                {
                case "0": return "2";
                case "1":
                case "2":
                case "3":
                    return "4";
                }
            }
            if(cons_cont_property == "0")
            {
                switch(cons_cont_feature)
                {
                case "0": return "3";
                case "1":
                case "2":
                case "3":
                    return "5";
                }
            }
            // Any other combination returns the property unchanged, e.g. property "1" with feature
            // "9" gives "1", and a null property gives null.
            return cons_cont_property;
        }

        /// <summary>
        /// Swaps "1" and "2", keeps "3" and turns any other non-null code into "2". A null input
        /// gives null.
        /// </summary>
        string Speed2OTPRSpeed(string cons_speed)
        {
            if(cons_speed == null)
                return null;
            switch(cons_speed)
            {
            case "1": return "2";
            case "2": return "1";
            case "3": return "3";
            }
            return "2";
        }

        /// <summary>
        /// Uses the same swap in the other direction, but unknown codes become "1". A code like "7"
        /// therefore becomes "2" one way and then "1" on the way back.
        /// </summary>
        static internal string OTPRSpeed2ConsingnmentSpeed(string otpr_speed)
        {
            if(otpr_speed == null)
                return null;
            switch(otpr_speed)
            {
            case "1": return "2";
            case "2": return "1";
            case "3": return "3";
            }
            return "1";
        }

        /// <summary>
        /// Appends one entry per comma-separated code to the given list, marked manual or
        /// automatic. A null string returns the list as it was, even if that list is null.
        /// </summary>
        List<OTPR_SCHEMA_v1_8> GetOTPRSchema(string cons_schema_str, bool is_manual, List<OTPR_SCHEMA_v1_8> otpr_schemas)
        {
            if(cons_schema_str == null)
            {
                return otpr_schemas;
            }
            if(otpr_schemas == null)
            {
                otpr_schemas = new List<OTPR_SCHEMA_v1_8>();
            }

            foreach(var item in cons_schema_str.Split(','))
            {
                var otpr_schema = new OTPR_SCHEMA_v1_8();
                otpr_schema.carry_sch = item;
                otpr_schema.pr_sch = is_manual ? OTPR_SCHEMA_v1_8.KIND_PR_SHC.MANUAL.ToString("D") : OTPR_SCHEMA_v1_8.KIND_PR_SHC.AUMOMATIC.ToString("D");
                otpr_schemas.Add(otpr_schema);
            }
            // Split always yields at least one item, so a non-null string, even "", adds an entry,
            // and that entry has an empty carry_sch when the string is "".
            return otpr_schemas.Count > 0 ? otpr_schemas : null;
        }

        /// <summary>
        /// Returns the last two characters, e.g. "2201" gives "01". A string of two characters or
        /// fewer is returned whole, and null stays null.
        /// </summary>
        string GetTwoLastChars(string s)
        {
            if(s == null)
                return null;
            if(s.Length <= 2)
                return s;
            return s.Substring(s.Length - 2, 2);
        }

        /// <summary>
        /// Parses two minor-unit strings as decimals, with null counting as 0, and returns the
        /// positive excess of delivery over departure as text. Zero or a negative difference gives
        /// null, and Convert.ToDecimal throws FormatException for non-numeric text.
        /// </summary>
        string CalcSumPereb(string otpr_osum, string otpr_sum_deliv)
        {
            decimal osum = otpr_osum == null ? 0 : Convert.ToDecimal(otpr_osum);
            decimal sum_deliv = otpr_sum_deliv == null ? 0 : Convert.ToDecimal(otpr_sum_deliv);
            decimal sum_pereb = sum_deliv - osum;
            return sum_pereb > 0 ? sum_pereb.ToString() : null;
        }

        /// <summary>
        /// Copies the fields every client has, then sets type and localization according to the
        /// runtime class. A client that is neither a sender nor a recipient keeps its type
        /// unassigned.
        /// </summary>
        internal OTPR_CLIENT_v1_8 ToOtprClient_v1_8(CONS_CLIENT cons_client)
        {
            OTPR_CLIENT_v1_8 otpr_client = new OTPR_CLIENT_v1_8();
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
            // Only a sender contributes a representative name here. The recipient's representative
            // name is set later by ConsCargoRecipient.
            if(cons_client is CONS_SENDER)
            {
                otpr_client.type = OTPR_CLIENT_TYPE.SENDER.ToString("D");
                CONS_SENDER cons_sender = (CONS_SENDER)cons_client;
                otpr_client.representative_pib = cons_sender.fio;
                otpr_client.CLIENT_LOC = ToOtprClientLoc_v1_8(cons_sender.LOC);
            }
            else if(cons_client is CONS_RECIPIENT)
            {
                otpr_client.type = OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
                CONS_RECIPIENT cons_recipient = (CONS_RECIPIENT)cons_client;
                otpr_client.CLIENT_LOC = ToOtprClientLoc_v1_8(cons_recipient.LOC);
            }
            return otpr_client;
        }

        /// <summary>
        /// Returns null for a null or empty list. Otherwise it copies language, address and name
        /// for each localization.
        /// </summary>
        List<OTPR_CLIENT_LOC_v1_8> ToOtprClientLoc_v1_8(List<CONS_CLIENT_LOC> cons_locs)
        {
            if(cons_locs == null || cons_locs.Count == 0)
                return null;
            var otpr_client_locs = new List<OTPR_CLIENT_LOC_v1_8>();
            foreach(CONS_CLIENT_LOC cons_loc in cons_locs)
            {
                var otpr_loc = new OTPR_CLIENT_LOC_v1_8();
                otpr_loc.lang = cons_loc.lang;
                otpr_loc.adress = cons_loc.adress;
                otpr_loc.name = cons_loc.name;
                otpr_client_locs.Add(otpr_loc);
            }
            return otpr_client_locs;
        }

        OTPR_PL_v1_8 ToOTPRPayer(CONS_PAYER cons_payer)
        {
            var otpr_payer = new OTPR_PL_v1_8();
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
            // A payer with no direction is treated as an arrival payer, so it is the one
            // FindOtprPayer returns for ARRIVAL_PAYER if it comes first.
            otpr_payer.type = cons_payer.direction ?? OTPR_PL_v1_8.TYPE.ARRIVAL_PAYER.ToString("D");
            // Localization is attached only when the source has at least one entry, so an empty
            // source list leaves it null.
            if(cons_payer.LOCALIZATION != null && cons_payer.LOCALIZATION.Count > 0)
            {
                otpr_payer.LOCALIZATION = new List<OTPR_PL_LOC_v1_8>();
                foreach(CONS_PAYER_LOC cons_payer_loc in cons_payer.LOCALIZATION)
                {
                    var otpr_loc = new OTPR_PL_LOC_v1_8();
                    otpr_loc.lang = cons_payer_loc.lang;
                    otpr_loc.name = cons_payer_loc.name;
                    otpr_loc.adress = cons_payer_loc.adress;
                    otpr_payer.LOCALIZATION.Add(otpr_loc);
                }
            }
            return otpr_payer;
        }
    }
}
