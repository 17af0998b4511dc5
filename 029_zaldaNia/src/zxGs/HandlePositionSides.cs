/*
 * Maps a handle position to the rectangle sides it touches and adds those sides as flags to the
 * set passed in.
 */
using System.Windows;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;

namespace zxGs
{
  static class HandlePositionSides
  {
    internal static nxHS AddSides(HandlePositions position, nxHS sides)
    {
      // In the horizontal pass, west positions add Left and east positions add Right, while North
      // and South add nothing.
      switch (position)
      {
        case HandlePositions.NorthWest:
        case HandlePositions.West:
        case HandlePositions.SouthWest:
          sides |= nxHS.Left;
          break;
        case HandlePositions.North:
        case HandlePositions.South:
          break;
        case HandlePositions.NorthEast:
        case HandlePositions.East:
        case HandlePositions.SouthEast:
          sides |= nxHS.Right;
          break;
      }

      // vertical
      switch (position)
      {
        case HandlePositions.NorthWest:
        case HandlePositions.NorthEast:
        case HandlePositions.North:
          sides |= nxHS.Top;
          break;
        case HandlePositions.SouthWest:
        case HandlePositions.SouthEast:
        case HandlePositions.South:
          sides |= nxHS.Bottom;
          break;
        case HandlePositions.West:
        case HandlePositions.East:
          break;
      }
      // Both passes only OR bits in, so flags already set stay set. For example, NorthEast adds
      // Right and then Top.
      return sides;
    }
  }
}
