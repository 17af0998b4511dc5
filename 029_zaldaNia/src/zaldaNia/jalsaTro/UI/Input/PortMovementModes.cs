namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Encapsulates kinds of movement.
  /// </summary>
  [System.Flags]
  public enum PortMovementModes
  {
    /// <summary>
    /// No move.
    /// </summary>
    Fixed = 0,

    /// <summary>
    /// Linear movement along the x-axis.
    /// </summary>
    LinearMoveX = 1,

    /// <summary>
    /// Linear movement along the y-axis.
    /// </summary>
    LinearMoveY = 2,

    /// <summary>
    /// Linear movement along both axes.
    /// </summary>
    LinearMove = LinearMoveX | LinearMoveY,

    /// <summary>
    /// Non-linear movement along the x-axis.
    /// </summary>
    NonLinearMoveX = 1 << 2,

    /// <summary>
    /// Non-linear movement along the y-axis.
    /// </summary>
    NonLinearMoveY = 1 << 3,

    /// <summary>
    /// Non-linear movement along both axes.
    /// </summary>
    NonLinearMove = NonLinearMoveX | NonLinearMoveY,

    /// <summary>
    /// Any movement along the x-axis.
    /// </summary>
    MovementX = LinearMoveX | NonLinearMoveX,

    /// <summary>
    /// Any movement along the y-axis.
    /// </summary>
    MovementY = LinearMoveY | NonLinearMoveY,
  }
}
