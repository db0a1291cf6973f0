/*
 * Contract of a named, possibly negated check that records its failures in a ValidationResult.
 */
namespace LordaLia.Validation
{
    public interface IValidator
    {
        string Name { get; }

        bool Negated { get; }

        bool Pass(object value, ref ValidationResult validation_result);
    }//IValidator
}//LordaLia.Validation
