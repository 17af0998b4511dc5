using System;
using System.Collections.Generic;

namespace zaldaNia.jalsaTro.Util
{
	/// <summary>
	/// Bridges the collections of this namespace to the framework's collection interfaces.
	/// </summary>
	public static class CollectionHelper
	{
		/// <summary>Copies the elements of c, in iteration order, into array from index on.</summary>
		public static void CopyTo(ICollection c, Array array, int index)
		{
			for (IIterator it = c.GetIterator(); it.HasNext; )
			{
				array.SetValue(it.Next(), index++);
			}
		}

		/// <summary>An enumerator over the elements that an iterator yields.</summary>
		public sealed class EnumeratorAdapter<T> : IEnumerator<T>
		{
			private IIterator iterator;
			private T current;

			public EnumeratorAdapter(IIterator iterator)
			{
				this.iterator = iterator;
			}

			public T Current
			{
				get { return current; }
			}

			object System.Collections.IEnumerator.Current
			{
				get { return current; }
			}

			public bool MoveNext()
			{
				if (!iterator.HasNext)
				{
					return false;
				}
				current = (T) iterator.Next();
				return true;
			}

			public void Reset()
			{
				throw new NotSupportedException();
			}

			public void Dispose()
			{
			}
		}
	}
}
