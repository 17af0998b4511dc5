/*
 * Turns a node or item id into the lookup key for its layer, item, source, target or group data.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IIncrementalDataProvider
	{
		object GetLayerKey(object forNodeId);

		object GetItemKey(object forItemId);

		object GetSourceKey(object forNodeId);

		object GetTargetKey(object forNodeId);

		object GetGroupKey(object forNodeId);
	}
}
