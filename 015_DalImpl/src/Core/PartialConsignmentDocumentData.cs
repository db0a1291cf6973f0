/*
 * Carries a partial consignment document as a data contract published under the name
 * PartialConsignmentDocument. One Create overload fills it from an in-memory
 * PartialConsignmentDocument. The other fills it from full document data, builds a fresh
 * PartialConsignment summary and derives the state date from the content according to the state
 * name.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Persistency;
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice.Dom.Core
{
  /// <summary>
  /// The contract name makes serialized instances appear as PartialConsignmentDocument rather than
  /// under the class name.
  /// </summary>
  [DataContract(Name = "PartialConsignmentDocument")]
  public class PartialConsignmentDocumentData
  {
    /// <summary>
    /// Состояние документа. См. <see cref="PartialConsignmentDocument.StateName"/>.
    /// </summary>
    [DataMember]
    public string StateName { get; set; }


    /// <summary>
    /// Время изменения состояния документа. См. <see cref="PartialConsignmentDocument.StateName"/>.
    /// </summary>
    [DataMember]
    public string StateDate { get; set; }


    /// <summary>
    /// Состояние подписи документа.
    /// </summary>
    [DataMember]
    public string SignatureState { get; set; }


    

    [DataMember]
    public ValidationResult ValidationResult { get; set; }


    /// <summary>
    /// Document identifier (OID).
    /// <para>If you are unsure what values to set, use Guid.ToString().</para>
    /// </summary>
    [DataMember]
    public string OID { get; set; }


    [DataMember]
    public int Revision { get; set; }

    [DataMember]
    public string SignMode { get; set; }

    /// <summary>
    /// Направление поиска
    /// </summary>
    [DataMember]
    public Treatment? Treatment { get; set; }



    [DataMember]
    public PartialConsignment Content { get; set; }

    /// <summary>
    /// Shares the document's Content object; SignatureState is not set here and stays null.
    /// </summary>
    public static PartialConsignmentDocumentData Create(PartialConsignmentDocument document)
    {
      return new PartialConsignmentDocumentData
      {
        OID = document.OID,
        Content = document.Content,
        SignMode = document.SignMode,
        StateName = document.StateName,
        StateDate = document.StateDate,
        ValidationResult = document.ValidationResult,
        Revision = document.Revision,	
        Treatment = document.Treatment
      };
    }

    /// <summary>
    /// Unlike the other overload, this one copies SignatureState and computes StateDate from the
    /// content instead of copying it.
    /// </summary>
    public static PartialConsignmentDocumentData Create(ConsignmentDocumentData full_doc)
    {
      return new PartialConsignmentDocumentData
      {
        OID = full_doc.OID,
        Content = new PartialConsignment(full_doc.Content),
        SignMode = full_doc.SignMode,
        StateName = full_doc.StateName,
        SignatureState = full_doc.SignatureState,
        StateDate = StateDateFromDocument(full_doc),
        ValidationResult = full_doc.ValidationResult,
        Revision = full_doc.Revision,
        Treatment = full_doc.Treatment
      };
    }

    /// <summary>
    /// Picks the content date that matches the state name: "AcceptedStateName" gives
    /// CargoAcceptDate, "DeliveredStateName" gives RealDeliverDateTime, and any name not listed,
    /// including the recipient-side states, falls back to CreatedDate.
    /// </summary>
    public static string StateDateFromDocument(ConsignmentDocumentData data)
    {
      switch (data.StateName)
      {
        case "DraftStateName":
          return data.Content.CreatedDate;
        case "SendingStateName":
          return data.Content.CreatedDate;
        case "RegisteredStateName":
          return data.Content.RegistrationDate;
        case "ReclaimingStateName":
          return data.Content.RegistrationDate;
        case "AcceptedStateName":
          return data.Content.CargoAcceptDate;
        case "DeliveredStateName":
          return data.Content.RealDeliverDateTime;
        case "UncreditedStateName":
          return data.Content.UncrediationDate;
        default:
          return data.Content.CreatedDate;
      }
    }

    private static string SignatureStateFromDocument(ConsignmentDocumentData full_doc)
    {
      return "Unsigned";
    }
  }
}
