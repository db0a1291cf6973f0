/*
 * Checks that a string's length is at most MaxLen; null passes.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace LordaLia.Validation
{
    [DataContract]
    public class MaxLenValidator : BaseValidator
    {
        private uint _max_len;

        #region Properties
        [DataMember]
        public uint MaxLen
        {
            get { return _max_len; }
            set { _max_len = value; }
        }
        #endregion //Properties

        /// <summary>
        /// Without a flag the check is not negated.
        /// </summary>
        public MaxLenValidator(uint max_len)
            : this(max_len, false)
        {
        }//MaxLenValidator

        public MaxLenValidator(uint max_len, bool negated) : base(negated)
        {
            _max_len = max_len;
        }//MaxLenValidator

        #region Operations
        public override bool Pass(object value, ref ValidationResult validation_result)
        {
            if (value == null)
                return true;

            // A non-string value fails whatever Negated is. The fixed text and Error severity are
            // written into the result's current message.
            if (!(value is string))
            {
                validation_result.ValidationMessage.Severity = TraceEventType.Error;
                validation_result.ValidationMessage.MessageFormat = "MaxLenValidator: value must be of string type.";
                return false;
            }

            // With MaxLen 5, "hello" passes and "hello!" fails.
            bool result = ((value as string).Length <= MaxLen) ^ Negated;

            // The failure message is formatted with the value and MaxLen.
            if (!result)
                validation_result.FormatMessage(value, MaxLen);

            return result;
        }//Pass
        #endregion //Operations
    }//MaxLenValidator
}//LordaLia.Validation
