using LordaLia.WebOffice.Errors;
using System;
using System.Reflection;
using LordaLia.WebOffice.Dom.Core.States;

namespace LordaLia.WebOffice.Dom.Core.States
{
    /// <summary>
    /// State of GU-27 Document.
    /// </summary>
    public abstract class ConsignmentDocumentStateBase
    {
        /// <summary>
        /// Gets internal name of current state.
        /// </summary>
        public String StateName
        {
            // Type name plus "Name": a subclass named DraftState yields "DraftStateName", which
            // matches DocumentStateNames.DraftStateName. A subclass whose name has no such key
            // makes the Descriptions lookup in ReportNotImplemented throw KeyNotFoundException
            // instead.
            get { return this.GetType().Name+ "Name"; }
        }

        /// <summary>
        /// Always throws LogControlError. Every operation a state does not override ends here, so
        /// overriding is how a state permits a transition.
        /// </summary>
        private void ReportNotImplemented(String operation)
        {
            throw new LogControlError("Операцію " + operation + " неможливо виконати з документом у стані " + DocumentStateNames.Descriptions[StateName] + ". Оновіть реєстр документів.");
        }

        /// <summary>
        /// Called when document is actualy changed by user in any way.
        /// </summary>
        /// <param name="actor">Refers the involved actor - user or some service.</param>
        public virtual void Cancel(IConsignmentDocumentActor actor)
        {
            // GetCurrentMethod().Name puts the operation name, such as "Cancel", into the message.
            this.ReportNotImplemented(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Called when document is put into 'In work' state
        /// </summary>
        /// <param name="actor">Refers the involved actor - user or some service.</param>
        public virtual void Edit(IConsignmentDocumentActor actor)
        {
            this.ReportNotImplemented(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Called when document is changed in any way.
        /// </summary>
        /// <param name="actor">Refers the involved actor - user or some service.</param>
        public virtual void Save(IConsignmentDocumentActor actor)
        {
            this.ReportNotImplemented(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Delete and Check reject by default, like the documented operations.
        /// </summary>
        public virtual void Delete(IConsignmentDocumentActor actor)
        {
            this.ReportNotImplemented(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Called when document is registered.
        /// </summary>
        /// <param name="actor">Refers the involved actor - user or some service.</param>
        public virtual void Send(IConsignmentDocumentActor actor)
        {
            this.ReportNotImplemented(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Called when client-sender wants to revoke document that is not finalized yet.
        /// </summary>
        /// <param name="actor">Refers the involved actor - user or some service.</param>
        public virtual void Revoke(IConsignmentDocumentActor actor)
        {
            this.ReportNotImplemented(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void Check(IConsignmentDocumentActor actor)
        {
            this.ReportNotImplemented(MethodBase.GetCurrentMethod().Name);
        }
    }
}
