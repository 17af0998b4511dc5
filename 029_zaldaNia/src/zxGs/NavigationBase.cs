/*
 * Declares two generic contracts. A grid snapper has a cell size and an origin, and it snaps an
 * item's location using a policy for each axis. A hit tester enumerates the items found at a
 * point.
 */
using zaldaNia.Geometry;

namespace zxGs
{
    public interface IGridSnapper<T>
    {
        double GridWidth { get; }
        double GridHeight { get; }
        PointD GridOrigin { get; }
        bool SnapToGrid([Fxfb] ex9E context, [Fxfb] T item, [Fxfb] jxOa location, ExOf xSnapPolicy, ExOf ySnapPolicy);
    }

    public interface IHitTester<T>
    {
        [Fxfb]
        System.Collections.Generic.IEnumerable<T> EnumerateHits([Fxfb] ex9E context, PointD location);
    }
}
