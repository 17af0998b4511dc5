/*
 * Flags enum whose only declared value is None, which equals zero.
 */
using System;

namespace zxGs
{
    [Flags]
    public enum ItemOptions
    {
        None = 0x0,
    }
}
