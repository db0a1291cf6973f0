/*
 * Data-contract pair of a TraceEventType severity and a composite format string that is used for
 * validation failure text.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace LordaLia.Validation
{
    [DataContract]
    public class ValidationMessage
    {
        #region Properties
        private TraceEventType _severity;
        [DataMember]
        public TraceEventType Severity
        {
            get { return _severity; }
            set { _severity = value; }
        }

        private string _message_format;
        [DataMember]
        public string MessageFormat
        {
            get { return _message_format; }
            set { _message_format = value; }
        }
        #endregion //Properties

        #region Construction
        public ValidationMessage()
        {
        }//ValidationMessage

        public ValidationMessage(TraceEventType severity, string message_format)
        {
            _severity = severity;
            _message_format = message_format;
        }//ValidationMessage

        /// <summary>
        /// Copies both fields into a new instance. ValidationResult.FormatMessage rewrites
        /// MessageFormat in place, so a result that holds its own copy leaves the placeholders of
        /// the source message intact. A null argument throws NullReferenceException.
        /// </summary>
        public ValidationMessage(ValidationMessage message)
            : this(message.Severity, message.MessageFormat)
        {
        }//ValidationMessage
        #endregion //Construction
    }//ValidationMessage
}//LordaLia.Validation
