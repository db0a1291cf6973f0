/*
 * Attribute that puts a FloatValidator on a field, property or method, at most one per member and
 * not inherited. Every constructor chains into the five-argument one, which builds the
 * ValidationMessage from severity and text and keeps the limits and the Negated flag.
 */
using System;
using System.Diagnostics;

namespace LordaLia.Validation
{
    [AttributeUsage(AttributeTargets.Method
            | AttributeTargets.Property
            | AttributeTargets.Field,
            AllowMultiple = false, Inherited = false)]
    public class FloatValidatorAttribute : Attribute, IValidatorAttribute
    {
        private ValidationMessage _message;
        private bool _negated;
        private int _int_digits;
        private int _frac_digits;
        private FloatValidator _validator;

        #region Construction
        /// <summary>
        /// The message-only forms pass -1 for both limits, so only the value's type is checked.
        /// </summary>
        public FloatValidatorAttribute()
            : this("Значення має бути дробовим числом.")
        {
        }//FloatValidatorAttribute

        /// <summary>
        /// Limits given with Error severity and no negation; the default text holds {0} and {1}
        /// placeholders.
        /// </summary>
        public FloatValidatorAttribute(int int_digits, int frac_digits)
            : this(TraceEventType.Error, int_digits, frac_digits, "Значення має бути дробовим числом, не більше ніж {0} цифр цілої частини, та {1} дробової.", false)
        {
        }//FloatValidatorAttribute()

        public FloatValidatorAttribute(string message_format)
            : this(TraceEventType.Error, -1, -1, message_format, false)
        {
        }//FloatValidatorAttribute

        public FloatValidatorAttribute(TraceEventType severity, int int_digits, int frac_digits, string message_format, bool negated)
        {
            this._message = new ValidationMessage(severity, message_format);
            _int_digits = int_digits;
            _frac_digits = frac_digits;
            _negated = negated;
        }//FloatValidatorAttribute
        #endregion //Construction

        #region IValidatorAttribute Members
        public ValidationMessage ValidationMessage
        {
            get { return _message; }
        }

        public IValidator Validator
        {
            get
            {
                // The validator is built on the first read of Validator and the same one is
                // returned afterwards.
                if (_validator == null)
                {
                    _validator = new FloatValidator(_int_digits, _frac_digits, _negated);
                }
                return _validator;
            }
        }
        #endregion
    }//FloatValidatorAttribute
}//LordaLia.Validation
