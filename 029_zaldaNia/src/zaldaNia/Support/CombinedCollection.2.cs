using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Canvas.Model;

namespace zaldaNia.Support
{
	/**
	 * Collection wrapper which treats the two specified collections as a single unified collection.
	 */
	public class CombinedCollection<T, R, S> : IDisposable, IObservableCollection<T>
        where R : T
        where S : T
            {
		/**
		 * Underlying child collections.
		 */
		private readonly IObservableCollection<R> firstCollection2;
		private readonly IObservableCollection<S> secondCollection2;

		/**
		 * Combines the two child collections and forwards their events.
		 */
		public CombinedCollection( IObservableCollection<R> collection1 , IObservableCollection<S> collection2 ) {
			firstCollection2 = collection1;
			secondCollection2 = collection2;
			// Each child event resolves to the overload whose argument type matches that child, R
			// or S, so both children can share one handler name.
			firstCollection2.ItemAdded += ForwardItemAdded;
			secondCollection2.ItemAdded += ForwardItemAdded;
			firstCollection2.ItemRemoved += ForwardItemRemoved;
			secondCollection2.ItemRemoved += ForwardItemRemoved;
			firstCollection2.ItemChanged += ForwardItemChanged;
			secondCollection2.ItemChanged += ForwardItemChanged;
		}

		/**
		 * Event-Handlers
		 * --------------
		 * The following handlers forward the events of the child collections with this collection as sender.
		 */

		/**
		 * Handle events which are thrown by the added element of the second child collection.
		 */
		private void ForwardItemAdded(object sender , ItemEventArgs<S> args) {
			// Handlers are checked for null each time because nobody may have subscribed; with no
			// subscribers the child's event is simply dropped.
			if( ItemAdded != null )
				ItemAdded(this , new ItemEventArgs<T>((T)(object) args.Item));
		}

		/**
		 * Handle events which are thrown by the added element of the first child collection.
		 */
		private void ForwardItemAdded(object sender , ItemEventArgs<R> args) {
			if( ItemAdded != null )
				ItemAdded(this , new ItemEventArgs<T>((T)(object) args.Item));
		}

		/**
		 * Handle events which are thrown by the modified element of the second child collection.
		 */
		private void ForwardItemChanged(object sender , ItemEventArgs<S> args) {
			if( ItemChanged != null )
				ItemChanged(this , new ItemEventArgs<T>((T)(object) args.Item));
		}

		/**
		 * Handle events which are thrown by the modified element of the first child collection.
		 */
		private void ForwardItemChanged(object sender , ItemEventArgs<R> args) {
			if( ItemChanged != null )
				ItemChanged(this , new ItemEventArgs<T>((T)(object) args.Item));
		}

		/**
		 * Handle events which are thrown by the removed element of the second child collection.
		 */
		private void ForwardItemRemoved( object sender , ItemEventArgs<S> args ) {
			if( this.ItemRemoved != null )
				this.ItemRemoved( this , new ItemEventArgs<T>( (T)(object)args.Item ) );
		}

		/**
		 * Handle events which are thrown by the removed element of the first child collection.
		 */
		private void ForwardItemRemoved( object sender , ItemEventArgs<R> args ) {
			if( this.ItemRemoved != null )
				this.ItemRemoved( this , new ItemEventArgs<T>( (T)(object)args.Item ) );
		}

		/**
		 * Public interface realisation: IObservableCollection(Of T)
		 * ----------
		 * Event which is thrown, when a new item is added.
		 */
		public event SelectionChangedHandler<T> ItemAdded;

		/**
		 * Event which is thrown, when an item is removed.
		 */
		public event SelectionChangedHandler<T> ItemRemoved;

		/**
		 * Event which is thrown, when an item is modified.
		 */
		public event SelectionChangedHandler<T> ItemChanged;

		/**
		 * Public interface realisation: ICollection(Of T)
		 * ----------
		 * Adds an item to the combined collection.
		 * Note that this operation is not supported.
		 */
		public void Add( T item ) {
			// Adding is refused because the wrapper cannot tell which child should receive the
			// item; IsReadOnly reports true to match.
			throw new NotSupportedException();
		}

		/**
		 * Clears all items of the two combined collections.
		 */
		public void Clear() {
			//remove the contained items
			firstCollection2.Clear();
			// Each child raises its own removal events while clearing, and those reach subscribers
			// through this wrapper.
			secondCollection2.Clear();
		}

		/**
		 * Returns a boolean value which indicates if the combined collection contains the specified item.
		 */
		public bool Contains( T item ) {
			// An item that is both R and S is searched in the first collection first; the second
			// check runs only when the first misses. An item of neither type returns false without
			// touching either collection.
			if( item is R && firstCollection2.Contains((R) (object) item) ) return true;
			if( item is S && secondCollection2.Contains((S) (object) item) ) return true;
			return false;
		}

		/**
		 * Copies the collection's elements to the specified array, starting at the specified position.
		 */
		public void CopyTo( T [] array , int arrayIndex ) {
			// Example: with 3 items in the first collection and 2 in the second, arrayIndex 4
			// needs an array of at least 9 elements. The check runs before any write, so a
			// too-small array is left untouched.
			if( array.Length >= arrayIndex + Count ) {
				// Items are written in enumeration order, which yields the first collection's
				// items before the second's.
				foreach( var t in this )
					array[arrayIndex++] = t;
			} else
				throw new ArgumentException( "Array too small!" );
		}

		/**
		 * Removes the first occurrence of a specified item in the combined collection.
		 * Note that this operation is not supported.
		 */
		public bool Remove( T item ) {
			throw new NotSupportedException();
		}

		/**
		 * Gets the number of elements actually contained in the combined collection.
		 */
		public int Count {
			// Count is computed on every call, so it always reflects the children's current sizes.
			get { return firstCollection2.Count + secondCollection2.Count; }
		}

		/**
		 * Gets a value indicating whether the combined collection is read-only.
		 */
		public bool IsReadOnly {
			get { return true; }
		}

		/**
		 * Public interface realisation: IEnumerable
		 */
		public IEnumerator<T> GetEnumerator() {
			return new CombinedEnumerator<T , R , S>( firstCollection2.GetEnumerator() , secondCollection2.GetEnumerator() );
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return new CombinedEnumerator<T , R , S>( firstCollection2.GetEnumerator() , secondCollection2.GetEnumerator() );
		}

		/**
		 * Public interface realisation: IDisposable
		 */
		public void Dispose() {
			// Unsubscribing must name the same handlers that were attached in the constructor, or
			// the children keep this wrapper alive and keep forwarding to it.
			firstCollection2.ItemAdded -= ForwardItemAdded;
			secondCollection2.ItemAdded -= ForwardItemAdded;
			firstCollection2.ItemRemoved -= ForwardItemRemoved;
			secondCollection2.ItemRemoved -= ForwardItemRemoved;
			firstCollection2.ItemChanged -= ForwardItemChanged;
			secondCollection2.ItemChanged -= ForwardItemChanged;
		}
    }
}
