/*
 * Collects item filters and data maps under layout data keys and hands them to a layout graph
 * adapter when ApplyLayout runs. Each Create* method goes through AddCollection or AddMapping.
 * These create an empty ItemFilter or DataMap when none is passed, record a deferred action that
 * registers it under the key, and return it so the caller can fill it afterwards. ApplyLayout
 * first runs the recorded actions in call order, then passes the same arguments to the nested
 * bindings added through Add. The action holds the same instance that was returned, so entries
 * added to it before ApplyLayout are seen at layout time.
 */
using System;
using System.Collections.Generic;
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
	public class BindingSet : LayoutBindingBase
	{
		/// <summary>
		/// Generic form of the typed Create*Collection methods below; the key is an untyped object
		/// and is passed as is to ApplyObjectMapping when the layout runs.
		/// </summary>
		[NotNull]
		public ItemFilter<TItem> CreateCollection<TItem>([NotNull] object key, [Nullable] ItemFilter<TItem> itemCollection) where TItem : class, GraphElement
		{
			return this.AddCollection<TItem>(key, itemCollection);
		}

		/// <summary>
		/// The typed variants pair each element type with one key type: INode with TypedKey, ILabel
		/// with ItemDpKey, GraphElement with CollectionDataKey and IEdge with TypedKey2.
		/// </summary>
		[NotNull]
		public ItemFilter<INode> CreateNodeCollection([NotNull] TypedKey<bool> dpKey, [Nullable] ItemFilter<INode> itemCollection = null)
		{
			return this.AddCollection<INode>(dpKey, itemCollection);
		}

		[NotNull]
		public ItemFilter<ILabel> CreateItemCollection([NotNull] ItemDpKey<bool> dpKey, [Nullable] ItemFilter<ILabel> itemCollection = null)
		{
			return this.AddCollection<ILabel>(dpKey, itemCollection);
		}

		[NotNull]
		public ItemFilter<GraphElement> CreateGroupCollection([NotNull] CollectionDataKey<bool> dpKey, [Nullable] ItemFilter<GraphElement> itemCollection = null)
		{
			return this.AddCollection<GraphElement>(dpKey, itemCollection);
		}

		[NotNull]
		public ItemFilter<IEdge> CreateLabelCollection([NotNull] TypedKey2<bool> dpKey, [Nullable] ItemFilter<IEdge> itemCollection = null)
		{
			return this.AddCollection<IEdge>(dpKey, itemCollection);
		}

		/// <summary>
		/// The mapping variants follow the same pairing of element type and key type as the
		/// collection methods above.
		/// </summary>
		[NotNull]
		public DataMap<INode, TValue> CreateNodeMapping<TValue>([NotNull] TypedKey<TValue> dpKey, [Nullable] DataMap<INode, TValue> itemMapping = null)
		{
			return this.AddMapping<INode, TValue>(dpKey, itemMapping);
		}

		[NotNull]
		public DataMap<IEdge, TValue> CreateLabelMapping<TValue>([NotNull] TypedKey2<TValue> dpKey, [Nullable] DataMap<IEdge, TValue> itemMapping = null)
		{
			return this.AddMapping<IEdge, TValue>(dpKey, itemMapping);
		}

		[NotNull]
		public DataMap<ILabel, TValue> CreateItemMapping<TValue>([NotNull] ItemDpKey<TValue> dpKey, [Nullable] DataMap<ILabel, TValue> itemMapping = null)
		{
			return this.AddMapping<ILabel, TValue>(dpKey, itemMapping);
		}

		[NotNull]
		public DataMap<GraphElement, TValue> CreateGroupMapping<TValue>([NotNull] CollectionDataKey<TValue> dpKey, [Nullable] DataMap<GraphElement, TValue> itemMapping = null)
		{
			return this.AddMapping<GraphElement, TValue>(dpKey, itemMapping);
		}

		[NotNull]
		public DataMap<TItem, TValue> CreateMapping<TItem, TValue>([NotNull] object dpKey, [Nullable] DataMap<TItem, TValue> itemMapping = null) where TItem : class, GraphElement
		{
			return this.AddMapping<TItem, TValue>(dpKey, itemMapping);
		}

		/// <summary>
		/// Recorded actions run first, then the nested bindings. Calling this twice applies every
		/// registration again.
		/// </summary>
		internal override void ApplyLayout(LayoutGraphAdapter adapter, ArchiveScope scope, GraphLayoutData data)
		{
			foreach (Action<LayoutGraphAdapter, ArchiveScope, GraphLayoutData> action in this.bindingActions)
			{
				action(adapter, scope, data);
			}
			this.bindings.ApplyLayout(adapter, scope, data);
		}

		/// <summary>
		/// Bindings are appended in argument order. The data array must not be null, because
		/// data.Length is read before anything else.
		/// </summary>
		public void Add([NotNull] params LayoutBindingBase[] data)
		{
			for (int i = 0; i < data.Length; i++)
			{
				this.bindings.Items.Add(data[i]);
			}
		}

		[NotNull]
		private ItemFilter<TItem> AddCollection<TItem>([NotNull] object key, [Nullable] ItemFilter<TItem> collection) where TItem : class, GraphElement
		{
			// With a null argument a new empty filter is made. The same instance is captured by
			// the action and returned, so later changes by the caller reach the adapter.
			ItemFilter<TItem> itemCollection = collection;
			if (itemCollection == null)
			{
				itemCollection = (collection = new ItemFilter<TItem>());
			}
			// Deferred: nothing is written to the adapter until ApplyLayout invokes this action.
			this.bindingActions.Add(delegate(LayoutGraphAdapter adapter, ArchiveScope scope, GraphLayoutData data)
			{
				LayoutBindingBase.ApplyObjectMapping<TItem>(adapter, key, itemCollection);
			});
			return itemCollection;
		}

		[NotNull]
		private DataMap<TItem, TValue> AddMapping<TItem, TValue>([NotNull] object key, [Nullable] DataMap<TItem, TValue> mapping) where TItem : class, GraphElement
		{
			// Same pattern as AddCollection, but for value maps, which go through ApplyNodeMapping
			// instead of ApplyObjectMapping.
			DataMap<TItem, TValue> itemMapping = mapping;
			if (itemMapping == null)
			{
				itemMapping = (mapping = new DataMap<TItem, TValue>());
			}
			this.bindingActions.Add(delegate(LayoutGraphAdapter adapter, ArchiveScope scope, GraphLayoutData data)
			{
				LayoutBindingBase.ApplyNodeMapping<TItem, TValue>(adapter, key, itemMapping);
			});
			return itemMapping;
		}

		/// <summary>
		/// Registrations in call order; nothing here removes entries, so the list only grows.
		/// </summary>
		private readonly List<Action<LayoutGraphAdapter, ArchiveScope, GraphLayoutData>> bindingActions = new List<Action<LayoutGraphAdapter, ArchiveScope, GraphLayoutData>>();

		/// <summary>
		/// Starts empty and is filled by Add; it is applied after all bindingActions.
		/// </summary>
		private readonly CompositeLayoutBinding bindings = new CompositeLayoutBinding(Array.Empty<LayoutBindingBase>());
	}
}
