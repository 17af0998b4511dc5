/*
 * Chooses Polyline (0) or Orthogonal (1) routing, stored in an sbyte.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public enum EdgeRoutingStyle : sbyte
	{
		Polyline,
		Orthogonal
	}
}
