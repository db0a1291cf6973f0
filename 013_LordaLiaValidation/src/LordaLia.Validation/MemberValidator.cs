/*
 * Binds one member to a value accessor, a ValidationMessage and an inner IValidator. Pass reads
 * the member from its owner, extends the result's dotted MemberPath, and installs a new message
 * built from its own. It then hands the value to the inner validator, which may format or replace
 * that message. The KnownType list lets DataContract serialization write the concrete validator
 * behind the IValidator-typed ValueValidator.
 */
using System;
using System.Runtime.Serialization;

namespace LordaLia.Validation
{
    [DataContract]
    [KnownType(typeof(CompositeValidator))]
    [KnownType(typeof(RegexValidator))]
    [KnownType(typeof(NotNullValidator))]
    [KnownType(typeof(NotEmptyValidator))]
    [KnownType(typeof(MustExistValidator))]
    [KnownType(typeof(NotFoundValidator))]
    [KnownType(typeof(IntValidator))]
    [KnownType(typeof(UIntValidator))]
    [KnownType(typeof(FloatValidator))]
    [KnownType(typeof(UFloatValidator))]
    [KnownType(typeof(MaxLenValidator))]
    public class MemberValidator : IValidator
    {
        private IValueAccessor _value_accessor;
        private ValidationMessage _validation_message;
        private IValidator _value_validator;
        private string _member_path;

        public MemberValidator(IValueAccessor value_accessor, ValidationMessage validation_message, IValidator value_validator)
        {
            _value_accessor = value_accessor;
            _validation_message = validation_message;
            _value_validator = value_validator;
        }//MemberValidator

        #region IValidator Members
        /// <summary>
        /// Name and Negated are taken from the inner validator.
        /// </summary>
        public string Name
        {
            get { return _value_validator.Name; }
        }

        public bool Negated
        {
            get { return _value_validator.Negated; }
        }

        public bool Pass(object member_owner, ref ValidationResult validation_result)
        {
            // A null owner passes, so members of a missing nested object are not checked.
            if (member_owner == null)
            {
                return true;
            }
            object value;
            // A missing accessor or validator, or an accessor that rejects the owner's type, gives
            // an internal error and false.
            if (_value_accessor == null || _value_validator == null || !_value_accessor.GetValue(member_owner, out value))
            {
                validation_result.ValidationMessage = new ValidationMessage(System.Diagnostics.TraceEventType.Error, "Internal error. Member not accessible.");
                return false;
            }
            // The path grows one level per nesting: "" becomes "Address", and inside that nested
            // composite's clone it becomes "Address.City".
            if (validation_result.MemberPath != String.Empty)
                validation_result.MemberPath += '.';
            validation_result.MemberPath += MemberPath;

            // Each call starts from a new message object built from this member's message, which
            // the inner validator may then change.
            validation_result.ValidationMessage = new ValidationMessage(this.ValidationMessage);
            return _value_validator.Pass(value, ref validation_result);
        }//Pass
        #endregion //IValidator Members

        [DataMember]
        public ValidationMessage ValidationMessage
        {
            get { return _validation_message; }
            set { _validation_message = value; }
        }

        [DataMember]
        public string MemberPath
        {
            // An explicitly set path wins. Since the accessor is not a data member, that is the
            // value restored by deserialization; otherwise the accessor's Path is used.
            get { return _member_path ?? _value_accessor.Path; }
            set { _member_path = value; }
        }

        [DataMember]
        public IValidator ValueValidator
        {
            get { return _value_validator; }
            set { _value_validator = value; }
        }
    }//MemberValidator
}//LordaLia.Validation
