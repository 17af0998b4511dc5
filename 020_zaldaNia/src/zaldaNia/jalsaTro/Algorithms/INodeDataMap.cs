/*
 * Map from node objects to values, with typed bool, double and int accessors beside the object
 * pair; it is also a data holder.
 */
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Algorithms
{
	public interface INodeDataMap: IDataHolder
	{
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
