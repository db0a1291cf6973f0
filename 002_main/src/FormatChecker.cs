using System;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    //! Класс для проверки форматов некоторых данных.
    class FormatChecker
    {
        //! Возвращает true, если txt содержит только цифры и есть возможность выполнить конвертацию в UInt64.
        internal static bool IsDigital(ref string txt)
        {
            // Conversion failures of any kind, format or overflow, land in the catch and give
            // false.
            try
            {
                // Convert.ToUInt64 returns 0 for null, so a null txt passes here. Leading or
                // trailing spaces and a plus sign are also accepted by the conversion.
                Convert.ToUInt64(txt);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        //! Возвращает true, если txt содержит только цифры и есть возможность выполнить конвертацию в UInt64. max_value - максимальное допустимое значение.
        internal static bool IsDigital(ref string txt, UInt64 max_value)
        {
            try
            {
                UInt64 val=Convert.ToUInt64(txt);
				// The bound is inclusive, so a value equal to max_value passes.
				if (max_value<val)
				{
					return false;
				}
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        //! Возвращает true, если txt содержит только цифры и есть возможность выполнить конвертацию в UInt64. min_value - минимальное допустимое значение. max_value - максимальное допустимое значение.
        internal static bool IsDigital(ref string txt, UInt64 min_value, UInt64 max_value)
        {
            try
            {
                UInt64 val = Convert.ToUInt64(txt);
                // Both bounds are inclusive. If min_value is greater than max_value, no value
                // passes.
                if (val < min_value)
                {
                    return false;
                }
                if (max_value < val)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        //! Возвращает true, если txt - число не более чем с integer_length цифрами целой части и fractional_length цифрами дробной (разделитель - точка).
        internal static bool IsReal(ref string txt, UInt16 integer_length, UInt16 fractional_length)
        {
            // A missing value counts as valid, as in the date checks below.
            if (txt == null)
            {
                return true;
            }
            // "123.45" with lengths 3 and 2 passes. "1234" with integer_length 3 fails. "1.2.3"
            // splits into three parts and fails.
            string[] parts = txt.Split('.');
            if (parts.Length > 2)
            {
                return false;
            }
            if (!IsDigits(parts[0], integer_length))
            {
                return false;
            }
            // A trailing point, as in "12.", leaves an empty fractional part, and IsDigits rejects
            // it.
            if (parts.Length == 2 && !IsDigits(parts[1], fractional_length))
            {
                return false;
            }
            return true;
        }

        //! Возвращает true, если txt - дата и время ("dd.MM.yyyy HH:mm", "dd.MM.yyyy HH:mm:ss" или XmlDateTime).
        internal static bool IsDateTime(ref string txt)
        {
            return txt == null || IsExact(txt, DateTimeFormats);
        }

        //! Возвращает true, если txt - дата ("dd.MM.yyyy" или "yyyy-MM-dd").
        internal static bool IsDate(ref string txt)
        {
            return txt == null || IsExact(txt, DateFormats);
        }

        //! Возвращает true, если txt - дата или дата и время.
        internal static bool IsDateOrDateTime(ref string txt)
        {
            return txt == null || IsExact(txt, DateFormats) || IsExact(txt, DateTimeFormats);
        }

        private static bool IsDigits(string txt, int max_length)
        {
            // Empty input fails, so each part present must hold at least one digit.
            if (txt.Length == 0 || txt.Length > max_length)
            {
                return false;
            }
            foreach (char ch in txt)
            {
                // Only the ASCII digits 0 to 9 count. Signs, spaces and other Unicode digits fail.
                if (ch < '0' || ch > '9')
                {
                    return false;
                }
            }
            return true;
        }

        private static bool IsExact(string txt, string[] formats)
        {
            DateTime value;
            // The text must match one format exactly under invariant culture, with no surrounding
            // whitespace. K accepts a UTC marker, an offset or nothing.
            return DateTime.TryParseExact(txt, formats, System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out value);
        }

        private static readonly string[] DateFormats = { "dd.MM.yyyy", "yyyy-MM-dd" };
        private static readonly string[] DateTimeFormats = { "dd.MM.yyyy HH:mm", "dd.MM.yyyy HH:mm:ss", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ssK" };
    };
}
