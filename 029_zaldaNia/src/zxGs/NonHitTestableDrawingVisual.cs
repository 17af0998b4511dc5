/*
 * A drawing visual whose point and geometry hit tests both return null, so hit testing reports no
 * result for its content.
 */
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Rendering;

namespace zxGs;

internal class NonHitTestableDrawingVisual : DrawingVisual
{
	protected override HitTestResult HitTestCore(
		PointHitTestParameters hitTestParameters)
	{
		return null;
	}

	protected override GeometryHitTestResult HitTestCore(
		GeometryHitTestParameters hitTestParameters)
	{
		return null;
	}
}
