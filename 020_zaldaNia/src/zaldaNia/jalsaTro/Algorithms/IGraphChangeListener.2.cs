/*
 * Declares a listener whose single callback receives graph change event arguments.
 */
namespace zaldaNia.jalsaTro.Algorithms{
	public interface IGraphChangeListener{
		void OnGraphChanged(GraphEventArgs e);
	}

}
