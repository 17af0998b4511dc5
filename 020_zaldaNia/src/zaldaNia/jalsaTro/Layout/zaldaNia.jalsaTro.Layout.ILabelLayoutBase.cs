/*
 * Label state shared by node and edge labels: an axis-aligned box, an oriented box and a user data
 * slot.
 */
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout {
	public interface ILabelLayoutBase {
		YRectangle Box { get; }

		YOrientedRectangle OrientedBox { get; }

		object UserData { get; set; }
	}
}
