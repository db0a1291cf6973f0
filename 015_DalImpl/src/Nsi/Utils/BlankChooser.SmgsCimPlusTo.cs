
/*
 * Rows for shipments from a foreign station classified as SmgsCimPlus, found by
 * BlankChooser.Choose under the name "SmgsCimPlusTo" plus the destination class. Each row matches
 * the SmgsCimMinus table in value and attributes. Ordinar, Reni, Bolgrad, Gage1435, Donetsk and
 * Izmail are Import priced Manual1. Ports, ExportGage1435 and the foreign classes are Transit
 * priced Policy or CIM. Exp, Tube, Prydnistrovya and ExpTrainFerry return null.
 */
namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
	partial class BlankChooser
	{
		#region SmgsCimPlusTo

		/// <summary>
		/// ArrivingOnly marks the Ordinar, ExpPort, ReniPort and Donetsk rows. None of the public
		/// Choose overloads in BlankChooser passes it as a filter.
		/// </summary>
		[ProcessibleByArm, ArrivingOnly]
		private static BlankChooserResult SmgsCimPlusToOrdinar
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Import); }
		}

		[Impossible]
		private static BlankChooserResult SmgsCimPlusToExp
		{
			get { return null; }
		}

		[ProcessibleByArm, ArrivingOnly]
		private static BlankChooserResult SmgsCimPlusToExpPort
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
		}

        [Impossible]
        private static BlankChooserResult SmgsCimPlusToPrydnistrovya
        {
            get { return null; }
        }

		[Impossible]
		private static BlankChooserResult SmgsCimPlusToTube
		{
			get { return null; }
		}

		[ProcessibleByArm, ArrivingOnly]
		private static BlankChooserResult SmgsCimPlusToReniPort
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult SmgsCimPlusToReni
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Import); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult SmgsCimPlusToBolgrad
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Import); }
		}

		/// <summary>
		/// The Gage1435 destination allows all three families, while the other Import rows allow
		/// Smgs and CimSmgs.
		/// </summary>
		[ProcessibleByArm]
		private static BlankChooserResult SmgsCimPlusToGage1435
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.Cim | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Import); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult SmgsCimPlusToExportGage1435
		{
			get { return new BlankChooserResult(BlankFamily.Cim, Pricing.CIM, Traffic.Transit); }
		}

		/// <summary>
		/// This row and the next three carry no attributes, so ChooseForDeparture returns null for
		/// each while Choose returns the value.
		/// </summary>
		private static BlankChooserResult SmgsCimPlusToSmgs
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
		}

		private static BlankChooserResult SmgsCimPlusToCim
		{
			// The Cim destination pairs Smgs with Cim and uses Pricing.CIM, unlike the two SmgsCim
			// destinations below, which use Policy.
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.Cim, Pricing.CIM, Traffic.Transit); }
		}

        private static BlankChooserResult SmgsCimPlusToSmgsCimMinus
        {
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.Cim | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
        }

        private static BlankChooserResult SmgsCimPlusToSmgsCimPlus
        {
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.Cim | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
        }

        [Impossible]
		private static BlankChooserResult SmgsCimPlusToExpTrainFerry
		{
			get { return null; }
		}

		[ProcessibleByArm, ArrivingOnly]
		private static BlankChooserResult SmgsCimPlusToDonetsk
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Import); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult SmgsCimPlusToIzmail
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Import); }
		}
		#endregion
	}
}
