/*
 * Stores typed values per node key through object, bool, double and int setter and getter pairs,
 * on top of cohgrclb.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
	public interface INodeMap : cohgrclb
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
