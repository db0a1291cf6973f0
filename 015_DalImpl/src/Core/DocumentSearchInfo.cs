using System;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Nsi;

namespace LordaLia.WebOffice.Dom.Core
{
  /// <summary>
  /// <para>Представляет информацию, содержащуюся в документе, по которой следует выполнять поиск в
  /// базе данных.<br/>Тег: &lt;search_info&gt;</para>
  /// </summary>
  [Serializable]
  [DataContract]
  [MemberValidationMessage("Sender.Code", "Код відправника ({0}) повинен складатись з 4 цифр.")]
  [MemberValidationMessage("Recipient.Code", "Код одержувача ({0}) повинен складатись з 4 цифр.")]
  public class DocumentSearchInfo
  {

    /// <summary>
    /// Unanchored, so Match takes the first run of 8 to 10 digits anywhere in the text. An optional
    /// '_' and any further digits form group 2. Matching is greedy: "12345678_42" gives "12345678"
    /// and "42", while "123456789012" gives "1234567890" and "12". The single static instance is
    /// shared by all objects, and Regex matching may run on several threads at once.
    /// </summary>
    private static Regex _edrpou_pattern = new Regex(@"(\d{8,10})_?(\d+)?", RegexOptions.IgnoreCase);

    #region props

    /// <summary>
    /// Мінімальний представлений у реплікуємій базі номер ревізії
    /// </summary>
    [DataMember]
    public UInt64? MinRevision { get; set; }

    /// <summary>
    /// <para>Дополнительный флаг к параметру Treatment</para>
    /// <para>Если значение параметра пустое, то сервер вернет только ЖД-накладные для
    /// текущих пользователей (трим по отправителю и перевозчику)</para>
    /// </summary>
    /// <value>Признак отображения всех документов</value>
    [DataMember]
    public Nullable<bool> ShowAll { get; set; }

    /// <summary>
    /// Имя документа
    /// </summary>
    [DataMember]
    public string DocumentName { get; set; }

    /// <summary>
    /// Направление поиска
    /// </summary>
    [DataMember]
    public Treatment? Treatment { get; set; }

    /// <summary>
    /// <para>Дата регистрации (начало)</para>
    /// <para>Диапазон поиска (от)</para>
    /// </summary>
    [DataMember]
    public string RegistrationDateStart { get; set; }

    /// <summary>
    /// <para>Дата регистрации (конец)</para>
    /// <para>Диапазон поиска (до)</para>
    /// </summary>
    [DataMember]
    public string RegistrationDateEnd { get; set; }

    /// <summary>
    /// Идентификатор документа
    /// </summary>
    [DataMember]
    public string DocOID { get; set; }

    /// <summary>
    /// 	Номер документа
    /// </summary>
    [DataMember]
    [MaxLenValidator(10)]
    [RegexValidator(@"^\d{6,8}$", TraceEventType.Warning, "Номер документа повинен містити від шести до восьми цифр.")]
    public string DocumentNumber { get; set; }

    /// <summary>
    /// Номер вагона
    /// </summary>
    [DataMember]
    [RegexValidator(@"^\d{4,12}$", TraceEventType.Warning, "Номер вагона повинен містити від чотирьох до дванадцяти цифр.")]
    [MaxLenValidator(15)]
    public string CarriageNumber { get; set; }

    /// <summary>
    /// Номер контейнера
    /// </summary>
    [DataMember]
    [RegexValidator(@"^[A-Z]{4}\d{7}$", TraceEventType.Warning, "Номер контейнера має формат AAAA0000000.")]
    [MaxLenValidator(15)]
    public string ContainerNumber { get; set; }

    /// <summary>
    /// Статус накладной
    /// </summary>
    [DataMember]
    public DocumentStateInfo DocumentStateInfo { get; set; }

    /// <summary>
    /// <para>Статус документа: Успешно отправленные / Ошибки отправки</para>
    /// <para>Документ был успешно отправлен или были ошибки при его отправке.
    /// null - любой документ, true - документ был отправлен успешно,
    /// false - при отправке документа произошли ошибки.</para>
    /// </summary>
    [DataMember]
    public Nullable<bool> SendError { get; set; }

    /// <summary>
    /// Бланк накладной
    /// </summary>
    [DataMember]
    public BlankInfo BlankInfo { get; set; }

    /// <summary>
    /// Тип нагрузки
    /// </summary>
    [DataMember]
    public LSKindInfo LSKindInfo { get; set; }

    /// <summary>
    /// Дата принятия груза: От
    /// </summary>
    [DataMember]
    public string CargoAcceptDateStart { get; set; }

    ///<summary>
    /// Дата принятия груза: До
    ///</summary>
    [DataMember]
    public string CargoAcceptDateEnd { get; set; }

    ///<summary>
    /// Дата разгрузки: От
    ///</summary>
    [DataMember]
    public string UncrediationDateStart { get; set; }

    ///<summary>
    /// Дата разгрузки: До
    ///</summary>
    [DataMember]
    public string UncrediationDateEnd { get; set; }

    ///<summary>
    /// Станция отправления
    ///</summary>
    [DataMember]
    public Station StartStation { get; set; }

    ///<summary>
    /// Станция назначения
    ///</summary>
    [DataMember]
    public Station EndStation { get; set; }

    /// <summary>
    /// Код ЕТСНГ
    /// </summary>
    [DataMember]
    public EtsngInfo EtsngInfo { get; set; }

    /// <summary>
    /// Отправитель
    /// </summary>
    [DataMember]
    public DbClientInfo Sender { get; set; }

    /// <summary>
    /// Получатель
    /// </summary>
    [DataMember]
    public DbClientInfo Recipient { get; set; }

    /// <summary>
    /// Плательщик
    /// </summary>
    [DataMember]
    public DbClientInfo Payer { get; set; }

    /// <summary>
    /// Номер плана нагрузки
    /// </summary>
    [DataMember]
    [MaxLenValidator(10)]
    [RegexValidator(@"^\d{4}$", TraceEventType.Warning, "Номер плану навантаження повинен складатися з чотирьох цифр.")]
    public string PlanNumber { get; set; }

    /// <summary>
    /// Плановая дата выгрузки: От
    /// </summary>
    [DataMember]
    public string PlanLoadDateStart { get; set; }

    /// <summary>
    /// Плановая дата выгрузки: До
    /// </summary>
    [DataMember]
    public string PlanLoadDateEnd { get; set; }


    ///<summary>
    /// Дата выдачи: От
    ///</summary>
    [DataMember]
    public string DeliverDateTimeStart { get; set; }

    ///<summary>
    /// Дата выдачи: До
    ///</summary>
    [DataMember]
    public string DeliverDateTimeEnd { get; set; }

    ///<summary>
    /// Дата переадресации: От
    ///</summary>
    [DataMember]
    public string ReaddressationDateTimeStart { get; set; }

    ///<summary>
    /// Дата переадресации: До
    ///</summary>
    [DataMember]
    public string ReaddressationDateTimeEnd { get; set; }

    ///<summary>
    /// Сортировка
    ///</summary>
    [DataMember]
    public DocumentOrder? SortOrder { get; set; }

    /// <summary>
    /// Поле «ЕДРПОУ отправителя (получателя)» в форме поиска.
    /// Содержит код ЕДРПОУ (8-10 цифр) и, через необязательный
    /// символ '_', код владельца вагона.
    /// 
    /// Для определения кода ЕДРПОУ отправителя и владельца
    /// вагона, используются свойства EdrpouCode и BusinessUnitNum.
    /// Код ЕДРПОУ владельца вагона может быть и пустым.
    /// </summary>
    [DataMember]
    public string Edrpou { get; set; }

    /// <summary>
    /// ЕДРПОУ-код отправителя, выделенный из формы поиска
    /// </summary>
    [DataMember]
    public string EdrpouCode {
      // The value is always derived from Edrpou. The backing field is cleared first, so an empty
      // or non-matching Edrpou yields null, and a value assigned through the setter is replaced on
      // the next read.
      get {
        _EdrpouCode = null;
        if (!string.IsNullOrEmpty(Edrpou)) {
          var match = _edrpou_pattern.Match(Edrpou);
          if (match.Success) {
            // Group 1 always holds 8 to 10 digits, e.g. "12345678_42" gives "12345678".
            _EdrpouCode = String.Format("{0:00000000}", match.Groups[1].Value);
          }
        }
        return _EdrpouCode;
      }
      set { _EdrpouCode = value; }
    }

    /// <summary>
    /// Holds only the result of the most recent read of EdrpouCode.
    /// </summary>
    private string _EdrpouCode;

    /// <summary>
    /// ЕДРПОУ-код владельца вагона, выделенный из формы
    /// поиска.
    /// </summary>
    [DataMember]
    public string BusinessUnitNum {
      // Derived from group 2 of the same pattern. The result is null when Edrpou is empty, does
      // not match, or has no digits after the code.
      get {
        _BusinessUnitNum = null;
        if (!string.IsNullOrEmpty(Edrpou)) {
          var match = _edrpou_pattern.Match(Edrpou);
          // Group 2 exists in every match of this pattern but is empty when nothing follows the
          // code.
          if (match.Success && match.Groups.Count > 2 && !string.IsNullOrEmpty(match.Groups[2].Value)) {
            // Pads to at least 8 characters: "12345678_42" gives "00000042". Owner codes of 8 or
            // more digits pass through unchanged.
            _BusinessUnitNum = match.Groups[2].Value.PadLeft(8, '0');
          }
        }
        return _BusinessUnitNum;
      }
      set { _BusinessUnitNum = value; }
    }
    private string _BusinessUnitNum;

    /// <summary>
    /// <para>Код ЕКК</para>
    /// </summary>
    [DataMember]
    public string EkkCode { get; set; }

    /// <summary>
    /// <para>Код Ф</para>
    /// </summary>
    [DataMember]
    public string FCode { get; set; }

    /// <summary>
    /// Режим поиска накладных.
    /// </summary>
    [DataMember]
    public DocumentSearchMode Mode { get; set; }

    /// <summary>
    /// Режим поиска накладных
    /// </summary>
    [DataMember]
    public int ModeInt {
      // Serialized alongside Mode as a plain number. The setter's cast accepts any int, including
      // values with no named DocumentSearchMode member.
      get { return ((int)Mode); }
      set { Mode = ((DocumentSearchMode)value); }
    }

    /// <summary>
    /// ФИО агента создателя/отправителя документа
    /// </summary>
    [DataMember]
    public string User { get; set; }
    #endregion
  }
}
