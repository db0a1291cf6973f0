/*
 * Static helpers that normalize text values for canonical documents: the leading date part,
 * zero-padded integers, money as a whole number of minor units, dotted date-times and sums with
 * four decimals. Each returns null for null and returns "*" unchanged, the last by falling through
 * because "*" contains no dot.
 */
using System;
using System.Text.RegularExpressions;

namespace LordaLia.CryptoLib2.Alrero.Canonicals.Net
{
	/// <summary>
	/// корректировка форматов
	/// </summary>
	public class FormatCorrection
	{
		/// <summary>
		/// возвращает дату из XmlDateTime
		/// </summary>
		/// <param name="txt"></param>
		/// <returns></returns>
		public static string DateFromDatetime(string txt)
		{
			// Keeps the first ten characters; input shorter than ten characters throws
			// ArgumentOutOfRangeException.
			if (txt != null)
			{
				if (txt == "*")
				{
					return txt;
				}
				return txt.Substring(0, 10);
			}
			return null;
		}


		/// <summary>
		/// форматирует целое число в строку
		/// </summary>
		/// <param name="txt"></param>
		/// <param name="length"></param>
		/// <returns></returns>
		public static string FormatDigit(string txt, int length)
		{
			if (txt != null)
			{
				if (txt == "*")
				{
					return txt;
				}
				// Parses as a base-10 Int64 and left-pads with zeros to at least length digits:
				// "7" with length 2 gives "07", and "123" stays "123". Non-numeric text throws
				// FormatException and values beyond Int64 throw OverflowException.
				return Convert.ToInt64(txt, 10).ToString("D"+length.ToString());
			}
			return null;
		}

		public static string FormatAsDigit(string txt)
		{
			if (txt == null || txt.Length == 0)
			{
				return null;
			}
			if (txt == "*")
			{
				return txt;
			}
			// The Int64 round trip drops leading zeros: "007" gives "7".
			return Convert.ToInt64(txt, 10).ToString("D");
		}


		/// <summary>
		/// деньги из дробного числа в количество копеек
		/// </summary>
		/// <param name="txt"></param>
		/// <returns></returns>
		public static string RealMoney2Kopeiki(string txt)
		{
			if (txt != null)
			{
				if (txt == "*")
				{
					return txt;
				}
				// Splits at the first dot and joins the integer part to exactly two fraction
				// digits: "190.7" gives "19070", "1.239" gives "123", ".5" gives "50", and "190"
				// with no dot gives "19000". Extra fraction digits are cut off, not rounded.
				char[] arrChars = txt.ToCharArray();
				int dot_pos = -1;
				for (int i = 0; i < arrChars.Length; i++)
				{
					if (arrChars[i] == '.')
					{
						// dot_pos holds the index just after the dot, so it is at least 1 whenever
						// a dot exists.
						dot_pos = i + 1;
						break;
					}
				}

				if (dot_pos == -1)
				{
					return Convert.ToInt64(txt + "00", 10).ToString("D");
				}

				string str_1 = dot_pos > 0 ? txt.Substring(0, dot_pos - 1) : "";

				string str_2 = txt.Substring(dot_pos);
				str_2 = str_2.Length > 2 ? str_2.Substring(0, 2) : str_2.PadRight(2, '0');

				string str_3 = str_1 + str_2;

				return Convert.ToInt64(str_3, 10).ToString("D");
			}

			return null;
		}


		/// <summary>
		/// форматирует дату-время в правильный формат
		/// </summary>
		/// <param name="txt"></param>
		/// <returns></returns>
		public static string FormatDateTime(string txt)
		{
			if (txt == null)
			{
				return null;
			}
			if (txt == "*")
			{
				return txt;
			}
			// The pattern is unanchored, so it matches the first "n.n.n n:n" anywhere in the text.
			// Each of the five numbers is padded to two digits and seconds are always written as
			// 00, even if the input had them: "1.2.345 6:7:8" gives "01.02.345 06:07:00".
			Match m = DateTimePattern.Match(txt);
			if (!m.Success)
			{
				throw new ApplicationException("Incorrect date-time format for canonical document: " + txt);
			}
			string new_txt = FormatDigit(m.Groups[1].Value, 2) + "." + FormatDigit(m.Groups[2].Value, 2) + "." + FormatDigit(m.Groups[3].Value, 2) + " " + FormatDigit(m.Groups[4].Value, 2) + ":" + FormatDigit(m.Groups[5].Value, 2) + ":00";
			return new_txt;
		}


		/// <summary>
		/// форматирует сумму денег - 190.7 - > 190.7000
		/// </summary>
		/// <param name="txt"></param>
		/// <returns></returns>
		public static string FormatSum(string txt)
		{
			if (txt == null)
			{
				return null;
			}
			// Only text with exactly one dot and fewer than four fraction digits changes; "190",
			// "1.23456" and "1.2.3" all come back as given.
			string[] arrParts = txt.Split(sum_separator);
			if (arrParts.Length == 2)
			{
				if (arrParts[1].Length < 4)
				{
					while (arrParts[1].Length < 4)
					{
						arrParts[1] += "0";
					}
					return arrParts[0] + "." + arrParts[1];
				}
			}
			return txt;
		}


		/// <summary>
		/// The groups capture digits only, so FormatDigit on them cannot hit a FormatException,
		/// though very long runs still overflow Int64.
		/// </summary>
		private static readonly Regex DateTimePattern = new Regex(@"(\d+)\.(\d+)\.(\d+)\s+(\d+)\:(\d+)");
		private static char[] sum_separator = new char[] { '.' };
	}
}
