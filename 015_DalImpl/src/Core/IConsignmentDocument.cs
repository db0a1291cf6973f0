using System;
using System.Runtime.Serialization;
using System.Xml;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Core.States;
using LordaLia.WebOffice.Dom.Persistency;

namespace LordaLia.WebOffice.Dom.Core {
	/// <summary>
	/// Selection order.
	/// </summary>
	public enum DocumentOrder {
		/// <summary>
		/// No sorting specified.
		/// </summary>
		Unsorted = 0,
		/// <summary>
		/// Order by date descending.
		/// </summary>
		ByDateDescending = 7,
		/// <summary>
		/// Earliest documents first.
		/// </summary>
		ByDate = 1,
		/// <summary>
		/// Order by route, then by cargo type.
		/// </summary>
		ByRoute = 2,
		/// <summary>
		/// Order by document state.
		/// </summary>
		ByState = 3,
		/// <summary>
		/// Order by date of cargo accept.
		/// </summary>
		ByCargoAcceptDate = 4,
		/// <summary>
		/// Order by document number. Not implemented in Access.
		/// </summary>
		ByDocumentNumber = 5,
		/// <summary>
		/// Order by database object ID.
		/// </summary>
		ByOID = 6,
		/// <summary>
		/// Order by version number ascending.
		/// </summary>
		ByRevision = 8
	}
	/// <summary>
	/// Заполнение поля "Документ сопровождает до/от станции".
	/// </summary>
	public enum Treatment {
		/// <summary>
		/// Sender is sending this document.
		/// </summary>
		Departure = 0,
		/// <summary>
		/// Sender is receiving this document.
		/// </summary>
		Arrival = 1
	}
	/// <summary>
	/// Represents a bit mask to search all documents by the specified document properties.
	/// </summary>
	[Flags]
	public enum DocumentSearchMode {
		/// <summary>
		/// Consigner.
		/// </summary>
		Sender = 0x00000001,
		/// <summary>
		/// Consignee.
		/// </summary>
		Recipient = 0x00000002,
		/// <summary>
		/// Payer.
		/// </summary>
		Payer = 0x00000004,
		/// <summary>
		/// Owner of one of the wagons.
		/// </summary>
		WagonOwner = 0x00000008,
		/// <summary>
		/// One of the wagon operators.
		/// </summary>
		WagonOperator = 0x00000010,
		/// <summary>
		/// Renter of one of the wagons.
		/// </summary>
		WagonRenter = 0x00000020,
		/// <summary>
		/// One of the foreign carrier approvers (i.e. of foreign invoices).
		/// </summary>
		ForeignApprover = 0x00000040,
		/// <summary>
		/// One of the foreign carriers (i.e. of foreign invoices).
		/// </summary>
		ForeignCarrier = 0x00000080,
		/// <summary>
		/// One of the foreign senders (i.e. of foreign invoices).
		/// </summary>
		ForeignSender = 0x00000100,
		/// <summary>
		/// Search in all roles.
		/// </summary>
		All = ~0
	}

	/// <summary>
	/// Сопроводительный документ на бланке ГУ-12, ГУ-29, ГУ-3, ГУ-30, ГУ-26, СМГС, УДХ-6, УДУ-3.
	/// Документ содержит одну накладную и набор дополнительных документов от классов DocInfo до
	/// DocUseType.
	/// </summary>
	public interface IConsignmentDocument : IVersioned {
		/// <summary>
		/// Database identifier of the document or <code>null</code>.
		/// </summary>
		string OID { get; set; }
		/// <summary>
		/// Act type of the document.
		/// </summary>
		string SignMode { get; set; }
		/// <summary>
		/// State holder.
		/// </summary>
		ConsignmentDocumentStateBase CurrentState { get; set; }
		/// <summary>
		/// State name predefined for this separate document.
		/// </summary>
		string StateName { get; }
		/// <summary>
		/// Exposed as a string rather than a DateTime; this interface fixes no format.
		/// </summary>
		string StateDate { get; }
		/// <summary>
		/// Treatment (see <see cref="Treatment"/> enumeration).
		/// </summary>
		Treatment? Treatment { get; }
		/// <summary>
		/// The outer XML element containing all the further document data in XML format.
		/// </summary>
		Consignment Content { get; }
		/// <summary>
		/// The result of <see cref="IConsignmentDocument.Content"/> validation.
		/// </summary>
		ValidationResult ValidationResult { get; set; }
		/// <summary>
		/// Return the current revision of the XML document.
		/// </summary>
		XmlDocument Document { get; }
		/// <summary>
		/// Read-only XmlDocument kept alongside Document.
		/// </summary>
		XmlDocument DocumentEgu27 { get; }
	}
}

namespace LordaLia.WebOffice.Dom.Utils {
	/// <summary>
	/// Values are explicit, so Ascending is also the default value of a Direction field.
	/// </summary>
	[DataContract]
	public enum Direction {
		[EnumMember]
		Ascending = 0,
		[EnumMember]
		Descending = 1
	}
}
