/*
 * Declares an internal interface whose single member takes no arguments and returns an lV7L.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	internal interface FV7t
	{
		lV7L hg();
	}
}
