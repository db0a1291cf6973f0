using System;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Persistency;
using System.Xml.Serialization;

namespace LordaLia.WebOffice.Dom.Core
{
  /// <summary>
  /// <para>Представляет документ приложения веб-офиса как совокупность атрибутов
  /// ConsignmentDocument.</para>
  /// </summary>
  public class PartialConsignmentDocument : IVersioned
  {
    /// <summary>
    /// Идентификатор документа (OID).
    /// <para>Если вы не уверены в том, какие значения задавать,
    /// используйте Guid.ToString()</para>
    /// </summary>
    public string OID
    {
      get; set;
    }

    /// <summary>
    /// Имя документа
    /// <para>Это имя является состоянием документа.</para>
    /// <para>Обозначения состояний документа:
    /// Draft - Готовый
    /// Registered - Зарегистрированный
    /// Accepted - Принятый
    /// Delivered - Доставленный
    /// Sending - Отправленный
    /// Canceled - Отмененный
    /// Deleted - Удаленный
    /// Uncredited - Неподтвержденный
    /// Reclaiming - Ожидание подтверждения отмены перевозки накладной
    /// recReclaiming - Ожидание подтверждения отмены перевозки накладной получателем
    /// recSending  - Отправка получателю
    /// recDraft - Получено получателем
    /// recRecieved - Получено получателем
    /// </para>
    /// </summary>
    [XmlElement("State")]
    public string StateName { get; set; }

    /// <summary>
    /// Дата последнего изменения состояния документа
    /// </summary>
    public string StateDate { get; set; }

    /// <summary>
    /// Направление документа
    /// </summary>
    public Treatment? Treatment { get; set; }

    /// <summary>
    /// Режим подписи документа
    /// </summary>
    public string SignMode { get; set; }

    /// <summary>
    /// Содержимое документа
    /// </summary>
    public PartialConsignment Content
    {
      get; set;
    }

    /// <summary>
    /// Результат проверки документа
    /// </summary>
    public ValidationResult ValidationResult
    {
      get; set;
    }


    /// <summary>
    /// XmlSerializer needs a public parameterless constructor to build instances, so keep this one.
    /// </summary>
    public PartialConsignmentDocument() { }

    /// <summary>
    /// Создает облегченный документ с основными параметрами.
    /// </summary>
    /// <param name="fullConsignmentDocument"></param>
    public PartialConsignmentDocument(ConsignmentDocument fullConsignmentDocument)
    {
      // PartialConsignment accepts a null source, but here a null document is rejected.
      if (fullConsignmentDocument == null) {
        throw new ArgumentNullException("fullConsignmentDocument");
      }
      OID = fullConsignmentDocument.OID;
      SignMode = fullConsignmentDocument.SignMode;
      // Content is narrowed into a new PartialConsignment. A null full content gives one with all
      // defaults.
      Content = new PartialConsignment(fullConsignmentDocument.Content);
      StateName = fullConsignmentDocument.StateName;
      StateDate = fullConsignmentDocument.StateDate;
      ValidationResult = fullConsignmentDocument.ValidationResult;
      // The revision is copied so the light document carries the same version as its source.
      Revision = fullConsignmentDocument.Revision;
      Treatment = fullConsignmentDocument.Treatment;
    }

    /// <summary>
    /// Ревизия документа.
    /// </summary>
    public int Revision { get; set; }

    
  }
}
