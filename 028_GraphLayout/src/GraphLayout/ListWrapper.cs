/*
 * Presents a read-only, indexable collection over one of several backing sources: a list, another
 * IListEnumerable, a lazily copied enumerable, or a NodeDictionary whose true-valued keys form the
 * elements. Factory methods pick a nested ListStrategy subclass, and every public member of
 * ListWrapper just forwards to that strategy. Argument checks happen in the wrapper, so the
 * strategies assume non-null arguments. Instances come only from the factories or the shared Empty
 * instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GraphCore;
using zaldaNia.Utils;
using NotNullAttribute = GraphCore.NotNullAttribute;

namespace GraphLayout
{

    /// <summary>
    /// Provides read-only collections that support retrieval by index and wrap lists, enumerables or predicate maps
    /// in order to simplify common tasks such as copying to a collection.
    /// </summary>
    /// <typeparam name="T">The type of the elements of this collection.</typeparam>
    public sealed class ListWrapper<T> : IListEnumerable<T>
    {
        /// <summary>
        /// Strategy chosen at construction; never replaced, so the element source is fixed for the
        /// wrapper's lifetime.
        /// </summary>
        private readonly ListStrategy _impl;


        /// <summary>
        /// Shared empty instance. It holds no elements, so sharing it across callers has no visible
        /// effect; its indexer throws for every index, including 0.
        /// </summary>
        [NotNull]
        [SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
        internal static readonly ListWrapper<T> Empty = new ListWrapper<T>(new EmptyStrategy());


        /// <summary>
        /// Private, so callers must go through Empty or one of the internal factories below.
        /// </summary>
        private ListWrapper(ListStrategy impl) { _impl = impl; }


        /// <summary>
        /// Returns whether the given item is part of this collection.
        /// </summary>
        /// <param name="item">The item to check.</param>
        /// <returns><code>true</code> iff the given item is an element of this collection.</returns>
        public bool Contains([NotNull] T item) { return _impl.ContainsItem(item); }


        /// <summary>
        /// Returns an enumerator that iterates through this collection.
        /// </summary>
        /// <returns>An <see cref="IEnumerator{T}" /> object that can be used to iterate through this collection.</returns>
        public IEnumerator<T> GetEnumerator() { return _impl.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return _impl.GetEnumerator(); }


        /// <summary>
        /// Gets the number of elements in this collection.
        /// </summary>
        /// <value>The number of elements in this collection.</value>
        public int Count { get { return _impl.GetCount(); } }


        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        /// <param name="i">The element index.</param>
        /// <value>The element at the specified index.</value>
        public T this[int i] { get { return _impl.GetAt(i); } }


        /// <summary>
        /// Performs the specified action on each element contained in this collection.
        /// </summary>
        /// <param name="action">The action to perform.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="action"/> is <code>null</code></exception>
        public void ForEach([NotNull] Action<T> action)
        {
            // Checked here rather than in the strategies, which call the action without testing
            // it.
            if (action == null) throw new ArgumentNullException("action");

            _impl.Visit(action);
        }

        /// <summary>
        /// Copies the elements of this collection to the argument collection.
        /// </summary>
        /// <param name="collection">A collection object </param>
        /// <exception cref="ArgumentNullException">If <paramref name="collection"/> is <code>null</code>.</exception>
        public void CopyTo([NotNull] ICollection<T> collection)
        {
            // As with ForEach, the strategies call collection.Add without checking for null.
            if (collection == null) throw new ArgumentNullException("collection");

            _impl.CopyItemsTo(collection);
        }


        /// <summary>
        /// Stores the given list reference without copying it, so later changes to that list show
        /// through the wrapper.
        /// </summary>
        internal static ListWrapper<T> FromList(IList<T> list) { return new ListWrapper<T>(new ListStrategyImpl(list)); }

        internal static ListWrapper<T> FromListEnumerable(IListEnumerable<T> list)
        {
            return new ListWrapper<T>(new ListEnumerableStrategy(list));
        }

        /// <summary>
        /// The enumerable is not enumerated here; EnumerableStrategy copies it only when a count,
        /// membership test or indexed access past 0 needs it.
        /// </summary>
        internal static ListWrapper<T> FromEnumerable(IEnumerable<T> enumerable)
        {
            return new ListWrapper<T>(new EnumerableStrategy(enumerable));
        }

        /// <summary>
        /// The wrapper's elements are the dictionary keys mapped to true, read live from the
        /// dictionary on each enumeration.
        /// </summary>
        internal static ListWrapper<T> FromPredicate(NodeDictionary<T, bool> predicates)
        {
            return new ListWrapper<T>(new PredicateFilterStrategy(predicates));
        }

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        internal static ListWrapper<T> Where(EdgeBoundMap<T, bool> predicates, IEnumerable<T> filter)
        {
            var list = new List<T>();
            foreach (var e in filter)
            {
                if (!predicates[e]) continue;
                list.Add(e);
            }

            return FromList(list);
        }

        #region Nested Type: ListStrategy

        /// <summary>
        /// Contract each backing source implements; the wrapper calls nothing else.
        /// </summary>
        internal abstract class ListStrategy : IEnumerable<T>
        {
            public abstract void Visit(Action<T> action);

            public abstract void CopyItemsTo(ICollection<T> collection);

            public abstract T GetAt(int i);

            public abstract int GetCount();

            public abstract bool ContainsItem(T item);

            public abstract IEnumerator<T> GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        }

        #endregion



        #region Nested Type: EmptyStrategy

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        private sealed class EmptyStrategy : ListStrategy
        {
            public override bool ContainsItem(T item) { return false; }

            public override IEnumerator<T> GetEnumerator() { return Enumerable.Empty<T>().GetEnumerator(); }

            public override int GetCount() { return 0; }

            public override T GetAt(int i) { throw new IndexOutOfRangeException("i"); }

            public override void Visit(Action<T> action) { }

            public override void CopyItemsTo(ICollection<T> collection) { }
        }

        #endregion



        #region Nested Type: EnumerableStrategy

        /// <summary>
        /// Wraps an arbitrary sequence and replaces it with a List the first time random access is
        /// needed, so later counts and lookups do not re-run the source.
        /// </summary>
        private sealed class EnumerableStrategy : ListStrategy
        {
            /// <summary>
            /// Not readonly because EnsureList swaps in the materialized list.
            /// </summary>
            private IEnumerable<T> _enumerable;

            internal EnumerableStrategy(IEnumerable<T> enumerable) { _enumerable = enumerable; }

            public override bool ContainsItem(T item)
            {
                EnsureList();
                return _enumerable.Contains(item);
            }

            public override IEnumerator<T> GetEnumerator() { return _enumerable.GetEnumerator(); }

            public override int GetCount()
            {
                EnsureList();
                return _enumerable.Count();
            }

            public override T GetAt(int i)
            {
                // Index 0 skips materializing because ElementAt(0) only needs the first element. A
                // negative index also skips it, and ElementAt then throws.
                if (i > 0)
                {
                    EnsureList();
                }
                return _enumerable.ElementAt(i);
            }
            private void EnsureList()
            {
                // Anything already an ICollection<T> is kept as is; only other sequences are
                // copied, and only once, since the copy passes this test afterwards.
                if (!(_enumerable is ICollection<T>))
                {
                    _enumerable = _enumerable.ToList();
                }
            }

            public override void Visit(Action<T> action)
            {
                // Does not call EnsureList, so until something else materializes the source, each
                // Visit enumerates the original sequence again.
                foreach (var e in _enumerable)
                {
                    action(e);
                }
            }

            public override void CopyItemsTo(ICollection<T> collection)
            {
                foreach (var e in _enumerable)
                {
                    collection.Add(e);
                }
            }

        }

        #endregion



        #region Nested Type: ListEnumerableStrategy

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        private sealed class ListEnumerableStrategy : ListStrategy
        {
            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
            private readonly IListEnumerable<T> _enumerable;

            internal ListEnumerableStrategy(IListEnumerable<T> enumerable) { _enumerable = enumerable; }

            public override bool ContainsItem(T item) { return _enumerable.Contains(item); }

            public override IEnumerator<T> GetEnumerator() { return _enumerable.GetEnumerator(); }

            public override int GetCount() { return _enumerable.Count; }

            public override T GetAt(int i) { return _enumerable[i]; }

            public override void Visit(Action<T> action)
            {
                foreach (var e in _enumerable)
                {
                    action(e);
                }
            }

            public override void CopyItemsTo(ICollection<T> collection)
            {
                foreach (var e in _enumerable)
                {
                    collection.Add(e);
                }
            }

        }

        #endregion



        #region Nested Type: ListStrategyImpl

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        private sealed class ListStrategyImpl : ListStrategy
        {
            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
            private readonly IList<T> _list;

            internal ListStrategyImpl(IList<T> list) { _list = list; }

            public override bool ContainsItem(T item) { return _list.Contains(item); }

            public override IEnumerator<T> GetEnumerator() { return _list.GetEnumerator(); }

            public override int GetCount() { return _list.Count; }

            public override T GetAt(int i) { return _list[i]; }

            public override void Visit(Action<T> action)
            {
                foreach (var e in _list)
                {
                    action(e);
                }
            }

            public override void CopyItemsTo(ICollection<T> collection)
            {
                foreach (var e in _list)
                {
                    collection.Add(e);
                }
            }
        }

        #endregion



        #region Nested Type: PredicateFilterStrategy

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        private sealed class PredicateFilterStrategy : ListStrategy
        {
            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
            private readonly NodeDictionary<T, bool> _predicates;
            /// <summary>
            /// -1 means the count has not been computed yet. After the first GetCount the value is
            /// cached, so later changes to the dictionary alter enumeration but not Count.
            /// </summary>
            private int _count = -1;


            internal PredicateFilterStrategy(NodeDictionary<T, bool> predicates) { _predicates = predicates; }

            /// <summary>
            /// Returns the item's mapped flag directly instead of scanning the filtered keys.
            /// </summary>
            public override bool ContainsItem(T item) { return _predicates[item]; }

            public override IEnumerator<T> GetEnumerator()
            {
                return new FilteredEnumerator(_predicates);
            }

            public override int GetCount()
            {
                if (_count < 0) { _count = _predicates.m3Ya().Count(t => t.Value); } return _count;
            }

            /// <summary>
            /// ElementAt over this strategy's own enumerator, so reaching index i walks past every
            /// true entry before it.
            /// </summary>
            public override T GetAt(int i) { return this.ElementAt(i); }

            public override void Visit(Action<T> action)
            {
                foreach (var e in _predicates.m3Ya().Where(e => e.Value).Select(e => e.Key))
                {
                    action(e);
                }
            }

            public override void CopyItemsTo(ICollection<T> collection)
            {
                // Passes collection.Add as the action, so items arrive in the same order Visit
                // yields them.
                Visit(collection.Add);
            }

            #region Nested Type: FilteredEnumerator

            /// <summary>
            /// Walks the dictionary's key/value pairs and yields only keys whose value is true. A
            /// null _parent marks the enumerator as disposed.
            /// </summary>
            private sealed class FilteredEnumerator : IEnumerator<T>
            {
                private NodeDictionary<T, bool> _parent;
                private IEnumerator<KeyValuePair<T, bool>> _enumerator;
                private T _current;


                public FilteredEnumerator(NodeDictionary<T, bool> parent)
                {
                    _parent = parent;
                    // The inner enumerator is created once here and reused by Reset instead of
                    // being recreated.
                    _enumerator = parent.m3Ya().GetEnumerator();
                }


                #region IEnumerator<T> Members

                public void Dispose()
                {
                    _parent = null;
                    _enumerator.Dispose();
                    _enumerator = null;
                    _current = default(T);
                }

                public bool MoveNext()
                {
                    // Dispose nulls _parent, so any use after disposal fails here rather than on
                    // the null inner enumerator.
                    if (_parent == null) { throw new InvalidOperationException("Enumerator is already disposed."); }

                    while (_enumerator.MoveNext())
                    {
                        var e = _enumerator.Current;
                        // False entries are skipped, so several consecutive MoveNext steps of the
                        // inner enumerator can happen within one call.
                        if (!e.Value)
                            continue;

                        _current = e.Key;

                        return true;
                    }
                    // Clearing _current at the end makes Current throw after enumeration finishes,
                    // for reference-type keys.
                    _current = default(T);
                    return false;
                }

                public void Reset()
                {
                    if (_parent == null) { throw new InvalidOperationException("Enumerator is already disposed."); }

                    _current = default(T);
                    // Restarting depends on the inner enumerator's own Reset.
                    _enumerator.Reset();
                }

                public T Current
                {
                    get
                    {
                        if (_parent == null) { throw new InvalidOperationException("Enumerator is already disposed."); }
                        // Before the first MoveNext and after the last, _current is default. For
                        // reference types this throws; for non-nullable value types the comparison
                        // is never true, so default is returned.
                        if (_current == null) { throw new InvalidOperationException("No current value."); }

                        return _current;
                    }
                }

                #endregion


                #region IEnumerator Members

                /// <summary>
                /// Goes through the generic Current, so the same disposal and no-current checks
                /// apply, and value types are boxed.
                /// </summary>
                object IEnumerator.Current { get { return Current; } }

                #endregion

            }

            #endregion


        }

        #endregion


    }
}
