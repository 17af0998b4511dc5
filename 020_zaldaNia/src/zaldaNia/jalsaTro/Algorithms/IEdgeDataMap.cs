/*
 * Map from edge objects to values, with typed bool, double and int get and set pairs beside the
 * object pair; it is also a data holder.
 */
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Algorithms
{
	public interface IEdgeDataMap: IDataHolder
	{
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
