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
  /// Event handler for updated <see cref="ICanvasObject"/> instances.
  /// </summary>
  public delegate void CanvasObjectUpdateHandler(object sender, ICanvasObject canvasObject);
}
