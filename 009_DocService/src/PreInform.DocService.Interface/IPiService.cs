using System;
using System.Collections.Generic;
using System.ServiceModel;
using LordaLia.WebOffice;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.WCFErrorHandlers;

namespace PreInform.DocService.Interface
{
    /// <summary>
    /// The Namespace value becomes the XML namespace of every message and SOAP action in this
    /// contract, so changing it breaks existing clients. Operation and parameter names are part of
    /// the wire format too, so renaming one, even just to fix the edrpou/Edrpou casing mismatch in
    /// SaveEData, changes the message elements clients send. Each operation declares ErrorsFault so
    /// that fault reaches callers as a typed fault. Errors not declared this way arrive only as a
    /// generic fault.
    /// </summary>
    [ServiceContractAttribute(Namespace = "lordalia:preinform")]
    public interface IPiService
    {
        /// <summary>
        /// Подготовка передачи e-mail.
        /// Выполняется в центре обработки.
        /// </summary>
        /// <returns>Подтверждение получения email</returns>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        EDataInfo SaveEData(string edrpou, string ekkCode, EDataInfo eDataInfo);

        /// <summary>
        /// Добавление e-mail в сопроводительный документ.
        /// </summary>
        /// <returns>Модифицированный сопроводительный документ.</returns>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        EDataHeader AddEDataToCoverDoc(string Edrpou, string EkkCode, EDataHeader eDataHeader, CoverDocHeader coverDocHeader);

        /// <summary>
        /// Удаление e-mail из сопроводительного документа.
        /// </summary>
        /// <returns>Модифицированный сопроводительный документ.</returns>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        EDataHeader RemoveEDataFromCoverDoc(string Edrpou, string EkkCode, EDataHeader eDataHeader, CoverDocHeader coverDocHeader);

        /// <summary>
        /// Добавление e-mail в набор документов.
        /// </summary>
        /// <returns>Модифицированный набор документов.</returns>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PiPackageHeader AddEDataToPiPackage(string Edrpou, string EkkCode, EDataHeader eDataHeader, PiPackageHeader piPackageHeader);

        /// <summary>
        /// Удаление e-mail из набора документов.
        /// </summary>
        /// <returns>Модифицированный набор документов.</returns>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PiPackageHeader RemoveEDataFromPiPackage(string Edrpou, string EkkCode, EDataHeader eDataHeader, PiPackageHeader piPackageHeader);

        /// <summary>
        /// Возвращает все новые EData пакеты от данного EDRPOU и EKKCode с Vmin или больше,
        /// но меньше Vmax (где Vmax - в примарном хранилище с рангом +1)
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<EDataHeader> GetEDataChanges(string Edrpou, string EkkCode, ulong minRevision);

        /// <summary>
        /// Takes an EDataHeader, the type GetEDataChanges returns, and gives back the full
        /// EDataInfo for it.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        EDataInfo GetEData(string Edrpou, string EkkCode, EDataHeader eDataHeader);


        /// <summary>
        /// Unlike the add and remove operations, this one selects the cover document by its numeric
        /// id rather than by a CoverDocHeader.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<EDataInfo> GetEDataForCoverDoc(string Edrpou, string EkkCode, Int64 coverDocId);

        /// <summary>
        /// Возвращает все новые PI пакеты от данного EDRPOU и EKKCode с Vmin или больше,
        /// но меньше Vmax (где Vmax - в примарном хранилище с рангом +1)
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<PiPackageHeader> GetPiPackageChanges(string Edrpou, string EkkCode, ulong minRevision);

        /// <returns>Информацию о пакете </returns>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PiPackageInfo GetPiPackage(string Edrpou, string EkkCode, PiPackageHeader piPackageHeader);

        /// <summary>
        /// Метод используется в веб интерфейсе, ЦП использует GetPiPackageListSoap
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PagedArray<PiFullPackageInfo> GetPiPackageList(string Edrpou, string EkkCode, PiPackageSearchParams filter);

        /// <summary>
        /// Подписывает пакет ДАНЫХ Оператором связи
        /// Затем перемещает пакет в исходящие 
        /// </summary>
        /// <returns>Заголовок пакета с доп.информацией</returns>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PiPackageHeader SendPiPackage(string Edrpou, string EkkCode, PiPackageHeader piPackageHeader);

        /// <summary>
        /// Запрос отчета по ЮТЛК.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<PiUtlcReportRow> GetPiUtlcReport(string Edrpou, string EkkCode, PiUtlcReportSearchParams filter);
    }
}
