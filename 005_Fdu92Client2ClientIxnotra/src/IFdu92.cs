/*
 * Status values for package stages, and the shared contract for signing and canonicalizing
 * packages.
 */
namespace LordaLia.CryptoDoc.Fdu92
{
	public enum Fdu92Status { Approving, Agreed, OneSide };

	public interface IEFdu92
	{
		byte[] GetCanonicalData();
		IEFdu92 ChangePayer(PayerInfoBase new_payer);
        byte[] GetSignature();
        void SetSignature(byte[] signature);

    }
}
