/*
 * Three sbyte-backed modes; Layout holds zero and is therefore the default value.
 */
namespace zaldaNia.jalsaTro.Layout.Organic {
	public enum NodeLayoutMode : sbyte {
		Layout = 0,
		Fixed = 1,
		Ignore = 2
	}
}
