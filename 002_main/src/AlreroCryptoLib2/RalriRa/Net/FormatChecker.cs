using System;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    //! Класс для проверки форматов некоторых данных.
    class FormatChecker
    {
        //! Возвращает true, если txt содержит только цифры и есть возможность выполнить конвертацию в UInt64.
        internal static bool IsDigital(ref string txt)
        {
            try
            {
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

        internal static bool IsReal(ref string txt, UInt16 integer_length, UInt16 fractional_length)
        {
            return false;
        }

        internal static bool IsDateTime(ref string txt)
        {
            return false;
        }

        internal static bool IsDate(ref string txt)
        {
            return false;
        }

        internal static bool IsDateOrDateTime(ref string txt)
        {
            return false;
        }
    };
}
