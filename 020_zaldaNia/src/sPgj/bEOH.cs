/*
 * An internal interface of void operations, most taking a YcTn with sbyte and double arguments.
 * Others take two OPGL values, two doubles, a bool, or a txxp with an SP4V.
 */
namespace sPgj
{
	internal interface bEOH
	{
		// Methods

		void ISix(YcTn param0, double param1, double param2);

		void rSic(YcTn param0, double param1, double param2, double param3, double param4);

		/// <summary>
		/// HSiR and gSig share YcTn, sbyte, double, while XSiG, pSib, KSiV and OSiS share YcTn,
		/// sbyte, so members within each group are interchangeable to the type checker.
		/// </summary>
		void HSiR(YcTn param0, sbyte param1, double param2);

		void XSiG(YcTn param0, sbyte param1);

		void pSib(YcTn param0, sbyte param1);

		/// <summary>
		/// ESiw is the only member here that takes two YcTn values.
		/// </summary>
		void ESiw(YcTn param0, YcTn param1, sbyte param2, double param3);

		void KSiV(YcTn param0, sbyte param1);

		void gSig(YcTn param0, sbyte param1, double param2);

		void OSiS(YcTn param0, sbyte param1);

		[System.Runtime.CompilerServices.SpecialName]
		void h5(YcTn param0);

		void RSi0(double param0, double param1);

		void jSi3(OPGL param0, OPGL param1, double param2, sbyte param3);

		void FSie();

		void PSiM(bool param0);

		void aSiB(txxp param0, SP4V param1);
	}
}
