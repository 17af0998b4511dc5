/*
 * Enum with a single Default member at 0, and YRDx.PY5q returns it.
 */
namespace jhp8
{
	public enum dRaB
	{
		Default = 0
	}
}
