/*
 * Declares an edge-keyed data map with typed getters and setters for object, bool, double and int
 * values.
 */
namespace zaldaNia.jalsaTro.Algorithms{
	public interface IEdgeMap:IDataMap{
		void Set(object edge,object value);
		object Get(object edge);
		void SetBool(object edge,bool value);
		bool GetBool(object edge);
		void SetDouble(object edge,double value);
		double GetDouble(object edge);
		void SetInt(object edge,int value);
		int GetInt(object edge);
	}

}
