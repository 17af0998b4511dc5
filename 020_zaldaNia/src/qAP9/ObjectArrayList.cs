/*
 * Keeps objects in a growable array filled from index 0, with size counting the used slots and
 * every slot past size left null. Appends and inserts enlarge the array through Grow or
 * EnsureCapacity, both of which end in SetCapacity. Removals shift later elements left. Structural
 * changes and every reallocation increment the inherited KqIc counter, while rn replaces a value
 * in place without it. Bulk additions use one Array.Copy when the source is another
 * ObjectArrayList and add element by element otherwise.
 */
using System;
using System.Collections.Generic;
using System.Collections;

#nullable disable
namespace qAP9
{
  internal class ObjectArrayList : bqIk, ICloneable
  {
    [NonSerialized]
    private object[] elements;
    private int size;

    /// <summary>
    /// Reserves a fifth more than the source count using integer division, so 10 items start in 12
    /// slots and 3 items start in 3.
    /// </summary>
    public ObjectArrayList(ICollection<object> collection)
      : this(collection.Count + collection.Count / 5)
    {
      this.ro(collection);
    }

    public ObjectArrayList(IEnumerable items)
      : this()
    {
      this.rx(items);
    }

    public ObjectArrayList(int capacity)
    {
      if (capacity < 0)
        throw new ArgumentException("Initial size must not be smaller than 0.");
      this.elements = new object[capacity];
      this.size = 0;
    }

    public ObjectArrayList()
      : this(10)
    {
    }

    public override bool Add(object o)
    {
      ++this.KqIc;
      if (this.size >= this.elements.Length)
        this.Grow();
      this.elements[this.size++] = o;
      return true;
    }

    /// <summary>
    /// index may equal size, which appends. The loop grows until the array is longer than size + 1,
    /// so 9 elements in 10 slots grow to 21 first. Elements from index on move right, walking down
    /// from the end so none is overwritten before it moves.
    /// </summary>
    public override void Insert(int index, object item)
    {
      if (index < 0)
        throw new IndexOutOfRangeException("Index value out of range: " + index.ToString() + " (boundary: " + this.size.ToString() + ")");
      if (index > this.size)
        throw new IndexOutOfRangeException("Index value out of range: " + index.ToString() + " (boundary: " + this.size.ToString() + ")");
      ++this.KqIc;
      for (; this.size + 1 >= this.elements.Length; this.Grow())
        ;
      object[] objArray = this.elements;
      for (int i = this.size; i > index; --i)
        objArray[i] = objArray[i - 1];
      ++this.size;
      objArray[index] = item;
    }

    /// <summary>
    /// Doubling plus one lets an empty array grow too: 0 slots become 1, and 10 become 21.
    /// </summary>
    private void Grow()
    {
      this.SetCapacity(this.elements.Length * 2 + 1);
    }

    /// <summary>
    /// An empty source returns false and leaves the list unchanged. Another ObjectArrayList is
    /// copied in one step after room is reserved. Any other collection is pre-sized once and then
    /// walked with HasNext and Next, each element going through Add.
    /// </summary>
    public override bool ro(ICollection<object> collection)
    {
      if (collection is ObjectArrayList)
      {
        ObjectArrayList other = (ObjectArrayList) collection;
        if (other.size <= 0)
          return false;
        ++this.KqIc;
        this.EnsureCapacity(this.size + other.size);
        Array.Copy((Array) other.elements, 0, (Array) this.elements, this.size, other.size);
        this.size += other.size;
        return true;
      }
      int count = collection.Count;
      if (count <= 0)
        return false;
      this.EnsureCapacity(this.size + count);
      IIterator cursor = mqf8.c<object>(collection);
      while (cursor.HasNext())
        this.Add(cursor.Next());
      return true;
    }

    /// <summary>
    /// A plain enumerable is walked without pre-sizing, and the result is true only if something
    /// was added. An ICollection whose Count is zero returns false; otherwise room for all of it is
    /// reserved first. Either enumerator is disposed if it implements IDisposable.
    /// </summary>
    public override bool rx(IEnumerable items)
    {
      ICollection collection = items as ICollection;
      bool flag = false;
      if (collection == null)
      {
        IEnumerator enumerator = items.GetEnumerator();
        try
        {
          while (enumerator.MoveNext())
          {
            object current = enumerator.Current;
            this.Add(current);
            flag = true;
          }
        }
        finally
        {
          (enumerator as IDisposable)?.Dispose();
        }
        return flag;
      }
      int count = collection.Count;
      if (count <= 0)
        return false;
      this.EnsureCapacity(this.size + count);
      IEnumerator enumerator1 = collection.GetEnumerator();
      try
      {
        while (enumerator1.MoveNext())
        {
          object current = enumerator1.Current;
          this.Add(current);
        }
      }
      finally
      {
        (enumerator1 as IDisposable)?.Dispose();
      }
      return true;
    }

    /// <summary>
    /// index == size is sent to ro before the range checks. A foreign collection is inserted one
    /// element at a time at an advancing index, keeping source order: [x, y] at 1 into [a, b] gives
    /// [a, x, y, b].
    /// </summary>
    public override bool rk(int index, ICollection<object> collection)
    {
      if (index == this.size)
        return this.ro(collection);
      if (index < 0)
        throw new IndexOutOfRangeException("Index value out of range: " + index.ToString() + " (boundary: " + this.size.ToString() + ")");
      if (index > this.size)
        throw new IndexOutOfRangeException("Index value out of range: " + index.ToString() + " (boundary: " + this.size.ToString() + ")");
      ObjectArrayList other;
      if (!(collection is ObjectArrayList))
      {
        if (collection.Count <= 0)
          return false;
        this.EnsureCapacity(this.size + collection.Count);
        for (IIterator cursor = mqf8.c<object>(collection); cursor.HasNext(); ++index)
          this.Insert(index, cursor.Next());
        return true;
      }
      other = (ObjectArrayList) collection;
      if (other.size <= 0)
        return false;
      ++this.KqIc;
      this.EnsureCapacity(this.size + other.size);
      // The tail moves right by other.size to open a gap, and the other list then fills it;
      // Array.Copy copes with source and target overlapping in one array.
      if ((object) collection != (object) this)
      {
        Array.Copy((Array) this.elements, index, (Array) this.elements, index + other.size, this.size - index);
        Array.Copy((Array) other.elements, 0, (Array) this.elements, index, other.size);
      }
      else
      {
        // Inserting the list into itself takes its source from rt(), fetched before the tail
        // moves, and copies that array's Length.
        object[] objArray = this.rt();
        Array.Copy((Array) this.elements, index, (Array) this.elements, index + other.size, this.size - index);
        Array.Copy((Array) objArray, 0, (Array) this.elements, index, objArray.Length);
      }
      this.size += other.size;
      return true;
    }

    public override bool rr()
    {
      return this.size == 0;
    }

    public override int Count => this.size;

    /// <summary>
    /// Removing the last element only clears its slot. Otherwise, with size 4 and index 1, the
    /// elements at 2 and 3 move to 1 and 2, slot 3 is nulled and size becomes 3; nulling drops the
    /// stale reference.
    /// </summary>
    public override object rm(int index)
    {
      if (index < 0 || index >= this.size)
        throw new IndexOutOfRangeException("Index value out of range: " + index.ToString());
      if (index != this.size - 1)
      {
        ++this.KqIc;
        object[] objArray = this.elements;
        object obj = objArray[index];
        --this.size;
        for (int i = index; i < this.size; ++i)
          objArray[i] = objArray[i + 1];
        objArray[this.size] = (object) null;
        return obj;
      }
      ++this.KqIc;
      object obj1 = this.elements[index];
      this.elements[index] = (object) null;
      --this.size;
      return obj1;
    }

    public override bool Remove(object o)
    {
      object[] objArray = this.elements;
      int num = this.size;
      for (int index = 0; index < num; ++index)
      {
        object a = objArray[index];
        if ((o != null ? (o.Equals(a) ? 1 : 0) : (a == null ? 1 : 0)) != 0)
        {
          this.rm(index);
          return true;
        }
      }
      return false;
    }

    public override object rp(int index)
    {
      return index < 0 || index >= this.size ? throw new IndexOutOfRangeException("Index value out of range: " + index.ToString() + " (boundary: " + this.size.ToString() + ")") : this.elements[index];
    }

    /// <summary>
    /// When target is long enough it is filled and returned, and only the slot right after the last
    /// element is nulled: 3 elements in a length-5 target fill 0 to 2, null 3 and leave 4 as it
    /// was.
    /// </summary>
    public override Array ru(Array target)
    {
      Array instance;
      int num;
      if ((num = this.Count) > target.Length)
        instance = gqw7.a(target.GetType().GetElementType(), num);
      else
        instance = target;
      Array.Copy((Array) this.elements, 0, instance, 0, num);
      if (instance.Length > num)
        instance.SetValue((object) null, num);
      return instance;
    }

    /// <summary>
    /// Keeps the capacity and nulls only the used slots; an empty list returns early without
    /// incrementing KqIc.
    /// </summary>
    public override void Clear()
    {
      if (this.size <= 0)
        return;
      ++this.KqIc;
      object[] objArray = this.elements;
      int length = this.size;
      for (int index = 0; index < length; ++index)
        objArray[index] = (object) null;
      this.size = 0;
    }

    public override bool Contains(object item)
    {
      object[] objArray = this.elements;
      int num = this.size;
      if (item != null)
      {
        for (int index = 0; index < num; ++index)
        {
          if (item == objArray[index] || item.Equals(objArray[index]))
            return true;
        }
      }
      else
      {
        for (int index = 0; index < num; ++index)
        {
          if (objArray[index] == null)
            return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Swaps the value in place and returns the old one; KqIc is not incremented.
    /// </summary>
    public override object rn(int index, object item)
    {
      if (index < 0)
        throw new IndexOutOfRangeException("Index value out of range: " + index.ToString() + " (boundary: " + this.size.ToString() + ")");
      if (index >= this.size)
        throw new IndexOutOfRangeException("Index value out of range: " + index.ToString() + " (boundary: " + this.size.ToString() + ")");
      object obj = this.elements[index];
      this.elements[index] = item;
      return obj;
    }

    public override int IndexOf(object item)
    {
      object[] objArray = this.elements;
      int num = this.size;
      for (int index = 0; index < num; ++index)
      {
        if ((item != null ? (item.Equals(objArray[index]) ? 1 : 0) : (objArray[index] == null ? 1 : 0)) != 0)
          return index;
      }
      return -1;
    }

    /// <summary>
    /// The copy gets its own array sized exactly to size and a KqIc of 0, while the elements
    /// themselves are shared with the original. A clone of an empty list holds a zero-length array
    /// that the first Add grows to 1.
    /// </summary>
    public virtual object Clone()
    {
      ObjectArrayList copy = (ObjectArrayList) this.MemberwiseClone();
      copy.KqIc = 0;
      copy.elements = new object[this.size];
      Array.Copy((Array) this.elements, 0, (Array) copy.elements, 0, this.size);
      return (object) copy;
    }

    public virtual void EnsureCapacity(int capacity)
    {
      if (this.elements.Length >= capacity)
        return;
      this.SetCapacity(capacity);
    }

    /// <summary>
    /// Copies only the used slots into the new array; asking for the current length changes nothing
    /// and counts no modification.
    /// </summary>
    private void SetCapacity(int capacity)
    {
      if (capacity == this.elements.Length)
        return;
      ++this.KqIc;
      object[] objArray = new object[capacity];
      Array.Copy((Array) this.elements, 0, (Array) objArray, 0, this.size);
      this.elements = objArray;
    }
  }
}
