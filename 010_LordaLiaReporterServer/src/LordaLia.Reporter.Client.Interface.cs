using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.Text;
using System.Xml;
using Reporter.Dom;

namespace Reporter.Client.Interface
{
/// <summary>
/// The namespace is part of the wire contract and must match the server's. Changing it makes every
/// operation unknown to the service.
/// </summary>
[ServiceContract(Namespace = "lordalia:reporter:user-service")]
public interface IInfoDocService 
{
	[OperationContract]
	List<ulong> GetChanges(ulong? minRevision);

	[OperationContract]
	DocumentInfo GetInfoDocument(ulong id);

	[OperationContract]
	List<ServiceTypeInfo> GetServiceList();
}

/// <summary> Клиент сервиса информационных документов.</summary>
public class InfoDocServiceClient : ClientBase<IInfoDocService>
{
	/// <summary>
	/// Uses the default web proxy; pass a binding from CreateWSHttpBinding(false) to bypass it.
	/// </summary>
	public InfoDocServiceClient(string serviceUri, X509Certificate2 clientCert)
		: this(serviceUri, clientCert, CreateWSHttpBinding(true))
	{
	}

	public InfoDocServiceClient(string serviceUri, X509Certificate2 clientCert, Binding binding)
		: base(binding, new EndpointAddress(serviceUri))
	{
		// Credentials must be set here, before the first use of Channel. Once the channel factory
		// opens, ClientBase makes its credentials read-only and later changes throw.
		ClientCredentials.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.ChainTrust;
		// Online revocation checking needs the revocation endpoints in the server certificate to
		// be reachable. If status cannot be determined, chain validation fails.
		ClientCredentials.ServiceCertificate.Authentication.RevocationMode = X509RevocationMode.Online;
		ClientCredentials.ClientCertificate.Certificate = clientCert;
	}

	/// <summary>
	/// Hides the protected base property to expose it publicly. The first access creates and opens
	/// the channel factory, which freezes the binding and credentials.
	/// </summary>
	public new IInfoDocService Channel
	{
		get { return base.Channel; }
	}

	public static WSHttpBinding CreateWSHttpBinding(bool UseDefaultWebProxy)
	{
		// Transport security requires an https address. An http serviceUri is rejected when the
		// channel is created.
		WSHttpBinding binding = new WSHttpBinding(SecurityMode.Transport)
		{
			CloseTimeout = TimeSpan.FromMinutes(10),
			OpenTimeout = TimeSpan.FromMinutes(10),
			ReceiveTimeout = TimeSpan.FromMinutes(10),
			SendTimeout = TimeSpan.FromMinutes(10),
			TransactionFlow = false,
			HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
			MaxBufferPoolSize = 524288,
			MaxReceivedMessageSize = 300000000,
			MessageEncoding = WSMessageEncoding.Text,
			TextEncoding = Encoding.UTF8,
			UseDefaultWebProxy = UseDefaultWebProxy,
			ReaderQuotas = new XmlDictionaryReaderQuotas
			{
				MaxDepth = 64,
				MaxStringContentLength = 1048575,
				MaxArrayLength = 3200000,
				MaxBytesPerRead = 4096,
				MaxNameTableCharCount = 16384
			}
		};

		binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Certificate;
		// With SecurityMode.Transport the client certificate is presented at the HTTPS level set
		// above. The message-level setting is consulted only if the mode includes message
		// security.
		binding.Security.Message.ClientCredentialType = MessageCredentialType.Certificate;

		return binding;
	}
}

/// <summary> Интерфейс сервиса доступа клиентских приложений к службам системы.</summary>
[ServiceContract(Namespace = "lordalia:reporter:user-inform-service")]
public interface IInformService : IAuth
{
	#region kzo

	/// <summary>
	/// Получение информации об актуальных на текущую дату телеграммах КЗО.
	/// </summary>
	[OperationContract]
	List<KzoTelegramInfo> GetActualKzoList();

	/// <summary>
	/// Получение контента телеграммы с указанным уникальным номером.
	/// </summary>
	[OperationContract]
	string GetKzoRtpContentById(long telId);

	#endregion

	#region rtp

	/// <summary>
	/// Получение информации об актуальных на текущую дату телеграммах РТП.
	/// </summary>
	[OperationContract]
	List<RtpTelegramInfo> GetActualRtpList();

	#endregion

	#region wagon

	/// <summary>
	/// Получение информации о ваговлаельце, арендаторе, собственнике и специальных условиях указанного вагона.
	/// </summary>
	[OperationContract]
	WagonInfo GetWagonInfo(string wagonNum);

	/// <summary>
	/// The whole report comes back as one string and is therefore bounded by the reader quota on
	/// string length.
	/// </summary>
	[OperationContract]
    string GetWagonInfoReport(List<string> wagonNumList);

	[OperationContract]
	DocumentInfo GetWagonCardInfo(List<string> wagonNumList);

	[OperationContract]
	List<SpecialConditionInfo> GetSpecialConditionList();

	#endregion

	#region balance

	[OperationContract]
	List<RcpBalanceEntry> GetRcpBalanceList();
	#endregion

	#region etehpd
	[OperationContract]
    List<ETehPdSaldoEntry> GetETehPdSaldoList();

	[OperationContract]
    List<ETehPdSaldoEntry> GetETehPdSaldoListEx(string edrpou);

	[OperationContract]
    DocumentInfo GetETehPdInfoDocument(string edrpou, string payerCode, string agreementId, DateTime reportDate);

	#endregion
}

#region ext
/// <summary>
/// Sessions are allowed but not required, so this contract also works over bindings without session
/// support.
/// </summary>
[ServiceContract(SessionMode = SessionMode.Allowed)]
public interface IAuth
{

	/// <summary> Выолняет аутентификацию пользователя на сервере по клиентскому сертификату и
	/// отпечаток SHA-1 данных аутентификации.</summary>
	/// <param name="authDataSha1">Данные аутентификации хешированные по алгоритму SHA-1.</param>
	[OperationContract]
	void Login(string authDataSha1);

	[OperationContract]
	string[] GetUserRights();
}

#endregion

//------------------ DataContract ----------------------

#region main

#region ekk

/// <summary> Информация о клиенте, получаемая по договору.</summary>
[DataContract]
public class EkkClientInfo
{
	/// <summary>
	/// No Name or Order is given, so members are serialized alphabetically under their property
	/// names. Renaming a property changes the wire format for the other side.
	/// </summary>
	[DataMember]
	public string Edrpou { get; set; }
	[DataMember]
	public string Code { get; set; }
	[DataMember]
	public string AgreementId { get; set; }
	[DataMember]
	public string Direction { get; set; }
	[DataMember]
	public string Name { get; set; }
	[DataMember]
	public string RwCode { get; set; }
	[DataMember]
	public string RwName { get; set; }
	[DataMember]
	public string BaseStation { get; set; }
	[DataMember]
	public string BaseStationName { get; set; }
	[DataMember]
	public string CurrencyCode { get; set; }
	[DataMember]
	public string CurrencyName { get; set; }

	/// <summary>
	/// Code is labelled code7, and CurrencyCode and CurrencyName are left out of this text.
	/// </summary>
	public override string ToString()
	{
		return string.Format("EkkClientInfo: code7={0}, name={1}, edrpou={2}, rw_code={3}, rw_name={4}, direction={5}, base_station={6}, base_station_name={7}, agreement_id={8}", Code, Name, Edrpou, RwCode, RwName, Direction, BaseStation, BaseStationName, AgreementId);
	}
}


#endregion

#region rcp

/// <summary> Значения сальдо для платежного кода, полученные по результатам чтения документов RcpRpPbChyod.</summary>
[DataContract]
public class RcpBalanceEntry
{
	[DataMember]
	public string PayerCode { get; set; }

	/// <summary> Сальдо для  UsdSum.</summary>
	[DataMember]
	public string UsdSum { get; set; }

	/// <summary> Сальдо для  UahSum.</summary>
	[DataMember]
	public string UahSum { get; set; }

	/// <summary>Строковый вид информации о сальдо.</summary>
	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();

		builder.AppendFormat("------- Rcp balance data -------{0}", Environment.NewLine);
		builder.AppendFormat("PayerCode = {0}{1}", PayerCode.ToLog(), Environment.NewLine);
		// Only whether a value is present is written ("--" when null or empty, "---" otherwise);
		// the amount itself never appears in this text.
		builder.AppendFormat("UsdSum = {0}{1}", string.IsNullOrEmpty(UsdSum) ? "--" : "---", Environment.NewLine);
		builder.AppendFormat("UahSum = {0}{1}", string.IsNullOrEmpty(UahSum) ? "--" : "---", Environment.NewLine);

		return builder.ToString();
	}
} // class RcpBalanceEntry

#endregion

#region	etehpd

/// <summary> Класс, описывающий информацию о состоянии дебиторов по телем "ГЕНЕРАЛИЗОВАННАЯ ИНФОРМАЦИЯ ДЛЯ ВЕДЕНИЯ СЧЕТОВ И БАЛАНСА просроченной и обеспеченной ЗАДОЛЖЕННОСТИ ЮЛ-ТРАНЗИТОВ и ПОРОЖНЕГО РАССТОЯНИЯ".</summary>
[DataContract]
public class ETehPdSaldoEntry
{
	/// <summary> Код плательщика.</summary>
	[DataMember]
	public string PayerCode { get; set; }

	/// <summary> Код СЖД.</summary>
	[DataMember]
	public string RwCode { get; set; }

	/// <summary> Наименование СЖД.</summary>
	[DataMember]
	public string RwName { get; set; }

	/// <summary> id договора</summary>
	[DataMember]
	public string AgreeId { get; set; }

	/// <summary> Состояние счета в LRS</summary>
	[DataMember]
	public string Saldo_UAH { get; set; }

	/// <summary> Состояние счета в LRS</summary>
	[DataMember]
	public string Saldo_USD { get; set; }

	/// <summary> Состояние счета в LRS</summary>
	[DataMember]
	public string Saldo { get; set; }

	/// <summary> Тип задолженности счета</summary>
	[DataMember]
	public int? SaldoType { get; set; }

	/// <summary> Дата обновления</summary>
	[DataMember]
	public string SaldoDateTime { get; set; }

	/// <summary>Строковый вид информации о состоянии дебиторов.</summary>
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();

		sb.AppendFormat("------- ETehPd saldo data -------{0}", Environment.NewLine);
		sb.AppendFormat("PayerCode = {0}{1}", PayerCode.ToLog(), Environment.NewLine);
		sb.AppendFormat("RwCode = {0}{1}", RwCode.ToLog(), Environment.NewLine);
		// As in RcpBalanceEntry, Saldo is reduced to a presence mark, and Saldo_UAH, Saldo_USD and
		// AgreeId are not written at all.
		sb.AppendFormat("Saldo = {0}{1}", String.IsNullOrEmpty(Saldo) ? "--" : "---", Environment.NewLine);
		sb.AppendFormat("SaldoType = {0}{1}", SaldoType.ToLog(), Environment.NewLine);
		sb.AppendFormat("SaldoDateTime = {0}{1}", SaldoDateTime.ToLog(), Environment.NewLine);

		return sb.ToString();
	}
} // class ETehPdSaldoEntry

#endregion

#region kzo

/// <summary>
/// No Namespace is given, so the contract namespace is derived from the CLR namespace. Moving the
/// class breaks compatibility with the server.
/// </summary>
[DataContract]
public class KzoTelegramInfo
{
	#region public properties

	/// <summary>Id исходя из БД</summary>
	[DataMember]
	public long? TelId { get; set; }
	/// <summary>
	/// внешний ключ к telegrams. Id telegrams, к которой относится данная
	/// подробность; для всех записей, созданных в явном виде это поле должно
	/// иметь значение, равное id-шнику, т.е. id1.
	/// для записей, созданных "по восьмерке" (которая отслеживает двойку), это
	/// поле должно иметь значение, равное id2.
	/// если же запись создана по исходному номеру, этот столбец равняется NULL
	/// </summary>
	[DataMember]
	public long? TelIdMain { get; set; }
	/// <summary>
	/// тип подробности:
	/// 1 - коментарий к справке;
	/// 2 - условия отправки.
	/// </summary>
	[DataMember]
	public int TelVid { get; set; }
	/// <summary>
	/// условия проследования телефонограммы (ст. название, к справке N, от date.
	/// или "телефонограмма 5.4". или  а также данные, проследующие с
	/// телеграммой. указанные при ее приеме (со слов пред. ...), а так же
	/// скопированные из других поездов, вагонов и т.д.)
	/// почти всегда содержит несколько номеров справок
	/// </summary>
	[DataMember]
	public string ConditionOrder { get; set; }
	/// <summary>
	/// номер и дата справки.
	/// в некоторых телеграммах такого параметра нет
	/// </summary>
	[DataMember]
	public string NumAndDate { get; set; }
	[DataMember]
	public string Arrival { get; set; }
	[DataMember]
	public string Cargo { get; set; }
	[DataMember]
	public string Period { get; set; }
	[DataMember]
	public string Recipient { get; set; }
	[DataMember]
	public string Departure { get; set; }
	[DataMember]
	public string AdditionalInfo { get; set; }
	[DataMember]
	public string Stock { get; set; }
	[DataMember]
	public string Category { get; set; }
	/// <summary>
	/// Признак, указывающий действует ли телеграмма на текущий момент (1) или
	/// уже не действует (0 или null). В последнем случае она придет из таблицы
	/// Telegrams_History.
	/// </summary>
	[DataMember]
	public int? IsActual { get; set; }

	#endregion

	#region public methods

	/// <summary>
	/// Строковый вид информации о телеграмме КЗО.
	/// </summary>
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();

		sb.AppendFormat("------- Kzo telegram data -------{0}", Environment.NewLine);
		sb.AppendFormat("TelId = {0}{1}", this.TelId.ToLog(), Environment.NewLine);
		sb.AppendFormat("TelIdMain = {0}{1}", this.TelIdMain.ToLog(), Environment.NewLine);
		sb.AppendFormat("TelVid = {0}{1}", this.TelVid.ToLog(), Environment.NewLine);
		sb.AppendFormat("ConditionOrder = {0}{1}", this.ConditionOrder.ToLog(), Environment.NewLine);
		sb.AppendFormat("NumAndDate = {0}{1}", this.NumAndDate.ToLog(), Environment.NewLine);
		sb.AppendFormat("Arrival = {0}{1}", this.Arrival.ToLog(), Environment.NewLine);
		sb.AppendFormat("Cargo = {0}{1}", this.Cargo.ToLog(), Environment.NewLine);
		sb.AppendFormat("Period = {0}{1}", this.Period.ToLog(), Environment.NewLine);
		sb.AppendFormat("Recipient = {0}{1}", this.Recipient.ToLog(), Environment.NewLine);
		sb.AppendFormat("Departure = {0}{1}", this.Departure.ToLog(), Environment.NewLine);
		sb.AppendFormat("AdditionalInfo = {0}{1}", this.AdditionalInfo.ToLog(), Environment.NewLine);
		sb.AppendFormat("Stock = {0}{1}", this.Stock.ToLog(), Environment.NewLine);
		sb.AppendFormat("Category = {0}{1}", this.Category.ToLog(), Environment.NewLine);
		// The last line has no trailing newline, unlike the balance and saldo entries, which end
		// with one.
		sb.AppendFormat("IsActual = {0}", this.IsActual.ToLog());

		return sb.ToString();
	}

	#endregion
}

#endregion

#region rtp

[DataContract]
public class RtpTelegramInfo
{
	#region public properties

	/// <summary>Id исходя из БД</summary>
	[DataMember]
	public long? TelId { get; set; }
	/// <summary> номер злектронного РТП.</summary>
	[DataMember]
	public string Num { get; set; }
	/// <summary> дата и время создания РТП.</summary>
	[DataMember]
	public DateTime? Date { get; set; }
	/// <summary> ответственная администрация.</summary>
	[DataMember]
	public string OwnerAdm { get; set; }
	/// <summary> номера вагонов на запрет приема на станции отправления.</summary>
	[DataMember]
	public string Wagons { get; set; }
	/// <summary> дата и время начала запрета.</summary>
	[DataMember]
	public DateTime? StartDate { get; set; }
	/// <summary> дата и время окончания запрета.</summary>
	[DataMember]
	public DateTime? StopDate { get; set; }
	///<summary> запрещающая администрация.</summary>
	[DataMember]
	public string BanAdm { get; set; }
	///<summary> номер ЭЛ.РТП об отмене ранее направленного запрета.</summary>
	[DataMember]
	public string CancelNum { get; set; }
	///<summary> дата и время отмены запрета.</summary>
	[DataMember]
	public DateTime? CancelDate { get; set; }
	///<summary> дата и время начала отмены запрета.</summary>
	[DataMember]
	public DateTime? CancelStartDate { get; set; }
	///<summary> администрация, которая отменяет.</summary>
	[DataMember]
	public string CancelAdm { get; set; }

	#endregion

	#region public methods

	/// <summary>
	/// Строковый вид информации о телеграмме РТП.
	/// </summary>
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();

		sb.AppendFormat("------- Rtp telegram data -------{0}", Environment.NewLine);
		sb.AppendFormat("TelId = {0}{1}", this.TelId.ToLog(), Environment.NewLine);
		sb.AppendFormat("Num = {0}{1}", this.Num.ToLog(), Environment.NewLine);
		// Dates are formatted without seconds.
		sb.AppendFormat("Date = {0}{1}", this.Date.ToLog("dd.MM.yyyy HH:mm"), Environment.NewLine);
		sb.AppendFormat("OwnerAdm = {0}{1}", this.OwnerAdm.ToLog(), Environment.NewLine);
		sb.AppendFormat("Wagons = {0}{1}", this.Wagons.ToLog(), Environment.NewLine);
		sb.AppendFormat("StartDate = {0}{1}", this.StartDate.ToLog("dd.MM.yyyy HH:mm"), Environment.NewLine);
		sb.AppendFormat("StopDate = {0}{1}", this.StopDate.ToLog("dd.MM.yyyy HH:mm"), Environment.NewLine);
		sb.AppendFormat("BanAdm = {0}{1}", this.BanAdm.ToLog(), Environment.NewLine);
		sb.AppendFormat("CancelNum = {0}{1}", this.CancelNum.ToLog(), Environment.NewLine);
		sb.AppendFormat("CancelDate = {0}{1}", this.CancelDate.ToLog("dd.MM.yyyy HH:mm"), Environment.NewLine);
		sb.AppendFormat("CancelStartDate = {0}{1}", this.CancelStartDate.ToLog("dd.MM.yyyy HH:mm"), Environment.NewLine);
		sb.AppendFormat("CancelAdm = {0}", this.CancelAdm.ToLog());

		return sb.ToString();
	}

	#endregion
}

#endregion

#region wagon

[DataContract]
public class SpecialConditionInfo
{
	#region public properties

	/// <summary>Код</summary>
	[DataMember]
	public string Code { get; set; }

	/// <summary>Наименование</summary>
	[DataMember]
	public string Name { get; set; }

	/// <summary>Мнемо код</summary>
	[DataMember]
	public string MnemoCode { get; set; }

	#endregion

	#region public methods

	/// <summary>
	/// Строковый вид специального условия.
	/// </summary>
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();

		sb.AppendFormat("------- Special condition data -------{0}", Environment.NewLine);
		sb.AppendFormat("Code = {0}{1}", this.Code.ToLog(), Environment.NewLine);
		sb.AppendFormat("Name = {0}{1}", this.Name.ToLog(), Environment.NewLine);
		sb.AppendFormat("MnemoCode = {0}", this.MnemoCode.ToLog());

		return sb.ToString();
	}

	#endregion
}

[DataContract]
public class WagonInfo
{
    /// <summary>
    /// DataContractSerializer does not run constructors when it deserializes. These empty lists
    /// therefore exist only on instances created in code. A received WagonInfo has whatever the
    /// message carried, which can be null for any of the four lists.
    /// </summary>
    public WagonInfo()
    {
        NewBuildSpecialCond = new List<SpecialConditionInfo>();
        CloseRouteSpecialCond = new List<SpecialConditionInfo>();
        ExitBanSpecialCond = new List<SpecialConditionInfo>();
        OtherBanAndNoteSpecialCond = new List<SpecialConditionInfo>();
    }

	#region public properties

	/// <summary> Вагон</summary>
	[DataMember]
    public string Num { get; set; } 

	/// <summary> Код администрации вагоновладельца</summary>
	[DataMember]
    public string AdmOwnerCode { get; set; }
	/// <summary> Наименование администрации вагоновладельца</summary>
	[DataMember]
    public string AdmOwnerName { get; set; }
	/// <summary> Вагоновладелец</summary>
	[DataMember]
    public string Owner { get; set; }

	/// <summary> Код администрации арендатора</summary>
	[DataMember]
    public string AdmRenterCode { get; set; }
	/// <summary> Наименование администрации арендатора</summary>
	[DataMember]
    public string AdmRenterName { get; set; }
	/// <summary> Арендатор</summary>
	[DataMember]
    public string Renter { get; set; }

	/// <summary> Оператор вагонов</summary>
	[DataMember]
	public string Operator { get; set; }

	///<summary> Тара (кг)</summary>
	[DataMember]
	public decimal? Tare { get; set; }
	
	///<summary> Грузоподъемность (кг)</summary>
	[DataMember]
	public decimal? Capacity { get; set; }

	///<summary> Ресурс до ремонта</summary>
	[DataMember]
	public string ResourceBeforeRepair { get; set; }

	///<summary> Дата планового ремонта</summary>
	[DataMember]
	public DateTime? PlanRepairDate { get; set; }

	///<summary> Как DateTime?, только "дд.ММ.гггг ЧЧ:мм"</summary>
	[DataMember]
    public string PlanRepairDateText
	{ 
        get 
        {
            // No date serializes as an empty string rather than null, so clients always receive an
            // element.
            if(PlanRepairDate == null)
				return string.Empty;
			// The "." characters are literal, but ":" is replaced by the current culture's time
			// separator. HH gives a 24-hour clock, and seconds are dropped.
			return PlanRepairDate.Value.ToString("dd.MM.yyyy HH:mm"); 
		}
        // DataContractSerializer requires a setter on every DataMember property. This empty one
        // lets the text travel to the client, while any incoming value is discarded and the getter
        // recomputes it from PlanRepairDate.
        set {}
	}

	/// <summary> Признак длиннобазного вагона</summary>
	[DataMember]
    public bool? LongBase { get; set; }

	///<summary> Как  bool?, только "Так" или "Ні"</summary> 
	[DataMember]
	public string LongBaseText
	{ 
        get { return NullableBoolToText(this.LongBase); }
        // Same as PlanRepairDateText: the empty setter exists only so the serializer accepts the
        // member, and the value always comes from LongBase.
        set {}
    }

	/// <summary> Признак вагона номенклатурного парка</summary>
	[DataMember]
    public bool? UtlcMark { get; set; }

	///<summary> Как  bool?, только "Так" или "Ні"</summary> 
	[DataMember]
	public string UtlcMarkText
	{ 
		get { return NullableBoolToText(this.UtlcMark); }
        // Always derived from UtlcMark; values arriving on the wire are ignored.
        set {}
	}

	/// <summary> Ограничение по приёму данного вагона</summary>
	[DataMember]
    public string RtpBan { get; set; } 

	/// <summary>
	/// After deserialization this can be null if the sender omitted it, so readers must not rely on
	/// the constructor's empty list.
	/// </summary>
	[DataMember]
	public List<SpecialConditionInfo> NewBuildSpecialCond { get; set; }

	[DataMember]
	public List<SpecialConditionInfo> CloseRouteSpecialCond { get; set; }

	[DataMember]
	public List<SpecialConditionInfo> ExitBanSpecialCond { get; set; }

	[DataMember]
	public List<SpecialConditionInfo> OtherBanAndNoteSpecialCond { get; set; }

	#endregion

	#region public methods

	/// <summary>
	/// Строковый вид информации о вагоне.
	/// </summary>
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();

		sb.AppendFormat("------- Wagon data -------{0}", Environment.NewLine);
		sb.AppendFormat("Num = {0}{1}", this.Num.ToLog(), Environment.NewLine);
		sb.AppendFormat("AdmOwnerCode = {0}{1}", this.AdmOwnerCode.ToLog(), Environment.NewLine);
		sb.AppendFormat("AdmOwnerName = {0}{1}", this.AdmOwnerName.ToLog(), Environment.NewLine);
		sb.AppendFormat("Owner = {0}{1}", this.Owner.ToLog(), Environment.NewLine);
		sb.AppendFormat("AdmRenterCode = {0}{1}", this.AdmRenterCode.ToLog(), Environment.NewLine);
		sb.AppendFormat("AdmRenterName = {0}{1}", this.AdmRenterName.ToLog(), Environment.NewLine);
		sb.AppendFormat("Renter = {0}{1}", this.Renter.ToLog(), Environment.NewLine);
		sb.AppendFormat("Operator = {0}{1}", this.Operator.ToLog(), Environment.NewLine);
		sb.AppendFormat("Tare = {0}{1}", this.Tare.ToLog(), Environment.NewLine);
		sb.AppendFormat("Capacity = {0}{1}", this.Capacity.ToLog(), Environment.NewLine);
		sb.AppendFormat("ResourceBeforeRepair = {0}{1}", this.ResourceBeforeRepair.ToLog(), Environment.NewLine);
		// Unlike PlanRepairDateText, this passes no format, so the output depends on ToLog's
		// default.
		sb.AppendFormat("PlanRepairDate = {0}{1}", this.PlanRepairDate.ToLog(), Environment.NewLine);
		sb.AppendFormat("LongBase = {0}{1}", this.LongBase.ToLog(), Environment.NewLine);
		sb.AppendFormat("UtlcMark = {0}{1}", this.UtlcMark.ToLog(), Environment.NewLine);
		sb.AppendFormat("RtpBan = {0}{1}", this.RtpBan.ToLog(), Environment.NewLine);
		sb.AppendFormat("NewBuildSpecialCond = {0}{1}", this.NewBuildSpecialCond.ToLog(), Environment.NewLine);
		sb.AppendFormat("CloseRouteSpecialCond = {0}{1}", this.CloseRouteSpecialCond.ToLog(), Environment.NewLine);
		sb.AppendFormat("ExitBanSpecialCond = {0}{1}", this.ExitBanSpecialCond.ToLog(), Environment.NewLine);
		sb.AppendFormat("OtherBanAndNoteSpecialCond = {0}", this.OtherBanAndNoteSpecialCond.ToLog());

		return sb.ToString();
	}

	#endregion

	#region Methods
	/// <summary>
	/// Maps null to an empty string, false to "Ні" and true to "Так", so an unknown flag is never
	/// shown as "Ні".
	/// </summary>
	private string NullableBoolToText(bool? val)
	{
		if (val != null)
			return val == false ? "Ні" : "Так";  
				
		return string.Empty;
	}
    #endregion
}

#endregion

#endregion
}
