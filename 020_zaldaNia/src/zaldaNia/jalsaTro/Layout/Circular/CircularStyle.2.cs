/*
 * Enumerates three circular layout styles as sbyte values: Cycle, Disk and Organic.
 */
namespace zaldaNia.jalsaTro.Layout.Circular{
	public enum CircularStyle:sbyte{
		Cycle=0,
		Disk=1,
		Organic=2
	}

}
