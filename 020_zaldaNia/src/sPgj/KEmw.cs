/*
 * An internal interface whose methods pair this KEmw with another KEmw to yield a double or a
 * BEmc, plus parameterless members that return doubles or a bool.
 */
namespace sPgj
{
	internal interface KEmw
	{
		// methods

		double CSvH(KEmw param0);

		/// <summary>
		/// ISvJ is the only method that takes no other KEmw, so its double depends on this instance
		/// alone.
		/// </summary>
		double ISvJ();

		BEmc tSv1(KEmw param0, BEmc param1);

		double ESvk(KEmw param0);

		double gSvA(KEmw param0);

		// properties

		[System.Runtime.CompilerServices.SpecialName]
		double l5();

		[System.Runtime.CompilerServices.SpecialName]
		double l6();

		[System.Runtime.CompilerServices.SpecialName]
		double l7();

		[System.Runtime.CompilerServices.SpecialName]
		bool m3();
	}
}
