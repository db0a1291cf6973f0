/*
 * Carries the filter, paging and sort settings for a pre-inform package search: an optional date
 * range, document number, station, sender, receiver and cargo codes, a start index with a maximum
 * count, and a sort mode. All properties are nullable or reference types, so a caller sets only
 * the criteria it needs. ToString renders every setting on its own line for debugging.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

namespace PreInform.DocService.Interface
{
    /// <summary>
    /// Класс фильтра поиска пакетов предварительного информирования
    /// </summary>
    [DataContract]
    public class PiPackageSearchParams
    {
        /// <summary>
        /// Values come in ascending and descending pairs: each even number sorts ascending and the
        /// next odd number sorts descending by the same key, for example 6 and 7 both sort by
        /// departure station code.
        /// </summary>
        public enum SortModeEnum
        {
            SortByPiNumAsc = 0,
            SortByPiNumDesc = 1,
            SortByDocNumAsc = 2,
            SortByDocNumDesc = 3,
            SortSetTimeAsc = 4,
            SortSetTimeDesc = 5,
            SortStationFromCodeAsc = 6,
            SortStationFromCodeDesc = 7,
            SortStationToCodeAsc = 8,
            SortStationToCodeDesc = 9,
            SortPiStatusAsc = 10,
            SortPiStatusDesc = 11
        }

        /// <summary> Время отменено </summary>
        [DataMember]
        public DateTime? FromDate { get; set; }

        /// <summary> Время отмены </summary>
        [DataMember]
        public DateTime? ToDate { get; set; }

        /// <summary> Номер ЭТрН/ЭДО </summary>
        [DataMember]
        public string DocNum { get; set; }

        /// <summary> Станция отправления </summary>        
        [DataMember]
        public string StnFrom { get; set; }

        /// <summary> Станиция назначения</summary>
        [DataMember]
        public string StnTo { get; set; } //to_code

        /// <summary> Отправитель</summary>
        [DataMember]
        public string SenderCode { get; set; }


        /// <summary> Получатель</summary>
        [DataMember]
        public string ReceiverCode { get; set; }

        /// <summary> Код груза</summary>
        [DataMember]
        public string CargoCode { get; set; }

        /// <summary> Стартовый индекс строки для запроса</summary>
        [DataMember]
        public int? StartIndex { get; set; }

        /// <summary>  Кол-во записей</summary>
        [DataMember]
        public int? MaxCount { get; set; }

        /// <summary>  сортировка</summary>
        [DataMember]
        public SortModeEnum? SortMode { get; set; }

        //Для отладки
        public override string ToString()
        {
            var logBuilder = new StringBuilder();
            logBuilder.AppendFormat("======== Pre-inform package filter data ======== {0}", Environment.NewLine);
            // Dates use the current culture's default format, unlike the fixed string format used
            // by the report filter.
            logBuilder.AppendFormat("FromDate = {0};{1}", FromDate.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("ToDate = {0};{1}", ToDate.ToLog(), Environment.NewLine);
            // Empty strings are logged as null, the same as unset ones.
            logBuilder.AppendFormat("DocNum = {0};{1}", DocNum.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("StnFrom = {0};{1}", StnFrom.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("StnTo = {0};{1}", StnTo.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("SenderCode = {0};{1}", SenderCode.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("ReceiverCode = {0};{1}", ReceiverCode.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("CargoCode = {0};{1}", CargoCode.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("StartIndex = {0};{1}", StartIndex.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("MaxCount = {0};{1}", MaxCount.ToLog(), Environment.NewLine);
            // The enum is cast to int so the number appears rather than the member name, and an
            // unset SortMode logs as 0, the same number as SortByPiNumAsc, so the log does not
            // tell those two apart.
            logBuilder.AppendFormat("SortMode = {0};", ((int?)SortMode ?? 0).ToString());
            return logBuilder.ToString();
        }
    }
}
