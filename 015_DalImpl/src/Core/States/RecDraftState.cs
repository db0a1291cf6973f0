namespace LordaLia.WebOffice.Dom.Core.States
{
  public class RecDraftState: ConsignmentDocumentStateBase
  {
    /// <summary>
    /// From 'Получено получателем' to 'Получено получателем'.
    /// </summary>
    public override void Edit(IConsignmentDocumentActor actor)
    {
      // Edit and Save keep the document in this state.
      actor.Edit(this);
    }


    /// <summary>
    /// From 'Получено получателем' to 'Получено получателем'
    /// </summary>
    public override void Save(IConsignmentDocumentActor actor)
    {
      actor.Save(this);
    }

    /// <summary>
    /// From 'Получено получателем' to 'Отправка получателю'.
    /// </summary>
    public override void Send(IConsignmentDocumentActor actor)
    {
      // The send runs first, and the document moves to RecSendingState only if it returns.
      actor.Send(this);
      actor.SetState(new RecSendingState());
    }
  }
}
