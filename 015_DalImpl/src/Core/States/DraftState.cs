namespace LordaLia.WebOffice.Dom.Core.States
{
  public class DraftState : ConsignmentDocumentStateBase
  {
    /// <summary>
    /// From 'Готовый' to 'Удаленный'
    /// </summary>
    public override void Delete(IConsignmentDocumentActor actor)
    {
      // The delete must return before the document switches to DeletedState.
      actor.Delete(this);
      actor.SetState(new DeletedState());
    }

    /// <summary>
    /// From 'Готовый' to 'Готовый'
    /// </summary>
    public override void Edit(IConsignmentDocumentActor actor)
    {
      actor.Edit(this);
    }

    /// <summary>
    /// From 'Готовый' to 'Готовый'
    /// </summary>
    public override void Save(IConsignmentDocumentActor actor)
    {
      actor.Save(this);
    }

    /// <summary>
    /// From 'Готовый' to 'Отправленный'
    /// </summary>
    public override void Send(IConsignmentDocumentActor actor)
    {
      // The send runs before SetState, so a failed send leaves the document in DraftState.
      actor.Send(this);
      actor.SetState(new SendingState());
    }

    /// <summary>
    /// From 'Готовый' to 'Готовый'
    /// </summary>
    public override void Check(IConsignmentDocumentActor actor)
    {
      // Checking never changes the state.
      actor.Check(this);
    }
  }
}
