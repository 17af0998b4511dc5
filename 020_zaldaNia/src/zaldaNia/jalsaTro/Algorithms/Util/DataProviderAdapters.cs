namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// The adapters that hand a graph's data on as data providers; a layout graph creates its own
	/// (<c>LayoutGraph.CreateAdapter</c>).
	/// </summary>
	public static class DataProviderAdapters
	{
		public abstract class AdapterBase
		{
		}
	}
}
