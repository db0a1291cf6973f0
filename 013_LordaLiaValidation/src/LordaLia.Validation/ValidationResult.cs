/*
 * Holds one validation outcome with its message and member path, a list of results, and
 * string-keyed message overrides. IsReference makes a result object that appears in several places
 * serialize once and then be referenced.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordaLia.Validation
{
    [DataContract(IsReference = true)]
    public class ValidationResult
    {
        #region Properties
        private ValidationMessage _validation_message;
        [DataMember]
        public ValidationMessage ValidationMessage
        {
            get { return _validation_message; }
            set { _validation_message = value; }
        }

        private string _member_path = String.Empty;
        [DataMember]
        public string MemberPath
        {
            get { return _member_path; }
            set { _member_path = value; }
        }

        private List<ValidationResult> _all_results = new List<ValidationResult>();
        /// <summary>Failed results of the whole validation; a clone shares this list with its original.</summary>
        [DataMember]
        public List<ValidationResult> AllResults
        {
            get { return _all_results; }
            set { _all_results = value; }
        }

        private Dictionary<string, ValidationMessage> _validation_message_overrides = new Dictionary<string, ValidationMessage>();
        /// <summary>
        /// Without DataMember, this dictionary is left out of data-contract serialization.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, ValidationMessage> ValidationMessageOverrides
        {
            get { return _validation_message_overrides; }
        }
        #endregion //Properties

        #region Operations
        /// <summary>
        /// MemberwiseClone copies only references: the clone shares the message, the results list
        /// and the overrides, so formatting the clone's message also changes the original's.
        /// Assigning MemberPath on the clone does not affect the original.
        /// </summary>
        public ValidationResult Clone()
        {
            return (ValidationResult)this.MemberwiseClone();
        }//Clone

        /// <summary>
        /// Replaces the format with its formatted text, e.g. "{0} fails {1}" with ("abc", "^x$")
        /// becomes "abc fails ^x$". A second call formats that text again, and a null message
        /// throws.
        /// </summary>
        public void FormatMessage(params object[] args)
        {
            _validation_message.MessageFormat = String.Format(_validation_message.MessageFormat, args);
        }//FormatMessage
        #endregion //Operations
    }//ValidationResult
}//LordaLia.Validation
