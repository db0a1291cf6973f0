namespace LordaLia.WebOffice.Dom.Core.States
{
  public class RecReclaimingState : ConsignmentDocumentStateBase
  {
    /// <summary>
    /// From 'Ожидание подтверждения отмены перевозки получателем' to 'Ожидание подтверждения отмены перевозки получателем' (resend).
    /// </summary>
    public override void Revoke(IConsignmentDocumentActor actor)
    {
      // No state change, so a repeated revoke keeps the document here.
      actor.Revoke(this);
    }
  }
}
