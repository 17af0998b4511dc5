/*
 * Item types passed to ILayerList.Insert when a layer sequence is created.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum SequenceItemType : sbyte
	{
		Normal = 0,
		Label = 1,
		SourceGroupNodes = 2,
		TargetGroupNodes = 3,
	}
}
