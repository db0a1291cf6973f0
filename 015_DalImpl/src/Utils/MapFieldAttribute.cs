/*
 * Attribute, repeatable on classes, properties, fields and interfaces, that carries a mapped name,
 * an original name and a format string; the constructors only preset the first two, and Format is
 * set by name.
 */
using System;

namespace LordaLia.WebOffice.Dom.Utils
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Interface, AllowMultiple = true)]
    public sealed class MapFieldAttribute : Attribute
    {
        public MapFieldAttribute()
        {
        }
        public MapFieldAttribute(string mapName)
        {
            this.MapName = mapName;
        }
        public MapFieldAttribute(string mapName, string origName)
        {
            this.MapName = mapName;
            this.OrigName = origName;
        }
        public string MapName { get; set; }

        public string OrigName { get; set; }

        public string Format { get; set; }
    }
}
