/*
 * An internal interface with an AEf4-taking member and bool, double and int members. Per OPGL it
 * offers two bool checks and four int lookups, and it also has a parameterless bool method and a
 * parameterless void method.
 */
using zaldaNia.Algorithms;

namespace sPgj
{
	internal interface sEaL
	{
		// Methods
		[System.Runtime.CompilerServices.SpecialName]
		void gf(AEf4 param0);

		[System.Runtime.CompilerServices.SpecialName]
		bool gg();

		[System.Runtime.CompilerServices.SpecialName]
		double gl();

		[System.Runtime.CompilerServices.SpecialName]
		int gm();

		bool PSI9();

		void LSIq();

		bool ASIr(OPGL param0);

		bool kSI4(OPGL param0);

		int dSIo(OPGL param0);

		int ESI5(OPGL param0);

		int CSIQ(OPGL param0);

		int DSIC(OPGL param0);
	}
}
