/*
 * Converts rod codes between two numbering schemes using one static table of pairs. Neither
 * direction is one-to-one, so each lookup scans from the top and returns the first pair that
 * matches by exact string comparison. It returns null when the input is null or not found.
 */
using System;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
	/// <summary>
	/// Summary description for RodWagonDB.
	/// </summary>
	public class RodWagonDB
	{
		/// <summary>
		/// Each pair is kept both as strings and as ints; either filling constructor sets all four
		/// values from its two arguments.
		/// </summary>
		private class ConsRod2OtprRod
		{
			private int m_cons_irod;
			private string m_cons_rod;

			public string cons_rod
			{
				get { return m_cons_rod; }
			}

			public int cons_irod
			{
				get { return m_cons_irod; }
			}

			private int m_otpr_irod;
			private string m_otpr_rod;

			public string otpr_rod
			{
				get { return m_otpr_rod; }
			}

			public int otpr_irod
			{
				get { return m_otpr_irod; }
			}

			/// <summary>
			/// Leaves both strings null and both ints 0.
			/// </summary>
			public ConsRod2OtprRod() { }

			/// <summary>
			/// Keeps the strings as passed, so "010" stays "010" while its int becomes 10.
			/// Convert.ToInt32 throws on non-numeric text and gives 0 for null.
			/// </summary>
			public ConsRod2OtprRod (string _cons_rod, string _otpr_rod)
			{
				m_cons_rod = _cons_rod;
				m_cons_irod = Convert.ToInt32(_cons_rod);

				m_otpr_rod = _otpr_rod;
				m_otpr_irod = Convert.ToInt32(_otpr_rod);
			}

			/// <summary>
			/// Strings come from Convert.ToString and so have no leading zeros; the int-built table
			/// matches "10" but never "010".
			/// </summary>
			public ConsRod2OtprRod(int _cons_rod, int _otpr_rod)
			{
				m_cons_irod = _cons_rod;
				m_cons_rod = Convert.ToString(_cons_rod);

				m_otpr_irod = _otpr_rod;
				m_otpr_rod = Convert.ToString(_otpr_rod);
			}
		}

		/// <summary>
		/// Order decides results. Cons 10 appears with 20 and with 91, so ConsRod2Otpr("10") gives
		/// "20". Otpr 90 appears for many cons codes, so OtprRod2Cons("90") gives "20" from the
		/// (20, 90) pair, and OtprRod2Cons("70") gives "50".
		/// </summary>
		private static ConsRod2OtprRod[] g_conv_rod = {
			new ConsRod2OtprRod(10,20) , new ConsRod2OtprRod(10,91) , new ConsRod2OtprRod(20, 40) ,
			new ConsRod2OtprRod(20,90) , new ConsRod2OtprRod(30, 96) , new ConsRod2OtprRod(40, 60) ,
			new ConsRod2OtprRod(50,70) , new ConsRod2OtprRod(70, 70) , new ConsRod2OtprRod(80, 90) , new ConsRod2OtprRod(81, 70) ,
			new ConsRod2OtprRod(90,70) , new ConsRod2OtprRod(91,70) , new ConsRod2OtprRod(100, 70) , new ConsRod2OtprRod(110,70) , 
			new ConsRod2OtprRod(111,70) , new ConsRod2OtprRod(120, 41) , new ConsRod2OtprRod(130,93) , new ConsRod2OtprRod(140, 90) , 
			new ConsRod2OtprRod(150,95) , new ConsRod2OtprRod(160, 94) , new ConsRod2OtprRod(170, 90) , new ConsRod2OtprRod(180,92) ,
			new ConsRod2OtprRod(190,90) , new ConsRod2OtprRod(200, 90) , new ConsRod2OtprRod(200, 93) , new ConsRod2OtprRod(210,40) , 
			new ConsRod2OtprRod(210,96) , new ConsRod2OtprRod(220, 91) , new ConsRod2OtprRod(230, 90) , new ConsRod2OtprRod(240,90) , 
			new ConsRod2OtprRod(250, 70) , new ConsRod2OtprRod(260, 90) , new ConsRod2OtprRod(270,90) , new ConsRod2OtprRod(280, 90) ,
			new ConsRod2OtprRod(290,70) , new ConsRod2OtprRod(290, 90) , new ConsRod2OtprRod(300,90) , new ConsRod2OtprRod(310,90) , 
			new ConsRod2OtprRod(320, 90) , new ConsRod2OtprRod(330, 90)  , new ConsRod2OtprRod(340, 91) , new ConsRod2OtprRod(350,90) , 
			new ConsRod2OtprRod(360,87) , new ConsRod2OtprRod(380,87) , new ConsRod2OtprRod(390, 87) , new ConsRod2OtprRod(400, 87) , 
			new ConsRod2OtprRod(400, 90) , new ConsRod2OtprRod(410, 90) , new ConsRod2OtprRod(420, 90) ,  new ConsRod2OtprRod(430,91) , 
			new ConsRod2OtprRod(431,10) , new ConsRod2OtprRod(432,10) , new ConsRod2OtprRod(433,10), new ConsRod2OtprRod(434,10), new ConsRod2OtprRod(435,10) ,
			new ConsRod2OtprRod(436,10) , new ConsRod2OtprRod(437,10) , new ConsRod2OtprRod(438,10) , new ConsRod2OtprRod(440, 99) , new ConsRod2OtprRod(450,99) ,
			new ConsRod2OtprRod(460,99) , new ConsRod2OtprRod(470, 99) , new ConsRod2OtprRod(500, 99) , new ConsRod2OtprRod(510, 99) , new ConsRod2OtprRod(520, 99) ,
			new ConsRod2OtprRod(820,87) , new ConsRod2OtprRod(830,1) , new ConsRod2OtprRod(850,10)
		};

		public static string ConsRod2Otpr(string cons_rod)
		{
			if(cons_rod == null)
				return null;

			foreach (ConsRod2OtprRod crod in g_conv_rod) {
				// Exact string comparison with no numeric fallback, unlike the payment lookups.
				if(crod.cons_rod == cons_rod)
					return crod.otpr_rod;
			} 

			return null;
		}

		public static string OtprRod2Cons(string otpr_rod)
		{
			if(otpr_rod == null)
				return null;

			foreach (ConsRod2OtprRod crod in g_conv_rod) {
				// The first pair with this second-scheme code wins, even though several
				// first-scheme codes share it.
				if(crod.otpr_rod == otpr_rod)
					return crod.cons_rod;
			} 

			return null;
		}
	}
}
