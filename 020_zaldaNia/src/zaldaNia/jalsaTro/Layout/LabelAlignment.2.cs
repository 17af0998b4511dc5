/*
 * Enumerates two label alignments: Center (1) and UpperLeft (2).
 */
namespace zaldaNia.jalsaTro.Layout{
	public enum LabelAlignment:sbyte{
		Center=1,
		UpperLeft=2
	}

}
