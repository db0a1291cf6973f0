/*
 * Calls a method with no arguments through reflection and returns its result for MemberValidator.
 * A null source gives a null value and success; a source of the wrong type gives failure. Path is
 * the method name, so a getter shows as get_Name, which TryCreate matches against property paths.
 */
using System.Reflection;

namespace LordaLia.Validation
{
    public class MethodAccessor : IValueAccessor
    {
        private MethodInfo _method_info;
        
        public MethodAccessor(MethodInfo method_info)
        {
            _method_info = method_info;
        }//MethodAccessor

        #region IValueAccessor Members
        public bool GetValue(object source, out object value)
        {
            value = null;
            if (source == null)
                return true;
            if (_method_info == null || !_method_info.DeclaringType.IsAssignableFrom(source.GetType()))
                return false;
            value = _method_info.Invoke(source, null);
            return true;
        }//GetValue

        public string Path { get { return _method_info.Name; } }
        #endregion //IValueAccessor Members
    }//MethodAccessor
}//LordaLia.Validation
