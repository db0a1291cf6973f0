
/*
 * Rows for shipments leaving a station classified as ExpPort, found by BlankChooser.Choose under
 * the name "ExpPortTo" plus the destination class. Two patterns appear. Ordinar, Reni, Bolgrad,
 * Gage1435, Donetsk and Izmail destinations are Import priced Manual1, and ChooseTransType turns
 * them into Import or SngImport depending on the sending country. Port, ExportGage1435 and foreign
 * destinations are Transit priced Policy.
 */
namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
    partial class BlankChooser
    {
        #region ExpPortTo

        [ProcessibleByArm]
        private static BlankChooserResult ExpPortToOrdinar
        {
            get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Import); }
        }

        [Impossible]
        private static BlankChooserResult ExpPortToExp
        {
            get { return null; }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ExpPortToExpPort
        {
            // A port-to-port pair is Transit with Smgs and Policy pricing, the same as the
            // ReniPort, ExportGage1435 and Smgs destinations.
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
        }

        /// <summary>
        /// This row is marked Impossible yet returns a Smgs transit result. The unfiltered Choose
        /// returns that value, while ChooseForDeparture returns null because ProcessibleByArm is
        /// missing.
        /// </summary>
        [Impossible]
        private static BlankChooserResult ExpPortToPrydnistrovya
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
        }

        [Impossible]
        private static BlankChooserResult ExpPortToTube
        {
            get { return null; }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ExpPortToReniPort
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ExpPortToReni
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ExpPortToBolgrad
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ExpPortToGage1435
        {
            // Gu is the family for the Ordinar, Gage1435 and Donetsk destinations. Reni and
            // Bolgrad get Smgs instead, and Izmail accepts either Gu or Smgs.
            get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Import); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ExpPortToExportGage1435
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ExpPortToSmgs
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Policy, Traffic.Transit); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ExpPortToCim
        {
            // The Cim destination and both SmgsCim destinations add CimSmgs to Smgs, but stay
            // Transit with Policy pricing.
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ExpPortToSmgsCimMinus
        {
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ExpPortToSmgsCimPlus
        {
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Policy, Traffic.Transit); }
        }

        [Impossible]
        private static BlankChooserResult ExpPortToExpTrainFerry
        {
            get { return null; }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ExpPortToDonetsk
        {
            get { return new BlankChooserResult(BlankFamily.Gu, Pricing.Manual1, Traffic.Import); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult ExpPortToIzmail
        {
            get { return new BlankChooserResult(BlankFamily.Gu | BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
        }
        #endregion
    }
}
