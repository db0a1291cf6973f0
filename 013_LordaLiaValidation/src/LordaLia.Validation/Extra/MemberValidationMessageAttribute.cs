/*
 * Class-level attribute that pairs a member path with a replacement ValidationMessage; several may
 * be stacked, and they are inherited. TryCreate reads them, and Pass copies each pair into the
 * result's ValidationMessageOverrides keyed by the path.
 */
using System;
using System.Collections.Generic;

namespace LordaLia.Validation
{
    [AttributeUsage(AttributeTargets.Class
            | AttributeTargets.Struct | AttributeTargets.Interface,
            AllowMultiple = true, Inherited = true)]
    public class MemberValidationMessageAttribute : Attribute
    {
        private KeyValuePair<string, ValidationMessage> _member_path_validation_message;
        public KeyValuePair<string, ValidationMessage> MemberPathValidationMessage
        {
            get { return _member_path_validation_message; }
            set { _member_path_validation_message = value; }
        }

        public MemberValidationMessageAttribute(string member_path, ValidationMessage message)
        {
            _member_path_validation_message = new KeyValuePair<string,ValidationMessage>(member_path, message);
        }

        /// <summary>
        /// The text-only form uses Error severity.
        /// </summary>
        public MemberValidationMessageAttribute(string member_path, string message_format)
            : this(member_path, System.Diagnostics.TraceEventType.Error, message_format)
        {
        }

        public MemberValidationMessageAttribute(string member_path, System.Diagnostics.TraceEventType severity, string message_format)
            : this(member_path, new ValidationMessage(severity, message_format))
        {
        }
    }//MemberValidationMessageAttribute
}//LordaLia.Validation
