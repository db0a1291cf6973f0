namespace LordaLia.WebOffice.Dom.Core.States
{
  public class RegisteredState : ConsignmentDocumentStateBase
  {
    /// <summary>
    /// From 'Зарегистрированный' to 'Ожидание подтверждения отмены перевозки'
    /// </summary>
    public override void Revoke(IConsignmentDocumentActor actor)
    {
      // Revoke must return before the state moves to ReclaimingState.
      actor.Revoke(this);
      actor.SetState(new ReclaimingState());
    }
  }
}
