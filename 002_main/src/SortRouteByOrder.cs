using System;
using System.Collections.Generic;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    /// <summary>
    /// Orders the routes of a consignment by their number (npp)
    /// </summary>
    class SortRouteByOrder : IComparer<CONS_FROM_TO>
    {
        public int Compare(CONS_FROM_TO left, CONS_FROM_TO right)
        {
            int left_npp, right_npp;
            // Integer order applies only when both npp values parse. Otherwise both fall back to
            // culture-sensitive string order, where "10" sorts before "9".
            if (Int32.TryParse(left.npp, out left_npp) && Int32.TryParse(right.npp, out right_npp))
            {
                return left_npp.CompareTo(right_npp);
            }
            return String.Compare(left.npp, right.npp);
        }
    }
}
