/*
 * Callback contract with a single Handle method that takes a multipage result.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage {
	public interface IMultipageResultHandler {
		/// <param name="result">The result.</param>
		void Handle(MultipageResult result);
	}
}
