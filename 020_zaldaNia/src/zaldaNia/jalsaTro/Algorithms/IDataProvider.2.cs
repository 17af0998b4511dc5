/*
 * Reads object, int, double or bool values keyed by a data holder.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
	public interface IDataProvider
	{
		object Get(object dataHolder);

		int GetInt(object dataHolder);

		double GetDouble(object dataHolder);

		bool GetBool(object dataHolder);
	}
}
