/*
 * Translates payment codes between two coding schemes using one static lookup table. One side is a
 * code plus a "0"/"1" direction; the other is a code plus an optional subcode. ConsPayKod2OtprPay
 * goes from code and direction to an OTPR_PAY pair, and its generic overload wraps that pair in
 * any tag type that can be created with new() and filled through init. OtprPay2ConsPay walks the
 * same table the other way and builds a CONS_PAYMENT. Both lookups try exact string matching
 * first, then a fixed "950" case, then a numeric comparison that ignores leading zeros, and they
 * return the first row that matches, so table order decides ties.
 */
using System;
using LordaLia.CryptoLib2.Alrero.Canonicals2; 

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
	/// <summary>
	/// Code and subcode pair produced by the code-and-direction lookup; either field can be null,
	/// for example when the table row's subcode is null or when the "950" case applies.
	/// </summary>
	public class OTPR_PAY
	{
		internal string kod;
		internal string podkod;
		/// <summary>
		/// Leaves both fields null.
		/// </summary>
		public OTPR_PAY()
		{

		}
		internal OTPR_PAY(string _kod, string _podkod)
		{
			kod = _kod;
			podkod = _podkod;
		}
	}

	internal class PaysDB
	{
		/// <summary>
		/// One immutable row of the conversion table; only the exact-match pass of OtprPay2ConsPay
		/// reads the manual flag.
		/// </summary>
		private class CONS_PAY_2_OTPR_PAY
		{
			private string m_cons_code;
			private string m_cons_direction;
			private string m_otpr_code;
			private string m_otpr_subcode;
			private bool m_can_be_manual_defined;

			internal string cons_code
			{ get { return m_cons_code;} }
			internal string cons_direction
			{ get { return m_cons_direction;} }
			internal string otpr_code
			{ get { return m_otpr_code;} }
			internal string otpr_subcode
			{ get { return m_otpr_subcode;} }
			internal bool can_be_manual_defined
			{ get { return m_can_be_manual_defined;} }
 

			/// <summary>
			/// Rows are only built in the static table initializer, and every lookup scans the
			/// table from the top, so when several rows share a key the earliest wins: the pair
			/// "3"/"103" appears for 223/0, 503/0 and 405/0, and a reverse lookup yields 223/0.
			/// </summary>
			internal CONS_PAY_2_OTPR_PAY(string _cons_code, string _cons_direction , 
					string _otpr_code, string _otpr_subcode , bool _can_be_manual_defined)
			{
				m_cons_code = _cons_code;
				m_cons_direction = _cons_direction;
				m_otpr_code = _otpr_code;
				m_otpr_subcode = _otpr_subcode;
				m_can_be_manual_defined = _can_be_manual_defined;
			}
		}

		// pr_typecode = 0 - пришло из системы отправления. 1 - из приема
		private static CONS_PAY_2_OTPR_PAY[] g_pay_conv =
			{new CONS_PAY_2_OTPR_PAY("19",	"0","001",null, false),
			 new CONS_PAY_2_OTPR_PAY("306",	"1","21",null, false),
			 // конечные рамки клиента
			 new CONS_PAY_2_OTPR_PAY("555",	"0","925","7", false),
			 new CONS_PAY_2_OTPR_PAY("557",	"0","925","8", false),
			 new CONS_PAY_2_OTPR_PAY("558",	"0","925","9", false),
			 new CONS_PAY_2_OTPR_PAY("555",	"1","926","7", false),
			 new CONS_PAY_2_OTPR_PAY("557",	"1","926","8", false),
			 new CONS_PAY_2_OTPR_PAY("558",	"1","926","9", false),
			 // конечные рамки для довагона
			 new CONS_PAY_2_OTPR_PAY("201",	"0","006",null, true),
			 new CONS_PAY_2_OTPR_PAY("304",	"1","007",null, true),
			 new CONS_PAY_2_OTPR_PAY("202",	"0","003","105", true),
			 new CONS_PAY_2_OTPR_PAY("202",	"1","23","105", true),// 11
			 new CONS_PAY_2_OTPR_PAY("203",	"0","3","106", true),
			 new CONS_PAY_2_OTPR_PAY("203",	"1","23","106", true), // 13, 14
			 new CONS_PAY_2_OTPR_PAY("204",	"0","3","107", true),
			 new CONS_PAY_2_OTPR_PAY("204",	"1","23","107", true),
			 new CONS_PAY_2_OTPR_PAY("205",	"0","5","153", true),
			 new CONS_PAY_2_OTPR_PAY("205",	"1","35","154", true), // 15,16
			 new CONS_PAY_2_OTPR_PAY("218",	"0","4","153", true),
			 new CONS_PAY_2_OTPR_PAY("206",	"0","3","101", true),
			 new CONS_PAY_2_OTPR_PAY("206",	"1","23","101", true),
			 new CONS_PAY_2_OTPR_PAY("207",	"0","3","104", true),
			 new CONS_PAY_2_OTPR_PAY("207",	"1","23","104", true),
			 new CONS_PAY_2_OTPR_PAY("216",	"0","3","126", true),
			 new CONS_PAY_2_OTPR_PAY("216",	"1","23","126", true),// 17, 18
			 // 19-24 - предоплаченные доп. услуги
			 new CONS_PAY_2_OTPR_PAY("221",	"0","035","0", true),
			 new CONS_PAY_2_OTPR_PAY("221",	"1","035","1", true),
			 new CONS_PAY_2_OTPR_PAY("222",	"0","018","0", true),
			 new CONS_PAY_2_OTPR_PAY("222",	"1","018","1", true), // 23
			 new CONS_PAY_2_OTPR_PAY("223",	"0","3","103", true),
			 new CONS_PAY_2_OTPR_PAY("223",	"1","23","103", true),// 24

			 // 25-33 услуги за плату
			 new CONS_PAY_2_OTPR_PAY("233",	"0","3","033", true),
			 new CONS_PAY_2_OTPR_PAY("234",	"0","3","034", true),
			 new CONS_PAY_2_OTPR_PAY("233",	"1","4","036", true),
			 new CONS_PAY_2_OTPR_PAY("234",	"1","4","037", true),
			 new CONS_PAY_2_OTPR_PAY("225",	"0","3","146", true),
			 new CONS_PAY_2_OTPR_PAY("225",	"1","23","146", true),  //29
			 new CONS_PAY_2_OTPR_PAY("226",	"0","3","147", true),
			 new CONS_PAY_2_OTPR_PAY("226",	"1","23","147", true),      //30
			 new CONS_PAY_2_OTPR_PAY("227",	"0","3","148", true),
			 new CONS_PAY_2_OTPR_PAY("227",	"1","23","148", true), // 3,1
			 new CONS_PAY_2_OTPR_PAY("230",	"0","3","144", true),
			 new CONS_PAY_2_OTPR_PAY("230",	"1","23","144", true),
			 new CONS_PAY_2_OTPR_PAY("231",	"0","3","042", true),
			 new CONS_PAY_2_OTPR_PAY("231",	"1","23","042", true),
			 new CONS_PAY_2_OTPR_PAY("232",	"0","3","140", true),
			 new CONS_PAY_2_OTPR_PAY("232",	"1","23","140", true), //34, 35
			 new CONS_PAY_2_OTPR_PAY("243",	"0","3","043", true),
			 new CONS_PAY_2_OTPR_PAY("243",	"1","23","043", true), // 36

			 // 37 - 39 контейнеры - в эпд надо проверять по значению KONT
			 new CONS_PAY_2_OTPR_PAY("381",	"0","014",null, false),
			 new CONS_PAY_2_OTPR_PAY("381",	"1","015",null, false),
			 new CONS_PAY_2_OTPR_PAY("382",	"0","016",null, false),
			 new CONS_PAY_2_OTPR_PAY("382",	"1","017",null, false),
			 new CONS_PAY_2_OTPR_PAY("388",	"0","3","110", false),
			 new CONS_PAY_2_OTPR_PAY("388",	"1","23","110", false),// 40, 41

			 // 42 - 53 услуги за плату разных разновидностей
			 new CONS_PAY_2_OTPR_PAY("502",	"0","3","102", false),
			 new CONS_PAY_2_OTPR_PAY("502",	"1","23","102", false),
			 new CONS_PAY_2_OTPR_PAY("503",	"0","3","103", false),
			 new CONS_PAY_2_OTPR_PAY("503",	"1","23","103", false), // 45
			 new CONS_PAY_2_OTPR_PAY("508",	"0","3","108", false),
			 new CONS_PAY_2_OTPR_PAY("508",	"1","23","108", false),
			 new CONS_PAY_2_OTPR_PAY("509",	"0","3","109", false),
			 new CONS_PAY_2_OTPR_PAY("509",	"1","23","109", false), // 48
			 new CONS_PAY_2_OTPR_PAY("534",	"0","3","134", false),
			 new CONS_PAY_2_OTPR_PAY("534",	"1","23","134", false),
			 new CONS_PAY_2_OTPR_PAY("535",	"0","3","135", false),
			 new CONS_PAY_2_OTPR_PAY("535",	"1","23","135", false), // 51
			 new CONS_PAY_2_OTPR_PAY("536",	"0","3","136", false),
			 new CONS_PAY_2_OTPR_PAY("536",	"1","23","136", false),
			 new CONS_PAY_2_OTPR_PAY("537",	"0","3","137", false),
			 new CONS_PAY_2_OTPR_PAY("537",	"1","23","137", false), // 54
			 // 54 - 56 - доп.услуги в составе тарифа
			 new CONS_PAY_2_OTPR_PAY("280",	"0","038",null, false),
			 new CONS_PAY_2_OTPR_PAY("300",	"0","2",null, true),
			 new CONS_PAY_2_OTPR_PAY("307",	"1","22",null, true), // 57

			 // 58-66 - жд-фил расчеты
			 new CONS_PAY_2_OTPR_PAY("400",	"0","3","123", true),
			 new CONS_PAY_2_OTPR_PAY("400",	"1","23","123", true),
			 new CONS_PAY_2_OTPR_PAY("420",	"0","3","132", true),
			 new CONS_PAY_2_OTPR_PAY("420",	"1","23","132", true),
			 new CONS_PAY_2_OTPR_PAY("220",	"0","3","128", true),
			 new CONS_PAY_2_OTPR_PAY("404",	"0","3","102", true),
			 new CONS_PAY_2_OTPR_PAY("404",	"1","23","102", true),
			 new CONS_PAY_2_OTPR_PAY("405",	"0","3","103", true),
			 new CONS_PAY_2_OTPR_PAY("405",	"1","23","103", true),
			 new CONS_PAY_2_OTPR_PAY("406",	"0","3","108", true),
			 new CONS_PAY_2_OTPR_PAY("406",	"1","23","108", true),
			 new CONS_PAY_2_OTPR_PAY("407",	"1","24","113", true),
			 new CONS_PAY_2_OTPR_PAY("408",	"1","24","114", true),
			 new CONS_PAY_2_OTPR_PAY("409",	"1","24","115", true),
			 new CONS_PAY_2_OTPR_PAY("410",	"1","24","116", true),
			 new CONS_PAY_2_OTPR_PAY("411",	"1","24","117", true),
			 new CONS_PAY_2_OTPR_PAY("411",	"1","24","117", true),
			 new CONS_PAY_2_OTPR_PAY("412",	"1","24","118", true),
			 new CONS_PAY_2_OTPR_PAY("401",	"0","3","124", true),
			 new CONS_PAY_2_OTPR_PAY("401",	"1","23","124", true),
			 new CONS_PAY_2_OTPR_PAY("402",	"0","3","125", true),
			 new CONS_PAY_2_OTPR_PAY("402",	"1","23","125", true),
			 new CONS_PAY_2_OTPR_PAY("421",	"0","3","133", true),
			 new CONS_PAY_2_OTPR_PAY("421",	"1","23","133", true),
			 new CONS_PAY_2_OTPR_PAY("127",	"0","3","127", true),
			 new CONS_PAY_2_OTPR_PAY("127",	"1","23","127", true),
			 new CONS_PAY_2_OTPR_PAY("129",	"0","3","129", true),
			 new CONS_PAY_2_OTPR_PAY("129",	"1","23","129", true),
			 new CONS_PAY_2_OTPR_PAY("130",	"0","3","130", true),
			 new CONS_PAY_2_OTPR_PAY("130",	"1","23","130", true),

			 new CONS_PAY_2_OTPR_PAY("15000",	"1","4","15", false),
			 new CONS_PAY_2_OTPR_PAY("17000",	"1","4","17", false),
			 new CONS_PAY_2_OTPR_PAY("14000",	"1","26","014", false),
			 new CONS_PAY_2_OTPR_PAY("16000",	"1","26","016", false),
			 new CONS_PAY_2_OTPR_PAY("21000",	"1","4","21", false),
			 new CONS_PAY_2_OTPR_PAY("26000",	"1","26","001", false),
			 new CONS_PAY_2_OTPR_PAY("32000",	"1","32","001", false),
			 new CONS_PAY_2_OTPR_PAY("32014",	"1","32","014", false),
			 new CONS_PAY_2_OTPR_PAY("32016",	"1","32","016", false),
			 new CONS_PAY_2_OTPR_PAY("32002",	"1","32","002", false),
			 new CONS_PAY_2_OTPR_PAY("32005",	"1","32","005", false),
			 new CONS_PAY_2_OTPR_PAY("32006",	"1","32","006", false),
			 new CONS_PAY_2_OTPR_PAY("32038",	"1","32","038", false),
			 new CONS_PAY_2_OTPR_PAY("32101",	"1","32","101", false),
			 new CONS_PAY_2_OTPR_PAY("32104",	"1","32","104", false),
			 new CONS_PAY_2_OTPR_PAY("32105",	"1","32","105", false),
			 new CONS_PAY_2_OTPR_PAY("32106",	"1","32","106", false),
			 new CONS_PAY_2_OTPR_PAY("32107",	"1","32","107", false),
			 new CONS_PAY_2_OTPR_PAY("32110",	"1","32","110", false),
			 new CONS_PAY_2_OTPR_PAY("32123",	"1","32","123", false),
			 new CONS_PAY_2_OTPR_PAY("32124",	"1","32","132", false),
			 new CONS_PAY_2_OTPR_PAY("32125",	"1","32","125", false),
			 new CONS_PAY_2_OTPR_PAY("32126",	"1","32","133", false),
			 new CONS_PAY_2_OTPR_PAY("32127",	"1","32","127", false),
			 new CONS_PAY_2_OTPR_PAY("32128",	"1","32","128", false),
			 new CONS_PAY_2_OTPR_PAY("32129",	"1","32","129", false),
			 new CONS_PAY_2_OTPR_PAY("32130",	"1","32","130", false)
			};

		/// <summary>
		/// Returns default(EPD_PAY_TAG), which is null for a reference type, when no mapping is
		/// found; otherwise it creates a fresh tag and passes it the code and subcode, either of
		/// which can be null.
		/// </summary>
		internal static EPD_PAY_TAG ConsPayKod2OtprPay<EPD_PAY_TAG>(string code, string direction)
            where EPD_PAY_TAG : ITagPayInitializer, new()
        {
			OTPR_PAY otpr_pay = ConsPayKod2OtprPay(code,direction);
			if(otpr_pay == null)
				return default(EPD_PAY_TAG);

			EPD_PAY_TAG pay_tag = new EPD_PAY_TAG();
			pay_tag.init(otpr_pay.kod,otpr_pay.podkod);

			return pay_tag;
		}

		// Перевод по атрибутам EPD_PAY в номера плательщиков в условиях прибытия.
		internal static CONS_PAYMENT OtprPay2ConsPay(string code, string subcode)
		{
			// The first pass compares strings exactly, so "03" does not match "003". A null
			// subcode accepts the first row with the given code whatever that row's subcode is:
			// code "23" with no subcode gives 202/1.
			foreach (CONS_PAY_2_OTPR_PAY pay in g_pay_conv)
			{
				if(pay.otpr_code == code)
				{
					if(subcode == null || subcode == pay.otpr_subcode)
					{
						CONS_PAYMENT cons_pay = new CONS_PAYMENT(pay.cons_code,pay.cons_direction,null,null);

						// Rows flagged as manually definable give the returned payment an empty
						// hand_mode; the numeric pass below does not look at this flag.
						if(pay.can_be_manual_defined)
							cons_pay.hand_mode = "";

						return cons_pay;
					}
				}
			} 

			// Checked before the integer conversions below, so the case where both inputs are null
			// never reaches them and always yields code "950" with the departure direction.
			if(code == null && subcode == null)
				return new CONS_PAYMENT("950" , ((int)CONS_PAYMENT.DIRECTION.DEPARTURE).ToString("D"),null,null);


			// Convert.ToInt32 turns a null string into 0 and throws FormatException on non-numeric
			// text. A null code with a non-null subcode is therefore compared as 0, and malformed
			// input raises an exception instead of returning null.
			int i_code = Convert.ToInt32(code);
			int i_subcode = Convert.ToInt32(subcode);

			// Ищем числовое представление в таблице, если не нашли точного совпадения.
			foreach (CONS_PAY_2_OTPR_PAY pay in g_pay_conv)
			{
				// A row's null subcode also converts to 0 here. Code "03" with subcode "105"
				// misses the exact pass, then 3 equals Convert.ToInt32("003") and 105 equals 105,
				// giving 202/0. Code "001" with subcode "0" matches row 19/0, whose subcode is
				// null.
				if(Convert.ToInt32(pay.otpr_code) == i_code)
					if(subcode == null || i_subcode == Convert.ToInt32(pay.otpr_subcode))
						return new CONS_PAYMENT(pay.cons_code,pay.cons_direction,null,null);
			}

			// Reached only when neither pass found a row.
			return null;
		}

		/// <summary>
		/// Direction is compared as a string in both passes, so "00" never matches "0"; only the
		/// code gets a numeric fallback.
		/// </summary>
		internal static OTPR_PAY ConsPayKod2OtprPay(string code, string direction)
		{
			foreach (CONS_PAY_2_OTPR_PAY pay in g_pay_conv)
			{
				// The first row with both the same code and the same direction wins.
				if(pay.cons_code == code && pay.cons_direction == direction)
				{
					return new OTPR_PAY(pay.otpr_code,pay.otpr_subcode);
				}
			} 

			// "950" with direction "0" is not in the table and yields an OTPR_PAY with both fields
			// null. That pair is not null itself, so the generic overload still builds and
			// initialises a tag from it.
			if(code == "950" && direction == "0")
				return new OTPR_PAY(null,null);

			// A null code converts to 0, which matches no row and is not above 50000, so it ends
			// in null; non-numeric text throws FormatException.
			int icode = Convert.ToInt32(code);

			// Если код не найден.
			foreach (CONS_PAY_2_OTPR_PAY pay in g_pay_conv)
			{
				// The numeric comparison ignores leading zeros: "019" with "0" becomes 19, matches
				// row 19/0 and returns "001" with a null subcode.
				if( Convert.ToInt32(pay.cons_code) == icode && pay.cons_direction == direction)
				{
					return new OTPR_PAY(pay.otpr_code,pay.otpr_subcode);
				}
			}

			// Для контейнеров в системе отправления есть отдельные коды.
			if(icode > 50000)
			{
				// Codes above 50000 that match no row are split by arithmetic: 53214 % 10000 is
				// 3214, and 3214 / 100 gives code 32 and 3214 % 100 gives subcode 14, formatted
				// "32" and "14". For 60105 the result is "01" and "05". Digits before the last
				// four are dropped.
				int kod = (icode%10000) / 100;
				int podkod = icode % 100;
				return new OTPR_PAY(kod.ToString("D2") , podkod.ToString("D2"));

			}

			// Reached for codes that match no row and are 50000 or below.
			return null;
		}

		// Является ли платеж по данному коду дополнительной услугой, 
		// плательщиком которой является отправитель, по кодам 32/1.
		internal static bool IsArrivingPayForDeparturePayer(string pay_kod, string pr_avt)
		{
			// Plain string equality with no table lookup, so "032" or " 1" give false.
			if(pay_kod == "32" && pr_avt == "1")
				return true;

			return false;
		}
	}
}
