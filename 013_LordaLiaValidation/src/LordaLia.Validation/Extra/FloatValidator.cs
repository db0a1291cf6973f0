/*
 * Checks that a double, float or decimal fits a limit on integer digits and a limit on fractional
 * digits. Null passes and any other type fails; on failure the result's message is formatted with
 * the value and both limits.
 */
using System;
using System.Runtime.Serialization;

namespace LordaLia.Validation
{
    [DataContract]
    public class FloatValidator : BaseValidator
    {
        private int _int_digits;
        private int _frac_digits;

        #region Properties
        [DataMember]
        public int IntDigits
        {
            get { return _int_digits; }
            set { _int_digits = value; }
        }

        [DataMember]
        public int FracDigits
        {
            get { return _frac_digits; }
            set { _frac_digits = value; }
        }
        #endregion //Properties

        public FloatValidator(int int_digits, int frac_digits, bool negated) : base(negated)
        {
            _int_digits = int_digits;
            _frac_digits = frac_digits;
        }//FloatValidator

        public override bool Pass(object value, ref ValidationResult validation_result)
        {
            if (value == null)
                return true;
            
            if (!(value is double || value is float || value is decimal))
            {
                validation_result.FormatMessage(value, IntDigits, FracDigits);
                return false;
            }

            double abs_val = Math.Abs(Convert.ToDouble(value));
            // The largest allowed magnitude is 10^n - 1, so IntDigits 3 allows up to 999.
            double len_int_phrase = Math.Pow(10, _int_digits) - 1;
            double len_frac_phrase = Math.Pow(10, _frac_digits);
            // The fraction scaled by 10^FracDigits must be whole within a relative tolerance. With
            // FracDigits 2, 12.34 scales to about 34 and passes; with FracDigits 1 it scales to
            // 3.4 and fails.
            double scaled_frac = (abs_val - Math.Truncate(abs_val)) * len_frac_phrase;

            // A negative limit switches its check off, and Negated inverts only this combined
            // bound test.
            bool result = (((_int_digits < 0 || abs_val <= len_int_phrase) &&
                    (_frac_digits < 0 || Math.Abs(scaled_frac - Math.Round(scaled_frac)) <= abs_val * len_frac_phrase * 1e-12)) ^ Negated);

            if (!result)
                validation_result.FormatMessage(value, IntDigits, FracDigits);

            return result;
        }//Pass
    }//FloatValidator
}//LordaLia.Validation
