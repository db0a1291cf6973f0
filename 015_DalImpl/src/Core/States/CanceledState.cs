/*
 * Defines the canceled state, whose only transition deletes the document and then switches it to
 * the deleted state.
 */
namespace LordaLia.WebOffice.Dom.Core.States
{
  public class CanceledState : ConsignmentDocumentStateBase
  {
    /// <summary>
    /// From 'Отмененный' to 'Удаленный'
    /// </summary>
    public override void Delete(IConsignmentDocumentActor actor)
    {
      actor.Delete(this);
      actor.SetState(new DeletedState());
    }
  }
}
