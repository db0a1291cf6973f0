/*
 * Converts the consignment held in cons into a version 1.3 OTPR document. ToOTPR picks the OTPR
 * subtype from the requested change kind, or infers one from which consignment timestamps and
 * sections are filled. It then copies header fields and passes the same otpr object through a
 * chain of helpers, each of which fills one part and returns it. The helpers share otpr's TEXT,
 * CLIENTS and PAYERS members, so order matters: payers must exist before payments are attached to
 * them, and sender and recipient clients must be in place before the cargo-recipient step looks
 * the recipient up. Smaller per-item helpers convert wagons, containers, cargos, seals, joints and
 * payments, and separate helpers convert money strings and speed codes.
 */
using System;
using System.Collections.Generic;

using LordaLia.CryptoLib2.Alrero.Canonicals2;


namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    // Converter CONSIGNMENT version 1.2 to QualeNixDoc version 1.3
    public class Consignment2QualeNixDoc_v1_3 : BaseConsignment2QualeNixDoc
    {
        /// <summary>
        /// Does no setup of its own; every conversion step reads cons at the time ToOTPR runs.
        /// </summary>
        public Consignment2QualeNixDoc_v1_3()
        {
        }

        /// <summary>
        /// Builds the whole OTPR from cons in one pass and returns it as the interface type; the
        /// concrete subtype encodes which document change is being reported.
        /// </summary>
        internal override IOTPR ToOTPR(QualeNixDocChangeKind? change_kind)
        {
            // A null change kind means the caller leaves the choice to the consignment's own
            // state; see AutoDetectLastDocumentState for the priority order.
            if (!change_kind.HasValue)
                change_kind = AutoDetectLastDocumentState();

            // Every case creates a fresh OTPR_v1_3 subtype, so nothing from an earlier conversion
            // carries over into this object.
            OTPR_v1_3 otpr;
            // Each listed enum value maps to exactly one subtype; AutoDetectLastDocumentState only
            // ever yields Uncredit, Review, Arrive, Resend, Accept or Project, so Foreign, Entered
            // and Exited are reached only when a caller passes them explicitly.
            switch(change_kind.Value)
            {
                case QualeNixDocChangeKind.Project:
                    otpr = new OTPR_As_ProjectDoc_v1_3();
                    break;

                case QualeNixDocChangeKind.Resend:
                    otpr = new OTPR_As_ResendDoc_v1_3();
                    break;

                case QualeNixDocChangeKind.Review:
                    otpr = new OTPR_As_ReviewedDoc_v1_3();
                    break;

                case QualeNixDocChangeKind.Arrive:
                    otpr = new OTPR_As_ArrivedDoc_v1_3();
                    break;

                case QualeNixDocChangeKind.Uncredit:
                    otpr = new OTPR_As_UncreditedDoc_v1_3();
                    break;

                case QualeNixDocChangeKind.Foreign:
                    otpr = new OTPR_As_ForeignDoc_v1_3();
                    break;

                case QualeNixDocChangeKind.Entered:
                    otpr = new OTPR_As_EnteredDoc_v1_3();
                    break;

                case QualeNixDocChangeKind.Exited:
                    otpr = new OTPR_As_ExitedDoc_v1_3();
                    break;

                case QualeNixDocChangeKind.Accept:
                    otpr = new OTPR_As_AcceptedDoc_v1_3();
                    break;

                default:
                    // Any enum value not listed above, including an out-of-range cast integer,
                    // stops the conversion with a plain Exception instead of producing a partial
                    // document.
                    throw new Exception("Unknown kind of QualeNixDoc changes.");
            }
            // The current invoice's number and series identify the document; the previous
            // invoice's pair is added only for the two transport kinds checked next.
            otpr.nom_doc = cons.num;
            otpr.ser_doc = cons.seria;

            // Если к-в переадрессации то номер предыдущей(!) накладной
            if ((cons.trans_kind == ((int)CONSIGNMENT.TRANS_KIND.READDRESSING).ToString("D")) ||
                (cons.trans_kind == ((int)CONSIGNMENT.TRANS_KIND.ADDON_SENDING).ToString("D")))
            {
                // For readdressing and add-on sending the previous invoice is referenced; for
                // other transport kinds nom_doc_per and ser_doc_per keep whatever the new OTPR
                // object starts with.
                otpr.nom_doc_per = cons.num_old;
                otpr.ser_doc_per = cons.seria_old;
            }

            // Both departure dates start as set_time; only date_otpr may be replaced below, so
            // date_otpr_real always keeps the consignment's own set time.
            otpr.date_otpr_real = otpr.date_otpr = cons.set_time;
            // Если к-в импортная - то ставить режнниверную дату отправления со станции отправления на линейке, вместо даты для внутренней отправки
            if ((cons.trans_type == ((int)CONSIGNMENT.TransType.import_sng).ToString("D")) ||
                (cons.trans_type == ((int)CONSIGNMENT.TransType.import_3rd_countries).ToString("D")) ||
                (cons.trans_type == ((int)CONSIGNMENT.TransType.transit).ToString("D")))
            {
                // With no FROM_TO routes at all, date_otpr stays equal to set_time even for import
                // and transit consignments.
                if (cons.FROM_TO != null)
                {
                    // The crossing time of the first UZ station on the previous route is
                    // preferred, and the current route is used only when that gives nothing.
                    string time = null;
                    CONS_FROM_TO prev_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);
                    CONS_FROM_TO curr_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
                    if (prev_route != null)
                        time = prev_route.FirstInUZ().cross_time;
                    // The fallback fires when there is no previous route or when its first UZ
                    // station has a null cross_time.
                    if (time == null && curr_route != null)
                        time = curr_route.FirstInUZ().cross_time;
                    // When neither route yields a crossing time, date_otpr is set to null here
                    // rather than staying at set_time.
                    otpr.date_otpr = time;
                }
            }

            // These timestamps and the arrival book number are copied as strings without any
            // format change.
            otpr.date_vid = cons.credit_time;
            otpr.date_pr = cons.arrival_time;
            otpr.date_grpol = cons.message_time;
            otpr.srok_end = cons.delivery_time;
            otpr.nom_book_pr = cons.arrival_book;

            // Both sums come from payments with code "556", split by direction: arrival goes to
            // sum_deliv and departure to osum, each converted by ConsSum2OtprSum.
            otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.ARRIVAL));
            otpr.osum = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.DEPARTURE));
            // CalcSumPereb receives the already converted osum and sum_deliv strings, and its
            // result is passed through ConsSum2OtprSum again.
            otpr.sum_pereb = ConsSum2OtprSum(cons.CalcSumPereb(otpr.osum, otpr.sum_deliv));
            otpr.kod_doc = cons.docset_id;

            // route_num is written both here and into nom_marsh_grot below; ConsCategory2Otpr also
            // reads it to tell route categories from group categories.
            otpr.vid_marsh = cons.route_num;
            otpr.pr_locom = cons.locom;
            otpr.speed = Speed2OTPRSpeed(cons.speed);
            otpr.nom_plan = cons.plan_num;
            otpr.date_plan = cons.plan_date;

            otpr.nom_marsh_grot = cons.route_num;
            otpr.kod_marsh_grot = cons.kod_marsh_grot;
            otpr.esr_rz_marsh_grot = cons.esr_rz_marsh_grot;

            // The transport kind code is copied as is into rab_esr, with the arrival-side kind in
            // rab_esr_pr.
            otpr.rab_esr = cons.trans_kind;
            otpr.rab_esr_pr = cons.arrival_trans_kind;

            // Sets priznak and vid; it must see cons.CONTAINERS and cons.WAGONS, which are read
            // directly rather than from otpr.
            otpr = ConsCategory2Otpr(cons, otpr);

            // GetTransplan returns null when there are no routes or no current route, which clears
            // any trans_plan on the new object.
            otpr.trans_plan = GetTransplan(cons);

            // CargoInfo2Otpr is the first step that may create otpr.TEXT, and the next three steps
            // add to that same object instead of replacing it.
            otpr = CargoInfo2Otpr(cons.CARGO_INFO, otpr);

            otpr = Cons2OtprText(cons, otpr);

            otpr = ConsCashier2Otpr(cons.CASHIERS, otpr);

            // Route conversion runs after the text steps so that the departure-station name it
            // writes lands in the TEXT object they built.
            otpr = ConsRoute2Otpr(cons.FROM_TO, otpr);

            // Конвертация отправителя и (возможно) получателя
            if (cons.SENDER != null)
            {
                // The sender is always added first, so when both exist the sender precedes the
                // chosen recipient in CLIENTS.
                if (otpr.CLIENTS == null)
                    otpr.CLIENTS = new List<OTPR_CLIENT_v1_3>();
                otpr.CLIENTS.Add(ToOtprClient_v1_3(cons.SENDER));
            }
            if (cons.RECIPIENT != null)
            {
                // Picks one recipient from the list: the first entry with direction BY_ARRIVAL
                // wins and ends the search, otherwise the last BY_DEPARTURE entry is kept. For
                // example, [departure A, departure B] gives B, and [departure A, arrival C,
                // departure D] gives C. Entries with any other direction are ignored.
                CONS_CLIENT for_sender = null;
                foreach (var r in cons.RECIPIENT)
                {
                    if (r.direction == ((int)CONS_CLIENT.DIRECTION.BY_ARRIVAL).ToString("D"))
                    {
                        for_sender = r;
                        break;
                    }
                    if (r.direction == ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString("D"))
                        for_sender = r;
                }
                // If no entry matched either direction, no recipient client is added, and
                // ConsCargoRecipient may later create a bare recipient client of its own.
                if (for_sender != null)
                {
                    if (otpr.CLIENTS == null)
                        otpr.CLIENTS = new List<OTPR_CLIENT_v1_3>();
                    otpr.CLIENTS.Add(ToOtprClient_v1_3(for_sender));
                }
            }

            // Payers must be built before ConsPayments2Otpr, which looks up the departure and
            // arrival payers in otpr.PAYERS to attach each payment.
            otpr = ConsPayers2Otpr(cons.PAYERS, otpr);

            otpr = ConsPayments2Otpr(cons.PAYMENTS, cons.GU57S, otpr);

            // Acts come only from wagons flagged as removed, while WAGONS below still lists every
            // wagon including the removed ones.
            otpr.ACTS = Wagons2Acts();
            otpr.WAGONS = Wagons2OTPRWagons();
            otpr.CONTAINERS = Containers2OTPRContainers();
            // PAC is null when no cargo weights or place counts were found.
            otpr.PAC = Cons2OtprPac(cons);
            otpr = ConsPayInfo2OtprTaks(cons.PAY_INFO, otpr);
            otpr.SPEC_CONDS = ConsSpecialCond2Otpr(cons.SPECIAL_CONDS);
            otpr = ConsShtempel2Otpr(cons.SHTEMPELS, otpr);
            otpr.CIM_INFO = ConsCimInfo2Otpr(cons.CIM_INFO);
            // Runs after the sender and recipient clients are added so that it updates the
            // existing recipient client instead of adding a second one.
            otpr = ConsCargoRecipient(cons.CARGO_RECIPIENT, otpr);
            otpr.RW_STATMENTS = ConsRWStatments2Otpr(cons.RW_STATMENTS);
            otpr.SENDER_DOCS = ConsSenderDocs2Otpr(cons.SENDER_DOCS);
            otpr.SENDER_STATMENTS = ConsSenderStatments2Otpr(cons.SENDER_STATEMENTS);
            otpr.COMMERCIAL_CONDITIONS = ConsCommercialConds2Otpr(cons.COMMERCIAL_CONDITIONS);

            return otpr;
        }

        /// <summary>
        /// Infers the latest change from what cons already contains, checking the most advanced
        /// state first. A consignment with both set_time and message_time gives Arrive, and one
        /// with credit_time gives Uncredit whatever else is filled.
        /// </summary>
        private QualeNixDocChangeKind AutoDetectLastDocumentState()
        {
            // credit_time outranks every other field, so a credited consignment is never reported
            // as reviewed or arrived.
            if (cons.credit_time != null)
                return QualeNixDocChangeKind.Uncredit;

            if (cons.CARGO_RECIPIENT != null)
                return QualeNixDocChangeKind.Review;

            if (cons.message_time != null)
                return QualeNixDocChangeKind.Arrive;

            // set_time alone means the consignment was accepted, unless a wagon has been cut from
            // a group, in which case it is a resend.
            if (cons.set_time != null)
            {
                // A single-wagon consignment never yields Resend, even when its only wagon has
                // is_removed set to "1".
                if (cons.WAGONS != null && cons.WAGONS.Count > 1) // only groups (or wagon-group revisions) supported
                {
                    foreach (var w in cons.WAGONS)
                    {
                        if (w.is_removed == "1")
                            return QualeNixDocChangeKind.Resend;
                    }
                }
                // Reached when there are no wagons, one wagon, or a group with no wagon flagged
                // "1".
                return QualeNixDocChangeKind.Accept;
            }

            // With none of the checked fields set, the consignment is treated as a draft project.
            return QualeNixDocChangeKind.Project;
        }

        // Вернуть категорию отправки для ОТПР
        private OTPR_v1_3 ConsCategory2Otpr(CONSIGNMENT cons, OTPR_v1_3 otpr)
        {
            // Only the no_work_park category is remapped; vid is then derived from the counts of
            // containers and wagons, and priznak marks the remap with "1".
            if (cons.category == ((int)CONSIGNMENT.Category.no_work_park).ToString("D"))
            {
                // Containers are tested before wagons, so one container gives the container
                // category even when the consignment lists several wagons. An empty CONTAINERS
                // list counts as no containers and falls through to the wagon tests.
                otpr.priznak = "1";

                // Контейнер однокоптейнерный
                if (cons.CONTAINERS != null && cons.CONTAINERS.Count == 1)
                    otpr.vid = ((int)CONSIGNMENT.Category.container).ToString("D");
                // Контейнер групповой
                else if (cons.CONTAINERS != null && cons.CONTAINERS.Count > 1)
                {
                    // For several containers, a set route_num selects container_route and a null
                    // one selects container_group; the wagon branch below applies the same rule to
                    // route and wagon_group.
                    if (cons.route_num != null)
                        otpr.vid = ((int)CONSIGNMENT.Category.container_route).ToString("D");
                    else
                        otpr.vid = ((int)CONSIGNMENT.Category.container_group).ToString("D");
                }
                // Маршрут
                else if (cons.WAGONS != null && cons.WAGONS.Count > 1)
                {
                    if (cons.route_num != null)
                        otpr.vid = ((int)CONSIGNMENT.Category.route).ToString("D");
                    else
                        otpr.vid = ((int)CONSIGNMENT.Category.wagon_group).ToString("D");
                }
                else
                    otpr.vid = ((int)CONSIGNMENT.Category.wagon).ToString("D");
            }
            else
            {
                // Other categories already use OTPR's codes, so they pass through unchanged and
                // priznak is cleared.
                otpr.priznak = null;
                otpr.vid = cons.category; // Матчится с ОТПР
            }

            return otpr;
        }

        // Выставим данные о выставлении счетов услуг
        private OTPR_v1_3 ConsPayments2Otpr(List<CONS_PAYMENT> cons_payments, List<CONS_GU57> cons_gu57s, OTPR_v1_3 otpr)
        {
            // Distributes the consignment's payments onto the payer entries already placed in
            // otpr.PAYERS by ConsPayers2Otpr; without payments, otpr is returned untouched.
            if (cons_payments == null)
                return otpr;

            // Both payers are looked up once, before the loop; if a payer of a type is missing,
            // every payment of that direction is silently dropped.
            OTPR_PL_v1_3 departure_payers = FindOtprPayer(otpr, OTPR_PL_v1_3.TYPE.DEPARTURE_PAYER);
            OTPR_PL_v1_3 arrival_payers = FindOtprPayer(otpr, OTPR_PL_v1_3.TYPE.ARRIVAL_PAYER);

            foreach (var cpay in cons_payments)
            {
                // PaysDB maps the consignment payment code and direction to a new OTPR pay; a null
                // result means the code has no OTPR counterpart, and the payment is skipped.
                var opay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_3>(cpay.code, cpay.direction);
                if (opay != null)
                {
                    // Only cash payments carry a GU57 document, whose number and series become the
                    // pay's document reference.
                    if (cpay.money_type == ((int)CONS_PAYMENT.MONEY_TYPE.CASH).ToString("D"))
                    {
                        var gu57 = FindGU57(cons_gu57s, cpay.code, cpay.direction);
                        if (gu57 != null)
                        {
                            opay.nom_doc = gu57.num;
                            opay.ser_doc = gu57.series;
                        }
                    }
                    // A pay is kept only if the mapping gave it a code or a GU57 supplied a
                    // document number; otherwise it is neither summed nor attached.
                    if (opay.kod != null || opay.nom_doc != null) // only filled pays
                    {
                        opay.summa = ConsSum2OtprSum(cpay.sum);
                        // Only an exact MANUAL hand_mode gives a manual pay; null or any other
                        // value is marked automatic.
                        opay.pr_avt = (cpay.hand_mode == ((int)CONS_PAYMENT.HAND_MODE.MANUAL).ToString("D") ?
                            ((int)OTPR_PAY_v1_3.PR_AVT.MANUAL).ToString("D") : ((int)OTPR_PAY_v1_3.PR_AVT.AUTOMATIC).ToString("D"));
                        // Payments whose direction is neither DEPARTURE nor ARRIVAL are converted
                        // but attached to no payer, so they are lost.
                        if (cpay.direction == ((int)CONS_PAYMENT.DIRECTION.DEPARTURE).ToString("D"))
                        {
                            if (departure_payers != null)
                                departure_payers.AddPay(opay);
                        }
                        else if (cpay.direction == ((int)CONS_PAYMENT.DIRECTION.ARRIVAL).ToString("D"))
                        {
                            if (arrival_payers != null)
                                arrival_payers.AddPay(opay);
                        }
                    }
                }
            }
            return otpr;
        }

        // Найдем в ОТПР отправителя или получателя
        private OTPR_PL_v1_3 FindOtprPayer(OTPR_v1_3 otpr, OTPR_PL_v1_3.TYPE type)
        {
            // Returns the first payer whose type string equals the decimal code of the requested
            // type, or null when there are no payers or none match.
            if (otpr.PAYERS == null)
                return null;

            // type is stored as a decimal string, so the enum is formatted the same way before
            // comparing.
            var t = (((int)type).ToString("D"));
            foreach (var p in otpr.PAYERS)
            {
                if (p.type == t)
                    return p;
            }
            return null;
        }

        // Выделим из списка документ по параметрам платежа
        private CONS_GU57 FindGU57(List<CONS_GU57> cons_gu57s, string payment_code, string payment_direction)
        {
            // Returns the first GU57 whose code and direction both match exactly; string equality
            // means a null direction matches only a GU57 whose direction is also null.
            if (cons_gu57s == null || payment_code == null)
                return null;

            foreach (var gu57 in cons_gu57s)
            {
                if ((gu57.code == payment_code) && (gu57.direction == payment_direction))
                    return gu57;
            }
            return null;
        }

        /// <summary>
        /// Consignment sums use a dot before the fractional part; OTPR sums have no separator.
        /// </summary>
        static char[] g_cons_sum_separator = { '.' };

        // Converta sum from CONS_PAYMENT,  CONS_REFUND or CONS_PAY_INFO
        public static string ConsSum2OtprSum(string cons_sum)
        {
            // Turns a decimal money string into a string of whole minor units by dropping the dot
            // and forcing exactly two fractional digits. For example, "12.5" gives "1250", "12"
            // gives "1200", and "12.345" gives "1234", because extra digits are cut, not rounded.
            // Null stays null.
            if (cons_sum == null)
                return null;

            var sum_parts = cons_sum.Split(g_cons_sum_separator);
            // No dot at all: two zero digits are appended, so "7" becomes "700".
            if (sum_parts.Length <= 1)
                return cons_sum + "00";

            // A trailing dot with no digits counts as zero cents, so "12." becomes "1200"; a
            // single digit is padded, so ".5" stays worth fifty minor units.
            if (sum_parts[1].Length == 0)
                sum_parts[1] = "00";
            else if (sum_parts[1].Length == 1)
                sum_parts[1] += "0";

            // Only the first two fractional characters are kept, and any further dot-separated
            // parts are ignored, so "1.2.3" gives "120".
            return sum_parts[0] + sum_parts[1].Substring(0, 2);
        }

        // Выделим текущий маршрут группы и вернем из него код транспортного плана
        private string GetTransplan(CONSIGNMENT cons)
        {
            // Returns the transport plan of the current route only; the previous route's plan is
            // never used.
            if (cons.FROM_TO == null)
                return null;
            CONS_FROM_TO curr_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            if (curr_route != null)
                return curr_route.transplan;
            return null;
        }

        // convert CONS_PAY_INFO to <systemTaks> in OTPR
        private OTPR_v1_3 ConsPayInfo2OtprTaks(CONS_PAY_INFO cons_pay_info, OTPR_v1_3 otpr)
        {
            // Called with cons.PAY_INFO, so the body reads that same object through cons; a null
            // PAY_INFO leaves otpr untouched.
            if (cons_pay_info == null)
                return otpr;

            otpr.type_pay = cons.PAY_INFO.pay_type;
            // A non-empty manual distance takes precedence and is flagged with pr_distance "1";
            // otherwise the automatic distance is used and pr_distance is left as it was.
            if ((cons.PAY_INFO.hand_distance != null) && (cons.PAY_INFO.hand_distance.Length > 0))
            {
                otpr.pr_distance = "1";
                otpr.distance_way = cons.PAY_INFO.hand_distance;
            }
            else
                otpr.distance_way = cons.PAY_INFO.distance;

            // Manual schemas are appended before automatic ones into the same SCHEMA list, so
            // their order in the output shows which source came first.
            otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.hand_carry_sch, is_manual: true, otpr_schemas: otpr.SCHEMA);
            otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.carry_sch, is_manual: false, otpr_schemas: otpr.SCHEMA);

            // One TAKS entry is produced for each of the six values that is set, in a fixed order:
            // automatic coefficient, manual coefficient, automatic and manual up/down
            // coefficients, then automatic and manual exceptional tariff codes. For example, coeff
            // and hand_tariff_code set give two entries.
            if ((cons.PAY_INFO.coeff != null) ||
                (cons.PAY_INFO.hand_coeff != null) ||
                (cons.PAY_INFO.coeff_hilo != null) ||
                (cons.PAY_INFO.hand_coeff_hilo != null) ||
                (cons.PAY_INFO.tariff_code != null) ||
                (cons.PAY_INFO.hand_tariff_code != null))
            {
                // Each entry carries a single value and its mode; only the up/down coefficients
                // also set coeff_type.
                var taxs = new List<OTPR_TAKS_v1_3>();

                if (cons.PAY_INFO.coeff != null)
                {
                    var tax = new OTPR_TAKS_v1_3();
                    tax.coeff_value = cons.PAY_INFO.coeff;
                    tax.coeff_mode = ((int)OTPR_TAKS_v1_3.COEFF_MODE.AUTOMATIC).ToString("D");
                    taxs.Add(tax);
                }
                if (cons.PAY_INFO.hand_coeff != null)
                {
                    var tax = new OTPR_TAKS_v1_3();
                    tax.coeff_value = cons.PAY_INFO.hand_coeff;
                    tax.coeff_mode = ((int)OTPR_TAKS_v1_3.COEFF_MODE.MANUAL).ToString("D");
                    taxs.Add(tax);
                }
                if (cons.PAY_INFO.coeff_hilo != null)
                {
                    var tax = new OTPR_TAKS_v1_3();
                    tax.coeff_value = cons.PAY_INFO.coeff_hilo;
                    tax.coeff_mode = ((int)OTPR_TAKS_v1_3.COEFF_MODE.AUTOMATIC).ToString("D");
                    tax.coeff_type = ((int)OTPR_TAKS_v1_3.COEFF_TYPE.COEFF_TYPE3_UP_DOWN).ToString("D");
                    taxs.Add(tax);
                }
                if (cons.PAY_INFO.hand_coeff_hilo != null)
                {
                    var tax = new OTPR_TAKS_v1_3();
                    tax.coeff_value = cons.PAY_INFO.hand_coeff_hilo;
                    tax.coeff_mode = ((int)OTPR_TAKS_v1_3.COEFF_MODE.MANUAL).ToString("D");
                    tax.coeff_type = ((int)OTPR_TAKS_v1_3.COEFF_TYPE.COEFF_TYPE3_UP_DOWN).ToString("D");
                    taxs.Add(tax);
                }
                if (cons.PAY_INFO.tariff_code != null)
                {
                    var tax = new OTPR_TAKS_v1_3();
                    tax.iskl_tar = cons.PAY_INFO.tariff_code;
                    tax.iskl_mode = ((int)OTPR_TAKS_v1_3.ISKL_MODE.AUTOMATIC).ToString("D");
                    taxs.Add(tax);
                }
                if (cons.PAY_INFO.hand_tariff_code != null)
                {
                    var tax = new OTPR_TAKS_v1_3();
                    tax.iskl_tar = cons.PAY_INFO.hand_tariff_code;
                    tax.iskl_mode = ((int)OTPR_TAKS_v1_3.ISKL_MODE.MANUAL).ToString("D");
                    taxs.Add(tax);
                }

                // When none of the six values is set, TAKS keeps its previous value rather than
                // being cleared.
                if (taxs.Count > 0)
                    otpr.TAKS = taxs;
            }

            return otpr;
        }

        // Конвертируем данные о грузоместах для OTPR component PAC
        private OTPR_PAC_v1_3 Cons2OtprPac(CONSIGNMENT cons)
        {
            // Collects per-place weights from CARGO_INFO and the total number of places across all
            // wagon cargos; container cargos are not counted.
            OTPR_PAC_v1_3 pac = new OTPR_PAC_v1_3();

            if (cons.CARGO_INFO != null)
            {
                pac.weight_place_br = cons.CARGO_INFO.place_brutto;
                pac.weight_place_net = cons.CARGO_INFO.place_netto;
            }

            // Соберем все грузовые места в вагонах
            int wagon_total_places = 0;
            // Removed wagons are counted too, because every entry in cons.WAGONS is summed.
            if (cons.WAGONS != null)
            {
                foreach (var cn in cons.WAGONS)
                    wagon_total_places += TotalPlaces(cn.CARGOS);
            }
            // A total of zero leaves kol_pac unset, so a consignment with no counted places does
            // not report "0".
            if (wagon_total_places > 0)
                pac.kol_pac = Convert.ToString(wagon_total_places);

            // Returning null instead of an empty PAC keeps the component out of the document when
            // neither weights nor places were found.
            if (pac.IsEmpty())
                return null;

            return pac;
        }

        private int TotalPlaces(List<CONS_CARGO> cons_cargos)
        {
            // Null places values are skipped; a non-numeric places string makes Convert.ToInt32
            // throw, which aborts the whole conversion.
            if (cons_cargos == null)
                return 0;

            int total = 0;
            foreach (var cn in cons_cargos)
            {
                if (cn.places != null)
                    total += Convert.ToInt32(cn.places);
            }

            return total;
        }

        // Конвертируем условия коммерческие
        private List<OTPR_COMMERCIAL_CONDITION_v1_3> ConsCommercialConds2Otpr(List<CONS_COMMERCIAL_CONDITION> cons_conds)
        {
            // An empty or null list gives null rather than an empty list, so the section is left
            // out; otherwise the output has one item per input item in the same order.
            if (cons_conds == null || cons_conds.Count == 0)
                return null;
            List<OTPR_COMMERCIAL_CONDITION_v1_3> list = new List<OTPR_COMMERCIAL_CONDITION_v1_3>();
            foreach (var c in cons_conds)
                list.Add(new OTPR_COMMERCIAL_CONDITION_v1_3(c.code, c.param, c.param_de));
            return list;
        }

        // Конвертируем заявки
        private List<OTPR_SENDER_STATMENT_v1_3> ConsSenderStatments2Otpr(List<CONS_SENDER_STATEMENT> cons_statments)
        {
            if (cons_statments == null || cons_statments.Count == 0)
                return null;
            List<OTPR_SENDER_STATMENT_v1_3> list = new List<OTPR_SENDER_STATMENT_v1_3>();
            foreach (var c in cons_statments)
                list.Add(new OTPR_SENDER_STATMENT_v1_3(c.code, c.param, c.param_de));
            return list;
        }

        // Конвертируем доверенности от отправителей
        private List<OTPR_SENDER_DOC_v1_3> ConsSenderDocs2Otpr(List<CONS_SENDER_DOC> cons_sender_docs)
        {
            if (cons_sender_docs == null || cons_sender_docs.Count == 0)
                return null;
            List<OTPR_SENDER_DOC_v1_3> list = new List<OTPR_SENDER_DOC_v1_3>();
            foreach (var c in cons_sender_docs)
                list.Add(new OTPR_SENDER_DOC_v1_3(c.id, c.description));
            return list;
        }

        // Конвертируем допусловия
        private List<OTPR_SPEC_COND_v1_3> ConsSpecialCond2Otpr(List<CONS_SPECIAL_COND> cons_special_conds)
        {
            // The guard reads cons.SPECIAL_CONDS, which is the list passed in from ToOTPR, so
            // empty and null both give null.
            if (cons.SPECIAL_CONDS == null || cons.SPECIAL_CONDS.Count == 0)
                return null;

            List<OTPR_SPEC_COND_v1_3> list = new List<OTPR_SPEC_COND_v1_3>();
            foreach (var c in cons_special_conds)
                list.Add(new OTPR_SPEC_COND_v1_3(c.code, c.val, c.scrap_metal_name, c.scrap_metal_owner, c.scrap_metal_code));
            return list;
        }

        // Конвертируем заявки(уведомление) по ведомости РВ
        private List<OTPR_RW_STATMENT_v1_3> ConsRWStatments2Otpr(List<CONS_RW_STATMENT> cons_statments)
        {
            // Copies code, param and param_de one-to-one; empty input gives null.
            if (cons_statments == null || cons_statments.Count == 0)
                return null;

            var list = new List<OTPR_RW_STATMENT_v1_3>();
            OTPR_RW_STATMENT_v1_3 rw_statment;
            foreach (var c in cons_statments)
            {
                rw_statment = new OTPR_RW_STATMENT_v1_3();
                rw_statment.code = c.code;
                rw_statment.param = c.param;
                rw_statment.param_de = c.param_de;
                list.Add(rw_statment);
            }
            return list;
        }

        // Конвертируем отправителя и получателя платежей
        private OTPR_v1_3 ConsPayers2Otpr(List<CONS_PAYER> cons_payers, OTPR_v1_3 otpr)
        {
            // Reads cons.PAYERS, the same list ToOTPR passes, and builds one OTPR payer per
            // consignment payer, keeping their order.
            if (cons.PAYERS == null)
                return otpr;

            var otpr_payers = new List<OTPR_PL_v1_3>();
            OTPR_PL_v1_3 otpr_payer;
            foreach (var cp in cons.PAYERS)
            {
                otpr_payer = ToOTPRPayer(cp);
                otpr_payers.Add(otpr_payer);
            }

            // Replaces any existing PAYERS list wholesale, which is why payments must be attached
            // after this step.
            otpr.PAYERS = otpr_payers;

            return otpr;
        }

        // Convert routes from CONSIGNMENT'a GROUP
        private OTPR_v1_3 ConsRoute2Otpr(List<CONS_FROM_TO> cons_routes, OTPR_v1_3 otpr)
        {
            // Fills departure and destination stations, railway administrations, readdressing data
            // and joints from the routes; with no routes at all, otpr is returned untouched.
            if (cons_routes == null || cons_routes.Count == 0)
                return otpr;

            // GetRoute may return null for either kind; every branch below checks which routes
            // exist before using them.
            CONS_FROM_TO curr_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            CONS_FROM_TO prev_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);

            // The route the goods effectively depart on: the current route when forwarding
            // continues on a new invoice, otherwise the previous route.
            var forwarding_route =(cons.IsForwardingOnNewInvoice() ? curr_route : prev_route);
            // This branch needs both the forwarding route and the current route; with only a
            // current route, the simpler copy in the else branch is used, and with no current
            // route no station fields are written.
            if (forwarding_route != null && curr_route != null)
            {
                bool is_addon_sending = (cons.trans_kind == ((int)CONSIGNMENT.TRANS_KIND.ADDON_SENDING).ToString("D"));
                // For add-on sending, the real departure station is the previous route's origin,
                // even when the forwarding route is the current one.
                if (is_addon_sending && prev_route != null)
                {
                    otpr.esr_otpr_real = prev_route.stn_from; // D.1407
                    // Reuses the TEXT object built by earlier steps, or a fresh one that is
                    // attached only if the name made it non-empty.
                    var text = (otpr.TEXT == null ? new OTPR_TEXT_v1_3() : otpr.TEXT);
                    text.name_esr_otpr_real = prev_route.name_from; // D.1411
                    if (!text.IsEmpty())
                        otpr.TEXT = text;
                }
                else
                {
                    // Если текущий маршрут после УЗ, то заполняем корректную станцию по маршруту в УЗ
                    otpr.esr_otpr_real = forwarding_route.stn_from; // D.1407
                    var text = (otpr.TEXT == null ? new OTPR_TEXT_v1_3() : otpr.TEXT);
                    text.name_esr_otpr_real = forwarding_route.name_from; // D.1411
                    if (!text.IsEmpty())
                        otpr.TEXT = text;
                }
                // The departure administration follows the forwarding route and the destination
                // administration follows the current route, so the two can come from different
                // invoices.
                otpr.admin_otpr = forwarding_route.rw_from; // D.1348
                otpr.admin_nazn = curr_route.rw_to; // D.1363
                otpr.esr_nazn_real = curr_route.stn_to; // D.1394
                otpr.esr_name_nazn_real = curr_route.name_to; // D.1414
                // When the forwarding route starts on the UZ railway, its own origin is the
                // departure station; otherwise the first station where it enters UZ is used.
                if (forwarding_route.rw_from == ((int)CONSIGNMENT.RAILWAY.UZ).ToString("D"))
                    otpr.esr_otpr = forwarding_route.stn_from; // D.1366
                else
                    otpr.esr_otpr = forwarding_route.FirstInUZ().code; // D.1366
                // Likewise, the destination is the current route's end when it ends on UZ, and
                // otherwise the last UZ station before the route leaves UZ.
                if (curr_route.rw_to == ((int)CONSIGNMENT.RAILWAY.UZ).ToString("D"))
                {
                    otpr.esr_nazn = curr_route.stn_to; // D.1375
                    otpr.esr_name_nazn = curr_route.name_to; // D.1399
                }
                else
                {
                    otpr.esr_nazn = curr_route.LastOutUZ().code; // D.1375
                    otpr.esr_name_nazn = curr_route.LastOutUZ().name; // D.1399
                }

                // Таймер зависания
                if (cons.REDIRECT != null && cons.REDIRECT.Count > 0 && cons.REDIRECT[0].redirect_time != null)
                {
                    // Only the first REDIRECT entry is used, and only when it has a redirect time;
                    // PEREADR_OLD is attached only if that makes it non-empty.
                    var old_pereadr = new OTPR_PEREADR_OLD_v1_3();
                    old_pereadr.date_pa = cons.REDIRECT[0].redirect_time;
                    if (!old_pereadr.IsEmpty())
                        otpr.PEREADR_OLD = old_pereadr;
                }

                // Если к-в переадрессации, то заполняем данные предыдущей и текущей накладной
                if (cons.trans_kind == ((int)CONSIGNMENT.TRANS_KIND.READDRESSING).ToString("D")) // Если к-в переадрессации
                {
                    // Reuses the PEREADR_OLD created just above, so the redirect time and the old
                    // destination end up in one object.
                    OTPR_PEREADR_OLD_v1_3 old_pereadr = (otpr.PEREADR_OLD != null ? otpr.PEREADR_OLD : new OTPR_PEREADR_OLD_v1_3());
                    if (prev_route != null && forwarding_route != null)
                    {
                        old_pereadr.esr_nazn_real_old = prev_route.stn_to; // D.1673
                        old_pereadr.name_nazn_real_old = prev_route.name_to;
                        old_pereadr.admin_nazn_real_old = prev_route.rw_to;
                        // When the previous route never leaves UZ, LastOutUZ gives null and
                        // esr_nazn_old stays unset while the other old-destination fields are
                        // still filled.
                        var last_uz_station = prev_route.LastOutUZ();
                        if (last_uz_station != null)
                            old_pereadr.esr_nazn_old = last_uz_station.code; // D.1674
                        old_pereadr.esr_pa = forwarding_route.stn_from; // D.1398
                    }
                    if (!old_pereadr.IsEmpty())
                        otpr.PEREADR_OLD = old_pereadr;
                } // end if readdressing
                if (cons.trans_kind == ((int)CONSIGNMENT.TRANS_KIND.ADDON_SENDING).ToString("D")) // Если доотправка-переадрессовка
                {
                    // Add-on sending records the previous invoice's series and number together
                    // with the current route's origin in a new OTPRDP, replacing any earlier one.
                    otpr.OTPRDP = new OTPR_DP_v1_3();
                    otpr.OTPRDP.ser_doc = cons.seria_old;
                    otpr.OTPRDP.nom_doc = cons.num_old;
                    if (curr_route != null)
                    {
                        otpr.OTPRDP.esr_otpr = curr_route.stn_from;
                        otpr.OTPRDP.esr_name_otpr = curr_route.name_from;
                    }
                }
            } // end if new UZ invoice
            else if (curr_route != null)
            {
                // Used when there is a current route but no forwarding route; the route's own ends
                // serve as both real and UZ stations, with no UZ entry or exit lookup.
                var text = (otpr.TEXT == null ? new OTPR_TEXT_v1_3() : otpr.TEXT);
                text.name_esr_otpr_real = curr_route.name_from; // D.1411
                if (!text.IsEmpty())
                    otpr.TEXT = text;

                // The chained assignments give the UZ fields and their real counterparts the same
                // value in this case.
                otpr.esr_otpr_real = otpr.esr_otpr = curr_route.stn_from; // D.1366,1407
                otpr.admin_otpr = curr_route.rw_from; // D.1348
                otpr.esr_nazn_real = otpr.esr_nazn = curr_route.stn_to; // 1375,1394
                otpr.esr_name_nazn_real = otpr.esr_name_nazn = curr_route.name_to; // 1399,1414
                otpr.admin_nazn = curr_route.rw_to; // D.1363
            } // end else not UZ invoice

            // Если к-в переадрессации то это место, куда должен был прийти вагон предыдущей
            if (cons.trans_kind == ((int)CONSIGNMENT.TRANS_KIND.READDRESSING).ToString("D"))
            {
                // Runs whether or not a current route exists, and sets the previous departure
                // point only when forwarding continues on a new invoice.
                var route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);
                if (cons.IsForwardingOnNewInvoice() && route != null)
                {
                    otpr.esr_otpr_per = route.stn_from; // D.1700
                    otpr.name_otpr_per = route.name_from; // D.1861
                }
            }

            // Локализация маршрутных станций
            if (curr_route != null && curr_route.FROM_TO_LOC != null)
            {
                // Localised station names are taken from the current route only.
                OTPR_FROM_TO_LOC_v1_3 otpr_from_to_loc = new OTPR_FROM_TO_LOC_v1_3();
                otpr_from_to_loc.lang = curr_route.FROM_TO_LOC.lang;
                otpr_from_to_loc.name_from = curr_route.FROM_TO_LOC.name_from; // D.1411
                otpr_from_to_loc.name_to = curr_route.FROM_TO_LOC.name_to; // D.1414
                otpr.FROM_TO_LOC = otpr_from_to_loc;
            }

            // old joints
            if (prev_route != null)
                otpr.JOINTS = ConsJoints2OtprJoints(prev_route, null);

            // Joints of the previous route come first and the current route's joints are appended
            // to the same list. If a previous route exists but has no joints, the call above sets
            // JOINTS to null before this append.
            if (curr_route != null)
                otpr.JOINTS = ConsJoints2OtprJoints(curr_route, otpr.JOINTS);

            return otpr;
        }

        // Слить данные узлового стыка для конвертации для ОТПР
        private OTPR_JOINT_v1_3 MergeConsJoint2OtprJoint(CONS_JOINT cons_joint, OTPR_JOINT_v1_3 otpr_joint)
        {
            // Writes one crossing into the input or output side of a joint: ENTER fills the input
            // side, and any other direction, including null, fills the output side. kod_adp is
            // overwritten each time, so the joint carries the railway of the last merged crossing.
            if (cons_joint.direction == ((int)CONS_JOINT.JOINT_DIRECTION.ENTER).ToString("D"))
            {
                otpr_joint.esr_in = cons_joint.stn; // D.1476
                otpr_joint.esr_name_in = cons_joint.name;
                otpr_joint.kod_adp = cons_joint.rw_id; // D.1474
                // Keeps the first ten characters of the crossing time; a shorter non-null string
                // makes Substring throw.
                if (cons_joint.cross_time != null)
                    otpr_joint.date_in = cons_joint.cross_time.Substring(0, 10); // D.1479?
                if (cons_joint.LOCALIZATION != null)
                {
                    if (otpr_joint.LOCALIZATION == null)
                        otpr_joint.LOCALIZATION = new OTPR_JOINT_LOC_v1_3();
                    otpr_joint.LOCALIZATION.esr_name_in = cons_joint.LOCALIZATION.name; // D.1476.LOC
                    otpr_joint.LOCALIZATION.lang = cons_joint.LOCALIZATION.lang;
                }
            }
            else  // CONS_JOINT.JOINT_DIRECTION.EXIT
            {
                // The exit side mirrors the entry side, with the same ten-character cut on the
                // crossing time and the same localisation handling.
                otpr_joint.esr_out = cons_joint.stn; // D.1486
                otpr_joint.esr_name_out = cons_joint.name;
                otpr_joint.kod_adp = cons_joint.rw_id; // D.1474, D.1484
                if (cons_joint.cross_time != null)
                    otpr_joint.date_out = cons_joint.cross_time.Substring(0, 10); // D.1489
                if (cons_joint.LOCALIZATION != null)
                {
                    if (otpr_joint.LOCALIZATION == null)
                        otpr_joint.LOCALIZATION = new OTPR_JOINT_LOC_v1_3();
                    otpr_joint.LOCALIZATION.esr_name_out = cons_joint.LOCALIZATION.name; // D.1486.LOC
                    otpr_joint.LOCALIZATION.lang = cons_joint.LOCALIZATION.lang;
                }
            }
            return otpr_joint;
        }

        // Конвертация узлового стыка
        private List<OTPR_JOINT_v1_3> ConsJoints2OtprJoints(CONS_FROM_TO cons_from_to, List<OTPR_JOINT_v1_3> otpr_joints)
        {
            // Groups the route's crossings into joints, one per railway administration stretch,
            // appending to otpr_joints in place; a route without crossings returns the list
            // unchanged, including null.
            if (cons_from_to.JOINTS == null || cons_from_to.JOINTS.Count == 0)
                return otpr_joints;

            if (otpr_joints == null)
                otpr_joints = new List<OTPR_JOINT_v1_3>();

            // Ставим вход и выход узловых станций в один стык
            int onset_joints_count = otpr_joints.Count;
            // Holds the joint still being filled; it is added to the list once it has both sides,
            // when a crossing of another railway arrives, or at the end.
            OTPR_JOINT_v1_3 otpr_joint = null;
            foreach (var cj in cons_from_to.JOINTS)
            {
                // A completed joint is added before the next crossing is handled, so each crossing
                // starts a new joint after that.
                if (otpr_joint != null)
                {
                    if (otpr_joint.HasInput() && otpr_joint.HasOutput())
                    {
                        otpr_joints.Add(otpr_joint);
                        otpr_joint = null;
                    }
                }

                // For the first joint built by this call, a joint with only an exit side on the
                // route's starting railway takes the route origin as its entry and is added at
                // once. Example: crossings exit A, enter B, exit B, enter C on a route from A to C
                // give three joints: A (origin to exit), B (enter to exit) and C (enter to
                // destination).
                if (otpr_joint == null)
                {
                    otpr_joint = new OTPR_JOINT_v1_3();
                    otpr_joint = MergeConsJoint2OtprJoint(cj, otpr_joint);

                    // Вставим точку входа для первого стыка из начальной станции маршрута
                    if (otpr_joints.Count == onset_joints_count &&
                        otpr_joint.HasOutput() &&
                        otpr_joint.kod_adp == cons_from_to.rw_from)
                    {
                        // The comparison with onset_joints_count, not with zero, lets this apply
                        // to the current route even after the previous route's joints were added.
                        otpr_joint.esr_in = cons_from_to.stn_from;
                        otpr_joint.esr_name_in = cons_from_to.name_from;
                        otpr_joints.Add(otpr_joint);
                        otpr_joint = null;
                    }
                }
                else if (otpr_joint.kod_adp == cj.rw_id)
                    otpr_joint = MergeConsJoint2OtprJoint(cj, otpr_joint);
                else
                {
                    // A crossing on a different railway closes the open joint as it is, possibly
                    // one-sided, and starts a new one.
                    otpr_joints.Add(otpr_joint);
                    otpr_joint = new OTPR_JOINT_v1_3();
                    otpr_joint = MergeConsJoint2OtprJoint(cj, otpr_joint);
                }
            }
            // A leftover joint lacking an exit on the route's final railway gets the route
            // destination as its exit; any leftover joint is added either way.
            if (otpr_joint != null)
            {
                // Вставим точку выхода для последнего стыка из конечной станции маршрута
                if (!otpr_joint.HasOutput() &&
                    otpr_joint.kod_adp == cons_from_to.rw_to)
                {
                    otpr_joint.esr_out = cons_from_to.stn_to;
                    otpr_joint.esr_name_out = cons_from_to.name_to;
                }
                otpr_joints.Add(otpr_joint);
            }

            return otpr_joints;
        }

        // Конвертируем данные о получателе выдачи
        private OTPR_v1_3 ConsCargoRecipient(CONS_CARGO_RECIPIENT cargo_recipient, OTPR_v1_3 otpr)
        {
            // Copies the delivery recipient's address, passport and warrant into header fields; a
            // null recipient leaves otpr untouched.
            if (cargo_recipient == null)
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

            // The recipient's name is stored as the representative of the recipient client, which
            // ToOTPR has normally added already.
            if (cargo_recipient.name != null)
            {
                // Ставим клиентов для овердуманных
                var client = GetClient(otpr, OTPR_CLIENT_TYPE.RECEPIENT);
                // With no recipient client yet, a minimal one carrying only its type is created so
                // the name has somewhere to go.
                if (client == null)
                {
                    if (otpr.CLIENTS == null)
                        otpr.CLIENTS = new List<OTPR_CLIENT_v1_3>();
                    client = new OTPR_CLIENT_v1_3();
                    client.type = ((int)OTPR_CLIENT_TYPE.RECEPIENT).ToString("D");
                    otpr.CLIENTS.Add(client);
                }
                client.representative_pib = cargo_recipient.name;
            }

            return otpr;
        }

        // Выделим из ОТПР документа клиента по типу, если таковой имеется
        private OTPR_CLIENT_v1_3 GetClient(OTPR_v1_3 otpr, OTPR_CLIENT_TYPE type)
        {
            // Returns the first client whose type string equals the decimal code of the requested
            // type, or null.
            if (otpr.CLIENTS == null)
                return null;

            var t = ((int)type).ToString("D");
            foreach (var c in otpr.CLIENTS)
            {
                if (c.type == t)
                    return c;
            }
            return null;
        }

        // Convert CIM INFO
        private OTPR_CIM_INFO_v1_3 ConsCimInfo2Otpr(CONS_CIM_INFO cons_cim_info)
        {
            // Copies every CIM field one-to-one and returns null when nothing was filled, so an
            // empty CIM section is not emitted.
            if (cons_cim_info == null)
                return null;

            OTPR_CIM_INFO_v1_3 cim_info = new OTPR_CIM_INFO_v1_3();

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
            cim_info.payment = cons_cim_info.payment;
            cim_info.payment_bill_date = cons_cim_info.payment_bill_date;
            cim_info.payment_bill_num = cons_cim_info.payment_bill_num;
            cim_info.payment_currency = cons_cim_info.payment_currency;
            cim_info.place_date_from = cons_cim_info.place_date_from;
            cim_info.place_from = cons_cim_info.place_from;
            cim_info.place_name_from = cons_cim_info.place_name_from;
            cim_info.place_name_from_de = cons_cim_info.place_name_from_de;
            cim_info.place_name_to = cons_cim_info.place_name_to;
            cim_info.place_rw_from = cons_cim_info.place_rw_from;
            cim_info.place_to = cons_cim_info.place_to;
            cim_info.place_transhipment_name = cons_cim_info.place_transhipment_name;
            cim_info.place_transhipment_name_de = cons_cim_info.place_transhipment_name_de;
            cim_info.place_transhipment_rw = cons_cim_info.place_transhipment_rw;
            cim_info.place_transhipment_stn = cons_cim_info.place_transhipment_stn;
            cim_info.primary_agent = cons_cim_info.primary_agent;
            cim_info.responsible_person = cons_cim_info.responsible_person;
            cim_info.route_info = cons_cim_info.route_info;
            cim_info.sender_note = cons_cim_info.sender_note;

            if (cim_info.IsEmpty())
                return null;

            return cim_info;
        }

        // Конвертируем ШТЕМПЕЛЯ
        private OTPR_v1_3 ConsShtempel2Otpr(List<CONS_SHTEMPEL> cons_shtempels, OTPR_v1_3 otpr)
        {
            // One stamp per input stamp; empty or null input leaves any existing SHTEMPELS
            // untouched.
            if (cons_shtempels == null || cons_shtempels.Count == 0)
                return otpr;

            var shtempel_list = new List<OTPR_SHTEMPEL_v1_3>();
            OTPR_SHTEMPEL_v1_3 shtempel;
            foreach (var cn in cons_shtempels)
            {
                shtempel = new OTPR_SHTEMPEL_v1_3();
                shtempel.nom_sht = cn.cod;
                shtempel.info_sht = cn.info;
                shtempel_list.Add(shtempel);
            }
            otpr.SHTEMPELS = shtempel_list;

            return otpr;
        }

        // Конвертируем данные о кассире
        private OTPR_v1_3 ConsCashier2Otpr(List<CONS_CASHIER> cashiers, OTPR_v1_3 otpr)
        {
            // Only the first cashier with direction "0" is used; later matches and all other
            // cashiers are ignored, and without a match TEXT is not created.
            if (cashiers == null)
                return otpr;

            foreach (var c in cashiers)
            {
                if (c.direction == "0") // direction = 0 taken at departure station
                {
                    // Creates TEXT only when a matching cashier is found, and otherwise reuses the
                    // one built by the earlier text steps.
                    var text = otpr.TEXT ?? (otpr.TEXT = new OTPR_TEXT_v1_3());
                    text.name_tov = c.last_name;
                    break;
                }
            }
            return otpr;
        }

        // Convert cargo info
        private OTPR_v1_3 CargoInfo2Otpr(CONS_CARGO_INFO cargo_info, OTPR_v1_3 otpr)
        {
            // Copies cargo handling flags and countries into the header, then cargo descriptions
            // into TEXT; without cargo info nothing is written.
            if (cons.CARGO_INFO == null)
                return otpr;

            otpr.pr_vohr = cons.CARGO_INFO.guard;
            otpr.freeze = cons.CARGO_INFO.freeze;
            otpr.loader = cons.CARGO_INFO.loader;
            otpr.metod = cons.CARGO_INFO.method;
            otpr.country_otpr = cons.CARGO_INFO.country_from;
            otpr.country_nazn = cons.CARGO_INFO.country_to;

            // TEXT is created here if absent, and the steps that follow keep adding to this same
            // object.
            var text = otpr.TEXT ?? (otpr.TEXT = new OTPR_TEXT_v1_3());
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

            // If IsEmpty reports no filled fields, TEXT is dropped again so that an empty text
            // block is not emitted.
            if (text.IsEmpty())
                otpr.TEXT = null;
            return otpr;
        }

        private OTPR_v1_3 Cons2OtprText(CONSIGNMENT cons, OTPR_v1_3 otpr)
        {
            // Adds consignment-level notes, warrant and contract data to the shared TEXT object,
            // creating it if CargoInfo2Otpr left none.
            var text = otpr.TEXT ?? (otpr.TEXT = new OTPR_TEXT_v1_3());

            if (cons.PAY_INFO != null)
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

            // The emptiness check covers the shared object, so TEXT is cleared only when it is
            // empty as a whole, including anything written by earlier steps.
            if (text.IsEmpty()) otpr.TEXT = null;
            return otpr;
        }

        // "Отмывание" накладной в акты вывода (ТОЛЬКО для УЗ-УЗ!)
        private List<OTPR_ACT_v1_3> Wagons2Acts()
        {
            // Builds acts only for wagons flagged as removed; the list is created lazily, so null
            // is returned when no wagon produces an act.
            if (cons.WAGONS == null)
                return null;

            List<OTPR_ACT_v1_3> acts = null;
            OTPR_ACT_v1_3 act;
            foreach (var cn in cons.WAGONS)
            {
                // Wagon2Act returns null for wagons still in the group and for removed wagons with
                // no act data.
                act = Wagon2Act(cn);
                if (act != null)
                {
                    if (acts == null)
                        acts = new List<OTPR_ACT_v1_3>();

                    acts.Add(act);
                }
            }
            return acts;
        }

        // Convert wagons to ACT (for UZ-UZ now)
        private OTPR_ACT_v1_3 Wagon2Act(CONS_WAGON cons_wagon)
        {
            // Only is_removed equal to "1" counts as removed, the same test
            // AutoDetectLastDocumentState uses.
            if (cons_wagon.is_removed != null && cons_wagon.is_removed == "1")
            {
                OTPR_ACT_v1_3 act = new OTPR_ACT_v1_3();

                act.vagon_nom = cons_wagon.wagon_num;
                act.nom_akt = cons_wagon.act_num;
                act.date_akt = cons_wagon.act_date;
                act.esr_akt = cons_wagon.esr;
                act.prichina_akt = cons_wagon.act_reason;
                act.ser_dved = cons_wagon.ser;
                act.nom_dved = cons_wagon.num;
                act.date_dved = cons_wagon.cut_date;

                // A removed wagon whose act fields are all empty yields no act.
                if (act.IsEmpty())
                    return null;

                return act;
            }

            return null;
        }

        // Конвертируем вагоны
        private List<OTPR_WAGON_v1_3> Wagons2OTPRWagons()
        {
            // Unlike most list converters here, an empty WAGONS list gives an empty list, not
            // null.
            if (cons.WAGONS == null)
                return null;

            // One OTPR wagon per consignment wagon in the same order; removed wagons keep their
            // is_removed flag in the output.
            var otpr_wagons = new List<OTPR_WAGON_v1_3>();
            OTPR_WAGON_v1_3 otpr_wagon;
            foreach (var cn in cons.WAGONS)
            {
                otpr_wagon = Wagon2OTPRWagon(cn);
                otpr_wagons.Add(otpr_wagon);
            }

            return otpr_wagons;
        }

        // Convert wagon
        private OTPR_WAGON_v1_3 Wagon2OTPRWagon(CONS_WAGON cons_wagon)
        {
            // Copies wagon attributes, then converts tools, cargos, seals, reload data and
            // payments into the wagon's child collections.
            var otpr_wagon = new OTPR_WAGON_v1_3();
            otpr_wagon.nomer = cons_wagon.wagon_num;
            otpr_wagon.kod_adm = cons_wagon.rw_owner;
            otpr_wagon.kol_os = cons_wagon.axis;
            otpr_wagon.pr_sobst = cons_wagon.property;
            otpr_wagon.use = cons_wagon.use_as;
            otpr_wagon.kol_conductor = cons_wagon.cond_cnt;
            otpr_wagon.negab_do = cons_wagon.size_overage_tools;
            otpr_wagon.negab_rs = cons_wagon.size_overage_ps;
            // The wagon kind code is translated through RodWagonDB rather than copied.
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
                otpr_wagon.TOOLS = new OTPR_TOOLS_v1_3();
                otpr_wagon.TOOLS.ves_tools = cons_wagon.tool_weight;
            }

            if (cons_wagon.CARGOS != null && cons_wagon.CARGOS.Count > 0)
            {
                // The out-of-gauge flag for the wagon is taken from the first cargo only.
                otpr_wagon.negab_v = cons_wagon.CARGOS[0].size_overage_cargo;
                otpr_wagon.CARGOS = new List<OTPR_COLLECT_V_v1_3>();
                foreach (var cn in cons_wagon.CARGOS)
                {
                    var cargo = new OTPR_COLLECT_V_v1_3();
                    // LoadCargo fills the shared base fields and returns the same object it was
                    // given, so the cast back to the wagon cargo type succeeds.
                    otpr_wagon.CARGOS.Add((OTPR_COLLECT_V_v1_3)LoadCargo(cn, cargo));
                }
            }
            // Unlike cargos, seals are converted even when the list is empty, giving an empty ZPUS
            // list.
            if (cons_wagon.SEALS != null)
            {
                otpr_wagon.ZPUS = new List<OTPR_ZPU_V_v1_3>();
                foreach (var cn in cons_wagon.SEALS)
                {
                    var otpr_zpu_v = new OTPR_ZPU_V_v1_3();
                    otpr_wagon.ZPUS.Add((OTPR_ZPU_V_v1_3)Zpu2OTPRZpu(cn, otpr_zpu_v));
                }
            }
            // Reload and payment data are null when the wagon has none.
            otpr_wagon.PEREGR_V = ConsReload2Otpr(cons_wagon.RELOAD);
            otpr_wagon.PAYS = ConsWagonPayments2OtprWagonPays(cons_wagon.PAYMENTS);

            return otpr_wagon;
        }

        // Конвертируем данные оплат услуг по вагону, в ОТПР
        private List<OTPR_PAY_V_v1_3> ConsWagonPayments2OtprWagonPays(List<CONS_PAYMENT> cons_pays)
        {
            // Converts each wagon payment into a pay carrying only the mapped code, subcode and
            // sum; codes with no OTPR mapping are skipped.
            if (cons_pays == null || cons_pays.Count == 0)
                return null;

            List<OTPR_PAY_V_v1_3> list = new List<OTPR_PAY_V_v1_3>();
            foreach (var c in cons_pays)
            {
                // Only kod and podkod are taken from the mapped object; the direction is used for
                // the lookup but is not stored on the wagon pay.
                var opay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_3>(c.code, c.direction);
                if (opay != null)
                {
                    var pay = new OTPR_PAY_V_v1_3();
                    pay.kod = opay.kod;
                    pay.podkod = opay.podkod;
                    pay.summa = ConsSum2OtprSum(c.sum);
                    list.Add(pay);
                }
            }

            // When every payment was unmapped, null is returned instead of an empty list.
            if (list.Count == 0)
                return null;

            return list;
        }

        private OTPR_PEREGR_v1_3 ConsReload2Otpr(CONS_RELOAD cons_reload)
        {
            // Copies the reload station, target wagon and weight; null input gives null.
            if (cons_reload == null)
                return null;

            OTPR_PEREGR_v1_3 otpr_reload = new OTPR_PEREGR_v1_3();
            otpr_reload.esr_per = cons_reload.stn;
            otpr_reload.nom_pereg = cons_reload.wagon_num;
            otpr_reload.vesg = cons_reload.rw_weight;
            return otpr_reload;
        }

        // Convert Cons's ZPU to OTPR (OTPR child)
        private OTPR_ZPU_v1_3 Zpu2OTPRZpu(CONS_SEAL cons_seal, OTPR_ZPU_v1_3 otpr_zpu)
        {
            // Shared by wagon and container seals: it fills the base seal fields and returns the
            // object it was given, which callers cast back to their own type.
            otpr_zpu.zpu = cons_seal.zpu_id;
            otpr_zpu.esr_zpu = cons_seal.stn;
            otpr_zpu.nom_zpu = cons_seal.check_sign;
            otpr_zpu.sobst_zpu = cons_seal.owner_zpu;
            return otpr_zpu;
        }

        // Convert Cons's CARGO to OTPR (OTPR child)
        private OTPR_COLLECT_v1_3 LoadCargo(CONS_CARGO cons_cargo, OTPR_COLLECT_v1_3 collect)
        {
            // Shared by wagon and container cargos; the place count is copied as a string, while
            // TotalPlaces separately parses the same values for the PAC total.
            collect.kod_etsng = cons_cargo.cg_id;
            collect.name_etsng = cons_cargo.cg_name;
            collect.kod_gng = cons_cargo.gng_id;
            collect.name_gng = cons_cargo.gng_name;
            collect.nhm_id = cons_cargo.nhm_id;
            collect.danger = cons_cargo.dang_cls;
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

        // convert containers
        private List<OTPR_CONTAINER_v1_3> Containers2OTPRContainers()
        {
            // An empty CONTAINERS list gives an empty list, while null gives null.
            if (cons.CONTAINERS == null)
                return null;

            List<OTPR_CONTAINER_v1_3> otpr_containers = new List<OTPR_CONTAINER_v1_3>();
            foreach (var cn in cons.CONTAINERS)
                otpr_containers.Add(Container2OTPRContainer(cn));
            return otpr_containers;
        }

        // Convert container
        private OTPR_CONTAINER_v1_3 Container2OTPRContainer(CONS_CONTAINER cons_container)
        {
            // Copies container attributes, then derives the ownership code and converts cargos,
            // seals and payments.
            var otpr_container = new OTPR_CONTAINER_v1_3();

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

            // Ownership depends on both property and feature codes; see GetOTPRContainerPrSobst
            // for the table.
            otpr_container.pr_sobst = GetOTPRContainerPrSobst(cons_container.property, cons_container.feature);
            // Cargos and seals are converted whenever the lists are non-null, so empty lists give
            // empty OTPR lists.
            if (cons_container.CARGOS != null)
            {
                otpr_container.CARGOS = new List<OTPR_COLLECT_K_v1_3>();
                foreach (var cn in cons_container.CARGOS)
                {
                    var cargo = new OTPR_COLLECT_K_v1_3();
                    otpr_container.CARGOS.Add((OTPR_COLLECT_K_v1_3)LoadCargo(cn, cargo));
                }
            }
            if (cons_container.SEALS != null)
            {
                otpr_container.ZPUS = new List<OTPR_ZPU_K_v1_3>();
                foreach (var cn in cons_container.SEALS)
                {
                    var otpr_zpu_k = new OTPR_ZPU_K_v1_3();
                    otpr_container.ZPUS.Add((OTPR_ZPU_K_v1_3)Zpu2OTPRZpu(cn, otpr_zpu_k));
                }
            }
            otpr_container.PAYS = ConsContainerPayments2OtprContainerPays(cons_container.PAYMENTS);
            return otpr_container;
        }

        // Конвертируем данные оплат услуг по контейнеру, в ОТПР
        private List<OTPR_PAY_K_v1_3> ConsContainerPayments2OtprContainerPays(List<CONS_PAYMENT> cons_pays)
        {
            // Same rules as for wagon payments: unmapped codes are skipped and an all-unmapped
            // list gives null.
            if (cons_pays == null || cons_pays.Count == 0)
                return null;

            List<OTPR_PAY_K_v1_3> list = new List<OTPR_PAY_K_v1_3>();
            foreach (var c in cons_pays)
            {
                var opay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_3>(c.code, c.direction);
                if (opay != null)
                {
                    var pay = new OTPR_PAY_K_v1_3();
                    pay.kod = opay.kod;
                    pay.podkod = opay.podkod;
                    pay.summa = ConsSum2OtprSum(c.sum);
                    list.Add(pay);
                }
            }

            if (list.Count == 0)
                return null;

            return list;
        }

        // Convert container property and feature to OTPR pr_sobst
        private string GetOTPRContainerPrSobst(string cons_cont_property, string cons_cont_feature)
        {
            // Maps property and feature codes to a single ownership code: property "2" gives "1";
            // property "1" gives "2" for feature "0" and "4" for features "1" to "3"; property "0"
            // gives "3" for feature "0" and "5" for features "1" to "3".
            if (cons_cont_property == "2")
                return "1";
            else if (cons_cont_property == "1")
            {
                switch (cons_cont_feature)
                {
                    case "0":
                        return "2";

                    case "1":
                    case "2":
                    case "3":
                        return "4";
                }
            }
            else if (cons_cont_property == "0")
            {
                switch (cons_cont_feature)
                {
                    case "0":
                        return "3";

                    case "1":
                    case "2":
                    case "3":
                        return "5";
                }
            }
            // Any other combination returns the property code unchanged; for example, property "1"
            // with feature "7" gives "1", and a null property gives null.
            return cons_cont_property;
        }

        // Конвертируем скоость отправки
        private string Speed2OTPRSpeed(string cons_speed)
        {
            // Swaps codes "1" and "2" and keeps "3"; null stays null.
            if (cons_speed == null)
                return null;

            switch (cons_speed)
            {
                case "1":
                    return "2";

                case "2":
                    return "1";

                case "3":
                    return "3";

                default:
                    // Any other non-null code becomes "2", the same as "1".
                    return "2";
            }
        }

        // Convert OTPR Speed to CONSIGNMENT Speed
        internal static string OTPRSpeed2ConsingnmentSpeed(string otpr_speed)
        {
            // The reverse mapping turns "1" into "2" and "3" into "3"; "2" breaks out to the final
            // return and becomes "1".
            if (otpr_speed == null)
                return null;

            switch (otpr_speed)
            {
                case "1":
                    return "2";

                case "2":
                    // Unknown non-null codes also end up as "1", so a consignment code "4"
                    // converted to OTPR and back comes out as "1".
                    break;

                case "3":
                    return "3";
            }
            return "1";
        }

        // Разбираем строку схем перевозки (через запятую) в список схем ОТПР
        private List<OTPR_SCHEMA_v1_3> GetOTPRSchema(string cons_schema_str, bool is_manual, List<OTPR_SCHEMA_v1_3> otpr_schemas)
        {
            // A null string leaves the list as it was, which lets the manual and automatic calls
            // chain on one list.
            if (cons_schema_str == null)
                return otpr_schemas;

            if (otpr_schemas == null)
                otpr_schemas = new List<OTPR_SCHEMA_v1_3>();

            // Pieces are not trimmed or filtered, so "12, 34" yields "12" and " 34", and a doubled
            // comma yields an empty schema code.
            char[] separator = new char[1] { ',' };
            var charSchema = cons_schema_str.Split(separator);
            OTPR_SCHEMA_v1_3 new_schema;
            // Each piece becomes its own schema entry tagged manual or automatic from is_manual
            // and appended to the list passed in.
            foreach (var s in charSchema)
            {
                new_schema = new OTPR_SCHEMA_v1_3();
                new_schema.carry_sch = s;
                new_schema.pr_sch = (is_manual ? ((int)OTPR_SCHEMA_v1_3.KIND_PR_SHC.MANUAL).ToString("D") : ((int)OTPR_SCHEMA_v1_3.KIND_PR_SHC.AUMOMATIC).ToString("D"));
                otpr_schemas.Add(new_schema);
            }

            // Split always returns at least one piece, so after the loop the list holds at least
            // one entry.
            if (otpr_schemas.Count > 0)
                return otpr_schemas;

            return null; // empty, no schemes
        }

        // Convert cons client to OTPR client
        internal OTPR_CLIENT_v1_3 ToOtprClient_v1_3(CONS_CLIENT cons_client)
        {
            // Copies the common client fields; the type and representative depend on the runtime
            // subclass checked below.
            OTPR_CLIENT_v1_3 otpr_client = new OTPR_CLIENT_v1_3();
            otpr_client.kod = cons_client.code;
            otpr_client.name = cons_client.name;
            otpr_client.adress = cons_client.adress;
            otpr_client.okpo = cons_client.edrpou; // Проставят и ОКПО и УНП т.к. в разных местах нужно
            otpr_client.email = cons_client.email;
            otpr_client.fax = cons_client.fax;
            otpr_client.mfo = cons_client.mfo;
            otpr_client.phone = cons_client.phone;
            otpr_client.nds_pay_code = cons_client.nds_pay_code;
            otpr_client.account = cons_client.account_no;
            otpr_client.bank = cons_client.bank;
            otpr_client.city = cons_client.city;
            otpr_client.okpo = cons_client.edrpou;

            // A client that is neither CONS_SENDER nor CONS_RECIPIENT keeps a null type and no
            // localisations.
            var consSender = cons_client as CONS_SENDER;
            var consRecipient = cons_client as CONS_RECIPIENT;
            if (consSender != null)
            {
                // Only a sender supplies a representative name here; a recipient's representative
                // is set later by ConsCargoRecipient.
                otpr_client.type = ((int)OTPR_CLIENT_TYPE.SENDER).ToString("D"); // "1"
                otpr_client.representative_pib = consSender.fio;
                otpr_client.CLIENT_LOC = ToOtprClientLoc_v1_3(consSender.LOC);
            }
            else if (consRecipient != null)
            {
                otpr_client.type = ((int)OTPR_CLIENT_TYPE.RECEPIENT).ToString("D"); // "2"
                otpr_client.CLIENT_LOC = ToOtprClientLoc_v1_3(consRecipient.LOC);
            }
            return otpr_client;
        }

        // Конвертируем локализации клиента отправления
        private List<OTPR_CLIENT_LOC_v1_3> ToOtprClientLoc_v1_3(List<CONS_CLIENT_LOC> cons_locs)
        {
            if (cons_locs == null || cons_locs.Count == 0)
                return null;

            List<OTPR_CLIENT_LOC_v1_3> otpr_locs = new List<OTPR_CLIENT_LOC_v1_3>();
            OTPR_CLIENT_LOC_v1_3 otpr_loc;
            foreach (var c in cons_locs)
            {
                otpr_loc = new OTPR_CLIENT_LOC_v1_3();
                otpr_loc.lang = c.lang;
                otpr_loc.adress = c.adress;
                otpr_loc.name = c.name;
                otpr_locs.Add(otpr_loc);
            }
            return otpr_locs;
        }

        // Convert CONSIGNMENTs PAYER to OTPRs PAYER
        private OTPR_PL_v1_3 ToOTPRPayer(CONS_PAYER cons_payer)
        {
            // Copies payer identity and localisations; the type decides which payer
            // ConsPayments2Otpr can later attach payments to.
            var otpr_payer = new OTPR_PL_v1_3();
            otpr_payer.kod_adm = cons_payer.rw_id;
            otpr_payer.kod_plat = cons_payer.code;
            otpr_payer.podkod_exp = cons_payer.subcode;
            otpr_payer.name_plat = cons_payer.name;

            // A payer with a non-empty railway id is always a transit payer, whatever its
            // direction; otherwise its direction string becomes the type, and only values equal to
            // the departure or arrival payer codes will receive payments.
            if (otpr_payer.kod_adm != null && otpr_payer.kod_adm.Length > 0)
                otpr_payer.type = ((int)OTPR_PL_v1_3.TYPE.TRANSIT_PAYER).ToString("D"); // "2"
            else
                otpr_payer.type = cons_payer.direction;

            if (cons_payer.LOCALIZATION != null && cons_payer.LOCALIZATION.Count > 0)
            {
                otpr_payer.LOCALIZATION = new List<OTPR_PL_LOC_v1_3>();
                OTPR_PL_LOC_v1_3 otpr_payer_loc;
                foreach (var loc in cons_payer.LOCALIZATION)
                {
                    otpr_payer_loc = new OTPR_PL_LOC_v1_3();
                    otpr_payer_loc.lang = loc.lang;
                    otpr_payer_loc.name = loc.name;
                    otpr_payer_loc.adress = loc.adress;
                    otpr_payer.LOCALIZATION.Add(otpr_payer_loc);
                }
            }

            return otpr_payer;
        }
    }
}
