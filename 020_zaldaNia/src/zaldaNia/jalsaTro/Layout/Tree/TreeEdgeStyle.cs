namespace zaldaNia.jalsaTro.Layout.Tree{public enum TreeEdgeStyle:sbyte{Fork=0x1,ForkAtRoot,Straight,PolyLine}}
