/*
 * Reuses CoverDocTypeInfo's code and name under a separate type, adding nothing.
 */
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice
{
    public class CoverDocTypeInfoSmgs : CoverDocTypeInfo
    {
    }
}
