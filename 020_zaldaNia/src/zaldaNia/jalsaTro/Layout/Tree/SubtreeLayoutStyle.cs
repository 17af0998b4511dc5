namespace zaldaNia.jalsaTro.Layout.Tree{public enum SubtreeLayoutStyle:sbyte{Compact,Symmetric}}
