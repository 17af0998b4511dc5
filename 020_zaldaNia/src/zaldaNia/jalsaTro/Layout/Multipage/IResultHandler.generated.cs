/*
 * Declares a single callback that receives a CellResult.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IResultHandler
	{
		void HandleResult(CellResult result);
	}
}
