/*
 * An internal interface with an IEMT-taking method and a txxp member. KEjb extends it.
 */
namespace sPgj
{
	internal interface eESq
	{
		// Methods

		void sSNj(IEMT param0);

		// Properties

		[System.Runtime.CompilerServices.SpecialName]
		txxp e();
	}
}
