using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// What every node's lookup shares: the accessor of a node's state (its layout), through which the
  /// undo engine's mementos record and restore where a node was and how large.
  /// </summary>
  internal static class LookupResults
  {
    internal static readonly IStateAccessor StateAccessor = new NodeStateAccessor();

    private sealed class NodeStateAccessor : IStateAccessor
    {
      public object GetState(object subject)
      {
        IRectangle layout = ((INode) subject).Layout;
        return new RectD(layout.X, layout.Y, layout.Width, layout.Height);
      }

      public void SetState(object subject, object state)
      {
        var layout = (RectD) state;
        ((IRectangleSetter) ((INode) subject).Layout).SetBounds(layout.X, layout.Y, layout.Width, layout.Height);
      }

      public bool AreStatesEqual(object state1, object state2)
      {
        return Equals(state1, state2);
      }
    }
  }
}
