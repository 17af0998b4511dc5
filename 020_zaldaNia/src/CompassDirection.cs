using System;namespace zaldaNia.jalsaTro.Layout.Tree{public enum CompassDirection:int{North,East,South,West}}
