/*
 * Four sbyte-backed modes, numbered 0 to 3; Never holds zero and is therefore the default.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	public enum ConsiderationMode : sbyte {
		Never = 0,
		ConsiderForSelfLoops = 1,
		ConsiderForDrawing = 2,
		ConsiderForRouting = 3
	}
}
