/*
 * Reads a field through reflection for MemberValidator. A null source yields a null value and
 * success. A source that is neither the field's declaring type nor a subtype yields failure, which
 * MemberValidator reports as an inaccessible member. Path is the field name.
 */
using System.Reflection;

namespace LordaLia.Validation
{
    public class FieldAccessor : IValueAccessor
    {
        FieldInfo _field_info;
        
        public FieldAccessor(FieldInfo field_info)
        {
            _field_info = field_info;
        }//FieldAccessor

        #region IValueAccessor Members
        public bool GetValue(object source, out object value)
        {
            value = null;
            if (source == null)
                return true;
            if (_field_info == null || !_field_info.DeclaringType.IsAssignableFrom(source.GetType()))
                return false;
            value = _field_info.GetValue(source);
            return true;
        }//GetValue

        public string Path { get { return _field_info.Name; } }
        #endregion //IValueAccessor Members
    }//FieldAccessor
}//LordaLia.Validation
