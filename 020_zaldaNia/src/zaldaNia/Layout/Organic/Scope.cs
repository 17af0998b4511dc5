/*
 * Sbyte enum of four scope choices, numbered 0 to 3 from All.
 */
namespace zaldaNia.Layout.Organic
{
	public enum Scope : sbyte
	{
		All,
		MainlySubset,
		Subset,
		MainlySubsetGeometric
	}
}
