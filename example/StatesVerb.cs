/*
 * Drives a consignment document's state machine from the command line. The document is
 * deserialized from an existing file, or built from a state name with an empty Consignment. Each
 * later argument calls that operation on the document's current state with a PrintingActor, which
 * logs the actor calls and stores each new state back on the document. Every step therefore sees
 * the state left by the previous one. The document's XML is printed at the end, and the exit code
 * is 2 if any step was refused with LogControlError, otherwise 0.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using LordaLia.WebOffice.Dom;
using LordaLia.WebOffice.Dom.Core;
using LordaLia.WebOffice.Dom.Core.States;
using LordaLia.WebOffice.Errors;

namespace LordaLia.Example
{
    /// <summary>
    /// states STATE|DOC.xml OP...: applies operations (Cancel, Edit, Save, Delete, Send, Revoke, Check) to a consignment
    /// document in the named state (e.g. DraftStateName) or read from DOC.xml, then prints the document's XML.
    /// </summary>
    internal static class StatesVerb
    {
        /// <summary>The caller's side of the state machine: prints what it is asked and keeps the document's state.</summary>
        private class PrintingActor : IConsignmentDocumentActor
        {
            /// <summary>
            /// The document whose CurrentState SetState replaces.
            /// </summary>
            private readonly ConsignmentDocument _document;

            public PrintingActor(ConsignmentDocument document)
            {
                _document = document;
            }

            /// <summary>
            /// The only actor method with an effect: without this assignment, every operation would
            /// start again from the original state.
            /// </summary>
            public void SetState(ConsignmentDocumentStateBase new_state)
            {
                Console.WriteLine("  actor: SetState " + new_state.StateName);
                _document.CurrentState = new_state;
            }

            /// <summary>
            /// These callbacks only log, so a state that calls them changes nothing on the
            /// document.
            /// </summary>
            public void Cancel(ConsignmentDocumentStateBase cur_state) { Console.WriteLine("  actor: Cancel in " + cur_state.StateName); }
            public void Edit(ConsignmentDocumentStateBase cur_state) { Console.WriteLine("  actor: Edit in " + cur_state.StateName); }
            public void Save(ConsignmentDocumentStateBase cur_state) { Console.WriteLine("  actor: Save in " + cur_state.StateName); }
            public void Delete(ConsignmentDocumentStateBase cur_state) { Console.WriteLine("  actor: Delete in " + cur_state.StateName); }
            public void Send(ConsignmentDocumentStateBase cur_state) { Console.WriteLine("  actor: Send in " + cur_state.StateName); }
            public void Revoke(ConsignmentDocumentStateBase cur_state) { Console.WriteLine("  actor: Revoke in " + cur_state.StateName); }
            public void Check(ConsignmentDocumentStateBase draftState) { Console.WriteLine("  actor: Check in " + draftState.StateName); }
        }

        public static int Run(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: states STATE|DOC.xml OP...");
                return 1;
            }
            var serializer = new XmlSerializer(typeof(ConsignmentDocument));
            ConsignmentDocument document;
            try
            {
                // File.Exists decides the source: a path to an existing file is read as XML, and
                // any other argument is passed to the constructor as the state name.
                if (File.Exists(args[0]))
                    using (var stream = File.OpenRead(args[0]))
                        document = (ConsignmentDocument)serializer.Deserialize(stream);
                else
                    document = new ConsignmentDocument(args[0], new Consignment());
            }
            catch (Exception ex)
            {
                // Failures while reading or constructing print the inner message when there is
                // one.
                Console.WriteLine("cannot make the document: " + (ex.InnerException ?? ex).Message);
                return 1;
            }
            Console.WriteLine("state: " + document.StateName);
            var actor = new PrintingActor(document);
            int refused = 0;
            for (int i = 1; i < args.Length; i++)
            {
                Console.WriteLine(args[i] + ":");
                try
                {
                    // CurrentState is read anew for each step, so "Send Revoke" applies Revoke to
                    // whatever state Send left.
                    Apply(document.CurrentState, args[i], actor);
                }
                catch (LogControlError ex)
                {
                    Console.WriteLine("  LogControlError: " + ex.Message);
                    // A refusal does not stop the loop, and later operations run from the state as
                    // it stands after the refused one.
                    refused++;
                }
                Console.WriteLine("  state: " + document.StateName);
            }
            var settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true };
            using (var writer = XmlWriter.Create(Console.Out, settings))
                serializer.Serialize(writer, document);
            Console.WriteLine();
            return refused == 0 ? 0 : 2;
        }

        private static void Apply(ConsignmentDocumentStateBase state, string operation, IConsignmentDocumentActor actor)
        {
            switch (operation)
            {
                case "Cancel": state.Cancel(actor); break;
                case "Edit": state.Edit(actor); break;
                case "Save": state.Save(actor); break;
                case "Delete": state.Delete(actor); break;
                case "Send": state.Send(actor); break;
                case "Revoke": state.Revoke(actor); break;
                case "Check": state.Check(actor); break;
                // An unknown operation is only reported; it is not counted as a refusal, so it
                // does not change the exit code.
                default: Console.WriteLine("  unknown operation"); break;
            }
        }
    }
}
