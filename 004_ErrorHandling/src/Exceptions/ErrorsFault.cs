using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LordaLia.WCFErrorHandlers
{
    /// <summary>
    /// Represents errors fault.
    /// </summary>
    [DataContract]
    public class ErrorsFault
    {
        /// <summary>
        /// Gets or sets the issue identifier.
        /// </summary>
        /// <value>
        /// The issue identifier.
        /// </value>
        [DataMember]
        public long IssueID { get; set; }
        /// <summary>
        /// Gets or sets the DN.
        /// </summary>
        /// <value>
        /// The DN.
        /// </value>
        [DataMember]
        public string DN { get; set; }
        /// <summary>
        /// Gets or sets the errors.
        /// </summary>
        /// <value>
        /// The errors.
        /// </value>
        [DataMember]
        public List<Error> Errors { get; set; }
    }
}
