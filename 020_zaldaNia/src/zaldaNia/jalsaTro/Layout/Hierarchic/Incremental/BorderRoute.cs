using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// A channel between two layers that carries the upper or lower borders of groups: for each
	/// group routed in it, the y of its border and the x span the border covers, and the profiles
	/// that bound the channel from above and below.
	/// </summary>
	internal sealed class BorderRoute
	{
		private readonly Dictionary<GroupBounds, double> positions = new Dictionary<GroupBounds, double>();

		private readonly Dictionary<GroupBounds, BorderSpan> spans = new Dictionary<GroupBounds, BorderSpan>();

		private readonly PiecewiseLinearFunction upperProfile = new PiecewiseLinearFunction(0);

		private readonly PiecewiseLinearFunction lowerProfile = new PiecewiseLinearFunction(0);

		internal bool Contains(GroupBounds group)
		{
			return positions.ContainsKey(group);
		}

		internal double GetPosition(GroupBounds group)
		{
			return positions[group];
		}

		internal BorderSpan GetSpan(GroupBounds group)
		{
			return spans[group];
		}

		internal PiecewiseLinearFunction GetUpperProfile()
		{
			return upperProfile;
		}

		internal PiecewiseLinearFunction GetLowerProfile()
		{
			return lowerProfile;
		}

		/// <summary>Moves the channel's lower side, and the borders in it, down by delta.</summary>
		internal void Shift(double delta)
		{
			lowerProfile.ShiftValues(delta);
			foreach (GroupBounds group in new List<GroupBounds>(positions.Keys))
			{
				positions[group] += delta;
			}
		}

		/// <summary>The x range a group's border covers in the channel.</summary>
		internal sealed class BorderSpan
		{
			internal BorderSpan(double start, double end)
			{
				Start = start;
				End = end;
			}

			internal double Start { get; }

			internal double End { get; }
		}
	}
}
