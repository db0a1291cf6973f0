/*
 * Orders routes by their index text so collections of routes can be sorted with this comparer.
 */
using System;
using System.Collections.Generic;

using LordaLia.CryptoLib2.Alrero.Canonicals2;


namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    class SorterRoute_v1_12 : IComparer<OTPR_ROUTE_v1_12> 
    {
        public int Compare (OTPR_ROUTE_v1_12 left, OTPR_ROUTE_v1_12 right)
        {
            // The comparison is culture-sensitive, and a null index sorts before any non-null
            // index.
            return String.Compare (left.index, right.index);
        }
    }
}
