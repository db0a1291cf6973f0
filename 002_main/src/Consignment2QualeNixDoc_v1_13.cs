/*
 * Builds a version 1.13 OTPR transport document from the consignment held in cons, for a given
 * kind of document change. ToOTPR picks the concrete OTPR subclass from the change kind. When no
 * kind is given, it works one out from the consignment's dates, recipient and wagons. It then
 * copies the scalar fields and calls private helpers in a fixed order to fill the text block,
 * routes, clients, acts, carriers, wagons, containers, payers, payments, totals and the other
 * sections. Order matters: payers and the pay type must exist before payments are attached, and
 * totals are summed from those attached payments. Most helpers return null instead of an empty
 * section.
 */
using System;
using System.Collections.Generic;

using LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    /// <summary>
    /// Converts one consignment into an OTPR_v1_13. Every helper reads the shared cons field, and
    /// several also check the _IsSMGS2015 flag.
    /// </summary>
    public class Consignment2QualeNixDoc_v1_13 : BaseConsignment2QualeNixDoc
    {
        public Consignment2QualeNixDoc_v1_13()
        {
        }

        // override 
        internal override IOTPR ToOTPR(QualeNixDocChangeKind? change_kind)
        {
            // A null change kind means the caller left the document state open, so it is worked
            // out from the consignment itself.
            if (change_kind == null)
            {
                change_kind = AutoDetectLastDocumentState();
            }

            // Each switch arm either assigns a new subclass instance or throws, so otpr is never
            // null after the switch.
            OTPR_v1_13 otpr = null;

            // The change kind only chooses the concrete OTPR subclass. Every later step fills the
            // same OTPR_v1_13 members whatever the kind.
            switch (change_kind)
            {
                case QualeNixDocChangeKind.Project:
                    {
                        otpr = new Alrero.Canonicals2.OTPR_As_ProjectDoc_v1_13();
                        break;
                    }
                case QualeNixDocChangeKind.Resend:
                    {
                        otpr = new Alrero.Canonicals2.OTPR_As_ResendDoc_v1_13();
                        break;
                    }
                case QualeNixDocChangeKind.Review:
                    {
                        otpr = new Alrero.Canonicals2.OTPR_As_ReviewedDoc_v1_13();
                        break;
                    }
                case QualeNixDocChangeKind.Arrive:
                    {
                        otpr = new Alrero.Canonicals2.OTPR_As_ArrivedDoc_v1_13();
                        break;
                    }
                case QualeNixDocChangeKind.Uncredit:
                    {
                        otpr = new Alrero.Canonicals2.OTPR_As_UncreditedDoc_v1_13();
                        break;
                    }
                case QualeNixDocChangeKind.Foreign:
                    {
                        otpr = new Alrero.Canonicals2.OTPR_As_ForeignDoc_v1_13();
                        break;
                    }
                case QualeNixDocChangeKind.Entered:
                    {
                        otpr = new Alrero.Canonicals2.OTPR_As_EnteredDoc_v1_13();
                        break;
                    }
                case QualeNixDocChangeKind.Exited:
                    {
                        otpr = new Alrero.Canonicals2.OTPR_As_ExitedDoc_v1_13();
                        break;
                    }
                case QualeNixDocChangeKind.Accept:
                    {
                        otpr = new Alrero.Canonicals2.OTPR_As_AcceptedDoc_v1_13();
                        break;
                    }
                default:
                    // Reached for any enum value not listed above, so adding a new change kind
                    // needs a matching case here.
                    throw new Exception("Unknown kind of QualeNixDoc changes.");
            }


            // Scalar header fields are copied as they are. Only speed, category,
            // foreign_not_accept and the sums below are converted or filtered.
            otpr.nom_doc = cons.num;
            otpr.ser_doc = cons.seria;
            otpr.date_otpr = cons.set_time;
            otpr.date_vid = cons.credit_time;
            otpr.date_pr = cons.arrival_time;
            otpr.date_grpol = cons.message_time;
            otpr.date_finish = cons.finish_time;

            otpr.date_sozdan = cons.create_date;
            otpr.double_op_cnt = cons.double_op_cnt;
            otpr.rtt_edoc = cons.rtt_edoc;
            otpr.srok_end = cons.delivery_time;
            otpr.nom_book_pr = cons.arrival_book;
            otpr.kod_doc = cons.docset_id;
            {
                otpr.doc_lang = cons.doc_lang;
            }
            // A "0" here is treated the same as a missing value, so the OTPR field keeps its
            // default. Any other non-null text is copied.
            if ((cons.foreign_not_accept != null) && (cons.foreign_not_accept != "0"))
            {
                otpr.foreign_not_accept = cons.foreign_not_accept;
            }

            // vid_marsh and nom_marsh_grot (below) are both filled from cons.route_num.
            otpr.vid_marsh = cons.route_num;
            otpr.vid_nakaz_pr = cons.vid_nakaz_pr;
            otpr.pr_locom = cons.locom;
            // The consignment speed codes "1" and "2" swap places in the OTPR coding. See
            // Speed2OTPRSpeed.
            otpr.speed = Speed2OTPRSpeed(cons.speed);
            otpr.nom_plan = cons.plan_num;
            otpr.date_plan = cons.plan_date;
            otpr.nom_marsh_grot = cons.route_num;
            otpr.kod_marsh_grot = cons.kod_marsh_grot;
            otpr.esr_rz_marsh_grot = cons.esr_rz_marsh_grot;
            otpr.rab_esr = cons.trans_kind;
            otpr.rab_esr_pr = cons.arrival_trans_kind;
            otpr.use_sender_warrant = cons.use_sender_warrant;


            otpr.frd_num = cons.frd_num;
            otpr.route_train_num = cons.route_train_num;
            otpr.frd_arrival_date = cons.frd_arrival_date;
            otpr.uz_wags_cnt_by_sender = cons.uz_wags_cnt_by_sender;
            otpr.uz_wags_cnt_by_uz = cons.uz_wags_cnt_by_uz;
            otpr.uz_wags_rod_by_sender = cons.uz_wags_rod_by_sender;
            otpr.uz_wags_rod_by_uz = cons.uz_wags_rod_by_uz;
            otpr.vmd_nom_custom = cons.vmd_customs_num;
            otpr.vmd_nom_declar = cons.vmd_num;
            otpr.vmd_year_declar = cons.vmd_year;
            otpr.vmd_date_declar = cons.customs_reg_date;
            otpr.wags_sign_by_sender = cons.wags_sign_by_sender;

            // Sets priznak and vid. For no_work_park consignments, vid is worked out from the
            // container and wagon counts.
            otpr = ConsCategory2Otpr(cons, otpr);


            // CargoInfo2Otpr creates TEXT and sets it back to null if it stays empty.
            // Cons2OtprText then reuses or recreates it, so the later steps may find TEXT either
            // present or null.
            otpr = CargoInfo2Otpr(cons, cons.CARGO_INFO, otpr);
            otpr = Cons2OtprText(cons, otpr);

            // Runs after the text helpers, so a cashier name can bring back a TEXT block that was
            // dropped as empty.
            otpr = ConsCashier2Otpr(cons.CASHIERS, otpr);

            // ------ ROUTE START ------
            otpr = ConsRoute2Otpr(cons.FROM_TO, otpr);
            // ------ ROUTE END   ------


            otpr.REISSUE_INFO = ReissueInfo(cons);


            // clients START
            {
                // The sender is always the first client added, so CLIENTS is created lazily and
                // stays null when there is neither sender nor recipient.
                if (cons.SENDER != null)
                {
                    if (otpr.CLIENTS == null)
                    {
                        otpr.CLIENTS = new List<OTPR_CLIENT_v1_13>();
                    }
                    otpr.CLIENTS.Add(ToOtprClient(cons.SENDER));
                }
            }
            {
                // From the recipient list, the first entry with direction BY_ARRIVAL wins. Without
                // one, the last BY_DEPARTURE entry is used. For example, [DEP a, DEP b, ARR c]
                // gives c, and [DEP a, DEP b] gives b.
                if (cons.RECIPIENT != null)
                {
                    CONS_CLIENT client = null;
                    foreach (CONS_CLIENT c in cons.RECIPIENT)
                    {
                        if (c.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D"))
                        {
                            client = c;
                            break;
                        }
                        else if (c.direction == CONS_CLIENT.DIRECTION.BY_DEPARTURE.ToString("D"))
                        {
                            client = c;
                        }
                    }
                    // A recipient list whose entries have neither direction adds no client.
                    // ConsCargoRecipient may still add a bare recipient client later.
                    if (client != null)
                    {
                        if (otpr.CLIENTS == null)
                        {
                            otpr.CLIENTS = new List<OTPR_CLIENT_v1_13>();
                        }
                        otpr.CLIENTS.Add(ToOtprClient(client));
                    }
                }
            }
            // clients END

            {
                // 31000024    PARAM    GO_NAKLADNA    String    OPTIONAL    1    255
                if (
                    (cons.FROM_TO != null)
                    && (cons.FROM_TO.Count > 0)
                    && (!string.IsNullOrEmpty(cons.FROM_TO[cons.FROM_TO.Count - 1].stn_accum))
                )
                {
                    // The accumulation station comes from the last FROM_TO element, whatever its
                    // route kind. TEXT may have been set to null earlier, so it is recreated here
                    // when needed.
                    if (otpr.TEXT == null)
                    {
                        otpr.TEXT = new OTPR_TEXT_v1_13();
                    }
                    OTPR_TEXT_v1_13 text = otpr.TEXT;
                    text.stn_accum = cons.FROM_TO[cons.FROM_TO.Count - 1].stn_accum;
                    text.stn_name_accum = cons.FROM_TO[cons.FROM_TO.Count - 1].name_accum;
                }
            }

            {
                // Acts for removed wagons come first, then the consignment's own non-empty acts.
                otpr.ACTS = GetConsActs();
            }
            {
                otpr.CARRIERS = GetOTPRCarriers();
            }
            {
                otpr.EORDERS = GetOTPREorder(cons.EORDERS);
            }
            {
                // Wagon and container sections each return null when the consignment has no such
                // list.
                otpr.WAGONS = Wagons2OTPRWagons();
            }
            {
                otpr.CONTAINERS = Containers2OTPRContainers();
            }
            {
                // PAC is null unless cargo weights or a positive place count exist.
                otpr.PAC = Cons2OtprPac(cons);
            }

            // Payers must be in place before ConsPayments2Otpr, which finds the sender, arrival
            // and UZ payers in otpr.PAYERS.
            otpr.PAYERS = ConsPayers2OtprPayers(cons.PAYERS);
            // Sets type_pay, which FindOtprUzPayer checks inside the next call, so this must run
            // first.
            otpr = ConsPayInfo2OtprTaks(cons.PAY_INFO, otpr);
            // Attaches each mapped payment to a payer. CalcPayerSum and CalcSumPereb below read
            // these attached payments.
            otpr = ConsPayments2Otpr(cons.PAYMENTS, cons.GU57S, otpr);
            {
                // GetPaymentSum gives a decimal string that ConsSum2OtprSum turns into a whole
                // number of hundredths, for example "12.5" becomes "1250". A null sum stays null,
                // which triggers the fallback below.
                otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("558", CONS_PAYMENT.DIRECTION.ARRIVAL));
                if (otpr.sum_deliv == null) // если нет sum_deliv код 558, то ставим не 558 а такой же код 556
                {
                    otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.ARRIVAL));
                }
            }
            {
                // osum is first taken from code 558 in the departure direction, with the same 556
                // fallback as sum_deliv. Then, as a last resort, it is summed from the payments
                // attached to the departure payer.
                otpr.osum = ConsSum2OtprSum(cons.GetPaymentSum("558", CONS_PAYMENT.DIRECTION.DEPARTURE));
            }
            {
                // The fallback only runs when code 558 gave nothing. A 556 sum is preferred to
                // recalculating from payments.
                if (otpr.osum == null)
                {
                    string sum = cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.DEPARTURE);
                    if (sum != null)
                    {
                        otpr.osum = ConsSum2OtprSum(sum);
                    }
                    else
                    {
                        // CalcPayerSum adds up the already converted summa values. It returns null
                        // when there is no departure payer or the total is 0, so osum can stay
                        // null.
                        otpr.osum = CalcPayerSum(otpr.GetPayer(OTPR_PL_v1_13.TYPE.DEPARTURE_PAYER));
                    }
                }


                // sum_pereb is only filled when some osum exists, and only from the arrival
                // payer's code "26" payments.
                if (otpr.osum != null)
                {
                    // sum_pereb
                    OTPR_PL_v1_13 carrier_payer = otpr.GetPayer(OTPR_PL_v1_13.TYPE.ARRIVAL_PAYER);
                    if (carrier_payer != null)
                    {
                        otpr.sum_pereb = CalcSumPereb(carrier_payer);
                    }
                }
            }
            // The remaining sections are independent, one-to-one copies. Each returns null, or
            // leaves otpr unchanged, when its source is missing or empty.
            otpr.SPEC_CONDS = ConsSpecialCond2Otpr(cons.SPECIAL_CONDS);
            otpr = ConsShtempel2Otpr(cons.SHTEMPELS, otpr);
            otpr.CIM_INFO = ConsCimInfo2Otpr(cons.CIM_INFO);
            // Must run after the clients are added: it looks up the existing recipient client and
            // only creates a bare one when none is found.
            otpr = ConsCargoRecipient(cons.CARGO_RECIPIENT, otpr);
            otpr.FRONTIER_MARKS = GetOTPRFrontier_marks();
            otpr.PASS_MARKS = GetOTPRPass_marks();
            otpr.PROLONGATIONS = GetOTPRProlongations();
            otpr.RW_STATMENTS = ConsRWStatments2Otpr(cons.RW_STATMENTS);
            otpr.SENDER_DOCS = ConsSenderDocs2Otpr(cons.SENDER_DOCS);
            otpr.SENDER_STATMENTS = ConsSenderStatments2Otpr(cons.SENDER_STATEMENTS);
            otpr.COMMERCIAL_CONDITIONS = ConsCommercialConds2Otpr(cons.COMMERCIAL_CONDITIONS);
            otpr.REFUSE_EPD = RefuseEPD2Otpr(cons.REFUSE_EPD);

            // The returned object is the subclass instance created in the switch, filled in place
            // by every helper.
            return otpr;
        }

        /// <summary>
        /// Checks the consignment's state from the latest stage to the earliest, so the first match
        /// wins. A credit or finish time beats a cargo recipient, which beats a message time, which
        /// beats a set time. With none of these, the result is Project.
        /// </summary>
        private QualeNixDocChangeKind AutoDetectLastDocumentState()
        {
            // A consignment with a credit_time is reported as Uncredit even if every later-checked
            // field is also set.
            if ((cons.credit_time != null) || (cons.finish_time != null))
            {
                return QualeNixDocChangeKind.Uncredit;
            }
            if (cons.CARGO_RECIPIENT != null)
            {
                return QualeNixDocChangeKind.Review;
            }
            if (cons.message_time != null)
            {
                return QualeNixDocChangeKind.Arrive;
            }
            // With only a set time, the result is Accept unless a multi-wagon consignment has a
            // removed wagon. For example, 3 wagons with one is_removed "1" gives Resend, but a
            // single removed wagon gives Accept, because Count must exceed 1.
            if (cons.set_time != null)
            {
                if (cons.WAGONS != null && cons.WAGONS.Count > 1)
                {
                    foreach (CONS_WAGON wag in cons.WAGONS)
                    {
                        // Only the exact string "1" counts as removed. Any other value, including
                        // null, does not.
                        if (wag.is_removed == "1")
                        {
                            return QualeNixDocChangeKind.Resend;
                        }
                    }
                }
                return QualeNixDocChangeKind.Accept;
            }
            // No state markers at all means the document is still a draft project.
            return QualeNixDocChangeKind.Project;
        }

        /// <summary>
        /// Maps a consignment client to an OTPR client. Common contact and bank fields are copied
        /// for every subtype. The type code and localisations are set only for CONS_SENDER and
        /// CONS_RECIPIENT, and any other subtype leaves type unset.
        /// </summary>
        private OTPR_CLIENT_v1_13 ToOtprClient(CONS_CLIENT cons_client)
        {
            OTPR_CLIENT_v1_13 c = new OTPR_CLIENT_v1_13();
            c.kod = cons_client.code;
            c.carrier_kod = cons_client.carrier_code;
            c.carrier_name = cons_client.carrier_name;
            c.name = cons_client.name;
            c.adress = cons_client.adress;
            c.okpo = cons_client.edrpou;
            c.email = cons_client.email;
            c.fax = cons_client.fax;
            c.mfo = cons_client.mfo;
            c.phone = cons_client.phone;

            // Only a sender carries a representative name (fio). Both senders and recipients carry
            // their localised name and address entries.
            if (cons_client is CONS_SENDER)
            {
                c.type = OTPR_CLIENT_TYPE.SENDER.ToString("D");
                CONS_SENDER sender = (CONS_SENDER)cons_client;
                c.representative_pib = sender.fio;
                c.CLIENT_LOC = ToOtprClientLoc_v1_13(sender.LOC);
            }
            else if (cons_client is CONS_RECIPIENT)
            {
                c.type = OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
                CONS_RECIPIENT recipient = (CONS_RECIPIENT)cons_client;
                c.CLIENT_LOC = ToOtprClientLoc_v1_13(recipient.LOC);
            }


            c.nds_pay_code = cons_client.nds_pay_code;
            c.account = cons_client.account_no;
            c.bank = cons_client.bank;
            c.business_unit_num = cons_client.business_unit_num;
            c.city = cons_client.city;


            c.okpo = cons_client.edrpou;

            return c;
        }

        /// <summary>
        /// Gives the same field mapping as ToOtprClient, but with internal access.
        /// </summary>
        internal OTPR_CLIENT_v1_13 ToOtprClient_v1_13(CONS_CLIENT cons_client)
        {
            OTPR_CLIENT_v1_13 c = new OTPR_CLIENT_v1_13();
            c.kod = cons_client.code;
            c.carrier_kod = cons_client.carrier_code;
            c.carrier_name = cons_client.carrier_name;
            c.name = cons_client.name;
            c.adress = cons_client.adress;
            c.okpo = cons_client.edrpou;
            c.email = cons_client.email;
            c.fax = cons_client.fax;
            c.mfo = cons_client.mfo;
            c.phone = cons_client.phone;

            if (cons_client is CONS_SENDER)
            {
                c.type = OTPR_CLIENT_TYPE.SENDER.ToString("D");
                CONS_SENDER sender = (CONS_SENDER)cons_client;
                c.representative_pib = sender.fio;
                c.CLIENT_LOC = ToOtprClientLoc_v1_13(sender.LOC);
            }
            else if (cons_client is CONS_RECIPIENT)
            {
                c.type = OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
                CONS_RECIPIENT recipient = (CONS_RECIPIENT)cons_client;
                c.CLIENT_LOC = ToOtprClientLoc_v1_13(recipient.LOC);
            }


            c.nds_pay_code = cons_client.nds_pay_code;
            c.account = cons_client.account_no;
            c.bank = cons_client.bank;
            c.business_unit_num = cons_client.business_unit_num;
            c.city = cons_client.city;
            c.okpo = cons_client.edrpou;

            return c;
        }

        /// <summary>
        /// Copies each localisation entry (language, address, name) in order. A null or empty
        /// source gives null rather than an empty list.
        /// </summary>
        private List<OTPR_CLIENT_LOC_v1_13> ToOtprClientLoc_v1_13(List<CONS_CLIENT_LOC> cons_locs)
        {
            if (cons_locs == null || cons_locs.Count == 0)
            {
                return null;
            }
            List<OTPR_CLIENT_LOC_v1_13> locs = new List<OTPR_CLIENT_LOC_v1_13>();
            OTPR_CLIENT_LOC_v1_13 l;
            foreach (CONS_CLIENT_LOC cons_loc in cons_locs)
            {
                l = new OTPR_CLIENT_LOC_v1_13();
                l.lang = cons_loc.lang;
                l.adress = cons_loc.adress;
                l.name = cons_loc.name;
                locs.Add(l);
            }
            return locs;
        }

        /// <summary>
        /// Only the load number of each electronic order is carried over. Null or empty input gives
        /// null.
        /// </summary>
        private List<OTPR_EORDER_v1_13> GetOTPREorder(List<CONS_EORDER> eorders)
        {
            if (eorders == null || eorders.Count == 0)
            {
                return null;
            }
            List<OTPR_EORDER_v1_13> o = new List<OTPR_EORDER_v1_13>();
            OTPR_EORDER_v1_13 e;
            foreach (CONS_EORDER cons_o in eorders)
            {
                e = new OTPR_EORDER_v1_13();
                e.load_num = cons_o.load_num;
                o.Add(e);
            }
            return o;
        }

        /// <summary>
        /// Fills the pre-reissue series, number and dispatch time where present. If none is set,
        /// IsEmpty makes this return null, so no REISSUE_INFO appears.
        /// </summary>
        private OTPR_REISSUE_v1_13 ReissueInfo(CONSIGNMENT cons)
        {
            OTPR_REISSUE_v1_13 res = new OTPR_REISSUE_v1_13();
            if (cons.ser_before_recons != null)
            {
                res.doc_seria = cons.ser_before_recons;
            }
            if (cons.num_before_recons != null)
            {
                res.doc_num = cons.num_before_recons;
            }
            if (cons.set_time_before_recons != null)
            {
                res.date_otpr = cons.set_time_before_recons;
            }
            if (!res.IsEmpty())
            {
                return res;
            }
            return null;
        }

        /// <summary>
        /// A plain field copy. The only renames are act_num to act_nom and fio to pib.
        /// </summary>
        private OTPR_REFUSE_EPD_v1_13 RefuseEPD2Otpr(CONS_REFUSE_EPD cons_refuse_epd)
        {
            if (cons_refuse_epd == null)
            {
                return null;
            }
            OTPR_REFUSE_EPD_v1_13 refuse_epd = new OTPR_REFUSE_EPD_v1_13();
            refuse_epd.act_date = cons_refuse_epd.act_date;
            refuse_epd.act_nom = cons_refuse_epd.act_num;
            refuse_epd.esr = cons_refuse_epd.esr;
            refuse_epd.info = cons_refuse_epd.info;
            refuse_epd.pib = cons_refuse_epd.fio;
            refuse_epd.rang = cons_refuse_epd.rang;
            return refuse_epd;
        }

        /// <summary>
        /// Starts from the acts built for removed wagons, which may be null, and appends each
        /// non-empty consignment act. The list is only created once there is something to add.
        /// </summary>
        private List<OTPR_ACT_v1_13> GetConsActs()
        {
            List<OTPR_ACT_v1_13> otpr_acts = Wagons2Acts();

            if (cons.ACTS != null)
            {
                OTPR_ACT_v1_13 act;
                foreach (CONS_ACT cons_act in cons.ACTS)
                {
                    if (!cons_act.IsEmpty())
                    {
                        act = ConsAct2OtprAct(cons_act);
                        if (otpr_acts == null)
                        {
                            otpr_acts = new List<OTPR_ACT_v1_13>();
                        }
                        otpr_acts.Add(act);
                    }
                }
            }
            return otpr_acts;
        }

        /// <summary>
        /// Copies act details. The numeric type code is turned into a text label.
        /// </summary>
        private OTPR_ACT_v1_13 ConsAct2OtprAct(CONS_ACT cons_act)
        {
            OTPR_ACT_v1_13 act = new OTPR_ACT_v1_13();

            act.nom_akt = cons_act.act_num;
            act.date_akt = cons_act.date;
            act.oper_date = cons_act.oper_date;
            act.prichina_akt = cons_act.reason;
            act.stn_akt = cons_act.stn;
            act.stn_name_akt = cons_act.stn_name;
            act.responsible_person = cons_act.responsible_person;
            act.carrier_kod = cons_act.carrier_code;
            act.carrier_name = cons_act.carrier_name;
            act.zd_kod = cons_act.rw_smgs;

            // Only codes "0", "1", "4" and "5" are mapped. Any other code, and null, leaves
            // act.type unset.
            if (cons_act.type != null)
            {
                switch (cons_act.type)
                {
                    case "0":
                        {
                            act.type = "common";
                            break;
                        }
                    case "1":
                        {
                            act.type = "commercial";
                            break;
                        }
                    case "4":
                        {
                            act.type = "GY-23a";
                            break;
                        }
                    case "5":
                        {
                            act.type = "unsealing";
                            break;
                        }
                }
            }


            return act;
        }

        /// <summary>
        /// Unlike most helpers here, this returns an empty list, not null, when CARRIERS exists but
        /// every carrier is empty.
        /// </summary>
        private List<OTPR_CARRIER_v1_13> GetOTPRCarriers()
        {
            if (cons.CARRIERS == null)
            {
                return null;
            }
            List<OTPR_CARRIER_v1_13> otpr_carriers = new List<OTPR_CARRIER_v1_13>();
            OTPR_CARRIER_v1_13 carrier;
            foreach (CONS_CARRIER cons_carrier in cons.CARRIERS)
            {
                if (!cons_carrier.IsEmpty())
                {
                    carrier = ConsCarrier2OtprCarrier(cons_carrier);
                    otpr_carriers.Add(carrier);
                }
            }
            return otpr_carriers;
        }

        /// <summary>
        /// A one-to-one copy. code becomes kod and the rw_smgs_in/out fields become zd_kod_in/out.
        /// </summary>
        private OTPR_CARRIER_v1_13 ConsCarrier2OtprCarrier(CONS_CARRIER cons_carrier)
        {
            OTPR_CARRIER_v1_13 c = new OTPR_CARRIER_v1_13();

            c.address = cons_carrier.address;
            c.esr_in = cons_carrier.esr_in;
            c.esr_name_in = cons_carrier.esr_name_in;
            c.esr_name_out = cons_carrier.esr_name_out;
            c.esr_out = cons_carrier.esr_out;
            c.kod = cons_carrier.code;
            c.name = cons_carrier.name;
            c.sector_num = cons_carrier.sector_num;
            c.status = cons_carrier.status;
            c.zd_kod_in = cons_carrier.rw_smgs_in;
            c.zd_kod_out = cons_carrier.rw_smgs_out;

            return c;
        }

        /// <summary>
        /// Skips empty marks. A non-null source whose marks are all empty gives an empty list
        /// rather than null.
        /// </summary>
        private List<OTPR_FRONTIER_MARK_v1_13> GetOTPRFrontier_marks()
        {
            if (cons.FRONTIER_MARKS == null)
            {
                return null;
            }
            List<OTPR_FRONTIER_MARK_v1_13> otpr_frontier_marks = new List<OTPR_FRONTIER_MARK_v1_13>();
            OTPR_FRONTIER_MARK_v1_13 frontier_mark;
            foreach (CONS_FRONTIER_MARK cons_frontier in cons.FRONTIER_MARKS)
            {
                if (!cons_frontier.IsEmpty())
                {
                    frontier_mark = ConsFrontier_mark2OtprFrontier_mark(cons_frontier);
                    otpr_frontier_marks.Add(frontier_mark);
                }
            }
            return otpr_frontier_marks;
        }

        /// <summary>
        /// A field copy. carrier_code becomes carrier_kod and rw_smgs becomes zd_kod.
        /// </summary>
        private OTPR_FRONTIER_MARK_v1_13 ConsFrontier_mark2OtprFrontier_mark(CONS_FRONTIER_MARK cons_frontier_mark)
        {
            OTPR_FRONTIER_MARK_v1_13 f = new OTPR_FRONTIER_MARK_v1_13();
            f.carrier_kod = cons_frontier_mark.carrier_code;
            f.carrier_name = cons_frontier_mark.carrier_name;
            f.cross_date = cons_frontier_mark.cross_date;
            f.direction = cons_frontier_mark.direction;
            f.esr = cons_frontier_mark.esr;
            f.esr_name = cons_frontier_mark.esr_name;
            f.zd_kod = cons_frontier_mark.rw_smgs;
            return f;
        }

        /// <summary>
        /// Follows the same pattern as the frontier marks: null only when PASS_MARKS is null,
        /// otherwise the non-empty marks in order.
        /// </summary>
        private List<OTPR_PASS_MARK_v1_13> GetOTPRPass_marks()
        {
            if (cons.PASS_MARKS == null)
            {
                return null;
            }
            List<OTPR_PASS_MARK_v1_13> otpr_pass_marks = new List<OTPR_PASS_MARK_v1_13>();
            OTPR_PASS_MARK_v1_13 pass_mark;
            foreach (CONS_PASS_MARK cons_pass_mark in cons.PASS_MARKS)
            {
                if (!cons_pass_mark.IsEmpty())
                {
                    pass_mark = ConsPass_mark2OtprPass_mark(cons_pass_mark);
                    otpr_pass_marks.Add(pass_mark);
                }
            }
            return otpr_pass_marks;
        }

        private OTPR_PASS_MARK_v1_13 ConsPass_mark2OtprPass_mark(CONS_PASS_MARK cons_pass_mark)
        {
            OTPR_PASS_MARK_v1_13 p = new OTPR_PASS_MARK_v1_13();
            p.carrier_kod = cons_pass_mark.carrier_code;
            p.carrier_name = cons_pass_mark.carrier_name;
            p.esr = cons_pass_mark.esr;
            p.esr_name = cons_pass_mark.esr_name;
            p.pass_date = cons_pass_mark.pass_date;
            p.zd_kod = cons_pass_mark.rw_smgs;
            return p;
        }

        /// <summary>
        /// Follows the same pattern: null only when PROLONGATIONS is null, otherwise the non-empty
        /// prolongations in order.
        /// </summary>
        private List<OTPR_PROLONGATION_v1_13> GetOTPRProlongations()
        {
            if (cons.PROLONGATIONS == null)
            {
                return null;
            }
            List<OTPR_PROLONGATION_v1_13> otpr_prolongations = new List<OTPR_PROLONGATION_v1_13>();
            OTPR_PROLONGATION_v1_13 prolongation;
            foreach (CONS_PROLONGATION cons_prolongation in cons.PROLONGATIONS)
            {
                if (!cons_prolongation.IsEmpty())
                {
                    prolongation = ConsProlongation2OtprProlongation(cons_prolongation);
                    otpr_prolongations.Add(prolongation);
                }
            }
            return otpr_prolongations;
        }

        private OTPR_PROLONGATION_v1_13 ConsProlongation2OtprProlongation(CONS_PROLONGATION cons_prolongation)
        {
            OTPR_PROLONGATION_v1_13 p = new OTPR_PROLONGATION_v1_13();
            p.carrier_kod = cons_prolongation.carrier_code;
            p.carrier_name = cons_prolongation.carrier_name;
            // The date_to and date_from fields map to date_end_delay and date_start_delay, and
            // code maps to reason.
            p.date_end_delay = cons_prolongation.date_to;
            p.date_start_delay = cons_prolongation.date_from;
            p.esr = cons_prolongation.esr;
            p.esr_name = cons_prolongation.esr_name;
            p.reason = cons_prolongation.code;
            // A null or empty prolongation type is sent as "0".
            p.type = (string.IsNullOrEmpty(cons_prolongation.type_pr) ? "0" : cons_prolongation.type_pr);
            p.user_reason_name = cons_prolongation.user_reason_name;
            p.zd_kod = cons_prolongation.rw_smgs;
            return p;
        }

        /// <summary>
        /// For the no_work_park category, priznak is set to "1" and vid is worked out from the
        /// load. One container gives container. Several containers give container_route with a
        /// route number, else container_group. Several wagons give route or wagon_group in the same
        /// way. Anything else gives wagon. Every other category is copied into vid and priznak is
        /// cleared.
        /// </summary>
        private OTPR_v1_13 ConsCategory2Otpr(CONSIGNMENT cons, OTPR_v1_13 otpr)
        {
            if (cons.category == CONSIGNMENT.Category.no_work_park.ToString("D"))
            {
                otpr.priznak = "1";
                // Containers are checked before wagons. An empty CONTAINERS list (Count 0) falls
                // through to the wagon checks.
                if ((cons.CONTAINERS != null) && (cons.CONTAINERS.Count == 1))
                {
                    otpr.vid = CONSIGNMENT.Category.container.ToString("D");
                }
                else if ((cons.CONTAINERS != null) && (cons.CONTAINERS.Count > 1))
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
                otpr.priznak = null;
                otpr.vid = cons.category;
            }
            return otpr;
        }

        /// <summary>
        /// Turns each consignment payment into an OTPR pay through PaysDB and attaches it to a
        /// payer found in otpr.PAYERS. Payments whose code has no mapping, and payments with no
        /// payer to receive them, are dropped.
        /// </summary>
        private OTPR_v1_13 ConsPayments2Otpr(List<CONS_PAYMENT> cons_payments, List<CONS_GU57> cons_gu57s, OTPR_v1_13 otpr)
        {
            if (cons_payments == null)
            {
                return otpr;
            }

            // В декларации работы платежи есть 2 сосбный платеж 381 (доплата сбора за обь¤вление ц.) 
            // который находитс¤ в списке платежей отправлени¤, а на этой стороне XML 381 - плата отправител¤.
            // может два платежа один и тот же - тогда удал¤ем.
            DeleteDublicateArrivalPayments(cons_payments);


            // The call above removed entries from cons_payments in place, so the consignment's own
            // PAYMENTS list is changed too.
            string dep_dir = CONS_PAYMENT.DIRECTION.DEPARTURE.ToString("D");
            string arr_dir = CONS_PAYMENT.DIRECTION.ARRIVAL.ToString("D");

            // The departure payer is preferred. The transit payer receives departure-side payments
            // only when no departure payer exists.
            OTPR_PL_v1_13 frt_sender_payer = FindOtprPayer(otpr, OTPR_PL_v1_13.TYPE.DEPARTURE_PAYER);
            if (frt_sender_payer == null)
            {
                frt_sender_payer = FindOtprPayer(otpr, OTPR_PL_v1_13.TYPE.TRANSIT_PAYER);
            }
            OTPR_PL_v1_13 carrier_payer = FindOtprPayer(otpr, OTPR_PL_v1_13.TYPE.ARRIVAL_PAYER);
            // Only non-null when type_pay is the UZ pay type and a payer with the UZ
            // administration code exists.
            OTPR_PL_v1_13 uz_payer = FindOtprUzPayer(otpr, true);


            foreach (CONS_PAYMENT p in cons_payments)
            {
                // платеж
                OTPR_PAY_v1_13 pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_13>(p.code, p.direction);
                // A null from PaysDB means the code and direction pair has no OTPR equivalent, so
                // the payment is skipped.
                if (pay == null)
                {
                    continue;
                }

                if (uz_payer != null) // плательщик ј3 (если тариф УЖД то был плательщик ј3, и в деке был плательщик УЖД со ВСЕМИ платежами)
                {
                    // In UZ mode, only arrival-direction payments are kept, and they get just the
                    // converted sum. Currency, station, date and the manual flag are not filled on
                    // this path.
                    if (p.direction != arr_dir)
                    {
                        continue;
                    }
                    pay.summa = ConsSum2OtprSum(p.sum);
                    uz_payer.AddPay(pay);
                    continue;
                }

                // если платеж наличными
                if (p.money_type == CONS_PAYMENT.MONEY_TYPE.CASH.ToString("D"))
                {
                    // For cash payments, the receipt series and number are taken from the GU57
                    // record with the same code and direction, if one exists.
                    CONS_GU57 gu57 = FindGU57(cons_gu57s, p.code, p.direction);
                    if (gu57 != null)
                    {
                        pay.nom_doc = gu57.num;
                        pay.ser_doc = gu57.series;
                    }
                }

                // A pay with neither a code nor a receipt number carries nothing useful and is
                // skipped.
                if ((pay.kod == null) && (pay.nom_doc == null))
                {
                    continue;
                }

                // Sums are converted to whole hundredths, for example "40.1" becomes "4010".
                pay.summa = ConsSum2OtprSum(p.sum);
                pay.currency = p.currency;
                if (pay.currency == null)
                {
                    pay.currency = "980";  // если не казано валюта - грн.
                }
                pay.stn = p.stn;
                pay.date = p.date;
                // Only the MANUAL hand-mode value gives a manual flag. Null or any other value
                // counts as automatic.
                pay.pr_avt = p.hand_mode == CONS_PAYMENT.HAND_MODE.MANUAL.ToString("D")
                    ? OTPR_PAY_v1_13.PR_AVT.MANUAL.ToString("D")
                    : OTPR_PAY_v1_13.PR_AVT.AUTOMATIC.ToString("D");

                // плательщики
                if ((p.direction == dep_dir) || PaysDB.IsArrivingPayForDeparturePayer(pay.kod, pay.pr_avt))
                {
                    // Departure payments, and arrival payments that PaysDB says belong to the
                    // departure payer, go to the sender or transit payer. Without one, they are
                    // dropped.
                    if (frt_sender_payer != null)
                    {
                        frt_sender_payer.AddPay(pay);
                    }
                }
                else if ((p.direction == arr_dir))
                {
                    // The remaining arrival-direction payments go to the arrival payer. Payments
                    // in any other direction match neither branch and are not attached.
                    if (carrier_payer != null)
                    {
                        carrier_payer.AddPay(pay);
                    }
                }
            }

            return otpr;
        }

        /// <summary>
        /// Returns the first payer whose administration code equals the UZ railway code. When
        /// check_pay_type is true, it first requires type_pay to be the UZ pay type.
        /// </summary>
        private OTPR_PL_v1_13 FindOtprUzPayer(OTPR_v1_13 otpr, bool check_pay_type)
        {
            if (otpr.PAYERS == null)
            {
                return null;
            }
            if (check_pay_type)
            {
                if (otpr.type_pay != CONS_PAY_INFO.PAY_TYPE.UZ.ToString("D"))
                {
                    return null;
                }
            }
            string uz = CONSIGNMENT.RAILWAY.UZ.ToString("D");

            foreach (OTPR_PL_v1_13 p in otpr.PAYERS)
            {
                if (p.kod_adm == uz)
                {
                    return p;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first payer whose type matches the enum's numeric string. Later payers of
        /// the same type are never found.
        /// </summary>
        private OTPR_PL_v1_13 FindOtprPayer(OTPR_v1_13 otpr, OTPR_PL_v1_13.TYPE type)
        {
            if (otpr.PAYERS == null)
            {
                return null;
            }

            string payer_type = type.ToString("D");

            foreach (OTPR_PL_v1_13 p in otpr.PAYERS)
            {
                if (p.type == payer_type)
                {
                    return p;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first GU57 record matching both the payment code and direction. Null lists
        /// or null codes give null.
        /// </summary>
        private CONS_GU57 FindGU57(List<CONS_GU57> cons_gu57s, string payment_code, string payment_direction)
        {
            if (cons_gu57s == null || payment_code == null)
            {
                return null;
            }

            foreach (CONS_GU57 gu in cons_gu57s)
            {
                if (gu.code == payment_code && gu.direction == payment_direction)
                {
                    return gu;
                }
            }

            return null;
        }

        /// <summary>
        /// Turns a '.'-separated decimal string into hundredths with no separator, truncating extra
        /// decimals. "12" and "12." give "1200", "12.5" gives "1250", and "12.345" gives "1234".
        /// Only the first two pieces of the split are used.
        /// </summary>
        public static string ConsSum2OtprSum(string cons_sum)
        {
            if (cons_sum == null)
            {
                return null;
            }
            string[] parts = cons_sum.Split(g_cons_sum_separator);
            // With no separator, the whole string is taken as whole units and "00" is appended.
            if (parts.Length <= 1)
            {
                return cons_sum + "00";
            }
            if (parts[1].Length == 0)
            {
                parts[1] = "00";
            }
            // A single decimal digit is padded, so "3.5" becomes "350", not "35".
            if (parts[1].Length == 1)
            {
                string[] copy = parts;
                parts[1] = copy[1] + "0";
            }
            // Substring keeps exactly two decimal digits, so anything after the second is dropped
            // rather than rounded.
            string sum = parts[0] + parts[1].Substring(0, 2);
            return sum;
        }

        /// <summary>
        /// Returns the transplan of the route GetRoute marks as CURRENT_ROUTE. Null when there are
        /// no routes or no current route.
        /// </summary>
        private string GetTransplan(CONSIGNMENT cons)
        {
            if (cons.FROM_TO == null)
            {
                return null;
            }
            CONS_FROM_TO current_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            if (current_route != null)
            {
                return current_route.transplan;
            }
            return null;
        }

        /// <summary>
        /// Copies the pay type, distance and carriage schemes, and builds the TAKS list of tariff
        /// coefficients. Each coefficient entry is paired with the next exception tariff in a
        /// queue.
        /// </summary>
        private OTPR_v1_13 ConsPayInfo2OtprTaks(CONS_PAY_INFO cons_pay_info, OTPR_v1_13 otpr)
        {
            if (cons_pay_info == null)
            {
                return otpr;
            }

            otpr.type_pay = cons.PAY_INFO.pay_type;
            // A non-empty manual distance replaces the calculated one, and pr_distance is set to
            // "1" to mark it.
            if (cons.PAY_INFO.hand_distance != null && cons.PAY_INFO.hand_distance.Length > 0)
            {
                otpr.pr_distance = "1";
                otpr.distance_way = cons.PAY_INFO.hand_distance;
            }
            else
            {
                otpr.distance_way = cons.PAY_INFO.distance;
            }


            // Manual schemes are added first and automatic ones are appended after them in the
            // same list.
            otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.hand_carry_sch, true, otpr.SCHEMA);
            otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.carry_sch, false, otpr.SCHEMA);
            {

                // TAKS is only built when at least one coefficient or tariff code is present.
                // Otherwise it keeps its previous value.
                if ((cons.PAY_INFO.coeff != null) || (cons.PAY_INFO.hand_coeff != null) || (cons.PAY_INFO.coeff_hilo != null) || (cons.PAY_INFO.hand_coeff_hilo != null)
                 || (cons.PAY_INFO.tariff_code != null) || (cons.PAY_INFO.hand_tariff_code != null)
                )
                {
                    List<OTPR_TAKS_v1_13> otpr_taks_list = new List<OTPR_TAKS_v1_13>();
                    // 8.8.2 Веден поиск тарифов - при сс%, ссо%, ссо, ссоп, ссопо - переделано (16.03.2016).

                    List<OTPR_TAKS_v1_13> tarifs_isc = null;
                    if (cons.PAY_INFO != null)
                    {
                        // Builds a queue of exception tariffs: the automatic ones in order, then
                        // the manual ones.
                        tarifs_isc = ReadTariffs(cons.PAY_INFO.tariff_code, cons.PAY_INFO.hand_tariff_code);
                    }

                    // Each present coefficient becomes one entry and takes the next tariff from
                    // the queue. For example, coeff and hand_coeff with three automatic tariffs
                    // A,B,C give coeff+A, hand_coeff+B, and then C in an entry of its own.
                    if (cons.PAY_INFO.coeff != null)
                    {
                        OTPR_TAKS_v1_13 t = new OTPR_TAKS_v1_13();
                        t.coeff_value = cons.PAY_INFO.coeff;
                        t.coeff_mode = OTPR_TAKS_v1_13.COEFF_MODE.AUTOMATIC.ToString("D");
                        AddIsklTariff(t, ref tarifs_isc);
                        otpr_taks_list.Add(t);
                    }
                    if (cons.PAY_INFO.hand_coeff != null)
                    {
                        OTPR_TAKS_v1_13 t = new OTPR_TAKS_v1_13();
                        t.coeff_value = cons.PAY_INFO.hand_coeff;
                        t.coeff_mode = OTPR_TAKS_v1_13.COEFF_MODE.MANUAL.ToString("D");
                        AddIsklTariff(t, ref tarifs_isc);
                        otpr_taks_list.Add(t);
                    }

                    // The hilo coefficients are also marked with coefficient type
                    // COEFF_TYPE3_UP_DOWN. The plain ones leave coeff_type unset.
                    if (cons.PAY_INFO.coeff_hilo != null)
                    {
                        OTPR_TAKS_v1_13 t = new OTPR_TAKS_v1_13();
                        t.coeff_value = cons.PAY_INFO.coeff_hilo;
                        t.coeff_mode = OTPR_TAKS_v1_13.COEFF_MODE.AUTOMATIC.ToString("D");
                        t.coeff_type = OTPR_TAKS_v1_13.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D");
                        AddIsklTariff(t, ref tarifs_isc);
                        otpr_taks_list.Add(t);
                    }
                    if (cons.PAY_INFO.hand_coeff_hilo != null)
                    {
                        OTPR_TAKS_v1_13 t = new OTPR_TAKS_v1_13();
                        t.coeff_value = cons.PAY_INFO.hand_coeff_hilo;
                        t.coeff_mode = OTPR_TAKS_v1_13.COEFF_MODE.MANUAL.ToString("D");
                        t.coeff_type = OTPR_TAKS_v1_13.COEFF_TYPE.COEFF_TYPE3_UP_DOWN.ToString("D");
                        AddIsklTariff(t, ref tarifs_isc);
                        otpr_taks_list.Add(t);
                    }

                    // Each tariff not yet consumed gets its own entry with no coefficient, so no
                    // tariff code is lost.
                    while (tarifs_isc != null && tarifs_isc.Count > 0)
                    {
                        // остались тарифы исключения, создаем "объекты" для них.
                        OTPR_TAKS_v1_13 t = new OTPR_TAKS_v1_13();
                        AddIsklTariff(t, ref tarifs_isc);
                        otpr_taks_list.Add(t);
                    }

                    if (otpr_taks_list.Count > 0)
                    {
                        otpr.TAKS = otpr_taks_list;
                    }
                }
            }

            return otpr;
        }

        /// <summary>
        /// Pops the first tariff of the queue into taks, copying the exception mode and tariff. If
        /// the queue is null or empty, taks is left unchanged.
        /// </summary>
        private void AddIsklTariff(OTPR_TAKS_v1_13 taks, ref List<OTPR_TAKS_v1_13> tariff)
        {
            if (tariff == null || tariff.Count == 0)
            {
                return;
            }
            OTPR_TAKS_v1_13 t = tariff[0];
            taks.iskl_mode = t.iskl_mode;
            taks.iskl_tar = t.iskl_tar;
            tariff.RemoveAt(0);
        }

        /// <summary>
        /// Splits the automatic and manual tariff lists on commas, marking each item with its mode.
        /// Automatic items come first. Items are not trimmed, and empty pieces are kept, so "A,,B"
        /// gives three entries. Returns null when both inputs are null or empty.
        /// </summary>
        private List<OTPR_TAKS_v1_13> ReadTariffs(string cons_tariff, string cons_hand_tariff)
        {
            List<OTPR_TAKS_v1_13> res = null;
            if (!string.IsNullOrEmpty(cons_tariff))
            {
                if (res == null)
                {
                    res = new List<OTPR_TAKS_v1_13>();
                }
                string[] tar_items = cons_tariff.Split(new char[] { ',' });
                foreach (string item in tar_items)
                {
                    OTPR_TAKS_v1_13 tt = new OTPR_TAKS_v1_13();
                    tt.iskl_mode = OTPR_TAKS_v1_13.ISKL_MODE.AUTOMATIC.ToString("D");
                    tt.iskl_tar = item;
                    res.Add(tt);
                }
            }
            if (!string.IsNullOrEmpty(cons_hand_tariff))
            {
                if (res == null)
                {
                    res = new List<OTPR_TAKS_v1_13>();
                }
                string[] tar_items = cons_hand_tariff.Split(new char[] { ',' });
                foreach (string item in tar_items)
                {
                    OTPR_TAKS_v1_13 tt = new OTPR_TAKS_v1_13();
                    tt.iskl_mode = OTPR_TAKS_v1_13.ISKL_MODE.MANUAL.ToString("D");
                    tt.iskl_tar = item;
                    res.Add(tt);
                }
            }
            if (res == null)
            {
                return null;
            }
            if (res.Count <= 0)
            {
                return null;
            }
            return res;
        }

        /// <summary>
        /// Takes the per-place gross and net weights from the cargo info, and the total place count
        /// summed over every cargo in every wagon. Returns null when none of these are set.
        /// </summary>
        private OTPR_PAC_v1_13 Cons2OtprPac(CONSIGNMENT cons)
        {
            OTPR_PAC_v1_13 pac = new OTPR_PAC_v1_13();
            if (cons.CARGO_INFO != null)
            {
                pac.weight_place_br = cons.CARGO_INFO.place_brutto;
                pac.weight_place_net = cons.CARGO_INFO.place_netto;
            }
            int total_places = 0;
            if (cons.WAGONS != null)
            {
                foreach (CONS_WAGON wag in cons.WAGONS)
                {
                    total_places += TotalPlaces(wag.CARGOS);
                }
            }
            // A total of 0 leaves kol_pac unset, so zero places are never written.
            if (total_places > 0)
            {
                pac.kol_pac = System.Convert.ToString(total_places);
            }
            if (pac.IsEmpty())
            {
                return null;
            }
            return pac;
        }

        /// <summary>
        /// Adds the places of each cargo, skipping nulls. Convert.ToInt32 throws FormatException
        /// for non-numeric text.
        /// </summary>
        private int TotalPlaces(List<CONS_CARGO> cons_cargos)
        {
            if (cons_cargos == null)
            {
                return 0;
            }
            int total = 0;
            foreach (CONS_CARGO c in cons_cargos)
            {
                if (c.places != null)
                {
                    total += System.Convert.ToInt32(c.places);
                }
            }
            return total;
        }

        /// <summary>
        /// Copies each commercial condition's code, parameter and parameter_de in order. Null or
        /// empty input gives null.
        /// </summary>
        private List<OTPR_COMMERCIAL_CONDITION_v1_13> ConsCommercialConds2Otpr(List<CONS_COMMERCIAL_CONDITION> cons_conds)
        {
            if (cons_conds == null || cons_conds.Count == 0)
            {
                return null;
            }
            List<OTPR_COMMERCIAL_CONDITION_v1_13> conds = new List<OTPR_COMMERCIAL_CONDITION_v1_13>();
            foreach (CONS_COMMERCIAL_CONDITION cc in cons_conds)
            {
                conds.Add(new OTPR_COMMERCIAL_CONDITION_v1_13(cc.code, cc.param, cc.param_de));
            }
            return conds;
        }

        /// <summary>
        /// Copies each sender statement's code, parameter and parameter_de. Null or empty input
        /// gives null.
        /// </summary>
        private List<OTPR_SENDER_STATMENT_v1_13> ConsSenderStatments2Otpr(List<CONS_SENDER_STATEMENT> cons_statments)
        {
            if (cons_statments == null || cons_statments.Count == 0)
            {
                return null;
            }
            List<OTPR_SENDER_STATMENT_v1_13> statments = new List<OTPR_SENDER_STATMENT_v1_13>();
            foreach (CONS_SENDER_STATEMENT s in cons_statments)
            {
                statments.Add(new OTPR_SENDER_STATMENT_v1_13(s.code, s.param, s.param_de));
            }
            return statments;
        }

        /// <summary>
        /// Copies each sender document through the constructor, keeping the list order. Null or
        /// empty input gives null.
        /// </summary>
        private List<OTPR_SENDER_DOC_v1_13> ConsSenderDocs2Otpr(List<CONS_SENDER_DOC> cons_sender_docs)
        {
            if (cons_sender_docs == null || cons_sender_docs.Count == 0)
            {
                return null;
            }
            List<OTPR_SENDER_DOC_v1_13> docs = new List<OTPR_SENDER_DOC_v1_13>();
            foreach (CONS_SENDER_DOC csd in cons_sender_docs)
            {
                docs.Add(new OTPR_SENDER_DOC_v1_13(csd.id, csd.description, csd.doc_date, csd.doc_num, csd.doc_type, csd.doc_type_name, csd.rw_smgs, csd.doc_count));
            }
            return docs;
        }

        /// <summary>
        /// Returns null when cons.SPECIAL_CONDS is null or empty. Otherwise it builds one entry per
        /// condition in the list passed in, including the scrap-metal fields.
        /// </summary>
        private List<OTPR_SPEC_COND_v1_13> ConsSpecialCond2Otpr(List<CONS_SPECIAL_COND> cons_special_conds)
        {
            if (cons.SPECIAL_CONDS == null || cons.SPECIAL_CONDS.Count == 0)
            {
                return null;
            }
            List<OTPR_SPEC_COND_v1_13> res = new List<OTPR_SPEC_COND_v1_13>();
            foreach (CONS_SPECIAL_COND c in cons_special_conds)
            {
                res.Add(new OTPR_SPEC_COND_v1_13(c.code, c.val, c.scrap_metal_name, c.scrap_metal_owner, c.scrap_metal_code));
            }
            return res;
        }

        /// <summary>
        /// Copies code, param and param_de for each railway statement. Null or empty input gives
        /// null.
        /// </summary>
        private List<OTPR_RW_STATMENT_v1_13> ConsRWStatments2Otpr(List<CONS_RW_STATMENT> cons_statments)
        {
            if (cons_statments == null || cons_statments.Count == 0)
            {
                return null;
            }
            List<OTPR_RW_STATMENT_v1_13> statments = new List<OTPR_RW_STATMENT_v1_13>();
            OTPR_RW_STATMENT_v1_13 s;
            foreach (CONS_RW_STATMENT cons_s in cons_statments)
            {
                s = new OTPR_RW_STATMENT_v1_13();
                s.code = cons_s.code;
                s.param = cons_s.param;
                s.param_de = cons_s.param_de;
                statments.Add(s);
            }
            return statments;
        }

        /// <summary>
        /// Builds one OTPR payer per consignment payer, in order. FindOtprPayer later takes the
        /// first payer of each type.
        /// </summary>
        private List<OTPR_PL_v1_13> ConsPayers2OtprPayers(List<CONS_PAYER> cons_payers)
        {
            if (cons.PAYERS == null)
            {
                return null;
            }
            List<OTPR_PL_v1_13> payers = new List<OTPR_PL_v1_13>();
            OTPR_PL_v1_13 pa;
            foreach (CONS_PAYER p in cons.PAYERS)
            {
                pa = ToOTPRPayer(p);
                payers.Add(pa);
            }
            return payers;
        }

        /// <summary>
        /// Builds a route entry with the given index string, the station and railway codes at both
        /// ends, an optional localisation and the border joints. Null input gives null.
        /// </summary>
        private OTPR_ROUTE_v1_13 ConsFromTo2OtrpRoute(CONS_FROM_TO cons_route, string route_index)
        {
            if (cons_route == null)
            {
                return null;
            }
            OTPR_ROUTE_v1_13 r = new OTPR_ROUTE_v1_13();
            r.index = route_index;
            r.stn_from = cons_route.stn_from;
            r.name_from = cons_route.name_from;
            r.rw_from = cons_route.rw_from;
            r.stn_to = cons_route.stn_to;
            r.name_to = cons_route.name_to;
            r.rw_to = cons_route.rw_to;
            r.zd_otpr = cons_route.rw_smgs_from;
            r.zd_nazn = cons_route.rw_smgs_to;
            if (cons_route.FROM_TO_LOC != null)
            {
                r.LOCALIZATION = new OTPR_ROUTE_LOC_v1_13();
                r.LOCALIZATION.lang = cons_route.FROM_TO_LOC.lang;
                r.LOCALIZATION.name_from = cons_route.FROM_TO_LOC.name_from;
                r.LOCALIZATION.name_to = cons_route.FROM_TO_LOC.name_to;
            }
            r.JOINTS = CreateJointsFromConsJoints(cons_route.JOINTS);
            return r;
        }

        /// <summary>
        /// Copies each joint. The object is added to the list before it is filled, which makes no
        /// difference because the list holds the reference.
        /// </summary>
        private List<OTPR_JOINT_v1_13> CreateJointsFromConsJoints(List<CONS_JOINT> cons_joints)
        {
            if (cons_joints == null || cons_joints.Count == 0)
            {
                return null;
            }
            List<OTPR_JOINT_v1_13> res = new List<OTPR_JOINT_v1_13>();
            OTPR_JOINT_v1_13 j;
            foreach (CONS_JOINT cons_joint in cons_joints)
            {
                j = new OTPR_JOINT_v1_13();
                res.Add(j);
                j.cross_time = cons_joint.cross_time;
                j.direction = cons_joint.direction;
                j.admin = cons_joint.rw_id;
                j.port_name = cons_joint.port_name;
                j.zd_kod = cons_joint.rw_smgs;
                j.stn = cons_joint.stn;
                j.stn_name = cons_joint.name;

                // Under SMGS 2015, the administration code is replaced by the last two characters
                // of the joint's zd_kod. A zd_kod of two characters or fewer, or null, is used as
                // it is.
                if (_IsSMGS2015)
                {
                    j.admin = GetTwoLastChars(j.zd_kod);
                }
                if (cons_joint.LOCALIZATION != null)
                {
                    j.LOCALIZATION = new OTPR_JOINT_LOC_v1_13();
                    j.LOCALIZATION.lang = cons_joint.LOCALIZATION.lang;
                    j.LOCALIZATION.stn_name = cons_joint.LOCALIZATION.name;
                }
            }
            return res;
        }

        /// <summary>
        /// Gives the number of routes already added. ConsRoute2Otpr uses it as the next route's
        /// index.
        /// </summary>
        private int RouteCount(OTPR_v1_13 otpr)
        {
            if (otpr.ROUTE == null)
            {
                return 0;
            }
            else
            {
                return otpr.ROUTE.Count;
            }
        }

        /// <summary>
        /// Adds the previous routes first and the current route last, with indices counting from 0.
        /// For example, two previous routes get "0" and "1", and the current route gets "2". For
        /// add-on sendings, the current route goes into OTPRDP instead of ROUTE.
        /// </summary>
        private OTPR_v1_13 ConsRoute2Otpr(List<CONS_FROM_TO> cons_routes, OTPR_v1_13 otpr)
        {
            if (cons_routes == null || cons_routes.Count == 0)
            {
                return otpr;
            }
            CONS_FROM_TO current_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);


            // The previous routes are added in the order GetPreviousRoutes returns them.
            List<CONS_FROM_TO> passed_routes = cons.GetPreviousRoutes();
            OTPR_ROUTE_v1_13 route;
            foreach (CONS_FROM_TO p_route in passed_routes)
            {
                route = ConsFromTo2OtrpRoute(p_route, RouteCount(otpr).ToString());

                if (otpr.ROUTE == null)
                {
                    otpr.ROUTE = new List<OTPR_ROUTE_v1_13>();
                }

                // Under SMGS 2015, the railway codes of both ends are taken from the last two
                // characters of the SMGS codes.
                if (_IsSMGS2015 & (route != null))
                {
                    route.rw_from = GetTwoLastChars(route.zd_otpr);
                    route.rw_to = GetTwoLastChars(route.zd_nazn);
                }

                otpr.ROUTE.Add(route);
            }


            OTPR_ROUTE_v1_13 route_CURRENT;
            if (current_route != null)
            {
                // route_CURRENT cannot be null here, because ConsFromTo2OtrpRoute only returns
                // null for a null route.
                route_CURRENT = ConsFromTo2OtrpRoute(current_route, RouteCount(otpr).ToString());

                if (cons.trans_kind == CONSIGNMENT.TRANS_KIND.ADDON_SENDING.ToString("D"))
                {
                    // ¬ нижеследующем случае список ROUTE должен быть NULL, так как в теге DP прийдет начало маршрута, и он уже 
                    // будет составл¤ть 1-ый и единственный элемент ROUTE

                    otpr.OTPRDP = new OTPR_DP_v1_13();
                    // The DP block holds only the departure side of the current route and its
                    // joints. With no previous routes, ROUTE stays null.
                    otpr.OTPRDP.admin_otpr = route_CURRENT.rw_from;
                    otpr.OTPRDP.stn_otpr = route_CURRENT.stn_from;
                    otpr.OTPRDP.stn_name_otpr = route_CURRENT.name_from;
                    otpr.OTPRDP.zd_otpr = route_CURRENT.zd_otpr;
                    otpr.OTPRDP.zd_nazn = route_CURRENT.zd_nazn;

                    if (_IsSMGS2015 && (route_CURRENT != null))
                    {
                        otpr.OTPRDP.admin_otpr = GetTwoLastChars(route_CURRENT.zd_otpr);
                    }
                    if (route_CURRENT.LOCALIZATION != null)
                    {
                        otpr.OTPRDP.LOCALIZATION = new OTPR_DP_LOC_v1_13();
                        otpr.OTPRDP.LOCALIZATION.lang = route_CURRENT.LOCALIZATION.lang;
                        otpr.OTPRDP.LOCALIZATION.stn_name_otpr = route_CURRENT.LOCALIZATION.name_from;
                    }

                    // The old document's series and number are recorded as the base document of
                    // the add-on sending.
                    otpr.OTPRDP.ser_osn_doc = cons.seria_old;
                    otpr.OTPRDP.nom_osn_doc = cons.num_old;

                    // The joints list is shared with route_CURRENT, not copied. route_CURRENT
                    // itself is never added to ROUTE on this path.
                    otpr.OTPRDP.JOINTS = route_CURRENT.JOINTS;
                }
                else
                {
                    // All other transport kinds append the current route to ROUTE.
                    if (otpr.ROUTE == null)
                    {
                        otpr.ROUTE = new List<OTPR_ROUTE_v1_13>();
                    }

                    if (_IsSMGS2015 & (route_CURRENT != null))
                    {
                        route_CURRENT.rw_from = GetTwoLastChars(route_CURRENT.zd_otpr);
                        route_CURRENT.rw_to = GetTwoLastChars(route_CURRENT.zd_nazn);
                    }

                    otpr.ROUTE.Add(route_CURRENT);

                    {
                        // PEREADR_INFO is created on demand from three sources: an old series or
                        // number, an old pay type, or the time of the first REDIRECT entry. It
                        // stays null when none of them is present.
                        if (cons.seria_old != null || cons.num_old != null)
                        {
                            route_CURRENT.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_13();
                            route_CURRENT.PEREADR_INFO.ser_perv_doc = cons.seria_old;
                            route_CURRENT.PEREADR_INFO.nom_perv_doc = cons.num_old;
                        }
                    }
                    {
                        if ((cons.PAY_INFO != null) && (cons.PAY_INFO.pay_type_old != null))
                        {
                            if (route_CURRENT.PEREADR_INFO == null)
                            {
                                route_CURRENT.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_13();
                            }
                            route_CURRENT.PEREADR_INFO.type_pay_old = cons.PAY_INFO.pay_type_old;
                        }
                    }
                    {
                        // Only REDIRECT[0] is read. Its time must be set for a redirect date to be
                        // written.
                        if (cons.REDIRECT != null && cons.REDIRECT.Count > 0 && cons.REDIRECT[0].redirect_time != null)
                        {
                            if (route_CURRENT.PEREADR_INFO == null)
                            {
                                route_CURRENT.PEREADR_INFO = new OTPR_PEREADR_INFO_v1_13();
                            }
                            route_CURRENT.PEREADR_INFO.date_pereadr = cons.REDIRECT[0].redirect_time;
                        }
                    }
                }
            }

            return otpr;
        }

        /// <summary>
        /// Copies the cargo recipient's address, passport, warrant and insurance fields onto the
        /// OTPR header. A null recipient leaves otpr unchanged.
        /// </summary>
        private OTPR_v1_13 ConsCargoRecipient(CONS_CARGO_RECIPIENT cargo_recipient, OTPR_v1_13 otpr)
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
            otpr.apartam = cargo_recipient.apartment; // official doc contains "apartism" - it's wrong
            otpr.deliv_note = cargo_recipient.deliv_note;
            otpr.use_recipient_warrant = cargo_recipient.use_recipient_warrant;
            // The recipient's name goes into the existing recipient client. If there is none, a
            // client with only its type set is created to hold the name.
            if (cargo_recipient.name != null)
            {
                OTPR_CLIENT_v1_13 recipient_client = GetClient(otpr, OTPR_CLIENT_TYPE.RECEPIENT);
                if (recipient_client == null)
                {
                    if (otpr.CLIENTS == null)
                    {
                        otpr.CLIENTS = new List<OTPR_CLIENT_v1_13>();
                    }
                    recipient_client = new OTPR_CLIENT_v1_13();
                    recipient_client.type = OTPR_CLIENT_TYPE.RECEPIENT.ToString("D");
                    otpr.CLIENTS.Add(recipient_client);
                }
                recipient_client.representative_pib = cargo_recipient.name;
            }

            otpr.date_strah_dog_recipient = cargo_recipient.date_strah_dog_recipient;
            otpr.nom_strah_polis_recipient = cargo_recipient.nom_polis_recipient;
            otpr.strah_komp_recipient = cargo_recipient.strah_komp_recipient;
            otpr.name_strah_komp_recipient = cargo_recipient.name_komp_recipient;
            return otpr;
        }

        /// <summary>
        /// Returns the first client whose type matches the enum's numeric string, or null when
        /// CLIENTS is null or has no match.
        /// </summary>
        private OTPR_CLIENT_v1_13 GetClient(OTPR_v1_13 otpr, OTPR_CLIENT_TYPE type)
        {
            if (otpr.CLIENTS == null)
            {
                return null;
            }
            string client_type = type.ToString("D");
            foreach (OTPR_CLIENT_v1_13 c in otpr.CLIENTS)
            {
                if (c.type == client_type)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies every CIM field one to one. Returns null when IsEmpty reports that nothing was
        /// filled, so an all-null source leaves no CIM_INFO.
        /// </summary>
        private OTPR_CIM_INFO_v1_13 ConsCimInfo2Otpr(CONS_CIM_INFO cons_cim_info)
        {
            if (cons_cim_info == null)
            {
                return null;
            }
            OTPR_CIM_INFO_v1_13 cim_info = new OTPR_CIM_INFO_v1_13();
            cim_info.arc_code = cons_cim_info.arc_code;
            cim_info.mrn_code = cons_cim_info.mrn_code;
            cim_info.mrn_condition = cons_cim_info.mrn_condition;
            cim_info.export_mark = cons_cim_info.export_mark;
            cim_info.arr_agent_code_1 = cons_cim_info.arr_agent_code_1;
            cim_info.arr_agent_code_2 = cons_cim_info.arr_agent_code_2;
            cim_info.arr_agent_code_3 = cons_cim_info.arr_agent_code_3;
            cim_info.arr_agent_code_4 = cons_cim_info.arr_agent_code_4;
            cim_info.custom_stn_code = cons_cim_info.custom_stn_code;
            cim_info.custom_stn_name = cons_cim_info.custom_stn_name;
            cim_info.custom_stn_name_de = cons_cim_info.custom_stn_name_de;
            cim_info.cuv = cons_cim_info.cuv;
            cim_info.dep_agent_code_1 = cons_cim_info.dep_agent_code_1;
            cim_info.dep_agent_code_2 = cons_cim_info.dep_agent_code_2;
            cim_info.dep_agent_code_3 = cons_cim_info.dep_agent_code_3;
            cim_info.dep_agent_code_4 = cons_cim_info.dep_agent_code_4;
            cim_info.extraordinarily = cons_cim_info.extraordinarily;
            cim_info.fr_fracht_max = cons_cim_info.fr_fracht_max;
            cim_info.fr_fracht_sum = cons_cim_info.fr_fracht_sum;
            cim_info.incoterms_code = cons_cim_info.incoterms_code;
            cim_info.incoterms_station = cons_cim_info.incoterms_station;
            cim_info.interest_currency = cons_cim_info.interest_currency;
            cim_info.interest_value = cons_cim_info.interest_value;
            cim_info.nonexpert_system = cons_cim_info.nonexpert_system;
            cim_info.others_agents = cons_cim_info.others_agents;
            cim_info.payment_bill_date = cons_cim_info.payment_bill_date;
            cim_info.payment_bill_num = cons_cim_info.payment_bill_num;
            cim_info.payment = cons_cim_info.payment;
            cim_info.payment_currency = cons_cim_info.payment_currency;
            cim_info.place_date_from = cons_cim_info.place_date_from;
            cim_info.place_from = cons_cim_info.place_from;
            cim_info.place_name_from = cons_cim_info.place_name_from;
            cim_info.place_name_from_de = cons_cim_info.place_name_from_de;
            cim_info.place_name_to = cons_cim_info.place_name_to;
            cim_info.place_rw_from = cons_cim_info.place_rw_from;
            cim_info.place_rw_smgs_from = cons_cim_info.place_rw_smgs_from;
            cim_info.place_to = cons_cim_info.place_to;
            cim_info.place_transhipment_name = cons_cim_info.place_transhipment_name;
            cim_info.place_transhipment_name_de = cons_cim_info.place_transhipment_name_de;
            cim_info.place_transhipment_rw = cons_cim_info.place_transhipment_rw;
            cim_info.place_transhipment_stn = cons_cim_info.place_transhipment_stn;
            cim_info.primary_agent = cons_cim_info.primary_agent;
            cim_info.responsible_person = cons_cim_info.responsible_person;
            cim_info.route_info = cons_cim_info.route_info;
            cim_info.sender_note = cons_cim_info.sender_note;
            cim_info.weight_name_de = cons_cim_info.weight_name_de;
            if (cim_info.IsEmpty())
            {
                return null;
            }
            return cim_info;
        }

        /// <summary>
        /// Copies each stamp's column, code and info in order. Null or empty input leaves SHTEMPELS
        /// as it was.
        /// </summary>
        private OTPR_v1_13 ConsShtempel2Otpr(List<CONS_SHTEMPEL> cons_shtempels, OTPR_v1_13 otpr)
        {
            if (cons_shtempels == null || cons_shtempels.Count == 0)
            {
                return otpr;
            }
            List<OTPR_SHTEMPEL_v1_13> shtempels = new List<OTPR_SHTEMPEL_v1_13>();
            OTPR_SHTEMPEL_v1_13 sh;
            foreach (CONS_SHTEMPEL cons_sh in cons_shtempels)
            {
                sh = new OTPR_SHTEMPEL_v1_13();
                sh.column_num = cons_sh.column_num;
                sh.nom_sht = cons_sh.cod;
                sh.info_sht = cons_sh.info;
                shtempels.Add(sh);
            }
            otpr.SHTEMPELS = shtempels;

            return otpr;
        }

        /// <summary>
        /// The last name of the first cashier with direction "0" becomes name_tov. Later cashiers
        /// are ignored, and if none matches, TEXT is not touched.
        /// </summary>
        private OTPR_v1_13 ConsCashier2Otpr(List<CONS_CASHIER> cashiers, OTPR_v1_13 otpr)
        {
            if (cashiers == null)
            {
                return otpr;
            }
            foreach (CONS_CASHIER c in cashiers)
            {
                if (c.direction == "0")
                {
                    OTPR_TEXT_v1_13 text = otpr.TEXT;
                    if (text == null)
                    {
                        text = otpr.TEXT = new OTPR_TEXT_v1_13();
                    }
                    text.name_tov = c.last_name;
                    break;
                }
            }
            return otpr;
        }

        /// <summary>
        /// Copies the guard, loader, method, country and value fields from cargo info, then fills
        /// the text block. cargo_info is read for the text part while cons.CARGO_INFO is checked
        /// and used for the rest.
        /// </summary>
        private OTPR_v1_13 CargoInfo2Otpr(CONSIGNMENT cons, CONS_CARGO_INFO cargo_info, OTPR_v1_13 otpr)
        {
            if (cons.CARGO_INFO == null)
            {
                return otpr;
            }

            otpr.pr_vohr = cons.CARGO_INFO.guard;
            // A freeze value of "0" is treated as absent, so the field keeps its default.
            if ((cons.CARGO_INFO.freeze != null)
            && (cons.CARGO_INFO.freeze != "0"))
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


            OTPR_TEXT_v1_13 text = otpr.TEXT;
            if (text == null)
            {
                text = otpr.TEXT = new OTPR_TEXT_v1_13();
            }
            // The transplan of the current route is stored with the cargo text.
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
            text.outside_payer_code = cargo_info.outside_payer_code;
            text.outside_payer_name = cargo_info.outside_payer_name;

            // An all-empty text block is removed so that an empty TEXT section is not sent.
            if (text.IsEmpty())
            {
                otpr.TEXT = null;
            }

            return otpr;
        }

        /// <summary>
        /// Fills the general remarks, warrant, contract, creation place and document name, plus the
        /// terminal, final-recipient and intermediate-train fields from cargo info when present. An
        /// empty result sets TEXT to null.
        /// </summary>
        private OTPR_v1_13 Cons2OtprText(CONSIGNMENT cons, OTPR_v1_13 otpr)
        {
            OTPR_TEXT_v1_13 text = otpr.TEXT;
            if (text == null)
            {
                text = otpr.TEXT = new OTPR_TEXT_v1_13();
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

            if (cons.CARGO_INFO != null)
            {
                text.termianl_agr_date = cons.CARGO_INFO.termianl_agr_date;
                text.terminal_agr_num = cons.CARGO_INFO.terminal_agr_num;
                text.terminal_code = cons.CARGO_INFO.terminal_code;
                text.terminal_edrpou = cons.CARGO_INFO.terminal_edrpou;
                text.terminal_k_fil = cons.CARGO_INFO.terminal_k_fil;
                text.terminal_name = cons.CARGO_INFO.terminal_name;
                text.terminal_oper_type = cons.CARGO_INFO.terminal_oper_type;
                text.terminal_station_adm = cons.CARGO_INFO.terminal_station_adm;
                text.terminal_station_esr = cons.CARGO_INFO.terminal_station_esr;
                text.terminal_station_name = cons.CARGO_INFO.terminal_station_name;

                text.final_country_code = cons.CARGO_INFO.final_country_code;
                text.final_station_esr = cons.CARGO_INFO.final_station_esr;
                text.final_station_name = cons.CARGO_INFO.final_station_name;
                text.final_recipient_name = cons.CARGO_INFO.final_recipient_name;
                text.final_recipient_address = cons.CARGO_INFO.final_recipient_address;

                text.intmd_train_num = cons.CARGO_INFO.intmd_train_num;
                text.intmd_train_sign = cons.CARGO_INFO.intmd_train_sign;
                text.intmd_train_date = cons.CARGO_INFO.intmd_train_date;
            }

            if (text.IsEmpty())
            {
                otpr.TEXT = null;
            }

            return otpr;
        }

        /// <summary>
        /// Builds one act per removed wagon. Returns null when no wagon yields an act.
        /// </summary>
        private List<OTPR_ACT_v1_13> Wagons2Acts()
        {
            if (cons.WAGONS == null)
            {
                return null;
            }
            List<OTPR_ACT_v1_13> acts = null;
            OTPR_ACT_v1_13 act;

            foreach (CONS_WAGON wagon in cons.WAGONS)
            {
                act = Wagon2Act(wagon);
                if (act != null)
                {
                    if (acts == null)
                    {
                        acts = new List<OTPR_ACT_v1_13>();
                    }
                    acts.Add(act);
                }
            }

            return acts;

        }

        /// <summary>
        /// Only wagons with is_removed "1" give an act: the cut-off act with its station, carrier
        /// and the cut document data. All other wagons give null.
        /// </summary>
        private OTPR_ACT_v1_13 Wagon2Act(CONS_WAGON cons_wagon)
        {
            if ((cons_wagon.is_removed != null) && (cons_wagon.is_removed == "1"))
            {
                OTPR_ACT_v1_13 act = new OTPR_ACT_v1_13();
                act.vagon_nom = cons_wagon.wagon_num;
                act.nom_akt = cons_wagon.act_num;
                act.date_akt = cons_wagon.act_date;
                act.stn_akt = cons_wagon.esr;
                act.stn_name_akt = cons_wagon.cut_stn_name;
                act.admin_akt = cons_wagon.cut_stn_rw;
                act.carrier_kod = cons_wagon.carrier_kod;
                act.carrier_name = cons_wagon.carrier_name;
                act.zd_kod = cons_wagon.cut_rw_smgs;

                // Under SMGS 2015, admin_akt becomes the last two characters of the cut railway's
                // SMGS code.
                if (_IsSMGS2015)
                {
                    act.admin_akt = GetTwoLastChars(act.zd_kod);
                }

                act.prichina_akt = cons_wagon.act_reason;
                act.ser_dved = cons_wagon.ser;
                act.nom_dved = cons_wagon.num;
                act.date_dved = cons_wagon.cut_date;
                // A removed wagon whose act fields are all empty gives no act.
                if (act.IsEmpty())
                {
                    return null;
                }
                return act;
            }
            return null;
        }

        /// <summary>
        /// Maps every wagon in list order. For container group and container route consignments,
        /// the reloaded wagon list WAGONS_RLD is used when it is non-empty, otherwise WAGONS. A
        /// null WAGONS gives null even in those categories.
        /// </summary>
        private List<OTPR_WAGON_v1_13> Wagons2OTPRWagons()
        {
            if (cons.WAGONS == null)
            {
                return null;
            }
            List<OTPR_WAGON_v1_13> otpr_wagons = new List<OTPR_WAGON_v1_13>();
            OTPR_WAGON_v1_13 ow;
            List<CONS_WAGON> wags = null;
            if (cons.category == CONSIGNMENT.Category.container_group.ToString("D") || cons.category == CONSIGNMENT.Category.container_route.ToString("D"))
            {
                wags = (cons.WAGONS_RLD != null && cons.WAGONS_RLD.Count > 0) ? cons.WAGONS_RLD : cons.WAGONS;
            }
            else
            {
                wags = cons.WAGONS;
            }
            foreach (CONS_WAGON wag in wags)
            {
                ow = Wagon2OTPRWagon(wag);
                otpr_wagons.Add(ow);
            }
            return otpr_wagons;
        }

        /// <summary>
        /// Copies the wagon's identity, owner, weights and tank fields, then its tools, cargos,
        /// seals, reload, payments and forward documents. The wagon kind code is converted by
        /// RodWagonDB.
        /// </summary>
        private OTPR_WAGON_v1_13 Wagon2OTPRWagon(CONS_WAGON cons_wagon)
        {
            OTPR_WAGON_v1_13 ow = new OTPR_WAGON_v1_13();
            ow.auction_num = cons_wagon.auction_num;
            ow.nomer = cons_wagon.wagon_num;
            ow.double_oper = cons_wagon.double_oper;
            ow.kod_adm = cons_wagon.rw_owner;
            ow.kol_os = cons_wagon.axis;
            ow.pr_sobst = cons_wagon.property;
            ow.use = cons_wagon.use_as;
            ow.kol_conductor = cons_wagon.cond_cnt;
            ow.kod_firm_owner = cons_wagon.code_firm_owner;
            ow.name_firm_owner = cons_wagon.name_firm_owner;
            ow.name_firm_operator = cons_wagon.name_firm_operator;
            ow.name_firm_renter = cons_wagon.name_firm_renter;
            ow.edrpou_firm_owner = cons_wagon.edrpou_firm_owner;
            ow.edrpou_firm_operator = cons_wagon.edrpou_firm_operator;
            ow.edrpou_firm_renter = cons_wagon.edrpou_firm_renter;
            ow.negab_do = cons_wagon.size_overage_tools;
            ow.negab_rs = cons_wagon.size_overage_ps;
            ow.rod_vag = RodWagonDB.ConsRod2Otpr(cons_wagon.rod);
            ow.excise_date = cons_wagon.excise_date;
            ow.excise_edrpou = cons_wagon.excise_edrpou;
            ow.excise_num = cons_wagon.excise_num;
            ow.load_num = cons_wagon.load_num;
            ow.property_sign_eorder = cons_wagon.eorder_property;
            ow.etsng_old = cons_wagon.cg_old;
            ow.gng_old = cons_wagon.gng_old;
            ow.is_removed = cons_wagon.is_removed;
            ow.pr_zam = cons_wagon.change;
            ow.promoted_by = cons_wagon.promoted_by;
            ow.remove_weight = cons_wagon.remove_weight;
            ow.roller_weight = cons_wagon.roller_weight;
            ow.calc_weight = cons_wagon.calc_weight;
            ow.gruzp = cons_wagon.max_weight;
            ow.ves_tary_arc = cons_wagon.tare;
            ow.u_tara = cons_wagon.u_tare;
            ow.usl_tip = cons_wagon.tank_type;
            ow.zd_kod = cons_wagon.rw_smgs_owner;
            ow.opus_num = cons_wagon.opus_num;
            ow.ostat_davl = cons_wagon.tank_residual_pressure;
            ow.pour_off_date = cons_wagon.tank_release_date;
            ow.tank_state = cons_wagon.tank_state;


            // Under SMGS 2015, kod_adm is the last two characters of the owner's SMGS code, not
            // rw_owner.
            if (_IsSMGS2015)
            {
                ow.kod_adm = GetTwoLastChars(ow.zd_kod);
            }

            // TOOLS is created only when a tool weight exists, so it is null otherwise.
            if (cons_wagon.tool_weight != null)
            {
                if (ow.TOOLS == null)
                {
                    ow.TOOLS = new OTPR_TOOLS_v1_13();
                }
                ow.TOOLS.ves_tools = cons_wagon.tool_weight;
            }
            OTPR_COLLECT_V_v1_13 cgv;
            if ((cons_wagon.CARGOS != null) && (cons_wagon.CARGOS.Count > 0))
            {
                // The oversize mark for the wagon is taken from its first cargo only.
                ow.negab_v = cons_wagon.CARGOS[0].size_overage_cargo;
                ow.CARGOS = new List<OTPR_COLLECT_V_v1_13>();
                foreach (CONS_CARGO c in cons_wagon.CARGOS)
                {
                    cgv = new OTPR_COLLECT_V_v1_13();
                    cgv.ballast = c.ballast;
                    cgv.density = c.density;
                    cgv.density20deg = c.density20deg;
                    cgv.mark_gr = c.mark_gr;
                    cgv.metod_gr = c.metod_gr;
                    cgv.negab_gr = c.negab_gr;
                    cgv.nomer_gr = c.nomer_gr;
                    cgv.sing_gr = c.sing_gr;
                    cgv.tank_level = c.tank_level;
                    cgv.temp = c.temperature;
                    cgv.waterlevel = c.waterlevel;
                    cgv.weight_place_br_gr = c.weight_place_br_gr;
                    cgv.weight_place_net_gr = c.weight_place_net_gr;
                    cgv.zvvt_num = c.zvvt_num;

                    // LoadCargo fills the fields common to wagon and container cargos on the
                    // object passed in. The cast gets back the wagon-specific type.
                    ow.CARGOS.Add((OTPR_COLLECT_V_v1_13)LoadCargo(c, cgv));
                }
            }

            OTPR_ZPU_V_v1_13 zo;
            // A non-null but empty seal list gives an empty ZPUS list, not null.
            if (cons_wagon.SEALS != null)
            {
                ow.ZPUS = new List<OTPR_ZPU_V_v1_13>();
                foreach (CONS_SEAL c in cons_wagon.SEALS)
                {
                    zo = new OTPR_ZPU_V_v1_13();
                    ow.ZPUS.Add((OTPR_ZPU_V_v1_13)Zpu2OTPRZpu(c, zo));
                }
            }

            ow.PEREGR_V = ConsReload2Otpr(cons_wagon.RELOAD);

            // 2012.11.12
            DeleteDublicateArrivalPayments(cons_wagon.PAYMENTS);

            // The wagon's payment list was pruned of duplicates in place just above, before being
            // mapped.
            ow.PAYS = ConsWagonPayments2OtprWagonPays(cons_wagon.PAYMENTS);

            ow.FORWARD_DOC = ForwardDocToOtpr(cons_wagon.FORWARD_DOC);
            ow.FORWARD_SURPLUS = VagonForwardSurplusToOtpr(cons_wagon.FORWARD_SURPLUS);
            return ow;
        }

        /// <summary>
        /// Copies the forward document's act and document fields and its three nested parts. Each
        /// part is null when its source is null.
        /// </summary>
        private OTPR_VAGON_FORWARD_DOC_v1_13 ForwardDocToOtpr(CONS_FORWARD_DOC cons_forward_doc)
        {
            if (cons_forward_doc == null)
            {
                return null;
            }
            OTPR_VAGON_FORWARD_DOC_v1_13 forward_doc = new OTPR_VAGON_FORWARD_DOC_v1_13();
            forward_doc.act_adm = cons_forward_doc.act_adm;
            forward_doc.act_carrier_code = cons_forward_doc.act_carrier_code;
            forward_doc.act_carrier_name = cons_forward_doc.act_carrier_name;
            forward_doc.act_date = cons_forward_doc.act_date;
            forward_doc.act_emr = cons_forward_doc.act_emr;
            forward_doc.act_num = cons_forward_doc.act_num;
            forward_doc.act_reason = cons_forward_doc.act_reason;
            forward_doc.doc_date = cons_forward_doc.doc_date;
            forward_doc.doc_num = cons_forward_doc.doc_num;
            forward_doc.FORWARD_PAY = ForwardDocForwardPayToOtpr(cons_forward_doc.FORWARD_PAY);
            forward_doc.REVIEWED = ForwardDocReviewedToOtpr(cons_forward_doc.REVIEWED);
            forward_doc.SURPLUS = ForwardDocSurplusToOtpr(cons_forward_doc.SURPLUS);

            return forward_doc;
        }

        /// <summary>
        /// A one-to-one copy of the surplus record, including the wagon number.
        /// </summary>
        private OTPR_FDOC_SURPLUS_v1_13 ForwardDocSurplusToOtpr(CONS_FDOC_SURPLUS cons_fdoc_surplus)
        {
            if (cons_fdoc_surplus == null)
            {
                return null;
            }
            OTPR_FDOC_SURPLUS_v1_13 surplus = new OTPR_FDOC_SURPLUS_v1_13();
            surplus.doc_date = cons_fdoc_surplus.doc_date;
            surplus.doc_num = cons_fdoc_surplus.doc_num;
            surplus.surplus_count = cons_fdoc_surplus.surplus_count;
            surplus.surplus_date = cons_fdoc_surplus.surplus_date;
            surplus.surplus_weight = cons_fdoc_surplus.surplus_weight;
            surplus.wagon_num = cons_fdoc_surplus.wagon_num;
            return surplus;
        }

        /// <summary>
        /// A one-to-one copy of the reviewed record. The uncredit_* fields map to uncredited_*.
        /// </summary>
        private OTPR_FDOC_REVIEWED_v1_13 ForwardDocReviewedToOtpr(CONS_FDOC_REVIEWED cons_fdoc_reviewed)
        {
            if (cons_fdoc_reviewed == null)
            {
                return null;
            }
            OTPR_FDOC_REVIEWED_v1_13 reviewed = new OTPR_FDOC_REVIEWED_v1_13();
            reviewed.apartam = cons_fdoc_reviewed.apartam;
            reviewed.arrival_date = cons_fdoc_reviewed.arrival_date;
            reviewed.city = cons_fdoc_reviewed.city;
            reviewed.date_sign = cons_fdoc_reviewed.date_sign;
            reviewed.delivery_date = cons_fdoc_reviewed.delivery_date;
            reviewed.enotification = cons_fdoc_reviewed.enotification;
            reviewed.house = cons_fdoc_reviewed.house;
            reviewed.passp_num = cons_fdoc_reviewed.passp_num;
            reviewed.passp_ser = cons_fdoc_reviewed.passp_ser;
            reviewed.signer = cons_fdoc_reviewed.signer;
            reviewed.street = cons_fdoc_reviewed.street;
            reviewed.surplus_doc_date = cons_fdoc_reviewed.surplus_doc_date;
            reviewed.surplus_doc_num = cons_fdoc_reviewed.surplus_doc_num;
            reviewed.uncredited_cashier = cons_fdoc_reviewed.uncredit_cashier;
            reviewed.uncredited_date = cons_fdoc_reviewed.uncredit_date;
            reviewed.warrant_date = cons_fdoc_reviewed.warrant_date;
            reviewed.warrant_num = cons_fdoc_reviewed.warrant_num;
            reviewed.warrant_type = cons_fdoc_reviewed.warrant_type;
            return reviewed;
        }

        /// <summary>
        /// Copies the wagon-level surplus. Unlike the document-level surplus, it has no wagon
        /// number.
        /// </summary>
        private OTPR_VAGON_FORWARD_SURPLUS_v1_13 VagonForwardSurplusToOtpr(CONS_VAGON_FORWARD_SURPLUS cons_fdoc_forward_surplus)
        {
            if (cons_fdoc_forward_surplus == null)
            {
                return null;
            }
            OTPR_VAGON_FORWARD_SURPLUS_v1_13 surplus = new OTPR_VAGON_FORWARD_SURPLUS_v1_13();
            surplus.doc_date = cons_fdoc_forward_surplus.doc_date;
            surplus.doc_num = cons_fdoc_forward_surplus.doc_num;
            surplus.surplus_count = cons_fdoc_forward_surplus.surplus_count;
            surplus.surplus_date = cons_fdoc_forward_surplus.surplus_date;
            surplus.surplus_weight = cons_fdoc_forward_surplus.surplus_weight;
            return surplus;
        }

        /// <summary>
        /// A one-to-one copy of the forward payment, including sum and VAT, with no sum conversion.
        /// </summary>
        private OTPR_FDOC_FORWARD_PAY_v1_13 ForwardDocForwardPayToOtpr(CONS_FDOC_FORWARD_PAY cons_fdoc_forward_pay)
        {
            if (cons_fdoc_forward_pay == null)
            {
                return null;
            }
            OTPR_FDOC_FORWARD_PAY_v1_13 forward_pay = new OTPR_FDOC_FORWARD_PAY_v1_13();
            forward_pay.code = cons_fdoc_forward_pay.code;
            forward_pay.currency = cons_fdoc_forward_pay.currency;
            forward_pay.doc_date = cons_fdoc_forward_pay.doc_date;
            forward_pay.doc_num = cons_fdoc_forward_pay.doc_num;
            forward_pay.nds = cons_fdoc_forward_pay.nds;
            forward_pay.subcode = cons_fdoc_forward_pay.subcode;
            forward_pay.sum = cons_fdoc_forward_pay.sum;
            return forward_pay;
        }

        /// <summary>
        /// For each of codes "381" and "382": if any payment with direction "0" has that code, the
        /// last payment with the same code in another direction is removed from the list in place.
        /// At most one entry per code is removed. For example, [381/"0", 381/"1", 381/"1"] loses
        /// its last element, leaving one 381/"1".
        /// </summary>
        private void DeleteDublicateArrivalPayments(List<CONS_PAYMENT> pays)
        {
            if (pays == null)
            {
                return;
            }
            string[] arrival_codes = new string[] { "381", "382" };

            foreach (string c in arrival_codes)
            {
                bool arrival = false;
                int departure_index = -1;
                for (int i = 0; i < pays.Count; ++i)
                {
                    CONS_PAYMENT p = pays[i];
                    if (p.direction == "0")
                    {
                        if (p.code == c)
                        {
                            arrival = true;
                        }
                    }
                    else
                    {
                        if (p.code == c)
                        {
                            departure_index = i;
                        }
                    }
                }

                // Removal happens after the scan, so the index found during the loop is still
                // valid.
                if (arrival && (departure_index != -1))
                {
                    pays.RemoveAt(departure_index);
                }

            }


        }

        /// <summary>
        /// Keeps only the code, subcode and converted sum for payments PaysDB can map. Returns null
        /// when none map or the input is empty.
        /// </summary>
        private List<OTPR_PAY_V_v1_13> ConsWagonPayments2OtprWagonPays(List<CONS_PAYMENT> cons_pays)
        {
            if (cons_pays == null || cons_pays.Count == 0)
            {
                return null;
            }
            List<OTPR_PAY_V_v1_13> res = new List<OTPR_PAY_V_v1_13>();
            foreach (CONS_PAYMENT cp in cons_pays)
            {
                OTPR_PAY_v1_13 p = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_13>(cp.code, cp.direction);
                if (p != null)
                {
                    OTPR_PAY_V_v1_13 pay = new OTPR_PAY_V_v1_13();
                    pay.kod = p.kod;
                    pay.podkod = p.podkod;
                    pay.summa = ConsSum2OtprSum(cp.sum);
                    res.Add(pay);
                }
            }
            if (res.Count == 0)
            {
                return null;
            }
            return res;
        }

        /// <summary>
        /// A plain copy of the reload station, counts, reload wagon number and weight. Null gives
        /// null.
        /// </summary>
        private OTPR_PEREGR_v1_13 ConsReload2Otpr(CONS_RELOAD cons_reload)
        {
            if (cons_reload == null)
            {
                return null;
            }
            OTPR_PEREGR_v1_13 peregr = new OTPR_PEREGR_v1_13();
            peregr.esr_per = cons_reload.stn;
            peregr.kol_devices = cons_reload.devices_count;
            peregr.kol_pac = cons_reload.reload_pac_count;
            peregr.kol_packet = cons_reload.packet_count;
            peregr.nom_pereg = cons_reload.wagon_num;
            peregr.vesg = cons_reload.rw_weight;

            return peregr;
        }

        /// <summary>
        /// Fills the passed wagon or container seal object with the seal id, station, check sign,
        /// owner and SMGS code, and returns that same object.
        /// </summary>
        private OTPR_ZPU_v1_13 Zpu2OTPRZpu(CONS_SEAL cons_seal, OTPR_ZPU_v1_13 otpr_zpu)
        {
            otpr_zpu.zpu = cons_seal.zpu_id;
            otpr_zpu.esr_zpu = cons_seal.stn;
            otpr_zpu.nom_zpu = cons_seal.check_sign;
            otpr_zpu.sobst_zpu = cons_seal.owner_zpu;
            otpr_zpu.zd_kod = cons_seal.rw_smgs;
            return otpr_zpu;
        }

        /// <summary>
        /// Fills the cargo fields shared by wagon and container cargos on the passed object and
        /// returns it, so each caller can cast back to its own subtype.
        /// </summary>
        private OTPR_COLLECT_v1_13 LoadCargo(CONS_CARGO cons_cargo, OTPR_COLLECT_v1_13 collect)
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
            collect.remaining_count = cons_cargo.remaining_count;
            collect.remaining_weight = cons_cargo.remaining_weight;
            return collect;
        }

        /// <summary>
        /// Maps every container in list order. Null gives null, and an empty list gives an empty
        /// list.
        /// </summary>
        private List<OTPR_CONTAINER_v1_13> Containers2OTPRContainers()
        {
            if (cons.CONTAINERS == null)
            {
                return null;
            }
            List<OTPR_CONTAINER_v1_13> otpr_conts = new List<OTPR_CONTAINER_v1_13>();
            foreach (CONS_CONTAINER cc in cons.CONTAINERS)
            {
                otpr_conts.Add(Container2OTPRContainer(cc));
            }
            return otpr_conts;
        }

        /// <summary>
        /// Copies the container's number, wagon, size, owner and excise data, then its cargos,
        /// seals and payments.
        /// </summary>
        private OTPR_CONTAINER_v1_13 Container2OTPRContainer(CONS_CONTAINER cons_container)
        {
            OTPR_CONTAINER_v1_13 o = new OTPR_CONTAINER_v1_13();
            o.cont_cnt_by_sender = cons_container.cont_cnt_by_sender;
            o.cont_cnt_by_uz = cons_container.cont_cnt_by_uz;
            o.nom_cont = cons_container.cont_num;
            // The reloaded wagon number is preferred. The original wagon number is used only when
            // that is null or empty.
            o.nom_vag = string.IsNullOrEmpty(cons_container.wagon_rld_num) ? cons_container.wagon_num : cons_container.wagon_rld_num;
            o.gruzp = cons_container.max_weight;
            o.kod_adm = cons_container.rw_owner;
            o.kod_tiporazmer = cons_container.size_type_code;
            o.prizn = cons_container.feature;
            o.tiporazmer = cons_container.size_type;
            o.ves_tary_arc = cons_container.tare;
            o.cim_size_type = cons_container.cim_size_type;
            o.info_cont = cons_container.info;
            // The ownership code is worked out from both the property and the feature codes. See
            // GetOTPRContainerPrSobst.
            o.pr_sobst = GetOTPRContainerPrSobst(cons_container.property, cons_container.feature);

            o.excise_date = cons_container.excise_date;
            o.excise_edrpou = cons_container.excise_edrpou;
            o.excise_num = cons_container.excise_num;


            OTPR_COLLECT_K_v1_13 cgk;
            // A non-null cargo list always creates CARGOS, even when it is empty.
            if (cons_container.CARGOS != null)
            {
                o.CARGOS = new List<OTPR_COLLECT_K_v1_13>();
                foreach (CONS_CARGO c in cons_container.CARGOS)
                {
                    cgk = new OTPR_COLLECT_K_v1_13();
                    o.CARGOS.Add((OTPR_COLLECT_K_v1_13)LoadCargo(c, cgk));
                }
            }

            OTPR_ZPU_K_v1_13 zk;
            if (cons_container.SEALS != null)
            {
                o.ZPUS = new List<OTPR_ZPU_K_v1_13>();
                foreach (CONS_SEAL c in cons_container.SEALS)
                {
                    zk = new OTPR_ZPU_K_v1_13();
                    o.ZPUS.Add((OTPR_ZPU_K_v1_13)Zpu2OTPRZpu(c, zk));
                }
            }

            o.PAYS = ConsContainerPayments2OtprContainerPays(cons_container.PAYMENTS);

            return o;

        }

        /// <summary>
        /// Same rules as the wagon version, but builds container pay entries.
        /// </summary>
        private List<OTPR_PAY_K_v1_13> ConsContainerPayments2OtprContainerPays(List<CONS_PAYMENT> cons_pays)
        {
            if (cons_pays == null || cons_pays.Count == 0)
            {
                return null;
            }
            List<OTPR_PAY_K_v1_13> res = new List<OTPR_PAY_K_v1_13>();
            foreach (CONS_PAYMENT cp in cons_pays)
            {
                OTPR_PAY_v1_13 p = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_13>(cp.code, cp.direction);
                if (p != null)
                {
                    OTPR_PAY_K_v1_13 pay = new OTPR_PAY_K_v1_13();
                    pay.kod = p.kod;
                    pay.podkod = p.podkod;
                    pay.summa = ConsSum2OtprSum(cp.sum);
                    res.Add(pay);
                }
            }
            if (res.Count == 0)
            {
                return null;
            }
            return res;
        }

        /// <summary>
        /// Maps the property and feature pair to the OTPR ownership code. Property "2" gives "1".
        /// Property "1" gives "2" for feature "0" and "4" for features "1" to "3". Property "0"
        /// gives "3" for feature "0" and "5" for features "1" to "3". Every other combination
        /// returns the property unchanged, for example property "1" with feature "7" gives "1".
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
                    case "0":
                        {
                            return "2";
                        }
                    case "1":
                    case "2":
                    case "3":
                        {
                            return "4";
                        }
                }
            }
            else if (cons_cont_property == "0")
            {
                switch (cons_cont_feature)
                {
                    case "0":
                        {
                            return "3";
                        }
                    case "1":
                    case "2":
                    case "3":
                        {
                            return "5";
                        }
                }
            }

            return cons_cont_property;
        }

        /// <summary>
        /// Swaps codes "1" and "2" and keeps "3". Any other non-null value becomes "2", and null
        /// stays null.
        /// </summary>
        private string Speed2OTPRSpeed(string cons_speed)
        {
            if (cons_speed == null)
            {
                return null;
            }
            switch (cons_speed)
            {
                case "1":
                    {
                        return "2"; // fastest
                    }
                case "2":
                    {
                        return "1"; // medium
                    }
                case "3":
                    {
                        return "3"; // slowest
                    }
                default:
                    {
                        return "2"; // fastest
                    }
            }
        }

        /// <summary>
        /// The inverse of Speed2OTPRSpeed for "1", "2" and "3". Unknown values become "1", so a
        /// consignment speed of "9" goes out as "2" and comes back as "1".
        /// </summary>
        internal static string OTPRSpeed2ConsingnmentSpeed(string otpr_speed)
        {
            if (otpr_speed == null)
            {
                return null;
            }
            switch (otpr_speed)
            {
                case "1":
                    {
                        return "2"; // medium
                    }
                case "2":
                    {
                        return "1"; // fastest
                    }
                case "3":
                    {
                        return "3"; // slowest
                    }
                default:
                    {
                        return "1"; // fastest
                    }
            }
        }

        /// <summary>
        /// Appends one schema per comma-separated item to the existing list, marked manual or
        /// automatic. A null input string returns the list unchanged, which may be null. An empty
        /// string adds one schema with an empty carry_sch.
        /// </summary>
        private List<OTPR_SCHEMA_v1_13> GetOTPRSchema(string cons_schema_str, bool is_manual, List<OTPR_SCHEMA_v1_13> otpr_schemas)
        {
            if (cons_schema_str == null)
            {
                return otpr_schemas;
            }
            if (otpr_schemas == null)
            {
                otpr_schemas = new List<OTPR_SCHEMA_v1_13>();
            }
            string[] carry_schs = cons_schema_str.Split(new char[] { ',' });
            OTPR_SCHEMA_v1_13 schema;
            foreach (string carry_sch in carry_schs)
            {
                schema = new OTPR_SCHEMA_v1_13();
                schema.carry_sch = carry_sch;
                schema.pr_sch = is_manual ? OTPR_SCHEMA_v1_13.KIND_PR_SHC.MANUAL.ToString("D") : OTPR_SCHEMA_v1_13.KIND_PR_SHC.AUMOMATIC.ToString("D");
                otpr_schemas.Add(schema);
            }
            if (otpr_schemas.Count > 0)
            {
                return otpr_schemas;
            }
            return null;
        }

        /// <summary>
        /// Returns the last two characters, so "abcd" gives "cd". Null and strings of two
        /// characters or fewer are returned as they are.
        /// </summary>
        private string GetTwoLastChars(string s)
        {
            if (s == null)
            {
                return s;
            }
            if (s.Length <= 2)
            {
                return s;
            }
            return s.Substring(s.Length - 2, 2);
        }

        /// <summary>
        /// Adds the payer's converted pay sums as unsigned integers. For example, "1250" and "300"
        /// give "1550". Convert.ToUInt64 throws on non-numeric or negative text. A total of 0, or
        /// no payer, gives null.
        /// </summary>
        private string CalcPayerSum(OTPR_PL_v1_13 payer)
        {
            if (payer == null)
            {
                return null;
            }
            ulong s = 0;
            if (payer.PAYS != null)
            {
                foreach (OTPR_PAY_v1_13 p in payer.PAYS)
                {
                    if (p.summa != null)
                    {
                        s += System.Convert.ToUInt64(p.summa);
                    }
                }
            }
            if (s == 0)
            {
                return null;
            }
            return s.ToString("D");
        }

        /// <summary>
        /// The same as CalcPayerSum, but only pays with code "26" are counted.
        /// </summary>
        private string CalcSumPereb(OTPR_PL_v1_13 payer)
        {
            if (payer == null)
            {
                return null;
            }
            ulong s = 0;
            if (payer.PAYS != null)
            {
                foreach (OTPR_PAY_v1_13 p in payer.PAYS)
                {
                    if (!string.IsNullOrEmpty(p.kod) && p.kod == "26" && p.summa != null)
                    {
                        s += System.Convert.ToUInt64(p.summa);
                    }
                }
            }
            if (s == 0)
            {
                return null;
            }
            return s.ToString("D");
        }

        /// <summary>
        /// Copies the payer's carrier, contract, administration, code and name fields, plus its
        /// localisations when any exist. A null direction makes the payer an ARRIVAL_PAYER.
        /// </summary>
        private OTPR_PL_v1_13 ToOTPRPayer(CONS_PAYER cons_payer)
        {
            OTPR_PL_v1_13 p = new OTPR_PL_v1_13();
            p.carrier_kod = cons_payer.carrier_code;
            p.carrier_name = cons_payer.carrier_name;
            p.currency = cons_payer.currency;
            p.date_carrier_dog = cons_payer.date_carrier_dog;
            p.kod_adm = cons_payer.rw_id;
            p.kod_plat = cons_payer.code;
            p.num_carrier_dog = cons_payer.num_carrier_dog;
            p.podkod_exp = cons_payer.subcode;
            p.name_plat = cons_payer.name;
            p.sector_num = cons_payer.sector_num;
            p.type = cons_payer.direction ?? OTPR_PL_v1_13.TYPE.ARRIVAL_PAYER.ToString("D");
            if (cons_payer.LOCALIZATION != null && cons_payer.LOCALIZATION.Count > 0)
            {
                p.LOCALIZATION = new List<OTPR_PL_LOC_v1_13>();
                OTPR_PL_LOC_v1_13 loc;
                foreach (CONS_PAYER_LOC cons_loc in cons_payer.LOCALIZATION)
                {
                    loc = new OTPR_PL_LOC_v1_13();
                    loc.lang = cons_loc.lang;
                    loc.name = cons_loc.name;
                    loc.adress = cons_loc.adress;
                    p.LOCALIZATION.Add(loc);
                }
            }
            return p;
        }

        /// <summary>
        /// The decimal separator ConsSum2OtprSum splits consignment sums on.
        /// </summary>
        private static char[] g_cons_sum_separator = new char[] { '.' };
    }
}
