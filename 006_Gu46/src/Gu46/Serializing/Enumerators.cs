namespace LordaLia.CryptoDoc.Gu46
{
    /// <summary>
    /// Признаки отправления.
    /// </summary>
    public enum Gu46Sign
    {
        /// <summary>
        /// Отправление, используемое по ГУ-45.
        /// </summary>
        WagonUseByGu45 = 1,

        /// <summary>
        /// Отправление, используемое по ГУ-23.
        /// </summary>
        WagonOperations = 2,

        /// <summary>
        /// Отложенное отправление, используемое по ГУ-45.
        /// </summary>
        ReturnDelayByGu45 = 3,

        /// <summary>
        /// Отправление, используемое по ГУ-23 (по договору или по ведомости подачи и уборки вагонов).
        /// </summary>
        WagonUseByGu23 = 4,

        /// <summary>
        /// Отложенное отправление, используемое по ГУ-23 (по договору или по ведомости подачи и уборки вагонов).
        /// </summary>
        ReturnDelayByGu23 = 5
    }

    /// <summary>
    /// Тип операции ГУ-46.
    /// </summary>
    public enum Gu46AOperationKind
    {
        /// <summary>
        /// Использование по ГУ-45.
        /// </summary>
        Gu45ForSubmit = 1, 

        /// <summary>
        /// Уборка на ремонт по ГУ-45.
        /// </summary>
        Gu45ForReturn = 2,

        /// <summary>
        /// ГУ-23 до Использования.
        /// </summary>
        Gu23Befor = 3,

        /// <summary>
        /// ГУ-23 в Использовании.
        /// </summary>
        Gu23On = 4,

        /// <summary>
        /// ГУ-23 после Использования.
        /// </summary>
        Gu23After = 5
    }
}
