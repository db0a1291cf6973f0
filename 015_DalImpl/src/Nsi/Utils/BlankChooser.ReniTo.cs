
/*
 * Rows for shipments from a station classified as Reni, found by BlankChooser.Choose under the
 * name "ReniTo" plus the destination class. Every row is priced Manual1. Ordinar, Reni, Bolgrad,
 * Gage1435, Donetsk and Izmail destinations are Inner, and the port and foreign destinations are
 * Export. The Exp, Tube, ExportGage1435 and ExpTrainFerry destinations return null.
 */
namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
    partial class BlankChooser
    {
        #region ReniTo

        /// <summary>
        /// The Ordinar destination stays Inner but uses Smgs, whereas a pair inside the Reni class
        /// uses Gu.
        /// </summary>
        [ProcessibleByArm]
        private static BlankChooserResult ReniToOrdinar
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
        }

        [Impossible]
        private static BlankChooserResult ReniToExp
        {
            get { return null; }
        }

        /// <summary>
        /// The ExpPort destination allows either Gu or Smgs, while the ReniPort destination below
        /// allows only Gu; both are Export.
        /// </summary>
        [ProcessibleByArm]
        private static BlankChooserResult ReniToExpPort
        {
            get { return new BlankChooserResult(BlankFamily.Gu | BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
        }

        /// <summary>
        /// This row is marked Impossible yet returns a Smgs export result. Only the unfiltered
        /// Choose returns it.
        /// </summary>
        [Impossible]
        private static BlankChooserResult ReniToPrydnistrovya
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
        }

        [Impossible]
        private static BlankChooserResult ReniToTube
        {
            get { return null; }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ReniToReniPort
        {
            get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Export); }
        }

        /// <summary>
        /// A Reni pair is Inner with Gu. ReniEsrs holds several codes, so two Reni stations can
        /// differ, and ChooseTransType reports IntraStation only when both ESR codes are equal.
        /// </summary>
        [ProcessibleByArm]
        private static BlankChooserResult ReniToReni
        {
            get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Inner); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ReniToBolgrad
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ReniToGage1435
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
        }

        [Impossible]
        private static BlankChooserResult ReniToExportGage1435
        {
            get { return null; }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ReniToSmgs
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Export); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ReniToCim
        {
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Export); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ReniToSmgsCimMinus
        {
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Export); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ReniToSmgsCimPlus
        {
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Export); }
        }

        [Impossible]
        private static BlankChooserResult ReniToExpTrainFerry
        {
            get { return null; }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ReniToDonetsk
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ReniToIzmail
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Inner); }
        }

        #endregion
    }
}
