using System;
using System.Collections.Generic;

namespace LordaLia.WebOffice.Dom.Core.States
{
    /// <summary>
    /// Each constant equals its own identifier, the same form that
    /// ConsignmentDocumentStateBase.StateName builds from a state class name.
    /// </summary>
    public static class DocumentStateNames
    {
        /// <summary>
        /// Indicates that this document must not be used in any accounting - just dummy in registers.
        /// </summary>
        public const String CanceledStateName = "CanceledStateName";

        /// <summary>
        /// Indicates that this document must not be used at all.
        /// The only cause for this is current document was archived. This process is only for documents that have CanceledStateName
        /// in their states chain.
        /// </summary>
        public const String DeletedStateName = "DeletedStateName";

        /// <summary>
        /// Indicates that document is now locked for edition by some user.
        /// </summary>
        public const String DraftStateName = "DraftStateName";

        /// <summary>
        /// Document will be sent to other part in a closest moment when JournalService will perform all in queue.
        /// </summary>
        public const String SendingStateName = "SendingStateName";

        /// <summary>
        /// Document send succesfully.
        /// </summary>
        public const String RegisteredStateName = "RegisteredStateName";

        /// <summary>
        /// Document will be reclaimed in a closest moment when JournalService will perform all in queue.
        /// </summary>
        public const String ReclaimingStateName = "ReclaimingStateName";

        /// <summary>
        /// Document was accepted at railway-receiver station.
        /// </summary>
        public const String AcceptedStateName = "AcceptedStateName";

        /// <summary>
        /// Document was delivered to destination station (accepted at destination station).
        /// </summary>
        public const String DeliveredStateName = "DeliveredStateName";

        /// <summary>
        /// Railway-receiver will not perform document proceesing.
        /// </summary>
        public const String UncreditedStateName = "UncreditedStateName";

        /// <summary>
        /// The Rec states have no summary, yet they appear in both Codes and Descriptions like the
        /// others.
        /// </summary>
        public const String RecDraftStateName = "RecDraftStateName";

        public const String RecSendingStateName = "RecSendingStateName";

        public const String RecievedStateName = "RecievedStateName";

        public const String RecReclaimingStateName = "RecReclaimingStateName";

        /// <summary>
        /// Both tables are keyed by the constants above. A new state needs an entry in each, since
        /// an indexer lookup on a missing key throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<string, string> Descriptions;
        public static readonly Dictionary<string, string> Codes;

        /// <summary>
        /// The static constructor fills both tables before any member of the class is first used,
        /// so they are never null when read.
        /// </summary>
        static DocumentStateNames()
        {
            // Codes are strings and not contiguous. Compare them as text only: ordinally "10"
            // sorts before "2".
            Codes = new Dictionary<string, string>
                        {
                            { CanceledStateName, "3" },
                            { DeletedStateName, "-1" },                            
                            { DraftStateName, "0" },
                            { SendingStateName, "10" },
                            { RegisteredStateName, "11" },
                            { ReclaimingStateName, "12" },
                            { AcceptedStateName, "2" },
                            { DeliveredStateName, "5" },
                            { UncreditedStateName, "6" },
                            { RecDraftStateName,"51" },
                            { RecSendingStateName,"52"},
                            { RecievedStateName,"53"},
                            { RecReclaimingStateName,"54"}
                        };

            Descriptions = new Dictionary<string, string>
                        {                            
                            { CanceledStateName, "Зіпсований" },
                            { DeletedStateName, "Видалений" },
                            { DraftStateName, "Чернетка" },
                            { SendingStateName, "Що відправляється" },
                            { RegisteredStateName, "Відправлений" },
                            { ReclaimingStateName, "Що відкликається" },
                            { AcceptedStateName, "Прийнятий" },
                            { DeliveredStateName, "Доставлений" },
                            { UncreditedStateName, "Розкредитований" },
                            { RecDraftStateName,"Отриманий чернетка" },
                            { RecSendingStateName,"Отриманий що відправляється" },
                            { RecievedStateName,"Отриманий" },
                            { RecReclaimingStateName,"Отриманий що відкликається" }
                        };
        }

        /// <summary>
        /// Permorms check if specified state is "DEPARTURE" or "ARRIVAL".
        /// </summary>
        /// <param name="stateName">state name to be checked</param>
        /// <returns>True is state is DEPARTURE or False if is ARRIVAL</returns>
        public static bool IsDepatureState(string stateName)
        {
            // True for every name other than Delivered or Uncredited, including Draft, Canceled,
            // the Rec states, unknown names and null.
            return !IsArrivalState(stateName);
        }

        /// <summary>
        /// Performs check if specified state is "ARRIVAL".
        /// </summary>
        /// <param name="stateName">state name to be checked</param>
        /// <returns>True if state is ARRIVAL or False is DEPARTURE</returns>
        public static bool IsArrivalState(String stateName)
        {
            // Ordinal, case-sensitive comparison against exactly two states; null returns false.
            return ( stateName == DeliveredStateName ) || ( stateName == UncreditedStateName );

        }
    }
}
