/*
 * An internal interface of numeric members: two void methods taking doubles, two taking an Edge,
 * and members returning an int, a txxp, doubles, or results computed from a double.
 */
using zaldaNia.Algorithms;

namespace sPgj
{
	internal interface jEzS
	{
		// methods

		void tSJc(double param0);

		void oSJw(double param0);

		int QSJ3();

		void YSJx(Edge param0);

		void mSJS(Edge param0);

		txxp hSJV();

		double oSJE();

		double TSHz();

		double KSJW();

		/// <summary>
		/// xSJg and cSJ0 both map a double to a YxG3, while GSJe and SSJM both map a double to a
		/// double.
		/// </summary>
		YxG3 xSJg(double param0);

		YxG3 cSJ0(double param0);

		double GSJe(double param0);

		double SSJM(double param0);
	}
}
