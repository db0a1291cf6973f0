
/*
 * Rows for shipments from a station classified as Tube, found by BlankChooser.Choose under the
 * name "TubeTo" plus the destination class. The ExpPort, ReniPort, Smgs, Cim and SmgsCim
 * destinations are Transit priced Manual1, not Policy. Most other destinations, including Reni,
 * Bolgrad, Gage1435, Donetsk and Izmail, return null.
 */
namespace LordaLia.WebOffice.Dom.Nsi.Utils
{
    partial class BlankChooser
    {
        #region TubeTo

        /// <summary>
        /// This row is marked Impossible yet returns a Smgs import result. Choose passes no filter,
        /// so a Tube-to-Ordinar pair still yields it, while ChooseForDeparture returns null.
        /// </summary>
        [Impossible]
        private static BlankChooserResult TubeToOrdinar
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Import); }
        }

        [Impossible]
        private static BlankChooserResult TubeToExp
        {
            get { return null; }
        }

        [ProcessibleByArm]
        private static BlankChooserResult TubeToExpPort
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Transit); }
        }

        /// <summary>
        /// This row is marked Impossible yet returns a Smgs transit result, so only the unfiltered
        /// Choose returns it.
        /// </summary>
        [Impossible]
        private static BlankChooserResult TubeToPrydnistrovya
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Transit); }
        }

        [Impossible]
        private static BlankChooserResult TubeToTube
        {
            get { return null; }
        }

        [ProcessibleByArm]
        private static BlankChooserResult TubeToReniPort
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Transit); }
        }

        /// <summary>
        /// The Reni destination and every following destination other than Smgs, Cim and the two
        /// SmgsCim classes return null, so Choose gives null for those pairs.
        /// </summary>
        [Impossible]
        private static BlankChooserResult TubeToReni
        {
            get { return null; }
        }

        [Impossible]
        private static BlankChooserResult TubeToBolgrad
        {
            get { return null; }
        }

        [Impossible]
        private static BlankChooserResult TubeToGage1435
        {
            get { return null; }
        }

        [Impossible]
        private static BlankChooserResult TubeToExportGage1435
        {
            get { return null; }
        }

        [ProcessibleByArm]
        private static BlankChooserResult TubeToSmgs
        {
            get { return new BlankChooserResult(BlankFamily.Smgs, Pricing.Manual1, Traffic.Transit); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult TubeToCim
        {
            // The Cim destination and both SmgsCim destinations add CimSmgs to Smgs; the pricing
            // stays Manual1.
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Transit); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult TubeToSmgsCimMinus
        {
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Transit); }
        }

        [ProcessibleByArm]
        private static BlankChooserResult TubeToSmgsCimPlus
        {
            get { return new BlankChooserResult(BlankFamily.Smgs | BlankFamily.CimSmgs, Pricing.Manual1, Traffic.Transit); }
        }

        [Impossible]
        private static BlankChooserResult TubeToExpTrainFerry
        {
            get { return null; }
        }

        [Impossible]
        private static BlankChooserResult TubeToDonetsk
        {
            get { return null; }
        }

        [Impossible]
        private static BlankChooserResult TubeToIzmail
        {
            get { return null; }
        }

        #endregion
    }
}
