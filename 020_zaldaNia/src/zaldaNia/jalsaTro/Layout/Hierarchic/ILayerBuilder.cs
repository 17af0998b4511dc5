/*
 * Builds an array of kkqhsnat layers from a per-node layer ID map and a maximum layer number.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
  using zaldaNia.jalsaTro.Algorithms;

  public interface ILayerBuilder
  {
    kkqhsnat[] CreateLayers(LayoutGraph g, INodeMap layerID, int maxLayer);
  }
}
