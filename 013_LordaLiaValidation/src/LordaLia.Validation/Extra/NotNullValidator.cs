/*
 * Passes any non-null value and fails null, with Negated swapping the two; the Float, Int and
 * MaxLen validators instead let null pass.
 */
using System.Runtime.Serialization;

namespace LordaLia.Validation
{
    [DataContract]
    public class NotNullValidator : BaseValidator
    {
        public NotNullValidator(bool negated) : base(negated)
        {
        }

        public override bool Pass(object value, ref ValidationResult validation_result)
        {
            return (value != null) ^ Negated;
        }//Pass
    }//NotNullValidator
}//LordaLia.Validation
