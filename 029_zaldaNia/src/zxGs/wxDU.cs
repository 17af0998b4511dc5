#nullable enable

using System.Windows;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;

namespace zxGs
{
  /// <summary>
  /// Saves, compares and restores the location of a bend.
  /// </summary>
  internal class wxDU : DxD7
  {
    public object L04x(object context) {
      // return a clone
      return new PxrR(((WxLX)context).Location);
    }

    public void y043(object context, object newValue) {
      WxLX node = (WxLX)context;
      jxy3 location = (jxy3)newValue;
      // The location is restored only when the bend provides a jxOa; otherwise nothing changes.
      jxOa? layoutContext = PxaH.TxaJ<jxOa>(node);
      if (layoutContext != null) {
        layoutContext.X = location.X;
        layoutContext.Y = location.Y;
      }
    }

    /// <summary>
    /// Uses exact coordinate equality, with no tolerance; true means both values are the same
    /// location.
    /// </summary>
    public bool M04V(object c1, object c2) {
      jxy3 location = (jxy3)c1;
      jxy3 newLocation = (jxy3)c2;

      // no need to update, if location hasn't actually changed
      return location.X == newLocation.X && location.Y == newLocation.Y;
    }

    internal static readonly DxD7 nxDN = new wxDU();
  }
}
