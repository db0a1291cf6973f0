namespace LordaLia.WebOffice.Dom.Core.States
{
  public class SendingState : ConsignmentDocumentStateBase
  {
    /// <summary>
    /// From 'Отправленный' to 'Отправленный' (resend).
    /// </summary>
    public override void Send(IConsignmentDocumentActor actor)
    {
      // Resend and Check both leave the document in SendingState.
      actor.Send(this);
    }

    /// <summary>
    /// From 'Отправленный' to 'Отправленный'
    /// </summary>
    public override void Check(IConsignmentDocumentActor actor)
    {
      actor.Check(this);
    }
  }
}
