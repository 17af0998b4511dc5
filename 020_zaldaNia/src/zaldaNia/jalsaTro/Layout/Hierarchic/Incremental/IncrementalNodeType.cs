/*
 * Four sbyte node kinds; ILayer reports one as its Type, and ILayerList.Insert takes one for each
 * new layer.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum IncrementalNodeType : sbyte
	{
		Normal,
		Label,
		SourceGroupNodes,
		TargetGroupNodes
	}
}
