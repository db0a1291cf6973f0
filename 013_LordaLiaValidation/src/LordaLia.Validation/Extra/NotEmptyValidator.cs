/*
 * Same test as MustExistValidator without the marker check: null fails unless negated, an
 * enumerable passes only with at least one element, and anything else passes.
 */
using System.Collections;
using System.Runtime.Serialization;

namespace LordaLia.Validation
{
    [DataContract]
    public class NotEmptyValidator : BaseValidator
    {
        public NotEmptyValidator(bool negated) : base(negated)
        {
        }//NotEmptyValidator

        public override bool Pass(object value, ref ValidationResult validation_result)
        {
            if (value == null)
                return Negated;
            if (value is IEnumerable)
                return (value as IEnumerable).GetEnumerator().MoveNext() ^ Negated;
            return !Negated;
        }//Pass

    }//NotEmptyValidator
}//LordaLia.Validation
