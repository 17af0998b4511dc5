/*
 * Declares read access to a value held for a data holder, as object, int, double or bool.
 */
namespace zaldaNia.jalsaTro.Algorithms{
	public interface IDataProvider{
		object Get(object dataHolder);
		int GetInt(object dataHolder);
		double GetDouble(object dataHolder);
		bool GetBool(object dataHolder);
	}

}
