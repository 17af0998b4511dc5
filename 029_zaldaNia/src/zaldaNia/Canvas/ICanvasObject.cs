/*
 * Defines an object placed on a canvas. It has visibility, a dirty flag, its group, an attached
 * user object and a descriptor. Its methods reorder it among its siblings (to the front, to the
 * back, one step, or relative to another object), reach its neighbors, invalidate it and remove
 * it.
 */
using System.Diagnostics.CodeAnalysis;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas
{
	public interface ICanvasObject
	{
        bool Visible { get;  set; }

        bool Dirty { get;  set; }

        ICanvasObjectGroup Group { get;  set; }

        object UserObject { get; set; }

        ICanvasObjectDescriptor Descriptor { get; set; }

        ICanvasObject BringToFront();

        ICanvasObject SendToBack();

        ICanvasObject Raise();

        ICanvasObject Lower();

        ICanvasObject After(ICanvasObject reference);

        ICanvasObject Before(ICanvasObject reference);

        [CanBeNull]
        ICanvasObject Next  { get; }

        [CanBeNull]
        ICanvasObject Previous { get; }

        void Invalidate();

        void Remove();
	}
}
