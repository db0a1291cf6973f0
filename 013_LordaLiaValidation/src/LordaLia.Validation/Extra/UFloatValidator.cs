/*
 * A FloatValidator that also requires the value to be greater than zero, so 0 and negative values
 * fail even when they meet the digit limits.
 */
using System;
using System.Runtime.Serialization;

namespace LordaLia.Validation
{
    [DataContract]
    public class UFloatValidator : FloatValidator
    {
        public UFloatValidator(int int_digits, int frac_digits, bool negated)
            : base(int_digits, frac_digits, negated)
        {
        }//UFloatValidator: positive floating point number

        public override bool Pass(object value, ref ValidationResult validation_result)
        {
            // A base failure has already formatted the message, so it is returned as is.
            if (!base.Pass(value, ref validation_result))
                return false;

            // Null passed the base check and needs no sign test.
            if (value == null)
                return true;

            bool result = Convert.ToDouble(value) > 0.0;
            
            if (!result)
                validation_result.FormatMessage(value, IntDigits, FracDigits);

            return result;
        }//Pass
    }//UFloatValidator
}//LordaLia.Validation
