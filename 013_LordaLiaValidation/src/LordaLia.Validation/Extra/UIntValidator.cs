/*
 * Accepts a boxed UInt16, UInt32 or UInt64, or a string that parses as a non-negative Int64, with
 * at most MaxDigits digits; a negative MaxDigits removes the limit. Null passes; a signed integer
 * such as an Int32 fails the type test.
 */
using System;
using System.Runtime.Serialization;

namespace LordaLia.Validation
{
    [DataContract]
    public class UIntValidator : BaseValidator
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

        public UIntValidator(int max_digits, bool negated) : base(negated)
        {
            _max_digits = max_digits;
        }
        #region Operations
        public override bool Pass(object value, ref ValidationResult validation_result)
        {
            if (value == null)
                return true;

            long val_as_long_int;
            // With MaxDigits 2, 42u and "99" pass, while "100", "-1" and "abc" fail.
            bool result = ((((value is UInt32 || value is UInt16 || value is UInt64) && (_max_digits < 0 || Convert.ToUInt64(value) <= Math.Pow(10, _max_digits) - 1)) ||
                     (value is String && Int64.TryParse(value as String, out val_as_long_int) && val_as_long_int >= 0 && (_max_digits < 0 || val_as_long_int <= Math.Pow(10, _max_digits) - 1))) ^ Negated);

            if (!result)
                validation_result.FormatMessage(MaxDigits, value);

            return result;
        }//Pass
        #endregion //Operations
    }//UIntValidator
}//LordaLia.Validation
