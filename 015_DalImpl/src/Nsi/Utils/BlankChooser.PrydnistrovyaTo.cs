
/*
 * Rows for shipments from a station classified as Prydnistrovya. Every property here is marked
 * Impossible and returns null, so BlankChooser.Choose returns null for any destination, with or
 * without filters. Every Prydnistrovya destination row in the other tables is also marked
 * Impossible.
 */
namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
	partial class BlankChooser
	{
        #region PrydnistrovyaTo

        /// <summary>
        /// ChooseForDeparture returns null here for two reasons: the ProcessibleByArm filter fails
        /// before the getter runs, and the getter itself would give null.
        /// </summary>
        [Impossible]
        private static BlankChooserResult PrydnistrovyaToOrdinar
		{
            get { return null; }
		}

        [Impossible]
		private static BlankChooserResult PrydnistrovyaToExp
		{
            get { return null; }
		}

        [Impossible]
		private static BlankChooserResult PrydnistrovyaToExpPort
		{
            get { return null; }
		}

        [Impossible]
		private static BlankChooserResult PrydnistrovyaToPrydnistrovya
		{
            get { return null; }
		}

        [Impossible]
		private static BlankChooserResult PrydnistrovyaToTube
		{
            get { return null; }
		}

        [Impossible]
		private static BlankChooserResult PrydnistrovyaToReniPort
		{
            get { return null; }
		}

        [Impossible]
		private static BlankChooserResult PrydnistrovyaToReni
		{
            get { return null; }
		}

        [Impossible]
		private static BlankChooserResult PrydnistrovyaToBolgrad
		{
            get { return null; }
		}

        [Impossible]
		private static BlankChooserResult PrydnistrovyaToGage1435
		{
            get { return null; }
		}

        [Impossible]
		private static BlankChooserResult PrydnistrovyaToExportGage1435
		{
            get { return null; }
		}

        [Impossible]
		private static BlankChooserResult PrydnistrovyaToCim
		{
            get { return null; }
		}

        [Impossible]
		private static BlankChooserResult PrydnistrovyaToSmgs
		{
            get { return null; }
		}

        [Impossible]
		private static BlankChooserResult PrydnistrovyaToSmgsCimMinus
		{
            get { return null; }
		}

        [Impossible]
		private static BlankChooserResult PrydnistrovyaToSmgsCimPlus
		{
            get { return null; }
		}

        [Impossible]
		private static BlankChooserResult PrydnistrovyaToExpTrainFerry
		{
            get { return null; }
		}

        [Impossible]
		private static BlankChooserResult PrydnistrovyaToDonetsk
		{
            get { return null; }
		}

        [Impossible]
		private static BlankChooserResult PrydnistrovyaToIzmail
		{
            get { return null; }
		}

        #endregion
    }
}
