/*
 * Extends a pre-inform package with the full electronic-document records that belong to it, so one
 * object carries the package fields and its documents together. The constructor copies each field
 * from an existing package and starts the document list empty for the caller to fill. The
 * ToStringAdditional override appends each document's log text after the base package output.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace PreInform.DocService.Interface
{
    /// <summary>
    /// Класс реквизитов пакета предварительного информирования дополненный реквизитами электронных документов
    /// </summary>
    [DataContract]
    public class PiFullPackageInfo : PiPackageInfo
    {
        public PiFullPackageInfo(PiPackageInfo pkg)
        {
            // Header and the link list are assigned by reference, not cloned, so edits made
            // through either object show in both.
            Header = pkg.Header;
            Num = pkg.Num;
            CreateDate = pkg.CreateDate;
            LastSendDate = pkg.LastSendDate;
            Status = pkg.Status;
            Note = pkg.Note;
            ConsIdent = pkg.ConsIdent;
            ConsSeria = pkg.ConsSeria;
            ConsNum = pkg.ConsNum;
            ConsStatus = pkg.ConsStatus;
            ConsStationFromCode = pkg.ConsStationFromCode;
            ConsStationFromName = pkg.ConsStationFromName;
            ConsStationToCode = pkg.ConsStationToCode;
            ConsStationToName = pkg.ConsStationToName;
            ConsCountryToCode = pkg.ConsCountryToCode;
            ConsCountryToName = pkg.ConsCountryToName;
            ConsWagonData = pkg.ConsWagonData;
            ConsCargoData = pkg.ConsCargoData;
            ConsTransType = pkg.ConsTransType;
            PiPackageToEDataList = pkg.PiPackageToEDataList;
            AlreadySent = pkg.AlreadySent;
            EDataList = new List<EDataInfo>();
        }

        //Реквизиты электронных документов
        [DataMember]
        public List<EDataInfo> EDataList { get; set; }

        protected override string ToStringAdditional()
        {
            var logBuilder = new StringBuilder();
            // AppendLine with a newline argument writes two line breaks, leaving a blank line
            // between the link section and the document entries.
            logBuilder.AppendLine(Environment.NewLine);
            foreach (var info in EDataList)
            {                
                logBuilder.AppendLine(info.ToString());                
            }

            return logBuilder.ToString();
        }
    }
}
