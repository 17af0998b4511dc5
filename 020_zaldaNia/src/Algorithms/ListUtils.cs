using System.Collections.Generic;

namespace Algorithms {
	static class ListUtils {
		/// <summary>
		/// This method looks for a value in a list that has been sorted using 
		/// a particular comparator. It uses binary search to find the object. 
		/// </summary>
		/// <param name="list">the list which is to be searched</param>
		/// <param name="foundData">the object for which to search</param>
		/// <param name="c">the comparator to use</param>
		/// <returns>the position where the data was found or, if it was not found,
		/// -(insertion point + 1)</returns>
		public static int BinarySearchList(IList<object> list, object foundData, IComparer<object> c) {
			var low = 0;
			var high = list.Count - 1;
			while (high >= low) {
				var mid = (int) ((uint) (low + high) >> 1);

				var dataInTheList = list[mid];
				var comparison = c.Compare(dataInTheList, foundData);
				var notFound = (comparison != 0);
				if (!notFound) {
					return mid;
				}
				if (comparison > 0) {
					high = mid - 1;
				}
				else {
					low = mid + 1;
				}
			}
			return -(low + 1);
		}

		/// <summary>
		/// Sorts the given list ascending with respect to the elements natural ordering.
		/// </summary>
		/// <remarks>This method provides an in-place sorting of the given list.</remarks>
		/// <param name="list">The list to be sorted</param>
		public static void Sort(IList<object> list) {
			var array = CollectionSupport.ToArray<object>(list);
			ArraysSupport.Sort(array);

			for (var i = 0; i < array.Length; i++) {
				list[i] = array[i];
			}
		}

		/// <summary>
		/// Sorts the given list ascending with respect to the given <see cref="IComparer{T}"/>.
		/// </summary>
		/// <remarks>This method provides an in-place sorting of the given list.</remarks>
		/// <param name="list">The list to be sorted</param>
		/// <param name="c">The comparer used to sort the list</param>
		public static void Sort(IList<object> list, IComparer<object> c) {
			var array = CollectionSupport.ToArray<object>(list);
			ArraysSupport.Sort(array, c);
			 
			for (var i = 0; i < array.Length; i++) {
				list[i] = array[i];
			}
		}

		/// <summary>
		/// Randomly permutes the list in place by swapping each element
		/// with a randomly chosen element at or before it.
		/// </summary>
		/// <param name="list">The list to be shuffled</param>
		internal static void Shuffle(IList<object> list) {
			var random = new SupportClass.RandomSupport();

			for (var i = list.Count - 1; i > 0; i--) {
				var j = random.nextInt(i + 1);
				var tmp = list[i];
				list[i] = list[j];
				list[j] = tmp;
			}
		}

		/// <summary>
		/// Returns a read-only view of the given collection.
		/// </summary>
		public static ICollection<object> Unmodifiable(ICollection<object> collection) {
			if (collection == null) {
				throw new System.ArgumentNullException();
			}
			return new UnmodifiableCollection(collection);
		}

		/// <summary>
		/// Returns a read-only view of the given list.
		/// </summary>
		public static IList<object> Unmodifiable(IList<object> list) {
			if (list == null) {
				throw new System.ArgumentNullException();
			}
			return new UnmodifiableList(list);
		}

		public static readonly IList<object> EMPTY_LIST = new IdentityList();
		public static readonly IList<object> IDENTITY_LIST = new IdentityList();

		private sealed class IdentityList : AbstractList {
			public override object get(int idx) {
				return null;
			}

			public override int Count {
				get { return 0; }
			}
		}

		private sealed class RandomComparer : IComparer<object> {
			private readonly SupportClass.RandomSupport random;
			public RandomComparer(SupportClass.RandomSupport random) {
				this.random = random;
			}

			public int Compare(object o1, object o2) {
				int x = random.nextInt(3);
				switch (x) {
						case 0:
							return 0;
						case 1:
							return 1;
						default:
							return -1;
				}
			}
		}

		/// <summary>
		/// A read-only view of a collection.
		/// </summary>
		private class UnmodifiableCollection : AbsCollection {
			private readonly ICollection<object> collection;

			internal UnmodifiableCollection(ICollection<object> collection) {
				this.collection = collection;
			}

			public override bool isEmpty() {
				return CollectionSupport.IsEmpty<object>(collection);
			}

			public override bool Contains(object item) {
				return collection.Contains(item);
			}

			public override void Clear() {
				throw new System.NotSupportedException("Collection is unmodifiable");
			}

			public override bool Remove(object o) {
				throw new System.NotSupportedException("Collection is unmodifiable");
			}

			public override Iterator iterator() {
				return new UnmodifiableIterator(collection);
			}

			public override int Count {
				get { return collection.Count; }
			}
		}

		/// <summary>
		/// A read-only view of a list.
		/// </summary>
		private class UnmodifiableList : AbstractList {
			private readonly IList<object> list;

			internal UnmodifiableList(IList<object> list) {
				this.list = list;
			}

			public override void Clear() {
				throw new System.NotSupportedException("List is unmodifiable");
			}

			public override object removeAt(int idx) {
				throw new System.NotSupportedException("List is unmodifiable");
			}

			public override bool Remove(object o) {
				throw new System.NotSupportedException("List is unmodifiable");
			}

			public override Iterator iterator() {
				return new UnmodifiableIterator(list);
			}

			public override int IndexOf(object item) {
				return list.IndexOf(item);
			}

			public override int lastIndexOf(object item) {
				throw new System.NotSupportedException("Not used in jalsaTro");
			}

			public override object set(int idx, object value) {
				throw new System.NotSupportedException("List is unmodifiable");
			}

			public override object get(int idx) {
				return list[idx];
			}

			public override int Count {
				get { return list.Count; }
			}
		}

		/// <summary>
		/// An iterator that does not support removal.
		/// </summary>
		private class UnmodifiableIterator : Iterator {
			private readonly Iterator iterator;

			internal UnmodifiableIterator(ICollection<object> collection) {
				iterator = CollectionSupport.GetIterator<object>(collection);
			}

			public virtual bool HasNext {
				get { return iterator.HasNext; }
			}

			public virtual object Next() {
				return iterator.Next();
			}

			public virtual void Remove() {
				throw new System.NotSupportedException("Collection is unmodifiable");
			}
		}

		/// <summary>
		/// This list type represents an unmodifiable, always empty list.
		/// </summary>
		internal sealed class EmptyList<TYPE> : IList<TYPE>  {
			public EmptyList() {
			}

			public void Add(TYPE item) {
				throw new System.NotSupportedException("This is an empty collection.");
			}
			public void Clear() {
			}
			public bool Contains(TYPE item) {
				return false;
			}

			public void CopyTo(TYPE[] array, int index) {

			}

			public bool Remove(TYPE item) {
				return false;
			}

			public int Count {
				get { return 0; }
			}

			public bool IsReadOnly {
				get { return true; }
			}

			public IEnumerator<TYPE> GetEnumerator() {
				return EmptyEnumerator<TYPE>.Instance;
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
				return EmptyEnumerator<TYPE>.Instance;
			}

			public int IndexOf(TYPE item) {
				return -1;
			}

			public void Insert(int index, TYPE item) {
				throw new System.NotSupportedException();
			}

			public void RemoveAt(int index) {
				throw new System.NotSupportedException();
			}

			public TYPE this[int index] {
				get {throw new System.ArgumentOutOfRangeException("index", index, "This list is always empty.");}
				set { throw new System.NotSupportedException();}
			}

			public static readonly IList<TYPE> Instance = new EmptyList<TYPE>();
		}

		/// <summary>
		/// Empty enumerable class.
		/// </summary>
		internal sealed class EmptyEnumerable<TYPE> : IEnumerable<TYPE> {
			public IEnumerator<TYPE> GetEnumerator() {
				return EmptyEnumerator<TYPE>.Instance;
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
				return EmptyEnumerator<TYPE>.Instance;
			}

			[SharedInstance]
			public static readonly IEnumerable<TYPE> Instance = new EmptyEnumerable<TYPE>();
		} 
	
	
		/// <summary>
		/// Empty enumerator class.
		/// </summary>
		internal sealed class EmptyEnumerator<TYPE> : IEnumerator<TYPE> {

			public TYPE Current {
				get { throw new System.InvalidOperationException();}
			}

			public void Dispose() {
			}

			public bool MoveNext() {
				return false;
			}

			public void Reset() {
			}

			object System.Collections.IEnumerator.Current {
				get { throw new System.InvalidOperationException();}
			}

			[SharedInstance]
			public static readonly IEnumerator<TYPE> Instance = new EmptyEnumerator<TYPE>();
		}
	}
}
