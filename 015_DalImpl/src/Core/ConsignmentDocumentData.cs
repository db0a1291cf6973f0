/*
 * Carries a consignment document as a data contract, named FullConsignmentDocument on the wire.
 * Create fills it from an IConsignmentDocument and derives Treatment from the state name. The two
 * XmlDocument attachments are not data members; they travel only through DocumentBytes. On write
 * it packs Document, or else DocumentEgu27, into UTF-8 bytes, and on read it sorts the bytes by
 * root element name. PreprocessCarriers and PostprocessCarriers are mirror steps for blank codes
 * "97" and "95". The first moves the contractual carrier from CimInfo to the head of Carriers,
 * marked Status 0. The second finds that Status 0 entry and moves it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom.Core.States;
using LordaLia.WebOffice.Dom.Nsi;
using LordaLia.WebOffice.Dom.Nsi.Utils;

namespace LordaLia.WebOffice.Dom.Core
{
    /// <summary>
    /// The contract name differs from the class name, so clients see this type as
    /// FullConsignmentDocument.
    /// </summary>
    [DataContract(Name = "FullConsignmentDocument")]
    public class ConsignmentDocumentData
    {
        #region Properties
        [DataMember]
        public ValidationResult ValidationResult { get; set; }
        [DataMember]
        public string StateName { get; set; }
        [DataMember]
        public string StateDate { get; set; }
        [DataMember]
        public string OID { get; set; }
        [DataMember]
        public string SignMode { get; set; }
        [DataMember]
        public Consignment Content { get; set; }
        /// <summary>
        /// The only data member carrying the XML attachments, because Document and DocumentEgu27
        /// themselves have no DataMember attribute.
        /// </summary>
        [DataMember]
        public byte[] DocumentBytes
        {
            get
            {
                if (Document == null && DocumentEgu27 == null)
                {
                    return null;
                }

                using (var mstream = new MemoryStream())
                {
                    var settings = new XmlWriterSettings();
                    // UTF8Encoding(false) leaves out the byte-order mark, so the bytes start
                    // directly with the XML.
                    settings.Encoding = new UTF8Encoding(false);
                    using (var writer = XmlWriter.Create(mstream, settings))
                    {
                        // When both documents are set, only Document is written and DocumentEgu27
                        // does not reach the other side.
                        if (Document != null)
                        {
                            Document.Save(writer);
                        }
                        else if (DocumentEgu27 != null)
                        {
                            DocumentEgu27.Save(writer);
                        }
                    }
                    // Read after the writer's using block has disposed it, so all output has been
                    // flushed into the stream.
                    return mstream.ToArray();
                }
            }
            set
            {
                // Null clears both attachments.
                if (value == null)
                {
                    Document = null;
                    DocumentEgu27 = null;
                    return;
                }
                using (var mstream = new MemoryStream(value))
                {
                    var xmlDoc = new XmlDocument();
                    // A null resolver stops Load from fetching external DTDs or entities while
                    // parsing the bytes.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(mstream);
                    XmlElement docEl = xmlDoc.DocumentElement;
                    // A root named "qualenix-doc" fills Document and "EGU27" fills DocumentEgu27.
                    // Any other root is ignored, and neither property is touched in that case.
                    if (docEl.Name == "qualenix-doc")
                    {
                        Document = new XmlDocument();
                        // Reloading from the root's OuterXml keeps only the root element, dropping
                        // the XML declaration and any nodes outside the root.
                        Document.LoadXml(docEl.OuterXml);
                    }
                    else if (docEl.Name == "EGU27")
                    {
                        DocumentEgu27 = new XmlDocument();
                        DocumentEgu27.LoadXml(docEl.OuterXml);
                    }
                }
            }
        }

        private XmlDocument _Document;
        public XmlDocument Document
        {
            get { return _Document; }
            set
            {
                _Document = value;
            }
        }

        private XmlDocument _DocumentEgu27;
        public XmlDocument DocumentEgu27
        {
            get { return _DocumentEgu27; }
            set
            {
                _DocumentEgu27 = value;
            }
        }

        [DataMember]
        public int Revision { get; set; }
        [DataMember]
        public Treatment? Treatment { get; set; }

        /// <summary>
        /// Данные о статусах подписей
        /// </summary>
        [DataMember]
        public List<SignatureInfo> SignatureInfos { get; set; }

        /// <summary>
        /// Состояние узла подписей и электронных платежей
        /// </summary>
        [DataMember]
        public string SignatureState { get; set; }

        #endregion // Properties

        #region Static
        public static ConsignmentDocumentData Create(IConsignmentDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            // StateDate, SignatureInfos and SignatureState are not copied here and stay null.
            return new ConsignmentDocumentData
            {
                Content = document.Content,
                OID = document.OID,
                SignMode = document.SignMode,
                StateName = document.StateName,
                ValidationResult = document.ValidationResult,
                Revision = document.Revision,
                Treatment = TreatmentFromDocument(document),
                Document = document.Document,
                DocumentEgu27 = document.DocumentEgu27
            };
        }

        /// <summary>
        /// Maps the state name to a direction; for example "RecDraftStateName" gives Arrival, while
        /// "DraftStateName" or any unlisted name gives Departure.
        /// </summary>
        private static Treatment TreatmentFromDocument(IConsignmentDocument document)
        {
            switch (document.StateName)
            {
                case "DeletedStateName":
                case "DraftStateName":
                case "SendingStateName":
                case "RegisteredStateName":
                case "ReclaimingStateName":
                case "AcceptedStateName":
                    return Core.Treatment.Departure;

                case "DeliveredStateName" :
                case "RecDraftStateName" :
                case "RecSendingStateName" :
                case "RecievedStateName" :
                case "RecReclaimingStateName" :
                case "UncreditedStateName" :
                    return Core.Treatment.Arrival;

                default :
                    return Core.Treatment.Departure;
            }
        }

        #region Preprocessing/postprocessing

        /// <summary>
        /// Changes docData.Content in place and returns nothing; a null docData or Content is
        /// ignored.
        /// </summary>
        public static void PreprocessCarriers(ConsignmentDocumentData docData)
        {
            if (docData == null || docData.Content == null)
            {
                return;
            }
            BlankInfo blankInfo = docData.Content.BlankInfo;

            // && binds tighter than ||, so this returns when BlankInfo is null or its code is
            // neither "97" nor "95"; for example, code "96" returns here.
            if (blankInfo == null || blankInfo.Code != "97" && blankInfo.Code != "95")
            {
                return; // Преобразования применяются только к накладным прямого и смешанного типа
            }
            
            if (docData.Content.Carriers == null)
            {
                // Created so that the Insert at the end has a list to work on.
                docData.Content.Carriers = new List<CarrierSmgs>();
            }

            // step 1. Подставляем английские наименования перевозчиков
            List<CarrierSmgs> carriers = docData.Content.Carriers;
            // A name is replaced only when its English counterpart is non-empty, and carriers with
            // null Info are left alone.
            carriers.ForEach(carrier => 
                {
                    if (carrier.Info != null)
                    {
                        if (!string.IsNullOrEmpty(carrier.Info.EnglishName))
                        {
                            carrier.Info.Name = carrier.Info.EnglishName;
                        }
                        if (!string.IsNullOrEmpty(carrier.Info.EnglishShortName))
                        {
                            carrier.Info.ShortName = carrier.Info.EnglishShortName;
                        }
                    }
                });

            // step 2. Перекидываем договорного (собственного перевозчика) в раздел Carriers
            CimInfo cimInfo = docData.Content.CimInfo;
            if (cimInfo == null)
            {
                return;
            }
            // With no usable contractual carrier, ContractualCarrier is reset to an empty Carrier
            // and nothing is added to the list.
            if (cimInfo.ContractualCarrierSmgs == null || cimInfo.ContractualCarrierSmgs.Info == null)
            {
                cimInfo.ContractualCarrier = new Carrier();
                return;
            }

            // Status 0 is the marker PostprocessCarriers searches for to move this entry back.
            cimInfo.ContractualCarrierSmgs.Info.Status = 0;
            if (!string.IsNullOrEmpty(cimInfo.ContractualCarrierSmgs.Info.EnglishName))
            {
                cimInfo.ContractualCarrierSmgs.Info.Name = cimInfo.ContractualCarrierSmgs.Info.EnglishName;
            }
            if (!string.IsNullOrEmpty(cimInfo.ContractualCarrierSmgs.Info.EnglishShortName))
            {
                cimInfo.ContractualCarrierSmgs.Info.ShortName = cimInfo.ContractualCarrierSmgs.Info.EnglishShortName;
            }
            // The same object is also still referenced by cimInfo.ContractualCarrierSmgs, which is
            // not cleared here.
            carriers.Insert(0, cimInfo.ContractualCarrierSmgs);
        }

        /// <summary>
        /// Reverses PreprocessCarriers for the same blank codes, moving the Status 0 carrier out of
        /// Carriers into CimInfo.
        /// </summary>
        public static void PostprocessCarriers(ConsignmentDocumentData docData)
        {
            if (docData == null || docData.Content == null)
            {
                return;
            }

            BlankInfo blankInfo = docData.Content.BlankInfo;

            if (blankInfo == null || blankInfo.Code != "97" && blankInfo.Code != "95")
            {
                return; // Преобразования применяются только к накладным прямого и смешанного типа
            }

            List<CarrierSmgs> carriers = docData.Content.Carriers;
            if (carriers == null)
            {
                return;
            }

            // Проверим, есть ли в коллекции carriers элемент в качестве перевозчика
            // договорного перевозчика
            CarrierSmgs contractualCarrier = 
                carriers.Find(x => x.Info != null && x.Info.Status == 0);

            // Find returns the first match only, so if several carriers have Status 0, only the
            // first is moved. With no match, CimInfo is left unchanged.
            if (contractualCarrier != null)
            {
                if (docData.Content.CimInfo == null)
                {
                    // CimInfo is created when missing so that the carrier has somewhere to go.
                    docData.Content.CimInfo = new CimInfo();
                }
                docData.Content.CimInfo.ContractualCarrierSmgs = contractualCarrier;
                // Removing it keeps the carrier from appearing both in the list and in CimInfo.
                carriers.Remove(contractualCarrier);
            }
        }
        #endregion //Preprocessing/postprocessing
        #endregion // Static
    }

    /// <summary>
    /// Every field, including DateTime, is a plain string, so no format is checked here.
    /// </summary>
    [DataContract]
    public class SignatureInfo
    {
        /// <summary>
        /// Дата и время подписи
        /// </summary>
        [DataMember]
        public string DateTime { get; set; }
        /// <summary>
        /// Страница на которой была выполнена подпись
        /// </summary>
        [DataMember]
        public string Operation { get; set; }
        /// <summary>
        /// Должность работника
        /// </summary>
        [DataMember]
        public string StaffPost { get; set; }
        /// <summary>
        /// Установка организации
        /// </summary>
        [DataMember]
        public string Establishment { get; set; }
        /// <summary>
        /// ФИО работника
        /// </summary>
        [DataMember]
        public string Name { get; set; }
    }
}
