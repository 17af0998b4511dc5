/*
 * Fills layer lists for a graph, using a layerID reader per data holder. The spacing values and
 * the dummy map are write-only inputs set on the implementer before layering.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
  using zaldaNia.jalsaTro.Algorithms;

  public interface IHierarchicLayerer
  {
    void AssignLayers(LayoutGraph g, kkqhsnat[] layerLists, IDataHolderReader layerID);

    INodeMap DummyMap { set; }

    double MinimalNodeDistance { set; }

    double MinimalEdgeDistance { set; }

    double MinimalMultiEdgeDistance { set; }

    double MinimalLayerDistance { set; }
  }
}
