/*
 * Exposes one shared static value, Uquk, taken from rlDQ.bl8U.
 */
#pragma warning disable 1591

namespace qAP9
{
	internal static class wqu7
	{
		[NotNull]
		public static readonly mhh5<object> Uquk = rlDQ.bl8U;
	}
}
