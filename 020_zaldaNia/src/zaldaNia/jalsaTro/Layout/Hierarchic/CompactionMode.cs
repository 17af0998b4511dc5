/*
 * Enumerates two compaction modes as sbyte values: Compact and Topmost.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic{
	public enum CompactionMode:sbyte{
		Compact=0,
		Topmost=1
	}

}
