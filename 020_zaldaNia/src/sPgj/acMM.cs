/*
 * An internal interface of int-keyed lookups returning jEzS, double or int, plus members yielding
 * txxp and zxVN and one that takes an Edge.
 */
using zaldaNia.Algorithms;

namespace sPgj
{
	internal interface acMM
	{
		// Methods

		jEzS wSkE(int param0);

		jEzS sSkc(int param0);

		jEzS WSkw(int param0);

		double VSkx(int param0);

		int iSk3(int param0);

		txxp xSkV();

		void dSkg(Edge param0);

		zxVN VSkS();
	}
}
