namespace LordaLia.CryptoDoc.Gu46
{
    /// <summary>
    /// Представляет собой общий интерфейс актеров всех версий.
    /// </summary>
    public interface IActorBase
    {
    }

    /// <summary>
    /// Представляет собой интерфейс актеров.
    /// </summary>
    public interface IActor : IActorBase
    {
        /// <summary>
        /// Метод для утверждения акта в формате ГУ-46.
        /// </summary>
        /// <param name="document">
        /// Документ.
        /// </param>
        /// <param name="data">
        /// Данные для утверждения.
        /// </param>
        void Process(EGu46 document, ApprovingData data);

        /// <summary>
        /// Метод для согласования акта в формате ГУ-46.
        /// </summary>
        /// <param name="document">
        /// Документ.
        /// </param>
        /// <param name="data">
        /// Данные для согласования.
        /// </param>
        void Process(EGu46 document, AgreedData data);

        /// <summary>
        /// Метод для обработки одностороннего акта в формате ГУ-46.
        /// </summary>
        /// <param name="document">
        /// Документ.
        /// </param>
        /// <param name="data">
        /// Данные для обработки.
        /// </param>
        void Process(EGu46 document, OneSideData data);
    }

    /// <summary>
    /// Представляет собой интерфейс актеров.
    /// </summary>
    public interface IActor_1_1 : IActorBase
    {
        /// <summary>
        /// Метод для утверждения акта в формате ГУ-46.
        /// </summary>
        /// <param name="document">
        /// Документ.
        /// </param>
        /// <param name="data">
        /// Данные для утверждения.
        /// </param>
        void Process(EGu46_1_1 document, ApprovingData_1_1 data);

        /// <summary>
        /// Метод для согласования акта в формате ГУ-46.
        /// </summary>
        /// <param name="document">
        /// Документ.
        /// </param>
        /// <param name="data">
        /// Данные для согласования.
        /// </param>
        void Process(EGu46_1_1 document, AgreedData_1_1 data);

        /// <summary>
        /// Метод для обработки одностороннего акта в формате ГУ-46.
        /// </summary>
        /// <param name="document">
        /// Документ.
        /// </param>
        /// <param name="data">
        /// Данные для обработки.
        /// </param>
        void Process(EGu46_1_1 document, OneSideData_1_1 data);
    }
}
