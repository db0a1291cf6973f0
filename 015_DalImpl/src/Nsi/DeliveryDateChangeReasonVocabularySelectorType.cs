/*
 * An empty class, with no members and no serialization attributes.
 */
using System.Xml.Serialization;
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice.Dom.Nsi
{
	public class DeliveryDateChangeReasonVocabularySelectorType
	{
	}
}
