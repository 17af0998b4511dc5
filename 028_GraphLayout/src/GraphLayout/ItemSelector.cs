/*
 * These classes describe per-element values and selections for a layout run and turn them into
 * maps registered on a LayoutGraphAdapter. DataMap, ContextualMapping and ItemSelector each hold
 * one active source, because every setter first clears the others. The binding subclasses turn
 * those sources into EdgeBoundMap instances in ApplyLayout and register them under fixed keys
 * through the static helpers on LayoutBindingBase. CompositeLayoutBinding runs several bindings in
 * sequence. DataProviderMap and WritableDataMap expose a map through the untyped provider and
 * writer interfaces, and the provider unwraps label layouts to their labels first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GraphLayout {
	/// <summary>
	/// Holds at most one selection criterion: a single item, a predicate or a source sequence. Each
	/// property setter calls Reset first, so assigning one criterion discards the previous one.
	/// </summary>
	public class ItemSelector<T> : System.Object where T : class {

		[GraphCore.Nullable]
		private T item;

		[GraphCore.Nullable]
		private System.Predicate<T> predicate;

		[GraphCore.Nullable]
		private System.Collections.Generic.IEnumerable<T> source;

		public ItemSelector() {}

		public ItemSelector([GraphCore.NotNull] System.Collections.Generic.IEnumerable<T> source) {
			this.Source = source;
		}

		public ItemSelector([GraphCore.NotNull] System.Predicate<T> @delegate) {
			this.Predicate = @delegate;
		}

		public ItemSelector([GraphCore.NotNull] T item) {
			this.Item = item;
		}

		/// <summary>
		/// Clears all three criteria, so a setter given null leaves the selector with no criterion
		/// and HasCriteria false.
		/// </summary>
		private void Reset() {
			this.item = default(T);
			this.predicate = null;
			this.source = null;
		}

		[GraphCore.Nullable]
		public T Item {
			get {
				return item;
			}
			set {
				Reset();
				this.item = value;
			}
		}

		[GraphCore.Nullable]
		public System.Predicate<T> Predicate {
			get {
				return predicate;
			}
			set {
				Reset();
				this.predicate = value;
			}
		}

		[GraphCore.Nullable]
		public System.Collections.Generic.IEnumerable<T> Source {
			get {
				return source;
			}
			set {
				Reset();
				this.source = value;
			}
		}

		/// <summary>
		/// The criteria are checked in a fixed order: Item, then Predicate, then Source. For
		/// example, with items {a, b} and Item = c the result is null, even if a predicate was set
		/// earlier, because that setter cleared it.
		/// </summary>
		internal T SelectFrom([GraphCore.NotNull] System.Collections.Generic.IEnumerable<T> items) {
			if (Item != null) {
				// Membership uses LINQ Contains, which applies the default equality of T rather
				// than reference identity alone.
				if (items.Contains(Item))
					return Item;

				return default(T);
			}

			// The predicate is applied to the given items, and the first match is returned; null
			// if none match or items is empty.
			if (Predicate != null)
				return items.FirstOrDefault(element => Predicate(element));

			// This branch ignores items entirely: the first element of Source is returned whether
			// or not it is among items, and an empty Source gives null.
			if (Source != null)
				return Source.FirstOrDefault();

			return default(T);
		}

		/// <summary>
		/// A predicate becomes a filter that is evaluated per queried element, without checking
		/// membership in items. Otherwise one element is picked by SelectFrom and the filter is
		/// true only for that exact instance. Returns null when nothing is selected.
		/// </summary>
		internal GraphCore.EdgeBoundMap<T, bool> BuildFilter([GraphCore.NotNull] System.Collections.Generic.IEnumerable<T> items) {
			if (Predicate != null)
				return GraphCore.MapperFactory.HVWf<T, bool>(new GraphCore.MapperGetter<T, bool>(element => Predicate(element)));

			var selected = SelectFrom(items);
			// Because T is constrained to class, == here compares references. For example, if Item
			// = x and x is absent from items, selected is null and no filter is built.
			if (selected != null)
				return GraphCore.MapperFactory.HVWf<T, bool>(new GraphCore.MapperGetter<T, bool>(element => element == selected));

			return null;
		}

		/// <summary>
		/// Unlike BuildFilter, this is true even when the item is absent from any collection or
		/// Source is empty.
		/// </summary>
		internal bool HasCriteria() {
			return Item != null || Predicate != null || Source != null;
		}
	}

	/// <summary>
	/// Registers node data records, graph bounds settings, an optional GridPlacement sub-layout and
	/// node positions on the adapter.
	/// </summary>
	public class NodeLayoutBinding : GraphLayout.LayoutBindingBase {

		private GraphLayout.DataMap<zaldaNia.Graph.INode, GraphCore.IPoint> nodeValues;
		private GraphLayout.DataMap<zaldaNia.Graph.INode, AlgorithmCore.NodeDataRecord> nodeKeyValues;
		private GraphLayout.GridPlacement subLayout;
		private AlgorithmCore.GraphBoundsData graphSettings;

		[GraphCore.NotNull]
		public GraphLayout.DataMap<zaldaNia.Graph.INode, GraphCore.IPoint> NodeValues {
			get {
				// Reading this property creates an empty map as a side effect, so ApplyLayout will
				// then register it even if nothing was added.
				return nodeValues ?? (nodeValues = new GraphLayout.DataMap<zaldaNia.Graph.INode, GraphCore.IPoint>());
			}
			set {
				this.nodeValues = value;
			}
		}

		[GraphCore.NotNull]
		public GraphLayout.DataMap<zaldaNia.Graph.INode, AlgorithmCore.NodeDataRecord> NodeKeyValues {
			get {
				return nodeKeyValues ?? (nodeKeyValues = new GraphLayout.DataMap<zaldaNia.Graph.INode, AlgorithmCore.NodeDataRecord>());
			}
			set {
				this.nodeKeyValues = value;
			}
		}

		[GraphCore.NotNull]
		public GraphLayout.GridPlacement SubLayout {
			get {
				return subLayout ?? (subLayout = new GraphLayout.GridPlacement());
			}
			set {
				this.subLayout = value;
			}
		}

		[GraphCore.Nullable]
		public AlgorithmCore.GraphBoundsData GraphSettings {
			get {
				// Despite the Nullable marker, the getter never returns null. After assigning
				// null, the next read creates a fresh instance.
				return graphSettings ?? (graphSettings = new AlgorithmCore.GraphBoundsData());
			}
			set {
				this.graphSettings = value;
			}
		}

		/// <summary>
		/// Reads the backing fields rather than the properties, so parts that were never read or
		/// assigned stay null and are skipped by the helpers. The sub-layout runs after the records
		/// and settings are registered and before positions are added.
		/// </summary>
		internal override void ApplyLayout(GraphLayout.LayoutGraphAdapter layoutGraphAdapter, AlgorithmCore.ArchiveScope layout, AlgorithmCore.GraphLayoutData layoutGraph) {
			GraphLayout.LayoutBindingBase.ApplyNodeMapping<zaldaNia.Graph.INode, AlgorithmCore.NodeDataRecord>(layoutGraphAdapter, AlgorithmCore.NodeDataRecord.ywc0, nodeKeyValues);
			GraphLayout.LayoutBindingBase.ApplySettings<AlgorithmCore.GraphBoundsData>(layoutGraphAdapter, AlgorithmCore.GraphBoundsData.yxwN, graphSettings);

			if (this.subLayout != null) {
				this.subLayout.ApplyLayout(layoutGraphAdapter, layout, layoutGraph);
			}

			// Each stored IPoint is converted to a LayoutPoint by GeometryConverter.ToPointData
			// when the algorithm looks a node up.
			GraphLayout.LayoutBindingBase.ApplyMappedValues<zaldaNia.Graph.INode, GraphCore.IPoint, AlgorithmCore.LayoutPoint>(layoutGraphAdapter, AlgorithmCore.NodeKeys2.kcFl, nodeValues, GraphLayout.GeometryConverter.ToPointData);
		}
	}

	public abstract partial class LayoutBindingBase : System.Object {

		internal abstract void ApplyLayout([GraphCore.NotNull] GraphLayout.LayoutGraphAdapter layoutGraphAdapter, [GraphCore.NotNull] AlgorithmCore.ArchiveScope layout, [GraphCore.NotNull] AlgorithmCore.GraphLayoutData layoutGraph);

		/// <summary>
		/// The binding's own ValueSource, when set, replaces the default key passed in.
		/// </summary>
		internal static void ApplyDefaultedMapping<TItem>([GraphCore.NotNull] GraphLayout.LayoutGraphAdapter adapter, [GraphCore.NotNull] AlgorithmCore.ValueSink<bool> key, [GraphCore.Nullable] GraphLayout.SelectedItemBinding<TItem> binding) where TItem : class {
			if (binding != null)
				GraphLayout.LayoutBindingBase.RegisterMapper<TItem, bool>(adapter, binding.ValueSource ?? key, binding.CreateFilter());
		}

		internal static void ApplyObjectMapping<TItem>([GraphCore.NotNull] GraphLayout.LayoutGraphAdapter adapter, [GraphCore.NotNull] object key, [GraphCore.Nullable] GraphLayout.ItemFilter<TItem> filter) where TItem : class {
			if (filter != null)
				GraphLayout.LayoutBindingBase.RegisterMapper<TItem, bool>(adapter, key, filter.CreateFilter());
		}

		internal static void ApplyFilteredSelection<TItem>([GraphCore.NotNull] GraphLayout.LayoutGraphAdapter adapter, [GraphCore.NotNull] object key, [GraphCore.Nullable] GraphLayout.ItemSelector<TItem> selector, [GraphCore.NotNull] System.Collections.Generic.IEnumerable<TItem> items) where TItem : class {
			if (selector != null)
				GraphLayout.LayoutBindingBase.RegisterMapper<TItem, bool>(adapter, key, selector.BuildFilter(items));
		}

		/// <summary>
		/// The map's priority among mapper, delegate and constant is resolved by
		/// DataMap.CreateMapping.
		/// </summary>
		internal static void ApplyNodeMapping<TItem, TValue>([GraphCore.NotNull] GraphLayout.LayoutGraphAdapter adapter, [GraphCore.NotNull] object key, [GraphCore.Nullable] GraphLayout.DataMap<TItem, TValue> map) where TItem : class {
			if (map != null)
				GraphLayout.LayoutBindingBase.RegisterMapper<TItem, TValue>(adapter, key, map.CreateMapping());
		}

		/// <summary>
		/// Registers nothing when the map is null or yields no mapping.
		/// </summary>
		internal static void ApplyMappedValues<TItem, TSource, TTarget>([GraphCore.NotNull] GraphLayout.LayoutGraphAdapter adapter, [GraphCore.NotNull] AlgorithmCore.ValueSink<TTarget> key, [GraphCore.Nullable] GraphLayout.DataMap<TItem, TSource> map, [GraphCore.NotNull] System.Func<TSource, TTarget> converter) where TItem : class {
			if (map != null) {
				var lookup = map.CreateMapping();
				if (lookup != null) {
					// Conversion is not cached: converter runs on every lookup, against the
					// current value in lookup.
					var converted = GraphCore.MapperFactory.HVWf<TItem, TTarget>(new GraphCore.MapperGetter<TItem, TTarget>(element => converter(lookup[element])));
					GraphLayout.LayoutBindingBase.RegisterMapper<TItem, TTarget>(adapter, key, converted);
				}
			}
		}

		internal static void ApplyContextMapping<TItem, TValue, TContext>([GraphCore.NotNull] GraphLayout.LayoutGraphAdapter adapter, [GraphCore.NotNull] AlgorithmCore.ValueSink<TValue> key, [GraphCore.Nullable] GraphLayout.ContextualMapping<TItem, TValue, TContext> map, [GraphCore.NotNull] TContext context) where TItem : class {
			if (map != null)
				GraphLayout.LayoutBindingBase.RegisterMapper<TItem, TValue>(adapter, key, map.CreateMapping(adapter, context));
		}

		/// <summary>
		/// Registers one settings object as the value for every holder, through MapperFactory.lVWd.
		/// </summary>
		internal static void ApplySettings<TSettings>([GraphCore.NotNull] GraphLayout.LayoutGraphAdapter adapter, [GraphCore.NotNull] object key, [GraphCore.Nullable] TSettings settings) where TSettings : class {
			if (settings != null)
				adapter.AddDataProvider<object, TSettings>(key, GraphCore.MapperFactory.lVWd<object, TSettings>(settings));
		}

		internal static void ApplyComparers<TItem, TKey>([GraphCore.NotNull] GraphLayout.LayoutGraphAdapter adapter, [GraphCore.NotNull] AlgorithmCore.ValueSink<System.Collections.Generic.IComparer<object>> key, [GraphCore.Nullable] GraphLayout.DataMap<TItem, System.Comparison<TKey>> map, [GraphCore.NotNull] System.Func<object, TKey> keySelector) where TItem : class {
			if (map == null)return;
			GraphLayout.LayoutBindingBase.RegisterMapper<TItem, System.Collections.Generic.IComparer<object>>(adapter, key, GraphLayout.LayoutBindingBase.CreateComparerMap(keySelector, map));
		}

		/// <summary>
		/// When the map holds only a constant comparison, a single KeyComparer is shared for all
		/// elements. Otherwise a new KeyComparer is built on every element lookup from that
		/// element's comparison. Returns null when the map has no source.
		/// </summary>
		private static GraphCore.EdgeBoundMap<TItem, System.Collections.Generic.IComparer<object>> CreateComparerMap<TKey, TItem>(System.Func<object, TKey> keySelector, GraphLayout.DataMap<TItem, System.Comparison<TKey>> map) {

			// All three tests are needed because a data map or delegate takes priority over a
			// constant in CreateMapping.
			if (!map.HasDataMap() && map.ValueDelegate == null && map.HasConstant()) {
				return GraphCore.MapperFactory.lVWd<TItem, System.Collections.Generic.IComparer<object>>(new GraphLayout.LayoutBindingBase.KeyComparer<TKey>(keySelector, map.Constant));
			}

			var comparisons = map.CreateMapping();
			if (comparisons != null) {
				return GraphCore.MapperFactory.HVWf<TItem, System.Collections.Generic.IComparer<object>>(new GraphCore.MapperGetter<TItem, System.Collections.Generic.IComparer<object>>(element => new GraphLayout.LayoutBindingBase.KeyComparer<TKey>(keySelector, comparisons[element])));
			}

			return null;
		}

		/// <summary>
		/// Builds a composite with this binding first, followed by data in its given order. For
		/// example, a.Combine(b, c) applies a, then b, then c.
		/// </summary>
		[GraphCore.NotNull]
		public GraphLayout.LayoutBindingBase Combine([GraphCore.NotNull] params GraphLayout.LayoutBindingBase[] data) {
			var combined = new GraphLayout.LayoutBindingBase[data.Length + 1];
			combined[0] = this;
			System.Array.Copy(data, 0, combined, 1, data.Length);
			return new GraphLayout.CompositeLayoutBinding(combined);
		}

		/// <summary>
		/// Compares two objects by projecting each through keySelector and comparing the keys. A
		/// null key sorts after any non-null key: for keys (null, 5) Compare returns 1, and two
		/// null keys compare equal. For a value-type TKey the null checks never match.
		/// </summary>
		private sealed class KeyComparer<TKey> : System.Collections.Generic.IComparer<object> {

			private readonly System.Func<object, TKey> keySelector;
			private readonly System.Comparison<TKey> comparison;

			public KeyComparer(System.Func<object, TKey> keySelector, System.Comparison<TKey> comparison) {
				this.keySelector = keySelector;
				this.comparison = comparison;
			}

			public int Compare(object a, object b) {
				var first = keySelector(a);
				var second = keySelector(b);

				if (first == null && second == null)
					return 0;

				if (first == null)
					return 1;

				if (second == null)
					return -1;

				return comparison(first, second);
			}
		}

		/// <summary>
		/// Reads the inner map directly until a read throws InvalidOperationException. From then on
		/// every read is marshalled through dispatcher.Invoke.
		/// </summary>
		private sealed class DispatchedMap<TKey, TValue> : GraphCore.EdgeBoundMap<TKey, TValue> {

			private readonly GraphCore.EdgeBoundMap<TKey, TValue> inner;
			private readonly System.Windows.Threading.Dispatcher dispatcher;

			/// <summary>
			/// Set only inside the catch and never reset, so once the map switches to the
			/// dispatcher it stays there.
			/// </summary>
			private bool useDispatcher;

			public DispatchedMap(GraphCore.EdgeBoundMap<TKey, TValue> inner, System.Windows.Threading.Dispatcher dispatcher) {
				this.inner = inner;
				this.dispatcher = dispatcher;
			}

			public TValue this[TKey key] {
				get {
					if (!useDispatcher) {
						try {
							return this.inner[key];
						}
						catch (System.InvalidOperationException) {
							this.useDispatcher = true;
							return this.dispatcher.Invoke(() => this.inner[key]);
						}
					}

					return this.dispatcher.Invoke(() => this.inner[key]);
				}
				// Writes through this wrapper are ignored.
				set {}
			}
		}

		/// <summary>
		/// Memoises reads: the first lookup of a key stores the inner value, and later reads return
		/// the stored value even if the inner map changes by other means. Writes update both the
		/// cache and the inner map.
		/// </summary>
		private sealed class CachingMap<TKey, TValue> : GraphCore.EdgeBoundMap<TKey, TValue> {

			private readonly System.Collections.Generic.Dictionary<TKey, TValue> cache;
			private readonly GraphCore.EdgeBoundMap<TKey, TValue> inner;

			public CachingMap([GraphCore.NotNull] GraphCore.EdgeBoundMap<TKey, TValue> inner) {
				cache = new System.Collections.Generic.Dictionary<TKey, TValue>();
				this.inner = inner;
			}

			public TValue this[TKey key] {
				get {
					TValue value;
					// Dictionary rejects a null key, so a null lookup throws here before the inner
					// map is consulted.
					if (!cache.TryGetValue(key, out value)) {
						value = inner[key];
						cache[key] = value;
					}

					return value;
				}
				set {
					cache[key] = value;
					inner[key] = value;
				}
			}
		}

		/// <summary>
		/// Mirrors boolean flags into a collection. Setting true adds the key and setting false
		/// removes it, but only when the flag actually changes. For example, setting a to true
		/// twice adds a once.
		/// </summary>
		internal class MembershipMap<T> : GraphCore.EdgeBoundMap<T, bool> {

			private readonly System.Collections.Generic.ICollection<T> collection;
			private readonly GraphCore.NodeDictionary<T, bool> membership = new GraphCore.NodeDictionary<T, bool>();

			internal MembershipMap(System.Collections.Generic.ICollection<T> collection) {
				this.collection = collection;
			}

			public bool this[T key] {
				get {
					return membership[key];
				}
				set {
					if (!value && membership[key]) {
						membership[key] = false;
						collection.Remove(key);
					} else if (value && !membership[key]) {
						membership[key] = true;
						collection.Add(key);
					}
				}
			}
		}
	}

	/// <summary>
	/// Registers up to five optional node parts under separate keys: a filter, comparables, data
	/// records, arbitrary objects and bounds settings.
	/// </summary>
	public class NodeStyleBinding : GraphLayout.LayoutBindingBase {

		private GraphLayout.ItemFilter<zaldaNia.Graph.INode> nodeData;
		private GraphLayout.DataMap<zaldaNia.Graph.INode, System.IComparable> nodeComparables;
		private GraphLayout.DataMap<zaldaNia.Graph.INode, AlgorithmCore.NodeDataRecord> nodeKeys;
		private GraphLayout.DataMap<zaldaNia.Graph.INode, object> nodeObjects;
		private AlgorithmCore.GraphBoundsData styleSettings;

		[GraphCore.NotNull]
		public GraphLayout.ItemFilter<zaldaNia.Graph.INode> NodeData {
			get {
				return nodeData ?? (nodeData = new GraphLayout.ItemFilter<zaldaNia.Graph.INode>());
			}
			set {
				this.nodeData = value;
			}
		}

		[GraphCore.NotNull]
		public GraphLayout.DataMap<zaldaNia.Graph.INode, System.IComparable> NodeComparables {
			get {
				return nodeComparables ?? (nodeComparables = new GraphLayout.DataMap<zaldaNia.Graph.INode, System.IComparable>());
			}
			set {
				this.nodeComparables = value;
			}
		}

		[GraphCore.NotNull]
		public GraphLayout.DataMap<zaldaNia.Graph.INode, AlgorithmCore.NodeDataRecord> NodeKeys {
			get {
				return nodeKeys ?? (nodeKeys = new GraphLayout.DataMap<zaldaNia.Graph.INode, AlgorithmCore.NodeDataRecord>());
			}
			set {
				this.nodeKeys = value;
			}
		}

		[GraphCore.NotNull]
		public GraphLayout.DataMap<zaldaNia.Graph.INode, object> NodeObjects {
			get {
				return nodeObjects ?? (nodeObjects = new GraphLayout.DataMap<zaldaNia.Graph.INode, object>());
			}
			set {
				this.nodeObjects = value;
			}
		}

		[GraphCore.Nullable]
		public AlgorithmCore.GraphBoundsData StyleSettings {
			get {
				return styleSettings ?? (styleSettings = new AlgorithmCore.GraphBoundsData());
			}
			set {
				this.styleSettings = value;
			}
		}

		/// <summary>
		/// As in NodeLayoutBinding, only fields that were read or assigned are non-null and get
		/// registered.
		/// </summary>
		internal override void ApplyLayout(GraphLayout.LayoutGraphAdapter layoutGraphAdapter, AlgorithmCore.ArchiveScope layout, AlgorithmCore.GraphLayoutData layoutGraph) {
			GraphLayout.LayoutBindingBase.ApplyObjectMapping<zaldaNia.Graph.INode>(layoutGraphAdapter, AlgorithmCore.NodeDataKeys.XEwp, nodeData);
			GraphLayout.LayoutBindingBase.ApplyNodeMapping<zaldaNia.Graph.INode, System.IComparable>(layoutGraphAdapter, AlgorithmCore.NodeDataKeys.gEwX, nodeComparables);
			GraphLayout.LayoutBindingBase.ApplyNodeMapping<zaldaNia.Graph.INode, AlgorithmCore.NodeDataRecord>(layoutGraphAdapter, AlgorithmCore.NodeDataRecord.ywc0, nodeKeys);
			GraphLayout.LayoutBindingBase.ApplyNodeMapping<zaldaNia.Graph.INode, object>(layoutGraphAdapter, AlgorithmCore.NodeKeys.AwWT, nodeObjects);
			GraphLayout.LayoutBindingBase.ApplySettings<AlgorithmCore.GraphBoundsData>(layoutGraphAdapter, AlgorithmCore.GraphBoundsData.yxwN, styleSettings);
		}
	}

	/// <summary>
	/// Applies a list of bindings one after another, in the collection's enumeration order.
	/// </summary>
	public class CompositeLayoutBinding : GraphLayout.LayoutBindingBase {

		private System.Collections.Generic.ICollection<GraphLayout.LayoutBindingBase> items;

		public CompositeLayoutBinding([GraphCore.NotNull] params GraphLayout.LayoutBindingBase[] items) {
			  if (items == null) {
				  throw new System.ArgumentNullException("items");
			  }

			// The array is copied into a new list, so later changes to the passed array do not
			// affect this composite.
			this.items = new System.Collections.Generic.List<GraphLayout.LayoutBindingBase>((System.Collections.Generic.IEnumerable<GraphLayout.LayoutBindingBase>)items);
		}

		[GraphCore.NotNull]
		public System.Collections.Generic.ICollection<GraphLayout.LayoutBindingBase> Items {
			get {
				return items ?? (items = new System.Collections.Generic.List<GraphLayout.LayoutBindingBase>());
			}
			set {
				this.items = value;
			}
		}

		internal override void ApplyLayout(GraphLayout.LayoutGraphAdapter layoutGraphAdapter, AlgorithmCore.ArchiveScope layout, AlgorithmCore.GraphLayoutData layoutGraph) {
			// The field is null only after Items is set to null; then nothing is applied.
			if (items != null) {
				foreach (var item in items) {
					item.ApplyLayout(layoutGraphAdapter, layout, layoutGraph);
				}
			}
		}
	}

	/// <summary>
	/// Extends DataMap with a delegate that also receives a context supplied when the mapping is
	/// created. When that delegate is set, it takes priority over the base sources.
	/// </summary>
	public class ContextualMapping<TItem, TValue, TContext> : GraphLayout.DataMap<TItem, TValue> {

		[GraphCore.Nullable]
		private System.Func<TItem, TContext, TValue> contextDelegate;

		public ContextualMapping() : base() {}

		public ContextualMapping([GraphCore.NotNull] GraphCore.MapperGetter<TItem, TValue> @delegate) : base(@delegate) {
		}

		public ContextualMapping([GraphCore.NotNull] GraphCore.EdgeBoundMap<TItem, TValue> mapper) : base(mapper) {
		}

		public ContextualMapping([GraphCore.NotNull] TValue constant) : base(constant) {
		}

		/// <summary>
		/// The property setter is used so that ResetState clears any other source first.
		/// </summary>
		public ContextualMapping([GraphCore.NotNull] System.Func<TItem, TContext, TValue> contextDelegate) {
			this.ContextDelegate = contextDelegate;
		}

		[GraphCore.Nullable]
		public System.Func<TItem, TContext, TValue> ContextDelegate {
			get {
				return contextDelegate;
			}
			set {
				ResetState();
				this.contextDelegate = value;
			}
		}

		[GraphCore.Nullable]
		internal virtual GraphCore.EdgeBoundMap<TItem, TValue> CreateMapping([GraphCore.NotNull] GraphLayout.LayoutGraphAdapter adapter, [GraphCore.NotNull] TContext context) {
			if (ContextDelegate != null)
				return GraphCore.MapperFactory.HVWf<TItem, TValue>(new GraphCore.MapperGetter<TItem, TValue>(element => ContextDelegate(element, context)));

			return base.CreateMapping();
		}

		/// <summary>
		/// The base setters call this virtual method, so setting Constant, Mapper or ValueDelegate
		/// also clears contextDelegate. ContextDelegate's own setter resets first and only then
		/// assigns.
		/// </summary>
		internal override void ResetState() {
			base.ResetState();
			contextDelegate = null;
		}
	}

	/// <summary>
	/// Holds one of three value sources: a constant, a delegate or an explicit mapper. Every setter
	/// clears the others through ResetState.
	/// </summary>
	public class DataMap<TItem, TValue> : System.Object {

		private TValue constant;

		private GraphCore.EdgeBoundMap<TItem, TValue> mapper;

		/// <summary>
		/// Not cleared by ResetState. It only seeds the dictionary that the Mapper getter creates,
		/// so changing it afterwards does not affect an existing dictionary.
		/// </summary>
		private TValue defaultValue;

		[GraphCore.Nullable]
		private GraphCore.MapperGetter<TItem, TValue> valueDelegate;

		/// <summary>
		/// Tracks whether a constant was assigned, so a constant of null or default still counts as
		/// a source.
		/// </summary>
		private System.Boolean hasConstant;

		public DataMap() {}

		public DataMap([GraphCore.NotNull] GraphCore.MapperGetter<TItem, TValue> @delegate) {
			this.ValueDelegate = @delegate;
		}

		public DataMap([GraphCore.NotNull] GraphCore.EdgeBoundMap<TItem, TValue> mapper) {
			this.Mapper = mapper;
		}

		public DataMap([GraphCore.NotNull] TValue constant) {
			this.Constant = constant;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal TValue GetDefault() {
			return defaultValue;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetDefault(TValue value) {
			defaultValue = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal System.Boolean HasConstant() {
			return hasConstant;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private void SetHasConstant(System.Boolean value) {
			hasConstant = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal System.Boolean HasDataMap() {
			return mapper != null;
		}

		internal virtual void ResetState() {
			constant = default(TValue);
			SetHasConstant(false);
			this.mapper = null;
			this.valueDelegate = null;
		}

		[GraphCore.Nullable]
		public GraphCore.MapperGetter<TItem, TValue> ValueDelegate {
			get {
				return valueDelegate;
			}
			set {
				ResetState();
				this.valueDelegate = value;
			}
		}

		/// <summary>
		/// Reading the getter creates a dictionary without calling ResetState. HasDataMap then
		/// becomes true, and CreateMapping returns that dictionary ahead of any constant or
		/// delegate. For example, after Constant = 5, reading Mapper makes CreateMapping return the
		/// empty dictionary.
		/// </summary>
		[GraphCore.NotNull]
		public GraphCore.EdgeBoundMap<TItem, TValue> Mapper {
			get {
				if (mapper == null) {
					var dictionary = new GraphCore.NodeDictionary<TItem, TValue>();
					dictionary.p3YL(defaultValue);
					mapper = dictionary;
				}

				return mapper;
			}
			set {
				ResetState();
				this.mapper = value;
			}
		}

		[GraphCore.Nullable]
		public TValue Constant {
			get {
				return constant;
			}
			set {
				ResetState();
				this.constant = value;
				this.SetHasConstant(true);
			}
		}

		/// <summary>
		/// The priority is mapper, then delegate, then constant; null if none is set.
		/// </summary>
		[GraphCore.Nullable]
		internal virtual GraphCore.EdgeBoundMap<TItem, TValue> CreateMapping() {
			if (HasDataMap()) {
				return this.mapper;
			} else if (ValueDelegate != null) {
				return GraphCore.MapperFactory.HVWf<TItem, TValue>(ValueDelegate);
			} else if (HasConstant()) {
				return GraphCore.MapperFactory.lVWd<TItem, TValue>(this.Constant);
			}

			return null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal System.Boolean HasAnyMapping() {
			return HasConstant() || valueDelegate != null || mapper != null;
		}
	}

	/// <summary>
	/// Adapts a typed map to the untyped provider interface. Each getter unwraps label layouts to
	/// their label and then looks up the holder only if it is a TItem. Otherwise it returns null,
	/// 0, 0.0 or false.
	/// </summary>
	public class DataProviderMap<TItem, TValue> : AlgorithmCore.IDataProvider where TItem : class {

		[GraphCore.NotNull]
		internal readonly GraphCore.EdgeBoundMap<TItem, TValue> mapper;

		public DataProviderMap([GraphCore.NotNull] GraphCore.EdgeBoundMap<TItem, TValue> mapper) {
			if (mapper == null) {
				throw new System.ArgumentNullException("mapper");
			}

			this.mapper = mapper;
		}

		public object GetObject(object dataHolder) {
			dataHolder = Unwrap(dataHolder);

			if (dataHolder is TItem) {
				var item = (TItem)dataHolder;
				return mapper[item];
			}
			return null;
		}

		public int GetInt32(object dataHolder) {
			dataHolder = Unwrap(dataHolder);

			if (dataHolder is TItem) {
				var item = (TItem)dataHolder;

				var value = mapper[item];

				// Convert rounds rather than truncates: a stored 2.5 gives 2, and 3.5 gives 4. A
				// non-numeric string makes Convert throw instead of returning 0.
				if (value is System.IConvertible)
					return System.Convert.ToInt32(value);
			}

			return 0;
		}

		public double GetDouble(object dataHolder) {
			dataHolder = Unwrap(dataHolder);

			if (dataHolder is TItem) {
				var item = (TItem)dataHolder;

				var value = mapper[item];

				if (value is System.IConvertible) {
					return System.Convert.ToDouble(value);
				}
			}

			return 0.0;
		}

		public bool GetBoolean(object dataHolder) {
			dataHolder = Unwrap(dataHolder);

			if (dataHolder is TItem) {
				var item = (TItem)dataHolder;

				var value = mapper[item];

				// A numeric value converts as non-zero → true; a string must parse as a boolean,
				// or Convert throws.
				if (value is System.IConvertible) {
					return System.Convert.ToBoolean(value);
				}
			}

			return false;
		}

		/// <summary>
		/// Label layout wrappers are replaced by their label, so the map is keyed by labels rather
		/// than by layout objects.
		/// </summary>
		private static object Unwrap(object dataHolder) {
			if (dataHolder is GraphLayout.LayoutGraphAdapter.NodeLabelLayout) {
				dataHolder = ((GraphLayout.LayoutGraphAdapter.NodeLabelLayout)dataHolder).GetLabel();
			} else if (dataHolder is GraphLayout.LayoutGraphAdapter.EdgeLabelLayout) {
				dataHolder = ((GraphLayout.LayoutGraphAdapter.EdgeLabelLayout)dataHolder).GetLabel();
			}

			return dataHolder;
		}
	}

	/// <summary>
	/// Adds typed writes on top of the provider. The getters unwrap label layouts, but Set uses the
	/// holder exactly as passed in.
	/// </summary>
	public class WritableDataMap<TItem, TValue> : GraphLayout.DataProviderMap<TItem, TValue>, AlgorithmCore.IDataWriter, AlgorithmCore.IDataProvider, AlgorithmCore.IDataMutator where TItem : class {

		public WritableDataMap([GraphCore.NotNull] GraphCore.EdgeBoundMap<TItem, TValue> mapper) : base(mapper) {
			  if (mapper == null) {
				  throw new System.ArgumentNullException("mapper");
			  }
		}

		public void Set(object dataHolder, object value) {
			// A write happens only when both types match. For example, with TValue = double,
			// SetInt32(x, 3) boxes an int, which is not a double, so the call does nothing.
			if (dataHolder is TItem && value is TValue) {
				var item = (TItem)dataHolder;
				var typedValue = (TValue)value;
				mapper[item] = typedValue;
			}
		}

		public void SetInt32(object dataHolder, int value) {
			Set(dataHolder, (object)value);
		}

		public void SetDouble(object dataHolder, double value) {
			Set(dataHolder, (object)value);
		}

		public void SetBoolean(object dataHolder, bool value) {
			Set(dataHolder, (object)value);
		}
	}

	/// <summary>
	/// An item filter that can carry its own key. ApplyDefaultedMapping uses that key instead of
	/// its default key when the key is set.
	/// </summary>
	public class SelectedItemBinding<T> : GraphLayout.ItemFilter<T> where T : class {

		private AlgorithmCore.ValueSink<bool> valueSource;

		[GraphCore.Nullable]
		public AlgorithmCore.ValueSink<bool> ValueSource {
			get {
				return valueSource;
			}
			set {
				this.valueSource = value;
			}
		}
	}
}
