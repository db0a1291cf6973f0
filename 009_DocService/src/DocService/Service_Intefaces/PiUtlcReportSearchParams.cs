/*
 * Carries the filter for the pre-inform report search: report type, a creation-date range,
 * document number, station and client codes, a list of package statuses and a sort mode. The two
 * dates travel over the contract as private strings in a fixed day.month.year hour:minute:second
 * form, and the public FromDate and ToDate properties convert to and from them on every get and
 * set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace PreInform.DocService.Interface
{
    /// <summary>
    /// Класс фильтра поиска отчета предварительного информирования УТЛК
    /// </summary>
    [DataContract]
    public class PiUtlcReportSearchParams
    {
        public enum ReportTypeEnum
        {
            Export = 0,  //Экспорт
            Tranzit = 1  //Транзит
        }

        public enum SortModeEnum
        {
            SortByDocNumAsc = 0,
            SortByDocNumDesc = 1,
            SortDocTimeTimeAsc = 2,
            SortDocTimeDesc = 3,
            SortClientCodeAsc = 4,
            SortClientCodeDesc = 5,
            SortStationOutCodeAsc = 6,
            SortStationOutCodeDesc = 7,
            SortPiStatusAsc = 8,
            SortPiStatusDesc = 9
        }

        /// <summary>
        /// ReportType is not nullable, so an unset value is Export, the zero member.
        /// </summary>
        [DataMember]
        public ReportTypeEnum ReportType { get; set; }

        /// <summary>
        /// This private string is the member that is serialized; FromDate itself carries no
        /// DataMember and is not sent.
        /// </summary>
        [DataMember]
        private string FromDateWeb { get; set; }

        //Дата создания документа (здесь указывать локальное время)
        public DateTime? FromDate
        {
            // Each read parses the string again, so a value that arrived in another format reads
            // back as null rather than throwing.
            get { return ParseDateString(FromDateWeb); }
            // Setting null stores an empty string, which the getter turns back into null.
            set { FromDateWeb = FormatDateString(value); }
        }

        [DataMember]
        private string ToDateWeb { get; set; }

        //Дата создания документа (здесь указывать локальное время)
        public DateTime? ToDate
        {
            get { return ParseDateString(ToDateWeb); }           
            set { ToDateWeb = FormatDateString(value); }
        }
                
        /// <summary> 
        /// Номер ЭТрН/ЭДО 
        /// </summary>
        [DataMember]
        public string DocNum { get; set; }

        /// <summary> 
        /// Станция отправления 
        /// </summary>        
        [DataMember]
        public string StnFromCode { get; set; }

        [DataMember]
        public string StnOutCode { get; set; }

        [DataMember]
        public string ClientCode { get; set; }

        /// <summary>  Сортировка 
        /// <see cref="SortModeEnum">список</see> </summary>
        [DataMember]
        public SortModeEnum? SortMode { get; set; }

        [DataMember]
        public List<Int64> PIStatusList { get; set; }

        /// <summary>
        /// Day and month are zero-padded to two digits and hours use the 24-hour clock; the
        /// DateTime's Kind is not written, so whether the value was local or UTC is lost.
        /// </summary>
        private string FormatDateString(DateTime? value)
        {
            if (!value.HasValue)
            {
                return string.Empty;
            }
            return value.Value.ToString("dd.MM.yyyy HH:mm:ss");
        }

        /// <summary>
        /// Null or empty input yields null without parsing; otherwise the text must match the
        /// pattern exactly, and AssumeLocal marks the result as local time.
        /// </summary>
        private DateTime? ParseDateString(string date)
        {
            if (String.IsNullOrEmpty(date))
            {
                return null;
            }

            DateTime convertedDate;

            if (DateTime.TryParseExact(date, "dd.MM.yyyy HH:mm:ss",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.AssumeLocal,
                out convertedDate))
            {
                return convertedDate;
            }
            // A string that does not match the pattern also yields null, so a malformed value
            // looks the same as an unset one.
            return null;
        }


        //Для отладки
        public override string ToString()
        {
            var logBuilder = new StringBuilder();
            logBuilder.AppendFormat("======== Pre-inform report utlc filter data ======== {0}", Environment.NewLine);
            logBuilder.AppendFormat("ReportType = {0};{1}", ((int) ReportType).ToString(), Environment.NewLine);
            logBuilder.AppendFormat("FromDate = {0};{1}", FromDate.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("ToDate = {0};{1}", ToDate.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("DocNum = {0};{1}", DocNum.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("StnFromCode = {0};{1}", StnFromCode.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("StnOutCode = {0};{1}", StnOutCode.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("ClientCode = {0};{1}", ClientCode.ToLog(), Environment.NewLine);
            // The status list is joined with commas; a null list prints as an empty value rather
            // than null, because ListToStringWithSeparator returns an empty string for null.
            logBuilder.AppendFormat("PIStatus = {0};{1}", PIStatusList.ListToStringWithSeparator(","), Environment.NewLine);
            logBuilder.AppendFormat("SortMode = {0};", ((int?)SortMode ?? 0).ToString());
            return logBuilder.ToString();
        }
    }
}
