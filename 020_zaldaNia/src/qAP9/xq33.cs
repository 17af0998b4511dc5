/*
 * Internal interface extending oVhv with more members over UVhs, rAp6, NlyK and HhGx values.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	internal interface xq33 : oVhv
	{
		void sj2T(UVhs p0);
		void Kj26(int p0);
		void fjbI(rAp6 p0);
		void GjMK(NlyK p0);
		HhGx n(Edge edge);
		void cjdR(HhGx p0);
		Wlql p();
	}
}
