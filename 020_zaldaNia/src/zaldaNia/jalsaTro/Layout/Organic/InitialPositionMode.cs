/*
 * Three sbyte-backed starting position modes for organic layout: Random, Zero, AsIs.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum InitialPositionMode : sbyte
	{
		Random,
		Zero,
		AsIs
	}
}
