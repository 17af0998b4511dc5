/*
 * Declares the options and extension points of hierarchic layout. Enums cover edge style, label
 * alignment, reranking, layering phases, layer assignment, weighting, sequencing, strategy and
 * mode. Interfaces cover a configurator that receives layer lists and distances, a sequencer that
 * turns layer ids into per-layer node lists, a crossing counter, and a phase that exposes a
 * memento. Several enums use explicit values that differ from declaration order, so stored or
 * compared values must go through the named members.
 */
using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic {
    public enum HierarchicEdgeStyle : sbyte {
        Polyline = 0,
        Orthogonal
    }

    public enum VerticalLabelAlignment : sbyte {
        Center = 66,
        Top = 18,
        Bottom = 34
    }

    public interface IHierarchicConfigurator {
        void ApplyLayers(IGraph g, NodeList[] layerLists, IDataProvider layerID);

        INodeMap DummyMap {
            set;
        }

        double MinimalNodeDistance {
            set;
        }

        double MinimalEdgeDistance {
            set;
        }

        double MinimalMultiEdgeDistance {
            set;
        }

        double MinimalLayerDistance {
            set;
        }
    }

    public enum RerankingMode : sbyte {
        NoReranking = 0,
        DownShift = 1,
        TightTree = 2
    }

    public enum LayeringPhase : sbyte {
        Layering = 1,
        Sequencing = 2
    }

    /// <summary>
    /// Pendulum, LinearSegments and Polyline take 0 to 2 although they are declared last, while the
    /// first three declared members take 3 to 5.
    /// </summary>
    public enum LayerAssignmentMethod : sbyte {
        Tree = 3,
        Simplex = 4,
        MedianSimplex = 5,
        Pendulum = 0,
        LinearSegments = 1,
        Polyline = 2
    }

    public enum WeightHeuristic : sbyte {
        Barycenter = 0,
        Median = 1
    }

    public interface ILayerSequencer {
        NodeList[] CreateLayers(IGraph g, INodeMap layerID, int maxLayer);
    }

    public enum SequencingPlacement : sbyte {
        Compact = 0,
        Topmost = 1
    }

    public interface IEdgeReversalCounter {
        int CountCrossings(IGraph g, INodeMap layer, EdgeSet reversedEdges);
    }

    public interface ISnapshotPhase {
        object CreateMemento();

        object Memento {
            get;
            set;
        }

        void ExecutePhase(LayeringPhase phase, bool useMemento);

        bool SupportsPhase(LayeringPhase phase);
    }

    /// <summary>
    /// Unknown is -1, below the 0 to 6 range of the other members, so the default value 0 is
    /// HierarchicalTopmost, not Unknown.
    /// </summary>
    public enum LayoutStrategy : sbyte {
        Unknown = -1,
        HierarchicalTopmost = 0,
        HierarchicalOptimal = 1,
        HierarchicalTightTree = 2,
        HierarchicalDownshift = 3,
        Bfs = 4,
        FromSketch = 5,
        UserDefined = 6
    }

    public enum LayoutMode : sbyte {
        Incremental = 0,
        FromScratch = 1
    }
}
