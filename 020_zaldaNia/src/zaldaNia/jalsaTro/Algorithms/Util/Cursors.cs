namespace zaldaNia.jalsaTro.Algorithms.Util
{
	using IIterator = zaldaNia.jalsaTro.Util.IIterator;

	/// <summary>
	/// Helping class that provides implementations of <seealso cref="Cursor"/> for a number of commonly required scenarios.
	/// </summary>
	public sealed class Cursors
	{
		private Cursors()
		{
		}

		/// <summary>
		/// Emits the elements of the cursor to the specified array. </summary>
		/// <param name="cursor"> The elements to be emitted. </param>
		/// <param name="dest"> The array to hold the results.  If specified, it must be large enough to hold the whole cursor. </param>
		/// <returns> The array containing the results.  If no array was specified, a new array will be created. </returns>
		public static object[] ToArray(Cursor cursor, object[] dest)
		{
			if (dest == null)
			{
				// A new array is sized from cursor.Size. A given array is filled from index 0,
				// starting wherever the cursor currently is.
				dest = new object[cursor.Size];
			}
			int i = 0;
			while (cursor.Ok)
			{
				dest[i] = cursor.Current;
				i++;
				cursor.Next();
			}
			return dest;
		}

		/// <summary>
		/// Creates a new Cursor instance on top of the specified collection.  All cursoral operations except
		/// <seealso cref="Cursor.Previous2"/> and <seealso cref="Cursor.SeekToEnd"/> are supported. </summary>
		/// <param name="c"> The <seealso cref="zaldaNia.jalsaTro.Util.ICollection"/> to iterate over. </param>
		public static Cursor ToCursor(zaldaNia.jalsaTro.Util.ICollection c)
		{
			return new CollectionCursor(CollectionAdapter.AsCollection(c));
		}

		/// <summary>
		/// Creates a new Cursor instance on top of the specified collection.  All cursoral operations except
		/// <seealso cref="Cursor.Previous2"/> and <seealso cref="Cursor.SeekToEnd"/> are supported. </summary>
		/// <param name="c"> The <seealso cref="System.Collections.Generic.ICollection&lt;T&gt;"/> to iterate over. </param>
		public static Cursor ToCursor<T>(System.Collections.Generic.ICollection<T> c)
		{
			return new CollectionCursor(CollectionAdapter.AsCollection(c));
		}

		/// <summary>
		/// Returns an iterator-facade to the cursor that provides a typical HasNext property derived from the status information
		/// of the cursor.  Removal is not supported.  </summary>
		/// <param name="cursor"> the cursor to wrap around </param>
		/// <returns> an iterator view on the cursor </returns>
		public static IIterator AsEnumerator(Cursor cursor)
		{
			return new CursorEnumerator(cursor);
		}

		/// <summary>
		/// Returns an iterator-facade to the cursor that traverses the cursor backwards, starting at its last element.
		/// Removal is not supported.  </summary>
		/// <param name="cursor"> the cursor to wrap around </param>
		/// <returns> an iterator view on the cursor </returns>
		public static IIterator AsDestructiveEnumerator(Cursor cursor)
		{
			return new DestructiveCursorEnumerator(cursor);
		}

		/// <summary>
		/// Returns a cursor view on the the concatenation of both cursors.  Both cursors will be traversed, the traversal beginning
		/// at the first element of the first cursor and ending at the last element of the second one.  </summary>
		/// <param name="c1"> the first cursor </param>
		/// <param name="c2"> the second cursor </param>
		/// <returns> a cursor view on the concatenation of both cursors </returns>
		public static Cursor Concat(Cursor c1, Cursor c2)
		{
			return new ConcatCursor(c1, c2);
		}

		private sealed class CollectionCursor : Cursor
		{
			private zaldaNia.jalsaTro.Util.ICollection collection;
			private IIterator iterator;
			private bool hasCurrent;
			private object current;

			public CollectionCursor(zaldaNia.jalsaTro.Util.ICollection collection)
			{
				this.collection = collection;
				Reset2();
			}

			/// <summary>
			/// Reads lazily: the iterator is advanced only when Current or Next first needs the
			/// element, so Ok can check HasNext without using up an element.
			/// </summary>
			private object Fetch()
			{
				if (this.hasCurrent)
				{
					return current;
				}
				this.hasCurrent = true;
				return current = this.iterator.Next();
			}

			public object Current
			{
				get
				{
					return Fetch();
				}
			}

			public void Next()
			{
				Fetch();
				// Next on a fresh position consumes one element before dropping it.
				this.hasCurrent = false;
			}

			public bool Ok
			{
				get
				{
					// True when an element has been fetched but not yet passed, or when the
					// iterator has more elements.
					return this.hasCurrent || this.iterator.HasNext;
				}
			}

			public void Previous2()
			{
				throw new System.NotSupportedException("Not supported (Iterator-backed!)");
			}

			public int Size
			{
				get
				{
					return collection.Count;
				}
			}

			public void Reset2()
			{
				this.iterator = collection.GetIterator();
				this.hasCurrent = false;
			}

			public void SeekToEnd()
			{
				throw new System.NotSupportedException("Not supported (Iterator-backed)!");
			}
		}

		private sealed class CursorEnumerator : IIterator
		{
			private readonly Cursor cursor;
			public CursorEnumerator(Cursor cursor)
			{
				this.cursor = cursor;
			}

			public bool HasNext
			{
				get
				{
					return cursor.Ok;
				}
			}

			public object Next()
			{
				if (cursor.Ok)
				{
					object o = cursor.Current;
					cursor.Next();
					return o;
				}
				throw new System.InvalidOperationException();
			}

			public void Remove()
			{
				throw new System.NotSupportedException("Removal not supported in Cursors!");
			}
		}

		private sealed class DestructiveCursorEnumerator : IIterator
		{
			private readonly Cursor cursor;
			public DestructiveCursorEnumerator(Cursor cursor)
			{
				this.cursor = cursor;
				// Starts at the last element and walks backwards, so the cursor must support
				// SeekToEnd and Previous2.
				cursor.SeekToEnd();
			}

			public bool HasNext
			{
				get
				{
					return cursor.Ok;
				}
			}

			public object Next()
			{
				if (cursor.Ok)
				{
					object o = cursor.Current;
					cursor.Previous2();
					return o;
				}
				throw new System.InvalidOperationException();
			}

			public void Remove()
			{
				throw new System.NotSupportedException("Removal not supported in Cursors!");
			}
		}

		private class ConcatCursor : Cursor
		{
			private readonly Cursor c1;
			private readonly Cursor c2;
			private Cursor current;
			public ConcatCursor(Cursor c1, Cursor c2)
			{
				this.c1 = c1;
				this.c2 = c2;
				Reset2();
			}

			public virtual void Reset2()
			{
				c1.Reset2();
				c2.Reset2();
				// An empty first cursor is skipped at once, so that Ok and Current reflect the
				// second cursor.
				if (c1.Ok)
				{
					current = c1;
				}
				else
				{
					current = c2;
				}
			}

			public virtual void SeekToEnd()
			{
				c1.SeekToEnd();
				c2.SeekToEnd();
				// The mirror of Reset2: an empty second cursor leaves the position on the end of
				// the first.
				if (c2.Ok)
				{
					current = c2;
				}
				else
				{
					current = c1;
				}
			}

			public virtual void Next()
			{
				current.Next();
				if (!current.Ok)
				{
					// Only moves forward from c1 to c2; running past the end of c2 leaves Ok
					// false.
					if (current == c1)
					{
						current = c2;
						c2.Reset2();
					}
				}
			}

			public virtual void Previous2()
			{
				current.Previous2();
				if (!current.Ok)
				{
					// Only moves backward from c2 to c1; running past the start of c1 leaves Ok
					// false.
					if (current == c2)
					{
						current = c1;
						c1.SeekToEnd();
					}
				}
			}

			public virtual bool Ok
			{
				get
				{
					return current.Ok;
				}
			}

			/// <summary>
			/// Steps forward and wraps around to the start when it runs past the end.
			/// </summary>
			public virtual void testNext()
			{
				Next();
				if (!Ok)
				{
					Reset2();
				}
			}

			/// <summary>
			/// Steps backward and wraps around to the end when it runs past the start.
			/// </summary>
			public virtual void testPrev()
			{
				Previous2();
				if (!Ok)
				{
					SeekToEnd();
				}
			}

			public virtual object Current
			{
				get
				{
					return current.Current;
				}
			}

			public virtual int Size
			{
				get
				{
					return c1.Size + c2.Size;
				}
			}
		}
	}

}
