
/*
 * Rows for shipments from a station classified as Izmail, found by BlankChooser.Choose under the
 * name "IzmailTo" plus the destination class. Every row is priced Manual1. Ordinar, Reni, Bolgrad,
 * Gage1435, Donetsk and Izmail destinations are Inner, and the port and foreign destinations are
 * Export. The Exp, Tube, ExportGage1435 and ExpTrainFerry destinations return null.
 */
namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
    partial class BlankChooser
    {
        #region IzmailTo

		[ProcessibleByArm]
		private static BlankChooserResult IzmailToOrdinar
		{
            get { return new BlankChooserResult(BlankFamily.Gu | BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

		[Impossible]
		private static BlankChooserResult IzmailToExp
		{
			get { return null; }
		}

		/// <summary>
		/// The ExpPort destination is an export with the Gu family, whereas ReniPort and the
		/// foreign destinations use Smgs.
		/// </summary>
		[ProcessibleByArm]
		private static BlankChooserResult IzmailToExpPort
		{
			get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Export); }
		}

		/// <summary>
		/// This row is marked Impossible yet returns a Smgs export result. The unfiltered Choose
		/// returns it, and ChooseForDeparture returns null because ProcessibleByArm is missing.
		/// </summary>
		[Impossible]
		private static BlankChooserResult IzmailToPrydnistrovya
		{
			get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
		}

		[Impossible]
		private static BlankChooserResult IzmailToTube
		{
			get { return null; }
		}

		[ProcessibleByArm]
		private static BlankChooserResult IzmailToReniPort
		{
			get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult IzmailToReni
		{
			get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult IzmailToBolgrad
		{
			get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult IzmailToGage1435
		{
			get { return new BlankChooserResult(BlankFamily.Gu | BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

		[Impossible]
		private static BlankChooserResult IzmailToExportGage1435
		{
			get { return null; }
		}

		[ProcessibleByArm]
		private static BlankChooserResult IzmailToSmgs
		{
			get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult IzmailToCim
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Export); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult IzmailToSmgsCimMinus
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Export); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult IzmailToSmgsCimPlus
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Export); }
		}

		[Impossible]
		private static BlankChooserResult IzmailToExpTrainFerry
		{
			get { return null; }
		}

		[ProcessibleByArm]
		private static BlankChooserResult IzmailToDonetsk
		{
			get { return new BlankChooserResult(BlankFamily.Gu | BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

		/// <summary>
		/// A pair inside the Izmail class offers only Gu, although Izmail to Ordinar, Gage1435 and
		/// Donetsk allow either Gu or Smgs.
		/// </summary>
		[ProcessibleByArm]
		private static BlankChooserResult IzmailToIzmail
		{
            get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Inner); }
		}
        #endregion
    }
}
