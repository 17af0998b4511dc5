/*
 * Three modes numbered 0 to 2, with Layout as the zero default.
 */
namespace zaldaNia.jalsaTro.Layout.Organic {
    public enum NodeLayoutMode:sbyte{Layout,Fixed,Ignore}
}
