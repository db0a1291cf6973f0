
/*
 * Rows for shipments from a station classified as ExportGage1435, found by BlankChooser.Choose
 * under the name "ExportGage1435To" plus the destination class. Each row is marked either
 * ProcessibleByArm or Impossible. Ordinar, Reni, Bolgrad, Gage1435, Donetsk and Izmail
 * destinations are Import with Smgs and Manual1. The port and Smgs destinations are Transit with
 * Policy, and Cim and the two SmgsCim classes are Transit with Smgs and Cim.
 */
namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
    partial class BlankChooser
    {
        #region ExportGage1435To

		[ProcessibleByArm]
		private static BlankChooserResult ExportGage1435ToOrdinar
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}

		[Impossible]
		private static BlankChooserResult ExportGage1435ToExp
		{
            get { return null; }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExportGage1435ToExpPort
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
		}

		/// <summary>
		/// This row is marked Impossible but returns a Smgs transit result. The unfiltered Choose
		/// returns it, and ChooseForDeparture returns null because ProcessibleByArm is absent.
		/// </summary>
		[Impossible]
		private static BlankChooserResult ExportGage1435ToPrydnistrovya
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
		}

		[Impossible]
		private static BlankChooserResult ExportGage1435ToTube
		{
			get { return null; }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExportGage1435ToReniPort
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExportGage1435ToReni
		{
			get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExportGage1435ToBolgrad
		{
			get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExportGage1435ToGage1435
		{
			get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}

		/// <summary>
		/// A pair inside this class has no blank, unlike a pair inside Gage1435, which returns Gu,
		/// Manual1, Inner.
		/// </summary>
		[Impossible]
		private static BlankChooserResult ExportGage1435ToExportGage1435
		{
            get { return null; }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExportGage1435ToSmgs
		{
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExportGage1435ToCim
		{
            // Transit to the Cim and SmgsCim destinations is priced Manual1, not Policy as for the
            // port and Smgs rows above.
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.Cim, Pricing.Manual1, Traffic.Transit); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExportGage1435ToSmgsCimMinus
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.Cim, Pricing.Manual1, Traffic.Transit); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExportGage1435ToSmgsCimPlus
		{
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.Cim, Pricing.Manual1, Traffic.Transit); }
		}
	    
		[Impossible]
		private static BlankChooserResult ExportGage1435ToExpTrainFerry
		{
			get { return null; }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExportGage1435ToDonetsk
		{
			get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}

		[ProcessibleByArm]
		private static BlankChooserResult ExportGage1435ToIzmail
		{
			get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
		}

		#endregion		
	}
}
