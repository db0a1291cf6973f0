namespace LordaLia.WebOffice.Dom.Core.States
{
  public class RecSendingState: ConsignmentDocumentStateBase
  {
    /// <summary>
    /// From 'Отправка получателю' to 'Отправка получателю' (resend).
    /// </summary>
    public override void Send(IConsignmentDocumentActor actor)
    {
      // Resending keeps the document in this state.
      actor.Send(this);
    }
  }
}
