/*
 * Declares the hierarchic layout options and the phase contracts. A layer assigner fills an
 * INodeMap of layers and records reversed edges, and a partitioner turns a layer-id map into
 * per-layer node lists. A configurator then applies those lists and distance settings to the
 * graph.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
    using zaldaNia.jalsaTro.Algorithms;

    public enum RerankingMode : sbyte
    {
        NoReranking = 0,
        DownShift = 1,
        TightTree = 2,
    }

    public enum SweepHeuristic : sbyte
    {
        Barycenter = 0,
        Median = 1,
    }

    public enum PortAlignment : sbyte
    {
        Top = 18,
        Center = 66,
        Bottom = 34,
    }

    public enum LayeringStrategy : sbyte
    {
        HierarchicalTopmost = 0,
        HierarchicalOptimal = 1,
        HierarchicalTightTree = 2,
        HierarchicalDownshift = 3,
        Bfs = 4,
        FromSketch = 5,
        UserDefined = 6,
        /// <summary>
        /// Unknown is -1, outside the range 0 to 6 used by the real strategies.
        /// </summary>
        Unknown = -1,
    }

    /// <summary>
    /// A phase hands out a memento object and accepts one back through Memento; Initialize receives
    /// the LayoutPhase and a useMemento flag, and ShouldRun is asked for each phase.
    /// </summary>
    public interface IHierarchicPhase
    {
        object CreateMemento();
        object Memento { get; set; }
        void Initialize(LayoutPhase phase, bool useMemento);
        bool ShouldRun(LayoutPhase phase);
    }

    public enum PlacementMode : sbyte
    {
        Compact = 0,
        Topmost = 1,
    }

    public enum LayoutMode : sbyte
    {
        Incremental = 0,
        FromScratch = 1,
    }

    public enum EdgeRouting : sbyte
    {
        Polyline = 0,
        Orthogonal = 1,
    }

    public interface ILayerAssigner
    {
        int AssignLayers(LayoutGraph g, INodeMap layer, EdgeList reversedEdges);
    }

    public enum RankingStrategy : sbyte
    {
        Pendulum = 0,
        LinearSegments = 1,
        Polyline = 2,
        Tree = 3,
        Simplex = 4,
        MedianSimplex = 5,
    }

    public interface IHierarchicConfigurator
    {
        void ApplyLayers(LayoutGraph g, NodeList[] layerLists, IDataAccessor layerID);
        /// <summary>
        /// These members are write-only, so callers push in the dummy map and distances but cannot
        /// read them back through this interface.
        /// </summary>
        INodeMap DummyMap { set; }
        double MinimalNodeDistance { set; }
        double MinimalEdgeDistance { set; }
        double MinimalMultiEdgeDistance { set; }
        double MinimalLayerDistance { set; }
    }

    public interface ILayerPartitioner
    {
        NodeList[] PartitionLayers(LayoutGraph g, INodeMap layerID, int maxLayer);
    }

    public enum LayoutPhase : sbyte
    {
        Layering = 1,
        Sequencing = 2,
    }
}
