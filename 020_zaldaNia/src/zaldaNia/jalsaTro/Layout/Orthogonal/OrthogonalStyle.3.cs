/*
 * Seven sbyte-backed styles, numbered 0 to 6; Normal holds zero and is the default.
 */
namespace zaldaNia.jalsaTro.Layout.Orthogonal {
	public enum OrthogonalStyle : sbyte {
		Normal = 0,
		Uniform = 1,
		Box = 2,
		Mixed = 3,
		NormalTree = 4,
		FixedMixed = 5,
		FixedBox = 6
	}
}
