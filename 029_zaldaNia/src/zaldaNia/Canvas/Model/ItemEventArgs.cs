/*
 * Event data that carries one item of any type, set once at construction.
 */
using System;
namespace zaldaNia.Canvas.Model {
	public class ItemEventArgs<T> : EventArgs {
		private readonly T item;
		public ItemEventArgs(T item) { this.item = item; }
		public T Item { get { return item; } }
	}
}
