/*
 * Cursor helpers for copying a cursor into an array, wrapping a collection as a forward-only
 * cursor of objects, edges or nodes, adapting a cursor to an IIterator in either direction, and
 * joining two cursors end to end. A cursor exposes its current element through sj55 and reports
 * through vj5N whether one exists. It moves forward with fj57 and backward with pj5k, and nj5c
 * puts it at the start while wj5d puts it at the end.
 */
namespace qAP9
{
	using System;
	
	using System.Collections;
	using System.Collections.Generic;
	
	using zaldaNia.Algorithms;
	
	public static class Th3l
	{
		/// <summary>
		/// Copies the elements from the current position to the end and leaves the cursor
		/// exhausted. A null dest is sized by lj5o, the total size, so a cursor that was already
		/// advanced leaves trailing nulls. A dest shorter than the remaining elements throws
		/// IndexOutOfRangeException. Example: a fresh cursor over a, b, c with dest null returns
		/// {a, b, c}.
		/// </summary>
		[NotNull]
		public static object[] hh3h([NotNull] WVYw cursor, [CanBeNull] object[] dest)
		{
			if (dest == null)
			{
				dest = new object[cursor.lj5o];
			}
			int index = 0;
			while (cursor.vj5N())
			{
				dest[index] = cursor.sj55;
				index++;
				cursor.fj57();
			}
			return dest;
		}
		
		[NotNull]
		public static WVYw eh3R<T>([NotNull] System.Collections.Generic.ICollection<T> c)
		{
			return new CollectionCursor<T>(c);
		}
		
		[NotNull]
		public static fqJR Ch3G<T>([NotNull] System.Collections.Generic.ICollection<T> c)
		{
			return new CollectionEdgeCursor<T>(c);
		}
		
		[NotNull]
		public static gqJh kh3P<T>([NotNull] System.Collections.Generic.ICollection<T> c)
		{
			return new CollectionNodeCursor<T>(c);
		}
		
		internal static IIterator CreateForwardIterator(WVYw cursor)
		{
			return new ForwardCursorIterator(cursor);
		}
		
		internal static IIterator CreateBackwardIterator(WVYw cursor)
		{
			return new BackwardCursorIterator(cursor);
		}
		
		[NotNull]
		public static WVYw mh3j([NotNull] WVYw c1, [NotNull] WVYw c2)
		{
			return new ConcatenatedCursor(c1, c2);
		}
		
		/// <summary>
		/// Forward-only cursor over a collection's iterator; backward moves throw
		/// NotSupportedException, so it cannot back BackwardCursorIterator.
		/// </summary>
		private class CollectionCursor<T>: WVYw
		{
			private System.Collections.Generic.ICollection<T> collection;
			
			private IIterator iterator;
			
			/// <summary>
			/// hasCurrent and current buffer one element fetched ahead, so sj55 can be read
			/// repeatedly and vj5N still reports an element the iterator has already handed out.
			/// </summary>
			private bool hasCurrent;
			
			private object current;
			
			public CollectionCursor(System.Collections.Generic.ICollection<T> c)
			{
				this.collection = c;
				nj5c();
			}
			
			private object FetchCurrent()
			{
				if (hasCurrent)
					return current;
				hasCurrent = true;
				
				return current = iterator.Next();
			}
			
			public virtual object sj55
			{
				get
				{
					return FetchCurrent();
				}
			}
			
			/// <summary>
			/// Fetches the current element if it is not yet fetched and then drops it, so advancing
			/// without reading still consumes exactly one element.
			/// </summary>
			public virtual void fj57()
			{
				FetchCurrent();
				hasCurrent = false;
				return;
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			public virtual bool vj5N()
			{
				return hasCurrent || iterator.HasNext();
			}
			
			public virtual void pj5k()
			{
				throw new System.NotSupportedException("Not supported (Iterator-backed!)");
			}
			
			public virtual int lj5o
			{
				get
				{
					return collection.Count;
				}
			}
			
			/// <summary>
			/// Starts over with a fresh iterator from the collection.
			/// </summary>
			public virtual void nj5c()
			{
				iterator = mqf8.c<T>(collection);
				hasCurrent = false;
			}
			
			public virtual void wj5d()
			{
				throw new System.NotSupportedException("Not supported (Iterator-backed)!");
			}
			
			/// <summary>
			/// Advances, and after the last element wraps to the first.
			/// </summary>
			public virtual void qjnW()
			{
				fj57();
				if (!vj5N())
				{
					nj5c();
				}
			}
			
			public virtual void RjnX()
			{
				throw new System.NotSupportedException("Not supported (Iterator-backed!)");
			}
		}
		
		private sealed class CollectionEdgeCursor<T>: CollectionCursor<T>, fqJR, WVYw
		{
			public CollectionEdgeCursor(System.Collections.Generic.ICollection<T> c): base(c)
			{
			}
			
			public zaldaNia.Algorithms.Edge SjnK
			{
				get
				{
					return (zaldaNia.Algorithms.Edge) sj55;
				}
			}
		}
		
		private sealed class CollectionNodeCursor<T>: CollectionCursor<T>, gqJh, WVYw
		{
			public CollectionNodeCursor(System.Collections.Generic.ICollection<T> c): base(c)
			{
			}
			
			public rAp6 qjnJ
			{
				get
				{
					return (rAp6) sj55;
				}
			}
		}
		
		/// <summary>
		/// Next returns the current element and then advances; past the end it throws
		/// InvalidOperationException.
		/// </summary>
		private sealed class ForwardCursorIterator: IIterator
		{
			private readonly WVYw cursor;
			
			public ForwardCursorIterator(WVYw c)
			{
				this.cursor = c;
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			public bool HasNext()
			{
				return cursor.vj5N();
			}
			
			public object Next()
			{
				if (cursor.vj5N())
				{
					object current = cursor.sj55;
					cursor.fj57();
					return current;
				}
				throw new System.InvalidOperationException();
			}
			
			public void Remove()
			{
				throw new System.NotSupportedException("Removal not supported in Cursors!");
			}
		}
		
		/// <summary>
		/// The constructor moves the cursor to its end, and each Next then returns the current
		/// element and steps back.
		/// </summary>
		private sealed class BackwardCursorIterator: IIterator
		{
			private readonly WVYw cursor;
			
			public BackwardCursorIterator(WVYw c)
			{
				this.cursor = c;
				cursor.wj5d();
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			public bool HasNext()
			{
				return cursor.vj5N();
			}
			
			public object Next()
			{
				if (cursor.vj5N())
				{
					object current = cursor.sj55;
					cursor.pj5k();
					return current;
				}
				throw new System.InvalidOperationException();
			}
			
			public void Remove()
			{
				throw new System.NotSupportedException("Removal not supported in Cursors!");
			}
		}
		
		private class ConcatenatedCursor: WVYw
		{
			private readonly WVYw first;
			
			private readonly WVYw second;
			
			/// <summary>
			/// Supplies sj55 and the moves. It switches to second when first runs out going
			/// forward, and back to first when second runs out going backward.
			/// </summary>
			private WVYw active;
			
			public ConcatenatedCursor(WVYw c, WVYw d)
			{
				this.first = c;
				this.second = d;
				nj5c();
			}
			
			/// <summary>
			/// Resets both cursors and starts on first, or on second if first is empty. Example:
			/// first is empty and second holds x, so active is second and sj55 is x.
			/// </summary>
			public virtual void nj5c()
			{
				first.nj5c();
				second.nj5c();
				if (first.vj5N())
				{
					active = first;
					return ;
				}
				active = second;
			}
			
			/// <summary>
			/// Mirrors nj5c: moves both cursors to their end and starts on second unless second is
			/// empty.
			/// </summary>
			public virtual void wj5d()
			{
				first.wj5d();
				second.wj5d();
				if (second.vj5N())
				{
					active = second;
					return ;
				}
				active = first;
			}
			
			/// <summary>
			/// Once first is exhausted, second is reset so that it starts at its first element.
			/// </summary>
			public virtual void fj57()
			{
				active.fj57();
				if (!active.vj5N() && active == first)
				{
					active = second;
					second.nj5c();
				}
			}
			
			public virtual void pj5k()
			{
				active.pj5k();
				if (!active.vj5N() && active == second)
				{
					active = first;
					first.wj5d();
				}
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			public virtual bool vj5N()
			{
				return active.vj5N();
			}
			
			public virtual void qjnW()
			{
				fj57();
				if (!vj5N())
				{
					nj5c();
				}
			}
			
			public virtual void RjnX()
			{
				pj5k();
				if (!vj5N())
				{
					wj5d();
				}
			}
			
			public virtual object sj55
			{
				get
				{
					return active.sj55;
				}
			}
			
			public virtual int lj5o
			{
				get
				{
					return first.lj5o + second.lj5o;
				}
			}
		}
	}
}
