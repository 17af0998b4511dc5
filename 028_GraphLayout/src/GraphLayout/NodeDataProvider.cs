/*
 * Keeps node locations, node sizes and edge point sequences in maps that are created on first
 * read, and hands each map to the layout graph under its own layout key when a layout is applied.
 * A generic registry stores values in insertion order; each stored value is also an item filter.
 * The registry publishes two lookups on the graph: one gives a matching entry's position, the
 * other gives its value.
 */
using System.Collections.Generic;
using AlgorithmCore;
using GraphCore;

namespace GraphLayout
{
    public class NodeDataProvider : LayoutBindingBase
	{
		private DataMap<zaldaNia.Graph.INode, IPoint> nodeValues;
		private DataMap<zaldaNia.Graph.INode, ISize> nodeStyles;
		private DataMap<IEdge, IEnumerable<IPoint>> groupItems;
		[NotNull]
		public DataMap<zaldaNia.Graph.INode, IPoint> NodeValues
		{
			get
			{
				// The map is created when first read, so this getter never returns null, even
				// after null was assigned.
				return nodeValues ?? (nodeValues = new DataMap<zaldaNia.Graph.INode, IPoint>());
			}
			set
			{
				nodeValues = value;
			}
		}
		[NotNull]
		public DataMap<zaldaNia.Graph.INode, ISize> NodeStyles
		{
			get
			{
				return nodeStyles ?? (nodeStyles = new DataMap<zaldaNia.Graph.INode, ISize>());
			}
			set
			{
				nodeStyles = value;
			}
		}
		[NotNull]
		public DataMap<IEdge, IEnumerable<IPoint>> GroupItems
		{
			get
			{
				return groupItems ?? (groupItems = new DataMap<IEdge, IEnumerable<IPoint>>());
			}
			set
			{
				groupItems = value;
			}
		}
		internal override void ApplyLayout(LayoutGraphAdapter graph, ArchiveScope scope, GraphLayoutData layoutData)
		{
			// These calls pass the backing fields, not the properties, so a map that was never
			// read or assigned goes through as null instead of being created.
			ApplyMappedValues<zaldaNia.Graph.INode, IPoint, LayoutPoint>(graph, LayoutKeys.NodeLocation, nodeValues, GeometryConverter.ToPointData);
			ApplyMappedValues<zaldaNia.Graph.INode, ISize, LayoutSize>(graph, LayoutKeys.NodeSize, nodeStyles, GeometryConverter.ToSizeData);
			ApplyMappedValues<IEdge, IEnumerable<IPoint>, PointDataList>(graph, LayoutKeys.EdgePoints, groupItems, GeometryConverter.ToPointList);
		}
		public NodeDataProvider()
		{
		}
	}

	public class MappingRegistry<TItem, TValue> where TItem : class where TValue : class
	{
		[NotNull]
		public ItemFilter<TItem> Add([GraphCore.Nullable] TValue collectionValue)
		{
			// The entry is returned as ItemFilter<TItem>; the filter it later builds decides which
			// items receive collectionValue.
			MappingEntry entry = new MappingEntry(collectionValue);
			entries.Add(entry);
			return entry;
		}
		public void ClearEntries()
		{
			entries.Clear();
		}
		internal void CollectValues(LayoutGraphAdapter graph, ArchiveScope scope, ValueSink<object> keySink, ValueSink<TValue> valueSink)
		{
			// With no entries, nothing is registered on the graph.
			if (entries.Count > 0)
			{
				int index = 0;
				List<KeyValuePair<object, EdgeBoundMap<TItem, bool>>> keyed = new List<KeyValuePair<object, EdgeBoundMap<TItem, bool>>>();
				List<KeyValuePair<TValue, EdgeBoundMap<TItem, bool>>> valued = new List<KeyValuePair<TValue, EdgeBoundMap<TItem, bool>>>();
				if (keySink != null)
				{
					// The lookups hold the list references, so the pairs added in the loop below
					// are visible through them.
					graph.AddDataProvider<TItem, object>(keySink, new ValueLookup<object>(keyed));
				}
				graph.AddDataProvider<TItem, TValue>(valueSink, new ValueLookup<TValue>(valued));
				foreach (MappingEntry entry in entries)
				{
					// The key is the zero-based entry position; for example, the second entry gets
					// key 1.
					int entryIndex = index++;
					// One filter instance serves both pairs, so the key lookup and the value
					// lookup agree on which entry matches an item.
					EdgeBoundMap<TItem, bool> filter = entry.CreateFilter();
					keyed.Add(new KeyValuePair<object, EdgeBoundMap<TItem, bool>>(entryIndex, filter));
					valued.Add(new KeyValuePair<TValue, EdgeBoundMap<TItem, bool>>(entry.Source2, filter));
				}
			}
		}
		private readonly List<MappingEntry> entries = new List<MappingEntry>();
		public MappingRegistry()
		{
		}
		private sealed class MappingEntry : ItemFilter<TItem>
		{
			internal readonly TValue Source2;
			public MappingEntry(TValue value)
			{
				Source2 = value;
			}
		}
		private sealed class ValueLookup<TResult> : EdgeBoundMap<TItem, TResult> where TResult : class
		{
			private readonly List<KeyValuePair<TResult, EdgeBoundMap<TItem, bool>>> pairs;
			public ValueLookup(List<KeyValuePair<TResult, EdgeBoundMap<TItem, bool>>> pairs)
			{
				this.pairs = pairs;
			}
			public TResult this[TItem item]
			{
				get
				{
					// Pairs are checked in insertion order, so the earliest matching entry wins.
					foreach (KeyValuePair<TResult, EdgeBoundMap<TItem, bool>> pair in pairs)
					{
						if (pair.Value[item])
						{
							return pair.Key;
						}
					}
					// An item that no entry matches yields null.
					return default(TResult);
				}
				// Writes are ignored.
				set
				{
				}
			}
		}
	}
}
