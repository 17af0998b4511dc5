using System;using zaldaNia.jalsaTro.Algorithms;namespace zaldaNia.jalsaTro.Layout.Multipage{public interface IResultHandler{void WriteResult(LayoutResult result);}}
