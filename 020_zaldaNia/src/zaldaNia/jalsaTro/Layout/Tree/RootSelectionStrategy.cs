namespace zaldaNia.jalsaTro.Layout.Tree{public enum RootSelectionStrategy:sbyte{DirectedRoot,CenterRoot,WeightedCenterRoot}}
