/*
 * Attribute for a method, property or field that pairs a validation message with a regex check.
 * The severity defaults to Error, and the validator is built from the stored pattern only when it
 * is first requested.
 */
using System;
using System.Diagnostics;

namespace LordaLia.Validation
{
    [AttributeUsage(AttributeTargets.Method
            | AttributeTargets.Property
            | AttributeTargets.Field,
            AllowMultiple = false, Inherited = false)]
    public class RegexValidatorAttribute : Attribute, IValidatorAttribute
    {
        private ValidationMessage _message;
        /// <summary>
        /// No constructor sets this to anything but false, so validators built here never negate.
        /// </summary>
        private bool _negated;
        private string _pattern;
        private RegexValidator _validator;

        #region Construction
        public RegexValidatorAttribute(string pattern, string message_format)
            : this(pattern, TraceEventType.Error, message_format)
        {
        }//RegexValidatorAttribute

        public RegexValidatorAttribute(string pattern, TraceEventType severity, string message_format)
        {
            this._message = new ValidationMessage(severity, message_format);
            _pattern = pattern;
            _negated = false;
        }//RegexValidatorAttribute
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
                // The validator is created on first access and then reused, so every read of
                // Validator returns the same instance.
                if (_validator == null)
                {
                    _validator = new RegexValidator(_pattern, _negated);
                }
                return _validator;
            }
        }
        #endregion
    }//RegexValidatorAttribute
}//LordaLia.Validation
