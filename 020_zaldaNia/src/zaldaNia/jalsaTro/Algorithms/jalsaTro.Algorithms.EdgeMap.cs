/*
 * A data map keyed by edge objects, with untyped Set/Get plus typed bool, double and int accessors
 * on top of IDataMap.
 */
namespace zaldaNia.jalsaTro.Algorithms {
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
