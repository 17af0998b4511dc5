using System;

using zaldaNia.Canvas.Geometry;

namespace zaldaNia.Canvas.Input {
  /// <summary>
  /// Specifies the type of a handle.
  /// </summary>
  [Flags]
  public enum HandleTypes {
    /// <summary>
    /// The handle is invisible.
    /// </summary>
    Invisible = 0,

    /// <summary>
    /// The handle has no type.
    /// </summary>
    Default = 1,

    /// <summary>
    /// The handle is used for resizing the associated item.
    /// </summary>
    /// <remarks>
    /// Should not be combined with other types.
    /// </remarks>
    Resize = 2,

    /// <summary>
    /// The handle is used for rotating the associated item.
    /// </summary>
    /// <remarks>
    /// Should not be combined with other types.
    /// </remarks>
    Rotate = 4,

    /// <summary>
    /// The handle is used for moving the associated item.
    /// </summary>
    /// <remarks>
    /// Should not be combined with other types.
    /// </remarks>
    Move = 8,

    /// <summary>
    /// The handle is used for shearing the associated item.
    /// </summary>
    /// <remarks>
    /// Should not be combined with other types.
    /// </remarks>
    Shear = 16,

    /// <summary>
    /// The handle is used for warping the associated item.
    /// </summary>
    /// <remarks>
    /// Should not be combined with other types.
    /// </remarks>
    Warp = 32,

    /// <summary>
    /// Mask for extracting the type value.
    /// </summary>
    TypeMask = 0xFF, // 0000000011111111

    /// <summary>
    /// The first variant will be used for rendering the handle.
    /// </summary>
    /// <remarks>
    /// Should not be combined with other variant flags.
    /// </remarks>
    Variant1 = 0,

    /// <summary>
    /// The second variant will be used for rendering the handle.
    /// </summary>
    /// <remarks>
    /// Should not be combined with other variant flags.
    /// </remarks>
    Variant2 = 256,

    /// <summary>
    /// The third variant will be used for rendering the handle.
    /// </summary>
    /// <remarks>
    /// Should not be combined with other variant flags.
    /// </remarks>
    Variant3 = 512,

    /// <summary>
    /// The fourth variant will be used for rendering the handle.
    /// </summary>
    /// <remarks>
    /// Should not be combined with other variant flags.
    /// </remarks>
    Variant4 = 768,

    /// <summary>
    /// Mask for extracting the variant value.
    /// </summary>
    VariantMask = 768, // 0000001100000000

    /// <summary>
    /// The handle is located at the northern edge.
    /// </summary>
    /// <remarks>
    /// Should not be combined with other offset flags.
    /// </remarks>
    OffsetNorth = 4096, // 0001000000000000

    /// <summary>
    /// The handle is located at the eastern edge.
    /// </summary>
    /// <remarks>
    /// Should not be combined with other offset flags.
    /// </remarks>
    OffsetEast = 8192, // 0010000000000000

    /// <summary>
    /// The handle is located at the southern edge.
    /// </summary>
    /// <remarks>
    /// Should not be combined with other offset flags.
    /// </remarks>
    OffsetSouth = 16384, // 0100000000000000

    /// <summary>
    /// The handle is located at the western edge.
    /// </summary>
    /// <remarks>
    /// Should not be combined with other offset flags.
    /// </remarks>
    OffsetWest = 32768, // 1000000000000000

    /// <summary>
    /// Mask for extracting the handle position value.
    /// </summary>
    OffsetMask = 61440 // 1111000000000000
  }
}
