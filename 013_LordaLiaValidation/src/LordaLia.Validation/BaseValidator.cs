/*
 * Shared base for the concrete validators. It stores the Negated flag that each subclass XORs into
 * its own result, reports the runtime type name as Name, and leaves Pass abstract.
 */
using System;
using System.Runtime.Serialization;

namespace LordaLia.Validation
{
    [DataContract]
    public abstract class BaseValidator : IValidator
    {
        #region Data Controls
        [DataMember]
        public String Name
        {
            // Name comes from the runtime type, so a FloatValidator reports "FloatValidator"
            // however it was built. The empty setter only lets the property be a data member; any
            // incoming value is discarded.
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
        #endregion //Data Controls

        #region Data
        /// <summary>
        /// A unique reference used as a marker; MustExistValidator treats a value identical to it
        /// like null.
        /// </summary>
        protected static readonly object parent_undefined = new Object();
        #endregion //Data

        #region Construction
        public BaseValidator(bool negated)
        {
            _negated = negated;
        }//BaseValidator
        #endregion //Construction

        #region Operations
        public abstract bool Pass(object value, ref ValidationResult validation_result);
        #endregion //Operations
    }//BaseValidator
}//LordaLia.Validation
