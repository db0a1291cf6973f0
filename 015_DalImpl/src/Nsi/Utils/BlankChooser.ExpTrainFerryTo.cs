
/*
 * Rows for shipments from a station classified as ExpTrainFerry, found by BlankChooser.Choose
 * under the name "ExpTrainFerryTo" plus the destination class. Ordinar, Reni, Bolgrad, Gage1435,
 * Donetsk and Izmail destinations are Import priced Manual1, with Gu, Smgs or both. Port and
 * foreign destinations are Transit priced Policy. The Exp, Tube, ExportGage1435 and ExpTrainFerry
 * destinations return null.
 */
namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
	partial class BlankChooser
	{
		#region ExpTrainFerryTo

		[ProcessibleByArm]
		private static BlankChooserResult ExpTrainFerryToOrdinar
		{
            get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Import); }
		}

        [Impossible]
		private static BlankChooserResult ExpTrainFerryToExp
		{
			get { return null; }
		}
		
		/// <summary>
		/// This row has ArrivingOnly but not ProcessibleByArm, so ChooseForDeparture returns null
		/// here. The ReniPort row below carries both attributes and is kept.
		/// </summary>
		[ArrivingOnly]
		private static BlankChooserResult ExpTrainFerryToExpPort
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
		}

        /// <summary>
        /// This row is marked Impossible yet returns a Smgs transit result. Only the unfiltered
        /// Choose returns it.
        /// </summary>
        [Impossible]
        private static BlankChooserResult ExpTrainFerryToPrydnistrovya
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
        }

        [Impossible]
		private static BlankChooserResult ExpTrainFerryToTube
		{
			get { return null; }
		}

		[ProcessibleByArm]
		[ArrivingOnly]
		private static BlankChooserResult ExpTrainFerryToReniPort
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExpTrainFerryToReni
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExpTrainFerryToBolgrad
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExpTrainFerryToGage1435
		{
            get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Import); }
		}

        [Impossible]
		private static BlankChooserResult ExpTrainFerryToExportGage1435
		{
			get { return null; }
		}
		
		[ProcessibleByArm]
		private static BlankChooserResult ExpTrainFerryToSmgs
		{
            // The foreign destinations differ in family. Smgs gets Smgs with CimSmgs, Cim gets
            // Smgs with Cim, and both SmgsCim classes get all three; every one of these is Transit
            // with Policy pricing.
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExpTrainFerryToCim
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.Cim, Pricing.Policy, Traffic.Transit); }
		}

        [ProcessibleByArm]
		private static BlankChooserResult ExpTrainFerryToSmgsCimMinus
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.Cim | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
		}

        [ProcessibleByArm]
		private static BlankChooserResult ExpTrainFerryToSmgsCimPlus
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.Cim | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
		}

        [Impossible]
		private static BlankChooserResult ExpTrainFerryToExpTrainFerry
		{
			get { return null; }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExpTrainFerryToDonetsk
		{
            get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Import); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExpTrainFerryToIzmail
		{
            get { return new BlankChooserResult(BlankFamily.Gu | BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}
		#endregion
	}
}
