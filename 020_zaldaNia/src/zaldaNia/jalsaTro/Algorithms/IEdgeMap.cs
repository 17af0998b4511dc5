namespace zaldaNia.jalsaTro.Algorithms {
	using zaldaNia.jalsaTro.Util;
	using zaldaNia.jalsaTro.Util.Geom;
	/// <summary>
	/// Per-edge storage that mirrors INodeMap's accessors.
	/// </summary>
	public interface IEdgeMap : IDataMap {
		void Set(object edge, object value);
		object Get(object edge);
		void SetBool(object edge, bool value);
		bool GetBool(object edge);
		void SetDouble(object edge, double value);
		double GetDouble(object edge);
		void SetInt(object edge, int value);
		int GetInt(object edge);
	}
}
