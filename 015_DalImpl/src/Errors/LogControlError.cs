using System;

namespace LordaLia.WebOffice.Errors
{
    /// <summary>
    /// Error of the logical control: an operation that the document does not allow.
    /// </summary>
    public class LogControlError : Exception
    {
        /// <summary>
        /// The message is passed unchanged to Exception and no inner exception is kept.
        /// </summary>
        public LogControlError(String message)
            : base(message)
        {
        }
    }
}
