/*
 * Option enums and pluggable strategy contracts for hierarchic layout. They cover crossing
 * reduction, splitting nodes into per-layer lists from a layer-ID map, and applying those lists
 * together with spacing values. A phase controller can capture its state in a memento and run a
 * phase with or without that memento.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
  public enum LayerCompaction : sbyte
  {
    Compact = 0,
    Topmost = 1
  }

  public interface ICrossingMinimizer
  {
    int ReduceCrossings(LayoutGraph g, INodeMap layer, EdgeMarker reversedEdges);
  }

  public enum EdgeRouting : sbyte
  {
    Polyline = 0,
    Orthogonal = 1
  }

  public enum PlacementMode : sbyte
  {
    Incremental = 0,
    FromScratch = 1
  }

  public enum LayoutPhase : sbyte
  {
    Layering = 1,
    Sequencing = 2
  }

  public enum RerankingMode : sbyte
  {
    NoReranking = 0,
    DownShift = 1,
    TightTree = 2
  }

  public interface ILayerPartitioner
  {
    NodeList[] PartitionLayers(LayoutGraph g, INodeMap layerID, int maxLayer);
  }

  public interface IPhaseController
  {
    object CreateMemento();
    object Memento { get; set; }
    void RunPhase(LayoutPhase phase, bool useMemento);
    bool IsPhaseActive(LayoutPhase phase);
  }

  public enum CrossingHeuristic : sbyte
  {
    Barycenter = 0,
    Median = 1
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
    /// Unknown is -1, outside the 0 to 6 range of the named strategies.
    /// </summary>
    Unknown = -1
  }

  public interface ILayerPlacementSettings
  {
    void ApplyLayers(LayoutGraph g, NodeList[] layerLists, IDataProvider layerID);
    /// <summary>
    /// This member and the four distance members are write-only, so their values cannot be read
    /// back through this interface.
    /// </summary>
    INodeMap DummyMap { set; }
    double MinimalNodeDistance { set; }
    double MinimalEdgeDistance { set; }
    double MinimalMultiEdgeDistance { set; }
    double MinimalLayerDistance { set; }
  }

  public enum RankingAlgorithm : sbyte
  {
    Pendulum = 0,
    LinearSegments = 1,
    Polyline = 2,
    Tree = 3,
    Simplex = 4,
    MedianSimplex = 5
  }

  public enum PortAlignment : sbyte
  {
    /// <summary>
    /// Each value is 2 plus one of 16, 32 or 64: 18, 66 and 34. RowInsertion reuses these three
    /// numbers for its right-aligned members.
    /// </summary>
    Top = 18,
    Center = 66,
    Bottom = 34
  }
}
