using System;
using System.Runtime.Serialization;
using System.Text;

namespace PreInform.DocService.Interface
{
    /// <summary>
    /// Класс реквизитов связи пакета предварительного информирования с электронным документом.
    /// </summary>    
    [DataContract]
    public class PiPackageToEDataInfo
    {
        /// <summary>
        /// Уникальный идентификатор связи пакета с документом.
        /// </summary>
        [DataMember]
        public String PiPackageToEDataId { get; set; }

        /// <summary>
        /// Идентификатор пакета.
        /// </summary>
        [DataMember]
        public String PiPackageId { get; set; }

        /// <summary>
        /// Идентификатор документа.
        /// </summary>
        [DataMember]
        public String EDataId { get; set; }

        /// <summary>
        /// Версия документа.
        /// </summary>
        [DataMember]
        public String EDataVersion { get; set; }

        /// <summary>
        /// Состояние документа
        /// 0 - подключен
        /// 1 - удален
        /// </summary>
        [DataMember]
        public long? Status { get; set; }

        /// <summary>
        /// Примечания
        /// </summary>
        [DataMember]
        public String Note { get; set; }

        /// <summary>
        /// Просто для контроля в сервисе Письмо
        /// </summary>
        [DataMember]
        public long? AlreadySent { get; set; }

        /// <summary>
        /// The output order differs from the declaration order, with Status last. The last line has
        /// no newline, and PiPackageInfo.ToString adds one followed by a separator. Strings that
        /// are null or empty log as "null".
        /// </summary>
        public override string ToString()
        {
            var logBuilder = new StringBuilder();

            logBuilder.AppendFormat("PiPackageToEDataId = {0};{1}", PiPackageToEDataId.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("PiPackageId = {0};{1}", PiPackageId.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("EDataId = {0};{1}", EDataId.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("EDataVersion = {0};{1}", EDataVersion.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("Note = {0};{1}", Note.ToLog(), Environment.NewLine);
            // AlreadySent and Status are nullable and log "null" when they are not set.
            logBuilder.AppendFormat("AlreadySent = {0};{1}", AlreadySent.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("Status = {0};", Status.ToLog());
               
            return logBuilder.ToString();
        }
    }
}
