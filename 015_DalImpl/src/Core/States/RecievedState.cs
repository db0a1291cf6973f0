namespace LordaLia.WebOffice.Dom.Core.States
{
  public class RecievedState : ConsignmentDocumentStateBase
  {
    /// <summary>
    /// From 'Получено получателем' to 'Ожидание подтверждения отмены перевозки получателем'.
    /// </summary>
    public override void Revoke(IConsignmentDocumentActor actor)
    {
      // Revoke runs before the move to RecReclaimingState, so a failure keeps this state.
      actor.Revoke(this);
      actor.SetState(new RecReclaimingState());
    }
  }
}
