/*
 * Single callback receiving a layout graph and a root node to process.
 */
using zaldaNia.jalsaTro.Algorithms;namespace zaldaNia.jalsaTro.Layout.Tree {
    public interface IRootNodeProcessor{ void ProcessRootNode(LayoutGraph graph,Node node); }
}
