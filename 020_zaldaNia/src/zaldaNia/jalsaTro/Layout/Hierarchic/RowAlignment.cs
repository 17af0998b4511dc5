/*
 * Top 18, Center 66 and Bottom 34, the same numbers as the right-aligned values of LayerAddPolicy.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public enum RowAlignment : sbyte
	{
		Top = 18,
		Center = 66,
		Bottom = 34
	}
}
