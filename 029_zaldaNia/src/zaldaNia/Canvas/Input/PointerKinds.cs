/*
 * Flags choosing mouse, touch, both (Always is Mouse | Touch) or neither.
 */
namespace zaldaNia.Canvas.Input
{
    using System;

    [Flags]
    public enum PointerKinds
    {
        Never = 0,
        Mouse = 0x1,
        Touch = 0x2,
        Always = 0x3,
    }
}
