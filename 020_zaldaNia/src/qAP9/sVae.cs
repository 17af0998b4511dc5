/*
 * Internal single-method contract consuming an iVD8.DV8p, an fVsQ and a DVIV.
 */
namespace qAP9
{
	internal interface sVae
	{
		void njJT(iVD8.DV8p p0, fVsQ p1, DVIV p2);
	}
}
