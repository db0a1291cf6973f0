namespace LordaLia.CryptoDoc.Gu46
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Представляет собой класс, реализующий методы для преобразования значений в строковое представление и обратно.
    /// </summary>
    public static class ValueConverter
    {
        /// <summary>
        /// Формат записи чисел с точностью до 0.1.
        /// </summary>
        public const string FormatDouble4p1 = "###0.0";

        /// <summary>
        /// Формат записи чисел с точностью до 0.1.
        /// </summary>
        public const string FormatDouble6p1 = "#####0.0";

        /// <summary>
        /// Формат записи чисел с точностью до 0.001.
        /// </summary>
        public const string FormatDouble6p3 = "#####0.000";

        /// <summary>
        /// Формат записи чисел с точностью до 0.01.
        /// </summary>
        public const string FormatDouble8p2 = "#######0.00";

        /// <summary>
        /// Формат записи чисел с точностью до 0.0001.
        /// </summary>
        public const string FormatDouble8p6 = "#######0.0000";

        /// <summary>
        /// Формат записи чисел с точностью до 0.000001.
        /// </summary>
        public const string FormatDouble8p4 = "#######0.000000";

        /// <summary>
        /// Формат записи чисел с точностью до 0.01.
        /// </summary>
        public const string FormatDouble13p2 = "############0.00";

        /// <summary>
        /// Формат записи целых чисел.
        /// </summary>
        public const string FormatDouble13 = "############0";

        /// <summary>
        /// Формат записи даты.
        /// </summary>
        public const string FormatDateLong = @"dd\.MM\.yyyy";

        /// <summary>
        /// Формат записи даты/времени при чтении.
        /// </summary>
        private const string FormatDateTimeLongIn = @"dd\.MM\.yyyy HH\:mm\:ss";

        /// <summary>
        /// Альтернативный формат записи даты/времени при чтении.
        /// </summary>
        private const string FormatDateTimeLongIn1 = @"yyyy\-MM\-dd HH\:mm\:ss";

        /// <summary>
        /// Формат записи даты/времени при записи.
        /// </summary>
        private const string FormatDateTimeLongOut = @"dd\.MM\.yyyy HH\:mm";

        /// <summary>
        /// Формат записи даты/времени для реквизита NOTE_GU46.
        /// </summary>
        private const string FormatDateTime4Note = @"ddMMyyyyHHmm";

        /// <summary>
        /// Пустое значение даты/времени.
        /// </summary>
        public static DateTime NullDateTime = DateTime.MinValue;

        /// <summary>
        /// Конвертирование значения типа <paramref name="boolValue"/> в строку.
        /// </summary>
        /// <param name="boolValue">Значение для конвертирования.</param>
        /// <returns>Строковое представление для <paramref name="boolValue"/>.</returns>
        public static string NullableBoolToStringName(bool? boolValue)
        {
            // Writes the lowercase names that StringNameToNullableBool reads, with null for a
            // missing value.
            if (boolValue == null)
            {
                return null;
            }
            if (!(bool)boolValue)
            {
                return "false";
            }
            return "true";
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="stringName"/> в значение типа bool?
        /// </summary>
        /// <param name="stringName">Строка для конвертирования.</param>
        /// <returns>Значение bool? для <paramref name="stringName"/>.</returns>
        public static bool? StringNameToNullableBool(string stringName)
        {
            // Matching is exact and case-sensitive, so "True" throws InvalidCastException; null
            // and empty both read as null.
            switch (stringName)
            {
                case "true":
                    return true;
                case "false":
                    return false;
                case null:
                case "":
                    return null;
            }
            throw new InvalidCastException();
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="boolValue"/> в строку.
        /// </summary>
        /// <param name="boolValue">Значение для конвертирования.</param>
        /// <returns>Строковое представление для <paramref name="boolValue"/>.</returns>
        public static string BoolToStringValue(bool boolValue)
        {
            if (!boolValue)
            {
                return "0";
            }
            return "1";
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="stringValue"/> в значение типа bool.
        /// </summary>
        /// <param name="stringValue">Строка для конвертирования.</param>
        /// <returns>Значение bool для <paramref name="stringValue"/>.</returns>
        public static bool StringValueToBool(string stringValue)
        {
            // Only "1" and "0" are accepted; null, empty or "true" throw InvalidCastException.
            switch (stringValue)
            {
                case "1":
                    return true;
                case "0":
                    return false;
            }
            throw new InvalidCastException();
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="boolValue"/> в строку.
        /// </summary>
        /// <param name="boolValue">Значение для конвертирования.</param>
        /// <returns>Строковое представление для <paramref name="boolValue"/>.</returns>
        public static string NullableBoolToStringValue(bool? boolValue)
        {
            if (boolValue != null)
            {
                if (!(bool)boolValue)
                {
                    return "0";
                }
                return "1";
            }
            return null;
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="stringValue"/> в значение типа bool?
        /// </summary>
        /// <param name="stringValue">Строка для конвертирования.</param>
        /// <returns>Значение bool? для <paramref name="stringValue"/>.</returns>
        public static bool? StringValueToNullableBool(string stringValue)
        {
            // Null reads as null, but an empty string throws InvalidCastException, unlike
            // StringNameToNullableBool.
            if (stringValue != null)
            {
                switch (stringValue)
                {
                    case "1":
                        return true;
                    case "0":
                        return false;
                }
                throw new InvalidCastException();
            }
            return null;
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="number"/> в строку.
        /// </summary>
        /// <param name="number">Значение для конвертирования.</param>
        /// <param name="format">Формат, в котором должно конвертироваться число.</param>
        /// <returns>Строковое представление для <paramref name="number"/>.</returns>
        public static string DoubleToStringValue(double number, string format)
        {
            // InvariantCulture keeps '.' as the decimal point. The '#' placeholders round the
            // fraction but never cut the integer part: 123456.78 with FormatDouble4p1 gives
            // "123456.8".
            return number.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="stringValue"/> в double.
        /// </summary>
        /// <param name="stringValue">Строка для конвертирования.</param>
        /// <param name="format">Формат, в котором должно конвертироваться число.</param>
        /// <returns>Значение double для <paramref name="stringValue"/>.</returns>
        public static double StringValueToDouble(string stringValue, string format)
        {
            double result;

            // Accepts only an optional leading sign, '.' as the decimal point and surrounding
            // whitespace. Thousands separators, exponents and ',' as the decimal point throw
            // FormatException, and null throws ArgumentNullException.
            result = double.Parse(
                stringValue,
                NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite
                | NumberStyles.AllowTrailingWhite,
                CultureInfo.InvariantCulture);
            return result;
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="number"/> в строку.
        /// </summary>
        /// <param name="number">Значение для конвертирования.</param>
        /// <param name="format">Формат, в котором должно конвертироваться число.</param>
        /// <returns>Строковое представление для <paramref name="number"/>.</returns>
        public static string DoubleToKopekStringValue(double number, string format)
        {
            // Amounts are written in hundredths: 12.34 with FormatDouble13 gives "1234". The
            // format's rounding absorbs the binary error of the multiplication.
            return DoubleToStringValue(number * 100, format);
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="stringValue"/> в double.
        /// </summary>
        /// <param name="stringValue">Строка для конвертирования.</param>
        /// <param name="format">Формат, в котором должно конвертироваться число.</param>
        /// <returns>Значение double для <paramref name="stringValue"/>.</returns>
        public static double KopekStringValueToDouble(string stringValue, string format)
        {
            // Inverse of DoubleToKopekStringValue: "1234" reads as 12.34.
            return StringValueToDouble(stringValue, format) / 100;
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="number"/> в строку.
        /// </summary>
        /// <param name="number">Значение для конвертирования.</param>
        /// <param name="format">Формат, в котором должно конвертироваться число.</param>
        /// <returns>Строковое представление для <paramref name="number"/>.</returns>
        public static string NullableDoubleToStringValue(double? number, string format)
        {
            if (number == null)
            {
                return null;
            }

            return number.Value.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="stringValue"/> в double?
        /// </summary>
        /// <param name="stringValue">Строка для конвертирования.</param>
        /// <param name="format">Формат, в котором должно конвертироваться число.</param>
        /// <returns>Значение double? для <paramref name="stringValue"/>.</returns>
        public static double? StringValueToNullableDouble(string stringValue, string format)
        {
            double? result = null;

            // Null and empty read as null, but whitespace-only text reaches double.Parse and
            // throws FormatException.
            if (!string.IsNullOrEmpty(stringValue))
            {
                result = double.Parse(
                    stringValue,
                    NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite
                    | NumberStyles.AllowTrailingWhite,
                    CultureInfo.InvariantCulture);
            }

            return result;
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="number"/> в строку.
        /// </summary>
        /// <param name="number">Значение для конвертирования.</param>
        /// <param name="format">Формат, в котором должно конвертироваться число.</param>
        /// <returns>Строковое представление для <paramref name="number"/>.</returns>
        public static string NullableDoubleToKopekStringValue(double? number, string format)
        {
            if (number == null)
            {
                return null;
            }

            return DoubleToKopekStringValue(number.Value, format);
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="stringValue"/> в double?
        /// </summary>
        /// <param name="stringValue">Строка для конвертирования.</param>
        /// <param name="format">Формат, в котором должно конвертироваться число.</param>
        /// <returns>Значение double? для <paramref name="stringValue"/>.</returns>
        public static double? KopekStringValueToNullableDouble(string stringValue, string format)
        {
            double? result = null;

            // Null passes through; only a parsed value is scaled down by 100.
            result = StringValueToNullableDouble(stringValue, format);
            if (result != null)
            {
                return result / 100;
            }

            return result;
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="number"/> в строку.
        /// </summary>
        /// <param name="number">Значение для конвертирования.</param>
        /// <returns>Строковое представление для <paramref name="number"/>.</returns>
        public static string NullableIntToStringValue(int? number)
        {
            if (number == null)
            {
                return null;
            }

            // This uses the current culture, unlike the double and date conversions.
            return number.Value.ToString();
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="stringValue"/> в int?
        /// </summary>
        /// <param name="stringValue">Строка для конвертирования.</param>
        /// <returns>Значение int? для <paramref name="stringValue"/>.</returns>
        public static int? StringValueToNullableInt(string stringValue)
        {
            int? result = null;

            if (!string.IsNullOrEmpty(stringValue))
            {
                // Current culture and default integer style: a sign and surrounding whitespace are
                // allowed, while "1.0" or whitespace-only text throws FormatException.
                result = int.Parse(stringValue);
            }

            return result;
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="dateTime"/> в строку.
        /// </summary>
        /// <param name="dateTime">Значение для конвертирования.</param>
        /// <returns>Строковое представление для <paramref name="dateTime"/>.</returns>
        public static string DateTimeToStringValue(DateTime dateTime)
        {
            // The output drops seconds; reading it back relies on the seconds-less retry in
            // ParseDateTime.
            return DateTimeToStringValue(dateTime, FormatDateTimeLongOut);
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="dateTime"/> в строку.
        /// </summary>
        /// <param name="dateTime">Значение для конвертирования.</param>
        /// <param name="format">Формат, в котором должно конвертироваться значение даты и времени.</param>
        /// <returns>Строковое представление для <paramref name="dateTime"/>.</returns>
        public static string DateTimeToStringValue(DateTime dateTime, string format)
        {
            // DateTime.MinValue is the empty marker and is written as null, so a real MinValue
            // cannot be stored through this method.
            if (dateTime != NullDateTime)
            {
                return dateTime.ToString(format, CultureInfo.InvariantCulture);
            }
            return null;
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="stringValue"/> в DateTime.
        /// </summary>
        /// <param name="stringValue">Строка для конвертирования.</param>
        /// <returns>Значение DateTime для <paramref name="stringValue"/>.</returns>
        public static DateTime StringValueToDateTime(string stringValue)
        {
            // The default input format is day-first with seconds; ParseDateTime falls back to
            // other layouts when it does not match.
            return StringValueToDateTime(stringValue, FormatDateTimeLongIn);
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="stringValue"/> в DateTime.
        /// </summary>
        /// <param name="stringValue">Строка для конвертирования.</param>
        /// <param name="format">Формат, в котором должно конвертироваться значение даты и времени.</param>
        /// <returns>Значение DateTime для <paramref name="stringValue"/>.</returns>
        public static DateTime StringValueToDateTime(string stringValue, string format)
        {
            if (stringValue != null)
            {
                return ParseDateTime(stringValue, format);
            }

            // A null string reads back as NullDateTime, mirroring DateTimeToStringValue.
            return NullDateTime;
        }

        /// <summary>
        /// Парсинг строки со значением даты и времени.
        /// </summary>
        /// <param name="stringValue">
        /// Строка.
        /// </param>
        /// <param name="format">
        /// Формат, в котором должно конвертироваться значение даты и времени.
        /// </param>
        /// <returns>
        /// Значение даты и времени.
        /// </returns>
        private static DateTime ParseDateTime(string stringValue, string format)
        {
            DateTime dt;
            // The separators in the formats are escaped, so dots, dashes and colons match
            // literally whatever the culture's date and time separators are. DateTimeStyles.None
            // also rejects surrounding whitespace.
            if (DateTime.TryParseExact(stringValue, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
            {
                return dt;
            }

            // DateTimeToStringValue writes without seconds, so for the default input format the
            // output format is tried next; this lets such values be read back.
            if (format == FormatDateTimeLongIn
                && DateTime.TryParseExact(
                    stringValue, FormatDateTimeLongOut, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
            {
                return dt;
            }

            // Third try: the date-only format when the caller asked for the default input format,
            // otherwise the default input format itself. The seconds-less retry above applies only
            // to the default input format.
            format = format == FormatDateTimeLongIn ? FormatDateLong : FormatDateTimeLongIn;
            if (DateTime.TryParseExact(stringValue, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
            {
                return dt;
            }

            // Last resort is the dash-separated, year-first form. ParseExact throws
            // FormatException if this fails too, so unreadable text never comes back as
            // NullDateTime.
            format = FormatDateTimeLongIn1;
            return DateTime.ParseExact(stringValue, format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="dateTime"/> в строку.
        /// </summary>
        /// <param name="dateTime">Значение для конвертирования.</param>
        /// <returns>Строковое представление для <paramref name="dateTime"/>.</returns>
        public static string NullableDateTimeToStringValue(DateTime? dateTime)
        {
            return NullableDateTimeToStringValue(dateTime, FormatDateTimeLongOut);
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="dateTime"/> в строку.
        /// </summary>
        /// <param name="dateTime">Значение для конвертирования.</param>
        /// <param name="format">Формат, в котором должно конвертироваться значение даты и времени.</param>
        /// <returns>Строковое представление для <paramref name="dateTime"/>.</returns>
        public static string NullableDateTimeToStringValue(DateTime? dateTime, string format)
        {
            // Unlike DateTimeToStringValue, DateTime.MinValue is formatted here; only a missing
            // value gives null.
            if (dateTime != null)
            {
                return dateTime.Value.ToString(format, CultureInfo.InvariantCulture);
            }
            return null;
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="stringValue"/> в DateTime?
        /// </summary>
        /// <param name="stringValue">Строка для конвертирования.</param>
        /// <returns>Значение DateTime? для <paramref name="stringValue"/>.</returns>
        public static DateTime? StringValueToNullableDateTime(string stringValue)
        {
            return StringValueToNullableDateTime(stringValue, FormatDateTimeLongIn);
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="stringValue"/> в DateTime?
        /// </summary>
        /// <param name="stringValue">Строка для конвертирования.</param>
        /// <returns>Значение DateTime? для <paramref name="stringValue"/>.</returns>
        public static DateTime? DateStringValueToNullableDateTime(string stringValue)
        {
            // Date-only strings. If this format fails, ParseDateTime still tries the default input
            // format and then the year-first form.
            return StringValueToNullableDateTime(stringValue, FormatDateLong);
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="stringValue"/> в DateTime?
        /// </summary>
        /// <param name="stringValue">Строка для конвертирования.</param>
        /// <param name="format">Формат, в котором должно конвертироваться значение даты и времени.</param>
        /// <returns>Значение DateTime? для <paramref name="stringValue"/>.</returns>
        public static DateTime? StringValueToNullableDateTime(string stringValue, string format)
        {
            if (stringValue != null)
            {
                return ParseDateTime(stringValue, format);
            }

            return null;
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="timeSpan"/> в строку.
        /// </summary>
        /// <param name="timeSpan">Значение для конвертирования.</param>
        /// <returns>Строковое представление для <paramref name="timeSpan"/>.</returns>
        public static string TimeSpanToStringValue(TimeSpan timeSpan)
        {
            // The default ToString form ([-][d.]hh:mm:ss[.fffffff]) is the form TimeSpan.Parse
            // below reads back.
            return timeSpan.ToString();
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="stringValue"/> в TimeSpan.
        /// </summary>
        /// <param name="stringValue">Строка для конвертирования.</param>
        /// <returns>Значение TimeSpan для <paramref name="stringValue"/>.</returns>
        public static TimeSpan StringValueToTimeSpan(string stringValue)
        {
            return TimeSpan.Parse(stringValue);
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="timeSpan"/> в строку.
        /// </summary>
        /// <param name="timeSpan">Значение для конвертирования.</param>
        /// <returns>Строковое представление для <paramref name="timeSpan"/>.</returns>
        public static string TimeSpanToNarrowStringValue(TimeSpan timeSpan)
        {
            // The cast truncates toward zero, so seconds are lost: 1 hour 30 minutes 45 seconds
            // gives "90".
            return ((int)timeSpan.TotalMinutes).ToString();
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="stringValue"/> в TimeSpan.
        /// </summary>
        /// <param name="stringValue">Строка для конвертирования.</param>
        /// <returns>Значение TimeSpan для <paramref name="stringValue"/>.</returns>
        public static TimeSpan NarrowStringValueToTimeSpan(string stringValue)
        {
            // Null or empty reads as TimeSpan.Zero, not as an error.
            if (string.IsNullOrEmpty(stringValue))
            {
                return TimeSpan.Zero;
            }

            // Fractional minutes are accepted on the way back, so "90.5" gives 1:30:30.
            return TimeSpan.FromMinutes(StringValueToDouble(stringValue, FormatDouble13p2));
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="timeSpan"/> в строку.
        /// </summary>
        /// <param name="timeSpan">Значение для конвертирования.</param>
        /// <returns>Строковое представление для <paramref name="timeSpan"/>.</returns>
        public static string NullableTimeSpanToNarrowStringValue(TimeSpan? timeSpan)
        {
            if (timeSpan == null)
            {
                return null;
            }

            return ((int)timeSpan.Value.TotalMinutes).ToString();
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="stringValue"/> в TimeSpan?
        /// </summary>
        /// <param name="stringValue">Строка для конвертирования.</param>
        /// <returns>Значение TimeSpan? для <paramref name="stringValue"/>.</returns>
        public static TimeSpan? NarrowStringValueToNullableTimeSpan(string stringValue)
        {
            TimeSpan? result = null;

            if (!string.IsNullOrEmpty(stringValue))
            {
                // Here null or empty gives null instead of TimeSpan.Zero.
                result = TimeSpan.FromMinutes(StringValueToDouble(stringValue, FormatDouble13p2));
            }

            return result;
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="timeSpan"/> в строку.
        /// </summary>
        /// <param name="timeSpan">Значение для конвертирования.</param>
        /// <returns>Строковое представление для <paramref name="timeSpan"/>.</returns>
        public static string NullableTimeSpanToStringValue(TimeSpan? timeSpan)
        {
            if (timeSpan != null)
            {
                // Hours are total hours with days folded in, padded to at least three digits;
                // seconds are dropped. Example: 1 day 2 hours 5 minutes gives "026:05".
                return string.Format(
                    "{0}:{1}", ((int)timeSpan.Value.TotalHours).ToString("000"), timeSpan.Value.Minutes.ToString("00"));
            }

            return null;
        }

        /// <summary>
        /// Конвертирование значения типа <paramref name="stringValue"/> в TimeSpan?
        /// </summary>
        /// <param name="stringValue">Строка для конвертирования.</param>
        /// <param name="separator">Разделитель часов и минут.</param>
        /// <returns>Значение TimeSpan? для <paramref name="stringValue"/>.</returns>
        public static TimeSpan? DateStringValueToNullableTimeSpan(string stringValue, char? separator)
        {
            if (stringValue != null)
            {
                return ParseTimeSpan(stringValue, separator);
            }

            return null;
        }

        /// <summary>
        /// Парсинг строки со значением продолжительности.
        /// </summary>
        /// <param name="stringValue">
        /// Строка.
        /// </param>
        /// <param name="separator">
        /// Разделитель часов и минут.
        /// </param>
        /// <returns>
        /// Значение продолжительности.
        /// </returns>
        private static TimeSpan? ParseTimeSpan(string stringValue, char? separator)
        {
            if (separator != null)
            {
                TimeSpan dt;
                // TimeSpan.TryParse takes the standard forms first. It rejects hours above 23 or
                // minutes above 59, and it reads a bare integer such as "5" as days.
                if (TimeSpan.TryParse(stringValue, out dt))
                {
                    return dt;
                }

                // Fallback for spans longer than a day: "026:05" with ':' gives 26 hours 5
                // minutes. The split drops blank parts, and the TimeSpan constructor carries extra
                // minutes over, so "10:75" becomes 11:15.
                IList<string> items = StringUtils.DividingByLines(stringValue, (char)separator);
                int hours;
                int minutes;
                if (items.Count == 2 && int.TryParse(items[0], out hours) && int.TryParse(items[1], out minutes))
                {
                    return new TimeSpan(hours, minutes, 0);
                }
            }
            else
            {
                int hours;
                int minutes;
                // Without a separator the layout is fixed: three digits of hours, then two of
                // minutes, as in "02605". Anything after the fifth character is ignored. The colon
                // form "026:05" fails here because ":0" is not a number.
                if (stringValue.Length >= 5
                    && int.TryParse(stringValue.Substring(0, 3), out hours)
                    && int.TryParse(stringValue.Substring(3, 2), out minutes))
                {
                    return new TimeSpan(hours, minutes, 0);
                }
            }

            // Unreadable text gives null rather than an exception, unlike the date parsers.
            return null;
        }

        /// <summary>
        /// Конвертирование строки со знаком отправления ГУ-46 в значение типа <seealso cref="Gu46Sign"/>.
        /// </summary>
        /// <param name="signString">
        /// Строка для конвертирования.
        /// </param>
        /// <returns>
        /// Конвертированное значение типа <seealso cref="Gu46Sign"/>.
        /// </returns>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.StyleCop.CSharp.ReadabilityRules",
            "SA1126:PrefixCallsCorrectly",
            Justification = "Использование полного имени класса допустимо.")]
        public static Gu46Sign StringValueToGu46Sign(string signString)
        {
            // Only the exact strings "1" to "5" are accepted; null, "01" or " 1" throw
            // InvalidCastException naming the value.
            if (string.Equals(signString, "1"))
            {
                return Gu46Sign.WagonUseByGu45;
            }

            if (string.Equals(signString, "2"))
            {
                return Gu46Sign.WagonOperations;
            }

            if (string.Equals(signString, "3"))
            {
                return Gu46Sign.ReturnDelayByGu45;
            }

            if (string.Equals(signString, "4"))
            {
                return Gu46Sign.WagonUseByGu23;
            }

            if (string.Equals(signString, "5"))
            {
                return Gu46Sign.ReturnDelayByGu23;
            }

            throw new System.InvalidCastException(string.Format("Gu46Sign can not be equal: {0}", signString));
        }

        /// <summary>
        /// Конвертирование значения типа <seealso cref="Gu46Sign"/> в строку.
        /// </summary>
        /// <param name="sign">
        /// Значение для конвертирования.
        /// </param>
        /// <returns>
        /// Конвертированное строковое представление <paramref name="sign" />'а.
        /// </returns>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.StyleCop.CSharp.ReadabilityRules",
            "SA1126:PrefixCallsCorrectly",
            Justification = "Использование полного имени класса допустимо.")]
        public static string Gu46SignToStringValue(Gu46Sign sign)
        {
            // Writes the underlying number that StringValueToGu46Sign reads back. A value outside
            // the defined members is written as its number and then fails to read.
            return ((int)sign).ToString();
        }

        /// <summary>
        /// Конвертирование строки с типом опреации ГУ-46 в значение типа <seealso cref="Gu46AOperationKind"/>.
        /// </summary>
        /// <param name="operationKindStr">
        /// Строка для конвертирования.
        /// </param>
        /// <returns>
        /// Конвертированное значение типа <seealso cref="Gu46AOperationKind"/>.
        /// </returns>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.StyleCop.CSharp.ReadabilityRules",
            "SA1126:PrefixCallsCorrectly",
            Justification = "Использование полного имени класса допустимо.")]
        public static Gu46AOperationKind StringValueToGu46AOperationKind(string operationKindStr)
        {
            // Same rule as StringValueToGu46Sign: only the exact strings "1" to "5", anything else
            // throws InvalidCastException.
            if (string.Equals(operationKindStr, "1"))
            {
                return Gu46AOperationKind.Gu45ForSubmit;
            }

            if (string.Equals(operationKindStr, "2"))
            {
                return Gu46AOperationKind.Gu45ForReturn;
            }

            if (string.Equals(operationKindStr, "3"))
            {
                return Gu46AOperationKind.Gu23Befor;
            }

            if (string.Equals(operationKindStr, "4"))
            {
                return Gu46AOperationKind.Gu23On;
            }

            if (string.Equals(operationKindStr, "5"))
            {
                return Gu46AOperationKind.Gu23After;
            }

            throw new System.InvalidCastException(string.Format("Gu46AOperationKind can not be equal: {0}", operationKindStr));
        }

        /// <summary>
        /// Конвертирование значения типа <seealso cref="Gu46AOperationKind"/> в строку.
        /// </summary>
        /// <param name="operationKind">
        /// Значение для конвертирования.
        /// </param>
        /// <returns>
        /// Конвертированное строковое представление <paramref name="operationKind" />'а.
        /// </returns>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.StyleCop.CSharp.ReadabilityRules",
            "SA1126:PrefixCallsCorrectly",
            Justification = "Использование полного имени класса допустимо.")]
        public static string Gu46AOperationKindToStringValue(Gu46AOperationKind operationKind)
        {
            // Writes the underlying number, the inverse of StringValueToGu46AOperationKind.
            return ((int)operationKind).ToString();
        }
    }
}
