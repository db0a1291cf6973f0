/*
 * Collects every non-empty client_note attribute on payment elements inside reference-document
 * elements and pairs it with a path into the converted document. References and payments are
 * numbered from 1, counting only matching elements. The method returns null when no note is found.
 */
using System.Collections.Generic;

using System.Xml;

namespace LordaLia.CryptoDoc.Fdu92.Ixnotra
{
	class GetClientNotes
	{
		internal List<Note> Process(XmlDocument ixnotra_fdu92)
		{
			if(ixnotra_fdu92== null || ixnotra_fdu92.DocumentElement == null || ixnotra_fdu92.ChildNodes == null)
			{
				return null;
			}

			List<Note> notes = new List<Note>();

			int iRef = 0;
			foreach(XmlNode tag in ixnotra_fdu92.DocumentElement.ChildNodes)
			{
				XmlElement tag_record = tag as XmlElement;
				if(tag_record==null || tag_record.Name != IxnotraDocInfo.IxnotraRefDocumentTagName)
				{
					continue;
				}

				iRef++;

				int iPayment = 0;
				if (tag_record.ChildNodes != null)
				{
					foreach(XmlNode tag_payments in tag_record.ChildNodes)
					{
						XmlElement tag_payment = tag_payments as XmlElement;
						if(tag_payment==null || tag_payment.Name != IxnotraDocInfo.IxnotraPaymentTagName)
						{
							continue;
						}

						iPayment++;
						
						string client_note = tag_payment.GetAttribute("client_note");
						if(client_note.Length > 0)
						{
							// Example: the second payment of the first reference gives
							// fdu92/references/reference[1]/payments/payment[2], which lines up
							// with the order ConvertRefDocuments and ConvertPayments produce.
							string xpath = string.Format("fdu92/references/reference[{0}]/payments/payment[{1}]", iRef, iPayment);
							notes.Add(new Note(xpath, client_note));
						}
					}
				}
			}
			
			return notes.Count > 0 ? notes : null;
		}
	}
}
