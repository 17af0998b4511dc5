/*
 * Translates an id into the separate keys used for nodes, items, node data, groups and
 * collections.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  public interface IIncrementalIdMapper
  {
    object GetNodeKey(object forNodeId);

    object GetItemKey(object forItemId);

    object GetNodeDataKey(object forNodeId);

    object GetNodeGroupKey(object forNodeId);

    object GetNodeCollectionKey(object forNodeId);
  }
}
