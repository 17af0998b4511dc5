/*
 * Holds a bend of an edge's folding state: its owning edge, a tag, and a location that the
 * internal getter and setter read and replace.
 */
using System;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>A bend of an edge's folding state.</summary>
  internal sealed class BendState : IBend
  {
    private readonly EdgeStateBase owner;
    private PointD location;

    internal BendState(EdgeStateBase owner, PointD location)
    {
      this.owner = owner;
      this.location = location;
    }

    internal PointD GetLocation() { return location; }
    internal void SetLocation(PointD newLocation) { location = newLocation; }

    public IEdge Owner { get { return owner; } }
    public IPoint Location { get { return location; } }
    public object Tag { get; set; }

    public object Lookup(Type type)
    {
      // This returns the bend itself for IBend, or for any other type it is an instance of, and
      // null for all other types.
      return type.IsInstanceOfType(this) ? this : null;
    }
  }
}
