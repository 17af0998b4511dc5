/*
 * Internal contract with an mV0i-taking call, parameterless queries, and two bool and four int
 * queries per rAp6.
 */
using System.Runtime.CompilerServices;

namespace qAP9
{
	internal interface wVT6
	{
		void gf(mV0i p0);
		bool gg();
		double gl();
		int gm();
		void djob();
		bool gjoE();
		bool Yjo0(rAp6 p0);
		bool MjoB(rAp6 p0);
		int rjo6(rAp6 p0);
		int Yjov(rAp6 p0);
		int Ljoe(rAp6 p0);
		int Vjo2(rAp6 p0);
	}
}
