using System;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// The validity of a connection.
  /// </summary>
  public enum ConnectionValidity
  {
    /// <summary>
    /// The connection is valid.
    /// </summary>
    Valid,

    /// <summary>
    /// The connection is invalid.
    /// </summary>
    Invalid,

    /// <summary>
    /// The validity is decided dynamically.
    /// </summary>
    Dynamic
  }

  /// <summary>
  /// The sides to which something is aligned.
  /// </summary>
  [Flags]
  public enum AlignmentSides
  {
    /// <summary>
    /// No side.
    /// </summary>
    None = 0,

    /// <summary>
    /// The top side.
    /// </summary>
    Top = 1,

    /// <summary>
    /// The bottom side.
    /// </summary>
    Bottom = 2,

    /// <summary>
    /// The left side.
    /// </summary>
    Left = 4,

    /// <summary>
    /// The right side.
    /// </summary>
    Right = 8,

    /// <summary>
    /// The center.
    /// </summary>
    Center = 16,

    /// <summary>
    /// Left, right and center.
    /// </summary>
    Vertical = Left | Right | Center,

    /// <summary>
    /// Top, bottom and center.
    /// </summary>
    Horizontal = Top | Bottom | Center,

    /// <summary>
    /// All sides and the center.
    /// </summary>
    All = Top | Bottom | Left | Right | Center
  }

  /// <summary>
  /// A direction of the compass.
  /// </summary>
  public enum CompassDirection
  {
    /// <summary>
    /// North.
    /// </summary>
    North,

    /// <summary>
    /// East.
    /// </summary>
    East,

    /// <summary>
    /// South.
    /// </summary>
    South,

    /// <summary>
    /// West.
    /// </summary>
    West
  }

  /// <summary>
  /// What happens when a stripe is dropped.
  /// </summary>
  public enum StripeDropAction
  {
    /// <summary>
    /// The stripe is added as a child.
    /// </summary>
    AddChild,

    /// <summary>
    /// The stripe is inserted before.
    /// </summary>
    InsertBefore,

    /// <summary>
    /// The stripe is inserted after.
    /// </summary>
    InsertAfter,

    /// <summary>
    /// The drop is invalid.
    /// </summary>
    Invalid
  }

  /// <summary>
  /// The orientation of a layout.
  /// </summary>
  public enum LayoutOrientation
  {
    /// <summary>
    /// Horizontal.
    /// </summary>
    Horizontal,

    /// <summary>
    /// Vertical.
    /// </summary>
    Vertical
  }

  /// <summary>
  /// The orientation of a segment.
  /// </summary>
  public enum SegmentOrientation
  {
    /// <summary>
    /// Horizontal.
    /// </summary>
    Horizontal = 1,

    /// <summary>
    /// Vertical.
    /// </summary>
    Vertical = 2,

    /// <summary>
    /// Neither horizontal nor vertical.
    /// </summary>
    NonOrthogonal = 3
  }

  /// <summary>
  /// When things are united.
  /// </summary>
  public enum UnionPolicy
  {
    /// <summary>
    /// Never.
    /// </summary>
    Never,

    /// <summary>
    /// By union.
    /// </summary>
    Union,

    /// <summary>
    /// Always.
    /// </summary>
    Always
  }

  /// <summary>
  /// A direction of navigation.
  /// </summary>
  public enum NavigationDirection
  {
    /// <summary>
    /// No direction.
    /// </summary>
    None,

    /// <summary>
    /// Left.
    /// </summary>
    Left,

    /// <summary>
    /// Right.
    /// </summary>
    Right,

    /// <summary>
    /// Up.
    /// </summary>
    Up,

    /// <summary>
    /// Down.
    /// </summary>
    Down,

    /// <summary>
    /// To the parent.
    /// </summary>
    Parent,

    /// <summary>
    /// To a child.
    /// </summary>
    Child
  }

  /// <summary>
  /// How something may be moved.
  /// </summary>
  [Flags]
  public enum MovementConstraints
  {
    /// <summary>
    /// Not at all.
    /// </summary>
    Fixed = 0,

    /// <summary>
    /// Linearly along x.
    /// </summary>
    LinearMoveX = 1,

    /// <summary>
    /// Linearly along y.
    /// </summary>
    LinearMoveY = 2,

    /// <summary>
    /// Linearly along x and y.
    /// </summary>
    LinearMove = LinearMoveX | LinearMoveY,

    /// <summary>
    /// Not linearly along x.
    /// </summary>
    NonLinearMoveX = 4,

    /// <summary>
    /// Not linearly along y.
    /// </summary>
    NonLinearMoveY = 8,

    /// <summary>
    /// Not linearly along x and y.
    /// </summary>
    NonLinearMove = NonLinearMoveX | NonLinearMoveY,

    /// <summary>
    /// Any movement along x.
    /// </summary>
    MovementX = LinearMoveX | NonLinearMoveX,

    /// <summary>
    /// Any movement along y.
    /// </summary>
    MovementY = LinearMoveY | NonLinearMoveY
  }
}
