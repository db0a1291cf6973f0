/*
 * Carries the attributes of a pre-inform package across the service contract: its header, number,
 * dates, status, notes, shipment fields such as stations, country, wagon and cargo, and the list
 * of links to electronic documents. The constructor fills the header and the link list so a fresh
 * package can be logged at once. ToString writes every field as a name = value line, then each
 * link followed by a dashed separator, then whatever ToStringAdditional returns, which derived
 * types override to add their own section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace PreInform.DocService.Interface
{
    /// <summary>
    /// Класс реквизитов пакета предварительного информирования
    /// </summary>
    [DataContract]
    public class PiPackageInfo
    {
        /// <summary>
        /// ToString dereferences both Header and PiPackageToEDataList, so both must stay non-null
        /// for logging to work.
        /// </summary>
        public PiPackageInfo()
        {
            Header = new PiPackageHeader();
            PiPackageToEDataList = new List<PiPackageToEDataInfo>();
        }

        /// <summary>
        /// Заголовок
        /// </summary>
        [DataMember]
        public PiPackageHeader Header { get; set; }

        /// <summary>
        /// Номер пакета
        /// </summary>
        [DataMember]
        public String Num { get; set; }

        /// <summary>
        /// Дата создания нового пакета
        /// </summary>
        [DataMember]
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// Время отправки пакета 
        /// </summary>
        [DataMember]
        public DateTime? LastSendDate { get; set; }

        /// <summary>
        /// Состояние пакета
        /// (Формат:(0-новый 1-сформирован 2-отменен 3-отправлен))
        /// </summary>
        [DataMember]
        public long? Status { get; set; }

        /// <summary>
        /// Примечания
        /// </summary>
        [DataMember]
        public String Note { get; set; }

        /// <summary>
        /// ConsIdent, ConsSeria and ConsNum are free strings here; nothing in this type checks
        /// their content or format.
        /// </summary>
        [DataMember]
        public String ConsIdent { get; set; }

        [DataMember]
        public String ConsSeria { get; set; }

        [DataMember]
        public String ConsNum { get; set; }

        [DataMember]
        public long? ConsStatus { get; set; }

        /// <summary>
        /// код станции отправления
        /// </summary>
        [DataMember]
        public String ConsStationFromCode { get; set; }

        /// <summary>
        /// наименование станции отправления
        /// </summary>
        [DataMember]
        public String ConsStationFromName { get; set; }

        /// <summary>
        /// код станции назначения
        /// </summary>
        [DataMember]
        public String ConsStationToCode { get; set; }

        /// <summary>
        /// наименование станции назначения
        /// </summary>
        [DataMember]
        public String ConsStationToName { get; set; }

        /// <summary>
        /// код страны назначения
        /// </summary>
        [DataMember]
        public String ConsCountryToCode { get; set; }

        /// <summary>
        /// наименование страны назначения
        /// </summary>
        [DataMember]
        public String ConsCountryToName { get; set; }

        /// <summary>
        /// номер вагона
        /// </summary>
        [DataMember]
        public String ConsWagonData { get; set; }

        /// <summary>
        /// код груза
        /// </summary>
        [DataMember]
        public String ConsCargoData { get; set; }

        [DataMember]
        public long? ConsTransType { get; set; }

        /// <summary>
        /// Each entry links this package to one document version; ToString prints every entry,
        /// including those whose Status marks them removed, since it does not filter.
        /// </summary>
        [DataMember]
        public List<PiPackageToEDataInfo> PiPackageToEDataList { get; set; }

        /// <summary>
        /// Просто для контроля в сервисе Письмо
        /// </summary>
        [DataMember]
        public long? AlreadySent { get; set; }
        
        /// <summary>
        /// Hook for derived types: the base returns an empty string so ToString appends nothing,
        /// while PiFullPackageInfo overrides it to append its document records.
        /// </summary>
        protected virtual string ToStringAdditional()
        {
            return String.Empty;
        }

        public override string ToString()
        {
            var logBuilder = new StringBuilder();

            logBuilder.AppendFormat("======== Pre-inform package data ========{0}", Environment.NewLine);
            // AppendLine is needed here because Header.ToString ends its last field without a
            // newline.
            logBuilder.AppendLine(Header.ToString());

            // Strings go through ToLog, which prints null for both null and empty values, so an
            // empty Num and a missing one look the same in the log.
            logBuilder.AppendFormat("Num = {0};{1}", Num.ToLog(), Environment.NewLine);
            // Dates use DateTime's default ToString, so their text follows the current culture of
            // the running thread.
            logBuilder.AppendFormat("CreateDate = {0};{1}", CreateDate.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("LastSendDate = {0};{1}", LastSendDate.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("Status = {0};{1}", Status.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("Note = {0};{1}", Note.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("ConsIdent = {0};{1}", ConsIdent.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("ConsSeria = {0};{1}", ConsSeria.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("ConsNum = {0};{1}", ConsNum.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("ConsStatus = {0};{1}", ConsStatus.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("ConsStationFromCode = {0};{1}", ConsStationFromCode.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("ConsStationFromName = {0};{1}", ConsStationFromName.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("ConsStationToCode = {0};{1}", ConsStationToCode.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("ConsStationToName = {0};{1}", ConsStationToName.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("ConsCountryToCode = {0};{1}", ConsCountryToCode.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("ConsCountryToName = {0};{1}", ConsCountryToName.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("ConsWagonData = {0};{1}", ConsWagonData.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("ConsCargoData = {0};{1}", ConsCargoData.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("ConsTransType = {0};{1}", ConsTransType.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("AlreadySent = {0};{1}", AlreadySent.ToLog(), Environment.NewLine);
            
            // Each link's lines are followed by a dashed separator; with an empty list only this
            // section heading is written.
            logBuilder.AppendFormat("    == EData links =={0}",Environment.NewLine);
            foreach (var link in PiPackageToEDataList)
            {
                logBuilder.AppendLine(link.ToString());
                logBuilder.AppendLine("    ------------");
            }

            // Derived output comes last, after the link section, and is appended without any extra
            // separator.
            logBuilder.Append(ToStringAdditional());

            return logBuilder.ToString();
        }
    }

}
