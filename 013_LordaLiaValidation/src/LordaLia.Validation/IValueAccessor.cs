/*
 * Contract for reading a value from a source object at a named path.
 */
namespace LordaLia.Validation
{
    public interface IValueAccessor
    {
        bool GetValue(object source, out object value);

        string Path { get; }
    }//IValueAccessor
}//LordaLia.Validation
