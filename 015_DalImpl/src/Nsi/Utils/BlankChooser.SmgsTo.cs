
/*
 * Rows for shipments from a foreign station classified as Smgs, found by BlankChooser.Choose under
 * the name "SmgsTo" plus the destination class. Ordinar, Reni, Bolgrad, Gage1435, Donetsk and
 * Izmail destinations are Import with Smgs and Manual1. Ports, ExportGage1435 and foreign
 * destinations are Transit priced Policy. Exp, Tube, Prydnistrovya and ExpTrainFerry return null.
 */
namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
	partial class BlankChooser
	{
		#region SmgsTo
        [ProcessibleByArm, ArrivingOnly]
		private static BlankChooserResult SmgsToOrdinar
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}

		[Impossible]
		private static BlankChooserResult SmgsToExp
		{
			get { return null; }
		}

		[ProcessibleByArm, ArrivingOnly]
		private static BlankChooserResult SmgsToExpPort
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
		}

        [Impossible]
        private static BlankChooserResult SmgsToPrydnistrovya
        {
            get { return null; }
        }

		[Impossible]
		private static BlankChooserResult SmgsToTube
		{
			get { return null; }
		}

        [ProcessibleByArm, ArrivingOnly]
        private static BlankChooserResult SmgsToReniPort
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
        }

		[ProcessibleByArm]
		private static BlankChooserResult SmgsToReni
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}


		[ProcessibleByArm]
		private static BlankChooserResult SmgsToBolgrad
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}

		[ProcessibleByArm]
        private static BlankChooserResult SmgsToGage1435
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}


        /// <summary>
        /// Unlike the Bolgrad, Reni and Izmail tables, this table gives the ExportGage1435
        /// destination a Transit result, and the row is kept by ChooseForDeparture.
        /// </summary>
        [ProcessibleByArm]
        private static BlankChooserResult SmgsToExportGage1435
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
        }

        /// <summary>
        /// This row and the next three carry no attributes. Choose returns their values, but
        /// ChooseForDeparture returns null; for example, a Smgs-to-Smgs pair gives Smgs, Policy,
        /// Transit from Choose and null from ChooseForDeparture.
        /// </summary>
        private static BlankChooserResult SmgsToSmgs
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
        }

		private static BlankChooserResult SmgsToCim
		{
            // The Cim and SmgsCim destinations add CimSmgs to Smgs; the Smgs destination keeps
            // Smgs alone.
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
		}

		private static BlankChooserResult SmgsToSmgsCimMinus
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit) ; }
		}

		private static BlankChooserResult SmgsToSmgsCimPlus
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit) ; }
		}
        [Impossible]
		private static BlankChooserResult SmgsToExpTrainFerry
		{
			get { return null; }
		}

		[ProcessibleByArm, ArrivingOnly]
		private static BlankChooserResult SmgsToDonetsk
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult SmgsToIzmail
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}
		#endregion
	}
}
