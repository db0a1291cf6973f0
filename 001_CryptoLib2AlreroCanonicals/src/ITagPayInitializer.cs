namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// Базовый інтерфейс для инициализации любым тегом,
    /// поддерживающим иминтерфейс проверки пустоты.
    /// </summary>
    public interface ITagPayInitializer
    {
        /// <summary>
        /// Инициализации конкретного тега полезной нагрузки
        /// по его кодам в ЕТСД: кода нулевого уровня
        /// и кода первого уровня.
        /// </summary>
        /// <param name="_code">Код тега нулевого уровня</param>
        /// <param name="_subcode">Код тега первого уровня</param>
        void init(string _code, string _subcode);
    }
}
