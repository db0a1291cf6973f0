using System.Collections.Generic;
using System.ServiceModel;
using LordaLia.WCFErrorHandlers;
using LordaLia.WebOffice;

namespace PreInform.DocService.Interface
{
    /// <summary>
    /// Сервис работы с пакетами предварительного информирования УТЛК.
    /// </summary>
    [ServiceContract(Namespace = "lordalia:preinform")]    
    public interface IPiHubService
    {
        /// <summary>
        /// Сохранить электронный документ.
        /// </summary>
        /// <param name="eDataInfo">Электронный документ</param>
        /// <returns>Сохраненный электронный документ</returns>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        EDataInfo SaveEData(EDataInfo eDataInfo);

        /// <summary>
        /// Добавить электронный документ к сопроводительному документу.
        /// </summary>
        /// <param name="eDataHeader">Заголовок электронного документа</param>
        /// <param name="coverDocHeader">Заголовок сопроводительного документа</param>
        /// <returns>Заголовок электронного документа</returns>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        EDataHeader AddEDataToCoverDoc(EDataHeader eDataHeader, CoverDocHeader coverDocHeader);

        /// <summary>
        /// Удалить электронный документ из сопроводительного документа.
        /// </summary>
        /// <param name="eDataHeader">Заголовок электронного документа</param>
        /// <param name="coverDocHeader">Заголовок сопроводительного документа</param>
        /// <returns>Заголовок электронного документа</returns>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        EDataHeader RemoveEDataFromCoverDoc(EDataHeader eDataHeader, CoverDocHeader coverDocHeader);

        /// <summary>
        /// Добавить электронный документ в пакет предварительного информирования.
        /// </summary>
        /// <param name="eDataHeader">Заголовок электронного документа</param>
        /// <param name="piPackageHeader">Заголовок пакета</param>
        /// <returns>Заголовок пакета</returns>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PiPackageHeader AddEDataToPiPackage(EDataHeader eDataHeader, PiPackageHeader piPackageHeader);

        /// <summary>
        /// Удалить электронный документ из пакета предварительного информирования.
        /// </summary>
        /// <param name="eDataHeader">Заголовок электронного документа</param>
        /// <param name="piPackageHeader">Заголовок пакета</param>
        /// <returns>Заголовок пакета</returns>            
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PiPackageHeader RemoveEDataFromPiPackage(EDataHeader eDataHeader, PiPackageHeader piPackageHeader);

        /// <summary>
        /// Получить заголовки электронных документов, измененных после указанной ревизии.
        /// </summary>
        /// <param name="minRevision">Ревизия</param>
        /// <returns>Список заголовков</returns>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<EDataHeader> GetEDataChanges(ulong minRevision);

        /// <summary>
        /// Получить электронный документ.
        /// </summary>
        /// <param name="eDataHeader">Заголовок электронного документа</param>
        /// <returns>Электронный документ</returns>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        EDataInfo GetEData(EDataHeader eDataHeader);

        /// <summary>
        /// Получить электронные документы сопроводительного документа.
        /// </summary>
        /// <param name="coverDocId">Ид сопроводительного документа</param>
        /// <returns>Список электронных документов</returns>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<EDataInfo> GetEDataForCoverDoc(long coverDocId);

        /// <summary>
        /// Получить заголовки пакетов, измененных после указанной ревизии.
        /// </summary>
        /// <param name="minRevision">Ревизия</param>
        /// <returns>Список заголовков пакетов</returns>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        List<PiPackageHeader> GetPiPackageChanges(ulong minRevision);

        /// <summary>
        /// Получить пакет предварительного информирования.
        /// </summary>
        /// <param name="piPackageHeader">Заголовок пакета</param>
        /// <returns>Пакет</returns>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PiPackageInfo GetPiPackage(PiPackageHeader piPackageHeader);

        /// <summary>
        /// Отправить пакет предварительного информирования.
        /// </summary>
        /// <param name="piPackageHeader">Заголовок пакета</param>
        /// <returns>Заголовок пакета</returns>
        [OperationContract]
        [FaultContract(typeof(ErrorsFault))]
        PiPackageHeader SendPiPackage(PiPackageHeader piPackageHeader);
    }
}
