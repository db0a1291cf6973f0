/*
 * Declares the deleted document state, which overrides no base-class transition.
 */
namespace LordaLia.WebOffice.Dom.Core.States
{
  public class DeletedState:ConsignmentDocumentStateBase
  {
  }
}
