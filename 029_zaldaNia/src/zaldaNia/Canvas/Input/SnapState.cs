/*
 * Flags recording which axes were snapped; SnappedXY equals SnappedX | SnappedY.
 */
namespace zaldaNia.Canvas.Input
{
    using System;

    [Flags]
    public enum SnapState
    {
        SnappedX = 1,
        SnappedY = 2,
        SnappedXY = 3,
        NotSnapped = 0
    }
}
