/*
 * Read-only lookup of one value per data holder, either untyped or as int, double or bool.
 */
namespace zaldaNia.jalsaTro.Algorithms {
	public interface IDataProvider {
		object Get(object dataHolder);
		int GetInt(object dataHolder);
		double GetDouble(object dataHolder);
		bool GetBool(object dataHolder);
	}
}
