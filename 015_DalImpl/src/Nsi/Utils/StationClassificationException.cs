/*
 * Exception type deriving from ApplicationException, constructible with or without a message.
 */
using System;

namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
	public class StationClassificationException : ApplicationException
	{
		public StationClassificationException()
			: base()
		{
		}

		public StationClassificationException( string message )
			: base(message)
		{
		}
	}
}
