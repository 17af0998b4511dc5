using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// A list of bends.
	/// </summary>
	public class Bends : IListEnumerable<IBend> {
		/// <summary>
		/// The given list is kept, not copied, so changes made through it by the caller show up
		/// here and the reverse.
		/// </summary>
		private readonly IList<IBend> bends;
		
		/// <summary>
		/// Creates a new instance of <see cref="Bends"/> with an empty bends list.
		/// </summary>
		public Bends() : this(new List<IBend>()) {
		}

		/// <summary>
		/// Creates a new instance of <see cref="Bends"/> with the given bends list.
		/// </summary>
		/// <param name="bends">The list of bends.</param>
		public Bends([NotNull] IList<IBend> bends) {
			// Null is refused up front so that every member can use the list without a check.
			if (bends == null) {
				throw new ArgumentNullException("bends");
			}
			this.bends = bends;
		}

		#region Implementation of IListEnumerable<IBend>

		[System.Reflection.Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		IEnumerator IEnumerable.GetEnumerator() {
			return bends.GetEnumerator();
		}

		[System.Reflection.Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		IEnumerator<IBend> IEnumerable<IBend>.GetEnumerator() {
			return bends.GetEnumerator();
		}

		public IBend this[int i] {
			get { return bends[i]; }
		}

		#endregion

		/// <summary>
		/// Adds the given bend to this collection.
		/// </summary>
		/// <param name="index">The index at which the given bend is to be inserted.</param>
		/// <param name="bend">The bend to add.</param>
		/// <seealso cref="Remove"/>
		public void Add(int index, IBend bend) {
			// Index must lie from zero to Count inclusive; Count appends at the end, anything else
			// throws from the list.
			bends.Insert(index, bend);
		}

		/// <summary>
		/// Attempts to remove the first occurrence of the given bend from this collection.   
		/// </summary>
		/// <param name="bend">The bend to remove.</param>
		/// <seealso cref="Add"/>
		public void Remove(IBend bend) {
			// Missing bends are ignored silently; only the first of duplicate entries goes.
			bends.Remove(bend);
		}
	
		/// <summary>
		/// Removes all elements from this collection.
		/// </summary>
		public void Clear() {
			bends.Clear();
		}

		#region Implementation of IListEnumerable<IBend>
		
		/// <summary>
		/// Gets the number of elements in the collection.
		/// </summary>
		public int Count {
			get { return bends.Count; }
		}
		#endregion
	}
}
