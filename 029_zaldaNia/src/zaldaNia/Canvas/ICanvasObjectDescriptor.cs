/*
 * Defines how the canvas handles a user object: it hands out the visual creator, bounds provider,
 * visibility test and hit test for that user object, and it decides whether a canvas object
 * belongs to a context.
 */
using System.Diagnostics.CodeAnalysis;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Animation;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas
{
	public interface ICanvasObjectDescriptor
	{
        [NotNull]
        IVisualCreator GetVisualCreator(object forUserObject);

        bool IsInContext([NotNull] ICanvasObject canvasObject, [NotNull] ICanvasContext context);

        [NotNull]
        IBoundsProvider GetBoundsProvider(object forUserObject);

        [NotNull]
        IVisibilityTest GetVisibilityTest(object forUserObject);

        [NotNull]
        IHitTestable GetHitTestable(object forUserObject);
	}
}
