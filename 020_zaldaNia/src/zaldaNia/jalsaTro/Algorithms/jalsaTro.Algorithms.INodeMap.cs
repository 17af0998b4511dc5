/*
 * A node-keyed data map that mirrors the edge map, with untyped Set/Get plus bool, double and int
 * accessors per node.
 */
namespace zaldaNia.jalsaTro.Algorithms {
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
