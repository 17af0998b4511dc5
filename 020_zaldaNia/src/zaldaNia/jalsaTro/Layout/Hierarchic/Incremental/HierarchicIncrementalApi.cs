/*
 * Declares the contracts shared by the steps of incremental hierarchic layout. A layer populator
 * fills an ILayerList from a LayeredGraph and an IHierarchicDataProvider, which answers per-node
 * and per-edge info. Sweepers, placers and orderers take the same graph, layer lists and provider,
 * and an orderer can also take an IDrawingDistanceCalculator for spacing. The enums classify layer
 * nodes, layer items, edges, self-loop handling and reuse, while the identity resolver and
 * ordering memento deal only in object ids.
 */
using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    public interface IIncrementalPlacer {
        void ApplySequence(LayeredGraph graph, IHierarchicDataProvider ldp, ILayerList srcLayers, ILayerList targetLayers);
    }

    /// <summary>
    /// Values 0 to 15 are explicit and contiguous in declaration order, and the sbyte base type
    /// leaves room up to 127.
    /// </summary>
    public enum LayerNodeType : sbyte {
        Normal = 0,
        Bend = 1,
        SideProxy = 2,
        SameLayerSideProxy = 3,
        Label = 4,
        Group = 5,
        SourceGroupNode = 6,
        TargetGroupNode = 7,
        SourceBackloopProxy = 8,
        TargetBackloopProxy = 9,
        SameLayerCenterNode = 10,
        DistanceNode = 11,
        GroupBegin = 12,
        GroupEnd = 13,
        GroupLayerDummy = 14,
        ProxyForEdgeAtGroup = 15
    }

    /// <summary>
    /// FallbackUpperSameLayerEdge is the only settable member; every other property is read-only
    /// through this interface.
    /// </summary>
    public interface ILayerEdgeDescriptor {
        EdgeKind Type {
            get;
        }

        Node AssociatedNode {
            get;
        }

        Edge AssociatedEdge {
            get;
        }

        PortConstraint Spc {
            get;
        }

        /// <summary>
        /// This ICollection has no type argument, so it cannot bind to System.Collections.Generic,
        /// which declares only ICollection&lt;T&gt;, and resolves to another collection type in
        /// scope.
        /// </summary>
        ICollection SourceCandidates {
            get;
        }

        PortConstraint Tpc {
            get;
        }

        ICollection TargetCandidates {
            get;
        }

        object SourceGroup {
            get;
        }

        object TargetGroup {
            get;
        }

        object Group {
            get;
        }

        bool Reversed {
            get;
        }

        bool UpperSameLayerEdge {
            get;
        }

        LayerMembership Layer {
            get;
        }

        bool FallbackUpperSameLayerEdge {
            get;
            set;
        }
    }

    /// <summary>
    /// ILayer.Type reports one of these values, and ILayerList.Insert takes one when it creates a
    /// layer.
    /// </summary>
    public enum LayerItemType : sbyte {
        Normal = 0,
        Label = 1,
        SourceGroupNodes = 2,
        TargetGroupNodes = 3
    }

    public interface IHierarchicDataProvider {
        IGroupCell GetNodeInfo(Node node);

        ILayerEdgeDescriptor GetEdgeInfo(Edge edge);
    }

    public interface IPrioritized {
        int Priority {
            get;
            set;
        }
    }

    /// <summary>
    /// Nodes are added and removed one at a time, and same-layer edges can be added singly or as a
    /// list. Index is read-only, while Row can be reassigned.
    /// </summary>
    public interface ILayer {
        void Add(Node node);

        void AddEdge(Edge edge);

        EdgeList SameLayerEdges {
            get;
        }

        void Remove(Node node);

        void Remove();

        NodeList List {
            get;
        }

        void AddSameLayerEdges(EdgeList list);

        LayerItemType Type {
            get;
        }

        int Index {
            get;
        }

        LayerRow Row {
            get;
            set;
        }
    }

    /// <summary>
    /// Size is a method rather than a property. Insert takes a LayerItemType and a position and
    /// returns the created ILayer, and CreateInstance returns a separate ILayerList.
    /// </summary>
    public interface ILayerList {
        int Size();

        ILayer GetLayer(int i);

        ILayer Insert(LayerItemType type, int position);

        void Remove(int index);

        ILayerList CreateInstance();
    }

    /// <summary>
    /// None is 0 and therefore the default.
    /// </summary>
    public enum ReuseMode : int {
        None = 0,
        Maximal = 1
    }

    public interface IIdentityResolver {
        object GetNodeByNodeId(object forNodeId);

        object GetItemById(object forItemId);

        object GetNodeLayerId(object forNodeId);

        object GetNodeRowId(object forNodeId);

        object GetNodeSideId(object forNodeId);
    }

    /// <summary>
    /// Normal is 0 and therefore the default for an unset kind.
    /// </summary>
    public enum EdgeKind : sbyte {
        Normal = 0,
        SourceGroupNodeConnector = 1,
        TargetGroupNodeConnector = 2,
        GroupNodeInterconnector = 3,
        DirectSameLayerEdge = 4,
        NonDirectSameLayerEdge = 5,
        BorderEdge = 6
    }

    public enum SelfLoopMode : sbyte {
        Never = 0,
        ConsiderForSelfLoops = 1,
        ConsiderForDrawing = 2,
        ConsiderForRouting = 3
    }

    public interface ILayerPopulator {
        void BuildLayers(LayeredGraph graph, ILayerList layers, IHierarchicDataProvider ldp, ILayerItemFactory itemFactory);
    }

    public interface IRankedValue {
        int Value {
            get;
            set;
        }

        bool HasValue();
    }

    /// <summary>
    /// Both methods share BuildLayers' parameter list from ILayerPopulator.
    /// </summary>
    public interface IIncrementalSweeper {
        void PlaceBefore(LayeredGraph graph, ILayerList layers, IHierarchicDataProvider ldp, ILayerItemFactory itemFactory);

        void PlaceAfter(LayeredGraph graph, ILayerList layers, IHierarchicDataProvider ldp, ILayerItemFactory itemFactory);
    }

    /// <summary>
    /// Initialize and Dispose receive the whole layer list, while CalculateDistance receives one
    /// layer and a left and a right node.
    /// </summary>
    public interface IDrawingDistanceCalculator {
        void Initialize(LayeredGraph graph, ILayerList layers, IHierarchicDataProvider ldp);

        double CalculateDistance(LayeredGraph graph, ILayer layer, IHierarchicDataProvider ldp, Node left, Node right);

        void Dispose(LayeredGraph graph, ILayerList layers, IHierarchicDataProvider ldp);
    }

    /// <summary>
    /// The second method adds an IDrawingDistanceCalculator parameter and otherwise matches the
    /// first.
    /// </summary>
    public interface ILayerOrderer {
        void OptimizePlacement(LayeredGraph graph, IHierarchicDataProvider layoutDataProvider, ILayerList layers);

        void OptimizePlacementWithDistances(LayeredGraph graph, IHierarchicDataProvider layoutDataProvider, ILayerList layers, IDrawingDistanceCalculator drawingDistanceCalculator);
    }

    /// <summary>
    /// Insertions are recorded relative to a reference id, and node additions and removals are
    /// recorded by id alone; Memento only reads the recorded state.
    /// </summary>
    public interface IOrderingMemento {
        object Memento {
            get;
        }

        void Dispose();

        void RecordInsertBefore(object referenceId, object beforeId);

        void RecordInsertAfter(object referenceId, object afterId);

        void RecordNodeRemoval(object nodeId);

        void RecordNodeAddition(object nodeId);
    }
}
