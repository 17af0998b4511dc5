/*
 * Writes values into a data holder, with typed setters for int, double and bool.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
	public interface IDataAcceptor
	{
		void Set(object dataHolder, object value);
		
		void SetInt(object dataHolder, int value);
		
		void SetDouble(object dataHolder, double value);
		
		void SetBool(object dataHolder, bool value);
	}
}
