/*
 * Kinds of layer a layer list can insert, as sbyte values 0 to 3.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum LayerItemType : sbyte
	{
		Normal = 0,
		Label = 1,
		SourceGroupNodes = 2,
		TargetGroupNodes = 3,
	}
}
