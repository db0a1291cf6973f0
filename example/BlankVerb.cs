/*
 * Reads two Station elements from XML files and prints the class of each station, plus what
 * BlankChooser returns for the pair. Each call goes through Print, so a call that throws shows its
 * exception and the rest still run. The exit code is 1 for wrong arguments or unreadable files,
 * and 0 otherwise, even when calls fail.
 */
using System;
using LordaLia.WebOffice.Dom.Nsi;
using LordaLia.WebOffice.Dom.Nsi.Utils;

namespace LordaLia.Example
{
    /// <summary>
    /// blank FROM.xml TO.xml: the blank, pricing and traffic for a pair of stations (BlankChooser).
    /// </summary>
    internal static class BlankVerb
    {
        public static int Run(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: blank FROM.xml TO.xml   (each a <Station> element)");
                return 1;
            }
            Station from, to;
            try
            {
                from = (Station)ValidateVerb.Read(args[0]);
                to = (Station)ValidateVerb.Read(args[1]);
            }
            catch (Exception ex)
            {
                // Shows the inner exception's message when there is one, since reading may wrap
                // the real cause.
                Console.WriteLine("cannot read the stations: " + (ex.InnerException ?? ex).Message);
                return 1;
            }
            Print("from class", () => new BlankChooser.StationClassification(from).Class);
            Print("to class", () => new BlankChooser.StationClassification(to).Class);
            Print("Choose", () => Describe(BlankChooser.Choose(from, to)));
            Print("ChooseForDeparture", () => Describe(BlankChooser.ChooseForDeparture(from, to)));
            // A station without a railway administration passes a null country.
            Print("ChooseTransType", () => BlankChooser.ChooseTransType(from, to,
                from.RailwayAdministration == null ? null : from.RailwayAdministration.Country,
                to.RailwayAdministration == null ? null : to.RailwayAdministration.Country));
            return 0;
        }

        /// <summary>
        /// Null means the chooser found no blank for the pair.
        /// </summary>
        private static string Describe(BlankChooserResult result)
        {
            if (result == null)
                return "null (no blank)";
            return "blank " + result.Blank + ", pricing " + result.Price + ", traffic " + result.Trans;
        }

        /// <summary>
        /// Evaluating the call inside the try turns any exception into a printed line with its type
        /// name and message.
        /// </summary>
        private static void Print(string what, Func<object> call)
        {
            try
            {
                Console.WriteLine(what + ": " + call());
            }
            catch (Exception ex)
            {
                Console.WriteLine(what + ": " + ex.GetType().Name + ": " + ex.Message);
            }
        }
    }
}
