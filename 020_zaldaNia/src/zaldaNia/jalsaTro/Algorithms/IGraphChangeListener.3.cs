/*
 * Callback that receives graph change events as GraphEventArgs.
 */
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Algorithms
{
	public interface IGraphChangeListener
	{
		void OnGraphChanged(GraphEventArgs e);
	}
}
