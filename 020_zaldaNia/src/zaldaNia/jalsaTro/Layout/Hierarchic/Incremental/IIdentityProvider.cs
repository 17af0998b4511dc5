namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IIdentityProvider
	{
		/// <summary>
		/// Each method derives a new id from an existing node or item id for a helper element.
		/// </summary>
		object CreateProxyId(object forNodeId);
		object CreateLabelId(object forItemId);
		object CreateGroupBeginId(object forNodeId);
		object CreateGroupEndId(object forNodeId);
		object CreateGroupLayerDummyId(object forNodeId);
	}
}
