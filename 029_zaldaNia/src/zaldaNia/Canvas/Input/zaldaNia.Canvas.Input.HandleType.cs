/*
 * Flags packing a handle type in the low byte, a variant in bits 8 and 9, and offset directions in
 * bits 12 to 15.
 */
namespace zaldaNia.Canvas.Input {
  [System.Flags]
  public enum HandleType {
    Invisible = 0,
    Default = 1,
    Resize = 2,
    Rotate = 4,
    Move = 8,
    Shear = 16,
    Warp = 32,
    TypeMask = 255,
    /// <summary>
    /// Variant1 is zero, so test variants with (value &amp; VariantMask) rather than HasFlag.
    /// </summary>
    Variant1 = 0,
    Variant2 = 256,
    Variant3 = 512,
    Variant4 = 768,
    VariantMask = 768,
    OffsetNorth = 4096,
    OffsetEast = 8192,
    OffsetSouth = 16384,
    OffsetWest = 32768,
    OffsetMask = 61440,
  }
}
