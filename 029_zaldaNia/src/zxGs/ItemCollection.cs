/*
 * Wraps a private List of YxZ2 behind IListEnumerable, exposing append, insert, remove-by-value, a
 * count, read-only indexing and enumeration, while removal by position is refused.
 */
namespace zxGs
{
   using System;
   using System.Collections.Generic;
   using System.Windows;
   using zaldaNia.Geometry;
   using zaldaNia.Utils;

   internal class ItemCollection : IListEnumerable<YxZ2>
   {
      private readonly IList<YxZ2> items;

      public ItemCollection()
      {
         items = new List<YxZ2>();
      }

      public void Add(YxZ2 item)
      {
         items.Add(item);
      }

      public void Insert(int index, YxZ2 item)
      {
         items.Insert(index, item);
      }

      public void Remove(YxZ2 item)
      {
         // Removes only the first equal item; an item that is not present is ignored without
         // error.
         items.Remove(item);
      }

      public void RemoveAt(int index)
      {
         // Always throws, so callers must remove entries by value through Remove.
         throw new NotSupportedException();
      }

      public int Count
      {
         get
         { return items.Count; }
      }

      public YxZ2 this[int index]
      {
         // Get-only; an index outside 0 to Count-1 throws from the underlying list.
         get { return items[index]; }
      }

      public IEnumerator<YxZ2> GetEnumerator()
      {
         return items.GetEnumerator();
      }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
         return items.GetEnumerator();
      }
   }
}
