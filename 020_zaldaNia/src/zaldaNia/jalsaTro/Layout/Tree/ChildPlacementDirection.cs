/*
 * The vertical directions have odd values (1 and 3) and the horizontal ones even values (0 and 2).
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum ChildPlacementDirection : sbyte
	{
		VerticalToLeft = 1,
		VerticalToRight = 3,
		HorizontalUpward = 2,
		HorizontalDownward = 0
	}
}
