/*
 * Internal pair of methods that take the same CRxw<uRoD> listener type.
 */
namespace jhp8
{
	internal interface bRoa
	{
		void cYg2(CRxw<uRoD> listener);

		void HYgb(CRxw<uRoD> listener);
	}
}
