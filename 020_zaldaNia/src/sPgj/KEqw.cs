/*
 * An internal interface with one method that consumes an MEqx and a parameterless member that
 * returns txxp.
 */
namespace sPgj
{
	internal interface KEqw
	{
		// Methods

		void JSIh(MEqx param0);

		// Properties

		[System.Runtime.CompilerServices.SpecialName]
		txxp ho();
	}
}
