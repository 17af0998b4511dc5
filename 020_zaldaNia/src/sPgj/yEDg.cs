/*
 * An internal interface that returns a PED7 for an OPGL and a pEDG for an Edge. Its parameterless
 * members return eight doubles, two ints, a KEmw and a bchJ.
 */
using zaldaNia.Algorithms;

namespace sPgj
{
	internal interface yEDg
	{
		// Methods

		PED7 fSv9(OPGL param0);

		/// <summary>
		/// Each Edge reaches two PED7 values through the pEDG returned here, while fSv9 gives one
		/// PED7 directly for an OPGL.
		/// </summary>
		pEDG RSvC(Edge param0);

		int iSvQ();

		[System.Runtime.CompilerServices.SpecialName]
		double k1();

		[System.Runtime.CompilerServices.SpecialName]
		double k2();

		[System.Runtime.CompilerServices.SpecialName]
		double k3();

		[System.Runtime.CompilerServices.SpecialName]
		double kx();

		[System.Runtime.CompilerServices.SpecialName]
		double ky();

		[System.Runtime.CompilerServices.SpecialName]
		double kz();

		[System.Runtime.CompilerServices.SpecialName]
		double k6();

		[System.Runtime.CompilerServices.SpecialName]
		double kw();

		[System.Runtime.CompilerServices.SpecialName]
		KEmw k0();

		[System.Runtime.CompilerServices.SpecialName]
		int kv();

		[System.Runtime.CompilerServices.SpecialName]
		bchJ k5();
	}
}
