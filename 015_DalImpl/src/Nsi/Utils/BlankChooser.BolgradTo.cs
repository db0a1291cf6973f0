
/*
 * Rows for shipments that start at a station classified as Bolgrad. BlankChooser.Choose finds each
 * private static property by the name "BolgradTo" plus the destination class and reads it. Each
 * read builds a new BlankChooserResult that holds the allowed blank families, the pricing and the
 * traffic kind, or returns null when no blank applies. The attributes matter only through the
 * filters a caller passes; for example, ChooseForDeparture keeps only rows marked
 * ProcessibleByArm.
 */
namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
	partial class BlankChooser
	{
        #region BolgradTo

		[ProcessibleByArm]
		private static BlankChooserResult BolgradToOrdinar
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

		[Impossible]
		private static BlankChooserResult BolgradToExp
		{
			get { return null; }
		}

		[ProcessibleByArm]
		private static BlankChooserResult BolgradToExpPort
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
		}

		/// <summary>
		/// This row is marked Impossible yet returns a Smgs export result. Choose(Station, Station)
		/// never tests for Impossible, so it returns this value. ChooseForDeparture returns null
		/// here only because ProcessibleByArm is absent.
		/// </summary>
		[Impossible]
		private static BlankChooserResult BolgradToPrydnistrovya
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
		}

		[Impossible]
		private static BlankChooserResult BolgradToTube
		{
			get { return null; }
		}

		[ProcessibleByArm]
		private static BlankChooserResult BolgradToReniPort
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult BolgradToReni
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

		/// <summary>
		/// A pair inside the Bolgrad class has no blank, so Choose returns null for it whatever
		/// filter is passed.
		/// </summary>
		[Impossible]
		private static BlankChooserResult BolgradToBolgrad
		{
			get { return null; }
		}

		[ProcessibleByArm]
		private static BlankChooserResult BolgradToGage1435
		{
			get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

		[Impossible]
		private static BlankChooserResult BolgradToExportGage1435
		{
            get { return null; }
		}

		[ProcessibleByArm]
		private static BlankChooserResult BolgradToSmgs
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
		}

		/// <summary>
		/// The Cim destination and the two SmgsCim destinations get the Smgs and CimSmgs flags
		/// combined with bitwise OR, so either family is allowed, while pricing and traffic stay
		/// Manual1 export.
		/// </summary>
		[ProcessibleByArm]
		private static BlankChooserResult BolgradToCim
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Export); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult BolgradToSmgsCimMinus
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Export); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult BolgradToSmgsCimPlus
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Export); }
		}

		[Impossible]
		private static BlankChooserResult BolgradToExpTrainFerry
		{
			get { return null; }
		}

		[ProcessibleByArm]
		private static BlankChooserResult BolgradToDonetsk
		{
			get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult BolgradToIzmail
		{
			get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

		#endregion
	}
}
