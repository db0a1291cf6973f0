using LordaLia.WebOffice.Errors;

namespace LordaLia.WebOffice.Dom.Core.States {
	/// <summary>
	/// Инверсия управления. Будем переключить состояние не из состояния а из документа.
	/// </summary>
	public interface IConsignmentDocumentActor {
		/// <summary>
		/// SetState receives the state to switch to. The other members receive the state the
		/// document is in now, so the document performs the switch.
		/// </summary>
		void SetState(ConsignmentDocumentStateBase new_state);
		void Cancel(ConsignmentDocumentStateBase cur_state);
		void Edit(ConsignmentDocumentStateBase cur_state);
		void Save(ConsignmentDocumentStateBase cur_state);
		void Delete(ConsignmentDocumentStateBase cur_state);
		void Send(ConsignmentDocumentStateBase cur_state);
		void Revoke(ConsignmentDocumentStateBase cur_state);
		void Check(ConsignmentDocumentStateBase draftState);
	}
}
