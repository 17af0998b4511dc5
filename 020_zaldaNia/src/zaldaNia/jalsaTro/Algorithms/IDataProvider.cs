namespace zaldaNia.jalsaTro.Algorithms {
	/// <summary>
	/// Declares reads from a data holder as object, int, double or bool.
	/// </summary>
	public interface IDataProvider {
		object Get(object dataHolder);
		int GetInt(object dataHolder);
		double GetDouble(object dataHolder);
		bool GetBool(object dataHolder);
	}
}
