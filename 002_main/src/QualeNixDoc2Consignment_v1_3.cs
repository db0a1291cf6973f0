/*
 * Converts one OTPR_v1_3 shipment record into a new CONSIGNMENT. ConvertOtpr2Cons copies the
 * scalar fields, then passes each sub-block (route and joints, text, tariff data, clients, payers,
 * payments, statements, wagons, containers, seals, stamps, CIM data) to a private converter that
 * returns a new object or list, or null when the source is null or empty. Several steps read what
 * earlier steps wrote into the same CONSIGNMENT: route building reads trans_kind, payment
 * conversion reads PAY_INFO.pay_type, text conversion writes into CARGO_INFO, and the final
 * classification reads the finished FROM_TO list and CARGO_INFO. Money amounts are integer strings
 * that get a decimal point inserted before their last two digits. Once everything is filled, empty
 * PAY_INFO and CARGO_INFO blocks are set to null, and the transport type and mount station are
 * derived from the routes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
  /// <summary>
  /// Holds no fields: every helper works only on its arguments and on the CONSIGNMENT being built,
  /// so one instance can serve repeated calls.
  /// </summary>
  internal class QualeNixDoc2Consignment_v1_3
  {
    /// <summary>
    /// otpr must be non-null, because its fields are read without a guard. Optional blocks of the
    /// result (REDIRECT, PAYMENTS, PAY_INFO, CARGO_INFO and the lists) may be null, so callers have
    /// to check them before use.
    /// </summary>
    internal CONSIGNMENT ConvertOtpr2Cons(OTPR_v1_3 otpr)
    {
      // Later helpers either fill this instance in place or return it back, so every step below
      // works on this one object.
      CONSIGNMENT cons = new CONSIGNMENT();

      // Дата-время заполнения накладной
      if (otpr.date_otpr_real != null)
      {
        // The real dispatch time wins. The planned date_otpr is used only when date_otpr_real is
        // null, and with both null set_time stays null.
        cons.set_time = otpr.date_otpr_real;
      }
      else
      {
        cons.set_time = otpr.date_otpr;
      }

      // Дата-время начала переадресовки (Отправление на дорогу следования)
      if (otpr.PEREADR_OLD != null && otpr.PEREADR_OLD.date_pa != null)
      {
        // REDIRECT is created only here, with a single entry at index 0. Without an old redirect
        // date the list stays null.
        cons.REDIRECT = new List<CONS_REDIRECT>();
        cons.REDIRECT.Add(new CONS_REDIRECT());
        cons.REDIRECT[0].redirect_time = otpr.PEREADR_OLD.date_pa;
        cons.REDIRECT[0].ind = "0";
      }

      // Дата-время прибытия
      cons.arrival_time = otpr.date_pr;
      // Номер прибывашего поезда
      cons.arrival_book = otpr.nom_book_pr;
      // Срок доставки
      cons.delivery_time = otpr.srok_end;
      // Дата-время грузополучателю
      cons.message_time = otpr.date_grpol;
      // Срок получения платежей
      cons.credit_time = otpr.date_vid;
      // Номер грузовой накладной, сформированной при приеме груза у грузоотправителя.
      cons.num = otpr.nom_doc;
      // Series and number pairs are copied as they are, without trimming or validation.
      cons.seria = otpr.ser_doc;
      // num_old and seria_old are assigned again further down, where OTPRDP serves as the fallback
      // when nom_doc_per is null.
      cons.num_old = otpr.nom_doc_per;
      cons.seria_old = otpr.ser_doc_per;
      // Код грузовой накладной
      cons.docset_id = otpr.kod_doc;
      // Признак наличия локомотива
      cons.locom = otpr.pr_locom;
      // Код скорости
      cons.speed = Consignment2QualeNixDoc_v1_9.OTPRSpeed2ConsingnmentSpeed(otpr.speed);
      // Номер плана формирования поезда
      cons.plan_num = otpr.nom_plan;
      // Дата выполнения номера плана формирования поезда
      cons.plan_date = otpr.date_plan;
      // Код вида работы
      cons.trans_kind = otpr.rab_esr;
      // Код вида работы при выгрузке
      cons.arrival_trans_kind = otpr.rab_esr_pr;
      // Номер маршрута/группы, на которых осуществляется перевозка указанного груза
      cons.route_num = otpr.nom_marsh_grot;
      // Категория перевозки
      cons.category = DetectCategory(otpr)?.ToString("D");
      // These route-group codes are copied unchanged next to route_num, with no lookup.
      cons.kod_marsh_grot = otpr.kod_marsh_grot;
      cons.esr_rz_marsh_grot = otpr.esr_rz_marsh_grot;

      // Provozny platoj za dostavku
      if (otpr.sum_deliv != null)
      {
        // PAYMENTS is created lazily, so a record with neither sum_deliv nor osum leaves it null.
        // OtprPayments2Cons later adds more entries through cons.AddPayment.
        if (cons.PAYMENTS == null) cons.PAYMENTS = new List<CONS_PAYMENT>();
        // Div100 turns the integer string into a decimal string, so "12345" becomes "123.45". This
        // entry carries the ARRIVAL direction.
        cons.PAYMENTS.Add(new CONS_PAYMENT("556", CONS_PAYMENT.DIRECTION.ARRIVAL, Div100(otpr.sum_deliv), "980"));
      }

      // Provozny platoj za perevozku
      if (otpr.osum != null)
      {
        if (cons.PAYMENTS == null) cons.PAYMENTS = new List<CONS_PAYMENT>();
        // Same code and currency as the entry above, but with the DEPARTURE direction and osum as
        // the source. When both sums are present the list holds two entries, with the sum_deliv
        // entry first.
        cons.PAYMENTS.Add(new CONS_PAYMENT("556", CONS_PAYMENT.DIRECTION.DEPARTURE, Div100(otpr.osum), "980"));
      }

      // Старый номер документа
      if (otpr.nom_doc_per != null)
      {
        // Если произошла переадресовка в пределах одной дороги, то в поле otpr.nom_doc_per может быть записан старый номер градуз
        cons.num_old = otpr.nom_doc_per;
        cons.seria_old = otpr.ser_doc_per;
      }
      else if (otpr.OTPRDP != null)
      {
        // Reached only when nom_doc_per is null. If OTPRDP is also null, num_old stays null and
        // seria_old keeps ser_doc_per from the assignment above.
        cons.num_old = otpr.OTPRDP.nom_doc;
        cons.seria_old = otpr.OTPRDP.ser_doc;
      }

      cons.CARGO_INFO = new CONS_CARGO_INFO(); // На случай, если нету информации о погрузке, должен быть создан хотябы ПУСТОЙ CONS_CARGO_INFO, во избежании ошибки проверки контрольной суммы

      // Охрана груза
      cons.CARGO_INFO.guard = otpr.pr_vohr;
      // Перевозка требует контроля температурного режима
      cons.CARGO_INFO.freeze = otpr.freeze;
      // Код разновидности выполнения погрузочно-разгрузочных работ
      cons.CARGO_INFO.loader = otpr.loader;
      // Код признака организации погрузочно-разгрузочных работ
      cons.CARGO_INFO.method = otpr.metod;
      // Код страны отправления
      cons.CARGO_INFO.country_from = otpr.country_otpr;
      // Код страны назначения
      cons.CARGO_INFO.country_to = otpr.country_nazn;
      // Масса брутто одного места
      // Масса нетто одного места
      if (otpr.PAC != null)
      {
        // Per-place gross and net weights come from the packaging block. Without PAC they stay
        // unset, and CARGO_INFO may still end up empty and be set to null at the end.
        cons.CARGO_INFO.place_brutto = otpr.PAC.weight_place_br;
        cons.CARGO_INFO.place_netto = otpr.PAC.weight_place_net;
      }

      // Has to run after trans_kind is copied above, because trans_kind decides whether a
      // previous-route section is added. It replaces cons.FROM_TO completely and returns the same
      // instance.
      cons = OtprRoute2ConsRoute(otpr, cons);
      // Runs after CARGO_INFO exists and before its emptiness check below, so cargo fields taken
      // from the text block count toward keeping CARGO_INFO. It can also add a cashier entry.
      OtprText2Cons(otpr.TEXT, cons);

      // Блок информации об исчислении провозных платежей
      cons.PAY_INFO = Otpr2ConsPayInfo(otpr);
      // Both out fields are reset to null first. The sender and the recipient pair are then filled
      // from the matching client entries.
      ConvertClients(otpr.CLIENTS, out cons.SENDER, out cons.RECIPIENT);
      // Produces one payer per PL entry and gives null when there are none.
      cons.PAYERS = ConvertPayers(otpr.PAYERS, otpr.JOINTS);
      // Has to run after PAY_INFO is assigned, because payments flagged as manual read
      // PAY_INFO.pay_type to choose between the cash and account money types.
      cons = OtprPayments2Cons(otpr.PAYERS, cons);
      // Each list-returning helper on the following lines yields null for a null or empty source
      // list, so absent blocks stay null on the consignment.
      cons.RW_STATMENTS = OtprRWStatments2Cons(otpr.RW_STATMENTS);
      cons.SENDER_DOCS = OtprSenderDocs2Cons(otpr.SENDER_DOCS);
      cons.SENDER_STATEMENTS = OtprSenderStatments2Cons(otpr.SENDER_STATMENTS);
      // Wagons also receive ACTS, to attach removal-act data per wagon, and PAC, to fill the place
      // count of the first cargo.
      cons.WAGONS = WagonsFromOTPRWagons(otpr.WAGONS, otpr.ACTS, otpr.PAC);
      cons.CONTAINERS = ContainersFromOTPRContainers(otpr.CONTAINERS);
      cons.SPECIAL_CONDS = OtprSpecialCond2Cons(otpr.SPEC_CONDS);
      cons.COMMERCIAL_CONDITIONS = OtprCommercialCond2Cons(otpr.COMMERCIAL_CONDITIONS);
      cons.SHTEMPELS = OtprShtempels2Cons(otpr.SHTEMPELS);
      cons.CIM_INFO = OtprCimInfo2Cons(otpr.CIM_INFO);
      // Built from the top-level address, passport and warrant fields of otpr plus the recipient's
      // representative. It is null when all of them are empty.
      cons.CARGO_RECIPIENT = Otpr2CargoRecipient(otpr);

      // Если не проставлен ни один провозной платеж, то cons.PAY_INFO = null
      if (cons.PAY_INFO.IsEmpty()) cons.PAY_INFO = null;

      // Если информация о грузе пустая, то cons.CARGO_INFO = null
      if (cons.CARGO_INFO.IsEmpty()) cons.CARGO_INFO = null;

      // Определение вида перевозки через выявление станции отправления и станции назначения.
      cons.trans_type = DetectTransType(cons)?.ToString("D");
      // trans_type, set just above, and stn_mount both read the finished FROM_TO list, so both
      // must stay after route building. trans_type also reads CARGO_INFO after it may have been
      // set to null.
      cons.stn_mount = DetectStnMount(cons);

      return cons;
    }

    /// <summary>
    /// Returns the departure station code of the current-route section, or null when cons has no
    /// such section.
    /// </summary>
    private string DetectStnMount(CONSIGNMENT cons)
    {
      CONS_FROM_TO r = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
      if (r == null) return null;
      return r.stn_from;
    }

    /// <summary>
    /// Walks every payment of every payer and maps each kod/podkod pair through PaysDB; pairs
    /// without a mapping are skipped silently. A mapped payment gets its sum, currency and domain,
    /// has money_type and hand_mode adjusted, gets a GU57 record when it has a document number, and
    /// is then added. Returns the same cons it received.
    /// </summary>
    private CONSIGNMENT OtprPayments2Cons(List<OTPR_PL_v1_3> otpr_payers, CONSIGNMENT cons)
    {
      if (otpr_payers == null) return cons;
      foreach (OTPR_PL_v1_3 payer in otpr_payers)
      {
        if (payer.PAYS != null)
        {
          foreach (OTPR_PAY_v1_3 pay in payer.PAYS)
          {
            // PaysDB yields a payment carrying code, direction and hand_mode for a known code
            // pair, or null, and null drops this payment.
            CONS_PAYMENT cons_pay = PaysDB.OtprPay2ConsPay(pay.kod, pay.podkod);
            if (cons_pay != null)
            {
              // Example: summa "150" becomes "1.50", and "7" becomes "0.07".
              cons_pay.sum = OtprSum2ConsSum(pay.summa);
              cons_pay.currency = "980"; // UAH
              cons_pay.domain = "0"; // UZ
              // A non-null hand_mode from the lookup flags a payment that must be manual.
              // money_type is then CASH when PAY_INFO.pay_type equals CASH_ARRIVE or CASH_DEPART
              // and ACCOUNT otherwise, and it stays as returned when PAY_INFO is null. hand_mode
              // is afterwards set to "0" in every case.
              if (cons_pay.hand_mode != null)
              {
                // Если в справочнике указано, что плата обязательно ручная, то запись созадем в любом случае.
                if (cons.PAY_INFO != null)
                {
                  // Определяем вид оплаты как оплата платежа в ручную, проставляем либо наличка, либо безнал. Нет смысла засорять csv вид оплаты "402"
                  cons_pay.money_type = cons.PAY_INFO.pay_type == ((int)CONS_PAY_INFO.PAY_TYPE.CASH_ARRIVE).ToString("D")
                    || cons.PAY_INFO.pay_type == ((int)CONS_PAY_INFO.PAY_TYPE.CASH_DEPART).ToString("D") ?
                    ((int)CONS_PAYMENT.MONEY_TYPE.CASH).ToString("D") : ((int)CONS_PAYMENT.MONEY_TYPE.ACCOUNT).ToString("D");
                }
                cons_pay.hand_mode = "0";
              }
              // A document number forces money_type to CASH, overriding the choice above. It also
              // adds a GU57 record that copies the payment's code, direction and converted sum.
              if (pay.nom_doc != null)
              {
                cons_pay.money_type = ((int)CONS_PAYMENT.MONEY_TYPE.CASH).ToString("D");
                CONS_GU57 gu = new CONS_GU57();
                gu.code = cons_pay.code;
                gu.direction = cons_pay.direction;
                gu.num = pay.nom_doc;
                gu.series = pay.ser_doc;
                gu.sum = OtprSum2ConsSum(pay.summa);
                cons.AddGU57(gu);
              }
              // The payment is added whether or not a GU57 record was created for it.
              cons.AddPayment(cons_pay);
            }
          }
        }
      }
      return cons;
    }
    /// <summary>
    /// Public static counterpart of Div100. The only difference is that an empty string returns ""
    /// here but null there. Inserts a point before the last two characters: "5" gives "0.05", "42"
    /// gives "0.42", and null stays null.
    /// </summary>
    public static string OtprSum2ConsSum(string otpr_sum)
    {
      if (otpr_sum == null) return null;
      if (otpr_sum.Length == 0) return "";
      if (otpr_sum.Length == 1) return "0.0" + otpr_sum;
      if (otpr_sum.Length == 2) return "0." + otpr_sum;

      // Example: "100000" is split into "1000" and "00", giving "1000.00".
      string s = otpr_sum.Substring(0, otpr_sum.Length - 2) + "." + otpr_sum.Substring(otpr_sum.Length - 2, 2);
      return s;
    }
    /// <summary>
    /// Returns a non-null object even when otpr carries no tariff data. ConvertOtpr2Cons sets it to
    /// null afterwards when IsEmpty reports that nothing was filled.
    /// </summary>
    private CONS_PAY_INFO Otpr2ConsPayInfo(OTPR_v1_3 otpr)
    {
      CONS_PAY_INFO pay_info = new CONS_PAY_INFO();
      pay_info.pay_type = otpr.type_pay;
      pay_info.distance = otpr.distance_way;
      // hand_distance repeats distance_way only when pr_distance is "1"; otherwise it stays unset.
      if (otpr.pr_distance == "1") pay_info.hand_distance = otpr.distance_way;
      // Automatic and manual schema codes are joined separately from the same SCHEMA list, each as
      // a comma-separated string of the carry_sch values of that kind.
      pay_info.carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, false);
      pay_info.hand_carry_sch = OTPRSchema2ConsignmentSchema(otpr.SCHEMA, true);
      // A SCHEMA list with no manual entries makes the manual join "", which is turned into null
      // here. Only hand_carry_sch gets this treatment.
      if (pay_info.hand_carry_sch != null && pay_info.hand_carry_sch.Length == 0) pay_info.hand_carry_sch = null;
      if (otpr.TEXT != null)
      {
        pay_info.calc_reason = otpr.TEXT.calc_reason;
      }
      if (otpr.TAKS != null)
      {
        // Each entry is checked in priority order: an automatic or manual exception-tariff mode
        // wins over any coefficient on the same entry, and a type-3 coefficient feeds the hilo
        // pair rather than the plain pair. A later entry overwrites an earlier one of the same
        // kind, so the last match in TAKS wins.
        foreach (OTPR_TAKS_v1_3 otpr_taks in otpr.TAKS)
        {
          if (otpr_taks.iskl_mode == ((int)OTPR_TAKS_v1_3.ISKL_MODE.AUTOMATIC).ToString("D"))
          {
            pay_info.tariff_code = otpr_taks.iskl_tar;
          }
          else if (otpr_taks.iskl_mode == ((int)OTPR_TAKS_v1_3.ISKL_MODE.MANUAL).ToString("D"))
          {
            pay_info.hand_tariff_code = otpr_taks.iskl_tar;
          }

          else if (otpr_taks.coeff_type == ((int)OTPR_TAKS_v1_3.COEFF_TYPE.COEFF_TYPE3_UP_DOWN).ToString("D"))
          {
            // A type-3 coefficient whose mode is neither automatic nor manual sets nothing.
            if (otpr_taks.coeff_mode == ((int)OTPR_TAKS_v1_3.COEFF_MODE.AUTOMATIC).ToString("D"))
            {
              pay_info.coeff_hilo = otpr_taks.coeff_value;
            }
            else if (otpr_taks.coeff_mode == ((int)OTPR_TAKS_v1_3.COEFF_MODE.MANUAL).ToString("D"))
            {
              pay_info.hand_coeff_hilo = otpr_taks.coeff_value;
            }
          }

          else if (otpr_taks.coeff_mode == ((int)OTPR_TAKS_v1_3.COEFF_MODE.AUTOMATIC).ToString("D"))
          {
            // Reached by entries whose iskl_mode matched neither mode and whose coefficient type
            // is not type 3. They are stored by coeff_mode alone.
            pay_info.coeff = otpr_taks.coeff_value;
          }
          else if (otpr_taks.coeff_mode == ((int)OTPR_TAKS_v1_3.COEFF_MODE.MANUAL).ToString("D"))
          {
            pay_info.hand_coeff = otpr_taks.coeff_value;
          }
        }
      }

      return pay_info;
    }
    /// <summary>
    /// Copies code, param and param_de of each entry into a new list in source order. Null for a
    /// null or empty source.
    /// </summary>
    private List<CONS_COMMERCIAL_CONDITION> OtprCommercialCond2Cons(List<OTPR_COMMERCIAL_CONDITION_v1_3> otpr_conds)
    {
      if (otpr_conds == null || otpr_conds.Count == 0) return null;
      List<CONS_COMMERCIAL_CONDITION> cons_conds = new List<CONS_COMMERCIAL_CONDITION>();
      foreach (OTPR_COMMERCIAL_CONDITION_v1_3 otpr_cond in otpr_conds)
      {
        cons_conds.Add(new CONS_COMMERCIAL_CONDITION(otpr_cond.code, otpr_cond.param, otpr_cond.param_de));
      }
      return cons_conds;
    }
    /// <summary>
    /// Copies id and description of each sender document in source order. Null for a null or empty
    /// source.
    /// </summary>
    private List<CONS_SENDER_DOC> OtprSenderDocs2Cons(List<OTPR_SENDER_DOC_v1_3> otpr_sender_docs)
    {
      if (otpr_sender_docs == null || otpr_sender_docs.Count == 0) return null;
      List<CONS_SENDER_DOC> cons_sender_docs = new List<CONS_SENDER_DOC>();
      foreach (OTPR_SENDER_DOC_v1_3 otpr_sender_doc in otpr_sender_docs)
      {
        cons_sender_docs.Add(new CONS_SENDER_DOC(otpr_sender_doc.id, otpr_sender_doc.description));
      }
      return cons_sender_docs;
    }
    /// <summary>
    /// Copies code, param and param_de of each sender statement in source order. Null for a null or
    /// empty source.
    /// </summary>
    private List<CONS_SENDER_STATEMENT> OtprSenderStatments2Cons(List<OTPR_SENDER_STATMENT_v1_3> otpr_statments)
    {
      if (otpr_statments == null || otpr_statments.Count == 0) return null;
      List<CONS_SENDER_STATEMENT> cons_statments = new List<CONS_SENDER_STATEMENT>();
      foreach (OTPR_SENDER_STATMENT_v1_3 otpr_statment in otpr_statments)
      {
        cons_statments.Add(new CONS_SENDER_STATEMENT(otpr_statment.code, otpr_statment.param, otpr_statment.param_de));
      }
      return cons_statments;
    }
    /// <summary>
    /// The third constructor argument is passed as null for every condition; the metal and value
    /// names come from name_metal and name_val.
    /// </summary>
    private List<CONS_SPECIAL_COND> OtprSpecialCond2Cons(List<OTPR_SPEC_COND_v1_3> otpr_spec_conds)
    {
      if (otpr_spec_conds == null || otpr_spec_conds.Count == 0) return null;
      List<CONS_SPECIAL_COND> cons_conds = new List<CONS_SPECIAL_COND>();
      foreach (OTPR_SPEC_COND_v1_3 otpr_cond in otpr_spec_conds)
      {
        cons_conds.Add(new CONS_SPECIAL_COND(otpr_cond.code, otpr_cond.val, null, otpr_cond.name_metal, otpr_cond.name_val));
      }
      return cons_conds;
    }
    /// <summary>
    /// Copies code, param and param_de of each railway statement field by field. Null for a null or
    /// empty source.
    /// </summary>
    private List<CONS_RW_STATMENT> OtprRWStatments2Cons(List<OTPR_RW_STATMENT_v1_3> otpr_statments)
    {
      if (otpr_statments == null || otpr_statments.Count == 0) return null;
      List<CONS_RW_STATMENT> cons_statments = new List<CONS_RW_STATMENT>();
      foreach (OTPR_RW_STATMENT_v1_3 otpr_statment in otpr_statments)
      {
        CONS_RW_STATMENT cons_statment = new CONS_RW_STATMENT();
        cons_statment.code = otpr_statment.code;
        cons_statment.param = otpr_statment.param;
        cons_statment.param_de = otpr_statment.param_de;
        cons_statments.Add(cons_statment);
      }
      return cons_statments;
    }
    /// <summary>
    /// Rebuilds FROM_TO from scratch. For readdressing or add-on sending it first adds a
    /// PREVIOUS_ROUTE section, then adds a CURRENT_ROUTE section ending at the real destination.
    /// The OTPR joints are then split between the sections, and trans_plan is attached to the
    /// current one.
    /// </summary>
    private CONSIGNMENT OtprRoute2ConsRoute(OTPR_v1_3 otpr, CONSIGNMENT cons)
    {
      cons.FROM_TO = new List<CONS_FROM_TO>();
      // Передача прошлая
      CONS_FROM_TO r_previous = null;

      // trans_kind was copied from rab_esr before this call. Any other value produces only the
      // current section.
      if (cons.trans_kind == CONSIGNMENT.TRANS_KIND.READDRESSING.ToString("D") || cons.trans_kind == CONSIGNMENT.TRANS_KIND.ADDON_SENDING.ToString("D"))
      {
        r_previous = new CONS_FROM_TO();
        r_previous.ind = CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE.ToString("D");
        cons.FROM_TO.Add(r_previous);

        // The previous section starts at the real departure station. The current section below
        // starts at esr_otpr, at the joint after the old destination, or at the OTPRDP station.
        r_previous.stn_from = otpr.esr_otpr_real;
        if (otpr.TEXT != null) r_previous.name_from = otpr.TEXT.name_esr_otpr_real;
        r_previous.rw_from = otpr.admin_otpr;

        // With PEREADR_OLD the previous section ends at the old real destination. Without it, the
        // previous section ends at the same real destination as the current section.
        if (otpr.PEREADR_OLD != null)
        {
          r_previous.stn_to = otpr.PEREADR_OLD.esr_nazn_real_old;
          r_previous.name_to = otpr.PEREADR_OLD.name_nazn_real_old;
          r_previous.rw_to = otpr.PEREADR_OLD.admin_nazn_real_old;
        }
        else
        {
          r_previous.stn_to = otpr.esr_nazn_real;
          r_previous.name_to = otpr.esr_name_nazn_real;
          r_previous.rw_to = otpr.admin_nazn;
        }
      }

      // Текущая передача
      CONS_FROM_TO r_current = new CONS_FROM_TO();
      r_current.ind = CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE.ToString("D");
      // The current section is added to the list even when all its fields stay empty, so FROM_TO
      // always holds at least one entry after this.
      cons.FROM_TO.Add(r_current);

      // Если в OTPR есть DP блок (отправление от другого отправителя), то заполняем информацию из него
      if (otpr.OTPRDP != null)
      {
        // An OTPRDP block overrides the departure completely: the railway is fixed to UZ and no
        // joint lookup is done.
        r_current.stn_from = otpr.OTPRDP.esr_otpr;
        r_current.name_from = otpr.OTPRDP.esr_name_otpr;
        r_current.rw_from = CONSIGNMENT.RAILWAY.UZ.ToString("D");
      }
      else
      {
        r_current.stn_from = otpr.esr_otpr;
        if (otpr.TEXT != null) r_current.name_from = otpr.TEXT.name_esr_otpr_real;
        r_current.rw_from = otpr.admin_otpr;
        // For a redirected shipment the current section starts at the joint that follows the one
        // whose exit matches the end of the previous section.
        if (r_previous != null && otpr.JOINTS != null)
        {
          // Example: with joints A, B and C, where B's exit matches the old destination on the
          // same railway code, C is returned, so the current section starts at C's entry station
          // and railway.
          OTPR_JOINT_v1_3 joint_after = FindJointAfter(otpr.JOINTS, r_previous.stn_to, r_previous.name_to, r_previous.rw_to);
          if (joint_after != null)
          {
            r_current.name_from = joint_after.esr_name_in;
            r_current.stn_from = joint_after.esr_in;
            r_current.rw_from = joint_after.kod_adp;
          }
        }
      }
      r_current.stn_to = otpr.esr_nazn_real;
      r_current.name_to = otpr.esr_name_nazn_real;
      r_current.rw_to = otpr.admin_nazn;
      // Localized names are attached only when the section holds some data. ind was already set at
      // creation, so assigning it again here leaves it unchanged.
      if (!r_current.IsEmpty())
      {
        r_current.ind = CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE.ToString("D");
        if (otpr.FROM_TO_LOC != null)
        {
          r_current.FROM_TO_LOC = new CONS_FROM_TO_LOC();
          r_current.FROM_TO_LOC.lang = otpr.FROM_TO_LOC.lang;
          r_current.FROM_TO_LOC.name_from = otpr.FROM_TO_LOC.name_from;
          r_current.FROM_TO_LOC.name_to = otpr.FROM_TO_LOC.name_to;
        }
      }

      // Has to run after both sections are in the list, because the merge finds them by ind. It
      // returns the same list instance.
      cons.FROM_TO = MergeOtprJoints2ConsJoints(otpr.JOINTS, cons.FROM_TO);

      // trans_plan is attached only to the current section, which is located again through
      // GetRoute.
      if (otpr.trans_plan != null)
      {
        CONS_FROM_TO choice_route = cons.GetRoute(CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE);
        if (choice_route != null)
        {
          choice_route.transplan = otpr.trans_plan;
        }
      }

      return cons;
    }

    /// <summary>
    /// Returns the joint right after the first joint on railway rw whose exit matches stn_code or
    /// stn_name. Returns null when no joint matches or when the match is the last one. Codes and
    /// names use string equality, under which two nulls compare equal.
    /// </summary>
    private OTPR_JOINT_v1_3 FindJointAfter(List<OTPR_JOINT_v1_3> joints, string stn_code, string stn_name,
      string rw)
    {
      if (joints == null) return null;
      bool found = false;
      foreach (OTPR_JOINT_v1_3 joint in joints)
      {
        // This is checked before matching, so the loop returns the element after the match rather
        // than the match itself.
        if (found) return joint;
        if (joint.kod_adp == rw)
        {
          if (joint.esr_name_out == stn_name || joint.esr_out == stn_code)
          {
            found = true;
          }
        }
      }
      return null;
    }
    /// <summary>
    /// Splits the OTPR joints, in order, between the two sections. While a previous section exists,
    /// joints go to it up to and including the one leaving at its end station on its railway, and
    /// every later joint goes to the current section. Each joint contributes an ENTER record and
    /// then a LEAVE record, for whichever sides it has. Each list then loses at most one entry at
    /// its head and one at its tail when they repeat the section's own end stations.
    /// </summary>
    private List<CONS_FROM_TO> MergeOtprJoints2ConsJoints(List<OTPR_JOINT_v1_3> otpr_joints, List<CONS_FROM_TO> cons_routes)
    {
      if (otpr_joints == null) return cons_routes;
      CONS_FROM_TO current_section_route = null;
      CONS_FROM_TO previous_section_route = null;
      // If several sections share an ind, the last one in the list is the one used.
      foreach (CONS_FROM_TO route in cons_routes)
      {
        if (route.ind == CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE.ToString("D"))
        {
          current_section_route = route;
        }
        else if (route.ind == CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE.ToString("D"))
        {
          previous_section_route = route;
        }
      }
      // Joints in the CURRENT Rout
      List<CONS_JOINT> current_joints = new List<CONS_JOINT>();
      List<CONS_JOINT> previous_joints = null;
      if (previous_section_route != null)
      {
        previous_joints = new List<CONS_JOINT>();
      }
      {
        // previous_joints exists only when a previous section does. When it is null, collection
        // starts directly in the current section.
        bool current_section_active = previous_joints == null;
        foreach (OTPR_JOINT_v1_3 otpr_joint in otpr_joints)
        {
          CONS_JOINT leave = OtprJoint2ConsJoint(otpr_joint, CONS_JOINT.JOINT_DIRECTION.LEAVE);
          CONS_JOINT enter = OtprJoint2ConsJoint(otpr_joint, CONS_JOINT.JOINT_DIRECTION.ENTER);
          if (!current_section_active)
          {
            // ENTER is added before LEAVE, so a joint's entry precedes its exit in the list.
            if (enter != null) previous_joints.Add(enter);
            if (leave != null) previous_joints.Add(leave);
            // previous_section_route is non-null here. The closing joint itself stays in
            // previous_joints, and only the joints after it go to the current section.
            if (otpr_joint.kod_adp == previous_section_route.rw_to && (otpr_joint.esr_out == previous_section_route.stn_to || otpr_joint.esr_name_out == previous_section_route.name_to))
            {
              current_section_active = true;
            }
          }
          else
          {
            if (enter != null) current_joints.Add(enter);
            if (leave != null) current_joints.Add(leave);
          }
        }
        // Очистка передачи текущей
        if (current_section_route != null && current_joints.Count > 0)
        {
          // At the head only the first two entries are examined. The first one that matches the
          // section's start, or the previous section's start, is removed. Example: for [enter X,
          // leave X, enter Y] with X as the start, only enter X is removed, because the loop stops
          // after one removal.
          current_section_route.JOINTS = current_joints;
          for (int i = 0; i <= 1; i++)
          {
            if (i >= current_section_route.JOINTS.Count) break;
            CONS_JOINT j = current_section_route.JOINTS[i];
            if (IsJointEqualStn(j, current_section_route.stn_from, current_section_route.name_from, current_section_route.rw_from) || (previous_section_route != null && IsJointEqualStn(j, previous_section_route.stn_from, previous_section_route.name_from, previous_section_route.rw_from)))
            {
              current_section_route.JOINTS.RemoveAt(i);
              break;
            }
          }
          // At the tail, i runs down from Count-1 and stops once it falls below Count-2, so at
          // most the last two entries are examined. Because i stays above 0, a list left with a
          // single entry is not checked here.
          for (int i = current_section_route.JOINTS.Count - 1; i > 0; i--)
          {
            if (i < current_section_route.JOINTS.Count - 2) break;
            CONS_JOINT j = current_section_route.JOINTS[i];
            if (IsJointEqualStn(j, current_section_route.stn_to, current_section_route.name_to, current_section_route.rw_to))
            {
              current_section_route.JOINTS.RemoveAt(i);
              break;
            }
          }
          // An emptied list is replaced with null, so the section carries no empty JOINTS block.
          if (current_section_route.JOINTS.Count == 0)
          {
            current_section_route.JOINTS = null;
          }
        }
        // Очитска передачи прошлые
        if (previous_section_route != null && previous_joints != null && previous_joints.Count > 0)
        {
          // The previous section is trimmed in the same way, except that its head is compared only
          // with its own start station.
          previous_section_route.JOINTS = previous_joints;
          for (int i = 0; i <= 1; i++)
          {
            if (i >= previous_section_route.JOINTS.Count) break;
            CONS_JOINT j = previous_section_route.JOINTS[i];
            if (IsJointEqualStn(j, previous_section_route.stn_from, previous_section_route.name_from, previous_section_route.rw_from))
            {
              previous_section_route.JOINTS.RemoveAt(i);
              break;
            }
          }
          for (int i = previous_section_route.JOINTS.Count - 1; i > 0; i--)
          {
            if (i < previous_section_route.JOINTS.Count - 2) break;
            CONS_JOINT j = previous_section_route.JOINTS[i];
            if (IsJointEqualStn(j, previous_section_route.stn_to, previous_section_route.name_to, previous_section_route.rw_to))
            {
              previous_section_route.JOINTS.RemoveAt(i);
              break;
            }
          }
          if (previous_section_route.JOINTS.Count == 0)
          {
            previous_section_route.JOINTS = null;
          }
        }
      }
      return cons_routes;
    }

    /// <summary>
    /// A match needs the same railway code and then either the same station code or the same name.
    /// A null joint never matches.
    /// </summary>
    private bool IsJointEqualStn(CONS_JOINT joint, string stn_code, string stn_name, string stn_rw)
    {
      if (joint == null) return false;
      if (joint.rw_id == stn_rw)
      {
        if (joint.stn == stn_code || joint.name == stn_name)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Builds one side of a joint. ENTER uses the *_in fields and date_in, LEAVE uses the *_out
    /// fields and date_out, and both take kod_adp as the railway. Returns null when the joint lacks
    /// the requested side, and callers rely on that to skip it.
    /// </summary>
    private CONS_JOINT OtprJoint2ConsJoint(OTPR_JOINT_v1_3 otpr_joint, CONS_JOINT.JOINT_DIRECTION direction)
    {
      if (direction == CONS_JOINT.JOINT_DIRECTION.ENTER && otpr_joint.HasInput())
      {
        CONS_JOINT cons_joint = new CONS_JOINT();
        cons_joint.stn = otpr_joint.esr_in;
        cons_joint.name = otpr_joint.esr_name_in;
        cons_joint.rw_id = otpr_joint.kod_adp;
        cons_joint.direction = CONS_JOINT.JOINT_DIRECTION.ENTER.ToString("D");
        cons_joint.cross_time = otpr_joint.date_in;
        // Localization keeps only the name for this side, together with the shared lang.
        if (otpr_joint.LOCALIZATION != null)
        {
          cons_joint.LOCALIZATION = new JOINT_LOC();
          cons_joint.LOCALIZATION.lang = otpr_joint.LOCALIZATION.lang;
          cons_joint.LOCALIZATION.name = otpr_joint.LOCALIZATION.esr_name_in;
        }
        return cons_joint;
      }
      else if (direction == CONS_JOINT.JOINT_DIRECTION.LEAVE && otpr_joint.HasOutput())
      {
        CONS_JOINT cons_joint = new CONS_JOINT();
        cons_joint.stn = otpr_joint.esr_out;
        cons_joint.name = otpr_joint.esr_name_out;
        cons_joint.rw_id = otpr_joint.kod_adp;
        cons_joint.direction = CONS_JOINT.JOINT_DIRECTION.LEAVE.ToString("D");
        cons_joint.cross_time = otpr_joint.date_out;
        if (otpr_joint.LOCALIZATION != null)
        {
          cons_joint.LOCALIZATION = new JOINT_LOC();
          cons_joint.LOCALIZATION.lang = otpr_joint.LOCALIZATION.lang;
          cons_joint.LOCALIZATION.name = otpr_joint.LOCALIZATION.esr_name_out;
        }
        return cons_joint;
      }
      return null;
    }

    /// <summary>
    /// Same point insertion as OtprSum2ConsSum, but empty input yields null. Example: "7" gives
    /// "0.07", "89" gives "0.89", and "1500" gives "15.00".
    /// </summary>
    private string Div100(string value)
    {
      if (value == null || value.Length == 0) return null;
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
    /// priznak "1" overrides vid. Otherwise vid is parsed as an int and mapped to a category. The
    /// route-service codes and any unlisted code give null, which leaves cons.category null.
    /// </summary>
    private CONSIGNMENT.Category? DetectCategory(OTPR_v1_3 otpr)
    {
      if (otpr.priznak == "1")
      {
        // вывод поезда
        return CONSIGNMENT.Category.no_work_park;
      }

      if (otpr.vid != null && otpr.vid.Length > 0)
      {
        // Convert.ToInt32 throws FormatException for a non-numeric vid and OverflowException for a
        // value outside the int range. An empty vid never reaches this call.
        switch (Convert.ToInt32(otpr.vid))
        {
          case 5:
          case 7:
          case 8:
          case 9:
            // 5 - маршруты
            // 7 - вагон при обслуживании по маршруту
            // 8 - контейнер при обслуживании по маршруту
            // 9 - при обслуживании по маршруту 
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
    /// Classifies from the first FROM_TO entry, which is the previous section when one exists and
    /// the current section otherwise. The same railway at both ends gives transit outside UZ or
    /// local for the same station; otherwise the cargo countries separate export and import, each
    /// with SMGS or third-country variants, from inner. Different railways give transit, import_sng
    /// or export_sng depending on which end is UZ.
    /// </summary>
    private CONSIGNMENT.TransType? DetectTransType(CONSIGNMENT cons)
    {
      // Null when there is no section or when either railway code is missing, which leaves
      // cons.trans_type null.
      if (cons.FROM_TO == null || cons.FROM_TO.Count == 0 || cons.FROM_TO[0].rw_from == null || cons.FROM_TO[0].rw_to == null) return null;
      if (cons.FROM_TO != null && cons.FROM_TO.Count > 0)
      {
        // Отправки с точки к точке (без делени на дороги).
        CONS_FROM_TO choice_FROM_TO = cons.FROM_TO[0];
        if (choice_FROM_TO.rw_from == choice_FROM_TO.rw_to)
        {
          if (choice_FROM_TO.rw_from != CONSIGNMENT.RAILWAY.UZ.ToString("D"))
          {
            return CONSIGNMENT.TransType.transit;
          }
          // Example: rw_from and rw_to both UZ with stn_from equal to stn_to returns local before
          // any country is checked.
          if (choice_FROM_TO.stn_from == choice_FROM_TO.stn_to)
          {
            return CONSIGNMENT.TransType.local;
          }

          // CARGO_INFO is null here if it was found empty, and the result is then inner.
          if (cons.CARGO_INFO != null)
          {
            string ukr = CONSIGNMENT.COUNTRY.UKRNAINE.ToString("D");
            // Example: country_from equal to the UKRNAINE code and country_to an SMGS country
            // gives export_sng, while a non-SMGS destination gives export_3rd_countries. When both
            // countries or neither match that code, the result is inner.
            if (cons.CARGO_INFO.country_from == ukr && cons.CARGO_INFO.country_to != ukr)
            {
              if (CONSIGNMENT.IsSmgsCountry(cons.CARGO_INFO.country_to)) return CONSIGNMENT.TransType.export_sng;
              return CONSIGNMENT.TransType.export_3rd_countries;
            }
            else if (cons.CARGO_INFO.country_to == ukr && cons.CARGO_INFO.country_from != ukr)
            {
              if (CONSIGNMENT.IsSmgsCountry(cons.CARGO_INFO.country_from)) return CONSIGNMENT.TransType.import_sng;
              return CONSIGNMENT.TransType.import_3rd_countries;
            }
          }
          return CONSIGNMENT.TransType.inner;
        }
        else
        {
          // Sections that cross railways ignore the cargo countries entirely.
          if (choice_FROM_TO.rw_from != CONSIGNMENT.RAILWAY.UZ.ToString("D"))
          {
            // Отправка не с УЗ
            if (choice_FROM_TO.rw_to != CONSIGNMENT.RAILWAY.UZ.ToString("D"))
            {
              // Пока возвращаем transit, тк в АСФПД сказали что такого быть не должно и когда они это обнаружат появится механизм обработки.
              return CONSIGNMENT.TransType.transit;
            }
            // A section from another railway ending on UZ gives import_sng whatever the countries
            // are.
            return CONSIGNMENT.TransType.import_sng;
          }
          else
          {
            // Отправка с УЗ
            return CONSIGNMENT.TransType.export_sng;
          }
        }
      }
      return CONSIGNMENT.TransType.inner;
    }

    /// <summary>
    /// Joins the carry_sch values of entries whose pr_sch equals the requested kind, with commas,
    /// in list order. Null for a null or empty list, "" when nothing matches. Example: (auto,"A"),
    /// (manual,"B"), (auto,"C") give "A,C" for automatic and "B" for manual.
    /// </summary>
    private string OTPRSchema2ConsignmentSchema(List<OTPR_SCHEMA_v1_3> otpr_schemas, bool is_manual)
    {
      if (otpr_schemas == null || otpr_schemas.Count == 0) return null;
      string res = "";
      string pr = is_manual ? ((int)OTPR_SCHEMA_v1_3.KIND_PR_SHC.MANUAL).ToString("D") :
        ((int)OTPR_SCHEMA_v1_3.KIND_PR_SHC.AUMOMATIC).ToString("D");
      foreach (OTPR_SCHEMA_v1_3 sch in otpr_schemas)
      {
        if (pr != sch.pr_sch) continue;
        if (res.Length != 0) res += ",";
        res += sch.carry_sch;
      }
      return res;
    }
    /// <summary>
    /// Scans every client. A SENDER entry fills cons_sender, and a RECEPIENT entry produces two
    /// recipient records with identical data, first BY_DEPARTURE and then BY_ARRIVAL. A later entry
    /// of the same type replaces an earlier one, so the last sender and the last recipient are
    /// kept, and other types are ignored. Only the sender copies representative_pib, as fio.
    /// </summary>
    private void ConvertClients(List<OTPR_CLIENT_v1_3> otpr_clients, out CONS_SENDER cons_sender, out List<CONS_RECIPIENT> cons_recipients)
    {
      cons_sender = null;
      cons_recipients = null;
      if (otpr_clients == null) return;
      foreach (OTPR_CLIENT_v1_3 client in otpr_clients)
      {
        if (client.type == ((int)OTPR_CLIENT_TYPE.SENDER).ToString("D"))
        {
          cons_sender = new CONS_SENDER();
          cons_sender.code = client.kod;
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
          cons_sender.fio = client.representative_pib;
          cons_sender.LOC = OTPR_ClientLoc2CONS_Loc(client.CLIENT_LOC);
        }
        else if (client.type == ((int)OTPR_CLIENT_TYPE.RECEPIENT).ToString("D"))
        {
          var cons_recipient = new CONS_RECIPIENT();
          cons_recipient.direction = CONS_CLIENT.DIRECTION.BY_DEPARTURE.ToString("D");
          cons_recipient.code = client.kod;
          cons_recipient.name = client.name;
          cons_recipient.adress = client.adress;
          cons_recipient.edrpou = client.okpo;
          cons_recipient.email = client.email;
          cons_recipient.fax = client.fax;
          cons_recipient.mfo = client.mfo;
          cons_recipient.phone = client.phone;
          cons_recipient.nds_pay_code = client.nds_pay_code;
          cons_recipient.account_no = client.account;
          cons_recipient.bank = client.bank;
          cons_recipient.city = client.city;
          cons_recipient.LOC = OTPR_ClientLoc2CONS_Loc(client.CLIENT_LOC);

          // A new list is created for each recipient entry, holding the departure record followed
          // by the arrival record.
          cons_recipients = new List<CONS_RECIPIENT>();
          cons_recipients.Add(cons_recipient);

          var cons_recipient2 = new CONS_RECIPIENT();
          cons_recipient2.direction = CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D");
          cons_recipient2.code = client.kod;
          cons_recipient2.name = client.name;
          cons_recipient2.adress = client.adress;
          cons_recipient2.edrpou = client.okpo;
          cons_recipient2.email = client.email;
          cons_recipient2.fax = client.fax;
          cons_recipient2.mfo = client.mfo;
          cons_recipient2.phone = client.phone;
          cons_recipient2.nds_pay_code = client.nds_pay_code;
          cons_recipient2.account_no = client.account;
          cons_recipient2.bank = client.bank;
          cons_recipient2.city = client.city;
          cons_recipient2.LOC = OTPR_ClientLoc2CONS_Loc(client.CLIENT_LOC);
          cons_recipients.Add(cons_recipient2);
        }
      }
    }
    /// <summary>
    /// Copies lang, name and adress for each entry, and gives null for a null or empty list. Each
    /// call builds a new list, so the sender and both recipient records get separate copies.
    /// </summary>
    private List<CONS_CLIENT_LOC> OTPR_ClientLoc2CONS_Loc(List<OTPR_CLIENT_LOC_v1_3> otpr_locs)
    {
      if (otpr_locs == null || otpr_locs.Count == 0) return null;
      List<CONS_CLIENT_LOC> cons_loc = new List<CONS_CLIENT_LOC>();
      foreach (OTPR_CLIENT_LOC_v1_3 loc in otpr_locs)
      {
        CONS_CLIENT_LOC l = new CONS_CLIENT_LOC();
        l.lang = loc.lang;
        l.name = loc.name;
        l.adress = loc.adress;
        cons_loc.Add(l);
      }
      return cons_loc;
    }
    /// <summary>
    /// Produces one CONS_PAYER per PL entry, in order. direction is copied from type only for the
    /// departure, arrival and arrival-pointed-by-entering-UZ kinds. A payer of any other type is
    /// still added, with direction left unset. Returns null when no payer was produced.
    /// </summary>
    private List<CONS_PAYER> ConvertPayers(List<OTPR_PL_v1_3> otpr_payers, List<OTPR_JOINT_v1_3> otpr_joints)
    {
      if ((otpr_payers == null || otpr_payers.Count == 0) && (otpr_joints == null || otpr_joints.Count == 0)) return null;
      List<CONS_PAYER> cons_payers = new List<CONS_PAYER>();
      if (otpr_payers != null)
      {
        foreach (OTPR_PL_v1_3 otpr_payer in otpr_payers)
        {
          var cons_payer = new CONS_PAYER();
          if (otpr_payer.type == ((int)OTPR_PL_v1_3.TYPE.DEPARTURE_PAYER).ToString("D") ||
            otpr_payer.type == ((int)OTPR_PL_v1_3.TYPE.ARRIVAL_PAYER).ToString("D") ||
            otpr_payer.type == ((int)OTPR_PL_v1_3.TYPE.ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ).ToString("D"))
            cons_payer.direction = otpr_payer.type;
          cons_payer.code = otpr_payer.kod_plat;
          cons_payer.subcode = otpr_payer.podkod_exp;
          cons_payer.name = otpr_payer.name_plat;
          cons_payer.rw_id = otpr_payer.kod_adm;
          // Localizations are copied only when the list is present and non-empty; otherwise the
          // field stays unset.
          if (otpr_payer.LOCALIZATION != null && otpr_payer.LOCALIZATION.Count > 0)
          {
            cons_payer.LOCALIZATION = new List<CONS_PAYER_LOC>();
            foreach (OTPR_PL_LOC_v1_3 otpr_pl_loc in otpr_payer.LOCALIZATION)
            {
              var cons_pl_loc = new CONS_PAYER_LOC();
              cons_pl_loc.lang = otpr_pl_loc.lang;
              cons_pl_loc.adress = otpr_pl_loc.adress;
              cons_pl_loc.name = otpr_pl_loc.name;
              cons_payer.LOCALIZATION.Add(cons_pl_loc);
            }
          }
          cons_payers.Add(cons_payer);
        }
      }
      if (cons_payers.Count == 0) return null;
      return cons_payers;
    }
    private List<CONS_WAGON> WagonsFromCanonicalWagons(List<OTPR_WAGON_v1_3> otpr_wagons)
    {
      if (otpr_wagons == null || otpr_wagons.Count == 0) return null;
      List<CONS_WAGON> cons_wagons = new List<CONS_WAGON>();
      foreach (OTPR_WAGON_v1_3 otpr_wagon in otpr_wagons)
      {
        CONS_WAGON wagon = Wagon2ConsWagon(otpr_wagon);
        cons_wagons.Add(wagon);
      }
      return cons_wagons;
    }
    private CONS_WAGON Wagon2ConsWagon(OTPR_WAGON_v1_3 otpr_wagon)
    {
      CONS_WAGON wagon = new CONS_WAGON();
      wagon.wagon_num = otpr_wagon.nomer;
      wagon.rw_owner = otpr_wagon.kod_adm;
      wagon.axis = otpr_wagon.kol_os;
      wagon.property = otpr_wagon.pr_sobst;
      wagon.use_as = otpr_wagon.use;
      wagon.cond_cnt = otpr_wagon.kol_conductor;
      wagon.size_overage_tools = otpr_wagon.negab_do;
      wagon.size_overage_ps = otpr_wagon.negab_rs;
      wagon.cg_old = otpr_wagon.etsng_old;
      wagon.gng_old = otpr_wagon.gng_old;

      if (otpr_wagon.CARGOS != null && otpr_wagon.CARGOS.Count > 0)
      {
        // Загрузка груза
        wagon.CARGOS = new List<CONS_CARGO>();
        foreach (OTPR_COLLECT_V_v1_3 canonical_colect in otpr_wagon.CARGOS)
        {
          wagon.CARGOS.Add(LoadCargo(canonical_colect, otpr_wagon.negab_v));
        }
      }

      wagon.SEALS = ConvertOtprZPUS2ConsZPUS(otpr_wagon.ZPUS);

      return wagon;
    }

    /// <summary>
    /// Converts each wagon together with the first act whose vagon_nom equals the wagon number; an
    /// act without a wagon number never matches. Afterwards, if PAC exists and the first cargo of
    /// the first wagon has no place count, PAC.kol_pac fills it. Other wagons and cargos are left
    /// as they are.
    /// </summary>
    private List<CONS_WAGON> WagonsFromOTPRWagons(List<OTPR_WAGON_v1_3> otpr_wagons, List<OTPR_ACT_v1_3> otpr_acts, OTPR_PAC_v1_3 otpr_pac)
    {
      if (otpr_wagons == null || otpr_wagons.Count == 0) return null;
      List<CONS_WAGON> cons_wagons = new List<CONS_WAGON>();
      foreach (OTPR_WAGON_v1_3 otpr_wagon in otpr_wagons)
      {
        OTPR_ACT_v1_3 otpr_act = null;
        if (otpr_acts != null)
          foreach (OTPR_ACT_v1_3 act in otpr_acts)
          {
            // Если акт имеет номер вагона и этот номер вагона равен текущему вагону из отправки, то можно считать это актом на вагон
            if (act.vagon_nom != null && act.vagon_nom == otpr_wagon.nomer)
            {
              otpr_act = act;
              break;
            }
          }
        // The act is passed even when it is null; Wagon2OTPRWagon uses it only for a wagon marked
        // as removed.
        CONS_WAGON wagon = Wagon2OTPRWagon(otpr_wagon, otpr_act);
        cons_wagons.Add(wagon);
      }
      if (otpr_pac != null && cons_wagons.Count > 0)
      {
        if (cons_wagons[0].CARGOS != null && cons_wagons[0].CARGOS.Count > 0)
        {
          if (cons_wagons[0].CARGOS[0].places == null)
          {
            // Заполняем количество мест, если оно не было заполнено из данных груза.
            cons_wagons[0].CARGOS[0].places = otpr_pac.kol_pac;
          }
        }
      }
      return cons_wagons;
    }
    /// <summary>
    /// Copies the wagon's identity, weights and flags, maps rod_vag through RodWagonDB, and adds
    /// the act, cargo, seal, reload and payment blocks.
    /// </summary>
    private CONS_WAGON Wagon2OTPRWagon(OTPR_WAGON_v1_3 otpr_wagon, OTPR_ACT_v1_3 otpr_act)
    {
      CONS_WAGON wagon = new CONS_WAGON();
      wagon.wagon_num = otpr_wagon.nomer;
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

      // rod_vag goes through the RodWagonDB lookup, while the neighbouring fields are copied as
      // they are.
      wagon.rod = RodWagonDB.OtprRod2Cons(otpr_wagon.rod_vag);
      wagon.max_weight = otpr_wagon.gruzp;
      wagon.calc_weight = otpr_wagon.calc_weight;
      wagon.tare = otpr_wagon.ves_tary_arc;

      wagon.tank_type = otpr_wagon.usl_tip;
      // tool_weight is set only when both TOOLS and its ves_tools are present.
      if (otpr_wagon.TOOLS != null)
      {
        if (otpr_wagon.TOOLS.ves_tools != null)
        {
          wagon.tool_weight = otpr_wagon.TOOLS.ves_tools;
        }
      }

      // Act fields are copied only when an act was found and is_removed is exactly "1". A matching
      // act for a wagon not marked as removed is ignored.
      if (otpr_act != null && wagon.is_removed == "1")
      {
        wagon.ser = otpr_act.ser_dved;
        wagon.num = otpr_act.nom_dved;
        wagon.act_num = otpr_act.nom_akt;
        wagon.act_date = otpr_act.date_akt;
        wagon.esr = otpr_act.esr_akt;
        wagon.act_reason = otpr_act.prichina_akt;
        wagon.cut_date = otpr_act.date_dved;
      }

      if (otpr_wagon.CARGOS != null && otpr_wagon.CARGOS.Count > 0)
      {
        // Загрузка груза
        wagon.CARGOS = new List<CONS_CARGO>();
        foreach (OTPR_COLLECT_v1_3 canonical_colect in otpr_wagon.CARGOS)
        {
          // Every cargo of the wagon receives the wagon's negab_v as its oversize value.
          wagon.CARGOS.Add(LoadCargo(canonical_colect, otpr_wagon.negab_v));
        }
      }

      // ConvertOtprZPUS2ConsZPUS has one overload per seal list type, and both map each item
      // through OtprZPU2ConsZPU.
      wagon.SEALS = ConvertOtprZPUS2ConsZPUS(otpr_wagon.ZPUS);

      wagon.RELOAD = OtprReload2Cons(otpr_wagon.PEREGR_V);

      wagon.PAYMENTS = OtprWagonPays2ConsWagonPays(otpr_wagon.PAYS);

      return wagon;
    }

    /// <summary>
    /// Maps like the consignment-level payments but without any hand_mode, money_type or GU57
    /// handling. Returns null when no code pair mapped.
    /// </summary>
    private List<CONS_PAYMENT> OtprWagonPays2ConsWagonPays(List<OTPR_PAY_V_v1_3> otpr_wagon_pays)
    {
      if (otpr_wagon_pays == null || otpr_wagon_pays.Count == 0) return null;
      List<CONS_PAYMENT> cons_wagon_pays = new List<CONS_PAYMENT>();
      foreach (OTPR_PAY_V_v1_3 otpr_pay in otpr_wagon_pays)
      {
        CONS_PAYMENT cons_pay = PaysDB.OtprPay2ConsPay(otpr_pay.kod, otpr_pay.podkod);
        if (cons_pay != null)
        {
          cons_pay.sum = OtprSum2ConsSum(otpr_pay.summa);
          cons_pay.currency = "980"; // UAH
          cons_pay.domain = "0"; // UZ
          cons_wagon_pays.Add(cons_pay);
        }
      }
      if (cons_wagon_pays.Count == 0) return null;
      return cons_wagon_pays;
    }

    private CONS_RELOAD OtprReload2Cons(OTPR_PEREGR_v1_3 otpr_peregr)
    {
      // Null when the wagon has no reload block. Otherwise copies the station, the new wagon
      // number and the weight.
      if (otpr_peregr == null) return null;
      var cons_reload = new CONS_RELOAD();
      cons_reload.stn = otpr_peregr.esr_per;
      cons_reload.wagon_num = otpr_peregr.nom_pereg;
      cons_reload.rw_weight = otpr_peregr.vesg;
      return cons_reload;
    }

    /// <summary>
    /// Keeps list order. A null item yields a null seal, because OtprZPU2ConsZPU returns null for
    /// it.
    /// </summary>
    private List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<OTPR_ZPU_V_v1_3> otpr_zpu_list)
    {
      if (otpr_zpu_list == null || otpr_zpu_list.Count == 0) return null;
      List<CONS_SEAL> cons_zpu_list = new List<CONS_SEAL>();

      foreach (OTPR_ZPU_v1_3 otpr_zpu in otpr_zpu_list)
      {
        cons_zpu_list.Add(OtprZPU2ConsZPU(otpr_zpu));
      }
      return cons_zpu_list;
    }
    private List<CONS_SEAL> ConvertOtprZPUS2ConsZPUS(List<OTPR_ZPU_K_v1_3> otpr_zpu_list)
    {
      if (otpr_zpu_list == null || otpr_zpu_list.Count == 0) return null;
      List<CONS_SEAL> cons_zpu_list = new List<CONS_SEAL>();

      foreach (OTPR_ZPU_v1_3 otpr_zpu in otpr_zpu_list)
      {
        cons_zpu_list.Add(OtprZPU2ConsZPU(otpr_zpu));
      }
      return cons_zpu_list;
    }
    /// <summary>
    /// Maps the seal id, station, check sign and owner. Null input gives null.
    /// </summary>
    private CONS_SEAL OtprZPU2ConsZPU(OTPR_ZPU_v1_3 otpr_zpu)
    {
      if (otpr_zpu == null) return null;
      CONS_SEAL cons_zpu = new CONS_SEAL();
      cons_zpu.zpu_id = otpr_zpu.zpu;
      cons_zpu.stn = otpr_zpu.esr_zpu;
      cons_zpu.check_sign = otpr_zpu.nom_zpu;
      cons_zpu.owner_zpu = otpr_zpu.sobst_zpu;
      return cons_zpu;
    }

    /// <summary>
    /// One container per source entry, in order. Null for a null or empty source.
    /// </summary>
    private List<CONS_CONTAINER> ContainersFromOTPRContainers(List<OTPR_CONTAINER_v1_3> otpr_containers)
    {
      if (otpr_containers == null || otpr_containers.Count == 0) return null;
      List<CONS_CONTAINER> cons_containers = new List<CONS_CONTAINER>();
      foreach (OTPR_CONTAINER_v1_3 otpr_container in otpr_containers)
      {
        cons_containers.Add(Containter2ConsContainer(otpr_container));
      }
      return cons_containers;
    }
    private CONS_CONTAINER Containter2ConsContainer(OTPR_CONTAINER_v1_3 container)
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
        foreach (OTPR_COLLECT_v1_3 canonical_colect in container.CARGOS)
        {
          // Containers pass null as the oversize value, so their cargos carry no
          // size_overage_cargo.
          cons_container.CARGOS.Add(LoadCargo(canonical_colect, null));
        }
      }

      cons_container.SEALS = ConvertOtprZPUS2ConsZPUS(container.ZPUS);
      cons_container.PAYMENTS = OtprContainerPays2ConsContainerPays(container.PAYS);

      return cons_container;
    }

    /// <summary>
    /// Remaps ownership codes: "1" becomes "2", "2" and "4" become "1", and "3" and "5" become "0".
    /// Any other value, including null, passes through unchanged.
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
    /// Maps each code pair through PaysDB and fills the sum, currency and domain. When no pair
    /// maps, the result is an empty list, not null.
    /// </summary>
    private List<CONS_PAYMENT> OtprContainerPays2ConsContainerPays(List<OTPR_PAY_K_v1_3> otpr_cont_pays)
    {
      if (otpr_cont_pays == null || otpr_cont_pays.Count == 0) return null;
      List<CONS_PAYMENT> cons_cont_pays = new List<CONS_PAYMENT>();
      foreach (OTPR_PAY_K_v1_3 otpr_pay in otpr_cont_pays)
      {
        CONS_PAYMENT cons_pay = PaysDB.OtprPay2ConsPay(otpr_pay.kod, otpr_pay.podkod);
        if (cons_pay != null)
        {
          cons_pay.sum = OtprSum2ConsSum(otpr_pay.summa);
          cons_pay.currency = "980"; // UAH
          cons_pay.domain = "0"; // UZ
          cons_cont_pays.Add(cons_pay);
        }
      }
      return cons_cont_pays;
    }

    /// <summary>
    /// Copies the ETSNG, GNG, danger, UN number, insurance, packing and weight fields of one cargo
    /// entry. The caller supplies the oversize value, which for wagons comes from the wagon.
    /// </summary>
    private CONS_CARGO LoadCargo(OTPR_COLLECT_v1_3 collect, string negab_v)
    {
      CONS_CARGO cargo = new CONS_CARGO();
      cargo.size_overage_cargo = negab_v;
      cargo.cg_id = collect.kod_etsng;
      cargo.cg_name = collect.name_etsng;
      cargo.gng_id = collect.kod_gng;
      cargo.gng_name = collect.name_gng;
      cargo.dang_cls = collect.danger;
      cargo.dang_subcls = collect.p_danger;
      cargo.un_code = collect.nom_oon;
      cargo.crash_card = collect.nom_card;
      cargo.insur_cont = collect.nom_polis;
      cargo.insur_date = collect.date_strah_dog;
      cargo.insur_code = collect.strah_komp;
      cargo.insur_name = collect.name_komp;
      cargo.nhm_id = collect.nhm_id;
      // places may be null here, and that lets WagonsFromOTPRWagons fill the first cargo from PAC.
      cargo.places = collect.kol_pac;
      cargo.pack_id = collect.pac;
      cargo.send_weight = collect.vesg;

      return cargo;
    }
    /// <summary>
    /// Copies the number and info of each stamp in order. Null for a null or empty source.
    /// </summary>
    private List<CONS_SHTEMPEL> OtprShtempels2Cons(List<OTPR_SHTEMPEL_v1_3> otpr_shtempels)
    {
      if (otpr_shtempels == null || otpr_shtempels.Count == 0) return null;
      List<CONS_SHTEMPEL> cons_shtempels = new List<CONS_SHTEMPEL>();
      foreach (OTPR_SHTEMPEL_v1_3 otpr_shtempel in otpr_shtempels)
      {
        CONS_SHTEMPEL cons_shtempel = new CONS_SHTEMPEL();
        cons_shtempel.cod = otpr_shtempel.nom_sht;
        cons_shtempel.info = otpr_shtempel.info_sht;
        cons_shtempels.Add(cons_shtempel);
      }
      return cons_shtempels;
    }

    /// <summary>
    /// With no text block nothing is changed. Otherwise it fills consignment notes, warrant and
    /// contract fields, writes cargo markings and loader data into CARGO_INFO, and records the
    /// carrier name.
    /// </summary>
    private void OtprText2Cons(OTPR_TEXT_v1_3 otpr_text, CONSIGNMENT cons)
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
      // CARGO_INFO is created when absent so the text fields have a target; the caller checks it
      // for emptiness afterwards.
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

      // Возчик
      if (otpr_text.name_tov != null)
      {
        // The carrier name becomes the last_name of the cashier with direction "0". An existing
        // cashier is reused; otherwise one is created, along with the CASHIERS list on first use.
        CONS_CASHIER cashier = cons.GetCashier("0");
        if (cashier == null)
        {
          cashier = new CONS_CASHIER();
          if (cons.CASHIERS == null) cons.CASHIERS = new List<CONS_CASHIER>();
          cons.CASHIERS.Add(cashier);
        }
        cashier.direction = "0";
        cashier.last_name = otpr_text.name_tov;
      }
    }
    private CONS_CARGO_RECIPIENT Otpr2CargoRecipient(OTPR_v1_3 otpr)
    {
      CONS_CARGO_RECIPIENT t = new CONS_CARGO_RECIPIENT();
      t.city = otpr.city;
      t.house = otpr.house;
      t.street = otpr.street;
      t.apartment = otpr.apartam;
      t.passp_ser = otpr.ser_passp;
      t.passp_num = otpr.nom_passp;
      t.warrant_num = otpr.nom_dover;
      t.warrant_date = otpr.date_dover;
      t.deliv_note = otpr.deliv_note;
      // Only the first client of RECEPIENT type is consulted for the representative's name.
      OTPR_CLIENT_v1_3 otprt_dov = GetClient(otpr, OTPR_CLIENT_TYPE.RECEPIENT);
      if (otprt_dov != null)
      {
        t.name = otprt_dov.representative_pib;
      }
      if (t.IsEmpty())
        return null;
      return t;
    }
    /// <summary>
    /// Returns the first client whose type string equals the enum's numeric value, or null when
    /// CLIENTS is null or nothing matches.
    /// </summary>
    private OTPR_CLIENT_v1_3 GetClient(OTPR_v1_3 otpr, OTPR_CLIENT_TYPE type)
    {
      if (otpr.CLIENTS == null) return null;
      foreach (OTPR_CLIENT_v1_3 clients in otpr.CLIENTS)
      {
        if (clients.type == ((int)type).ToString("D"))
        {
          return clients;
        }
      }
      return null;
    }
    /// <summary>
    /// Null when the block is absent or reports itself empty. Otherwise every field is copied one
    /// to one under the same name.
    /// </summary>
    private CONS_CIM_INFO OtprCimInfo2Cons(OTPR_CIM_INFO_v1_3 otpr_cim_info)
    {
      if (otpr_cim_info == null || otpr_cim_info.IsEmpty()) return null;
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
  }
}
