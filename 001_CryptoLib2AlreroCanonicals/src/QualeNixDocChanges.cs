/*
 * Base for change sets; each subclass supplies its change kind as Operation, which XmlSerializer
 * skips.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    public abstract class QualeNixDocChanges
    {
        protected abstract QualeNixDocChangeKind GetOperation();
        
        [XmlIgnore]
        public QualeNixDocChangeKind Operation
        {
            get
            {
                return GetOperation();
            }
        }
    }
}
