namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
	/// <summary>
	/// Интерфейс транспортной накладной
	/// </summary>
	public interface IOTPR
	{
		/// <summary>
		/// The caller picks the encoding of the returned XML bytes.
		/// </summary>
		byte[] Serialize(System.Text.Encoding encoding);
	}
}
