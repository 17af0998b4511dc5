/*
 * An internal interface with one parameterless member that returns an object.
 */
namespace sPgj
{
	internal interface xEQq
	{
		// Properties

		[System.Runtime.CompilerServices.SpecialName]
		object hm();
	}
}
