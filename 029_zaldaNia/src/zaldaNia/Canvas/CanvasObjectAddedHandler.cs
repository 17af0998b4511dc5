/*
 * Handler signature that takes the sender, a canvas object and a parent group.
 */
using System;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas
{
  public delegate void CanvasObjectAddedHandler(object sender, ICanvasObject co, ICanvasObjectGroup parent);
}
