/*
 * Same shape as IIdentified, one read-only object Id, but declared separately, so neither
 * interface implements the other.
 */
using System;namespace zaldaNia.jalsaTro.Layout.Multipage {
    public interface IIdentifiedReference{ Object Id { get; } }
}
