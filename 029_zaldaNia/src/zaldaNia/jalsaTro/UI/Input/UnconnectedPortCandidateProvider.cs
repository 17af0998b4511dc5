using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
	/// <summary>
	/// Provides a simple port candidate provider that yields a candidate for each port of the owner that has no adjacent edges.
	/// </summary>
	public class UnconnectedPortCandidateProvider
		: PortCandidateProviderBase
	{
		/// <summary>
		/// Creates an instance of this class that queries port candidates for the given <see cref="IPortOwner"/>.
		/// </summary>
		/// <param name="portOwner">The owner.</param>
		public UnconnectedPortCandidateProvider(IPortOwner portOwner)
		{
			// The base constructor without parameters is used here, so the owner is assigned
			// directly to the protected field.
			this.portOwner = portOwner;
		}

		/// <summary>
		/// Returns port candidates for each port of the owner that has no adjacent edges.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>The candidates for the unconnected ports, or an empty list if no graph is available.</returns>
		protected override IEnumerable<IPortCandidate> GetPortCandidates(IInputModeContext context)
		{
			IList<IPortCandidate> candidates = new List<IPortCandidate>();
			// Without a graph in the context adjacency cannot be checked, so the method returns an
			// empty list rather than every port.
			IGraph graph = GraphExtensions.GetGraph(context);
			if (graph != null)
			{
				foreach (IPort port in portOwner.Ports)
				{
					//only add candidates for ports that don't have any adjacent edges
					if (graph.GetAdjacentEdges(port, EdgeDirections.All).Count == 0)
					{
						candidates.Add(new PortCandidate(port));
					}
				}
			}
			return candidates;
		}
	}
}
