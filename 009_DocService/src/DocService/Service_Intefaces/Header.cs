/*
 * Holds the identifying fields shared by the document and package header types: an id string, an
 * optional revision number and an optional revision date, all carried over the data contract.
 * ToString renders them as semicolon-terminated log lines.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

namespace PreInform.DocService.Interface
{
    /// <summary>
    /// Класс базовых реквизитов
    /// </summary>
    [DataContract]
    public class Header
    {
        /// <summary>
        /// Ид объекта
        /// </summary>
        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// Ревизия объекта
        /// </summary>
        [DataMember]        
        public ulong? Revision { get; set; }

        /// <summary>
        /// Дата ревизии
        /// </summary>
        [DataMember]
        public DateTime? RevisionDate { get; set; }

        public override string ToString()
        {

            var logBuilder = new StringBuilder();
            // An empty Id logs as null, the same as a missing one, because the string ToLog treats
            // both alike.
            logBuilder.AppendFormat("Id = {0};{1}", Id.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("Revision = {0};{1}", Revision.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("RevisionDate = {0};", RevisionDate.ToLog());

            return logBuilder.ToString();
        }
    }
}
