/*
 * Sbyte enum with two values, Layout as 0 and Fixed as 1.
 */
namespace qAP9
{
	public enum qlg5 : sbyte
	{
		Layout,
		Fixed
	}
}
