/*
 * Exposes a single read-only Id typed as object, so any key type can serve as identifier.
 */
using System;namespace zaldaNia.jalsaTro.Layout.Multipage {
    public interface IIdentified{ Object Id { get; } }
}
