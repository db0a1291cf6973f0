/*
 * Turns a stored state name into a new state object, so the current state of a document can be
 * rebuilt from the string saved with it.
 */
using System;

namespace LordaLia.WebOffice.Dom.Core.States
{
  public static class StateFactory
  {
    public static ConsignmentDocumentStateBase Create(string state_name)
    {
      // Each call returns a new instance, so callers never share a state object; matching is exact
      // and case-sensitive.
      switch (state_name)
      {
        case "CanceledStateName":
          return new States.CanceledState();
        case "DeletedStateName":
          return new States.DeletedState();
        case "DraftStateName":
          return new States.DraftState();
        case "SendingStateName":
          return new States.SendingState();
        case "RegisteredStateName":
          return new States.RegisteredState();
        case "ReclaimingStateName":
          return new States.ReclaimingState();
        case "AcceptedStateName":
          return new States.AcceptedState();
        case "DeliveredStateName":
          return new States.DeliveredState();
        case "UncreditedStateName":
          return new States.UncreditedState();
        case "RecDraftStateName":
          return new States.RecDraftState();
        case "RecSendingStateName":
          return new States.RecSendingState();
        case "RecievedStateName":
          return new States.RecievedState();
        case "RecReclaimingStateName":
          return new States.RecReclaimingState();

        default:
          // Every unlisted name ends up here, including a null name, because a string switch
          // matches no case for null.
          throw new NotImplementedException("State name: " + state_name);

      }
    }
  }
}
