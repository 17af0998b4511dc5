/*
 * Reads a location from a YxZ2 via m0yL and writes one by copying X and Y onto a jxOa looked up
 * from the owner; N3Rh holds one shared instance.
 */
namespace zxGs
{
  /// <summary>
  /// A model item location provider that accesses a point property.
  /// </summary>
  internal class o3RF : DxD7
  {
    /// <inheritdoc/>
    public object L04x(object item)
    {
      YxZ2 owner = (YxZ2) item;
      return owner.m0yL;
    }

    /// <inheritdoc/>
    public void y043(object item, object value)
    {
      YxZ2 owner = (YxZ2) item;
      jxy3 location = (jxy3) value;
      jxOa target = PxaH.TxaJ<jxOa>(owner);
      // When the lookup finds no jxOa, the new location is dropped without error.
      if (target != null)
      {
        target.X = location.X;
        target.Y = location.Y;
      }
    }

    /// <inheritdoc/>
    public bool M04V(object first, object second)
    {
      jxy3 firstLocation = (jxy3) first;
      jxy3 secondLocation = (jxy3) second;
      // Coordinates must match exactly; no tolerance is applied.
      return firstLocation.X == secondLocation.X && firstLocation.Y == secondLocation.Y;
    }

    internal static readonly DxD7 N3Rh = new o3RF();
  }
} // namespace
