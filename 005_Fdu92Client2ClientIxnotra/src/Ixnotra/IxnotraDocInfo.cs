/*
 * Groups Ixnotra tag-name strings as static read-only fields, one per element kind, so code can
 * refer to them by name rather than by literal.
 */
namespace LordaLia.CryptoDoc.Fdu92.Ixnotra
{
	public class IxnotraDocInfo
	{
		public static readonly string IxnotraMainTagName = "FDU92";
		public static readonly string IxnotraPayerTagName = "PAYER";
		public static readonly string IxnotraRefDocumentTagName = "RECORD";
		public static readonly string IxnotraPaymentTagName = "PAYMENT";
		public static readonly string IxnotraGU57TagName = "GU57";
		public static readonly string IxnotraHstrPayerTagName = "HSTR_PL";
	}
}
