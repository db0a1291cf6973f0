
/*
 * Rows for shipments from a foreign station classified as Cim, found by BlankChooser.Choose under
 * the name "CimTo" plus the destination class. Destinations at home get Import or Transit with the
 * Smgs and CimSmgs families, and every foreign destination is Transit. Several rows carry
 * ArrivingOnly, which changes a result only when a caller passes that attribute as a filter.
 */
namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
	partial class BlankChooser
	{
		#region CimTo

		[ProcessibleByArm, ArrivingOnly]
		private static BlankChooserResult CimToOrdinar
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Import); }
		}

		[Impossible]
		private static BlankChooserResult CimToExp
		{
			get { return null; }
		}

		[ProcessibleByArm, ArrivingOnly]
		private static BlankChooserResult CimToExpPort
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
		}

        [Impossible]
        private static BlankChooserResult CimToPrydnistrovya
        {
            get { return null; }
        }

		[Impossible]
		private static BlankChooserResult CimToTube
		{
			get { return null; }
		}

		[ProcessibleByArm, ArrivingOnly]
		private static BlankChooserResult CimToReniPort
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult CimToReni
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Import); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult CimToBolgrad
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Import); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult CimToGage1435
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Import); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult CimToExportGage1435
		{
            // In this table, only this row and CimToCim give the Cim family on its own with
            // Pricing.CIM. The ExportGage1435 destination is Transit here, not Import.
            get { return new BlankChooserResult(BlankFamily.Cim, Pricing.CIM, Traffic.Transit); }
		}

		/// <summary>
		/// This row and the three below carry no attribute, so ChooseForDeparture returns null for
		/// them. The plain Choose still returns the value; for example, a Cim-to-Cim pair gives
		/// Cim, CIM, Transit from Choose but null from ChooseForDeparture.
		/// </summary>
		private static BlankChooserResult CimToSmgs
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
		}

		private static BlankChooserResult CimToCim
		{
			get { return new BlankChooserResult(BlankFamily.Cim, Pricing.CIM, Traffic.Transit); }
		}

		private static BlankChooserResult CimToSmgsCimMinus
		{
            // This is the only row in this table that offers all three families: Smgs, Cim and
            // CimSmgs.
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.Cim | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
		}

		private static BlankChooserResult CimToSmgsCimPlus
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.Cim, Pricing.CIM, Traffic.Transit); }
		}

		[Impossible]
		private static BlankChooserResult CimToExpTrainFerry
		{
			get { return null; }
		}

		[ProcessibleByArm, ArrivingOnly]
		private static BlankChooserResult CimToDonetsk
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Import); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult CimToIzmail
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Import); }
		}
		#endregion
	}
}
