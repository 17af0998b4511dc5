/*
 * Sbyte enum with one member, Center, explicitly numbered 1, so 0 has no name.
 */
namespace qAP9
{
	public enum rqQ5 : sbyte
	{
		Center = 1
	}
}
