/*
 * Entry point: the first argument picks a verb, and the remaining arguments go to that verb's Run,
 * whose result becomes the process exit code. With no arguments, or with an unknown verb, a
 * message is printed and 1 is returned.
 */
using System;

namespace LordaLia.Example
{
    /// <summary>The short example of each library: one verb per job, each reading the user's own input.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: LordaLia.Example.exe VERB ARGS... (see README.md)");
                return 1;
            }
            // rest drops the verb, so "hub serve x.xml" passes {"serve", "x.xml"}, and a verb
            // given alone gets an empty array.
            var rest = new string[args.Length - 1];
            Array.Copy(args, 1, rest, 0, rest.Length);
            // Verbs are matched exactly and case-sensitively; note that "doc" goes to
            // CanonicalVerb and "canon" to CanonVerb.
            switch (args[0])
            {
                case "fdu92": return Fdu92Verb.Run(rest);
                case "gu46": return Gu46Verb.Run(rest);
                case "validate": return ValidateVerb.Run(rest);
                case "blank": return BlankVerb.Run(rest);
                case "states": return StatesVerb.Run(rest);
                case "page": return PageVerb.Run(rest);
                case "ticket": return TicketVerb.Run(rest);
                case "reporter": return ReporterVerb.Run(rest);
                case "errors": return ErrorsVerb.Run(rest);
                case "doc": return CanonicalVerb.Run(rest);
                case "canon": return CanonVerb.Run(rest);
                case "ixnotra": return IxnotraVerb.Run(rest);
                case "otpr": return OtprVerb.Run(rest);
                case "sign": return SignVerb.Run(rest);
                case "hub": return HubVerb.Run(rest);
                default:
                    Console.WriteLine("unknown verb: " + args[0]);
                    return 1;
            }
        }
    }
}
