/*
 * Mutable edge geometry: an indexed bend list plus source and target points, each settable
 * independently.
 */
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout {
	public interface IEdgeLayout {
		int GetBendCount();

		YPoint GetBend(int index);

		void SetBend(int index, double x, double y);

		void AddBend(double x, double y);

		void ClearBends();

		YPoint SourcePoint { get; set; }

		YPoint TargetPoint { get; set; }
	}
}
