/*
 * Holds one row of the pre-inform report: document identity, number and date, client, wagon and
 * cargo summaries, departure, reload and destination stations, planned arrival date, scan and
 * electronic-document info, sending date and package status. It is a plain data contract with no
 * logic of its own beyond ToString, which renders every value for debugging.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

namespace PreInform.DocService.Interface
{
    /// <summary>
    /// Класс строки отчета предварительного информирования УТЛК
    /// </summary>
    [DataContract]
    public class PiUtlcReportRow
    {
        /// <summary>
        /// The empty constructor leaves every property at its default: strings and nullable dates
        /// null, and PiStatus 0.
        /// </summary>
        public PiUtlcReportRow()
            {}

        /// <summary>
        /// Идентификатор Документа
        /// </summary>
        [DataMember]
        public String ConsIdent { get; set; }
        
        /// <summary>
        /// Номер Документа
        /// </summary>
        [DataMember]
        public String ConsNum { get; set; }

        /// <summary>
        /// Дата Документа
        /// </summary>
        [DataMember]
        public DateTime? ConsDate { get; set; }

        /// <summary>
        /// Данные клиента
        /// </summary>
        [DataMember]
        public String ClientInfo { get; set; }

        /// <summary>
        /// Данные по вагонам
        /// </summary>
        [DataMember]
        public String WagonInfo { get; set; }

        /// <summary>
        /// Данные по грузам
        /// </summary>
        [DataMember]
        public String CargoInfo { get; set; }

        /// <summary>
        /// код станции отправления
        /// </summary>
        [DataMember]
        public String StnFromCode { get; set; }

        /// <summary>
        /// наименование станции отправления
        /// </summary>
        [DataMember]
        public String StnFromName { get; set; }

        /// <summary>
        /// код станции перегрузки
        /// </summary>
        [DataMember]
        public String StnReloadCode { get; set; }

        /// <summary>
        /// наименование станции перегрузки
        /// </summary>
        [DataMember]
        public String StnReloadName { get; set; }

        /// <summary>
        /// код станции назначения
        /// </summary>
        [DataMember]
        public String StnOutCode { get; set; }

        /// <summary>
        /// наименование станции назначения
        /// </summary>
        [DataMember]
        public String StnOutName { get; set; }

        //Дата планируемого прибытия ЭТрН
        [DataMember]
        public DateTime? DocPlanOutDate { get; set; }

        //информация по сканам
        [DataMember]
        public String ScanInfo { get; set; }

        //информация по актуальному ЭД
        [DataMember]
        public String EDocInfo { get; set; }

        //состояние обработки Пи
        [DataMember]
        public Nullable<DateTime> PiSendingDate { get; set; }

        //Статус пакета
        [DataMember]
        public long PiStatus { get; set; }


        //Для отладки
        public override string ToString()
        {
            var logBuilder = new StringBuilder();
            logBuilder.AppendFormat("======== Pre-inform utlc-report data ========{0}", Environment.NewLine);
            // The log labels DocIdent, DocNum and DocDate differ from the property names
            // ConsIdent, ConsNum and ConsDate, so searching the log text by property name will
            // miss these three.
            logBuilder.AppendFormat("DocIdent = {0};{1}", ConsIdent.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("DocNum = {0};{1}", ConsNum.ToLog(), Environment.NewLine);
            // Dates are formatted by DateTime's default ToString under the current culture, and an
            // absent date shows as null.
            logBuilder.AppendFormat("DocDate = {0};{1}", ConsDate.ToLog(), Environment.NewLine);
            // Text fields print null when empty as well as when unset, because the string ToLog
            // treats both alike.
            logBuilder.AppendFormat("ClientInfo = {0};{1}", ClientInfo.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("WagonInfo = {0};{1}", WagonInfo.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("CargoInfo = {0};{1}", CargoInfo.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("StnFromCode = {0};{1}", StnFromCode.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("StnFromName = {0};{1}", StnFromName.ToLog(), Environment.NewLine);
            // Reload station fields are always logged; a row without a reload station shows null
            // for both.
            logBuilder.AppendFormat("StnReloadCode = {0};{1}", StnReloadCode.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("StnReloadName = {0};{1}", StnReloadName.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("StnOutCode = {0};{1}", StnOutCode.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("StnOutName = {0};{1}", StnOutName.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("DocPlanOutDate = {0};{1}", DocPlanOutDate.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("ScanInfo = {0};{1}", ScanInfo.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("EDocInfo = {0};{1}", EDocInfo.ToLog(), Environment.NewLine);
            // PiSendingDate is declared as Nullable<DateTime>, the same type as DateTime?, so it
            // uses the same ToLog overload as the other dates.
            logBuilder.AppendFormat("PiSendingDate = {0};{1}", PiSendingDate.ToLog(), Environment.NewLine);
            // PiStatus is a non-nullable long, so it goes through plain ToString and logs 0 when
            // never set, never null.
            logBuilder.AppendFormat("PiStatus = {0};{1}", PiStatus.ToString(), Environment.NewLine);
            // Unlike the other log formats in these types, the last line here also ends with a
            // newline.
            return logBuilder.ToString();
        }

    }
}
