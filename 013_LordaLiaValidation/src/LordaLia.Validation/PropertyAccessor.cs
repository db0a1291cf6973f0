/*
 * Reads one reflected property from a source object as an IValueAccessor, with Path taken from the
 * property's name.
 */
using System.Reflection;

namespace LordaLia.Validation
{
    public class PropertyAccessor : IValueAccessor
    {
        private PropertyInfo _property_info;
        
        public PropertyAccessor(PropertyInfo property_info)
        {
            _property_info = property_info;
        }//PropertyAccessor

        #region IValueAccessor Members
        /// <summary>
        /// Returns false only when no property is held or the source's type cannot carry it; a null
        /// source or an indexer yields true with a null value.
        /// </summary>
        public bool GetValue(object source, out object value)
        {
            value = null;
            if (source == null)
                return true;
            if (_property_info == null || !_property_info.DeclaringType.IsAssignableFrom(source.GetType()))
                return false;
            // an indexer (e.g. List<T>.Item) holds no single value to validate
            if (_property_info.GetIndexParameters().Length != 0)
                return true;
            value = _property_info.GetValue(source, null);
            return true;
        }//GetValue

        public string Path { get { return _property_info.Name; } }
        #endregion //IValueAccessor Members
    }//PropertyAccessor
}//LordaLia.Validation
