using System.Runtime.Serialization;

namespace LordaLia.WCFErrorHandlers
{
    /// <summary>
    /// Represents JSON error result structure.
    /// </summary>
    [DataContract]
    public class JsonException
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public JsonException()
        {
            // Default text when none is given. DataContractJsonSerializer does not run
            // constructors when deserializing, so this value does not apply there.
            Message = "Unknown";
        }
  
        /// <summary>
        /// Ctor with message.
        /// </summary>
        /// <param name="message">The message.</param>
        public JsonException(string message)
        {
            // StackTrace and ExceptionType stay null.
            Message = message;
        }

        /// <summary>
        /// Ctor with message, stack_trace and exception_type.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="stack_trace">The stack trace.</param>
        /// <param name="exception_type">Type of the exception.</param>
        public JsonException(string message, string stack_trace, string exception_type)
        {
            // Values are stored as given. Filter always passes an empty StackTrace and, for
            // unlisted types, an empty ExceptionType.
            Message = message;
            StackTrace = stack_trace;
            ExceptionType = exception_type;
        }
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        [DataMember]
        public string Message { get; set; }
        /// <summary>
        /// Gets or sets the stack trace.
        /// </summary>
        /// <value>
        /// The stack trace.
        /// </value>
        [DataMember]
        public string StackTrace { get; set; }
        /// <summary>
        /// Gets or sets the type of the exception.
        /// </summary>
        /// <value>
        /// The type of the exception.
        /// </value>
        [DataMember]
        public string ExceptionType { get; set; }
    }
}
