using System.Runtime.Serialization;

namespace PreInform.DocService.Interface
{
    /// <summary>
    /// Класс заголовка пакета предварительного информирования
    /// </summary>
    [DataContract]
    public class PiPackageHeader:Header
    {
        /// <summary>
        /// Adds no members. It exists so the contracts can tell package headers apart from
        /// EDataHeader.
        /// </summary>
        public PiPackageHeader()
            {}
    }

}
