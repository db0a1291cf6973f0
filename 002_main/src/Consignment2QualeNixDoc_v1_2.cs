/*
 * Converts the inherited consignment object `cons` into a version 1.2 OTPR document of the
 * subclass that matches a change kind. `ToOTPR` picks the subclass, copies scalar fields, then
 * calls a chain of private mappers, each taking the `otpr` object and returning it with one
 * section filled (routes, joints, clients, payers, payments, wagons, containers, tariff data,
 * text). The mappers share the `otpr` instance and its `TEXT`, `CLIENTS` and `PAYERS` sections, so
 * the call order in `ToOTPR` matters. Payers must exist before payments are attached, and clients
 * before the cargo recipient is merged in. Public static helpers convert decimal sums into a form
 * without a separator and translate speed codes in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LordaLia;
using LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    /// <summary>
    /// Maps the base consignment data into the 1.2 OTPR layout. It reads the consignment through
    /// the inherited `cons` member and not only through method parameters, so every mapper assumes
    /// `cons` is already populated.
    /// </summary>
    public class Consignment2QualeNixDoc_v1_2 : BaseConsignment2QualeNixDoc
    {
        /// <summary>
        /// The single separator used by `ConsSum2OtprSum` to split a sum into its whole and
        /// fractional parts. It is static and shared by all instances.
        /// </summary>
        private static char[] g_cons_sum_separator = new char[] { '.' };

        public Consignment2QualeNixDoc_v1_2()
        {
        }

        /// <summary>
        /// Builds the OTPR in one pass and returns it. When no change kind is given it is inferred
        /// from the consignment state. Several steps rely on earlier ones. `sum_pereb` is computed
        /// from the `osum` and `sum_deliv` just assigned. `ConsPayments2Otpr` looks up the payers
        /// created by `ConsPayers2Otpr`. `ConsCargoRecipient` looks for the recipient client added
        /// just before it. Reordering these calls silently drops data rather than failing.
        /// </summary>
        internal override IOTPR ToOTPR(QualeNixDocChangeKind? change_kind)
        {
            // A null change kind means the caller did not say which transition this is.
            // `AutoDetectLastDocumentState` then derives it from which timestamps and sections are
            // filled.
            if (change_kind == null)
            {
                change_kind = AutoDetectLastDocumentState();
            }
            OTPR_v1_2 otpr;

            // Each change kind maps to exactly one concrete OTPR subclass. All later code fills
            // members of the common `OTPR_v1_2` base, so the subclass only determines the runtime
            // type of the result.
            switch (change_kind.Value)
            {
                case QualeNixDocChangeKind.Project:
                    {
                        otpr = new OTPR_As_ProjectDoc_v1_2();
                        break;
                    }
                case QualeNixDocChangeKind.Resend:
                    {
                        otpr = new OTPR_As_ResendDoc_v1_2();
                        break;
                    }
                case QualeNixDocChangeKind.Review:
                    {
                        otpr = new OTPR_As_ReviewedDoc_v1_2();
                        break;
                    }
                case QualeNixDocChangeKind.Arrive:
                    {
                        otpr = new OTPR_As_ArrivedDoc_v1_2();
                        break;
                    }
                case QualeNixDocChangeKind.Uncredit:
                    {
                        otpr = new OTPR_As_UncreditedDoc_v1_2();
                        break;
                    }
                case QualeNixDocChangeKind.Accept:
                    {
                        otpr = new OTPR_As_AcceptedDoc_v1_2();
                        break;
                    }
                default:
                    {
                        // Any enum value outside the six handled kinds, including values cast from
                        // unexpected integers, aborts the conversion with a general `Exception`
                        // before any field is filled.
                        throw new Exception("Unknown kind of QualeNixDoc changes.");
                    }
            }

            // 2 ESR_NUM_EX (bills.num)(UZ): Номер сопроводительного документа (накладной)
            otpr.nom_doc = cons.num;

            // 10 SER_DOC (bills.seria)(UZ): Серия накладной
            otpr.ser_doc = cons.seria;

            // 12 NOM_DOC_PER (bills.num_old)(B): Номер перепечатанной накладной
            // 13 SER_DOC_PER (bills.seria_old)(B): Серия перепечатанной накладной
            if (cons.trans_kind == ((int)CONSIGNMENT.TRANS_KIND.READDRESSING).ToString() ||
                cons.trans_kind == ((int)CONSIGNMENT.TRANS_KIND.ADDON_SENDING).ToString())
            {
                // The previous number and series are copied only for readdressing and add-on
                // sending. For all other transfer kinds `nom_doc_per` and `ser_doc_per` stay
                // unset.
                otpr.nom_doc_per = cons.num_old;
                otpr.ser_doc_per = cons.seria_old;
            }

            // 19 DATE_OTPR (option_servis_field.egr_issue_datetime)(UZ): Дата и время отправления
            // 20 DATE_OTPR_REAL (option_servis_field.egr_issue_datetime)(UZ): Фактическая дата и время отправления
            otpr.date_otpr_real = otpr.date_otpr = cons.set_time;

            // для импорта и транзита датой отправления считается время входа на первую станцию УЗ
            if (cons.trans_type == ((int)CONSIGNMENT.TransType.import_sng).ToString() ||
                cons.trans_type == ((int)CONSIGNMENT.TransType.import_3rd_countries).ToString() ||
                cons.trans_type == ((int)CONSIGNMENT.TransType.transit).ToString())
            {
                // This runs only when route data exists; otherwise `date_otpr` keeps the
                // `set_time` assigned above. The previous route is tried first and the current
                // route is used only if no crossing time was found. For example, a transit
                // consignment with a previous route whose `FirstInUZ` entry has a `cross_time`
                // takes that time even if the current route has one too.
                if (cons.FROM_TO != null)
                {
                    string cross_time = null;
                    CONS_FROM_TO prev_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);
                    CONS_FROM_TO cur_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
                    if (prev_route != null)
                        cross_time = prev_route.FirstInUZ().cross_time;
                    if (cross_time == null && cur_route != null)
                        cross_time = cur_route.FirstInUZ().cross_time;
                    // This assignment happens even when both lookups failed. In that case
                    // `date_otpr` becomes null, while `date_otpr_real` still holds `set_time`.
                    otpr.date_otpr = cross_time;
                }
            }

            // 24 DATE_VID (bills.credit_time)(A): Дата выдачи
            otpr.date_vid = cons.credit_time;

            // 25 DATE_PR (bills.arrival_time)(A): Дата прибытия
            otpr.date_pr = cons.arrival_time;

            // 26 DATE_GRPOL (bills.message_time)(A): Дата получения
            otpr.date_grpol = cons.message_time;

            // 28 SROK_END (bills.delivery_time)(A): Дата истечения срока доставки
            otpr.srok_end = cons.delivery_time;

            // 20 NOM_BOOK_PR (bills.arrival_book)(A): Номер книги учетных записей
            otpr.nom_book_pr = cons.arrival_book;

            // 45 SUM_DELIV (Столбец B, код 556)(A): Сумма оборота
            otpr.sum_deliv = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.ARRIVAL));

            // 44 OSUM (Столбец B, код 556)(B): Сумма оборота
            otpr.osum = ConsSum2OtprSum(cons.GetPaymentSum("556", CONS_PAYMENT.DIRECTION.DEPARTURE));

            // 55 SUM_PEREB (Столбец B, код 556)(B): Сумма перебора
            otpr.sum_pereb = ConsSum2OtprSum(cons.CalcSumPereb(otpr.osum, otpr.sum_deliv));

            // 63 KOD_DOC (bills.docset_id)(B): Идентификатор комплекта
            otpr.kod_doc = cons.docset_id;

            // 64 VID_MARSH (bills.route_num)(B): Номер маршрута
            otpr.vid_marsh = cons.route_num;

            // 67 PR_LOCOM (bills.locom)(B): Признак локомотивной тяги
            otpr.pr_locom = cons.locom;

            // 69 SPEED (bills.speed)(B): Параметр скорости
            otpr.speed = Speed2OTPRSpeed(cons.speed);

            // 70 NOM_PLAN (bills.plan_num)(B): Номер плана перевозки грузов
            otpr.nom_plan = cons.plan_num;

            // 71 DATE_PLAN (bills.plan_date)(B): Дата плана перевозки грузов
            otpr.date_plan = cons.plan_date;

            // 80 NOM_MARSH_GROT (bills.route_num)(B): Номер грузового маршрута
            otpr.nom_marsh_grot = cons.route_num;

            // 81 KOD_MARSH_GROT (bills.kod_marsh_grot)(B): Код грузового маршрута от станции до станции
            otpr.kod_marsh_grot = cons.kod_marsh_grot;

            // 82 ESR_RZ_MARSH_GROT (bills.esr_rz_marsh_grot)(B): Значащая часть кода грузового маршрута от станции до станции
            otpr.esr_rz_marsh_grot = cons.esr_rz_marsh_grot;

            // 83 RAB_ESR (bills.trans_kind)(B): Способ передачи
            otpr.rab_esr = cons.trans_kind;

            // 84 RAB_ESR_PR (bills.arrival_trans_kind)(B): Способ передачи
            otpr.rab_esr_pr = cons.arrival_trans_kind;

            // Category mapping sets `priznak` and `vid`. It is placed after the scalar copies but
            // has no dependency on them; it reads only `cons`.
            otpr = ConsCategory2Otpr(cons, otpr);

            // 62 TRANS_PLAN (Ид станции в текущем плече)(B): Транспортный план
            otpr.trans_plan = GetTransplan(cons);

            // Сведения о грузе
            otpr = CargoInfo2Otpr(cons.CARGO_INFO, otpr);

            // Информация о товарной сводке
            otpr = Cons2OtprText(cons, otpr);

            // Кассиры
            otpr = ConsCashier2Otpr(cons.CASHIERS, otpr);

            // Станции отправления и назначения, стыки
            otpr = ConsRoute2Otpr(cons.FROM_TO, otpr);

            // Отправитель
            if (cons.SENDER != null)
            {
                // `CLIENTS` is created lazily, so it stays null when there is neither a sender nor
                // a recipient. The sender, when present, is always added before the recipient.
                if (otpr.CLIENTS == null)
                    otpr.CLIENTS = new List<OTPR_CLIENT_v1_2>();
                otpr.CLIENTS.Add(ToOtprClient_v1_2(cons.SENDER));
            }

            // Получатель: по прибытию, иначе по отправлению
            if (cons.RECIPIENT != null)
            {
                // Picks one recipient from the list. The first entry whose direction is
                // `BY_ARRIVAL` wins immediately. Otherwise the last `BY_DEPARTURE` entry seen is
                // kept, and entries with other directions are ignored. For example, with
                // [departure A, departure B, arrival C] the result is C; with [departure A,
                // departure B] it is B.
                CONS_CLIENT recipient = null;
                foreach (CONS_CLIENT cons_recipient in cons.RECIPIENT)
                {
                    // The `break` stops the scan, so a later departure entry cannot override an
                    // arrival entry.
                    if (cons_recipient.direction == ((int)CONS_CLIENT.DIRECTION.BY_ARRIVAL).ToString())
                    {
                        recipient = cons_recipient;
                        break;
                    }
                    // There is no `break` here, so a later departure entry replaces an earlier
                    // one, and a later arrival entry still takes precedence.
                    if (cons_recipient.direction == ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString())
                    {
                        recipient = cons_recipient;
                    }
                }
                // If no entry had either direction, no recipient client is added.
                // `ConsCargoRecipient` may still create a bare recipient client later.
                if (recipient != null)
                {
                    if (otpr.CLIENTS == null)
                        otpr.CLIENTS = new List<OTPR_CLIENT_v1_2>();
                    otpr.CLIENTS.Add(ToOtprClient_v1_2(recipient));
                }
            }

            // Плательщики
            otpr = ConsPayers2Otpr(cons.PAYERS, otpr);

            // Платежи
            otpr = ConsPayments2Otpr(cons.PAYMENTS, cons.GU57S, otpr);

            // Акты и вагоны
            otpr.ACTS = Wagons2Acts();
            // Wagons, acts and containers are read from `cons` directly by parameterless mappers.
            // Each returns null when the matching `cons` list is null, which clears any value
            // previously on `otpr`.
            otpr.WAGONS = Wagons2OTPRWagons();
            // Контейнеры
            otpr.CONTAINERS = Containers2OTPRContainers();
            // Количество мест
            otpr.PAC = Cons2OtprPac(cons);

            // 137 SCHEMA/pr_manual (PAY_INFO.HAND_CARRY_SCH ИЛИ PAY_INFO.CARRY_SCH)(B): Маршрут организациии взыскания
            otpr = ConsPayInfo2OtprTaks(cons.PAY_INFO, otpr);

            // 144 SPEC_COND (таблица bills_special_cond)(A): Специальные условия перевозки (СУП)
            otpr.SPEC_CONDS = ConsSpecialCond2Otpr(cons.SPECIAL_CONDS);

            // 99 SHTEMPEL (данные по табл. VOUCHER_PLACE)(A): Штриховые коды с описанием назначения
            otpr = ConsShtempel2Otpr(cons.SHTEMPELS, otpr);


            // The result is null when the CIM section is missing or maps to an empty object, so
            // `CIM_INFO` is then left null.
            otpr.CIM_INFO = ConsCimInfo2Otpr(cons.CIM_INFO);


            // Сведения о получении груза
            otpr = ConsCargoRecipient(cons.CARGO_RECIPIENT, otpr);

            // 157 RW_STATMENTS (BILLS.RW_STATEMENTS)(A): Справки узел
            otpr.RW_STATMENTS = ConsRWStatments2Otpr(cons.RW_STATMENTS);

            // 158 SENDER_DOCS (BILLS.SENDER_DOCUMENTS)(A): Документы,представленные отправителем
            otpr.SENDER_DOCS = ConsSenderDocs2Otpr(cons.SENDER_DOCS);

            // 159 SENDER_STATMENTS (BILLS.SENDER_STATEMENTS)(A): Заявление от грузоотправителя
            otpr.SENDER_STATMENTS = ConsSenderStatments2Otpr(cons.SENDER_STATEMENTS);

            // 140 COMERCIAL_CONDITIONS (BILLS.COMMERCIAL_CONDITIONS)(A): Условия исполнения таможенной процедуры
            otpr.COMMERCIAL_CONDITIONS = ConsCommercialConds2Otpr(cons.COMMERCIAL_CONDITIONS);

            // The returned object is the subclass instance created in the switch, with all
            // sections filled by the chain above.
            return otpr;
        }

        /// <summary>
        /// Infers the latest change from the most advanced filled data, checking in a fixed order.
        /// A credit time means `Uncredit`. Otherwise cargo recipient data means `Review`, a message
        /// time means `Arrive`, and a set time means `Accept` or `Resend`. With none of these the
        /// result is `Project`. A consignment with both `credit_time` and `message_time` therefore
        /// yields `Uncredit`.
        /// </summary>
        private QualeNixDocChangeKind AutoDetectLastDocumentState()
        {
            if (cons.credit_time != null)
                return QualeNixDocChangeKind.Uncredit;
            else if (cons.CARGO_RECIPIENT != null)
                return QualeNixDocChangeKind.Review;
            else if (cons.message_time != null)
                return QualeNixDocChangeKind.Arrive;
            else if (cons.set_time != null)
            {
                // `Resend` is chosen only when there is more than one wagon and at least one of
                // them has `is_removed` equal to "1". A single removed wagon in a one-wagon
                // consignment still yields `Accept`.
                if (cons.WAGONS != null && cons.WAGONS.Count > 1)
                {
                    foreach (CONS_WAGON wagon in cons.WAGONS)
                    {
                        if (wagon.is_removed == "1")
                            return QualeNixDocChangeKind.Resend;
                    }
                }
                // This is reached when `set_time` is set but no removed wagon was found among
                // several wagons.
                return QualeNixDocChangeKind.Accept;
            }
            else
                return QualeNixDocChangeKind.Project;
        }

        /// <summary>
        /// Fills `priznak` and `vid`. Only the `no_work_park` category derives `vid` from the
        /// rolling stock; any other category is copied unchanged and clears `priznak`.
        /// </summary>
        private OTPR_v1_2 ConsCategory2Otpr(CONSIGNMENT cons, OTPR_v1_2 otpr)
        {
            // Categories are compared as strings of their integer enum values, so `cons.category`
            // must hold that exact decimal text for the match to succeed.
            if (cons.category == ((int)CONSIGNMENT.Category.no_work_park).ToString())
            {
                otpr.priznak = "1";

                // 76 VID (определение по количеству вагонов и контейнеров)(B): Вид груза
                if (cons.CONTAINERS != null && cons.CONTAINERS.Count == 1)
                {
                    //Контейнерная
                    otpr.vid = ((int)CONSIGNMENT.Category.container).ToString();
                }
                else if (cons.CONTAINERS != null && cons.CONTAINERS.Count > 1)
                {
                    // A non-null `route_num` upgrades a multi-container consignment from group to
                    // route. The same rule applies to wagons below.
                    if (cons.route_num != null)
                    {
                        otpr.vid = ((int)CONSIGNMENT.Category.container_route).ToString();
                    }
                    else
                    {
                        otpr.vid = ((int)CONSIGNMENT.Category.container_group).ToString();
                    }
                }
                else if (cons.WAGONS != null && cons.WAGONS.Count > 1)
                {
                    if (cons.route_num != null)
                    {
                        otpr.vid = ((int)CONSIGNMENT.Category.route).ToString();
                    }
                    else
                    {
                        otpr.vid = ((int)CONSIGNMENT.Category.wagon_group).ToString();
                    }
                }
                else
                {
                    // This covers zero or one wagon, a null wagon list, and an empty container
                    // list.
                    otpr.vid = ((int)CONSIGNMENT.Category.wagon).ToString();
                }
            }
            else
            {
                // `priznak` is explicitly cleared so the flag appears only for the `no_work_park`
                // category.
                otpr.priznak = null;
                otpr.vid = cons.category;
            }
            return otpr;
        }

        /// <summary>
        /// Attaches consignment-level payments to the OTPR payers. It must run after
        /// `ConsPayers2Otpr` has filled `otpr.PAYERS`, because payments are added only to existing
        /// departure or arrival payers. A payment whose direction has no matching payer is dropped.
        /// </summary>
        private OTPR_v1_2 ConsPayments2Otpr(List<CONS_PAYMENT> cons_payments, List<CONS_GU57> cons_gu57s, OTPR_v1_2 otpr)
        {
            if (cons_payments == null)
                return otpr;

            // The payers are looked up once by type, before the loop. If several payers share a
            // type, only the first receives payments.
            OTPR_PL_v1_2 otpr_payer_sender = FindOtprPayer(otpr, OTPR_PL_v1_2.TYPE.DEPARTURE_PAYER);
            OTPR_PL_v1_2 otpr_payer_recipient = FindOtprPayer(otpr, OTPR_PL_v1_2.TYPE.ARRIVAL_PAYER);

            foreach (CONS_PAYMENT cons_pay in cons_payments)
            {
                // `PaysDB` translates the consignment payment code and direction into an OTPR
                // payment template. Codes it does not recognise return null and are skipped.
                var otpr_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_2>(cons_pay.code, cons_pay.direction);

                if (otpr_pay == null)
                    continue;

                // Only cash payments get document data from a matching GU57 record, found by the
                // same code and direction. For other money types `nom_doc` is whatever the
                // template carried.
                if (cons_pay.money_type == ((int)CONS_PAYMENT.MONEY_TYPE.CASH).ToString())
                {
                    CONS_GU57 gu57 = FindGU57(cons_gu57s, cons_pay.code, cons_pay.direction);
                    if (gu57 != null)
                    {
                        otpr_pay.nom_doc = gu57.num;
                        otpr_pay.ser_doc = gu57.series;
                    }
                }
                // A payment with neither a tariff code nor a document number is discarded before
                // its sum is converted.
                if (otpr_pay.kod == null && otpr_pay.nom_doc == null)
                {
                    continue;
                }

                // The sum goes through `ConsSum2OtprSum`, so "120.5" becomes "12050".
                otpr_pay.summa = ConsSum2OtprSum(cons_pay.sum);
                // Only the `MANUAL` hand mode maps to manual. Every other value, including null,
                // becomes `AUTOMATIC`.
                otpr_pay.pr_avt = (cons_pay.hand_mode == ((int)CONS_PAYMENT.HAND_MODE.MANUAL).ToString() ? ((int)OTPR_PAY_v1_2.PR_AVT.MANUAL).ToString() : ((int)OTPR_PAY_v1_2.PR_AVT.AUTOMATIC).ToString());

                if (cons_pay.direction == ((int)CONS_PAYMENT.DIRECTION.DEPARTURE).ToString())
                {
                    // A missing departure payer silently discards the payment; the same applies to
                    // arrival payers below. Directions other than departure and arrival are also
                    // dropped.
                    if (otpr_payer_sender != null)
                        otpr_payer_sender.AddPay(otpr_pay);
                }
                else if (cons_pay.direction == ((int)CONS_PAYMENT.DIRECTION.ARRIVAL).ToString())
                {
                    if (otpr_payer_recipient != null)
                        otpr_payer_recipient.AddPay(otpr_pay);
                }
            }

            return otpr;
        }

        /// <summary>
        /// Returns the first payer whose `type` string equals the decimal value of the requested
        /// enum. `ToOTPRPayer` copies `type` straight from the consignment payer direction, so
        /// those direction values must use the same numbering.
        /// </summary>
        private OTPR_PL_v1_2 FindOtprPayer(OTPR_v1_2 otpr, OTPR_PL_v1_2.TYPE type)
        {
            if (otpr.PAYERS == null)
                return null;
            
            var str_type = ((int)type).ToString();
            foreach (OTPR_PL_v1_2 payer in otpr.PAYERS)
            {
                if (payer.type == str_type)
                    return payer;
            }
            return null;
        }

        /// <summary>
        /// Finds the first GU57 record with the same payment code and direction. It returns null
        /// when the list or code is null, or when nothing matches; a null direction matches only
        /// records whose direction is null.
        /// </summary>
        private CONS_GU57 FindGU57(List<CONS_GU57> cons_gu57s, string payment_code, string payment_direction)
        {
            if (cons_gu57s == null || payment_code == null)
                return null;
            foreach (CONS_GU57 gu57 in cons_gu57s)
            {
                if (gu57.code == payment_code && gu57.direction == payment_direction)
                    return gu57;
            }
            return null;
        }

        /// <summary>
        /// Turns a decimal string into one with exactly two implied fractional digits and no
        /// separator. Traced: "10" gives "1000", "10." gives "1000", "10.5" gives "1050", "10.57"
        /// gives "1057", and "10.578" is truncated to "1057". Parts after a second dot are ignored.
        /// Null stays null, and an empty string gives "00". No rounding or digit validation is
        /// done.
        /// </summary>
        public static string ConsSum2OtprSum(string cons_sum)
        {
            if (cons_sum == null) 
                return null;

            String[] money = cons_sum.Split(g_cons_sum_separator);
            // With no separator the whole string is treated as the integer part and two zero
            // digits are appended.
            if (money.Length <= 1)
            {
                return cons_sum + "00";
            }

            // fix values like "10.5"
            if (money[1].Length == 0)
            {
                money[1] = "00";
            }
            else if (money[1].Length == 1)
            {
                money[1] = money[1] + "0";
            }

            // `Substring(0, 2)` keeps only two fractional digits, truncating rather than rounding
            // longer fractions.
            string otpr_sum = money[0] + money[1].Substring(0, 2);

            return otpr_sum;
        }

        /// <summary>
        /// `trans_plan` comes from the current route only. It is null when there are no routes or
        /// no current route.
        /// </summary>
        private string GetTransplan(CONSIGNMENT cons)
        {
            if (cons.FROM_TO == null)
                return null;
            var current_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            if (current_route != null)
                return current_route.transplan;
            return null;
        }

        /// <summary>
        /// Fills payment type, distance, calculation schemas and tariff coefficient entries. The
        /// null check uses the parameter, but every value is read through `cons.PAY_INFO`, which
        /// `ToOTPR` passes as that same argument.
        /// </summary>
        private OTPR_v1_2 ConsPayInfo2OtprTaks(CONS_PAY_INFO cons_pay_info, OTPR_v1_2 otpr)
        {
            if (cons_pay_info == null)
                return otpr;

            //<type_pay typ="string">1</type_pay> 
            otpr.type_pay = cons.PAY_INFO.pay_type;

            // <pr_distance typ="string">1</pr_distance> //1 - Признак указания расстояния вручную 
            // <distance_way typ="string">0</distance_way> //Расстояние, км.
            if (cons.PAY_INFO.hand_distance != null && cons.PAY_INFO.hand_distance.Length > 0)
            {
                // A non-empty manual distance takes precedence and sets the manual flag to "1".
                // Otherwise the automatic distance is used and `pr_distance` is left as it was.
                otpr.pr_distance = "1";
                otpr.distance_way = cons.PAY_INFO.hand_distance;
            }
            else
                otpr.distance_way = cons.PAY_INFO.distance;
            
            //<SCHEMA> 
            //<carry_sch typ="string">11000</carry_sch> //Решетка схемы исчисления платежа 
            //<pr_sch typ="integer">1</pr_sch> //Признак ввода схемы платежа вручную
            //</SCHEMA>
            otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.hand_carry_sch, true, otpr.SCHEMA);
            // Manual schemas are added first and automatic ones are appended to the same list, so
            // manual entries always precede automatic ones in `SCHEMA`.
            otpr.SCHEMA = GetOTPRSchema(cons.PAY_INFO.carry_sch, false, otpr.SCHEMA);

            // <TAKS> 
            // <coeff_value typ="doubleFloat">0.00</coeff_value> //Размер коэффициента
            // <coeff_mode typ="integer">2</coeff_mode> //Способ ввода коэффициента
            // <coeff_type typ="integer">3</coeff_type> //Тип коэффициента
            //
            // <iskl_tar typ="integer">0</iskl_tar> //Номер исключения тарифного коэффициента
            // <iskl_mode typ="integer">2</iskl_mode> //Способ ввода исключения тарифного коэффициента
            // </TAKS>
            if (cons.PAY_INFO.coeff != null || cons.PAY_INFO.hand_coeff != null || cons.PAY_INFO.coeff_hilo != null || cons.PAY_INFO.hand_coeff_hilo != null || cons.PAY_INFO.tariff_code != null || cons.PAY_INFO.hand_tariff_code != null)
            {
                // Builds one TAKS entry per non-null source field, in a fixed order: automatic
                // coefficient, manual coefficient, automatic and manual up/down coefficients, then
                // automatic and manual tariff exceptions. With only `coeff` and `hand_tariff_code`
                // set, the list has two entries in that order.
                var taks = new List<OTPR_TAKS_v1_2>();

                if (cons.PAY_INFO.coeff != null)
                {
                    var taks_elem = new OTPR_TAKS_v1_2();
                    taks_elem.coeff_value = cons.PAY_INFO.coeff;
                    taks_elem.coeff_mode = ((int)OTPR_TAKS_v1_2.COEFF_MODE.AUTOMATIC).ToString();
                    taks.Add(taks_elem);
                }
                if (cons.PAY_INFO.hand_coeff != null)
                {
                    var taks_elem = new OTPR_TAKS_v1_2();
                    taks_elem.coeff_value = cons.PAY_INFO.hand_coeff;
                    taks_elem.coeff_mode = ((int)OTPR_TAKS_v1_2.COEFF_MODE.MANUAL).ToString();
                    taks.Add(taks_elem);
                }
                if (cons.PAY_INFO.coeff_hilo != null)
                {
                    var taks_elem = new OTPR_TAKS_v1_2();
                    taks_elem.coeff_value = cons.PAY_INFO.coeff_hilo;
                    taks_elem.coeff_mode = ((int)OTPR_TAKS_v1_2.COEFF_MODE.AUTOMATIC).ToString();
                    // The up/down variants are the only entries that set `coeff_type`. Plain
                    // coefficients leave it unset.
                    taks_elem.coeff_type = ((int)OTPR_TAKS_v1_2.COEFF_TYPE.COEFF_TYPE3_UP_DOWN).ToString();
                    taks.Add(taks_elem);
                }
                if (cons.PAY_INFO.hand_coeff_hilo != null)
                {
                    var taks_elem = new OTPR_TAKS_v1_2();
                    taks_elem.coeff_value = cons.PAY_INFO.hand_coeff_hilo;
                    taks_elem.coeff_mode = ((int)OTPR_TAKS_v1_2.COEFF_MODE.MANUAL).ToString();
                    taks_elem.coeff_type = ((int)OTPR_TAKS_v1_2.COEFF_TYPE.COEFF_TYPE3_UP_DOWN).ToString();
                    taks.Add(taks_elem);
                }
                if (cons.PAY_INFO.tariff_code != null)
                {
                    var taks_elem = new OTPR_TAKS_v1_2();
                    // Tariff exception entries fill only `iskl_tar` and `iskl_mode`, leaving the
                    // coefficient fields empty.
                    taks_elem.iskl_tar = cons.PAY_INFO.tariff_code;
                    taks_elem.iskl_mode = ((int)OTPR_TAKS_v1_2.ISKL_MODE.AUTOMATIC).ToString();
                    taks.Add(taks_elem);
                }
                if (cons.PAY_INFO.hand_tariff_code != null)
                {
                    var taks_elem = new OTPR_TAKS_v1_2();
                    taks_elem.iskl_tar = cons.PAY_INFO.hand_tariff_code;
                    taks_elem.iskl_mode = ((int)OTPR_TAKS_v1_2.ISKL_MODE.MANUAL).ToString();
                    taks.Add(taks_elem);
                }

                if (taks.Count > 0)
                {
                    otpr.TAKS = taks;
                }
            }
            return otpr;
        }

        /// <summary>
        /// Builds the package summary from cargo info weights and the place count summed over all
        /// wagons. It returns null when nothing was filled, so `PAC` is omitted rather than sent
        /// empty.
        /// </summary>
        private OTPR_PAC_v1_2 Cons2OtprPac(CONSIGNMENT cons)
        {
            var otpr_pac = new OTPR_PAC_v1_2();
            if (cons.CARGO_INFO != null)
            {
                otpr_pac.weight_place_br = cons.CARGO_INFO.place_brutto;
                otpr_pac.weight_place_net = cons.CARGO_INFO.place_netto;
            }
            int kol_pac = 0;
            if (cons.WAGONS != null)
            {
                foreach (CONS_WAGON cons_wagon in cons.WAGONS)
                {
                    kol_pac += TotalPlaces(cons_wagon.CARGOS);
                }
            }

            // A zero total leaves `kol_pac` unset, so a consignment whose cargos have no places
            // does not report "0".
            if (kol_pac > 0)
                otpr_pac.kol_pac = Convert.ToString(kol_pac);

            if (otpr_pac.IsEmpty())
                return null;

            return otpr_pac;
        }

        /// <summary>
        /// Sums the `places` field of every cargo, skipping nulls. `Convert.ToInt32` throws a
        /// `FormatException` on non-numeric text and an `OverflowException` on values beyond the
        /// `int` range, which aborts the whole conversion. For example, cargos with places "3",
        /// null and "4" give 7.
        /// </summary>
        private int TotalPlaces(List<CONS_CARGO> cons_cargos)
        {
            if (cons_cargos == null)
                return 0;
            int res = 0; 
            foreach (CONS_CARGO cons_cago in cons_cargos)
            {
                if (cons_cago.places != null)
                    res += Convert.ToInt32(cons_cago.places);
            }
            return res;
        }

        /// <summary>
        /// Maps each commercial condition one-to-one, keeping the input order. A null or empty
        /// input yields null instead of an empty list; the same pattern is used by the statement
        /// and document mappers below.
        /// </summary>
        private List<OTPR_COMMERCIAL_CONDITION_v1_2> ConsCommercialConds2Otpr(List<CONS_COMMERCIAL_CONDITION> cons_conds)
        {
            if (cons_conds == null || cons_conds.Count == 0)
                return null;

            var ret = new List<OTPR_COMMERCIAL_CONDITION_v1_2>();
            foreach (CONS_COMMERCIAL_CONDITION cond in cons_conds)
                ret.Add(new OTPR_COMMERCIAL_CONDITION_v1_2(cond.code, cond.param, cond.param_de));
            return ret;
        }

        /// <summary>
        /// Copies sender statements one-to-one by code and both parameter texts.
        /// </summary>
        private List<OTPR_SENDER_STATMENT_v1_2> ConsSenderStatments2Otpr(List<CONS_SENDER_STATEMENT> cons_statments)
        {
            if (cons_statments == null || cons_statments.Count == 0)
                return null;

            var ret = new List<OTPR_SENDER_STATMENT_v1_2>();
            foreach (CONS_SENDER_STATEMENT cons_elem in cons_statments)
                ret.Add(new OTPR_SENDER_STATMENT_v1_2(cons_elem.code, cons_elem.param, cons_elem.param_de));
            return ret;
        }

        /// <summary>
        /// Copies sender documents by id and description.
        /// </summary>
        private List<OTPR_SENDER_DOC_v1_2> ConsSenderDocs2Otpr(List<CONS_SENDER_DOC> cons_sender_docs)
        {
            if (cons_sender_docs == null || cons_sender_docs.Count == 0)
                return null;

            var ret = new List<OTPR_SENDER_DOC_v1_2>();
            foreach (CONS_SENDER_DOC cons_elem in cons_sender_docs)
                ret.Add(new OTPR_SENDER_DOC_v1_2(cons_elem.id, cons_elem.description));
            return ret;
        }

        /// <summary>
        /// Maps special conditions one-to-one, including the scrap metal fields. The emptiness
        /// check reads `cons.SPECIAL_CONDS` while the loop iterates the parameter; `ToOTPR` passes
        /// that same list.
        /// </summary>
        private List<OTPR_SPEC_COND_v1_2> ConsSpecialCond2Otpr(List<CONS_SPECIAL_COND> cons_special_conds)
        {
            if (cons.SPECIAL_CONDS == null || cons.SPECIAL_CONDS.Count == 0)
                return null;

            var ret = new List<OTPR_SPEC_COND_v1_2>();
            foreach (CONS_SPECIAL_COND cond in cons_special_conds)
            {
                ret.Add(new OTPR_SPEC_COND_v1_2(cond.code, cond.val, cond.scrap_metal_name, cond.scrap_metal_owner, cond.scrap_metal_code));
            }
            return ret;
        }

        /// <summary>
        /// Copies railway statements field by field into new OTPR objects, keeping the order. The
        /// local named `otpr` shadows nothing here because this method has no `otpr` parameter.
        /// </summary>
        private List<OTPR_RW_STATMENT_v1_2> ConsRWStatments2Otpr(List<CONS_RW_STATMENT> cons_statments)
        {
            if (cons_statments == null || cons_statments.Count==0)
                return null;

            var ret = new List<OTPR_RW_STATMENT_v1_2>();
            foreach (CONS_RW_STATMENT cons_elem in cons_statments)
            {
                OTPR_RW_STATMENT_v1_2 otpr = new OTPR_RW_STATMENT_v1_2();
                otpr.code = cons_elem.code;
                otpr.param = cons_elem.param;
                otpr.param_de = cons_elem.param_de;
                ret.Add(otpr);
            }
            return ret;
        }

        /// <summary>
        /// Replaces `otpr.PAYERS` with one converted payer per consignment payer, reading
        /// `cons.PAYERS` directly. When `cons.PAYERS` is null the existing value is kept, and
        /// `ConsPayments2Otpr` then finds no payers.
        /// </summary>
        private OTPR_v1_2 ConsPayers2Otpr(List<CONS_PAYER> cons_payers, OTPR_v1_2 otpr)
        {
            // 115 PAYERS (bills_payer)(A): Плательщики
            if (cons.PAYERS == null)
                return otpr;

            var otpr_payers = new List<OTPR_PL_v1_2>();
            OTPR_PL_v1_2 otpr_payer;

            foreach (CONS_PAYER cons_payer in cons.PAYERS)
            {
                otpr_payer = ToOTPRPayer(cons_payer);

                otpr_payers.Add(otpr_payer);
            }

            otpr.PAYERS = otpr_payers;

            return otpr;
        }

        /// <summary>
        /// Fills departure and destination stations, administrations, readdressing and add-on
        /// sending blocks, localized names and joints. Routes come from `cons.GetRoute`, so the
        /// list parameter is used only for the emptiness check. The start route is the current
        /// route when forwarding on a new invoice, otherwise the previous route.
        /// </summary>
        private OTPR_v1_2 ConsRoute2Otpr(List<CONS_FROM_TO> cons_routes, OTPR_v1_2 otpr)
        {
            if (cons_routes == null || cons_routes.Count == 0)
                return otpr;
            CONS_FROM_TO cur_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
            CONS_FROM_TO prev_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);
            CONS_FROM_TO start_route = cons.IsForwardingOnNewInvoice() ? cur_route : prev_route;
            // The full mapping needs both a start and a current route. When the previous route is
            // missing and this is not forwarding on a new invoice, `start_route` is null and the
            // simpler branch below uses the current route for both ends.
            if (start_route!=null && cur_route != null)
            {
                bool is_addon_sending = cons.trans_kind == ((int)CONSIGNMENT.TRANS_KIND.ADDON_SENDING).ToString();
                // For add-on sending the real departure station comes from the previous route,
                // whatever `start_route` is. The add-on case falls back to `start_route` only when
                // there is no previous route.
                if (is_addon_sending && prev_route != null)
                {
                    otpr.esr_otpr_real = prev_route.stn_from;

                    OTPR_TEXT_v1_2 text = otpr.TEXT != null ? otpr.TEXT : new OTPR_TEXT_v1_2();
                    text.name_esr_otpr_real = prev_route.name_from;
                    // The text object is assigned only when non-empty. If `otpr.TEXT` already
                    // existed it has been modified in place, so this assignment changes nothing in
                    // that case.
                    if (!text.IsEmpty()) otpr.TEXT = text;
                }
                else
                {
                    otpr.esr_otpr_real = start_route.stn_from;
                    OTPR_TEXT_v1_2 text = otpr.TEXT != null ? otpr.TEXT : new OTPR_TEXT_v1_2();
                    text.name_esr_otpr_real = start_route.name_from;
                    if (!text.IsEmpty()) otpr.TEXT = text;
                }

                // Администрация отправления
                otpr.admin_otpr = start_route.rw_from;
                // Администрация назначения
                otpr.admin_nazn = cur_route.rw_to;

                otpr.esr_nazn_real = cur_route.stn_to;
                otpr.esr_name_nazn_real = cur_route.name_to;


                // фактический код станции отправления
                if (start_route.rw_from == ((int)CONSIGNMENT.RAILWAY.UZ).ToString())
                {
                    // A start route beginning on `RAILWAY.UZ` uses its own origin station.
                    // Otherwise `esr_otpr` is the code of the route's first entry into
                    // `RAILWAY.UZ`, while `esr_otpr_real` keeps the true origin.
                    otpr.esr_otpr = start_route.stn_from;
                }
                else
                {
                    otpr.esr_otpr = start_route.FirstInUZ().code;
                }

                // This mirrors the departure rule. When the destination is not on `RAILWAY.UZ`,
                // `esr_nazn` and its name come from `LastOutUZ`, while the `_real` fields keep the
                // true destination.
                if (cur_route.rw_to == ((int)CONSIGNMENT.RAILWAY.UZ).ToString())
                {
                    otpr.esr_nazn = cur_route.stn_to;
                    otpr.esr_name_nazn = cur_route.name_to;
                }
                else
                {
                    otpr.esr_nazn = cur_route.LastOutUZ().code;
                    otpr.esr_name_nazn = cur_route.LastOutUZ().name;
                }

                // The readdressing block records the original destination of the previous route
                // and the station where readdressing happened. It is attached only when `IsEmpty`
                // reports some content.
                if (cons.trans_kind == ((int)CONSIGNMENT.TRANS_KIND.READDRESSING).ToString())
                {
                    var otpr_readdr = new OTPR_PEREADR_OLD_v1_2();
                    otpr_readdr.date_pa = cons.set_time;

                    // readdress information
                    if (prev_route != null && start_route != null)
                    {
                        // станция назначения первоначальной накладной
                        otpr_readdr.esr_nazn_real_old = prev_route.stn_to;
                        otpr_readdr.name_nazn_real_old = prev_route.name_to;
                        otpr_readdr.admin_nazn_real_old = prev_route.rw_to;
                        // фактический код станции назначения первоначальной накладной
                        var not_in_uz = prev_route.LastOutUZ();
                        // `esr_nazn_old` is filled only when `LastOutUZ` finds an exit point on
                        // the previous route.
                        if (not_in_uz != null)
                        {
                            otpr_readdr.esr_nazn_old = not_in_uz.code;
                        }
                        otpr_readdr.esr_pa = start_route.stn_from;
                    }

                    if (!otpr_readdr.IsEmpty())
                        otpr.PEREADR_OLD = otpr_readdr;
                }
                else if (cons.trans_kind == ((int)CONSIGNMENT.TRANS_KIND.ADDON_SENDING).ToString())
                {
                    // Add-on sending always creates `OTPRDP`, even if the old series, number and
                    // station are all null.
                    otpr.OTPRDP = new OTPR_DP_v1_2();

                    // seria & number of original invoice
                    otpr.OTPRDP.ser_doc = cons.seria_old;
                    otpr.OTPRDP.nom_doc = cons.num_old;

                    // station of first departure
                    if (cur_route != null)
                    {
                        otpr.OTPRDP.esr_otpr = cur_route.stn_from;
                        otpr.OTPRDP.esr_name_otpr = cur_route.name_from;
                    }
                }
            }
            else if (cur_route != null)
            {
                // With only a current route, the real and reported station fields are set to the
                // same values. No readdressing or add-on blocks are built in this case.
                OTPR_TEXT_v1_2 text = otpr.TEXT != null ? otpr.TEXT : new OTPR_TEXT_v1_2();
                text.name_esr_otpr_real = cur_route.name_from;
                if (!text.IsEmpty()) otpr.TEXT = text;

                otpr.esr_otpr_real = otpr.esr_otpr = cur_route.stn_from;
                otpr.admin_otpr = cur_route.rw_from;

                otpr.esr_nazn_real = otpr.esr_nazn = cur_route.stn_to;
                otpr.esr_name_nazn_real = otpr.esr_name_nazn = cur_route.name_to;

                otpr.admin_nazn = cur_route.rw_to;
            }

            // The readdressing origin station is set independently of the branches above. It is
            // filled only when forwarding on a new invoice and a previous route exists.
            if (cons.trans_kind == ((int)CONSIGNMENT.TRANS_KIND.READDRESSING).ToString())
            {
                CONS_FROM_TO route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE);
                if (cons.IsForwardingOnNewInvoice() && route != null)
                {
                    otpr.esr_otpr_per = route.stn_from;
                    otpr.name_otpr_per = route.name_from;
                }
            }

            // Only the current route's localized names are copied; the previous route's
            // localization is not used.
            if (cur_route!=null && cur_route.FROM_TO_LOC != null)
            {
                OTPR_FROM_TO_LOC_v1_2 from_to_loc = new OTPR_FROM_TO_LOC_v1_2();
                from_to_loc.lang = cur_route.FROM_TO_LOC.lang;
                from_to_loc.name_from = cur_route.FROM_TO_LOC.name_from;
                from_to_loc.name_to = cur_route.FROM_TO_LOC.name_to;
                otpr.FROM_TO_LOC = from_to_loc;
            }

            // Previous route joints are converted first and current route joints are appended to
            // the same list, so `JOINTS` follows the whole path in travel order. If neither route
            // has joints, `JOINTS` is left unset.
            if (prev_route != null)
            {
                otpr.JOINTS = ConsJoints2OtprJoints(prev_route, null);
            }
            if (cur_route != null)
            {
                otpr.JOINTS = ConsJoints2OtprJoints(cur_route, otpr.JOINTS);
            }
            return otpr;
        }

        /// <summary>
        /// Copies one consignment joint into the entry side (`esr_in`) or exit side (`esr_out`) of
        /// an OTPR joint, chosen by its direction. Any direction other than `ENTER` is treated as
        /// exit. Both sides overwrite `kod_adp`, and the localization object is created on first
        /// use and shared by both sides.
        /// </summary>
        private OTPR_JOINT_v1_2 MergeConsJoint2OtprJoint(CONS_JOINT cons_joint, OTPR_JOINT_v1_2 otpr_joint)
        {
            if (cons_joint.direction == ((int)CONS_JOINT.JOINT_DIRECTION.ENTER).ToString())
            {
                otpr_joint.esr_in = cons_joint.stn;
                otpr_joint.esr_name_in = cons_joint.name;
                otpr_joint.kod_adp = cons_joint.rw_id;
                if (cons_joint.LOCALIZATION != null)
                {
                    if (otpr_joint.LOCALIZATION == null)
                        otpr_joint.LOCALIZATION = new OTPR_JOINT_LOC_v1_2();
                    otpr_joint.LOCALIZATION.esr_name_in = cons_joint.LOCALIZATION.name;
                    otpr_joint.LOCALIZATION.lang = cons_joint.LOCALIZATION.lang;
                }
            }
            else
            {
                otpr_joint.esr_out = cons_joint.stn;
                otpr_joint.esr_name_out = cons_joint.name;
                otpr_joint.kod_adp = cons_joint.rw_id;
                if (cons_joint.LOCALIZATION != null)
                {
                    if (otpr_joint.LOCALIZATION == null)
                        otpr_joint.LOCALIZATION = new OTPR_JOINT_LOC_v1_2();
                    otpr_joint.LOCALIZATION.esr_name_out = cons_joint.LOCALIZATION.name;
                    otpr_joint.LOCALIZATION.lang = cons_joint.LOCALIZATION.lang;
                }
            }
            return otpr_joint;
        }

        /// <summary>
        /// Pairs consecutive entry and exit joints of one route into combined OTPR joints and
        /// appends them to `otpr_joints`. An entry followed by an exit with the same `rw_id` forms
        /// one joint. A change of `rw_id` closes the current joint half-filled. The first joint of
        /// this route gets the route origin as its entry when it is an exit on the origin
        /// administration. The last joint gets the route destination as its exit when it only has
        /// an entry on the destination administration.
        /// </summary>
        private List<OTPR_JOINT_v1_2> ConsJoints2OtprJoints(CONS_FROM_TO cons_from_to, List<OTPR_JOINT_v1_2> otpr_joints)
        {
            if (cons_from_to.JOINTS == null || cons_from_to.JOINTS.Count == 0)
                return otpr_joints;
            if (otpr_joints == null)
                otpr_joints = new List<OTPR_JOINT_v1_2>();
            // The offset records how many joints came from an earlier route. The origin rule below
            // then applies only to the first joint added for this route, not to the first joint in
            // the whole list.
            int joint_idx_offset = otpr_joints.Count;
            OTPR_JOINT_v1_2 cur_joint = null;
            foreach (CONS_JOINT c_joint in cons_from_to.JOINTS)
            {
                // если текущий otpr_joint заполнен полностью, то добавляем его в список и начинаем заполнять новый кумулятивный joint
                if (cur_joint != null && cur_joint.HasInput() && cur_joint.HasOutput())
                {
                    otpr_joints.Add(cur_joint);
                    cur_joint = null;
                }
                // если текущего otpr_joint нет, то создаем его и заполняем либо входящей, либо исходящей станцией
                if (cur_joint == null)
                {
                    cur_joint = new OTPR_JOINT_v1_2();
                    cur_joint = MergeConsJoint2OtprJoint(c_joint, cur_joint);
                    // если список joints это первый STYK на станции отправления, то заполняем входную станцию, на нашу исходящую
                    if (otpr_joints.Count == joint_idx_offset && cur_joint.HasOutput() && cur_joint.kod_adp == cons_from_to.rw_from)
                    {
                        cur_joint.esr_in = cons_from_to.stn_from;
                        cur_joint.esr_name_in = cons_from_to.name_from;
                        otpr_joints.Add(cur_joint);
                        cur_joint = null;
                    }
                }
                else
                {
                    // проверяем по идентификатору администрации что joint соответствует направлению
                    // если так мержим его с cur_joint
                    if (cur_joint.kod_adp == c_joint.rw_id)
                    {
                        cur_joint = MergeConsJoint2OtprJoint(c_joint, cur_joint);
                    }
                    else
                    {
                        // если нет - добавляем cur_joint в список и начинаем новый cur_joint
                        otpr_joints.Add(cur_joint);
                        cur_joint = new OTPR_JOINT_v1_2();
                        cur_joint = MergeConsJoint2OtprJoint(c_joint, cur_joint);
                    }
                }
            }
            // если последний joint на станции назначения, дополняем его станцией прибытия
            if (cur_joint != null)
            {
                // For example, a trailing entry-only joint on the destination administration gets
                // the route's final station as its exit. A trailing joint on another
                // administration is added half-filled.
                if (!cur_joint.HasOutput() && cur_joint.kod_adp == cons_from_to.rw_to)
                {
                    cur_joint.esr_out = cons_from_to.stn_to;
                    cur_joint.esr_name_out = cons_from_to.name_to;
                }
                otpr_joints.Add(cur_joint);
            }
            return otpr_joints;
        }

        /// <summary>
        /// Copies recipient identity, warrant and address details onto `otpr`. When a
        /// representative name is present it is stored on the recipient client. The recipient
        /// client is created if `ToOTPR` did not add one, so this must run after the clients are
        /// mapped to avoid a duplicate recipient entry.
        /// </summary>
        private OTPR_v1_2 ConsCargoRecipient(CONS_CARGO_RECIPIENT cargo_recipient, OTPR_v1_2 otpr)
        {
            if (cargo_recipient == null)
                return otpr;
            otpr.street = cargo_recipient.street;
            // 92 SER_PASSP (данные по таблице BILLS.Passport_Number)(A): Серия паспорта
            otpr.ser_passp = cargo_recipient.passp_ser;
            // 93 NOM_PASSP (данные по таблице BILLS.Passport_Series)(A): Номер паспорта
            otpr.nom_passp = cargo_recipient.passp_num;
            // 43 NOM_DOVER (данные по таблице BILLS.WARRANT_NUM)(A): Номер доверенности
            otpr.nom_dover = cargo_recipient.warrant_num;
            // 44 DATE_DOVER (данные по таблице BILLS.WARRANT_DATE)(A): Дата выдачи доверенности
            otpr.date_dover = cargo_recipient.warrant_date;
            // 46 HOUSE (данные по таблице BILLS.HOUSE_NUMBER)(A): Дом
            otpr.house = cargo_recipient.house;
            // 47 CITY (данные по таблице BILLS.LOCALITY)(A): Город
            otpr.city = cargo_recipient.city;
            // 48 APARTAM (данные по таблице BILLS.RECEIVED_BY_FLAT)(A): Квартира
            otpr.apartam = cargo_recipient.apartment;
            // 145 DELIV_NOTE (данные по таблице BILLS.Delivery_note)(A): Дополнительные сведения о выдаче груза
            otpr.deliv_note = cargo_recipient.deliv_note;
            // 50 REPRESENTATIVE_PIB (данные по таблице BILLS.RECAIVED_BY_PERSON)(A): Представитель получателя груза
            if (cargo_recipient.name != null)
            {
                // Only the first client of recipient type is updated; `GetClient` stops at the
                // first match.
                OTPR_CLIENT_v1_2 otpr_client = GetClient(otpr, OTPR_CLIENT_TYPE.RECEPIENT);
                if (otpr_client == null)
                {
                    if (otpr.CLIENTS == null)
                        otpr.CLIENTS = new List<OTPR_CLIENT_v1_2>();
                    otpr_client = new OTPR_CLIENT_v1_2();
                    otpr_client.type = ((int)OTPR_CLIENT_TYPE.RECEPIENT).ToString();
                    otpr.CLIENTS.Add(otpr_client);
                }
                otpr_client.representative_pib = cargo_recipient.name;
            }
            return otpr;
        }

        /// <summary>
        /// Returns the first client whose `type` string equals the decimal value of the given enum,
        /// or null when `CLIENTS` is null or has no match.
        /// </summary>
        private OTPR_CLIENT_v1_2 GetClient(OTPR_v1_2 otpr, OTPR_CLIENT_TYPE type)
        {
            if (otpr.CLIENTS == null)
                return null;
            foreach (OTPR_CLIENT_v1_2 cl in otpr.CLIENTS)
            {
                if (cl.type == ((int)type).ToString())
                    return cl;
            }
            return null;
        }

        /// <summary>
        /// Copies the CIM data field by field, including agent codes, place details, payment and
        /// INCOTERMS fields. It returns null when `IsEmpty` reports nothing filled, so a present
        /// but blank source does not produce an empty section.
        /// </summary>
        private OTPR_CIM_INFO_v1_2 ConsCimInfo2Otpr(CONS_CIM_INFO cons_cim_info)
        {
            if (cons_cim_info == null)
                return null;

            var otpr_cim = new OTPR_CIM_INFO_v1_2();
            otpr_cim.arr_agent_code_1 = cons_cim_info.arr_agent_code_1;
            otpr_cim.arr_agent_code_2 = cons_cim_info.arr_agent_code_2;
            otpr_cim.arr_agent_code_3 = cons_cim_info.arr_agent_code_3;
            otpr_cim.arr_agent_code_4 = cons_cim_info.arr_agent_code_4;

            // 186 EXTRA_STN (BILLS.EXTRA_STN)(A): Код станции грузоотправителя
            otpr_cim.custom_stn_code = cons_cim_info.custom_stn_code;
            // 187 EXTRA_NAME (BILLS.EXTRA_NAME)(A): Наименование станции грузоотправителя по-русски
            otpr_cim.custom_stn_name = cons_cim_info.custom_stn_name;
            // 188 EXTRA_NAME_DE (BILLS.EXTRA_NAME_DE)(A): Наименование станции грузоотправителя по-немецки
            otpr_cim.custom_stn_name_de = cons_cim_info.custom_stn_name_de;

            // 108 CUV (BILLS.UEV)(A): Условия признания КУВ в качестве тары
            otpr_cim.cuv = cons_cim_info.cuv;

            // The four departure agent codes are copied in the same slot order as the arrival
            // agent codes above.
            otpr_cim.dep_agent_code_1 = cons_cim_info.dep_agent_code_1;
            otpr_cim.dep_agent_code_2 = cons_cim_info.dep_agent_code_2;
            otpr_cim.dep_agent_code_3 = cons_cim_info.dep_agent_code_3;
            otpr_cim.dep_agent_code_4 = cons_cim_info.dep_agent_code_4;
            otpr_cim.extraordinarily = cons_cim_info.extraordinarily;
            otpr_cim.fr_fracht_max = cons_cim_info.fr_fracht_max;
            otpr_cim.fr_fracht_sum = cons_cim_info.fr_fracht_sum;
            otpr_cim.incoterms_code = cons_cim_info.incoterms_code;
            otpr_cim.incoterms_station = cons_cim_info.incoterms_station;
            otpr_cim.interest_currency = cons_cim_info.interest_currency;
            otpr_cim.interest_value = cons_cim_info.interest_value;
            otpr_cim.nonexpert_system = cons_cim_info.nonexpert_system;
            otpr_cim.others_agents = cons_cim_info.others_agents;
            otpr_cim.payment = cons_cim_info.payment;
            otpr_cim.payment_bill_date = cons_cim_info.payment_bill_date;
            otpr_cim.payment_bill_num = cons_cim_info.payment_bill_num;
            otpr_cim.payment_currency = cons_cim_info.payment_currency;
            otpr_cim.place_date_from = cons_cim_info.place_date_from;
            otpr_cim.place_from = cons_cim_info.place_from;
            otpr_cim.place_name_from = cons_cim_info.place_name_from;
            otpr_cim.place_name_from_de = cons_cim_info.place_name_from_de;
            otpr_cim.place_name_to = cons_cim_info.place_name_to;
            otpr_cim.place_rw_from = cons_cim_info.place_rw_from;
            otpr_cim.place_to = cons_cim_info.place_to;
            otpr_cim.place_transhipment_name = cons_cim_info.place_transhipment_name;
            otpr_cim.place_transhipment_name_de = cons_cim_info.place_transhipment_name_de;
            otpr_cim.place_transhipment_rw = cons_cim_info.place_transhipment_rw;
            otpr_cim.place_transhipment_stn = cons_cim_info.place_transhipment_stn;
            otpr_cim.primary_agent = cons_cim_info.primary_agent;
            otpr_cim.responsible_person = cons_cim_info.responsible_person;
            otpr_cim.route_info = cons_cim_info.route_info;
            otpr_cim.sender_note = cons_cim_info.sender_note;

            if (otpr_cim.IsEmpty())
                return null;

            return otpr_cim;
        }

        /// <summary>
        /// Replaces `SHTEMPELS` with one entry per source item, mapping `cod` to `nom_sht` and
        /// `info` to `info_sht`. A null or empty source leaves any existing value in place.
        /// </summary>
        private OTPR_v1_2 ConsShtempel2Otpr(List<CONS_SHTEMPEL> cons_shtempels, OTPR_v1_2 otpr)
        {
            if (cons_shtempels == null || cons_shtempels.Count == 0)
                return otpr;

            var otpr_shtempels = new List<OTPR_SHTEMPEL_v1_2>();
            OTPR_SHTEMPEL_v1_2 otpr_shtempel;

            foreach (CONS_SHTEMPEL cons_shtempel in cons_shtempels)
            {
                otpr_shtempel = new OTPR_SHTEMPEL_v1_2();
                otpr_shtempel.nom_sht = cons_shtempel.cod;
                otpr_shtempel.info_sht = cons_shtempel.info;
                otpr_shtempels.Add(otpr_shtempel);
            }

            otpr.SHTEMPELS = otpr_shtempels;

            return otpr;
        }

        /// <summary>
        /// Takes the last name of the first cashier whose direction is "0" and stores it as
        /// `name_tov` on the shared text section, creating the section only in that case. Later
        /// cashiers with the same direction are ignored.
        /// </summary>
        private OTPR_v1_2 ConsCashier2Otpr(List<CONS_CASHIER> cashiers, OTPR_v1_2 otpr)
        {
            if (cashiers == null)
                return otpr;
            foreach (CONS_CASHIER cashier in cashiers)
            {
                if (cashier.direction == "0")
                {
                    OTPR_TEXT_v1_2 text = otpr.TEXT;
                    if (text == null)
                        text = otpr.TEXT = new OTPR_TEXT_v1_2();
                    text.name_tov = cashier.last_name;
                    break;
                }
            }
            return otpr;
        }

        /// <summary>
        /// Copies cargo info flags to `otpr` and descriptive fields to the shared text section. The
        /// null check reads `cons.CARGO_INFO` while text fields read the parameter; `ToOTPR` passes
        /// the same object. The text section is created here if missing and removed again if it
        /// ends up empty.
        /// </summary>
        private OTPR_v1_2 CargoInfo2Otpr(CONS_CARGO_INFO cargo_info, OTPR_v1_2 otpr)
        {
            if (cons.CARGO_INFO == null)
                return otpr;
            // 106 PR_VOHR (BILLS_CARGOINFO.GUARD)(B): Охрана
            otpr.pr_vohr = cons.CARGO_INFO.guard;

            // 140 FREEZE (BILLS_CARGOINFO.FREEZE)(B): Температурный режим
            otpr.freeze = cons.CARGO_INFO.freeze;

            // 141 LOADER (BILLS_CARGOINFO.LOADER)(A): Кто выполнил погрузку и маркировку
            otpr.loader = cons.CARGO_INFO.loader;

            // 142 METOD (BILLS_CARGOINFO.METHOD)(A): Метод перемещения
            otpr.metod = cons.CARGO_INFO.method;

            // 119 STRANA (CountryCode)(B): Код страны
            otpr.country_otpr = cons.CARGO_INFO.country_from;
            // 119 STRANA (CountryCode)(B): Код страны назначения
            otpr.country_nazn = cons.CARGO_INFO.country_to;

            // `TEXT` is shared with later mappers: `Cons2OtprText`, `ConsCashier2Otpr` and
            // `ConsRoute2Otpr` reuse the same object. It is created here before filling and
            // assigned to `otpr` right away.
            OTPR_TEXT_v1_2 text = otpr.TEXT;
            if (text == null)
                text = otpr.TEXT = new OTPR_TEXT_v1_2();

            // 61 Ограничение движения грузов по объему (перевод CARGOINFO)(A):  Пометки и отметки грузоотправителя
            text.sender_note = cargo_info.sender_note;
            // 89 SING (BILLS_CARGOINFO.sign)(A): Отметки размещения в соответствии с габаритом погрузки
            text.sing = cargo_info.signs;
            // 54 RW_MARK (BILLS_CARGOINFO.RW_MARK)(A): Знак ответственности железной дороги
            text.rw_mark = cargo_info.rw_mark;
            // 123 NOM_GR (BILLS_CARGOINFO.NUMS или BILLS_NOTE_IN_ACTS.NOTE В ИТОГЕ ТОЛЬКО ПЕРВЫЙ)(A): Номер по грузоотправительской маркировке
            text.nom_gr = cargo_info.nums;
            // 124 NAME_GR (BILLS_CARGOINFO.CG_INFO)(A): Дополнительные характеристики груза
            text.name_gr = cargo_info.cg_info;
            // 125 MARKS_GR (BILLS_CARGOINFO.MARKS)(A): Знаки по грузоотправительской маркировке
            text.marks_gr = cargo_info.marks;
            // 131 MOUNT_PARA (BILLS_Cargoinfo.Mount_Para)(A): Указание об использовании крепежных/брусковых средств
            text.mount_para = cargo_info.mount_para;
            // 132 MOUNT_CHAPTER (BILLS_Cargoinfo.Mount_Chapter)(A): Указание о размещении груза
            text.mount_chapter = cargo_info.mount_chapter;
            // 135 LOADER_POSITION (BILLS_CARGOINFO.Responsible_person_Job_Position_ID)(A): Лицо, ответственное за выполнение погрузочных работ - должность
            text.loader_position = cargo_info.loader_position;
            // 136 LOADER_FIO (BILLS_CARGOINFO.Responsible_person_FIO)(A): Лицо, ответственное за выполнение погрузочных работ - ФИО
            text.loader_fio = cargo_info.loader_fio;

            // Clearing an empty text section keeps `TEXT` absent. `Cons2OtprText` will create a
            // fresh one if it needs it.
            if (text.IsEmpty())
                otpr.TEXT = null;

            return otpr;
        }

        /// <summary>
        /// Fills consignment-level text fields on the shared text section. An existing section from
        /// `CargoInfo2Otpr` is reused, not replaced. `calc_reason` is copied only when `PAY_INFO`
        /// exists.
        /// </summary>
        private OTPR_v1_2 Cons2OtprText(CONSIGNMENT cons, OTPR_v1_2 otpr)
        {
            OTPR_TEXT_v1_2 text = otpr.TEXT;
            if (text == null)
                text = otpr.TEXT = new OTPR_TEXT_v1_2();

            // 56 RS_LOGICF (Raschet.calcNewPay_getPrByPayCalcRows)(B): Декларация собственника
            if (cons.PAY_INFO != null)
                text.calc_reason = cons.PAY_INFO.calc_reason;

            // 58 BRANCH (bills.branch)(B): филиал/отделение ЭК получателя (назначения)
            text.branch = cons.branch;
            // 73 DOC_GROT (bills.adddoc)(B): Документы на груз
            text.doc_grot = cons.adddoc;
            // 75 ZAYAVA (bills.statement)(B): Заявление
            text.zayava = cons.statement;
            // 85 RW_NOTE (bills.rw_note)(B): Данные от администрации при передаче груза дальше по маршруту следования
            text.rw_note = cons.rw_note;
            // 87 MARKS (bills.optional_note)(B): Отметки ст. отправления
            text.marks = cons.optional_note;
            // 106 DATE_PERMIT (bills.warrant_date)(B): Данные о выдаче разрешения
            text.date_permit = cons.warrant_date;
            // 120 NOM_DOG (bills.expimp_contract)(B): Номер договора на изготовление импортного вагона
            text.nom_dog = cons.expimp_contract;
            // 123 NOM_PERMIT (bills.warrant_num)(B): Номер разрешения
            text.nom_permit = cons.warrant_num;
            // 148 CREATE_PLASE (bills.create_place)(B): Дополнительные данные ведомости
            text.create_place = cons.create_place;
            // 149 CREATE_PLASE_DE (bills.create_place_de)(B): Дополнительные данные ведомости на немецком языке
            text.create_place_de = cons.create_place_de;
            // 151 CARRIER_FROM (bills.carrier_from)(B): Участки пути
            text.carrier_from = cons.carrier_from;
            // 152 RWC_DOC_NAME (bills.document_name)(B): Документ
            text.rwc_doc_name = cons.document_name;

            // When every text field is empty the section is dropped. `ConsCashier2Otpr` and
            // `ConsRoute2Otpr` may recreate it later.
            if (text.IsEmpty())
                otpr.TEXT = null;

            return otpr;
        }

        /// <summary>
        /// Builds one act per removed wagon. The list is created only when at least one act exists,
        /// so the result is null both for a missing wagon list and when no wagon qualifies.
        /// </summary>
        private List<OTPR_ACT_v1_2> Wagons2Acts()
        {
            if (cons.WAGONS == null)
                return null;

            List<OTPR_ACT_v1_2> otpr_acts = null;
            foreach (CONS_WAGON wagon in cons.WAGONS)
            {
                var otpr_act = Wagon2Act(wagon);
                if (otpr_act != null)
                {
                    if (otpr_acts == null)
                        otpr_acts = new List<OTPR_ACT_v1_2>();
                    otpr_acts.Add(otpr_act);
                }
            }
            return otpr_acts;

        }

        /// <summary>
        /// An act is produced only for wagons whose `is_removed` equals "1" and only if some act
        /// field is filled. Every other wagon yields null.
        /// </summary>
        private OTPR_ACT_v1_2 Wagon2Act(CONS_WAGON cons_wagon)
        {
            if (cons_wagon.is_removed != null && cons_wagon.is_removed == "1")
            {
                OTPR_ACT_v1_2 otpr_act = new OTPR_ACT_v1_2();
                // 135 VAGON_NOM (WAGONS.WAGON_NUM)(A): Номер вагона
                otpr_act.vagon_nom = cons_wagon.wagon_num;
                // 137 NOM_AKT (WAGONS.ACT_NOM)(A): Номер акта общей формы
                otpr_act.nom_akt = cons_wagon.act_num;
                // 138 DATE_AKT (WAGONS.ACT_DATE)(A): Дата акта общей формы
                otpr_act.date_akt = cons_wagon.act_date;
                // 139 ESR_AKT (WAGONS.ACT_STN)(A): ЕСР код станции составления акта общей формы
                otpr_act.esr_akt = cons_wagon.esr;
                // 143 PRICHINA_AKT (WAGONS.ACT_REASON)(A): Причина составления акта общей формы
                otpr_act.prichina_akt = cons_wagon.act_reason;
                // 203 SER_DVED (WAGONS.ACT_NOM)(A): Серия документа
                otpr_act.ser_dved = cons_wagon.ser;
                // 204 NOM_DVED (WAGONS.ACT_NOM)(A): Номер документа
                otpr_act.nom_dved = cons_wagon.num;
                // 205 DATE_DVED (WAGONS.ACT_DATE)(A): Дата опреации
                otpr_act.date_dved = cons_wagon.cut_date;
                if (otpr_act.IsEmpty())
                    return null;
                return otpr_act;
            }
            return null;
        }

        /// <summary>
        /// Converts every wagon, removed ones included, keeping their order. Removed wagons appear
        /// both here and in the acts list.
        /// </summary>
        private List<OTPR_WAGON_v1_2> Wagons2OTPRWagons()
        {
            if (cons.WAGONS == null)
                return null;

            var otpr_wagons = new List<OTPR_WAGON_v1_2>();
            OTPR_WAGON_v1_2 otpr_wagon;

            foreach (CONS_WAGON cons_wagon in cons.WAGONS)
            {
                otpr_wagon = Wagon2OTPRWagon(cons_wagon);

                otpr_wagons.Add(otpr_wagon);
            }
            return otpr_wagons;
        }

        /// <summary>
        /// Converts one wagon with its cargos, seals, reload data and wagon-level payments. The
        /// wagon kind code is translated through `RodWagonDB`; the other scalar fields are copied
        /// as-is.
        /// </summary>
        private OTPR_WAGON_v1_2 Wagon2OTPRWagon(CONS_WAGON cons_wagon)
        {
            var otpr_wagon = new OTPR_WAGON_v1_2();
            // 131 NOMER (WAGONS.WAGON_NUM)(A): Номер вагона
            otpr_wagon.nomer = cons_wagon.wagon_num;
            // 132 KOD_ADM (WAGONS.RAILWAY_BILLID)(A): Код администрации, которой принадлежит вагон
            otpr_wagon.kod_adm = cons_wagon.rw_owner;
            // 136 KOL_OS (WAGONS.AXIS)(A): Ось вагона
            otpr_wagon.kol_os = cons_wagon.axis;
            // 139 PR_SOBST (WAGONS.PROPERTY)(A): Признак собственности вагона
            otpr_wagon.pr_sobst = cons_wagon.property;
            // 140 USE (WAGONS.USE_AS)(A): Признак текущего использования вагона
            otpr_wagon.use = cons_wagon.use_as;
            // 141 KOL_CONDUCTOR (WAGONS.COND_CNT) 142 NEGAB_DO (WAGONS.SIZE_OVERAGE_TOOLS)(A): Негабаритность фактическая
            otpr_wagon.kol_conductor = cons_wagon.cond_cnt;
            otpr_wagon.negab_do = cons_wagon.size_overage_tools;

            // 143 CONDUCOR_OVERAGE (WAGONS.SIZE_OVERAGE_PS)(A): Негабаритная зона погрузки
            otpr_wagon.negab_rs = cons_wagon.size_overage_ps;

            // 146 ROD_VAG (WAGONS.WAGON_ROD)(A): Род вагона
            otpr_wagon.rod_vag = RodWagonDB.ConsRod2Otpr(cons_wagon.rod);

            // 147 ETSNG_OLD (WAGONS.CG_OLD)(A): Старые коды грузов
            otpr_wagon.etsng_old = cons_wagon.cg_old;

            // 148 GNG_OLD (WAGONS.GNG_OLD)(A): Старые коды номенклатуры погрузки
            otpr_wagon.gng_old = cons_wagon.gng_old;

            // 149 IS_REMOVED (WAGONS.IS_REMOVED)(A): Признак выбракованного вагона
            otpr_wagon.is_removed = cons_wagon.is_removed;

            // 153 PR_ZAM (WAGONS.CHANGE_WAGON)(A): Признак замены вагона
            otpr_wagon.pr_zam = cons_wagon.change;

            // 19 WEIGHT_OBAPOL (WAGONS.REMOVAL_WEIGHT)(A): Вес обаполов
            otpr_wagon.remove_weight = cons_wagon.remove_weight;
            // 19 WEIGHT_ROLIK (WAGONS.RAIL_WEIGHT)(A): Вес роликов
            otpr_wagon.roller_weight = cons_wagon.roller_weight;
            // 19 VESG_ADAPT (WAGONS.CALC_WEIGHT)(A): Вес нетто адаптированный
            otpr_wagon.calc_weight = cons_wagon.calc_weight;
            // 19 GRUZP (WAGON.CARGOS.MAX_WEIGHT)(A):  Наибольшая масса брутто
            otpr_wagon.gruzp = cons_wagon.max_weight;
            // 19 VES_TARY_ARC (WAGONS.ARCD_TARE)(A): Вес тары конверотра
            otpr_wagon.ves_tary_arc = cons_wagon.tare;
            // 155 USL_TIP (WAGONS.TANK_TYPE)(A): Код условного типа бункера
            otpr_wagon.usl_tip = cons_wagon.tank_type;

            // TOOLS

            // 19 VES_TOOLS (WAGONS.TOOL_WEIGHT)(A): Вес транспортных приспособлений
            if (cons_wagon.tool_weight != null)
            {
                // `TOOLS` is created only when a tool weight exists, so wagons without it omit the
                // section.
                otpr_wagon.TOOLS = new OTPR_TOOLS_v1_2();
                otpr_wagon.TOOLS.ves_tools = cons_wagon.tool_weight;
            }
            // `negab_v` is taken from the first cargo only; later cargos do not affect it. Cargos
            // are mapped through the shared `LoadCargo`, and the `as` cast returns the same
            // `OTPR_COLLECT_V_v1_2` instance that was passed in.
            if (cons_wagon.CARGOS != null && cons_wagon.CARGOS.Count > 0)
            {
                // 142 NEGAB_V (CARGO.SIZE_OVERGE_CARGO)(A): Негабаритность в напольнном вагоне
                otpr_wagon.negab_v = cons_wagon.CARGOS[0].size_overage_cargo;
                otpr_wagon.CARGOS = new List<OTPR_COLLECT_V_v1_2>();
                foreach (CONS_CARGO cons_cargo in cons_wagon.CARGOS)
                    otpr_wagon.CARGOS.Add(LoadCargo(cons_cargo, new OTPR_COLLECT_V_v1_2()) as OTPR_COLLECT_V_v1_2);
            }

            if (cons_wagon.SEALS != null)
            {
                // Unlike cargos, seals are checked only for null. An empty seal list still
                // produces an empty `ZPUS` list.
                otpr_wagon.ZPUS = new List<OTPR_ZPU_V_v1_2>();
                foreach (CONS_SEAL cons_seal in cons_wagon.SEALS)
                    otpr_wagon.ZPUS.Add(Zpu2OTPRZpu(cons_seal, new OTPR_ZPU_V_v1_2()) as OTPR_ZPU_V_v1_2);
            }

            // Reload data gives null when absent. Payments use the same `PaysDB` lookup as
            // consignment payments but keep only code, subcode and sum.
            otpr_wagon.PEREGR_V = ConsReload2Otpr(cons_wagon.RELOAD);
            otpr_wagon.PAYS = ConsWagonPayments2OtprWagonPays(cons_wagon.PAYMENTS);
            return otpr_wagon;
        }

        /// <summary>
        /// Converts wagon payments to OTPR wagon pays. Codes unknown to `PaysDB` are skipped, and
        /// the result is null when nothing remains. Unlike consignment payments, no GU57 lookup,
        /// mode flag or payer assignment is done.
        /// </summary>
        private List<OTPR_PAY_V_v1_2> ConsWagonPayments2OtprWagonPays(List<CONS_PAYMENT> cons_pays)
        {
            if (cons_pays == null || cons_pays.Count == 0)
                return null;
            var ret = new List<OTPR_PAY_V_v1_2>();
            foreach (CONS_PAYMENT cons_pay in cons_pays)
            {
                var otpr_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_2>(cons_pay.code, cons_pay.direction);
                if (otpr_pay == null)
                    continue;
                var otpr_pay_v = new OTPR_PAY_V_v1_2();
                otpr_pay_v.kod = otpr_pay.kod; // PAY_TARIFF_CODE.CODE
                otpr_pay_v.podkod = otpr_pay.podkod; // PAY_TARIFF_CODE.DOP_CODE + PROPERTIES.PROP_CODE
                otpr_pay_v.summa = ConsSum2OtprSum(cons_pay.sum); // PAYERS.PAY_VALUE
                ret.Add(otpr_pay_v);
            }
            if (ret.Count == 0)
                return null;
            return ret;
        }

        /// <summary>
        /// Copies the reload station, wagon number and weight. The object is created whenever
        /// reload data exists, even if all three values are null.
        /// </summary>
        private OTPR_PEREGR_v1_2 ConsReload2Otpr(CONS_RELOAD cons_reload)
        {
            if (cons_reload == null)
                return null;

            // 301 ESR_PER (RELOAD.STN) (A)
            // 302 NOM_PEREG (RELOAD.WAGON_NUM) (A)
            // 304 VESG (RELOAD.RW_WEIGHT) (A)
            var otpr_peregr = new OTPR_PEREGR_v1_2();
            otpr_peregr.esr_per = cons_reload.stn;
            otpr_peregr.nom_pereg = cons_reload.wagon_num;
            otpr_peregr.vesg = cons_reload.rw_weight;

            return otpr_peregr;
        }

        /// <summary>
        /// Fills the seal fields on an instance supplied by the caller. This lets wagon seals and
        /// container seals share one mapping while keeping their distinct subclasses.
        /// </summary>
        private OTPR_ZPU_v1_2 Zpu2OTPRZpu(CONS_SEAL cons_seal, OTPR_ZPU_v1_2 otpr_zpu)
        {
            otpr_zpu.zpu = cons_seal.zpu_id;
            otpr_zpu.esr_zpu = cons_seal.stn; // esr code
            otpr_zpu.nom_zpu = cons_seal.check_sign;
            otpr_zpu.sobst_zpu = cons_seal.owner_zpu;

            return otpr_zpu;
        }

        /// <summary>
        /// Copies cargo codes, names, danger class, insurance details, place count, packaging and
        /// weight onto a collect object supplied by the caller. Wagon and container cargos share
        /// this mapping, and the caller casts the returned object back to its own subclass.
        /// </summary>
        private OTPR_COLLECT_v1_2 LoadCargo(CONS_CARGO cons_cargo, OTPR_COLLECT_v1_2 collect)
        {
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

        /// <summary>
        /// Converts every container in order, and returns null only when `cons.CONTAINERS` is null.
        /// </summary>
        private List<OTPR_CONTAINER_v1_2> Containers2OTPRContainers()
        {
            if (cons.CONTAINERS == null)
                return null;

            var otpr_containers = new List<OTPR_CONTAINER_v1_2>();
            OTPR_CONTAINER_v1_2 otpr_container;

            foreach (CONS_CONTAINER cons_container in cons.CONTAINERS)
            {
                otpr_container = Container2OTPRContainer(cons_container);

                otpr_containers.Add(otpr_container);
            }
            return otpr_containers;
        }

        /// <summary>
        /// Converts one container with its cargos, seals and payments. `pr_sobst` combines the
        /// property and feature codes. The cargo list is created whenever `CARGOS` is non-null,
        /// even if empty.
        /// </summary>
        private OTPR_CONTAINER_v1_2 Container2OTPRContainer(CONS_CONTAINER cons_container)
        {
            var otpr_container = new OTPR_CONTAINER_v1_2();

            otpr_container.nom_cont = cons_container.cont_num; // CONTAINER.NUMBER

            otpr_container.nom_vag = cons_container.wagon_num;

            // 156 GRUZP (CONTAINERS.MAX_WEIGHT)(A):  Наибольшая масса брутто
            otpr_container.gruzp = cons_container.max_weight;
            // 158 KOD_ADM (CONTAINERS.RW_OWNER)(A): Код администрации, к которой принадлежит контейнер
            otpr_container.kod_adm = cons_container.rw_owner;
            // 159 KOD_TIPORAZMER (CONTAINERS.SIZE_TYPE_CODE)(UZ): Условно-буквенный код размера контейнера
            otpr_container.kod_tiporazmer = cons_container.size_type_code;
            // 150 PRIZN (CONTAINERS.FEATURE)(UZ): Признак занятости контейнера
            otpr_container.prizn = cons_container.feature;
            // 143 TIPORAZMER (CONTAINERS.SIZE_TYPE)(UZ): Размер контейнера
            otpr_container.tiporazmer = cons_container.size_type;
            // 19 VES_TARY_ARC (CONTAINERS.TARE)(A): Вес тары конверотра
            otpr_container.ves_tary_arc = cons_container.tare;

            otpr_container.cim_size_type = cons_container.cim_size_type;

            // 155 INFO_CONT (CONTAINERS.INFO_CONT)(A): Информация о контейнере
            otpr_container.info_cont = cons_container.info;

            //PR_SOBST (CONTAINERS.PROPERTY & CONTAINERS.FEATURE)(A): Признак собственности
            otpr_container.pr_sobst = GetOTPRContainerPrSobst(cons_container.property, cons_container.feature);

            if (cons_container.CARGOS != null)
            {
                otpr_container.CARGOS = new List<OTPR_COLLECT_K_v1_2>();
                foreach (CONS_CARGO cons_cargo in cons_container.CARGOS)
                    otpr_container.CARGOS.Add(LoadCargo(cons_cargo, new OTPR_COLLECT_K_v1_2()) as OTPR_COLLECT_K_v1_2);
            }


            if (cons_container.SEALS != null)
            {
                otpr_container.ZPUS = new List<OTPR_ZPU_K_v1_2>();
                foreach (CONS_SEAL cons_seal in cons_container.SEALS)
                    otpr_container.ZPUS.Add(Zpu2OTPRZpu(cons_seal, new OTPR_ZPU_K_v1_2()) as OTPR_ZPU_K_v1_2);
            }

            // Container payments follow the same rules as wagon payments: unknown codes are
            // skipped and an empty result becomes null.
            otpr_container.PAYS = ConsContainerPayments2OtprContainerPays(cons_container.PAYMENTS);

            return otpr_container;
        }

        /// <summary>
        /// Converts container payments in the same way as `ConsWagonPayments2OtprWagonPays`,
        /// producing the container-specific pay type.
        /// </summary>
        private List<OTPR_PAY_K_v1_2> ConsContainerPayments2OtprContainerPays(List<CONS_PAYMENT> cons_pays)
        {
            if (cons_pays == null || cons_pays.Count == 0)
                return null;
            var ret = new List<OTPR_PAY_K_v1_2>();
            foreach (CONS_PAYMENT cons_pay in cons_pays)
            {
                var otpr_pay = PaysDB.ConsPayKod2OtprPay<OTPR_PAY_v1_2>(cons_pay.code, cons_pay.direction);
                if (otpr_pay == null)
                    continue;
                var otpr_pay_cont = new OTPR_PAY_K_v1_2();
                otpr_pay_cont.kod = otpr_pay.kod; // PAY_TARIFF_CODE.CODE
                otpr_pay_cont.podkod = otpr_pay.podkod; // PAY_TARIFF_CODE.DOP_CODE + PROPERTIES.PROP_CODE
                otpr_pay_cont.summa = ConsSum2OtprSum(cons_pay.sum); // PAYERS.PAY_VALUE
                ret.Add(otpr_pay_cont);
            }

            if (ret.Count == 0)
                return null;
            return ret;
        }

        /// <summary>
        /// Derives the OTPR property flag from the container's property and feature codes through a
        /// fixed table. Property "2" gives "1". Property "1" gives "2" for feature "0" and "4" for
        /// features "1" to "3". Property "0" gives "3" and "5" for the same features. Any other
        /// combination returns the property code unchanged; for example, property "1" with feature
        /// "7" yields "1".
        /// </summary>
        private string GetOTPRContainerPrSobst(string cons_cont_property, string cons_cont_feature)
        {
            if (cons_cont_property == "2")
            {
                return "1";
            }
            else if (cons_cont_property == "1")
            {
                if (cons_cont_feature == "0")
                    return "2";
                else if (cons_cont_feature == "1" ||
                         cons_cont_feature == "2" ||
                         cons_cont_feature == "3")
                    return "4";
            }
            else if (cons_cont_property == "0")
            {
                if (cons_cont_feature == "0")
                    return "3";
                else if (cons_cont_feature == "1" ||
                         cons_cont_feature == "2" ||
                         cons_cont_feature == "3")
                    return "5";
            }
            return cons_cont_property;
        }

        /// <summary>
        /// Translates a consignment speed code into the OTPR code: "1" and "2" are swapped and "3"
        /// is kept. Any other non-null value becomes "2", and null stays null.
        /// </summary>
        private string Speed2OTPRSpeed(string cons_speed)
        {
            if (cons_speed == null)
                return null;
            switch (cons_speed)
            {
                case "1": return "2";
                case "2": return "1";
                case "3": return "3";
            }
            return "2";
        }

        /// <summary>
        /// The inverse of `Speed2OTPRSpeed`: "2" and "1" are swapped back and "3" is kept, so "1"
        /// becomes "2" and returns to "1". Unknown non-null codes become "1", and null stays null.
        /// </summary>
        internal static string OTPRSpeed2ConsingnmentSpeed(string otpr_speed)
        {
            if (otpr_speed == null)
                return null;
            switch (otpr_speed)
            {
                case "2": return "1";
                case "1": return "2";
                case "3": return "3";
            }
            return "1";
        }

        /// <summary>
        /// Splits a comma-separated schema string and appends one schema entry per piece, flagged
        /// manual or automatic, to the given list. The list is created if needed. A null string
        /// leaves the list untouched; an empty string still adds one entry with an empty
        /// `carry_sch`. For example, "11000,10100" adds two entries.
        /// </summary>
        private List<OTPR_SCHEMA_v1_2> GetOTPRSchema(string cons_schema_str, bool is_manual, List<OTPR_SCHEMA_v1_2> otpr_schemas)
        {
            if (cons_schema_str == null)
                return otpr_schemas;
            if (otpr_schemas == null)
                otpr_schemas = new List<OTPR_SCHEMA_v1_2>();

            string[] cons_schemas = cons_schema_str.Split(',');
            foreach (string str_schema in cons_schemas)
            {
                var otpr_schema = new OTPR_SCHEMA_v1_2();
                otpr_schema.carry_sch = str_schema;
                otpr_schema.pr_sch = (is_manual ? ((int)OTPR_SCHEMA_v1_2.KIND_PR_SHC.MANUAL).ToString() : ((int)OTPR_SCHEMA_v1_2.KIND_PR_SHC.AUMOMATIC).ToString());
                otpr_schemas.Add(otpr_schema);
            }

            if (otpr_schemas.Count > 0)
                return otpr_schemas;
            return null;
        }

        // so far used only from Cons2OTPR functions
        internal OTPR_CLIENT_v1_2 ToOtprClient_v1_2(CONS_CLIENT cons_client)
        {
            // Copies common contact, bank and registration fields. The client `type` is then set
            // from the runtime class of the argument, and classes other than sender or recipient
            // leave `type` unset.
            var otpr_client = new OTPR_CLIENT_v1_2();

            otpr_client.kod = cons_client.code;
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
            otpr_client.city = cons_client.city;
            otpr_client.okpo = cons_client.edrpou;

            // Senders also carry the contact person's full name as `representative_pib`.
            // Recipients get only localized names here, and their representative is added later by
            // `ConsCargoRecipient`.
            if (cons_client is CONS_SENDER)
            {
                otpr_client.type = ((int)OTPR_CLIENT_TYPE.SENDER).ToString();
                var cons_sender = (CONS_SENDER)cons_client;
                otpr_client.representative_pib = cons_sender.fio;
                otpr_client.CLIENT_LOC = ToOtprClientLoc_v1_2(cons_sender.LOC);
            }
            else if (cons_client is CONS_RECIPIENT)
            {
                otpr_client.type = ((int)OTPR_CLIENT_TYPE.RECEPIENT).ToString();
                var cons_sender = (CONS_RECIPIENT)cons_client;
                otpr_client.CLIENT_LOC = ToOtprClientLoc_v1_2(cons_sender.LOC);
            }
            return otpr_client;
        }

        /// <summary>
        /// Copies each localized name and address with its language. A null or empty list gives
        /// null.
        /// </summary>
        private List<OTPR_CLIENT_LOC_v1_2> ToOtprClientLoc_v1_2(List<CONS_CLIENT_LOC> cons_locs)
        {
            if (cons_locs == null || cons_locs.Count == 0)
                return null;

            var ret = new List<OTPR_CLIENT_LOC_v1_2>();

            foreach (CONS_CLIENT_LOC cons_loc in cons_locs)
            {
                var otpr_loc = new OTPR_CLIENT_LOC_v1_2();
                otpr_loc.lang = cons_loc.lang;
                otpr_loc.adress = cons_loc.adress;
                otpr_loc.name = cons_loc.name;
                ret.Add(otpr_loc);
            }
            return ret;
        }

        /// <summary>
        /// Converts one payer with its administration, code, subcode and name. Localized entries
        /// are copied only when present. `type` takes the consignment direction string unchanged,
        /// and `FindOtprPayer` later matches it against the numeric `OTPR_PL_v1_2.TYPE` values.
        /// </summary>
        private OTPR_PL_v1_2 ToOTPRPayer(CONS_PAYER cons_payer)
        {
            var otpr_payer = new OTPR_PL_v1_2();
            otpr_payer.kod_adm = cons_payer.rw_id;
            otpr_payer.kod_plat = cons_payer.code;
            otpr_payer.podkod_exp = cons_payer.subcode;
            otpr_payer.name_plat = cons_payer.name;
            otpr_payer.type = cons_payer.direction;
            if (cons_payer.LOCALIZATION!=null && cons_payer.LOCALIZATION.Count > 0)
            {
                otpr_payer.LOCALIZATION = new List<OTPR_PL_LOC_v1_2>();
                foreach (CONS_PAYER_LOC cons_loc in cons_payer.LOCALIZATION)
                {
                    var otpr_loc = new OTPR_PL_LOC_v1_2();
                    otpr_loc.lang = cons_loc.lang;
                    otpr_loc.name = cons_loc.name;
                    otpr_loc.adress = cons_loc.adress;
                    otpr_payer.LOCALIZATION.Add(otpr_loc);
                }
            }
            return otpr_payer;
        }
    }
}
