/*
 * Enumerates two sweep methods: barycenter and median.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic{
	public enum SweepMethod:sbyte{
		Barycenter=0,
		Median=1
	}

}
