using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Picks among a label model's candidates (placed labels) the one that stands for a given label
	/// position, as the label models turn a label's box back into their parameter.
	/// </summary>
	public static class CandidateSelector
	{
		/// <summary>The candidate whose box has its center nearest the point; the first of equally near ones.</summary>
		public static PlacedLabel FindBest(DoublyLinkedList candidates, Point2D point)
		{
			PlacedLabel best = null;
			double bestDistance = double.MaxValue;
			foreach (PlacedLabel candidate in candidates)
			{
				Point2D center = candidate.Box.Center;
				double dx = center.X - point.X;
				double dy = center.Y - point.Y;
				double distance = dx * dx + dy * dy;
				if (distance < bestDistance)
				{
					best = candidate;
					bestDistance = distance;
				}
			}
			return best;
		}
	}
}
