/*
 * Validator that tests the string form of a value against a regular expression and, on failure,
 * formats the result's message with the value and the pattern.
 */
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace LordaLia.Validation
{
    [DataContract]
    public class RegexValidator : BaseValidator
    {
        private string _pattern;

        #region Properties
        [DataMember]
        public string Pattern
        {
            get { return _pattern; }
            set { _pattern = value; }
        }
        #endregion //Properties

        public RegexValidator(string pattern, bool negated) : base(negated)
        {
            _pattern = pattern;
        }//RegexValidator

        #region Operations
        public override bool Pass(object value, ref ValidationResult validation_result)
        {
            // A null value has no text to match, so it passes whatever the pattern or negation.
            if (value == null)
                return true;

            // XOR with Negated flips the match: a match with Negated true gives false, and a
            // non-match with Negated true gives true.
            bool result = Regex.IsMatch(value.ToString(), _pattern) ^ Negated;

            if (!result)
                validation_result.FormatMessage(value, Pattern);

            return result;
        }//Pass
        #endregion //Operations
    }//RegexValidator
}//LordaLia.Validation
