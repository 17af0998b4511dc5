/*
 * Enumerates a relative position, with Before as 1 and After as 0.
 */
namespace zaldaNia.jalsaTro.Algorithms{
	public enum RelativePosition{
		Before=1,
		After=0
	}

}
