namespace zaldaNia.jalsaTro.Algorithms {
	/// <summary>
	/// Declares one callback that receives a GraphEvent.
	/// </summary>
	public interface IGraphEventListener {
		void OnGraphEvent(GraphEvent e);
	}
}
