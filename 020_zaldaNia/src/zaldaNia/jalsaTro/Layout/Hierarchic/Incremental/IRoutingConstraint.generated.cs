/*
 * Lists layer kinds as an sbyte enum with implicit values 0 to 3; Normal is zero.
 */
using zaldaNia.jalsaTro.Algorithms;



namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum LayerType : sbyte
	{
		Normal,
		Label,
		SourceGroupNodes,
		TargetGroupNodes
	}
}
