/*
 * Pairs a qqOh entry list with a double Weight value.
 */
namespace qAP9
{
	internal class WeightedEntryList : qqOh
	{
		internal double Weight;
	}
}
