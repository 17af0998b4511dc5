namespace zaldaNia.jalsaTro.Layout.Tree{public enum PortPlacement:sbyte{LeadingOffset=0,Leading=0x1,Center=0x2,Median=0x3,Trailing=0x4,TrailingOffset=0x5,TrailingOnBus=0x6,LeadingOnBus=0x7}}
