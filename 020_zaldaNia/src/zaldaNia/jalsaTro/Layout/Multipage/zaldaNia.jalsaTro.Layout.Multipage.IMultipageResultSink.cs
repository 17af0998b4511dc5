/*
 * Callback that receives a MultipageResult through Accept.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IMultipageResultSink
	{
		void Accept(MultipageResult result);
	}
}
