/*
 * Internal contract of value-returning calls: lookups by rAp6 or Edge, and eight double accessors.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	internal interface vV8G
	{
		XV8d GjJE(rAp6 p0);
		pV8m fjJ2(Edge p0);
		int AjJe();
		double k1();
		double k2();
		double k3();
		double kx();
		double ky();
		double kz();
		double k6();
		double kw();
		iVIq k0();
		int kv();
		LqyC k5();
	}
}
