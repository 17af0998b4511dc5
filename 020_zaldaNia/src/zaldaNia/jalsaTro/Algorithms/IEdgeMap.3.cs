/*
 * Stores typed values per edge key through object, bool, double and int setter and getter pairs,
 * on top of cohgrclb.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
	public interface IEdgeMap : cohgrclb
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
