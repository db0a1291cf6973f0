/*
 * Exposes a settable integer revision, which IConsignmentDocument inherits.
 */
namespace LordaLia.WebOffice.Dom.Persistency {
	public interface IVersioned {
		int Revision { get; set; }
	}
}
