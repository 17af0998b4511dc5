/*
 * Adapts enumerators between element types by casting each item only when Current is read, so a
 * wrong type throws InvalidCastException at that point rather than earlier.
 */
using System.Collections;
using System.Collections.Generic;

namespace qAP9{
	internal sealed class CastEnumerable<TSource, TResult>:IEnumerable<TResult>{
		private readonly IEnumerable<TSource> source;

		public CastEnumerable(IEnumerable<TSource> b){
			source = b;
		}

		/// <summary>
		/// Only this generic path casts; the non-generic GetEnumerator returns the source
		/// enumerator unchanged.
		/// </summary>
		IEnumerator<TResult> IEnumerable<TResult>.GetEnumerator(){
			return new CastEnumerator<TSource, TResult>(source.GetEnumerator());
		}

		public IEnumerator GetEnumerator(){
			return source.GetEnumerator();
		}
	}

	internal class CastEnumerator<TSource, TResult>:IEnumerator<TResult>{
		private readonly IEnumerator<TSource> inner;

		public CastEnumerator(IEnumerator<TSource> b){
			inner = b;
		}

		public TResult Current{
			// Casting through object lets this compile for unrelated type parameters; the check
			// happens at run time.
			get{ return (TResult) (object) inner.Current; }
		}

		public void Dispose(){
			inner.Dispose();
		}

		public bool MoveNext(){
			return inner.MoveNext();
		}

		public void Reset(){
			inner.Reset();
		}

		object IEnumerator.Current{
			get{ return inner.Current; }
		}
	}

	internal sealed class TypedEnumerator<T>:IEnumerator<T>{
		private readonly IEnumerator inner;

		public TypedEnumerator(IEnumerator b){
			inner = b;
		}

		public T Current{
			get{ return (T) inner.Current; }
		}

		/// <summary>
		/// Does nothing, so the wrapped enumerator is never disposed here.
		/// </summary>
		public void Dispose(){
		}

		public bool MoveNext(){
			return inner.MoveNext();
		}

		public void Reset(){
			inner.Reset();
		}

		object IEnumerator.Current{
			get{ return inner.Current; }
		}
	}
}
