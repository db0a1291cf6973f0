/*
 * Holds a CONSIGNMENT set by Init and flags whether its docset_id equals "94"; subclasses
 * implement ToOTPR to produce an IOTPR.
 */
using LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public abstract class BaseConsignment2QualeNixDoc
    {
        protected CONSIGNMENT cons;
        protected bool _IsSMGS2015;

        /// <summary>
        /// Until Init runs, cons is null and _IsSMGS2015 is false; a null doc throws
        /// NullReferenceException when docset_id is read.
        /// </summary>
        internal void Init(CONSIGNMENT doc)
        {
            cons = doc;
            _IsSMGS2015 = cons.docset_id == "94";
        }

        internal abstract IOTPR ToOTPR(QualeNixDocChangeKind? change_kind);
    }
}
