using System;
using System.Windows;
using zaldaNia.Canvas.Animation;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas
{
  /// <summary>
  /// Event handler for events informing about a changed parent.
  /// </summary>
  public delegate void CanvasObjectReparentedHandler(object sender, ICanvasObject co, ICanvasObjectGroup oldParent,
                                                     ICanvasObject oldPredecessor);
}
