namespace zaldaNia.Canvas.Input {
  using System;
  using System.Reflection;
  using zaldaNia.Canvas.Geometry.Structs;

  /// <summary>Positions of handles around a box.</summary>
  [Flags]
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public enum HandlePositions {
    /// <summary>
    /// Each position has its own bit, so positions can be combined, for example NorthWest |
    /// SouthEast = 257.
    /// </summary>
    None = 0,
    NorthWest = 1,
    North = 2,
    NorthEast = 4,
    West = 8,
    Center = 16,
    East = 32,
    SouthWest = 64,
    South = 128,
    SouthEast = 256
  }

  /// <summary>A drag gesture whose position can be set directly.</summary>
  public interface IPositionHandle : IDragGesture {
    void SetPosition(PointD location);
  }
}
