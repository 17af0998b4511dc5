/*
 * Collection of mhE5 items, enumerable through both the generic and the non-generic interface.
 */
using System.Collections.Generic;
using zaldaNia.Graph;
namespace jhp8
{
	public interface VROU : sGpN<mhE5>, IEnumerable<mhE5>, System.Collections.IEnumerable
	{
		/// <summary>
		/// The five Selected properties give typed sGpN views, one per element type, beside the
		/// mixed mhE5 collection.
		/// </summary>
		[Lh03]
		sGpN<INode> SelectedNodes
		{
			get;
		}

		[Lh03]
		sGpN<HhBW> SelectedLabels
		{
			get;
		}

		[Lh03]
		sGpN<Thdi> SelectedEdges
		{
			get;
		}

		[Lh03]
		sGpN<ohEX> SelectedPorts
		{
			get;
		}

		[Lh03]
		sGpN<Thvs> SelectedBends
		{
			get;
		}
	}
}
