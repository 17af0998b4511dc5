/*
 * An internal interface of void methods over a YcTn or an OPGL, a bool member, an OPGL getter, and
 * a method taking an OPGL with a double.
 */
namespace sPgj
{
	internal interface uEug
	{
		void aSHF(YcTn param0);

		void pSHh(OPGL param0);

		void qSHY(OPGL param0);

		//properties

		[System.Runtime.CompilerServices.SpecialName]
		bool n0();

		OPGL iSHt();

		void rSHu(OPGL param0, double param1);
	}
}
