
/*
 * Rows for shipments from a station classified as Ordinar, found by BlankChooser.Choose under the
 * name "OrdinarTo" plus the destination class. Every row is priced Manual1. Ordinar, Reni,
 * Bolgrad, Gage1435, Donetsk and Izmail destinations are Inner, and ports, ExportGage1435 and
 * foreign destinations are Export. Gu is used for the Ordinar, Gage1435 and ExpPort destinations,
 * and Smgs, sometimes with CimSmgs, for most of the others.
 */
namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
    partial class BlankChooser
    {
        #region Ord to
		
		/// <summary>
		/// ChooseTransType turns this Inner result into IntraStation when both stations share an
		/// ESR code, and into Inner otherwise.
		/// </summary>
		[ProcessibleByArm]
		private static BlankChooserResult OrdinarToOrdinar
		{
            get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Inner); }
		}

        [Impossible]
		private static BlankChooserResult OrdinarToExp
		{
            get { return null; }
		}

        [ProcessibleByArm]
		private static BlankChooserResult OrdinarToExpPort
		{
            get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Export); }
		}

        /// <summary>
        /// This row is marked Impossible yet returns a Smgs export result. Choose returns it, while
        /// ChooseForDeparture returns null because ProcessibleByArm is absent.
        /// </summary>
        [Impossible]
		private static BlankChooserResult OrdinarToPrydnistrovya
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
		}

        [Impossible]
        private static BlankChooserResult OrdinarToTube
		{
            get { return null; }
		}

        [ProcessibleByArm]
		private static BlankChooserResult OrdinarToReniPort
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
		}

        /// <summary>
        /// The Reni and Bolgrad destinations get Smgs rather than Gu even though the traffic stays
        /// Inner.
        /// </summary>
        [ProcessibleByArm]
		private static BlankChooserResult OrdinarToReni
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

        [ProcessibleByArm]
		private static BlankChooserResult OrdinarToBolgrad
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

        [ProcessibleByArm]
		private static BlankChooserResult OrdinarToGage1435
		{
            get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Inner); }
		}

        [ProcessibleByArm]
		private static BlankChooserResult OrdinarToExportGage1435
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
		}

        [ProcessibleByArm]
		private static BlankChooserResult OrdinarToCim
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Export); }
		}

        [ProcessibleByArm]
		private static BlankChooserResult OrdinarToSmgs
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
		}

        [ProcessibleByArm]
		private static BlankChooserResult OrdinarToSmgsCimMinus
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Export); }
		}

        [ProcessibleByArm]
		private static BlankChooserResult OrdinarToSmgsCimPlus
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Export); }
		}

        [Impossible]
		private static BlankChooserResult OrdinarToExpTrainFerry
		{
            get { return null; }
		}

        /// <summary>
        /// The Donetsk and Izmail destinations allow either Gu or Smgs.
        /// </summary>
        [ProcessibleByArm]
		private static BlankChooserResult OrdinarToDonetsk
		{
            get { return new BlankChooserResult(BlankFamily.Gu | BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

        [ProcessibleByArm]
		private static BlankChooserResult OrdinarToIzmail
		{
            get { return new BlankChooserResult(BlankFamily.Gu | BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

        #endregion
    }
}
