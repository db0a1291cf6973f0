/*
 * Loads an XML file into a WebOffice model object, choosing the model class from the root
 * element's name, then runs that object's property validator and prints each message. A
 * ConsignmentDocument is validated through its Content, and it then stores the result. Exit code 0
 * means passed or nothing to validate, 1 bad usage or an unreadable file, 2 failed validation.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using LordaLia.Validation;
using LordaLia.WebOffice.Dom;
using LordaLia.WebOffice.Dom.Core;

namespace LordaLia.Example
{
    /// <summary>
    /// validate FILE: validates an object of the WebOffice model by its validator attributes.
    /// FILE is a ConsignmentDocument (its Content is validated) or any other model class named by the root element (Station, DocumentSearchInfo...).
    /// </summary>
    internal static class ValidateVerb
    {
        public static int Run(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: validate FILE.xml");
                return 1;
            }
            object target;
            try
            {
                target = Read(args[0]);
            }
            catch (Exception ex)
            {
                // XmlSerializer reports parse errors as an InvalidOperationException whose inner
                // exception holds the useful message, so the inner one is shown when present.
                Console.WriteLine("cannot read " + args[0] + ": " + (ex.InnerException ?? ex).Message);
                return 1;
            }
            var document = target as ConsignmentDocument;
            if (document != null)
                target = document.Content;

            // A null validator means the type has no validator attributes on its properties, which
            // counts as success.
            CompositeValidator validator = CompositeValidator.TryCreate(target.GetType(), MemberTypes.Property);
            if (validator == null)
            {
                Console.WriteLine(target.GetType().Name + ": no validator attributes");
                return 0;
            }
            var result = new ValidationResult();
            // The result is passed by ref, so Pass may replace the instance, and the document
            // receives whichever one comes back.
            bool passed = validator.Pass(target, ref result);
            if (document != null)
                document.ValidationResult = result;

            Console.WriteLine(target.GetType().Name + ": " + (passed ? "passed" : "failed") + ", " + result.AllResults.Count + " message(s)");
            foreach (ValidationResult failure in result.AllResults)
                Console.WriteLine("  " + failure.ValidationMessage.Severity + " " + failure.MemberPath + ": " + failure.ValidationMessage.MessageFormat);
            return passed ? 0 : 2;
        }

        /// <summary>Reads FILE with the XmlSerializer of the model class that its root element names (ArrayOfX: an array of X).</summary>
        internal static object Read(string path)
        {
            string root;
            using (var reader = XmlReader.Create(path))
            {
                reader.MoveToContent();
                root = reader.LocalName;
            }
            // For example, root ArrayOfStation gives name Station and type Station[].
            bool array = root.StartsWith("ArrayOf");
            string name = array ? root.Substring("ArrayOf".Length) : root;
            Type type = null;
            // Only public types in the model's assembly are searched, and if several share the
            // name, the last one found wins.
            foreach (Type t in typeof(Consignment).Assembly.GetTypes())
                if (t.Name == name && t.IsPublic)
                    type = array ? t.MakeArrayType() : t;
            if (type == null)
                throw new ArgumentException("no model class named " + name);
            // The file is opened a second time because the first reader only looked at the root
            // element.
            using (var stream = File.OpenRead(path))
                return new XmlSerializer(type).Deserialize(stream);
        }
    }
}
