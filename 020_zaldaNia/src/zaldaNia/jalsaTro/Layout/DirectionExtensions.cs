namespace zaldaNia.jalsaTro.Layout
{
  /// <summary>
  /// The turns of a <see cref="Direction"/> that the polyline router reads as its properties.
  /// </summary>
  public static class DirectionExtensions
  {
    extension( Direction direction )
    {
      /// <summary>
      /// The direction after a clockwise quarter turn: up, right, down, left in turn.
      /// </summary>
      public Direction TurnCW
      {
        get
        {
          switch (direction)
          {
            case Direction.Up: return Direction.Right;
            case Direction.Right: return Direction.Down;
            case Direction.Down: return Direction.Left;
            case Direction.Left: return Direction.Up;
            default: return Direction.None;
          }
        }
      }

      public Direction TurnCCW
      {
        get { return direction == Direction.None ? Direction.None : direction.TurnCW.TurnCW.TurnCW; }
      }

      /// <summary>
      /// The opposite direction.
      /// </summary>
      public Direction Mirror
      {
        get { return direction == Direction.None ? Direction.None : direction.TurnCW.TurnCW; }
      }

      public bool Horizontal
      {
        get { return direction == Direction.Left || direction == Direction.Right; }
      }

      public bool Vertical
      {
        get { return direction == Direction.Up || direction == Direction.Down; }
      }
    }
  }
}
