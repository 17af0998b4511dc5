/*
 * Two scope choices: None 0 and Maximal 1.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum ScopeLimit
	{
		None,
		Maximal
	}
}
