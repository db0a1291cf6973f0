using System.Collections.Generic;
using LordaLia.CryptoLib2.Alrero.Canonicals2;


namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
	/// <summary>
	/// Classe per ordinare gli OTPR_ROUTE
	/// </summary>
	class SorterRoute_v1_11 : IComparer<OTPR_ROUTE_v1_11>
	{
		/// <summary>
		/// Confronto tra due OTPR_ROUTE
		/// </summary>
		public int Compare(OTPR_ROUTE_v1_11 left, OTPR_ROUTE_v1_11 right)
		{
			// Indices compare as culture-sensitive text, so "10" sorts before "2"; a null index
			// sorts first.
			return string.Compare(left.index, right.index);
		}
	}
}
