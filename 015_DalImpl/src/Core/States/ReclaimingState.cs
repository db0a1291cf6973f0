namespace LordaLia.WebOffice.Dom.Core.States
{
  public class ReclaimingState : ConsignmentDocumentStateBase
  {
    /// <summary>
    /// From 'Ожидание подтверждения отмены перевозки' to 'Ожидание подтверждения отмены перевозки' (resend).
    /// </summary>
    public override void Revoke(IConsignmentDocumentActor actor)
    {
      // A repeated revoke resends without changing the state.
      actor.Revoke(this);
    }
  }
}
