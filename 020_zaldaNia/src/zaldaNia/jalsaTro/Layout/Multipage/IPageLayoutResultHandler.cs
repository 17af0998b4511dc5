/*
 * Receives a PageLayoutResult through its single method.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IPageLayoutResultHandler
	{
		void ApplyLayoutResult(PageLayoutResult result);
	}
}
