using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Partial
{
	/// <summary>
	/// What a component placer proposes for one component: line segments (<see cref="zaldaNia.jalsaTro.Algorithms.Geometry.LineSegment"/>)
	/// from the proposed center of the component to the already placed nodes it connects to or is aligned with. The first
	/// segment's first end point is the proposed center; an empty result proposes nothing. Written from its callers (the
	/// partial layouter reads the first segment, the component arranger places the component there).
	/// </summary>
	public class RouteResult : ObjectList
	{
	}
}
