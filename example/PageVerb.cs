/*
 * Reads an array of model items through ValidateVerb.Read and turns the PATH=VALUE pairs into a
 * FieldFilter inside a DocumentQuery with the START and COUNT range. It keeps the items that match
 * and lets PagedArray cut that range from them. The page is then written to the console as XML of
 * the file's own array type, after the item count and MoreAvailable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using LordaLia.WebOffice.Dom.Core;
using LordaLia.WebOffice.Dom.Utils;

namespace LordaLia.Example
{
    /// <summary>
    /// page FILE START COUNT [PATH=VALUE...]: one page of the items in FILE (an ArrayOfX of a model class X) that match the field filter.
    /// Documents (ArrayOfPartialConsignmentDocument) are filtered by DocumentQuery.Predicate, other items by the query's FieldFilter.
    /// </summary>
    internal static class PageVerb
    {
        public static int Run(string[] args)
        {
            int start, count;
            // START and COUNT must both parse as integers, while the filter pairs are optional.
            if (args.Length < 3 || !int.TryParse(args[1], out start) || !int.TryParse(args[2], out count))
            {
                Console.WriteLine("usage: page FILE START COUNT [PATH=VALUE...]   (VALUE: prefix, *part or d.MM.yyyy)");
                return 1;
            }
            var filter = new List<string>();
            foreach (string pair in args.Skip(3))
            {
                // Only the first "=" splits a pair, so "Name=a=b" filters Name on "a=b".
                int eq = pair.IndexOf('=');
                if (eq < 0)
                {
                    Console.WriteLine("not PATH=VALUE: " + pair);
                    return 1;
                }
                // FieldFilter takes one flat array that alternates path and value, so "Name=Iv
                // Code=*7" gives {"Name", "Iv", "Code", "*7"}.
                filter.Add(pair.Substring(0, eq));
                filter.Add(pair.Substring(eq + 1));
            }
            var query = new DocumentQuery
            {
                IndexRange = new IndexRange { Start = start, Count = count },
                FieldFilter = new FieldFilter(filter.ToArray())
            };

            Array items;
            try
            {
                items = (Array)ValidateVerb.Read(args[0]);
            }
            catch (Exception ex)
            {
                Console.WriteLine("cannot read " + args[0] + ": " + (ex.InnerException ?? ex).Message);
                return 1;
            }
            // Each item picks its own rule: PartialConsignmentDocument items go through
            // query.Predicate, and all other items go through FieldFilter.MatchFields.
            IEnumerable<object> matching = items.Cast<object>().Where(item => item is PartialConsignmentDocument
                ? query.Predicate((PartialConsignmentDocument)item)
                : query.FieldFilter.MatchFields(item));
            // Every match is listed first, and PagedArray then takes the START and COUNT range
            // from that whole list.
            var page = new PagedArray<object>(query, matching.ToList());

            Console.WriteLine(page.Items.Length + " item(s), MoreAvailable=" + page.MoreAvailable);
            var serializer = new XmlSerializer(items.GetType());
            // page.Items is an object array, so it is copied into an array of the file's element
            // type. Only then can the XmlSerializer built for the file's array type write it, with
            // the same root as the input.
            Array pageItems = Array.CreateInstance(items.GetType().GetElementType(), page.Items.Length);
            Array.Copy(page.Items, pageItems, page.Items.Length);
            var settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true };
            using (var writer = XmlWriter.Create(Console.Out, settings))
                serializer.Serialize(writer, pageItems);
            Console.WriteLine();
            return 0;
        }
    }
}
