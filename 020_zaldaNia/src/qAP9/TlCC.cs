/*
 * Holds a list of LqyC entries and answers four lookups by forwarding them to a second hlJ2. The
 * parameterless constructor uses an empty list and EmptyProvider, so every lookup then returns
 * null.
 */
using grcoa = zaldaNia.Collections;
using OhpsUltraObfuscation;
using zaldaNia.Algorithms;



namespace qAP9
{
	public class TlCC : hlJ2
	{
		private grcoa::Lqf3 entries;

		private hlJ2 delegateProvider;

		internal TlCC() : this(new grcoa::Lqf3(0), new TlCC.EmptyProvider())
		{
		}

		internal TlCC(grcoa::Lqf3 entries, hlJ2 delegateProvider)
		{
			this.entries = entries;
			this.delegateProvider = delegateProvider;
		}

		
		public virtual int rYu2()
		{
			return entries.get_Count();
		}

		[NotNull]
		public virtual LqyC mYub(int index)
		{
			// An out-of-range index is thrown again with both the index and the list size in the
			// message.
			try
			{
				return (LqyC)entries.get_Item(index);
			}
			catch (global::System.IndexOutOfRangeException)
			{
				throw new global::System.IndexOutOfRangeException(string.Concat("Index: ", index.ToString(), ", Size: ", entries.get_Count().ToString()));
			}
		}

		
		public virtual wlJE wYhr(zaldaNia.Algorithms.Edge edge)
		{
			return delegateProvider.wYhr(edge);
		}

		
		public virtual alJi vYYU(rAp6 node)
		{
			return delegateProvider.vYYU(node);
		}

		
		public virtual alJM YYYF(gAYd key)
		{
			return delegateProvider.YYYF(key);
		}

		
		public virtual HlJe MYYT(PAYe key)
		{
			return delegateProvider.MYYT(key);
		}

		/// <summary>
		/// Provider whose every lookup returns null; the default constructor uses it.
		/// </summary>
		private sealed class EmptyProvider : hlJ2
		{
			public EmptyProvider()
			{
			}

		
			public alJi vYYU(rAp6 node)
			{
				return null;
			}

		
			public wlJE wYhr(zaldaNia.Algorithms.Edge edge)
			{
				return null;
			}

		
			public alJM YYYF(gAYd key)
			{
				return null;
			}

		
			public HlJe MYYT(PAYe key)
			{
				return null;
			}
		}
	}
}
