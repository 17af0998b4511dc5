/*
 * Packs a handle's kind, variant and offset direction into separate bit fields of one flags value.
 */
namespace zaldaNia.Canvas.Input
{
    using System;

    [Flags]
    public enum HandleTypes
    {
        Invisible = 0,
        Default = 1,
        Resize = 2,
        Rotate = 4,
        Move = 8,
        Shear = 0x10,
        Warp = 0x20,
        TypeMask = 0xff,
        /// <summary>
        /// Variants share bits 8 and 9, so mask with VariantMask before comparing; Variant1 is both
        /// bits clear. Example: Resize | Variant2 | OffsetNorth is 0x1102.
        /// </summary>
        Variant1 = 0,
        Variant2 = 0x100,
        Variant3 = 0x200,
        Variant4 = 0x300,
        VariantMask = 0x300,
        OffsetNorth = 0x1000,
        OffsetEast = 0x2000,
        OffsetSouth = 0x4000,
        OffsetWest = 0x8000,
        OffsetMask = 0xf000,
    }
}
