/*
 * Keeps a list of kq0M entries for each object in a CAMh map that comes from a graph's provider,
 * and copies those entries when objects are copied. CopyEntries uses a dictionary from originals
 * to copies and returns an AddedEntry record for each entry it adds. RemoveEntries takes those
 * records and removes the same entries again.
 */
using System.Collections.Generic;

namespace qAP9
{
	internal class ClipboardEntryMapping
	{
		private ClipboardEntryMapping()
		{
		}

		/// <summary>
		/// Returns null when the graph has no provider for wqu7.Uquk, or when the provider's value
		/// is not a CAMh.
		/// </summary>
		internal static CAMh GetMap(LqyC graph)
		{
			IDataProvider provider = graph.ijb7(wqu7.Uquk);
			CAMh map = null;
			bool flag = provider != null;
			if (flag)
			{
				object obj = provider.Get(graph);
				bool flag2 = obj is CAMh;
				if (flag2)
				{
					map = (CAMh)obj;
				}
			}
			return map;
		}

		internal class AddedEntry
		{
			private readonly object owner;
			private readonly kq0M entry;

			internal AddedEntry(object owner, kq0M entry)
			{
				this.owner = owner;
				this.entry = entry;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public virtual object GetOwner()
			{
				return this.owner;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public virtual kq0M GetEntry()
			{
				return this.entry;
			}
		}

		/// <summary>
		/// On first use, stores a new qqOh under the item, so callers can append to the result
		/// without a null check.
		/// </summary>
		private static IList<object> GetOrCreateList(object item, CAMh map)
		{
			bool num = map.Get(item) == null;
			if (num)
			{
				map.Set(item, new qqOh());
			}
			return (IList<object>)map.Get(item);
		}

		/// <summary>
		/// Each record's entry is removed from its owner's list, and the owner's mapping is set to
		/// null once mqf8.b returns true for that list.
		/// </summary>
		internal static void RemoveEntries(CAMh map, IList<object> addedEntries)
		{
			bool num = map != null && addedEntries != null;
			if (num)
			{
				IIterator cursor = mqf8.c<object>(addedEntries);
				while (cursor.HasNext())
				{
					ClipboardEntryMapping.AddedEntry added = (ClipboardEntryMapping.AddedEntry)cursor.Next();
					IList<object> list = (IList<object>)map.Get(added.GetOwner());
					bool num2 = list == null;
					if (!num2)
					{
						list.Remove(added.GetEntry());
						bool flag = mqf8.b<object>(list);
						if (flag)
						{
							map.Set(added.GetOwner(), null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Suppose item A has an entry that targets B. If copies maps A to A2 and B to B2, A2 gets
		/// a new entry targeting B2. If only B is copied, A itself gets that entry. If only A is
		/// copied, A2 shares A's original entry object.
		/// </summary>
		internal static Lqf3 CopyEntries(IList<object> items, CAMh map, IDictionary<object, object> copies)
		{
			Lqf3 added = new Lqf3();
			bool num = map != null;
			if (num)
			{
				IIterator itemCursor = mqf8.c<object>(items);
				while (itemCursor.HasNext())
				{
					object item = itemCursor.Next();
					IList<object> list = (IList<object>)map.Get(item);
					bool flag = list != null;
					if (flag)
					{
						object itemCopy = copies[item];
						Lqf3 newEntries = new Lqf3();
						IIterator entryCursor = mqf8.c<object>(list);
						while (entryCursor.HasNext())
						{
							kq0M entry = (kq0M)entryCursor.Next();
							object target = entry.c();
							object targetCopy = copies[target];
							bool hasItemCopy = itemCopy != null;
							bool flag2 = targetCopy != null;
							if (flag2)
							{
								kq0M newEntry = new kq0M(entry.b(), targetCopy, entry.d(), entry.a());
								if (hasItemCopy)
								{
									ClipboardEntryMapping.GetOrCreateList(itemCopy, map).Add(newEntry);
									added.Add(new ClipboardEntryMapping.AddedEntry(itemCopy, newEntry));
								}
								else
								{
									// These are passed with list to mqf8.b only after the loop
									// over list has finished.
									newEntries.Add(newEntry);
									added.Add(new ClipboardEntryMapping.AddedEntry(item, newEntry));
								}
							}
							else if (hasItemCopy)
							{
								ClipboardEntryMapping.GetOrCreateList(itemCopy, map).Add(entry);
								added.Add(new ClipboardEntryMapping.AddedEntry(itemCopy, entry));
							}
						}
						mqf8.b<object>(list, newEntries);
					}
				}
			}
			return added;
		}
	}
}
