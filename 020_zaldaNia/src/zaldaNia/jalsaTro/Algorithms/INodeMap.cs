namespace zaldaNia.jalsaTro.Algorithms {
	/// <summary>
	/// Extends IDataMap with typed get and set pairs keyed by a node object, with object, bool,
	/// double and int variants.
	/// </summary>
	public interface INodeMap : IDataMap {
		void Set(object node, object value);
		object Get(object node);
		void SetBool(object node, bool value);
		bool GetBool(object key);
		void SetDouble(object node, double value);
		double GetDouble(object node);
		void SetInt(object node, int value);
		int GetInt(object node);
	}
}
