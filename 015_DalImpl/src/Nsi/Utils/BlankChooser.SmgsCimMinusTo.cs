
/*
 * Rows for shipments from a foreign station classified as SmgsCimMinus, found by
 * BlankChooser.Choose under the name "SmgsCimMinusTo" plus the destination class. Ordinar, Reni,
 * Bolgrad, Gage1435, Donetsk and Izmail destinations are Import priced Manual1. Port and foreign
 * destinations are Transit priced Policy or CIM. Each row returns the same value and carries the
 * same attributes as the matching row in the SmgsCimPlus table.
 */
namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
	partial class BlankChooser
	{
		#region SmgsCimMinusTo

		/// <summary>
		/// ArrivingOnly is on the Ordinar, ExpPort, ReniPort and Donetsk rows but not on the Reni,
		/// Bolgrad, Gage1435 or Izmail rows. It changes a result only when a caller passes it as a
		/// filter.
		/// </summary>
		[ProcessibleByArm, ArrivingOnly]
		private static BlankChooserResult SmgsCimMinusToOrdinar
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Import); }
		}

		[Impossible]
		private static BlankChooserResult SmgsCimMinusToExp
		{
			get { return null; }
		}

		[ProcessibleByArm, ArrivingOnly]
		private static BlankChooserResult SmgsCimMinusToExpPort
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
		}

        [Impossible]
        private static BlankChooserResult SmgsCimMinusToPrydnistrovya
        {
            get { return null; }
        }

		[Impossible]
		private static BlankChooserResult SmgsCimMinusToTube
		{
			get { return null; }
		}

		[ProcessibleByArm, ArrivingOnly]
		private static BlankChooserResult SmgsCimMinusToReniPort
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult SmgsCimMinusToReni
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Import); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult SmgsCimMinusToBolgrad
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Import); }
		}

		/// <summary>
		/// Of the Import rows, only Gage1435 allows all three families.
		/// </summary>
		[ProcessibleByArm]
		private static BlankChooserResult SmgsCimMinusToGage1435
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.Cim | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Import); }
		}

		/// <summary>
		/// The ExportGage1435 destination gets the Cim family alone with Pricing.CIM, as Transit.
		/// </summary>
		[ProcessibleByArm]
		private static BlankChooserResult SmgsCimMinusToExportGage1435
		{
            get { return new BlankChooserResult(BlankFamily.Cim, Pricing.CIM, Traffic.Transit); }
		}

		/// <summary>
		/// This row and the next three carry no attributes, so ChooseForDeparture returns null for
		/// them. The unfiltered Choose returns their values.
		/// </summary>
		private static BlankChooserResult SmgsCimMinusToSmgs
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
		}

		private static BlankChooserResult SmgsCimMinusToCim
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.Cim, Pricing.CIM, Traffic.Transit); }
		}

        private static BlankChooserResult SmgsCimMinusToSmgsCimMinus
        {
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.Cim | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
        }

        private static BlankChooserResult SmgsCimMinusToSmgsCimPlus
        {
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.Cim | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
        }

        [Impossible]
		private static BlankChooserResult SmgsCimMinusToExpTrainFerry
		{
			get { return null; }
		}

		[ProcessibleByArm, ArrivingOnly]
		private static BlankChooserResult SmgsCimMinusToDonetsk
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Import); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult SmgsCimMinusToIzmail
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Import); }
		}
		#endregion
	}
}
