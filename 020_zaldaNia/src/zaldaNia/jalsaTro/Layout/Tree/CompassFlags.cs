/*
 * Each direction is its own bit, so values combine with |; for example, North|South gives 5.
 */
namespace zaldaNia.jalsaTro.Layout.Tree {
    public enum CompassFlags:sbyte{North=0x1,East=0x2,South=0x4,West=0x8}
}
