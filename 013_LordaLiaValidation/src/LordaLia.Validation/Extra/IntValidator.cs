/*
 * Accepts only boxed Int16, Int32 or Int64 values whose magnitude has at most MaxDigits digits, so
 * MaxDigits 4 allows -9999 to 9999. A negative MaxDigits removes the limit, null passes, and no
 * message is written on failure.
 */
using System;
using System.Runtime.Serialization;

namespace LordaLia.Validation
{
    [DataContract]
    public class IntValidator : BaseValidator
    {
        private int _max_digits;

        #region Properties
        [DataMember]
        public int MaxDigits
        {
            get { return _max_digits; }
            set { _max_digits = value; }
        }
        #endregion //Properties

        public IntValidator(int max_digits, bool negated) : base(negated)
        {
            _max_digits = max_digits;
        }
        #region Operations
        public override bool Pass(object value, ref ValidationResult validation_result)
        {
            if (value == null)
                return true;
            
            // Other integer types such as byte or uint fail the type test. Math.Abs throws
            // OverflowException for Int64.MinValue.
            return (((value is Int32 || value is Int16 || value is Int64) &&
                    (_max_digits < 0 || Math.Abs(Convert.ToInt64(value)) <= Math.Pow(10, _max_digits) - 1)) ^ Negated);
        }//Pass
        #endregion //Operations
    }//IntValidator
}//LordaLia.Validation
