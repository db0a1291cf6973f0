using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using LordaLia.CryptoLib2.Alrero.Canonicals2;
using LordaLia.CryptoLib2.Alrero.Canonicals.Net;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    /// <summary>
    /// XML-serializable consignment. Every attribute is held as a string, and numeric codes are
    /// compared as their decimal text.
    /// </summary>
    [XmlRoot("CONSIGNMENT")]
    public class CONSIGNMENT
    {
        /// <summary>
        /// This list is initialized here, unlike the others. GetPreviousRoutes iterates it without
        /// a null check.
        /// </summary>
        [XmlElement]
        public List<CONS_FROM_TO> FROM_TO = new List<CONS_FROM_TO>();

        [XmlAttribute]
        public string rtt_edoc;    

        [XmlAttribute]
        public string esr_rz_marsh_grot;  

        /// <summary>
        /// Серия накладной
        /// </summary>
        [XmlAttribute]
        public string seria;          

        /// <summary>
        /// Номер накладной
        /// </summary>
        [XmlAttribute]
        public string num;           

        /// <summary>
        /// Серия откорректированной накладной
        /// </summary>
        [XmlAttribute]
        public string seria_old;      

        /// <summary>
        /// Номер откорректированной накладной
        /// </summary>
        [XmlAttribute]
        public string num_old;        

        /// <summary>
        /// Необходимость обратной квитанции
        /// 0 - обратная квитанция не нужна, 1 - обратная квитанция нужна
        /// </summary>
        [XmlAttribute]
        public string delivery_receipt;

        /// <summary>
        /// Код типа бланка перевозочного документа
        /// </summary>
        [XmlAttribute]
        public string docset_id;      

        [XmlAttribute]
        public string document_name;  

        [XmlAttribute]
        public string doc_lang;       

        [XmlAttribute]
        public string double_op_cnt;  

        /// <summary>
        /// Тип накладной как группового перевозочного документа
        /// </summary>
        [XmlAttribute]
        public string category;       

        /// <summary>
        /// В адрес иностранных дорог не принимается
        /// </summary>
        [XmlAttribute]
        public string foreign_not_accept;

        /// <summary>
        /// ФРД
        /// </summary>
        [XmlAttribute]
        public string frd_num;        

        /// <summary>
        /// Номер поезда по маршруту в накладной
        /// </summary>
        [XmlAttribute]
        public string route_train_num;

        [XmlAttribute]
        public string frd_arrival_date;

        [XmlAttribute]
        public string trans_type;     

        /// <summary>
        /// Идентификация накладной ИВЦ для маршрута в накладной
        /// </summary>
        [XmlAttribute]
        public string ident;          

        /// <summary>
        /// Класс маршрута
        /// </summary>
        [XmlAttribute]
        public string kod_marsh_grot;

        /// <summary>
        /// Скорость
        /// </summary>
        [XmlAttribute]
        public string speed;

        /// <summary>
        /// Номер маршрута
        /// </summary>
        [XmlAttribute]
        public string route_num;

        /// <summary>
        /// 1 – Повагонная, 2 – Маршрутная, 3 – КП
        /// </summary>
        [XmlAttribute]
        public string vid_nakaz_pr;

        /// <summary>
        /// Индекс локомотив
        /// </summary>
        [XmlAttribute]
        public string locom;

        /// <summary>
        /// Регистрационный номер перевозки в соответствии с ПНГ
        /// </summary>
        [XmlAttribute]
        public string plan_num;

        /// <summary>
        /// Дата регистрации перевозки в соответствии с ПНГ
        /// </summary>
        [XmlAttribute]
        public string plan_date;

        /// <summary>
        /// Номер и дата регистрации контракта, на основании которого производится перевозка
        /// </summary>
        [XmlAttribute]
        public string contract;

        /// <summary>
        /// Наименование отделения железной дороги
        /// </summary>
        [XmlAttribute]
        public string branch;

        /// <summary>
        /// Перевозки не требующие участия клиента
        /// </summary>
        [XmlAttribute]
        public string without_client;

        /// <summary>
        /// Предписания
        /// </summary>
        [XmlAttribute]
        public string prescript;

        /// <summary>
        /// Дата оплаты предписания
        /// </summary>
        [XmlAttribute]
        public string prescript_date;

        /// <summary>
        /// Номер и дата заявки
        /// </summary>
        [XmlAttribute]
        public string statement;

        /// <summary>
        /// Перечень документов, прилагаемых к накладной
        /// </summary>
        [XmlAttribute]
        public string adddoc;

        /// <summary>
        /// Memo1, в котором указывается содержание груза, отправленного в адрес грузополучаля, но ошибочно выданного на пункте назначения
        /// </summary>
        [XmlAttribute]
        public string rw_note;
        
        /// <summary>
        /// Memo2, позволяет вводить и сохранять произвольный текст
        /// </summary>
        [XmlAttribute]
        public string optional_note;


        /// <summary>
        /// № и Дата контракта на внешне-экономическую сделку
        /// </summary>
        [XmlAttribute]
        public string expimp_contract;


        /// <summary>
        /// Количество вагонов
        /// </summary>
        [XmlAttribute]
        public string stn_mount;

        /// <summary>
        /// Вид перевозки
        /// </summary>
        [XmlAttribute]
        public string trans_kind;

        /// <summary>
        /// Вид приема вагонов
        /// </summary>
        [XmlAttribute]
        public string arrival_trans_kind;

        /// <summary>
        /// Книга заявок
        /// </summary>
        [XmlAttribute]
        public string arrival_book;

        /// <summary>
        /// Номер перевозчика, с которым страна имеет договор о международном сообщении
        /// </summary>
        [XmlAttribute]
        public string carrier_from;

        /// <summary>
        /// Дата оформления таможенного документа
        /// </summary>
        [XmlAttribute]
        public string custome_date;

        /// <summary>
        /// Место составления накладной
        /// </summary>
        [XmlAttribute]
        public string create_place;

        [XmlAttribute]
        public string create_place_de;

        /// <summary>
        /// Дата составления накладной
        /// </summary>
        [XmlAttribute]
        public string create_date;

        /// <summary>
        /// Отметки таможни
        /// </summary>
        [XmlAttribute]
        public string custome_note;

        /// <summary>
        /// Накладная использует накладную отправителя
        /// </summary>
        [XmlAttribute]
        public string use_sender_warrant;

        /// <summary>
        /// Номер доверенности
        /// </summary>
        [XmlAttribute]
        public string warrant_num;

        /// <summary>
        /// Дата доверенности
        /// </summary>
        [XmlAttribute]
        public string warrant_date;

        /// <summary>
        /// Дата и время составления отметки о сдаче и приеме груза
        /// </summary>
        [XmlAttribute]
        public string set_time;

        /// <summary>
        /// Дата и время прибытия ТС
        /// </summary>
        [XmlAttribute]
        public string arrival_time;

        /// <summary>
        /// Дата и время в накладной на железнодорожной станции отправления
        /// </summary>
        [XmlAttribute]
        public string finish_time;

        /// <summary>
        /// Время исполнения сообщения
        /// </summary>
        [XmlAttribute]
        public string message_time;

        /// <summary>
        /// Старый номер накладной при пересоставлении
        /// </summary>
        [XmlAttribute]
        public string num_before_recons;

        /// <summary>
        /// Дата и время регистрации в учетном пункте
        /// </summary>
        [XmlAttribute]
        public string credit_time;

        /// <summary>
        /// Дата и время существующей накладной
        /// </summary>
        [XmlAttribute]
        public string giving_time;

        /// <summary>
        /// Дата и время исполнения в учетном пункте
        /// В формате СМГС не используется
        /// </summary>
        [XmlAttribute]
        public string create_time;

        /// <summary>
        /// Старая серия накладной при пересоставлении
        /// </summary>
        [XmlAttribute]
        public string ser_before_recons;

        /// <summary>
        /// Дата/время составления старой накладной
        /// </summary>
        [XmlAttribute]
        public string set_time_before_recons;

        [XmlAttribute]
        public string uz_wags_cnt_by_sender;

        /// <summary>
        /// Число вагонов проверенных УЗ-Транссервисом
        /// </summary>
        [XmlAttribute]
        public string uz_wags_cnt_by_uz;

        /// <summary>
        /// Число проверенных УЗ-Транссервисом вагонов, имеющих повреждения
        /// </summary>
        [XmlAttribute]
        public string uz_wags_rod_by_sender;

        /// <summary>
        /// Число вагонов, которые указал УЗ-Транссервис, как поврежденные или принятые с шаткой
        /// </summary>
        [XmlAttribute]
        public string uz_wags_rod_by_uz;

        [XmlAttribute]
        public string vmd_customs_num;

        [XmlAttribute]
        public string vmd_year;

        [XmlAttribute]
        public string vmd_num;

        [XmlAttribute]
        public string wags_sign_by_sender;

        [XmlAttribute]
        public string customs_reg_date;

        [XmlAttribute]
        public string delivery_time;


        [XmlElement("ACT")]
        public List<CONS_ACT> ACTS;

        [XmlElement("CARRIER")]
        public List<CONS_CARRIER> CARRIERS;

        [XmlElement("CARLOAD_AGENT")]
        public CONS_CARLOAD_AGENT CARLOAD_AGENT;

        [XmlElement("COMMERCIAL_CONDITION")]
        public List<CONS_COMMERCIAL_CONDITION> COMMERCIAL_CONDITIONS;

        [XmlElement("EORDER")]
        public List<CONS_EORDER> EORDERS;

        [XmlElement("FRONTIER_MARK")]
        public List<CONS_FRONTIER_MARK> FRONTIER_MARKS;

        [XmlElement("SENDER")]
        public CONS_SENDER SENDER;

        [XmlElement("SENDER_STATEMENT")]
        public List<CONS_SENDER_STATEMENT> SENDER_STATEMENTS;

        [XmlElement("SPECIAL_COND")]
        public List<CONS_SPECIAL_COND> SPECIAL_CONDS;

        [XmlElement("RECIPIENT")]
        public List<CONS_RECIPIENT> RECIPIENT;

        [XmlElement("REDIRECT")]
        public List<CONS_REDIRECT> REDIRECT;

        [XmlElement("PAYER")]
        public List<CONS_PAYER> PAYERS;

        [XmlElement("PASS_MARK")]
        public List<CONS_PASS_MARK> PASS_MARKS;

        [XmlElement("PROLONGATION")]
        public List<CONS_PROLONGATION> PROLONGATIONS;

        [XmlElement("WAGON")]
        public List<CONS_WAGON> WAGONS;

        [XmlElement("WAGON_RLD")]
        public List<CONS_WAGON> WAGONS_RLD;

        [XmlElement("CONTAINER")]
        public List<CONS_CONTAINER> CONTAINERS;

        [XmlElement("CIM_INFO")]
        public CONS_CIM_INFO CIM_INFO;

        [XmlElement("CARGO_RECIPIENT")]
        public CONS_CARGO_RECIPIENT CARGO_RECIPIENT;

        [XmlElement("CASHIER")]
        public List<CONS_CASHIER> CASHIERS;

        [XmlElement()]
        public CONS_CARGO_INFO CARGO_INFO;

        [XmlElement()]
        public CONS_PAY_INFO PAY_INFO;

        [XmlElement("GU57")]
        public List<CONS_GU57> GU57S;

        [XmlElement("PAYMENT")]
        public List<CONS_PAYMENT> PAYMENTS;

        [XmlElement("REFUSE_EPD")]
        public CONS_REFUSE_EPD REFUSE_EPD;

        [XmlElement("RW_STATEMENT")]
        public List<CONS_RW_STATMENT> RW_STATMENTS;

        [XmlElement("SENDER_DOC")]
        public List<CONS_SENDER_DOC> SENDER_DOCS;

        [XmlElement("SHTEMPEL")]
        public List<CONS_SHTEMPEL> SHTEMPELS;

        [XmlElement("__SIGNATURE")]
        public List<CONS_SIGNATURE> SIGNATURES;

        /// <summary>
        /// The signature accessors read and write through DSA.qualeNixDoc, and each returns null
        /// when either link is missing.
        /// </summary>
        [XmlElement("DSA")]
        public Canonical_EPD DSA;


        /// <summary>
        /// The values match ISO 3166-1 numeric country codes, so "804" and "0804" both parse to
        /// UKRNAINE.
        /// </summary>
        public enum COUNTRY
        {
            UKRNAINE = 804,
            RUSSIA = 643,
            BELARUS = 112,
            GEORGIA = 268,
            ARMENIA = 51,
            AZERBAIJAN = 31,
            ESTONIA = 233,
            KAZAKHSTAN = 398,
            KYRGYZSTAN = 417,
            LATVIA = 428,
            LITHUANIA = 440,
            MOLDOVA = 498,
            TAJIKISTAN = 762,
            TURKMENISTAN = 795,
            UZBEKISTAN = 860
        }

        internal enum RAILWAY
        {
            UZ = 22
        }

        /// <summary>
        /// Stored in the category attribute as the decimal text of these values, for example "2"
        /// for wagon.
        /// </summary>
        public enum Category
        {
            wagon = 2,
            route = 3,
            container = 4,
            wagon_group = 6,
            scep = 10,
            no_work_park = 11,
            container_route = 14,
            container_group = 15,
            contrailer = 16
        }

        public enum TransType
        {
            export_3rd_countries = 1,   // Экспортные перевозки в третьи страны
            import_3rd_countries = 2,   // Импортные перевозки из третьих стран в страны
            transit = 3,                // Транзитные перевозки
            export_sng = 4,             // Экспортные перевозки в страны СНГ
            import_sng = 5,             // Импортные перевозки из стран СНГ
            inner = 8,                  // Внутрисредние перевозки между странами СНГ
            local = 9                   // Местные перевозки
        }

        /// <summary>
        /// Код типа бланка перевозочного документа
        /// Ранее носил название "Код бланка перевозочного документа".
        /// </summary>
        public enum BlankTypes
        {
            /// <summary>
            /// Накладная УЗ - Вагонные отправки
            /// </summary>
            blank_uz_invoice_wagon = 1,

            /// <summary>
            /// Накладная УЗ - Контейнерные отправки
            /// </summary>
            blank_uz_invoice_container = 2,

            /// <summary>
            /// Накладная УЗ - Групповые отправки
            /// </summary>
            blank_uz_invoice_group_wagon = 72,

            /// <summary>
            /// Накладная УЗ - Передача нерабочего парка
            /// </summary>
            blank_uz_invoice_no_working_wagons = 76,

            /// <summary>
            /// Накладная УЗ - Редизайн 2011
            /// </summary>
            blank_uz_invoice_2011 = 90,

            /// <summary>
            /// Накладная СМГС
            /// </summary>
            blank_smgs_wagon = 79,

            /// <summary>
            /// ЦИМ
            /// </summary>
            blank_cim = 95,

            /// <summary>
            /// ЦИМ/СМГС
            /// </summary>
            blank_cim_smgs = 96
        }

        public enum TRANS_KIND
        {
            /// <summary>
            /// Переадресовка				
            /// </summary>
            READDRESSING = 82,

            /// <summary>
            /// Дооформление				
            /// </summary>
            ADDON_SENDING = 84,
        }

        /// <summary>
        /// True only for category wagon ("2") with exactly one wagon that carries more than one
        /// cargo.
        /// </summary>
        internal bool IsSbornaiaOtpravka()
        {
            if (category != null && category == ((int)Category.wagon).ToString())
            {
                if (WAGONS != null && WAGONS.Count == 1 && WAGONS[0].CARGOS != null && WAGONS[0].CARGOS.Count > 1)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Parses the code as an integer and returns true for any listed country. A null string
        /// converts to 0 and returns false. Non-numeric or overflowing text throws inside the try,
        /// and that also returns false.
        /// </summary>
        public static bool IsSmgsCountry(String country_code)
        {
            try {
                switch (Convert.ToInt32(country_code)) {
                case (int)COUNTRY.AZERBAIJAN:
                case (int)COUNTRY.ARMENIA:
                case (int)COUNTRY.BELARUS:
                case (int)COUNTRY.ESTONIA:
                case (int)COUNTRY.GEORGIA:
                case (int)COUNTRY.KAZAKHSTAN:
                case (int)COUNTRY.KYRGYZSTAN:
                case (int)COUNTRY.LATVIA:
                case (int)COUNTRY.LITHUANIA:
                case (int)COUNTRY.MOLDOVA:
                case (int)COUNTRY.RUSSIA:
                case (int)COUNTRY.TAJIKISTAN:
                case (int)COUNTRY.TURKMENISTAN:
                case (int)COUNTRY.UZBEKISTAN:
                case (int)COUNTRY.UKRNAINE:
                    return true;
                default:
                    return false;
                }
            } catch (Exception) {
            }
            return false;
        }

        /// <summary>
        /// Only set_time and credit_time are accepted, compared case-insensitively. A null or empty
        /// name or value throws, and so does any other name.
        /// </summary>
        public void SetAttribute(String attributeName, String attributeValue)
        {
            if (String.IsNullOrEmpty(attributeName))
            {
                throw new Exception("Can't add attribute into DELTA: do not pointed Name of attribute.");
            }
            if (String.IsNullOrEmpty(attributeValue))
            {
                throw new Exception("Can't add attribute into DELTA: do not pointed value of attribute.");
            }

            /* XmlAttribute["set_time"]: */
            if (String.Compare(attributeName, "set_time", true) == 0)
            {
                this.set_time = attributeValue;
                return;
            }
            /* XmlAttribute["credit_time"]: */
            if (String.Compare(attributeName, "credit_time", true) == 0)
            {
                this.credit_time = attributeValue;
                return;
            }

            /* Default: */
            throw new Exception("Can't add attbirute into DELTA: unknown attribute name '" + attributeName + "'.");
        }

        /// <summary>
        /// Does nothing when DSA or its qualeNixDoc is missing, so the signature is dropped without
        /// an error.
        /// </summary>
        public void AddSignature(Byte[] signature)
        {
            if (this.DSA == null || this.DSA.qualeNixDoc == null)
            {
                return;
            }
            this.DSA.qualeNixDoc.Signature = signature;
        }

        public Byte[] GetLastSignature()
        {
            if (this.DSA == null)
            {
                return null;
            }
            if (this.DSA.qualeNixDoc == null)
            {
                return null;
            }
            return this.DSA.qualeNixDoc.Signature;
        }
       

        /// <summary>
        /// A signed current document returns its own canonical data. An unsigned one falls back to
        /// the previous document's canonical data, and to null when there is no previous document.
        /// </summary>
        public Byte[] GetLastSignedBytes()
        {
            if (this.DSA == null)
            {
                return null;
            }
            if (this.DSA.qualeNixDoc == null)
            {
                return null;
            }

            if (this.DSA.qualeNixDoc.Signature != null)
            {
                return this.DSA.qualeNixDoc.CanonicalData;
            }

            var cur_otpr = this.DSA.qualeNixDoc;
            var prev_otpr = cur_otpr.PrevDoc;
            return prev_otpr != null ? prev_otpr.CanonicalData : null;
        }



        /// <summary>
        /// Returns canonical data only while the current document is unsigned. After a signature is
        /// set it returns null.
        /// </summary>
        public Byte[] GetBytesToBeSigned()
        {
            if (this.DSA == null)
            {
                return null;
            }
            if (this.DSA.qualeNixDoc == null)
            {
                return null;
            }
            if (this.DSA.qualeNixDoc.Signature != null)
            {
                return null;
            }
            return this.DSA.qualeNixDoc.CanonicalData;
        }

        public T_QualeNixDoc ToQualeNixDoc<T_QualeNixDoc, T_OTPR, T_Cons2QualeNixDoc>()  where T_QualeNixDoc : QualeNixDoc, new() where T_Cons2QualeNixDoc : BaseConsignment2QualeNixDoc, new()
        {
            return this.ToQualeNixDoc<T_QualeNixDoc, T_OTPR, T_Cons2QualeNixDoc> (null);
        }

        /// <summary>
        /// The `as` cast yields null when the converter's result does not implement IOTPR, and
        /// CreateNewData then receives null.
        /// </summary>
        public T_QualeNixDoc ToQualeNixDoc<T_QualeNixDoc, T_OTPR, T_Cons2QualeNixDoc> (QualeNixDocChangeKind? change_kind) where T_QualeNixDoc : QualeNixDoc, new() where T_Cons2QualeNixDoc: BaseConsignment2QualeNixDoc, new()
        {
            T_QualeNixDoc qualeNixDoc = new T_QualeNixDoc();
            object otpr = ToOTPR<T_Cons2QualeNixDoc, T_OTPR>(change_kind);
            IOTPR otpr_x = otpr as IOTPR;
            qualeNixDoc.CreateNewData(otpr_x);
            return qualeNixDoc;
        }


        public static CONSIGNMENT FromQualeNixDoc(QualeNixDoc doc)
        { 
            CONSIGNMENT cons;
            // Versions v1_2 to v1_9 convert only the current state and then go through the
            // PatchClients overload for their own type.
            if (doc is QualeNixDoc_v1_2)
            {
                // The cast throws InvalidCastException if ToOTPR returns an OTPR type other than
                // this version's.
                cons = CONSIGNMENT.FromOTPR((OTPR_v1_2)doc.ToOTPR());
                cons = PatchClients(cons, doc as QualeNixDoc_v1_2);
                return cons;
            }

            if (doc is QualeNixDoc_v1_3)
            {
                cons = CONSIGNMENT.FromOTPR((OTPR_v1_3)doc.ToOTPR());
                cons = PatchClients(cons, doc as QualeNixDoc_v1_3);
                return cons;
            }

            if (doc is QualeNixDoc_v1_4)
            {
                cons = CONSIGNMENT.FromOTPR((IOTPR)(OTPR_v1_4)doc.ToOTPR());
                cons = PatchClients(cons, doc as QualeNixDoc_v1_4);
                return cons;
            }

            if (doc is QualeNixDoc_v1_5)
            {
                cons = CONSIGNMENT.FromOTPR((IOTPR)(OTPR_v1_5)doc.ToOTPR());
                cons = PatchClients(cons, doc as QualeNixDoc_v1_5);
                return cons;
            }

            if (doc is QualeNixDoc_v1_6)
            {
                cons = CONSIGNMENT.FromOTPR((IOTPR)(OTPR_v1_6)doc.ToOTPR());
                cons = PatchClients(cons, doc as QualeNixDoc_v1_6);
                return cons;
            }

            if (doc is QualeNixDoc_v1_7)
            {
                cons = CONSIGNMENT.FromOTPR((IOTPR)(OTPR_v1_7)doc.ToOTPR());
                cons = PatchClients(cons, doc as QualeNixDoc_v1_7);
                return cons;
            }

            if (doc is QualeNixDoc_v1_8)
            {
                cons = CONSIGNMENT.FromOTPR((IOTPR)(OTPR_v1_8)doc.ToOTPR());
                cons = PatchClients(cons, doc as QualeNixDoc_v1_8);
                return cons;
            }

            if (doc is QualeNixDoc_v1_9)
            {
                cons = CONSIGNMENT.FromOTPR((IOTPR)(OTPR_v1_9)doc.ToOTPR());
                cons = PatchClients(cons, doc as QualeNixDoc_v1_9);
                return cons;
            }

            // Any other version converts from the full list of states and gets no recipient
            // patching. FromOTPR treats the first list element as the current document.
            var doc_list = doc.ToAllStatesOTPR();
            cons = CONSIGNMENT.FromOTPR(null, doc_list);
            return cons;
        } 

        /// <summary>
        /// For a v1_9 chain without an arrival state, this drops the arrival-direction recipient.
        /// With an arrival state, it walks back to the nearest Reconstructed or Rupture document
        /// and takes the departure-direction recipient from there. The start document never stops
        /// the walk, because its state is one of the arrival states.
        /// </summary>
        private static CONSIGNMENT PatchClients(CONSIGNMENT cons, QualeNixDoc_v1_9 doc)
        {
            if (cons.RECIPIENT == null)
            {
                return cons;
            }
            
            bool is_arrival_recipient = HasArrivalRecipient(doc);
            
            // Если в ветке уже нет реквизитов получателя получателя на станции назначения,
            // то не показываем их в наряд-поручении отправителю
            if (!is_arrival_recipient)
            {
                // Only the first arrival-direction entry is removed, because FindRecipient stops
                // at the first match.
                var arrival_recipient = FindRecipient(cons, ((int)CONS_CLIENT.DIRECTION.BY_ARRIVAL).ToString());
                if (arrival_recipient != null)
                {
                    cons.RECIPIENT.Remove(arrival_recipient);
                }
            }
            // Если же в ветке есть реквизиты получателя на станции назначения, то, чтобы не портить вывод истории накладной
            // на экран оператора наряд-поручения, заменим в CONS_RECIPIENT записи, где С/Н-ЗПОЛН, на записи с актуальными
            // для отправителя реквизитами, если таковые имеются:
            else
            {
                QualeNixDoc_v1_9 found_doc = doc;
                // A PrevDoc of another type ends the walk as null, and then nothing is replaced.
                while (found_doc != null)
                {
                    // Если текущая накладная пересоставлена или разорвана, то можно зарузить из нее актуальные реквизиты
                    if (found_doc.State == QualeNixDocChangeKind.Reconstructed ||
                        found_doc.State == QualeNixDocChangeKind.Rupture)
                    {
                        break;
                    }
                    // Иначе, загружаем ветку накладных:
                    found_doc = found_doc.PrevDoc as QualeNixDoc_v1_9;
                }
                // Найдена актуальная ветка накладной
                if (found_doc != null)
                {
                    // Переводим ветку накладной в CONSIGNMENT:
                    CONSIGNMENT last_cons = CONSIGNMENT.FromQualeNixDoc(found_doc);

                    // Пытаемся найти в текущей и найденной ветке записи CONS_RECIPIENT с direction == CONS_RECIPIENT.DIRECTION.BY_DEPARTURE:
                    CONS_RECIPIENT client1 = FindRecipient(cons, ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString());
                    // last_cons comes from a recursive FromQualeNixDoc call. found_doc is
                    // Reconstructed or Rupture, so that call takes the no-arrival branch, and the
                    // recursion goes only one level deep.
                    CONS_RECIPIENT client2 = FindRecipient(last_cons, ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString());
                    // Если запись с CONS_RECIPIENT.DIRECTION.BY_DEPARTURE найдены в обеих ветках:
                    if (client1 != null && client2 != null)
                    {
                        // Заменяем CONS_RECIPIENT.DIRECTION.BY_DEPARTURE.client записи из текущей ветки 
                        // на CONS_RECIPIENT.DIRECTION.BY_DEPARTURE.client за записи из найденной ветки
                        cons.RECIPIENT.Remove(client1);
                        // Inserting at index 0 puts the replacement ahead of the others.
                        // FindRecipient returns the first match, so it finds this entry from now
                        // on.
                        cons.RECIPIENT.Insert(0, client2);
                    }
                }
            }
            return cons;
        }

        /// <summary>
        /// Same rules as the v1_9 overload. The walk follows only PrevDoc links that are
        /// QualeNixDoc_v1_8.
        /// </summary>
        private static CONSIGNMENT PatchClients(CONSIGNMENT cons, QualeNixDoc_v1_8 doc)
        {
            if (cons.RECIPIENT == null)
            {
                return cons;
            }

            bool is_arrival_recipient = HasArrivalRecipient(doc);

            // Если в ветке уже нет реквизитов получателя получателя на станции назначения,
            // то не показываем их в наряд-поручении отправителю
            if (!is_arrival_recipient)
            {
                var arrival_recipient = FindRecipient(cons, ((int)CONS_CLIENT.DIRECTION.BY_ARRIVAL).ToString());
                if (arrival_recipient != null)
                {
                    cons.RECIPIENT.Remove(arrival_recipient);
                }
            }
            // Если же в ветке есть реквизиты получателя на станции назначения, то, чтобы не портить вывод истории накладной
            // на экран оператора наряд-поручения, заменим в CONS_RECIPIENT записи, где С/Н-ЗПОЛН, на записи с актуальными
            // для отправителя реквизитами, если таковые имеются:
            else
            {
                QualeNixDoc_v1_8 found_doc = doc;
                while (found_doc != null)
                {
                    // Если текущая накладная пересоставлена или разорвана, то можно зарузить из нее актуальные реквизиты
                    if (found_doc.State == QualeNixDocChangeKind.Reconstructed ||
                        found_doc.State == QualeNixDocChangeKind.Rupture)
                    {
                        break;
                    }
                    // Иначе, загружаем ветку накладных:
                    found_doc = found_doc.PrevDoc as QualeNixDoc_v1_8;
                }
                // Найдена актуальная ветка накладной
                if (found_doc != null)
                {
                    // Переводим ветку накладной в CONSIGNMENT:
                    CONSIGNMENT last_cons = CONSIGNMENT.FromQualeNixDoc(found_doc);

                    // Пытаемся найти в текущей и найденной ветке записи CONS_RECIPIENT с direction == CONS_RECIPIENT.DIRECTION.BY_DEPARTURE:
                    CONS_RECIPIENT client1 = FindRecipient(cons, ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString());
                    CONS_RECIPIENT client2 = FindRecipient(last_cons, ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString());
                    // Если запись с CONS_RECIPIENT.DIRECTION.BY_DEPARTURE найдены в обеих ветках:
                    if (client1 != null && client2 != null)
                    {
                        // Заменяем CONS_RECIPIENT.DIRECTION.BY_DEPARTURE.client записи из текущей ветки 
                        // на CONS_RECIPIENT.DIRECTION.BY_DEPARTURE.client за записи из найденной ветки
                        cons.RECIPIENT.Remove(client1);
                        cons.RECIPIENT.Insert(0, client2);
                    }
                }
            }
            return cons;
        }
        /// <summary>
        /// Same rules as the v1_9 overload. The walk follows only PrevDoc links that are
        /// QualeNixDoc_v1_7.
        /// </summary>
        private static CONSIGNMENT PatchClients(CONSIGNMENT cons, QualeNixDoc_v1_7 doc)
        {
            if (cons.RECIPIENT == null)
            {
                return cons;
            }

            bool is_arrival_recipient = HasArrivalRecipient(doc);

            // Если в ветке уже нет реквизитов получателя получателя на станции назначения,
            // то не показываем их в наряд-поручении отправителю
            if (!is_arrival_recipient)
            {
                var arrival_recipient = FindRecipient(cons, ((int)CONS_CLIENT.DIRECTION.BY_ARRIVAL).ToString());
                if (arrival_recipient != null)
                {
                    cons.RECIPIENT.Remove(arrival_recipient);
                }
            }
            // Если же в ветке есть реквизиты получателя на станции назначения, то, чтобы не портить вывод истории накладной
            // на экран оператора наряд-поручения, заменим в CONS_RECIPIENT записи, где С/Н-ЗПОЛН, на записи с актуальными
            // для отправителя реквизитами, если таковые имеются:
            else
            {
                QualeNixDoc_v1_7 found_doc = doc;
                while (found_doc != null)
                {
                    // Если текущая накладная пересоставлена или разорвана, то можно зарузить из нее актуальные реквизиты
                    if (found_doc.State == QualeNixDocChangeKind.Reconstructed ||
                        found_doc.State == QualeNixDocChangeKind.Rupture)
                    {
                        break;
                    }
                    // Иначе, загружаем ветку накладных:
                    found_doc = found_doc.PrevDoc as QualeNixDoc_v1_7;
                }
                // Найдена актуальная ветка накладной
                if (found_doc != null)
                {
                    // Переводим ветку накладной в CONSIGNMENT:
                    CONSIGNMENT last_cons = CONSIGNMENT.FromQualeNixDoc(found_doc);

                    // Пытаемся найти в текущей и найденной ветке записи CONS_RECIPIENT с direction == CONS_RECIPIENT.DIRECTION.BY_DEPARTURE:
                    CONS_RECIPIENT client1 = FindRecipient(cons, ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString());
                    CONS_RECIPIENT client2 = FindRecipient(last_cons, ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString());
                    // Если запись с CONS_RECIPIENT.DIRECTION.BY_DEPARTURE найдены в обеих ветках:
                    if (client1 != null && client2 != null)
                    {
                        // Заменяем CONS_RECIPIENT.DIRECTION.BY_DEPARTURE.client записи из текущей ветки 
                        // на CONS_RECIPIENT.DIRECTION.BY_DEPARTURE.client за записи из найденной ветки
                        cons.RECIPIENT.Remove(client1);
                        cons.RECIPIENT.Insert(0, client2);
                    }
                }
            }
            return cons;
        }


        /// <summary>
        /// Same rules as the v1_9 overload. The walk follows only PrevDoc links that are
        /// QualeNixDoc_v1_6.
        /// </summary>
        private static CONSIGNMENT PatchClients(CONSIGNMENT cons, QualeNixDoc_v1_6 doc)
        {
            if (cons.RECIPIENT == null)
            {
                return cons;
            }

            bool is_arrival_recipient = HasArrivalRecipient(doc);

            // Если в ветке уже нет реквизитов получателя получателя на станции назначения,
            // то не показываем их в наряд-поручении отправителю
            if (!is_arrival_recipient)
            {
                var arrival_recipient = FindRecipient(cons, ((int)CONS_CLIENT.DIRECTION.BY_ARRIVAL).ToString());
                if (arrival_recipient != null)
                {
                    cons.RECIPIENT.Remove(arrival_recipient);
                }
            }
            // Если же в ветке есть реквизиты получателя на станции назначения, то, чтобы не портить вывод истории накладной
            // на экран оператора наряд-поручения, заменим в CONS_RECIPIENT записи, где С/Н-ЗПОЛН, на записи с актуальными
            // для отправителя реквизитами, если таковые имеются:
            else
            {
                QualeNixDoc_v1_6 found_doc = doc;
                while (found_doc != null)
                {
                    // Если текущая накладная пересоставлена или разорвана, то можно зарузить из нее актуальные реквизиты
                    if (found_doc.State == QualeNixDocChangeKind.Reconstructed ||
                        found_doc.State == QualeNixDocChangeKind.Rupture)
                    {
                        break;
                    }
                    // Иначе, загружаем ветку накладных:
                    found_doc = found_doc.PrevDoc as QualeNixDoc_v1_6;
                }
                // Найдена актуальная ветка накладной
                if (found_doc != null)
                {
                    // Переводим ветку накладной в CONSIGNMENT:
                    CONSIGNMENT last_cons = CONSIGNMENT.FromQualeNixDoc(found_doc);

                    // Пытаемся найти в текущей и найденной ветке записи CONS_RECIPIENT с direction == CONS_RECIPIENT.DIRECTION.BY_DEPARTURE:
                    CONS_RECIPIENT client1 = FindRecipient(cons, ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString());
                    CONS_RECIPIENT client2 = FindRecipient(last_cons, ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString());
                    // Если запись с CONS_RECIPIENT.DIRECTION.BY_DEPARTURE найдены в обеих ветках:
                    if (client1 != null && client2 != null)
                    {
                        // Заменяем CONS_RECIPIENT.DIRECTION.BY_DEPARTURE.client записи из текущей ветки 
                        // на CONS_RECIPIENT.DIRECTION.BY_DEPARTURE.client за записи из найденной ветки
                        cons.RECIPIENT.Remove(client1);
                        cons.RECIPIENT.Insert(0, client2);
                    }
                }
            }
            return cons;
        }


        /// <summary>
        /// Same rules as the v1_9 overload. The walk follows only PrevDoc links that are
        /// QualeNixDoc_v1_5.
        /// </summary>
        private static CONSIGNMENT PatchClients(CONSIGNMENT cons, QualeNixDoc_v1_5 doc)
        {
            if (cons.RECIPIENT == null)
            {
                return cons;
            }

            bool is_arrival_recipient = HasArrivalRecipient(doc);

            // Если в ветке уже нет реквизитов получателя получателя на станции назначения,
            // то не показываем их в наряд-поручении отправителю
            if (!is_arrival_recipient)
            {
                var arrival_recipient = FindRecipient(cons, ((int)CONS_CLIENT.DIRECTION.BY_ARRIVAL).ToString());
                if (arrival_recipient != null)
                {
                    cons.RECIPIENT.Remove(arrival_recipient);
                }
            }
            // Если же в ветке есть реквизиты получателя на станции назначения, то, чтобы не портить вывод истории накладной
            // на экран оператора наряд-поручения, заменим в CONS_RECIPIENT записи, где С/Н-ЗПОЛН, на записи с актуальными
            // для отправителя реквизитами, если таковые имеются:
            else
            {
                QualeNixDoc_v1_5 found_doc = doc;
                while (found_doc != null)
                {
                    // Если текущая накладная пересоставлена или разорвана, то можно зарузить из нее актуальные реквизиты
                    if (found_doc.State == QualeNixDocChangeKind.Reconstructed ||
                        found_doc.State == QualeNixDocChangeKind.Rupture)
                    {
                        break;
                    }
                    // Иначе, загружаем ветку накладных:
                    found_doc = found_doc.PrevDoc as QualeNixDoc_v1_5;
                }
                // Найдена актуальная ветка накладной
                if (found_doc != null)
                {
                    // Переводим ветку накладной в CONSIGNMENT:
                    CONSIGNMENT last_cons = CONSIGNMENT.FromQualeNixDoc(found_doc);

                    // Пытаемся найти в текущей и найденной ветке записи CONS_RECIPIENT с direction == CONS_RECIPIENT.DIRECTION.BY_DEPARTURE:
                    CONS_RECIPIENT client1 = FindRecipient(cons, ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString());
                    CONS_RECIPIENT client2 = FindRecipient(last_cons, ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString());
                    // Если запись с CONS_RECIPIENT.DIRECTION.BY_DEPARTURE найдены в обеих ветках:
                    if (client1 != null && client2 != null)
                    {
                        // Заменяем CONS_RECIPIENT.DIRECTION.BY_DEPARTURE.client записи из текущей ветки 
                        // на CONS_RECIPIENT.DIRECTION.BY_DEPARTURE.client за записи из найденной ветки
                        cons.RECIPIENT.Remove(client1);
                        cons.RECIPIENT.Insert(0, client2);
                    }
                }
            }
            return cons;
        }


        /// <summary>
        /// Same rules as the v1_9 overload. The walk follows only PrevDoc links that are
        /// QualeNixDoc_v1_4.
        /// </summary>
        private static CONSIGNMENT PatchClients(CONSIGNMENT cons, QualeNixDoc_v1_4 doc)
        {
            if (cons.RECIPIENT == null)
            {
                return cons;
            }
            
            bool is_arrival_recipient = HasArrivalRecipient(doc);
            
            // Если в ветке уже нет реквизитов получателя получателя на станции назначения,
            // то не показываем их в наряд-поручении отправителю
            if (!is_arrival_recipient)
            {
                var arrival_recipient = FindRecipient(cons, ((int)CONS_CLIENT.DIRECTION.BY_ARRIVAL).ToString());
                if (arrival_recipient != null)
                {
                    cons.RECIPIENT.Remove(arrival_recipient);
                }
            }
            // Если же в ветке есть реквизиты получателя на станции назначения, то, чтобы не портить вывод истории накладной
            // на экран оператора наряд-поручения, заменим в CONS_RECIPIENT записи, где С/Н-ЗПОЛН, на записи с актуальными
            // для отправителя реквизитами, если таковые имеются:
            else
            {
                QualeNixDoc_v1_4 found_doc = doc;
                while (found_doc != null)
                {
                    // Если текущая накладная пересоставлена или разорвана, то можно зарузить из нее актуальные реквизиты
                    if (found_doc.State == QualeNixDocChangeKind.Reconstructed ||
                        found_doc.State == QualeNixDocChangeKind.Rupture)
                    {
                        break;
                    }
                    // Иначе, загружаем ветку накладных:
                    found_doc = found_doc.PrevDoc as QualeNixDoc_v1_4;
                }
                // Найдена актуальная ветка накладной
                if (found_doc != null)
                {
                    // Переводим ветку накладной в CONSIGNMENT:
                    CONSIGNMENT last_cons = CONSIGNMENT.FromQualeNixDoc(found_doc);

                    // Пытаемся найти в текущей и найденной ветке записи CONS_RECIPIENT с direction == CONS_RECIPIENT.DIRECTION.BY_DEPARTURE:
                    CONS_RECIPIENT client1 = FindRecipient(cons, ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString());
                    CONS_RECIPIENT client2 = FindRecipient(last_cons, ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString());
                    // Если запись с CONS_RECIPIENT.DIRECTION.BY_DEPARTURE найдены в обеих ветках:
                    if (client1 != null && client2 != null)
                    {
                        // Заменяем CONS_RECIPIENT.DIRECTION.BY_DEPARTURE.client записи из текущей ветки 
                        // на CONS_RECIPIENT.DIRECTION.BY_DEPARTURE.client за записи из найденной ветки
                        cons.RECIPIENT.Remove(client1);
                        cons.RECIPIENT.Insert(0, client2);
                    }
                }
            }
            return cons;
        }

		
        /// <summary>
        /// Same rules as the v1_9 overload. The walk follows only PrevDoc links that are
        /// QualeNixDoc_v1_3.
        /// </summary>
        private static CONSIGNMENT PatchClients(CONSIGNMENT cons, QualeNixDoc_v1_3 doc)
        {
            if (cons.RECIPIENT == null)
            {
                return cons;
            }

            bool is_arrival_recipient = HasArrivalRecipient(doc);

            // Если в ветке уже нет реквизитов получателя получателя на станции назначения,
            // то не показываем их в наряд-поручении отправителю
            if (!is_arrival_recipient)
            {
                var arrival_recipient = FindRecipient(cons, ((int)CONS_CLIENT.DIRECTION.BY_ARRIVAL).ToString());
                if (arrival_recipient != null)
                {
                    cons.RECIPIENT.Remove(arrival_recipient);
                }
            }
            // Если же в ветке есть реквизиты получателя на станции назначения, то, чтобы не портить вывод истории накладной
            // на экран оператора наряд-поручения, заменим в CONS_RECIPIENT записи, где С/Н-ЗПОЛН, на записи с актуальными
            // для отправителя реквизитами, если таковые имеются:
            else
            {
                QualeNixDoc_v1_3 found_doc = doc;
                while (found_doc != null)
                {
                    // Если текущая накладная пересоставлена или разорвана, то можно зарузить из нее актуальные реквизиты
                    if (found_doc.State == QualeNixDocChangeKind.Reconstructed ||
                        found_doc.State == QualeNixDocChangeKind.Rupture)
                    {
                        break;
                    }
                    // Иначе, загружаем ветку накладных:
                    found_doc = found_doc.PrevDoc as QualeNixDoc_v1_3;
                }
                // Найдена актуальная ветка накладной
                if (found_doc != null)
                {
                    // Переводим ветку накладной в CONSIGNMENT:
                    CONSIGNMENT last_cons = CONSIGNMENT.FromQualeNixDoc(found_doc);

                    // Пытаемся найти в текущей и найденной ветке записи CONS_RECIPIENT с direction == CONS_RECIPIENT.DIRECTION.BY_DEPARTURE:
                    CONS_RECIPIENT client1 = FindRecipient(cons, ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString());
                    CONS_RECIPIENT client2 = FindRecipient(last_cons, ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString());
                    // Если запись с CONS_RECIPIENT.DIRECTION.BY_DEPARTURE найдены в обеих ветках:
                    if (client1 != null && client2 != null)
                    {
                        // Заменяем CONS_RECIPIENT.DIRECTION.BY_DEPARTURE.client записи из текущей ветки 
                        // на CONS_RECIPIENT.DIRECTION.BY_DEPARTURE.client за записи из найденной ветки
                        cons.RECIPIENT.Remove(client1);
                        cons.RECIPIENT.Insert(0, client2);
                    }
                }
            }
            return cons;
        }


        /// <summary>
        /// Same rules as the v1_9 overload. The walk follows only PrevDoc links that are
        /// QualeNixDoc_v1_2.
        /// </summary>
        private static CONSIGNMENT PatchClients(CONSIGNMENT cons, QualeNixDoc_v1_2 doc)
        {
            if (cons.RECIPIENT == null)
            {
                return cons;
            }

            bool is_arrival_recipient = HasArrivalRecipient(doc);

            // Если в ветке уже нет реквизитов получателя получателя на станции назначения,
            // то не показываем их в наряд-поручении отправителю
            if (!is_arrival_recipient)
            {
                var arrival_recipient = FindRecipient(cons, ((int)CONS_CLIENT.DIRECTION.BY_ARRIVAL).ToString());
                if (arrival_recipient != null)
                {
                    cons.RECIPIENT.Remove(arrival_recipient);
                }
            }
            // Если же в ветке есть реквизиты получателя на станции назначения, то, чтобы не портить вывод истории накладной
            // на экран оператора наряд-поручения, заменим в CONS_RECIPIENT записи, где С/Н-ЗПОЛН, на записи с актуальными
            // для отправителя реквизитами, если таковые имеются:
            else
            {
                QualeNixDoc_v1_2 found_doc = doc;
                while (found_doc != null)
                {
                    // Если текущая накладная пересоставлена или разорвана, то можно зарузить из нее актуальные реквизиты
                    if (found_doc.State == QualeNixDocChangeKind.Reconstructed ||
                        found_doc.State == QualeNixDocChangeKind.Rupture)
                    {
                        break;
                    }
                    // Иначе, загружаем ветку накладных:
                    found_doc = found_doc.PrevDoc as QualeNixDoc_v1_2;
                }
                // Найдена актуальная ветка накладной
                if (found_doc != null)
                {
                    // Переводим ветку накладной в CONSIGNMENT:
                    CONSIGNMENT last_cons = CONSIGNMENT.FromQualeNixDoc(found_doc);

                    // Пытаемся найти в текущей и найденной ветке записи CONS_RECIPIENT с direction == CONS_RECIPIENT.DIRECTION.BY_DEPARTURE:
                    CONS_RECIPIENT client1 = FindRecipient(cons, ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString());
                    CONS_RECIPIENT client2 = FindRecipient(last_cons, ((int)CONS_CLIENT.DIRECTION.BY_DEPARTURE).ToString());
                    // Если запись с CONS_RECIPIENT.DIRECTION.BY_DEPARTURE найдены в обеих ветках:
                    if (client1 != null && client2 != null)
                    {
                        // Заменяем CONS_RECIPIENT.DIRECTION.BY_DEPARTURE.client записи из текущей ветки 
                        // на CONS_RECIPIENT.DIRECTION.BY_DEPARTURE.client за записи из найденной ветки
                        cons.RECIPIENT.Remove(client1);
                        cons.RECIPIENT.Insert(0, client2);
                    }
                }
            }
            return cons;
        }

        /// <summary>
        /// Returns the first recipient whose direction string equals the argument exactly, or null
        /// when the list is null or nothing matches.
        /// </summary>
        private static CONS_RECIPIENT FindRecipient(CONSIGNMENT cons, string recipient_direction)
        {
            if (cons.RECIPIENT == null)
            {
                return null;
            }
            foreach (CONS_RECIPIENT rec in cons.RECIPIENT)
            {
                if (rec.direction == recipient_direction)
                {
                    return rec;
                }
            }
            return null;
        }

        /// <summary>
        /// Only these three states count as carrying arrival recipient data. Every other state,
        /// including Reconstructed and Rupture, returns false.
        /// </summary>
        private static bool HasArrivalRecipient(QualeNixDoc doc)
        {
            if (doc.State == QualeNixDocChangeKind.ConfirmArrival ||
                doc.State == QualeNixDocChangeKind.ConfirmArrivalWithAssyChange ||
                doc.State == QualeNixDocChangeKind.ConfirmRefused)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Создание класса CONSIGNMENT из OTPR_v1_2.
        /// </summary>
        /// <param name="otpr">Класс OTPR_v1_2.</param>
        /// <returns>Класс CONSIGNMENT.</returns>
        public static CONSIGNMENT FromOTPR(OTPR_v1_2 otpr)
        {
            QualeNixDoc2Consignment_v1_2 cons2 = new QualeNixDoc2Consignment_v1_2();
            CONSIGNMENT cons = cons2.ConvertOtpr2Cons(otpr);
            return cons;
        }

        /// <summary>
        /// Создание класса CONSIGNMENT из OTPR_v1_3.
        /// </summary>
        /// <param name="otpr">Класс OTPR_v1_3.</param>
        /// <returns>Класс CONSIGNMENT.</returns>
        public static CONSIGNMENT FromOTPR(OTPR_v1_3 otpr)
        {
            QualeNixDoc2Consignment_v1_3 cons2 = new QualeNixDoc2Consignment_v1_3();
            CONSIGNMENT cons = cons2.ConvertOtpr2Cons(otpr);
            return cons;
        }

        public static CONSIGNMENT FromOTPR(IOTPR otpr)
        {
            return FromOTPR(otpr, null);
        }

        /// <summary>
        /// A null otpr is replaced by the first list element, and a null list becomes a one-element
        /// list holding otpr. If both are null, the list holds a null, no type test matches, and
        /// the final branch throws.
        /// </summary>
        public static CONSIGNMENT FromOTPR(IOTPR otpr, List<IOTPR> doc_list)
        {
            if (otpr == null && doc_list != null && doc_list.Count > 0)
            {
                otpr = doc_list[0];
            }
            if (doc_list == null)
            {
                doc_list = new List<IOTPR>();
                doc_list.Add(otpr);
            }

            // v1_10 and later converters take the whole state list. v1_9 and older see only the
            // single otpr.
            if (otpr is OTPR_v1_13)
            {
                QualeNixDoc2Consignment_v1_13 cons2 = new QualeNixDoc2Consignment_v1_13();
                return cons2.ConvertOtpr2Cons(doc_list);
            }
            else if (otpr is OTPR_v1_12)
            {
                QualeNixDoc2Consignment_v1_12 cons2 = new QualeNixDoc2Consignment_v1_12();
                return cons2.ConvertOtpr2Cons(doc_list);
            }
            else if (otpr is OTPR_v1_11)
            {
                QualeNixDoc2Consignment_v1_11 cons2 = new QualeNixDoc2Consignment_v1_11();
                return cons2.ConvertOtpr2Cons(doc_list);
            }
            else if (otpr is OTPR_v1_10)
            {
                QualeNixDoc2Consignment_v1_10 cons2 = new QualeNixDoc2Consignment_v1_10();
                return cons2.ConvertOtpr2Cons(doc_list);
            }
            else if (otpr is OTPR_v1_9)
            {
                QualeNixDoc2Consignment_v1_9 cons2 = new QualeNixDoc2Consignment_v1_9();
                return cons2.ConvertOtpr2Cons(otpr as OTPR_v1_9);
            }
            else if (otpr is OTPR_v1_8)
            {
                QualeNixDoc2Consignment_v1_8 cons2 = new QualeNixDoc2Consignment_v1_8();
                return cons2.ConvertOtpr2Cons(otpr as OTPR_v1_8);
            }
            else if (otpr is OTPR_v1_7)
            {
                QualeNixDoc2Consignment_v1_7 cons2 = new QualeNixDoc2Consignment_v1_7();
                return cons2.ConvertOtpr2Cons(otpr as OTPR_v1_7);
            }
            else if (otpr is OTPR_v1_6)
            {
                QualeNixDoc2Consignment_v1_6 cons2 = new QualeNixDoc2Consignment_v1_6();
                return cons2.ConvertOtpr2Cons(otpr as OTPR_v1_6);
            }
            else if (otpr is OTPR_v1_5)
            {
                QualeNixDoc2Consignment_v1_5 cons2 = new QualeNixDoc2Consignment_v1_5();
                return cons2.ConvertOtpr2Cons(otpr as OTPR_v1_5);
            }
            else if (otpr is OTPR_v1_4)
            {
                QualeNixDoc2Consignment_v1_4 cons2 = new QualeNixDoc2Consignment_v1_4();
                return cons2.ConvertOtpr2Cons(otpr as OTPR_v1_4);
            }
            else if (otpr is OTPR_v1_3)
            {
                QualeNixDoc2Consignment_v1_3 cons2 = new QualeNixDoc2Consignment_v1_3();
                return cons2.ConvertOtpr2Cons(otpr as OTPR_v1_3);
            }
            else if (otpr is OTPR_v1_2)
            {
                QualeNixDoc2Consignment_v1_2 cons2 = new QualeNixDoc2Consignment_v1_2();
                return cons2.ConvertOtpr2Cons(otpr as OTPR_v1_2);
            }
            else
            {
                throw new Exception("Unknown tag OTPR");
            }
        }

        public T_OTPR ToOTPR<T_ConsConvert, T_OTPR>() where T_ConsConvert : BaseConsignment2QualeNixDoc, new()
        {
            return ToOTPR<T_ConsConvert, T_OTPR> (null);
        }

        public T_OTPR ToOTPR<T_ConsConvert, T_OTPR> (QualeNixDocChangeKind? change_kind) where T_ConsConvert: BaseConsignment2QualeNixDoc, new()
        {
            // the edited bill takes the state that its own data shows
            if (change_kind == QualeNixDocChangeKind.BILL_EDITED)
                change_kind = null;
            // The converter is initialized with this instance before ToOTPR runs.
            T_ConsConvert cons2= new T_ConsConvert();
            cons2.Init(this);
            object otpr = cons2.ToOTPR(change_kind);
            // A direct cast, so T_OTPR must match the converter's output type or
            // InvalidCastException is thrown.
            return (T_OTPR)otpr;
        }

        /// <summary>
        /// Length rules: seria at most 2 characters; num required with 5 to 8 characters; num_old,
        /// when present, 5 to 8. Fields passed by ref can be rewritten by FormatChecker while being
        /// checked.
        /// </summary>
        private void CheckFormatOfFields()
        {
            if (seria != null && seria.Length > 2)
                throw new Exception();
            if (num == null || num.Length < 5 || num.Length > 8)
                throw new Exception();
            if (seria_old != null && seria_old.Length > 2)
                throw new Exception();
            if (num_old != null)
            {
                if (num_old.Length < 5 || num_old.Length > 8)
                    throw new Exception();
            }
            // The upper bound gives the digit limit: 999 allows up to three digits and 9 a single
            // digit. docset_id is checked only when it is not null.
            if (docset_id != null && !FormatChecker.IsDigital(ref docset_id, 999))
                throw new Exception("docset_id должен быть положительным целочисленным и не более 3-х цифр");

            if (!FormatChecker.IsDigital(ref speed, 9))
                throw new Exception("speed - обязательное поле, должно быть положительным целочисленным не более одной цифры.");

            if (!FormatChecker.IsDigital(ref route_num, 99))
                throw new Exception();

            if (!FormatChecker.IsDigital(ref locom, 9))
                throw new Exception();

            if (!FormatChecker.IsDigital(ref plan_num, 9999999999))
                throw new Exception();

            if (!FormatChecker.IsDate(ref plan_date))
                throw new Exception();

            if (branch != null && branch.Length > 35)
                throw new Exception();

            if (rw_note != null && rw_note.Length > 400)
                throw new Exception();
            if (optional_note != null && optional_note.Length > 400)
                throw new Exception();
            if (!FormatChecker.IsDigital(ref trans_kind, 999))
                throw new Exception();

            if (!FormatChecker.IsDigital(ref arrival_trans_kind, 999))
                throw new Exception();
            if (!FormatChecker.IsDigital(ref arrival_book, 999999))
                throw new Exception();
            if (create_place != null && create_place.Length > 120)
                throw new Exception();
            if (create_place_de != null && create_place_de.Length > 120)
                throw new Exception();
            if (warrant_num != null && warrant_num.Length > 8)
                throw new Exception();
            if (!FormatChecker.IsDate(ref warrant_date))
                throw new Exception();
            if (!FormatChecker.IsDate(ref create_date))
                throw new Exception();
            if (!FormatChecker.IsDateTime(ref create_time))
                throw new Exception();
            if (!FormatChecker.IsDateTime(ref set_time))
                throw new Exception();
            if (!FormatChecker.IsDateTime(ref arrival_time))
                throw new Exception();
            if (!FormatChecker.IsDateTime(ref message_time))
                throw new Exception();
            if (!FormatChecker.IsDateTime(ref credit_time))
                throw new Exception();
            if (!FormatChecker.IsDateTime(ref giving_time))
                throw new Exception();
            if (!FormatChecker.IsDate(ref custome_date))
                throw new Exception();
            if (!FormatChecker.IsDateOrDateTime(ref delivery_time))
                throw new Exception();
        }

        

        /// <summary>
        /// Checks this consignment's fields, then each route, then CARGO_INFO and PAY_INFO. The
        /// first failure throws and skips the remaining checks.
        /// </summary>
        public void CheckFormat()
        {
            CheckFormatOfFields();
            if (FROM_TO != null)
            {
                foreach (CONS_FROM_TO route in FROM_TO)
                {
                    route.CheckFormatOfFields();
                }
            }
            CARGO_INFO.CheckFormatOfFields();
            PAY_INFO.CheckFormatOfFields();
        }


        public static CONSIGNMENT Deserialize(byte[] bytes)
        {
            try
            {
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream(bytes))
                {
                    System.Xml.XmlReaderSettings reader_settings = new System.Xml.XmlReaderSettings();
                    // With DTDs prohibited and no resolver, a document carrying a DOCTYPE throws
                    // instead of being processed, and no external resource is loaded.
                    reader_settings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                    reader_settings.XmlResolver = null;
                    using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(stream, reader_settings))
                    {
                        XmlSerializer serializer = XmlParser.GetXmlSerializer(typeof(CONSIGNMENT), null);
                        CONSIGNMENT consignment = (CONSIGNMENT)serializer.Deserialize(reader);
                        // Normalize runs on every deserialized instance, so callers see direction
                        // "0" payers before direction "1" payers.
                        consignment.Normalize();
                        return consignment;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public byte[] Serialize(System.Text.Encoding encoding)
        {
            System.Xml.Serialization.XmlSerializerNamespaces ns = new System.Xml.Serialization.XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace keeps the serializer from adding xsi
            // and xsd namespace declarations to the root.
            ns.Add("", "");

            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
            settings.Indent = true;
            // The XML declaration is written and names the encoding passed in.
            settings.OmitXmlDeclaration = false;
            settings.Encoding = encoding;

            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stream, settings))
                {
                    XmlSerializer serializer = XmlParser.GetXmlSerializer(this.GetType(), null);
                    serializer.Serialize(writer, this, ns);
                    return stream.ToArray();
                }
            }
        }

        /// <summary>
        /// Returns the index of the first occurrence of look_ch, or -1 for null text or no match.
        /// </summary>
        private int FindCharPos(string txt, char look_ch)
        {
            if (txt == null)
            {
                return -1;
            }
            char[] txt_array = txt.ToCharArray();
            int i = -1;
            foreach (char ch in txt_array)
            {
                i++;
                if (ch == look_ch)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns false only when num equals num_old and both series are empty or both equal.
        /// Otherwise it returns true: no num_old, different numbers, or a series on just one side.
        /// Null and empty series count the same. Example: num 12345, num_old 12345, seria "AB",
        /// seria_old "" gives true.
        /// </summary>
        internal bool IsForwardingOnNewInvoice()
        {
            // Проверяем, что не пересоставление. Если идет пересоставление, то нам нужно отрезать последний маршрут:
            if (num_old == null || num_old.Length == 0)
            {
                return true;
            }
            if (num == num_old)
            {
                bool exist_seria = seria != null && seria.Length > 0;
                bool exist_seria_old = seria_old != null && seria_old.Length > 0;
                if (!exist_seria && !exist_seria_old)
                {
                    return false;
                }
                else if (exist_seria ^ exist_seria_old)
                {
                    return true;
                }
                else if (seria == seria_old)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Matches a route by its ind against the enum's integer text. If none matches and there is
        /// exactly one route, CURRENT_ROUTE falls back to it, for example when ind is absent.
        /// </summary>
        internal CONS_FROM_TO GetRoute(CONS_FROM_TO.ROUTE_KIND route_kind)
        {
            if (this.FROM_TO == null || this.FROM_TO.Count == 0)
            {
                return null;
            }
            foreach (CONS_FROM_TO route in this.FROM_TO)
            {
                if (route.ind == ((int)route_kind).ToString())
                {
                    return route;
                }
            }
            if (this.FROM_TO.Count == 1 && route_kind == CONS_FROM_TO.ROUTE_KIND.CURRENT_ROUTE)
            {
                return this.FROM_TO[0];
            }
            return null;
        }

        internal List<CONS_FROM_TO> GetPreviousRoutes()
        {
            List<CONS_FROM_TO> list = new List<CONS_FROM_TO>();
            // Selects routes whose ind equals PREVIOUS_ROUTE as text and returns them sorted by
            // SortRouteByOrder.
            string pr = ((int)CONS_FROM_TO.ROUTE_KIND.PREVIOUS_ROUTE).ToString();
            foreach (CONS_FROM_TO route in this.FROM_TO)
            {
                if (route.ind == pr)
                {
                    list.Add(route);
                }
            }
            SortRouteByOrder comparer = new SortRouteByOrder();
            list.Sort(comparer);
            list.Sort(comparer);
            return list;
        }

        /// <summary>
        /// Looks only at the first cargo. A first wagon's direct cargo comes before that wagon's
        /// first container. Top-level CONTAINERS are used only when WAGONS is null or empty. All
        /// outputs are null when no cargo is reached.
        /// </summary>
        internal void GetCargoDanger(out string dang_class, out string dang_subclass,
            out string oon, out string crash_card, out string insur_cont, out string insur_date, out string insur_code)
        {
            if (WAGONS != null && WAGONS.Count > 0)
            {
                if (WAGONS[0].CARGOS != null && WAGONS[0].CARGOS.Count > 0)
                {
                    WAGONS[0].CARGOS[0].GetCargoDanger(out dang_class, out dang_subclass,
                        out oon, out crash_card, out insur_cont, out insur_date, out insur_code);
                    return;
                }
                else
                if (WAGONS[0].CONTAINERS != null && WAGONS[0].CONTAINERS.Count > 0)
                {
                    CONS_CONTAINER cont = WAGONS[0].CONTAINERS[0];
                    if (cont.CARGOS != null && cont.CARGOS.Count > 0)
                    {
                        cont.CARGOS[0].GetCargoDanger(out dang_class, out dang_subclass,
                            out oon, out crash_card, out insur_cont, out insur_date, out insur_code);
                        return;
                    }
                }
            }
            else
            if (CONTAINERS != null && CONTAINERS.Count > 0)
            {
                if (CONTAINERS[0].CARGOS != null && CONTAINERS[0].CARGOS.Count > 0)
                {
                    CONTAINERS[0].CARGOS[0].GetCargoDanger(out dang_class, out dang_subclass,
                        out oon, out crash_card, out insur_cont, out insur_date, out insur_code);
                    return;
                }
            }
            dang_class = null;
            dang_subclass = null;
            oon = null;
            crash_card = null;
            insur_cont = null;
            insur_date = null;
            insur_code = null;
        }

        /// <summary>
        /// UZ blank types return null without looking at the cargo. A null docset_id converts to 0
        /// and goes on to the cargo lookup, while non-numeric text throws FormatException.
        /// </summary>
        internal string GetGngKod()
        {
            int docset_code = Convert.ToInt32(docset_id);
            switch (docset_code )
            {
                case (int)BlankTypes.blank_uz_invoice_wagon:
                case (int)BlankTypes.blank_uz_invoice_container:
                case (int)BlankTypes.blank_uz_invoice_group_wagon:
                case (int)BlankTypes.blank_uz_invoice_no_working_wagons:
                case (int)BlankTypes.blank_uz_invoice_2011:
                    return null;
                default:
                    break;
            }

            // Same order of precedence as GetCargoDanger: the first wagon's cargo, then its first
            // container's cargo, then the top-level containers only when there are no wagons.
            if (WAGONS != null && WAGONS.Count > 0)
            {
                if (WAGONS[0].CARGOS != null && WAGONS[0].CARGOS.Count > 0)
                {
                    return WAGONS[0].CARGOS[0].gng_id;
                }
                if (WAGONS[0].CONTAINERS != null && WAGONS[0].CONTAINERS.Count > 0)
                {
                    if (WAGONS[0].CONTAINERS[0].CARGOS != null && WAGONS[0].CONTAINERS[0].CARGOS.Count > 0)
                    {
                        return WAGONS[0].CONTAINERS[0].CARGOS[0].gng_id;
                    }
                }
            }
            else
                if (CONTAINERS != null && CONTAINERS.Count > 0)
                {
                   if (CONTAINERS[0].CARGOS != null && CONTAINERS[0].CARGOS.Count > 0)
                   {
                       return CONTAINERS[0].CARGOS[0].gng_id;
                   }
                }

            return null;
        }

        /// <summary>
        /// Returns the first cashier whose direction string matches exactly, or null.
        /// </summary>
        public CONS_CASHIER GetCashier(string direction)
        {
            if (CASHIERS == null)
            {
                return null;
            }

            foreach (CONS_CASHIER cashier in this.CASHIERS)
            {
                if (cashier.direction == direction)
                {
                    return cashier;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the sum of the first payment whose code and direction, the enum's integer as
        /// text, both match.
        /// </summary>
        internal string GetPaymentSum(String payment_tag, CONS_PAYMENT.DIRECTION direction)
        {
            if (PAYMENTS == null)
            {
                return null;
            }

            foreach (CONS_PAYMENT pay in this.PAYMENTS)
            {
                if (pay.code == payment_tag && pay.direction == ((int)direction).ToString())
                {
                    return pay.sum;
                }
            }
            return null;
        }

        /// <summary>
        /// Расчет перебора, для ввода сотрудником УЗ-Транс-Сервис.
        /// </summary>
        internal String CalcSumPereb(String otpr_osum, String otpr_sum_deliv)
        {
            // Overpayment is the delivery sum minus otpr_osum, and a null argument counts as 0.
            // Only a positive difference is returned. Example: "100.50" and "120.75" give 20.25;
            // swapped, they give null.
            decimal sum1 = otpr_osum == null ? 0 : this.ToDecimal(otpr_osum);
            decimal sum2 = otpr_sum_deliv == null ? 0 : this.ToDecimal(otpr_sum_deliv);
            decimal sum_pereb = sum2 - sum1;
            if (sum_pereb > 0)
            {
                return sum_pereb.ToString();
            }
            return null;
        }

        /// <summary>
        /// Splits on '.' and parses the whole and fractional parts separately. The fraction is
        /// scaled by its own digit count, so leading zeros are kept: "12.05" becomes 12 + 5/10^2 =
        /// 12.05.
        /// </summary>
        private decimal ToDecimal(string sum)
        {
            string txt = sum;
            string[] decimal_ar = txt.Split(new char[] { '.' });
            if (decimal_ar.Length == 0)
            {
                return 0;
            }
            decimal res = Convert.ToDecimal(decimal_ar[0]);
            if (decimal_ar.Length >= 2)
            {
                res += Convert.ToDecimal(decimal_ar[1]) / (decimal)Math.Pow(10, decimal_ar[1].Length);
            }
            return res;
        }

        /// <summary>
        /// Добавление уникального актного листа.
        /// </summary>
        /// <param name="gu57"></param>
        internal void AddGU57(CONS_GU57 gu57)
        {
            // Null is ignored. The list is created on the first add and the item is appended as
            // given.
            if (gu57 == null)
            {
                return;
            }
            if (GU57S == null)
            {
                GU57S = new List<CONS_GU57>();
            }
            GU57S.Add(gu57);
        }

        /// <summary>
        /// Добавление платежа.
        /// </summary>
        /// <param name="payment"></param>
        internal void AddPayment(CONS_PAYMENT payment)
        {
            // Null is ignored. The list is created on the first add.
            if (payment == null)
            {
                return;
            }
            if (PAYMENTS == null)
            {
                PAYMENTS = new List<CONS_PAYMENT>();
            }
            PAYMENTS.Add(payment);
        }

        /// <summary>
        /// Swaps the last direction "0" payer with the last direction "1" payer when the "1" comes
        /// first. Other entries keep their places. Example: directions [0,1,0] give positions 2 and
        /// 1, which swap into [0,0,1].
        /// </summary>
        public void Normalize()
        {
            // Упорядочиваем записи плательщиков: запись <PAYER direction="0"> должна идти перед <PAYER direction="1">.
            if (this.PAYERS != null)
            {
                int order_pos_1 = -1;
                int order_pos_2 = -1;
                for (int i = 0; i < this.PAYERS.Count; ++i)
                {
                    var payer = this.PAYERS[i];
                    // Entries with a null direction, or one other than "0" or "1", are ignored and
                    // never move.
                    if (payer.direction == null)
                    {
                        continue;
                    }
                    if (payer.direction == "0")
                    {
                        order_pos_1 = i;
                    }
                    else if (payer.direction == "1")
                    {
                        order_pos_2 = i;
                    }
                }
                if (order_pos_1 != -1 && order_pos_2 != -1 && (order_pos_2 < order_pos_1))
                {
                    var payer_1 = this.PAYERS[order_pos_1];
                    var payer_2 = this.PAYERS[order_pos_2];
                    this.PAYERS[order_pos_1] = payer_2;
                    this.PAYERS[order_pos_2] = payer_1;
                }
            }
        }
    }
}
