/*
 * A public interface that passes an object, int, double or bool into an object argument, matching
 * the four types SP4V returns.
 */
namespace sPgj
{
	public interface dP4g
	{
		// Methods

		void Set([GxGX] object dataHolder, [TxGp] object value);

		void GSZ6([GxGX] object dataHolder, int param1);

		void aSZv([GxGX] object dataHolder, double param1);

		void jSZ2([GxGX] object dataHolder, bool param1);
	}
}
