
/*
 * Rows for shipments from a station classified as ReniPort, found by BlankChooser.Choose under the
 * name "ReniPortTo" plus the destination class. Ordinar, Reni, Bolgrad, Gage1435, Donetsk and
 * Izmail destinations are Import priced Manual1. ExpPort, Smgs, Cim and the SmgsCim destinations
 * are Transit priced Policy. Exp, Tube, ReniPort, ExportGage1435 and ExpTrainFerry return null.
 */
namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
    partial class BlankChooser
    {
        #region ReniPortTo

        [ProcessibleByArm]
        private static BlankChooserResult ReniPortToOrdinar
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
        }

        [Impossible]
        private static BlankChooserResult ReniPortToExp
        {
            get { return null; }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ReniPortToExpPort
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
        }

        /// <summary>
        /// This row is marked Impossible yet returns a Smgs transit result. The unfiltered Choose
        /// returns it, while ChooseForDeparture returns null because ProcessibleByArm is missing.
        /// </summary>
        [Impossible]
        private static BlankChooserResult ReniPortToPrydnistrovya
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
        }

        [Impossible]
        private static BlankChooserResult ReniPortToTube
        {
            get { return null; }
        }

        /// <summary>
        /// A pair inside the ReniPort class has no blank. This differs from the Reni class, whose
        /// Reni-to-Reni row returns Gu, Manual1, Inner.
        /// </summary>
        [Impossible]
        private static BlankChooserResult ReniPortToReniPort
        {
            get { return null; }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ReniPortToReni
        {
            // This is the only Import row in this table with the Gu family; the other Import rows
            // use Smgs.
            get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Import); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ReniPortToBolgrad
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ReniPortToGage1435
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
        }

        [Impossible]
        private static BlankChooserResult ReniPortToExportGage1435
        {
            get { return null; }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ReniPortToSmgs
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
        }

        /// <summary>
        /// The Cim destination and both SmgsCim destinations add CimSmgs to Smgs, while the Smgs
        /// destination keeps Smgs alone.
        /// </summary>
        [ProcessibleByArm]
        private static BlankChooserResult ReniPortToCim
        {
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ReniPortToSmgsCimMinus
        {
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ReniPortToSmgsCimPlus
        {
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
        }

        [Impossible]
        private static BlankChooserResult ReniPortToExpTrainFerry
        {
            get { return null; }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ReniPortToDonetsk
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ReniPortToIzmail
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
        }
        #endregion
    }
}
