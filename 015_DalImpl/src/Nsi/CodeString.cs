using System;

namespace LordaLia.WebOffice.Dom.Nsi
{
	/// <summary>
	/// Codes are compared ignoring leading zeros, so "007" and "7" count as the same code.
	/// </summary>
	public static class CodeString
	{
		public static readonly string TrimmedZero = "0";

		public static bool IsNullOrEmpty(string code)
		{
			return string.IsNullOrEmpty(code);
		}

		public static bool IsZero(string code)
		{
			// Null or empty is never zero, but any run of zeros is: "000" trims to "0".
			return !IsNullOrEmpty(code) && TrimLeadingZeros(code) == TrimmedZero;
		}

		public static bool AreEqual(string code0, string code1)
		{
			return string.Equals(TrimLeadingZeros(code0), TrimLeadingZeros(code1));
		}

		public static string TrimLeadingZeros(string code)
		{
			string trimmed = code;

			if (!string.IsNullOrEmpty(code))
			{
				trimmed = code.TrimStart(new[] { '0' });

				// An all-zero code trims to nothing and becomes "0", so "00" and "0" still match.
				if (trimmed == "")
				{
					trimmed = TrimmedZero;
				}
			}

			return trimmed;
		}

		/// <summary>
		/// Extends the string to the required length by leading zeros. If <paramref name="code"/>
		/// length is greater than the <paramref name="digitCount"/> argument, 
		/// nothing happens.
		/// </summary>
		public static string PadLeadingZeros(string code, int digitCount)
		{
			string zeroExtended = code;

			// Null or empty comes back unchanged. A code longer than digitCount is also returned
			// as is.
			if (!string.IsNullOrEmpty(code) && code.Length <= digitCount)
			{
				zeroExtended = code.PadLeft(digitCount, '0');
			}

			return zeroExtended;
		} 

		/// <summary>
		/// Always extends the string to the required length by leading zeros. If <paramref name="code"/>
		/// is empty, string is made entirely from zeros. If codes length is greater than the <paramref name="digitCount"/> argument, 
		/// nothing happens.
		/// </summary>
		public static string ForcedPadLeadingZeros(string code, int digitCount)
		{
			string zeroExtended;

			if (string.IsNullOrEmpty(code))
			{
				zeroExtended = GetPaddedZero(digitCount);
			}
			else
			{
				zeroExtended = PadLeadingZeros(code, digitCount);
			}

			return zeroExtended;
		}

		private static string GetPaddedZero(int digitCount)
		{ 
			return new string('0', digitCount);
		}

		public static int GetHashCode(string code)
		{
			// Hashes the trimmed form so that codes AreEqual treats as equal also hash alike. A
			// null code hashes like "".
			return (TrimLeadingZeros(code) ?? "").GetHashCode();
		}

		public static string Make<T>(T? source, int digitCount) where T : struct
		{
			if (!source.HasValue)
			{
				return null;
			}

			// Source 42 with digitCount 5 gives "00042". Convert.ChangeType throws if T cannot
			// become a long.
			return ((long) Convert.ChangeType(source.Value, typeof(long))).ToString( "D" + digitCount );
		}

		public static string Make(decimal? source, int digitCount)
		{
			if (!source.HasValue)
			{
				return null;
			}

			// Math.Round rounds half to even, so 2.5 gives "2" and 3.5 gives "4" before padding.
			return PadLeadingZeros( Math.Round( source.Value ).ToString(), digitCount );
		}
	}
}
