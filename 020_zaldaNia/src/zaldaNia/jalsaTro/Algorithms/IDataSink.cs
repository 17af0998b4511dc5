/*
 * Mirrors IDataProvider by writing object, int, double or bool values for a data holder.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
	public interface IDataSink
	{
		void Set(object dataHolder, object value);

		void SetInt(object dataHolder, int value);

		void SetDouble(object dataHolder, double value);

		void SetBool(object dataHolder, bool value);
	}
}
