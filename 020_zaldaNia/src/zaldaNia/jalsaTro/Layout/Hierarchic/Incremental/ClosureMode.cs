/*
 * Enumerates two closure modes: None and Maximal.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental{
	public enum ClosureMode{

		None=0,
		Maximal=1
	}

}
