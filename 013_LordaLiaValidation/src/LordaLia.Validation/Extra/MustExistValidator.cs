/*
 * Holds MustExistValidator plus attribute classes for it and for NotEmptyValidator, UIntValidator
 * and MaxLenValidator. Each attribute keeps a ValidationMessage built from its severity and text,
 * along with its validator's settings. Its Validator property creates that validator on first read
 * and returns the same one afterwards. _GatherMemberValidators pairs each attribute's
 * ValidationMessage and Validator into a MemberValidator for the member the attribute sits on.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace LordaLia.Validation
{
    [DataContract]
    public class MustExistValidator : BaseValidator
    {
        public MustExistValidator(bool negated) : base(negated)
        {
        }//MustExistValidator

        /// <summary>
        /// A missing value, meaning null or BaseValidator's marker object, fails unless the
        /// validator is negated.
        /// </summary>
        public override bool Pass(object value, ref ValidationResult validation_result)
        {
            if (value == null || value == parent_undefined)
                return Negated;
            // An enumerable passes only when it yields at least one element, so an empty string or
            // an empty list fails. Any other object passes.
            if (value is IEnumerable)
                return (value as IEnumerable).GetEnumerator().MoveNext() ^ Negated;
            return !Negated;
        }//Pass
    }//MustExistValidator

    /// <summary>
    /// Marks a member whose value must be present, at most once per member and not inherited.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method
            | AttributeTargets.Property
            | AttributeTargets.Field,
            AllowMultiple = false, Inherited = false)]
    public class MustExistValidatorAttribute : Attribute, IValidatorAttribute
    {
            #region IValidatorAttribute Members
        private ValidationMessage _message;
        private bool _negated;
        private MustExistValidator _validator;

        #region Construction
        public MustExistValidatorAttribute()
            : this("Value must exist.")
        {
        }//MustExistValidatorAttribute

        /// <summary>
        /// The text-only form uses Warning severity rather than Error and is not negated.
        /// </summary>
        public MustExistValidatorAttribute(string message_format)
            : this(TraceEventType.Warning, message_format, false)
        {
        }//MustExistValidatorAttribute

        /// <summary>
        /// Severity is required; text and negation are optional, and negated inverts the presence
        /// test.
        /// </summary>
        public MustExistValidatorAttribute(TraceEventType severity, string message_format = "Value must exist.", bool negated = false)
        {
            this._message = new ValidationMessage(severity, message_format);
            _negated = negated;
        }//MustExistValidatorAttribute
        #endregion //Construction

        public ValidationMessage ValidationMessage
        {
            get
            {
                return _message;
            }
        }

        public IValidator Validator
        {
            get
            {
                // Created on the first read of Validator and reused afterwards.
                if (_validator == null)
                {
                    _validator = new MustExistValidator(_negated);
                }
                return _validator;
            }
        }
        #endregion //IValidatorAttribute Members
   }//MustExistValidatorAttribute

    /// <summary>
    /// Marks a member that must be non-null and, if enumerable, non-empty, at most once per member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method
            | AttributeTargets.Property
            | AttributeTargets.Field,
            AllowMultiple = false, Inherited = false)]
    public class NotEmptyValidatorAttribute : Attribute, IValidatorAttribute
    {
            #region IValidatorAttribute Members
        private ValidationMessage _message;
        private bool _negated;
        private NotEmptyValidator _validator;

        #region Construction
        public NotEmptyValidatorAttribute()
            : this("Value cannot be empty.")
        {
        }//NotEmptyValidatorAttribute

        /// <summary>
        /// The text-only form also defaults to Warning severity with no negation.
        /// </summary>
        public NotEmptyValidatorAttribute(string message_format)
            : this(TraceEventType.Warning, message_format, false)
        {
        }//NotEmptyValidatorAttribute

        public NotEmptyValidatorAttribute(TraceEventType severity, string message_format = "Value cannot be empty.", bool negated = false)
        {
            this._message = new ValidationMessage(severity, message_format);
            _negated = negated;
        }//NotEmptyValidatorAttribute
        #endregion //Construction

        public ValidationMessage ValidationMessage
        {
            get
            {
                return _message;
            }
        }

        public IValidator Validator
        {
            get
            {
                if (_validator == null)
                {
                    // Created on the first read of Validator and reused afterwards.
                    _validator = new NotEmptyValidator(_negated);
                }
                return _validator;
            }
        }
        #endregion //IValidatorAttribute Members
    }//NotEmptyValidatorAttribute

    /// <summary>
    /// Marks a member as an unsigned integer or a numeric string, with an optional digit limit.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method
            | AttributeTargets.Property
            | AttributeTargets.Field,
            AllowMultiple = false, Inherited = false)]
    public class UIntValidatorAttribute : Attribute, IValidatorAttribute
    {
        private ValidationMessage _message;
        private bool _negated;
        private int _max_digits;
        private UIntValidator _validator;

        #region Construction
        /// <summary>
        /// The default text goes through the message-only form, which passes -1 and so sets no
        /// digit limit.
        /// </summary>
        public UIntValidatorAttribute()
            : this("Значення повинно бути позитивним цілим числом.")
        {
        }//UIntValidatorAttribute

        /// <summary>
        /// Sets a digit limit with Error severity; the default text carries a {0} placeholder.
        /// </summary>
        public UIntValidatorAttribute(int max_digits)
            : this(TraceEventType.Error, max_digits, "Значення повинно бути позитивним цілим числом, не більше ніж {0} цифр(и).", false)
        {
        }//UIntValidatorAttribute()

        public UIntValidatorAttribute(string message_format)
            : this(TraceEventType.Error, -1, message_format, false)
        {
        }//UIntValidatorAttribute

        public UIntValidatorAttribute(TraceEventType severity, int max_digits, string message_format, bool negated)
        {
            this._message = new ValidationMessage(severity, message_format);
            _max_digits = max_digits;
            _negated = negated;
        }//UIntValidatorAttribute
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
                if (_validator == null)
                {
                    // Created on the first read of Validator and reused afterwards.
                    _validator = new UIntValidator(_max_digits, _negated);
                }
                return _validator;
            }
        }
        #endregion
    }//UIntValidatorAttribute

    /// <summary>
    /// Unlike the other attributes here, AllowMultiple is true, so a member can carry several
    /// length limits, each becoming its own MemberValidator.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method
            | AttributeTargets.Property
            | AttributeTargets.Field,
            AllowMultiple = true, Inherited = false)]
    public class MaxLenValidatorAttribute : Attribute, IValidatorAttribute
    {
        private ValidationMessage _message;
        private uint _max_len;
        private bool _negated;
        private MaxLenValidator _validator;

        #region Construction
        /// <summary>
        /// The default text is built here with the number already in it, so it has no placeholders.
        /// </summary>
        public MaxLenValidatorAttribute(uint max_len)
            : this(max_len, "Значення повинно бути не більше ніж " + max_len + " літер(и).")
        {
        }//MaxLenValidatorAttribute

        public MaxLenValidatorAttribute(uint max_len, string message_format)
            : this(max_len, TraceEventType.Error, message_format, false)
        {
        }//MaxLenValidatorAttribute

        /// <summary>
        /// Stores the limit, the message built from severity and text, and the Negated flag.
        /// </summary>
        public MaxLenValidatorAttribute(uint max_len, TraceEventType severity, string message_format, bool negated)
        {
            _max_len = max_len;
            this._message = new ValidationMessage(severity, message_format);
            _negated = negated;
        }//MaxLenValidatorAttribute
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
                if (_validator == null)
                {
                    _validator = new MaxLenValidator(_max_len, _negated);
                }
                return _validator;
            }
        }
        #endregion
    }//MaxLenValidatorAttribute
}//LordaLia.Validation
