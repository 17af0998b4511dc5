/*
 * Extends the canvas context with what drawing needs: the owning canvas, the clip rectangle, view,
 * world and combined transforms, and conversion of world points to view coordinates.
 */
using System.Windows.Media;
using zaldaNia.Canvas.Geometry.Structs;
using Point = System.Windows.Point;

namespace zaldaNia.Canvas.Drawing
{
	public interface ICanvasDrawingContext: ICanvasContext
	{
        CanvasControl Canvas { get; }

        RectD Clip { get; }

        Transform ViewTransform { get; }

        Transform WorldTransform { get; }

        Transform Transform { get; }

        PointD ToViewCoordinates(PointD worldPoint);
	}
}
