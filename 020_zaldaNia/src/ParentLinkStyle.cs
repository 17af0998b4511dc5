using System;namespace zaldaNia.jalsaTro.Layout.Tree{public enum ParentLinkStyle:int{Plain,Orthogonal}}
