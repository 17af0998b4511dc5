/*
 * Handler signature that takes the sender and the affected canvas object.
 */
using System;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas
{
  public delegate void CanvasObjectChangedHandler(object sender, ICanvasObject canvasObject);
}
