/*
 * Contravariant delegate mapping an item to eh87, with the result marked CanBeNull.
 */
namespace jhp8
{
	[CanBeNull]
	public delegate eh87 cRPt<in BuUE>([Lh03] BuUE item);
}
