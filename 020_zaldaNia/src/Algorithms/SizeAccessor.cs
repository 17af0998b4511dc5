/*
 * Wraps an arbitrary IEnumerable in a read-only ICollection<object> so callers can ask for Count
 * and Contains when the source is not a collection. AsSizeAccessor looks for an IEnumerable<T>
 * interface on the runtime type and builds the matching SizeAccessorCollection<T> through
 * reflection; otherwise it uses the non-generic SizeAccessorCollection. Both wrappers keep only a
 * reference to the source and read it again on every Count, Contains or CopyTo call, so they show
 * later changes to it. Mutators throw NotImplementedException, and enumeration returns the
 * source's own enumerator, wrapped so elements come out as object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Algorithms {
	static class SizeAccessor {
		/// <summary>
		/// Returns an <see cref="ICollection"/> that delegates just the size queries to the given <paramref name="enumerable"/>.
		/// </summary>
		/// <param name="enumerable">The <see cref="IEnumerable"/></param>
		/// <returns>An <see cref="ICollection"/></returns>
		public static ICollection<object> AsSizeAccessor(object enumerable) {
			// A null source gives a null result; a non-enumerable object fails the cast below
			// instead.
			if (enumerable == null) {
				return null;
			}
			var range = (IEnumerable) enumerable;
			// This holds the IEnumerable<T> interface type itself, so its single generic argument
			// is T; for a List<string> it is IEnumerable<string> and T is string.
			var elementType = GetCollectionElementType(range.GetType());
			if (elementType != null) {
				var elementTypes = elementType.GetGenericArguments();
				// SizeAccessorCollection<T> has a constructor taking IEnumerable<T>, which is why
				// the interface type serves as the parameter type; the source is passed to Invoke
				// unchanged.
				var constructorInfo = typeof(SizeAccessorCollection<>).MakeGenericType(elementTypes).GetConstructor(new [] {elementType});
				if (constructorInfo != null) {
					return constructorInfo.Invoke(new object[] {range}) as ICollection<object>;
				}
			}
			// Sources with no IEnumerable<T> interface, such as an ArrayList, take the non-generic
			// path.
			return new SizeAccessorCollection(range);
		}

		public static IEnumerable AsEnumerable(object enumerable) {
			return (IEnumerable) enumerable;
		}

		/// <summary>
		/// Finds the generic <see cref="IEnumerable{T}"/> interface implemented by the given type.
		/// </summary>
		private static System.Type GetCollectionElementType(System.Type concreteType) {
			// The first IEnumerable<T> found wins, so for a type implementing it for several T the
			// choice follows the order GetInterfaces reports.
			var interfaces = concreteType.GetInterfaces();
			foreach (var i in interfaces) {
				if (i.IsGenericTypeDefinition) {
					if (i == typeof(IEnumerable<>)) {
						return i;
					}
					continue;
				}
				if (!i.IsGenericType) {
					continue;
				}
				if (i.GetGenericTypeDefinition() == typeof(IEnumerable<>)) {
					return i;
				}
			}
			return null;
		}
		private class SizeAccessorCollection<T> : ICollection<object> {
			private readonly IEnumerable<T> range;

			public SizeAccessorCollection(IEnumerable<T> range) {
				this.range = range;
			}

			public void Clear() {
				throw new System.NotImplementedException("This method is not supported by this read-only collection");
			}

			public bool Contains(object item) {
				// null is matched by reference against each element; any other item is compared
				// with item.Equals(current), so the item's own Equals decides.
				if (item == null) {
					var enumerator = range.GetEnumerator();
					try {
						while (enumerator.MoveNext()) {
							var current = enumerator.Current;
							if (current == null) {
								return true;
							}
						}
					}
					finally {
						enumerator.Dispose();
					}
					return false;
				}
				else {
					var enumerator = range.GetEnumerator();
					try {
						while (enumerator.MoveNext()) {
							var current = enumerator.Current;
							if (item.Equals(current)) {
								return true;
							}
						}
					}
					finally {
						enumerator.Dispose();
					}
					return false;
				}
			}

			public bool Remove(object item) {
				throw new System.NotImplementedException("This method is not supported by this read-only collection");
			}

			/// <summary>
			/// Enumerable.Count uses ICollection&lt;T&gt;.Count when the source has one and
			/// otherwise walks the whole sequence on each call.
			/// </summary>
			public int Count => range.Count();

			public bool IsReadOnly => true;

			public IEnumerator GetEnumerator() {
				return range.GetEnumerator();
			}

			IEnumerator<object> IEnumerable<object>.GetEnumerator() {
				// Wraps the typed enumerator so each element comes back as object, boxing value
				// types.
				return new CastEnumerator<T>(range.GetEnumerator());
			}

			void ICollection<object>.Add(object item) {
				throw new System.NotImplementedException("This method is not supported by this read-only collection");
			}

			void ICollection<object>.CopyTo(object[] array, int arrayIndex) {
				foreach (var current in range) {
					// Writes elements one after another from arrayIndex; Array.SetValue throws
					// once the array runs out.
					array.SetValue(current, arrayIndex++);
				}
			}

			public override bool Equals(object obj) {
				// Equality and hashing stay reference-based, so two wrappers of the same source
				// are not equal.
				return base.Equals(obj);
			}

			public override int GetHashCode() {
				return base.GetHashCode();
			}

			private sealed class CastEnumerator<TU> : IEnumerator<object> {
				private readonly IEnumerator<TU> range;

				internal CastEnumerator(IEnumerator<TU> range) {
					this.range = range;
				}

				public object Current => range.Current;

				object IEnumerator.Current => range.Current;

				public void Dispose() {
					range.Dispose();
				}

				public bool MoveNext() {
					return range.MoveNext();
				}

				public void Reset() {
					range.Reset();
				}
			}
		} // SizeAccessorCollection

		private sealed class SizeAccessorCollection : ICollection<object> {
			private readonly IEnumerable range;

			public SizeAccessorCollection(IEnumerable range) {
				this.range = range;
			}

			public void Clear() {
				throw new System.NotImplementedException("This method is not supported by this read-only collection");
			}

			public bool Contains(object item) {
				if (item == null) {
					var enumerator = range.GetEnumerator();
					try {
						while (enumerator.MoveNext()) {
							var current = enumerator.Current;
							if (current == null) {
								return true;
							}
						}
					}
					finally {
						// A non-generic IEnumerator need not be disposable, so Dispose is called
						// only when it implements IDisposable.
						var disposable = enumerator as System.IDisposable;
						disposable?.Dispose();
					}
					return false;
				}
				else {
					var enumerator = range.GetEnumerator();
					try {
						while (enumerator.MoveNext()) {
							var current = enumerator.Current;
							if (item.Equals(current)) {
								return true;
							}
						}
					}
					finally {
						var disposable = enumerator as System.IDisposable;
						disposable?.Dispose();
					}
					return false;
				}
			}

			public bool Remove(object item) {
				throw new System.NotImplementedException("This method is not supported by this read-only collection");
			}

			public int Count => GetCount();

			private int GetCount() {
				// ICollection.Count is used directly when available; otherwise every call counts
				// by full enumeration, so a lazy sequence of 1000 items costs 1000 MoveNext calls
				// per Count.
				var collection = range as ICollection;
				if (collection != null) {
					return collection.Count;
				}
				var count = 0;
				var enumerator = range.GetEnumerator();
				try {
					while (enumerator.MoveNext()) {
						count++;
					}
				}
				finally {
					var disposable = enumerator as System.IDisposable;
					disposable?.Dispose();
				}
				return count;
			}

			public bool IsReadOnly => true;

			public IEnumerator GetEnumerator() {
				return range.GetEnumerator();
			}

			IEnumerator<object> IEnumerable<object>.GetEnumerator() {
				return new CastEnumerator(range.GetEnumerator());
			}

			void ICollection<object>.Add(object item) {
				throw new System.NotImplementedException("This method is not supported by this read-only collection");
			}

			void ICollection<object>.CopyTo(object[] array, int arrayIndex) {
				foreach (var current in range) {
					array.SetValue(current, arrayIndex++);
				}
			}

			public override bool Equals(object obj) {
				return base.Equals(obj);
			}

			public override int GetHashCode() {
				return base.GetHashCode();
			}

			private sealed class CastEnumerator : IEnumerator<object> {
				private readonly IEnumerator range;

				internal CastEnumerator(IEnumerator range) {
					this.range = range;
				}

				public object Current => range.Current;

				object IEnumerator.Current => range.Current;

				public void Dispose() {
					// Same rule as in Contains: the wrapped enumerator is disposed only if it
					// implements IDisposable.
					var disposable = range as System.IDisposable;
					disposable?.Dispose();
				}

				public bool MoveNext() {
					return range.MoveNext();
				}

				public void Reset() {
					// Reset is forwarded, so whether it works depends on the source enumerator.
					range.Reset();
				}
			}
		} // SizeAccessorCollection

	}
}
