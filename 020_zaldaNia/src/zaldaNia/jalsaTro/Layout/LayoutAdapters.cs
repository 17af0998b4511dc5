namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>The data provider adapters of layout graphs (<see cref="DefaultLayoutGraph"/>'s <c>CreateAdapter</c>).</summary>
	public static class LayoutAdapters
	{
		/// <summary>The adapter that a default layout graph creates for its data providers.</summary>
		public class GenericLayoutDataProviderAdapter : Algorithms.Util.DataProviderAdapters.AdapterBase
		{
		}
	}
}
