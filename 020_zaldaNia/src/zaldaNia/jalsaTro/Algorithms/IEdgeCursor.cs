namespace zaldaNia.jalsaTro.Algorithms {
	/// <summary>
	/// Extends ICursor with the current Edge and jumps to the first or last position.
	/// </summary>
	public interface IEdgeCursor : ICursor {
		Edge Edge {get;}
		void ToFirst();
		void ToLast();
	}
}
