/*
 * Declares the callback signatures for canvas object events: group membership, parent changes that
 * carry the old parent and old predecessor, plain and mouse notifications, and a predicate for
 * filtering canvas objects.
 */
using System.Diagnostics.CodeAnalysis;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;

namespace zaldaNia.Canvas
{
	public delegate void GroupedCanvasObjectHandler(object sender, ICanvasObject co, ICanvasObjectGroup parent);

	public delegate void ParentChangedHandler(object sender, ICanvasObject co, ICanvasObjectGroup oldParent, ICanvasObject oldPredecessor);

	public delegate void CanvasObjectHandler(object sender, ICanvasObject co);

	public delegate void CanvasObjectEventHandler(object sender, ICanvasObject co);

	public delegate void CanvasObjectMouseHandler(object sender, ICanvasObject canvasObject );

	public delegate bool CanvasObjectPredicate(ICanvasObject co);
}
