/*
 * Enumerates four circular grouping modes as sbyte values 0–3.
 */
namespace zaldaNia.jalsaTro.Layout.Circular{
	public enum CircularGroupingMode:sbyte{
		BccCompact=0,
		BccIsolated=1,
		CircularCustomGroups=2,
		SingleCycle=3
	}

}
