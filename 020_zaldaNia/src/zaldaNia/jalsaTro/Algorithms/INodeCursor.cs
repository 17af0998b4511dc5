namespace zaldaNia.jalsaTro.Algorithms {
	using zaldaNia.jalsaTro.Util;
	using zaldaNia.jalsaTro.Util.Geom;
	/// <summary>
	/// Cursor over nodes. Node is the typed view of Current.
	/// </summary>
	public interface INodeCursor : ICursor {
		Node Node {get;}
		void ToFirst();
		void ToLast();
	}
}
