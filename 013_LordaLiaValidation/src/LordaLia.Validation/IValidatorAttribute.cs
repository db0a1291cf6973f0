/*
 * Contract of an attribute that supplies a validator and its message.
 */
namespace LordaLia.Validation
{
    public interface IValidatorAttribute
    {
        ValidationMessage ValidationMessage { get; }

        IValidator Validator { get; }
    }//IValidatorAttribute
}//LordaLia.Validation
