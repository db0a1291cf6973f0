/*
 * Implements IValidator directly rather than through BaseValidator. It fails only when the value
 * is the very NotFoundValue object, compared by reference, so null and every other value pass;
 * Negated inverts this.
 */
using System;
using System.Runtime.Serialization;

namespace LordaLia.Validation
{
    [DataContract]
    public class NotFoundValidator : IValidator
    {
        #region IValidator Members
        [DataMember]
        public String Name
        {
            get { return this.GetType().Name; }
            set { /* this is read-only property */ }
        }

        private bool _negated;
        [DataMember]
        public bool Negated
        {
            get { return _negated; }
            set { _negated = value; }
        }
        #endregion //IValidator Members

        /// <summary>
        /// A single shared object; Pass recognises it by reference alone.
        /// </summary>
        public static readonly object NotFoundValue = new object();

        public NotFoundValidator(bool negated)
        {
            _negated = negated;
        }//NotFoundValidator

        public bool Pass(object value, ref ValidationResult validation_result)
        {
            return ((value != NotFoundValue) ^ Negated);
        }//Pass
    }//NotFoundValidator
}//LordaLia.Validation
