using System;
using System.Collections.Generic;
using System.Linq;

namespace PreInform.DocService.Interface
{
    // Методы расширения типов

    internal static class ExtendMethod
    {

        /// <summary>
        /// Every ToLog overload prints this placeholder for a missing value.
        /// </summary>
        private static readonly string _nullText = "null";

        /// <summary> Значение типа в строку для лога </summary>
        /// <param name="obj">Значение типа</param>
        /// <returns>Строка</returns>
        public static string ToLog(this DateTime? obj)
        {
            // Uses the current thread culture, so the same date logs differently under different
            // cultures.
            return obj.HasValue ? obj.Value.ToString() : _nullText;
        }

        /// <summary> Значение типа в строку для лога с указанием формата строки </summary>
        /// <param name="obj">Значение типа</param>
        /// <param name="format">Формат строки времени</param>
        /// <returns>Строка</returns>
        public static string ToLog(this DateTime? obj, string format)
        {
            // An invalid format string throws FormatException. A null value returns "null" without
            // using the format.
            return obj.HasValue ? obj.Value.ToString(format) : _nullText;
        }

        /// <summary> Значение типа в строку для лога </summary>
        /// <param name="obj">Значение типа</param>
        /// <returns>Строка</returns>
        public static string ToLog(this long? obj)
        {
            return obj.HasValue ? obj.Value.ToString() : _nullText;
        }

        /// <summary> Значение типа в строку для лога </summary>
        /// <param name="obj">Значение типа</param>
        /// <returns>Строка</returns>
        public static string ToLog(this ulong? obj)
        {
            return obj.HasValue ? obj.Value.ToString() : _nullText;
        }

        /// <summary> Значение типа в строку для лога </summary>
        /// <param name="obj">Значение типа</param>
        /// <returns>Строка</returns>
        public static string ToLog(this int? obj)
        {
            if (obj == null) return _nullText;
            return obj.Value.ToString();
        }

        /// <summary> Значение типа в строку для лога </summary>
        /// <param name="obj">Значение типа</param>
        /// <returns>Строка</returns>
        public static string ToLog(this uint? obj)
        {
            return obj.HasValue ? obj.Value.ToString() : _nullText;
        }

        /// <summary> Значение типа в строку для лога </summary>
        /// <param name="obj">Значение типа</param>
        /// <returns>Строка</returns>
        public static string ToLog(this string obj)
        {
            // An empty string also logs as "null", so empty and missing values look the same in
            // the log.
            return String.IsNullOrEmpty(obj) ? _nullText : obj;
        }

        //Преобразовать список объектов в строку, разделенную указанным разделителем
        public static string ListToStringWithSeparator<T>(this IEnumerable<T> source, string separator)
        {
            // A null source gives an empty string, not "null" as the ToLog overloads do.
            if (source != null)
            {
                // Elements must be non-null, because a null element throws here. For example, [1,
                // 2, 3] with "," gives "1,2,3", and an empty list gives "".
                var strSource = source.Select(i => i.ToString()).ToArray();
                return String.Join(separator, strSource);
            }
            return "";
        }

    }

}
