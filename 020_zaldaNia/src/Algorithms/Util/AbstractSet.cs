using System.Linq;

namespace Algorithms.Util {
	/// <summary>
	/// This class provides a skeletal implementation of a set to
	/// minimize the effort required to implement one.<p/>
	/// The process of implementing a set by extending this class is identical
	/// to that of implementing a collection by extending AbstractCollection, except
	/// that all of the methods and constructors in subclasses of this class must
	/// obey the additional constraints of a set (for
	/// instance, the add method must not permit addition of multiple instances of
	/// an object to a set).<p/>
	/// This class adds implementations for <tt>Equals</tt>, <tt>GetHashCode</tt>
	/// and <tt>RemoveAll</tt>. The set operations of <tt>ISet</tt> are not supported.
	/// </summary>
	abstract class AbstractSet : AbstractCollection, System.Collections.Generic.ISet<object> {
		/// <summary>
		/// Compares the specified object with this set for equality.  Returns
		/// <tt>true</tt> if the given object is also a set, the two sets have
		/// the same size, and every member of the given set is contained in
		/// this set.<p/>
		/// This implementation returns <tt>false</tt> for <tt>null</tt> and
		/// <tt>true</tt> for this set itself. Otherwise the specified object
		/// must be an AbstractSet or implement a generic <tt>ISet</tt>.
		/// </summary>
		///  <param name="obj"> object to be compared for equality with this set </param>
		///  <returns> <tt>true</tt> if the specified object is equal to this
		///          set
		///  </returns>
		public override bool Equals(object obj) {
			if(obj == null) {
				return false;
			}

			if(obj == this) {
				return true;
			}

			if(obj is AbstractSet) {
				return EqualsSet((AbstractSet)obj);
			}

			System.Type[] interfaces = obj.GetType().GetInterfaces();

			var genericInterfaces = interfaces.Where(type => type.IsGenericType);
			var isSet = genericInterfaces.Any(type => type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.ISet<>));
			if(isSet) {
				return MatchesAll((System.Collections.IEnumerable)obj);
			}

			return false;
		}

		protected bool EqualsSet(AbstractSet other) {
			return other.Count == Count && MatchesAll((System.Collections.IEnumerable)other);
		}

		/// <summary>
		/// Checks that this set contains every item of the specified collection
		/// and that the collection has as many items as this set.
		/// </summary>
		/// <param name="collection"> the collection to check
		/// </param>
		/// <returns> true if this set contains all the items in the
		/// given collection and both have the same number of items.
		/// </returns>
		private bool MatchesAll(System.Collections.IEnumerable collection) {
			int count = 0;
			System.Collections.IEnumerator enumerator = collection.GetEnumerator();
			try {
				while(enumerator.MoveNext()) {
					var element = enumerator.Current;
					count++;
					if(!Contains(element)) {
						return false;
					}
				}
			} finally {
				System.IDisposable disposable = enumerator as System.IDisposable;
				if(disposable != null) {
					disposable.Dispose();
				}
			}
			return Count == count;
		}

		/// <summary>
		/// Returns the hash code value for this set.  The hash code of a set is
		/// defined to be 23 plus the sum of the hash codes of the elements in the set.
		/// This ensures that <tt>s1.Equals(s2)</tt> implies that
		/// <tt>s1.GetHashCode()==s2.GetHashCode()</tt> for any two such sets.
		/// </summary>
		/// <returns> the hash code value for this set
		///  </returns>
		public override int GetHashCode() {
			int h = 23;
			IIterator i = Iterator();

			while(i.HasNext) {
				object obj = i.Next();
				h += obj == null ? 0 : obj.GetHashCode();
			}
			return h;
		}

		/// <summary>
		/// Removes all this collection's elements that are also contained in the
		/// specified collection.  After this call returns,
		/// this collection will contain no elements in common with the specified
		/// collection.  If this set has more elements than the specified collection,
		/// the implementation iterates over the specified collection, removing
		/// from this set each element, using this set's <tt>Remove</tt> method.
		/// Otherwise it iterates over this set, checking each element
		/// returned by the iterator in turn to see if it is contained in
		/// the specified collection.  If it is so contained, it is removed
		/// from this set with the iterator's <tt>Remove</tt> method.
		/// </summary>
		/// <param name="collection"> elements to be removed from this collection.
		/// </param>
		/// <returns> <tt>true</tt> if this collection changed as a result of the
		///          call.
		///  </returns>
		public override bool RemoveAll(System.Collections.Generic.ICollection<object> collection) {
			bool modified = false;

			if(Count > collection.Count) {
				foreach(var instance in collection) {
					modified = Remove(instance) || modified;
				}
			} else {
				IIterator iterator = Iterator();
				while(iterator.HasNext) {
					var instance = iterator.Next();
					if(collection.Contains(instance)) {
						iterator.Remove();
						modified = true;
					}
				}
			}
			return modified;
		}

		public void UnionWith(System.Collections.Generic.IEnumerable<object> other) {
			throw new System.NotSupportedException();
		}

		public void IntersectWith(System.Collections.Generic.IEnumerable<object> other) {
			throw new System.NotSupportedException();
		}

		public void ExceptWith(System.Collections.Generic.IEnumerable<object> other) {
			throw new System.NotSupportedException();
		}

		public void SymmetricExceptWith(System.Collections.Generic.IEnumerable<object> other) {
			throw new System.NotSupportedException();
		}

		public bool IsSubsetOf(System.Collections.Generic.IEnumerable<object> other) {
			throw new System.NotSupportedException();
		}

		public bool IsSupersetOf(System.Collections.Generic.IEnumerable<object> other) {
			throw new System.NotSupportedException();
		}

		public bool IsProperSupersetOf(System.Collections.Generic.IEnumerable<object> other) {
			throw new System.NotSupportedException();
		}

		public bool IsProperSubsetOf(System.Collections.Generic.IEnumerable<object> other) {
			throw new System.NotSupportedException();
		}

		public bool Overlaps(System.Collections.Generic.IEnumerable<object> other) {
			throw new System.NotSupportedException();
		}

		public bool SetEquals(System.Collections.Generic.IEnumerable<object> other) {
			throw new System.NotSupportedException();
		}

		protected AbstractSet() {

		}
	}
}
