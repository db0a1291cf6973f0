/*
 * Attribute that attaches a NotFoundValidator to a field, property or method, at most one per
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
    public class NotFoundValidatorAttribute : Attribute, IValidatorAttribute
    {
        private ValidationMessage _message;
        private bool _negated;
        private NotFoundValidator _validator;

        #region Construction
        /// <summary>
        /// The parameterless form supplies a default text and goes through the message-only
        /// constructor.
        /// </summary>
        public NotFoundValidatorAttribute()
            : this("Даних з таким кодом не iснує.")
        {
        }//NotFoundValidatorAttribute

        /// <summary>
        /// The text-only form uses Warning severity and no negation.
        /// </summary>
        public NotFoundValidatorAttribute(string message_format)
            : this(TraceEventType.Warning, message_format, false)
        {
        }//NotFoundValidatorAttribute

        public NotFoundValidatorAttribute(TraceEventType severity, string message_format, bool negated)
        {
            this._message = new ValidationMessage(severity, message_format);
            _negated = negated;
        }//NotFoundValidatorAttribute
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
                    _validator = new NotFoundValidator(_negated);
                }
                return _validator;
            }
        }
        #endregion
    }//NotFoundValidatorAttribute
}//LordaLia.Validation
