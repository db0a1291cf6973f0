namespace LordaLia.WebOffice.Dom.Core.States
{
  public class DeliveredState : ConsignmentDocumentStateBase
  {

    /// <summary>
    /// From 'Доставленный' to 'Доставленный'.
    /// </summary>
    public override void Edit(IConsignmentDocumentActor actor)
    {
      actor.Edit(this);
    }

    /// <summary>
    /// From 'Доставленный' to 'Получено получателем'.
    /// </summary>
    public override void Save(IConsignmentDocumentActor actor)
    {
      // The save runs first, and only a save that returns moves the document to RecDraftState.
      actor.Save(this);
      actor.SetState(new RecDraftState());
    }

  }


}
