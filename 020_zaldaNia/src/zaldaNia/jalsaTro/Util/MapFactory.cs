/*
 * Static factory methods that build a new DataMap or SortedMap, empty or from an existing
 * INodeMap, and return it typed only as INodeMap.
 */
using System.Collections;

namespace zaldaNia.jalsaTro.Util
{
	/// <summary>
	/// A set of useful Map factory methods.
	/// </summary>
	public sealed class MapFactory 
	{
		private MapFactory() {}
    
    
		public static INodeMap CreateMap() 
		{
			return new DataMap();
		}

		public static INodeMap CreateMap(INodeMap m) 
		{
			return new DataMap(m);
		}
    
    
		public static INodeMap CreateSortedMap() 
		{
			return new SortedMap();
		}

		public static INodeMap CreateSortedMap(INodeMap m) 
		{
			return new SortedMap(m);
		}
    
		/// <summary>
		/// Passes the given IComparer straight to the SortedMap constructor.
		/// </summary>
		public static INodeMap CreateSortedMap(IComparer comparator) 
		{
			return new SortedMap(comparator);
		}
	}
}
