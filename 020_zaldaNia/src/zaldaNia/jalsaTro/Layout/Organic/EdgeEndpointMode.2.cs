/*
 * Three sbyte-backed endpoint modes, numbered 0 to 2; IntersectionBox holds zero and is the
 * default.
 */
namespace zaldaNia.jalsaTro.Layout.Organic {
	public enum EdgeEndpointMode : sbyte {
		IntersectionBox = 0,
		NodeCenter = 1,
		LessMovement = 2
	}
}
