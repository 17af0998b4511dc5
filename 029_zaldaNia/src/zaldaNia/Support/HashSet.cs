using System.Collections.Generic;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Support {
    /// <summary>
    /// Implementation of the ICollection&lt;T&gt; interface based on a Dictionary
    /// that can also hold a <c>null</c> item.
    /// </summary>
    public class HashSet<T> : ICollection<T> where T : class {
        /// <summary>
        /// Each key maps to itself; the dictionary cannot hold a null key, so null membership is
        /// kept separately in hasNull.
        /// </summary>
        private readonly Dictionary<T, T> dict = new Dictionary<T, T>();
        private bool hasNull;

        /// <summary>
        /// Constructs a new instance of the set with no items. 
        /// </summary>
        public HashSet() {
        }

        /// <summary>
        /// Constructs the set with the elements included in the given enumeration. 
        /// </summary>
        /// <param name="elements">
        /// An enumeration of items to be included in the set. 
        /// </param>
        public HashSet([NotNull] IEnumerable<T> elements) {
            foreach(var element in elements) {
                Add(element);
            }
        }

        /// <summary>
        /// Constructs the set with the elements included in the given enumerator. 
        /// </summary>
        /// <param name="elements">
        /// An enumeration of items to be included in the set. 
        /// </param>
        public HashSet([NotNull] IEnumerator<T> elements) {
            while (elements.MoveNext()) {
                Add(elements.Current);
            }
        }

        /// <summary>
        /// Adds a new item to this set, if it isn't already included. Does
        /// otherwise nothing. 
        /// </summary>
        /// <param name="item">The item to add to the set. </param>
        public void Add([CanBeNull] T item) {
            if (item == null) {
                hasNull = true;
            } else {
                // Indexer assignment overwrites instead of throwing, so adding a duplicate leaves
                // the set unchanged.
                dict[item] = item;
            }
        }

        /// <summary>
        /// Removes all elements from this collection instance. 
        /// </summary>
        public void Clear() {
            hasNull = false;
            dict.Clear();
        }

         /// <summary>
        /// Answer whether this collection contains an element equalling the
        /// parameter 'item'.
        /// </summary>
        public bool Contains([CanBeNull] T item) {
            if (item == null) {
                // A null query is answered from the flag alone and never reaches the dictionary,
                // which would throw on a null key.
                return hasNull;
            }
            return dict.ContainsKey(item);
        }

        /// <summary>
        /// Adds a whole set of elements contained in a collection elements. 
        /// </summary>
        /// <param name="elements"> 
        /// An IEnumerable holding objects to be added to this collection 
        /// instance.
        /// </param>
        public virtual void AddRange([NotNull] IEnumerable<T> elements) {
            foreach (var element in elements) {
                Add(element);
            }
        }

        /// <summary>
        /// Adds a whole set of elements contained in a collection elements. 
        /// </summary>
        /// <param name="elements"> 
        /// An IEnumerator holding objects to be added to this collection 
        /// instance.
        /// </param>
        public virtual void AddRange([NotNull] IEnumerator<T> elements) {
            while (elements.MoveNext()) {
                Add(elements.Current);
            }
        }


        /// <summary>
        /// local interface method, see ICollection. 
        /// </summary> 
        public void CopyTo(T[] array, int arrayIndex) {
            // Non-null items are copied first and null goes last, matching the enumeration order.
            // The array needs room for Count items starting at arrayIndex; no bounds check happens
            // before writing.
            var iter = dict.GetEnumerator();
            while (iter.MoveNext()) {
                var element = iter.Current;
                array[arrayIndex++] = element.Key;
            }
            if (hasNull) {
                array[arrayIndex] = default(T);
            }
        }

        /// <summary>
        /// Removes a specific item from this set.
        /// </summary>
        /// <param name="item"> The item to be remove from the set. </param>
        /// <returns>
        /// <code><c>true</c></code> is returned if the removal was successful,
        /// i.e. the collection contained the item to be removed, otherwise 
        /// <code><c>false</c></code> is returned.
        /// </returns> 
        public bool Remove([CanBeNull] T item) {
            if (item == null) {
                if (!hasNull) {
                    return false;
                }
                // Clearing the flag is the whole removal for null, because null never enters the
                // dictionary.
                hasNull = false;
                return true;
            }
            return dict.Remove(item);
        }

        /// <summary>
        /// Answer the number of elements contained in this collection.
        /// </summary>
        public int Count {
            get {
                var c = dict.Count;
                // The null entry counts as one item; for example, three keys plus null gives 4.
                return c + (hasNull ? 1 : 0);
            }
        }
        /// <summary>
        /// Always <c>false</c>; this collection is not read only.
        /// </summary>
        public bool IsReadOnly {
            get {
                return false;
            }
        }

        /// <summary>
        /// local interface method, see ICollection. 
        /// </summary>
        public IEnumerator<T> GetEnumerator() {
            if (hasNull) {
                // When null is present it is yielded once, after all dictionary keys.
                return new CombinedEnumerator<T, T, T>(dict.Keys.GetEnumerator(), new SingleItemSource<T>(default(T)));
            }
            return dict.Keys.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator repeats the generic logic so both enumeration paths yield the
        /// same items.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator(){
            if (hasNull) {
                return new CombinedEnumerator<T, T, T>(dict.Keys.GetEnumerator(), new SingleItemSource<T>(default(T)));
            }
            return dict.Keys.GetEnumerator();
        }
    }
}
