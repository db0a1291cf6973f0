
/*
 * Rows for shipments from a station classified as Donetsk, found by BlankChooser.Choose under the
 * name "DonetskTo" plus the destination class. Ordinar, Reni, Bolgrad, Gage1435, Donetsk and
 * Izmail destinations are Inner; ports, ExportGage1435 and the foreign classes are Export; every
 * row is priced Manual1. The Gu family appears, alone or together with Smgs, for Ordinar, ExpPort,
 * Gage1435, Donetsk and Izmail.
 */
namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
	partial class BlankChooser
	{
		#region DonetskTo

        [ProcessibleByArm]
		private static BlankChooserResult DonetskToOrdinar
		{
            get { return new BlankChooserResult(BlankFamily.Gu | BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

		[Impossible]
		private static BlankChooserResult DonetskToExp
		{
			get { return null; }
		}

		[ProcessibleByArm]
		private static BlankChooserResult DonetskToExpPort
		{
			get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Export); }
		}

		/// <summary>
		/// This row is marked Impossible but still returns a Smgs export result. Choose passes no
		/// exclusion, so it yields this value, while ChooseForDeparture gets null because
		/// ProcessibleByArm is absent.
		/// </summary>
		[Impossible]
		private static BlankChooserResult DonetskToPrydnistrovya
		{
			get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
		}

		[Impossible]
		private static BlankChooserResult DonetskToTube
		{
			get { return null; }
		}

		[ProcessibleByArm]
		private static BlankChooserResult DonetskToReniPort
		{
			get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult DonetskToReni
		{
			get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult DonetskToBolgrad
		{
			get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult DonetskToGage1435
		{
			get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Inner); }
		}

		/// <summary>
		/// Here ExportGage1435 is a real export destination with Smgs, whereas the Bolgrad, Reni
		/// and Izmail tables return null for the same destination.
		/// </summary>
		[ProcessibleByArm]
		private static BlankChooserResult DonetskToExportGage1435
		{
			get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult DonetskToSmgs
		{
			get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult DonetskToCim
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Export); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult DonetskToSmgsCimMinus
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Export); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult DonetskToSmgsCimPlus
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Export); }
		}

		[Impossible]
		private static BlankChooserResult DonetskToExpTrainFerry
		{
			get {return null;}
		}

        /// <summary>
        /// A pair inside the Donetsk class is Inner. ChooseTransType reports it as IntraStation
        /// only when both stations have the same ESR code, and as Inner otherwise.
        /// </summary>
        [ProcessibleByArm]
		private static BlankChooserResult DonetskToDonetsk
		{
            get { return new BlankChooserResult(BlankFamily.Gu | BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult DonetskToIzmail
		{
            get { return new BlankChooserResult(BlankFamily.Gu | BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}
		#endregion
	}
}
