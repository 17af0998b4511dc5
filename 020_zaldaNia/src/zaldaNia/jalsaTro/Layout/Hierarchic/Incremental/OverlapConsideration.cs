namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental{public enum OverlapConsideration:sbyte{Never, ConsiderForSelfLoops, ConsiderForDrawing, ConsiderForRouting}}
