/*
 * Stores the settings and state used by a recursive group layout: a parent reference of its own
 * type, an inner ILayouter, node-level and graph-level layout data, a hierarchy-depth data
 * provider adapter and a recursion graph map. It performs no layout work itself, and each member
 * is a plain field behind a get/set property. The exception is the recursion graph map, which is
 * read-only in public and can be set only from within the assembly through SetRecursionGraphs.
 */
namespace zaldaNia.Layout
{
	public class RecursiveGroupLayouter
	{
		private RecursiveGroupLayouter parent;
		private RecursionGraphMap recursionGraphs;
		private RecursiveGroupNodeLayoutData recursiveGroupNodeLayoutData;
		private DataProviderAdapter hierarchyDepthDpa;
		private RecursiveGroupLayoutData recursiveGroupLayoutData;
		private ILayouter recursiveGroupLayoutAlgorithm;

		/// <summary>
		/// Both arguments are optional, so a layouter built without arguments has no parent and no
		/// inner algorithm until the properties are set.
		/// </summary>
		public RecursiveGroupLayouter([Nullable] RecursiveGroupLayouter parent = null, [Nullable] ILayouter recursiveGroupLayoutAlgorithm = null)
		{
			this.parent = parent;
			this.recursiveGroupLayoutAlgorithm = recursiveGroupLayoutAlgorithm;
		}

		/// <summary>
		/// Returns the inner layout algorithm. </summary>
		[Nullable]
		public virtual ILayouter RecursiveGroupLayoutAlgorithm
		{
			get
			{
				return recursiveGroupLayoutAlgorithm;
			}
			set
			{
				recursiveGroupLayoutAlgorithm = value;
			}
		}


		[Nullable]
		public virtual RecursiveGroupLayouter Parent
		{
			get
			{
				return parent;
			}
			set
			{
				parent = value;
			}
		}




		[Nullable]
		public virtual RecursiveGroupNodeLayoutData RecursiveGroupNodeLayoutData
		{
			get
			{
				return recursiveGroupNodeLayoutData;
			}
			set
			{
				recursiveGroupNodeLayoutData = value;
			}
		}


		[Nullable]
		public virtual RecursiveGroupLayoutData RecursiveGroupLayoutData
		{
			get
			{
				return recursiveGroupLayoutData;
			}
			set
			{
				recursiveGroupLayoutData = value;
			}
		}




		[Nullable]
		public virtual DataProviderAdapter hierarchyDepthDPA
		{
			get
			{
				return hierarchyDepthDpa;
			}
			set
			{
				hierarchyDepthDpa = value;
			}
		}

		[Nullable]
		public virtual RecursionGraphMap RecursionGraphs
		{
			get
			{
				return recursionGraphs;
			}
		}

		internal virtual void SetRecursionGraphs(RecursionGraphMap recursionGraphs)
		{
			this.recursionGraphs = recursionGraphs;
		}
	}
}
