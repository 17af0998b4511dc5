using System;namespace zaldaNia.jalsaTro.Layout.Transformer{public enum TransformKind:int{MirrorXaxis,MirrorYaxis,Rotate,Scale,Translate}}
