/*
 * An internal interface with two double members and two PED7 members. yEDg.RSvC returns one for
 * each Edge.
 */
using zaldaNia.Algorithms;

namespace sPgj
{
	internal interface pEDG
	{
		[System.Runtime.CompilerServices.SpecialName]
		double k9();

		[System.Runtime.CompilerServices.SpecialName]
		double la();

		[System.Runtime.CompilerServices.SpecialName]
		PED7 lb();
		[System.Runtime.CompilerServices.SpecialName]
		PED7 lc();
	}
}
