/*
 * Attribute that attaches a NotNullValidator to a field, property or method, at most one per
 * member and not inherited. Every constructor chains into the three-argument one, which keeps
 * severity and text as a ValidationMessage along with the Negated flag.
 */
using System;
using System.Diagnostics;

namespace LordaLia.Validation
{
    [AttributeUsage(AttributeTargets.Method
            | AttributeTargets.Property
            | AttributeTargets.Field,
            AllowMultiple = false, Inherited = false)]
    public class NotNullValidatorAttribute : Attribute, IValidatorAttribute
    {
        private ValidationMessage _message;
        private bool _negated;
        private NotNullValidator _validator;

        #region Construction
        /// <summary>
        /// The parameterless form supplies a default text and goes through the message-only
        /// constructor.
        /// </summary>
        public NotNullValidatorAttribute()
            : this("Не зазначено обов'язковий атрибут.")
        {
        }//NotNullValidatorAttribute

        /// <summary>
        /// The text-only form uses Warning severity and no negation.
        /// </summary>
        public NotNullValidatorAttribute(string message_format)
            : this(TraceEventType.Warning, message_format, false)
        {
        }//NotNullValidatorAttribute

        public NotNullValidatorAttribute(TraceEventType severity, string message_format, bool negated)
        {
            this._message = new ValidationMessage(severity, message_format);
            _negated = negated;
        }//NotNullValidatorAttribute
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
                // Built on the first read of Validator and reused afterwards.
                if (_validator == null)
                {
                    _validator = new NotNullValidator(_negated);
                }
                return _validator;
            }
        }
        #endregion
    }//NotNullValidatorAttribute
}//LordaLia.Validation
