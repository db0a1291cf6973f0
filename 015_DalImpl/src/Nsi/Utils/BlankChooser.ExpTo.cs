
/*
 * Rows for shipments from a station classified as Exp, found by BlankChooser.Choose under the name
 * "ExpTo" plus the destination class. Ordinar, Reni, Bolgrad, Gage1435, Donetsk and Izmail
 * destinations get Smgs, Manual1, Import. Port and foreign destinations get Transit priced Policy.
 * The Exp, Tube, ExportGage1435 and ExpTrainFerry destinations have no blank.
 */
namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
	partial class BlankChooser
	{
        #region Exp to

		[ProcessibleByArm]
		private static BlankChooserResult ExpToOrdinar
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}

        [Impossible]
		private static BlankChooserResult ExpToExp
		{
            get { return null; }
		}

		/// <summary>
		/// The attributes are listed in the order ArrivingOnly, ProcessibleByArm, but that order
		/// does not matter. HasAttribute only checks whether one instance of the requested type is
		/// present.
		/// </summary>
		[ArrivingOnly, ProcessibleByArm]
		private static BlankChooserResult ExpToExpPort
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
		}

        /// <summary>
        /// This row is marked Impossible yet returns a Smgs transit result. Choose returns that
        /// value, while ChooseForDeparture returns null because ProcessibleByArm is absent.
        /// </summary>
        [Impossible]
		private static BlankChooserResult ExpToPrydnistrovya
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
		}

        [Impossible]
		private static BlankChooserResult ExpToTube
		{
            get { return null; }
		}

		[ArrivingOnly, ProcessibleByArm]
		private static BlankChooserResult ExpToReniPort
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExpToReni
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExpToBolgrad
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExpToGage1435
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}

        [Impossible]
		private static BlankChooserResult ExpToExportGage1435
		{
            get { return null; }
		}

		/// <summary>
		/// This row and the next three carry no attributes. They pass any exclusion filter, but
		/// ChooseForDeparture returns null for all four.
		/// </summary>
		private static BlankChooserResult ExpToSmgs
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
		}

		private static BlankChooserResult ExpToCim
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
		}

		private static BlankChooserResult ExpToSmgsCimMinus
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
		}

		private static BlankChooserResult ExpToSmgsCimPlus
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
		}

        [Impossible]
		private static BlankChooserResult ExpToExpTrainFerry
		{
            get { return null; }
		}

        [ProcessibleByArm]
		private static BlankChooserResult ExpToDonetsk
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}

        [ProcessibleByArm]
		private static BlankChooserResult ExpToIzmail
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}        

        #endregion
    }
}
