/*
 * Describes the gap for a canvas context, namely its style, direction and minimum and maximum
 * lengths, and draws a gap of a given length into a path between a start point and an end point.
 */
namespace zaldaNia.Canvas.Model
{
    using zaldaNia.Support.Annotations;
    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.Canvas.Drawing;

    public interface IEdgeGapStyle
    {
        GapStyle GetGapStyle(CanvasContext context);

        GapDirection GetGapDirection(CanvasContext context);

        double GetMinimumGapLength(CanvasContext context);

        double GetMaximumGapLength(CanvasContext context);

        void DrawGap(CanvasContext context, zaldaNia.Canvas.Drawing.CanvasPath path, PointD startPoint, PointD endPoint, double gapLength);
    }
}
