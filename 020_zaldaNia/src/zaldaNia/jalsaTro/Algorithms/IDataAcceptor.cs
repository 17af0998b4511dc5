namespace zaldaNia.jalsaTro.Algorithms {
	/// <summary>
	/// Declares writes of a value into a data holder, with object, int, double and bool variants.
	/// </summary>
	public interface IDataAcceptor {
		void Set(object dataHolder, object value);
		void SetInt(object dataHolder, int value);
		void SetDouble(object dataHolder, double value);
		void SetBool(object dataHolder, bool value);
	}
}
