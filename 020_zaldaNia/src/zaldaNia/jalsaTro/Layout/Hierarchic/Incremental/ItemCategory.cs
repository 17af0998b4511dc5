/*
 * Four sbyte-backed item categories, numbered 0 to 3; Normal holds zero and is the default.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	public enum ItemCategory : sbyte {
		Normal = 0,
		Label = 1,
		SourceGroupNodes = 2,
		TargetGroupNodes = 3
	}
}
