namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using LordaLia.Validation;
    using LordaLia.WebOffice.Dom.Nsi;

    /// <summary>
    /// Информация о вагонах (вагоны, контейнеры, грузы)
    /// </summary>
    [DataContract]
    [Serializable]
    public class LoadingStructure
    {
        /// <summary>
        /// Вагоны
        /// </summary>
        [DataMember]
        public List<Wagon> Wagons { get; set; }
        /// <summary>
        /// Контейнеры
        /// </summary>
        [DataMember]
        public List<Container> Containers { get; set; }
        /// <summary>
        /// Грузы
        /// </summary>
        [DataMember]
        public List<Cargo> Cargos { get; set; }
        /// <summary>
        /// Номер отправительской маршрутной накладной
        /// </summary>
        [DataMember]
        public string DepartureRouteNumber { get; set; }
        /// <summary>
        /// Данные по перегрузкам
        /// </summary>
        [DataMember]
        public List<Wagon> ContainerRouteHistory { get; set; }
        /// <summary>
        /// Оплаченная масса отправителем, кг.
        /// Обязательное поле для е-накладых. 
        /// Применяется для 5840, 5860, 5880 и построчно для изделий попавших под спецтариф 5848
        /// </summary>
        [DataMember]
        [UIntValidator]
        public uint? SenderWeigth { get; set; }
        /// <summary>
        /// Оплаченная масса отправителем, кг.
        /// Обязательное поле для е-накладых. 
        /// Применяется для 5840, 5860, 5880 и построчно для изделий попавших под спецтариф 5848
        /// </summary>
        [DataMember]
        [UIntValidator]
        public uint? RailwayWeight { get; set; }
        /// <summary>
        /// Код причины ПР
        /// </summary>
        [DataMember]
        public LSKindInfo LSKindInfo { get; set; }

        /// <summary>
        /// The person who received or handed over the load, as described on LoadingOfficer. Its
        /// Name and Position are each limited to 50 characters by MaxLenValidator. The reference is
        /// nullable like the other members here and carries no NotNullValidator, so a structure
        /// without an officer still passes the validation attributes shown.
        /// </summary>
        [DataMember]
        public LoadingOfficer Officer { get; set; }
    }
}
