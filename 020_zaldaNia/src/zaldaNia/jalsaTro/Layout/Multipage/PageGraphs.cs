/*
 * Holds the list of page graphs that a multi-page layout returns, and passes every element and
 * label lookup to an info provider. The parameterless constructor gives no pages and a provider
 * whose lookups all return null.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout.Multipage;

namespace zaldaNia.jalsaTro.Layout.Multipage
{
		public class PageGraphs : IMultipageInfoProvider
	{
		/// <summary>
		/// Stands in when no real provider exists, so lookups return null instead of failing.
		/// </summary>
		private sealed class NullDataProvider : IMultipageInfoProvider
		{
			public INodePageInfo GetNodePageInfo(Node n)
			{
				return null;
			}

			public IEdgePageInfo GetEdgePageInfo(Edge e)
			{
				return null;
			}

			public INodeKey GetNodeKey(INodeWithLabels nll)
			{
				return null;
			}

			public IEdgeKey GetEdgeKey(ILabelLayout ell)
			{
				return null;
			}
		}

		private ElementList pageGraphs;

		private IMultipageInfoProvider infoProvider;

		internal PageGraphs()
				: this(new ElementList(0), new NullDataProvider())
		{
		}

		internal PageGraphs(ElementList pages, IMultipageInfoProvider provider)
		{
			pageGraphs = pages;
			this.infoProvider = provider;
		}

		public virtual int GetPageCount()
		{
			return pageGraphs.Count;
		}

		public virtual LayoutGraph GetPage(int pageNo)
		{
			try
			{
				return (LayoutGraph)pageGraphs.Get(pageNo);
			}
			catch (IndexOutOfRangeException)
			{
				// Rethrows an out-of-range index with its bounds. For example, page 5 of 3 reads
				// "Index: 5, Size: 3".
				throw new IndexOutOfRangeException(string.Empty + "Index: " + pageNo + ", Size: " + pageGraphs.Count);
			}
		}

		public virtual IEdgePageInfo GetEdgePageInfo(Edge e)
		{
			return this.infoProvider.GetEdgePageInfo(e);
		}

		public virtual INodePageInfo GetNodePageInfo(Node n)
		{
			return this.infoProvider.GetNodePageInfo(n);
		}

		public virtual INodeKey GetNodeKey(INodeWithLabels nll)
		{
			return this.infoProvider.GetNodeKey(nll);
		}

		public virtual IEdgeKey GetEdgeKey(ILabelLayout ell)
		{
			return this.infoProvider.GetEdgeKey(ell);
		}
	}
}
