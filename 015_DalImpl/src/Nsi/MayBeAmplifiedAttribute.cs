/*
 * Memberless marker for classes, allowed once per class and not inherited.
 */
using System;

namespace LordaLia.WebOffice.Dom.Nsi
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class MayBeAmplifiedAttribute : Attribute
    {
    }
}
