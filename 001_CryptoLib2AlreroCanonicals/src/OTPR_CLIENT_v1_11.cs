/*
 * Describes a client element for XmlSerializer: each string field maps to an attribute of CLIENT,
 * and each entry of CLIENT_LOC becomes a repeated CLIENT_LOC child element holding a
 * language-specific address and name. Compare decides equality in stages. It first rejects a null
 * argument, then requires both localization lists to be present or absent together. It then
 * requires the lists to have equal length and to match pairwise in order through
 * OTPR_CLIENT_LOC_v1_11.Compare. Only after that does it test the seventeen attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>Грузоотправитель / грузополучатель / перевозчик</summary>
    [XmlRoot("CLIENT")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_CLIENT_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Расчётный счёт</summary>
        [XmlAttribute] public string account;
        /// <summary>Адрес</summary>
        [XmlAttribute] public string adress;
        /// <summary>Банк</summary>
        [XmlAttribute] public string bank;
        /// <summary>Номер структ. единицы в Прейскурантнике (FOR_OPER = 1)</summary>
        [XmlAttribute] public string business_unit_num;
        /// <summary>Код перевозчика (Перевозчик = 1)</summary>
        [XmlAttribute] public string carrier_kod;
        /// <summary>Перевозчик (Перевозчик = 1)</summary>
        [XmlAttribute] public string carrier_name;
        /// <summary>Город</summary>
        [XmlAttribute] public string city;
        /// <summary>e-mail</summary>
        [XmlAttribute] public string email;
        /// <summary>Факс</summary>
        [XmlAttribute] public string fax;
        /// <summary>Идентификатор фирмы - ЗД</summary>
        [XmlAttribute] public string kod;
        /// <summary>МФО</summary>
        [XmlAttribute] public string mfo;
        /// <summary>Название фирмы</summary>
        [XmlAttribute] public string name;
        /// <summary>Код признака плановости по НДС</summary>
        [XmlAttribute] public string nds_pay_code;
        /// <summary>Код по ОКПО</summary>
        [XmlAttribute] public string okpo;
        /// <summary>Телефон</summary>
        [XmlAttribute] public string phone;
        /// <summary>Представитель, ФИО</summary>
        [XmlAttribute] public string representative_pib;
        /// <summary>Тип</summary>
        [XmlAttribute] public string type;

        /// <summary>Локализация</summary>
        [XmlElement("CLIENT_LOC")] public List<OTPR_CLIENT_LOC_v1_11> CLIENT_LOC;

        /// <summary>Сравнить объекты</summary>
        /// <param name="client">Объект, с кем нужно сравнить</param>
        /// <returns>true, если данные свойств объектов равны</returns>
        public bool Compare(OTPR_CLIENT_v1_11 client)
        {
            // A null argument gives false instead of throwing, so callers can pass an unmatched
            // lookup result directly.
            if (client == null)
                return false;
            // Presence must match exactly: a null list and an empty list count as different, so
            // one side with CLIENT_LOC = null and the other with zero entries returns false here.
            if ((CLIENT_LOC != null && client.CLIENT_LOC == null) || (CLIENT_LOC == null && client.CLIENT_LOC != null))
                return false;
            // When both lists are null this block is skipped and the result depends only on the
            // attributes.
            if (CLIENT_LOC != null && client.CLIENT_LOC != null)
            {
                // Checking the count first keeps the loop below from indexing past the end of the
                // shorter list.
                if (CLIENT_LOC.Count != client.CLIENT_LOC.Count) return false;
                // Entries are matched by position, not as a set: [uk, en] against [en, uk] fails
                // at index 0 even though the same entries appear in both.
                for (var c = 0; c < CLIENT_LOC.Count; c++) if (!CLIENT_LOC[c].Compare(client.CLIENT_LOC[c])) return false;
            }
            // String == compares values ordinally and case-sensitively. A null attribute equals
            // only null, so null and "" differ, and "Kyiv" against "kyiv" gives false.
            return (account == client.account &&
                adress == client.adress &&
                bank == client.bank &&
                business_unit_num == client.business_unit_num &&
                carrier_kod == client.carrier_kod &&
                carrier_name == client.carrier_name &&
                city == client.city &&
                email == client.email &&
                fax == client.fax &&
                kod == client.kod &&
                mfo == client.mfo &&
                name == client.name &&
                nds_pay_code == client.nds_pay_code &&
                okpo == client.okpo &&
                phone == client.phone &&
                representative_pib == client.representative_pib &&
                type == client.type);
        }
    }

    /// <summary>Грузоотправитель / грузополучатель / перевозчик - локализация</summary>
    [XmlRoot("CLIENT_LOC")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_CLIENT_LOC_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Адрес</summary>
        [XmlAttribute] public string adress;
        /// <summary>Код языка</summary>
        [XmlAttribute] public string lang;
        /// <summary>Название фирмы</summary>
        [XmlAttribute] public string name;

        /// <summary>Сравнить объекты</summary>
        /// <param name="client_loc">Объект, с кем нужно сравнить</param>
        /// <returns>true, если данные свойств объектов равны</returns>
        public bool Compare(OTPR_CLIENT_LOC_v1_11 client_loc)
        {
            // A null entry in the other list ends the element-wise loop in the caller with false.
            if (client_loc == null)
                return false;
            // All three attributes must match exactly, lang included, so identical names under
            // different language codes are unequal.
            return (adress == client_loc.adress &&
                lang == client_loc.lang &&
                name == client_loc.name);
        }
    }
}
