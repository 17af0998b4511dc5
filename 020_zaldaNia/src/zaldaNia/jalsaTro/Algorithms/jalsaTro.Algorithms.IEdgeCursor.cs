namespace zaldaNia.jalsaTro.Algorithms {
	/// <summary>
	/// Interface for a cursor over the edges of a graph.
	/// </summary>
	public interface IEdgeCursor : ICursor {
		/// <summary> The edge the cursor actually points at. </summary>
		Edge Edge { get; }

		/// <summary> Moves the cursor to the previous edge. </summary>
		void MoveToPrevious();

		/// <summary> Moves the cursor to the last edge. </summary>
		void MoveToLast();
	}
}
