/*
 * Bundles a blank family, pricing and traffic choice into one data contract; the internal
 * constructor sets all three public fields at once.
 */
using System.Runtime.Serialization;

namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
	[DataContract]
	public class BlankChooserResult
	{
		[DataMember]
		public BlankFamily Blank;

		[DataMember]
		public Pricing Price;

		[DataMember]
		public Traffic Trans;

		// Only for web services
		public BlankChooserResult()
		{ }

		internal BlankChooserResult(BlankFamily blank, Pricing price, Traffic trans)
		{
			Blank = blank;
			Price = price;
			Trans = trans;
		}
	}
}
