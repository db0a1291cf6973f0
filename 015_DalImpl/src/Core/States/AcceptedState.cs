/*
 * Declares the accepted document state, which overrides no base-class transition.
 */
namespace LordaLia.WebOffice.Dom.Core.States
{
  public class AcceptedState : ConsignmentDocumentStateBase
  {
  }
}
