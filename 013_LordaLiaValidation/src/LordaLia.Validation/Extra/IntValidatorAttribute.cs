/*
 * Attribute that attaches an IntValidator to a field, property or method, at most one per member
 * and not inherited. Every constructor chains into the four-argument one, which stores severity
 * and text as a ValidationMessage together with the digit limit and the Negated flag.
 */
using System;
using System.Diagnostics;

namespace LordaLia.Validation
{
    [AttributeUsage(AttributeTargets.Method
            | AttributeTargets.Property
            | AttributeTargets.Field,
            AllowMultiple = false, Inherited = false)]
    public class IntValidatorAttribute : Attribute, IValidatorAttribute
    {
        private ValidationMessage _message;
        private bool _negated;
        private int _max_digits;
        private IntValidator _validator;

        #region Construction
        /// <summary>
        /// With no arguments, the default text is used through the message-only form, so there is
        /// no digit limit.
        /// </summary>
        public IntValidatorAttribute()
            : this("Значення повинно бути цілим числом.")
        {
        }//IntValidatorAttribute

        /// <summary>
        /// Sets a digit limit with Error severity and no negation; the default text carries a {0}
        /// placeholder.
        /// </summary>
        public IntValidatorAttribute(int max_digits)
            : this(TraceEventType.Error, max_digits, "Значення повинно бути цілим числом, не більше ніж {0} цифр.", false)
        {
        }//IntValidatorAttribute()

        /// <summary>
        /// -1 switches the digit limit off.
        /// </summary>
        public IntValidatorAttribute(string message_format)
            : this(TraceEventType.Error, -1, message_format, false)
        {
        }//IntValidatorAttribute

        public IntValidatorAttribute(TraceEventType severity, int max_digits, string message_format, bool negated)
        {
            this._message = new ValidationMessage(severity, message_format);
            _max_digits = max_digits;
            _negated = negated;
        }//IntValidatorAttribute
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
                // Created on first read of Validator; the same validator is returned on every
                // later read.
                if (_validator == null)
                {
                    _validator = new IntValidator(_max_digits, _negated);
                }
                return _validator;
            }
        }
        #endregion
    }//IntValidatorAttribute
}//LordaLia.Validation
