using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// What every bend shares: the accessor of its state (its
  /// location), through which the undo engine's mementos record and restore where a bend was.
  /// </summary>
  internal static class BendStates
  {
    internal static readonly IStateAccessor StateAccessor = new BendStateAccessor();

    private sealed class BendStateAccessor : IStateAccessor
    {
      public object GetState(object subject)
      {
        IPoint location = ((IBend) subject).Location;
        return new PointD(location.X, location.Y);
      }

      public void SetState(object subject, object state)
      {
        var location = (PointD) state;
        var bend = (IMutablePoint) subject;
        bend.X = location.X;
        bend.Y = location.Y;
      }

      public bool AreStatesEqual(object state1, object state2)
      {
        return Equals(state1, state2);
      }
    }
  }
}
