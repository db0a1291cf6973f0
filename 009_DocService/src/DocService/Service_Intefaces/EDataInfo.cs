using System;
using System.Runtime.Serialization;
using System.Text;

namespace PreInform.DocService.Interface
{
    /// <summary>
    /// Класс реквизитов электронного документа
    /// </summary>
    [DataContract]
    public class EDataInfo
    {
        /// <summary>
        /// Creates an empty header so ToString can run on a new instance. DataContractSerializer
        /// does not call this constructor, so a message without a header leaves Header null.
        /// </summary>
        public EDataInfo()
        {
            Header = new EDataHeader();
        }


        /// <summary>
        /// Заголовок
        /// </summary>
        [DataMember]
        public EDataHeader Header { get; set; }

        /// <summary>
        /// Статус 
        /// (Формат:0 - Ошибка в обработке, 1 - Обработан)
        /// </summary>
        [DataMember]
        public long? Status { get; set; }

        /// <summary>
        /// Тип электронного документа
        /// </summary>
        [DataMember]
        public ulong DocType { get; set; }

        /// <summary>
        /// Ид сопроводительного докумета
        /// (Обязательный)
        /// </summary>
        [DataMember]
        public long? СoverDocId { get; set; }

        /// <summary>
        /// Данные электронного документа
        /// </summary>
        [DataMember]
        public byte[] Data { get; set; }

        public override string ToString()
        {
            var logBuilder = new StringBuilder();

            logBuilder.AppendFormat("======== Electronic data ========{0}", Environment.NewLine);
            // Header must be non-null here. Header text ends without a newline, so the line break
            // added here closes it.
            logBuilder.AppendFormat("{0}{1}", Header.ToString(), Environment.NewLine);
            logBuilder.AppendFormat("Status = {0}{1}", Status.ToLog(), Environment.NewLine);
            logBuilder.AppendFormat("СoverDocId = {0}{1}", СoverDocId.ToLog(), Environment.NewLine);
            // DocType is not nullable and is always printed. Data is never written to the log. The
            // last line ends with ';' and no newline.
            logBuilder.AppendFormat("DocType = {0};", DocType.ToString());

            return logBuilder.ToString();
        }
    }

    /// <summary>
    /// Класс заголовка электронного документа
    /// </summary>
    [DataContract]
    public class EDataHeader : Header
    {
        /// <summary>
        /// Версия
        /// </summary>
        [DataMember]
        public string Version { get; set; }

        public override string ToString()
        {
            var logBuilder = new StringBuilder();

            logBuilder.AppendLine(base.ToString());
            logBuilder.AppendFormat("Version = {0};", Version.ToLog());

            return logBuilder.ToString();
        }
    }
}
