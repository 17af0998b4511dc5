namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// Marks a comparer (or, with no comparer, the items themselves) whose ordering
	/// <see cref="SortHelper"/> keeps stable: equal items stay in their input order.
	/// </summary>
	public interface IStableComparer
	{
	}
}
