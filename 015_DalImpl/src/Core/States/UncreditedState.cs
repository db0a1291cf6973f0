/*
 * Declares the uncredited document state, which overrides no base-class transition.
 */
namespace LordaLia.WebOffice.Dom.Core.States
{
  public class UncreditedState:ConsignmentDocumentStateBase
  {
  }
}
