/*
 * The write-side counterpart of IDataProvider: it stores an untyped, int, double or bool value per
 * data holder.
 */
namespace zaldaNia.jalsaTro.Algorithms {
	public interface IDataSetter {
		void Set(object dataHolder, object value);
		void SetInt(object dataHolder, int value);
		void SetDouble(object dataHolder, double value);
		void SetBool(object dataHolder, bool value);
	}
}
