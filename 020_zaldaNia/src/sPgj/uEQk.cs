/*
 * An internal interface with one parameterless member that returns an MEQA.
 */
namespace sPgj
{
	internal interface uEQk
	{
		[System.Runtime.CompilerServices.SpecialName]
		MEQA hg();
	}
}
