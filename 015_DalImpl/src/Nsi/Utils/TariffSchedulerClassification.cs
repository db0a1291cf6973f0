/*
 * Three marker attributes, ArrivingOnly, ProcessibleByArm and Impossible, each restricted to
 * properties and carrying no data, so their effect lies entirely in whatever code checks for their
 * presence.
 */
using System;

using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
    [AttributeUsage( AttributeTargets.Property )]
    public class ArrivingOnlyAttribute : Attribute
    {
        public ArrivingOnlyAttribute()
            : base()
        {
        }
    }

    [AttributeUsage( AttributeTargets.Property )]
    public class ProcessibleByArmAttribute : Attribute
    {
        public ProcessibleByArmAttribute()
            : base()
        {
        }
    }

    [AttributeUsage( AttributeTargets.Property )]
    public class ImpossibleAttribute : Attribute
    {
        public ImpossibleAttribute()
            : base()
        {
        }
    }
}
