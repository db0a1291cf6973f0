
/*
 * Rows for shipments from a station classified as Gage1435, found by BlankChooser.Choose under the
 * name "Gage1435To" plus the destination class. Every row is priced Manual1. Ordinar, ExpPort,
 * Reni, Bolgrad, Gage1435, Donetsk and Izmail destinations are Inner, and ReniPort and the foreign
 * classes are Export. The Exp, Tube, ExportGage1435 and ExpTrainFerry destinations return null.
 */
namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
	partial class BlankChooser
	{
        #region Gage1435To

		[ProcessibleByArm]
		private static BlankChooserResult Gage1435ToOrdinar
		{
            get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Inner); }
		}

		[Impossible]
		private static BlankChooserResult Gage1435ToExp
		{
			get { return null; }
		}

		/// <summary>
		/// The ExpPort destination is Inner with Gu here, whereas the Ordinar and Izmail tables
		/// treat the same destination as Export.
		/// </summary>
		[ProcessibleByArm]
		private static BlankChooserResult Gage1435ToExpPort
		{
            get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Inner); }
		}

		/// <summary>
		/// This row is marked Impossible yet returns a Smgs export result. Only the unfiltered
		/// Choose returns it, because ChooseForDeparture requires ProcessibleByArm.
		/// </summary>
		[Impossible]
		private static BlankChooserResult Gage1435ToPrydnistrovya
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
		}

		[Impossible]
		private static BlankChooserResult Gage1435ToTube
		{
			get { return null; }
		}

		[ProcessibleByArm]
		private static BlankChooserResult Gage1435ToReniPort
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult Gage1435ToReni
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult Gage1435ToBolgrad
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult Gage1435ToGage1435
		{
            get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Inner); }
		}

		[Impossible]
		private static BlankChooserResult Gage1435ToExportGage1435
		{
            get { return null; }
		}

		[ProcessibleByArm]
		private static BlankChooserResult Gage1435ToSmgs
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
		}

		/// <summary>
		/// The Cim destination allows all three families, while the two SmgsCim destinations below
		/// allow only Smgs and Cim.
		/// </summary>
		[ProcessibleByArm]
		private static BlankChooserResult Gage1435ToCim
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.Cim | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Export); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult Gage1435ToSmgsCimMinus
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.Cim, Pricing.Manual1, Traffic.Export); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult Gage1435ToSmgsCimPlus
		{
			get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.Cim, Pricing.Manual1, Traffic.Export); }
		}

		[Impossible]
		private static BlankChooserResult Gage1435ToExpTrainFerry
		{
			get { return null; }
		}

		[ProcessibleByArm]
		private static BlankChooserResult Gage1435ToDonetsk
		{
            get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Inner); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult Gage1435ToIzmail
		{
            get { return new BlankChooserResult(BlankFamily.Gu | BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
        }

        #endregion
    }
}
