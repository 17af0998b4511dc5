/*
 * Internal contract of void calls pairing an Edge or rAp6 with doubles, plus calls taking UVXA or
 * fVsQ.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	internal interface yVsm
	{
		void CjXC(UVXA p0);
		void OjXr(fVsQ p0);
		bool KjXy();
		void jjXS(fVsQ p0);
		bool VjXZ();
		void xjXt(Edge p0, double p1);
		void gjXL(rAp6 p0, double p1);
		void ejXn(rAp6 p0, double p1);
		void cjXs(rAp6 p0, double p1);
		void VjXa(rAp6 p0, double p1);
		void yjXD(rAp6 p0, double p1);
		void fjX8(rAp6 p0, double p1);
		void IjXf(rAp6 p0, iVIq p1);
		void ojXw(rAp6 p0, double p1, double p2);
		void gjXI(rAp6 p0);
		/// <summary>
		/// Returns DV8P, while the next call returns DV8p, a separate nested type whose name
		/// differs only in case.
		/// </summary>
		iVD8.DV8P njX4(iVD8 p0, object p1);
		iVD8.DV8p LjXQ(iVD8 p0, object p1);
	}
}
