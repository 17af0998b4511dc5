using System;
using System.Windows.Input;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// Defines a set of constants that give information about the type of a <see cref="IHandle"/>.
  /// </summary>
  [Flags]
  public enum HandleType {
    /// <summary>
    /// No visible handle.
    /// </summary>
    Invisible = 0x0,
    /// <summary>
    /// The default handle type.
    /// </summary>
    Default = 0x1,
    /// <summary>
    /// A resize handle.
    /// </summary>
    Resize = 0x2,
    /// <summary>
    /// A rotate handle.
    /// </summary>
    Rotate = 0x4,
    /// <summary>
    /// A move handle.
    /// </summary>
    Move = 0x8,
    /// <summary>
    /// A shear handle.
    /// </summary>
    Shear = 0x10,
    /// <summary>
    /// A warp handle.
    /// </summary>
    Warp = 0x20,

    /// <summary>
    /// The mask for the handle type bits.
    /// </summary>
    TypeMask = 0xFF,

    /// <summary>
    /// A specific variant of a handle.
    /// </summary>
    Variant1 = 0x000,
    /// <summary>
    /// A specific variant of a handle.
    /// </summary>
    Variant2 = 0x100,
    /// <summary>
    /// A specific variant of a handle.
    /// </summary>
    Variant3 = 0x200,
    /// <summary>
    /// A specific variant of a handle.
    /// </summary>
    Variant4 = 0x300,

    /// <summary>
    /// The mask for the variant bits.
    /// </summary>
    VariantMask = 0x300,

    /// <summary>
    /// Geometric bit: offset to the north.
    /// </summary>
    OffsetNorth = 0x1000,

    /// <summary>
    /// Geometric bit: offset to the east.
    /// </summary>
    OffsetEast = 0x2000,

    /// <summary>
    /// Geometric bit: offset to the south.
    /// </summary>
    OffsetSouth = 0x4000,

    /// <summary>
    /// Geometric bit: offset to the west.
    /// </summary>
    OffsetWest = 0x8000,


    /// <summary>
    /// The mask for the geometry bits.
    /// </summary>
    OffsetMask = 0xF000
  }

  /// <summary>
  /// Describes a draggable handle that has a type and a cursor.
  /// </summary>
  public interface IHandle : IDragGesture {
    /// <summary>
    /// Gets the type of this handle.
    /// </summary>
    /// <value>The type.</value>
    HandleType Type { get; }

    /// <summary>
    /// Gets the cursor associated to this handle.
    /// </summary>
    /// <value>The cursor.</value>
    [NotNull]
    Cursor Cursor { get; }
  }
}
