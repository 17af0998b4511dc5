using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// A candidate placement that is rated by its overlaps and its profit.
	/// </summary>
	public interface IPlacementCandidate {
		/// <summary>
		/// Gets a value indicating whether this candidate is an external one.
		/// </summary>
		bool ExternalCandidate { get; }

		/// <summary>
		/// Specifies how badly this candidate overlaps edges.
		/// </summary>
		double EdgeOverlapPenalty { get; }

		/// <summary>
		/// Specifies how badly this candidate overlaps nodes.
		/// </summary>
		double NodeOverlapPenalty { get; }

		/// <summary>
		/// Gets the profit of this candidate.
		/// </summary>
		double Profit { get; }
	}
}
