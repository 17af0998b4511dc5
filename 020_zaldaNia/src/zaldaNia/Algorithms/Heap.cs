using System;
using zaldaNia.Algorithms.Util;
namespace zaldaNia.Algorithms
{
  /// <remarks>
  /// A binary heap implementation. Each elements's value is associated with a key value.
  /// The heap is a tree where each node's key value is smaller or equal to both its children.
  /// The tree is stored in array layout.
  /// </remarks>
  class Heap
  {
    /// <summary> Heap constructor. </summary>
    public Heap ()
    {
      array = new Vector();
    }

    /// <summary> If the heap is empty, this method returns true. </summary>
    public virtual bool IsEmpty
    {
      get
      {
        return Size() == 0;
      }
    }

    /// <summary>
    /// Returns the number of items in the heap.
    /// </summary>
    public virtual int Size()
    {
      return array.Count();
    }

    // Structure of the heap

    /// <returns>the item at the given array position</returns>
    public virtual HeapItem GetItem(int index)
    {
      return (HeapItem) array.Get(index);
    }


    /// <summary>
    /// Returns the index of the left child node
    /// </summary>
    /// <param name="index">the index of the node in question</param>
    /// <returns></returns>
    private int GetLeftChild (int index)
    {
      return index * 2 + 1;
    }
    /// <summary>
    /// Returns the index of the right child node
    /// </summary>
    /// <param name="index">the index of the node in question</param>
    /// <returns></returns>
    private int GetRightChild (int index)
    {
      return index * 2 + 2;
    }
    /// <summary>
    /// Returns the index of the parent node
    /// </summary>
    /// <param name="index">the index of the node in question</param>
    /// <returns></returns>
    private int GetParent (int index)
    {
      return ((index + 1) / 2) - 1;
    }

    /// <summary>
    /// Returns the left child of an item, or null if there is none.
    /// </summary>
    public virtual HeapItem GetLeftChild (HeapItem item)
    {
      if (GetLeftChild (item.Index) >= array.Count())
        return null;
      return (HeapItem) array.Get(GetLeftChild (item.Index));
    }

    /// <summary>
    /// Returns the right child of an item, or null if there is none.
    /// </summary>
    public virtual HeapItem GetRightChild (HeapItem item)
    {
      if (GetRightChild (item.Index) >= array.Count())
        return null;
      return (HeapItem) array.Get(GetRightChild (item.Index));
    }

    /// <summary>
    /// Returns the parent of an item, or null if the item is the root.
    /// </summary>
    public virtual HeapItem GetParent (HeapItem item)
    {
      if (item == Top)
        return null;
      return (HeapItem) array.Get(GetParent (item.Index));
    }

    /// <summary>
    /// Calculates the height of the heap.
    /// </summary>
    /// <returns> the heap's height</returns>
    public virtual int GetHeight()
    {
      return MathHelper.ToInt (Math.Log (Size()) / Math.Log (2d)) + 1;
    }


    /// <summary>
    /// Detects whether the item has a left child
    /// </summary>
    /// <param name="h">the item in question</param>
    /// <returns></returns>
    public virtual bool HasLeftChild (HeapItem h)
    {
      return GetLeftChild(h) != null;
    }
    /// <summary>
    /// Detects whether the item has a right child
    /// </summary>
    /// <param name="h">the item in question</param>
    /// <returns></returns>
    public virtual bool HasRightChild (HeapItem h)
    {
      return GetRightChild (h) != null;
    }

    readonly Vector array;

    #region heap operations

    /// <summary>
    /// Returns the root item, or null if the heap is empty.
    /// </summary>
    public virtual HeapItem Top
    {
      get
      {
        if (array.IsEmpty())
          return null;
        return (HeapItem) array.Get(0);
      }
    }

    /// <summary>
    /// Returns the item with the smallest key, or null if the heap is empty.
    /// </summary>
    public virtual HeapItem Minimum
    {
      get { return Top; }
    }

    /// <summary>
    /// Adds a value with the given key and returns its heap item.
    /// </summary>
    public virtual HeapItem Add (double keyValue, object value)
    {
      HeapItem item = new HeapItem (this, double.MaxValue, value, array.Count());
      array.Add(item);
      DecreaseKey (item, keyValue);
      return item;
    }

    /// <summary>
    /// Removes the item with the smallest key and returns it.
    /// </summary>
    public virtual HeapItem ExtractMin ()
    {
      HeapItem min = Minimum;
      HeapItem last = (HeapItem) array.Get(array.Count() - 1);
      Exchange (min, last);
      array.SetSize(array.Count() - 1);
      RepairHeapDownwards (last);
      return min;
    }

    /// <summary>
    /// Removes an item from the heap.
    /// </summary>
    public virtual void Remove (HeapItem item)
    {
      DecreaseKey (item, double.MinValue);
      ExtractMin ();
    }

    /// <summary>
    /// Decreases the key of a heap item to keyValue
    /// </summary>
    public virtual void DecreaseKey (HeapItem item, double keyValue)
    {
      item.Key = keyValue;
      while (GetParent (item) != null && GetParent (item).Key > keyValue)
      {
        Exchange (item, GetParent (item));
      }
    }

    /// <summary>
    /// Increases the key of a heap item to keyValue
    /// </summary>
    public virtual void IncreaseKey (HeapItem item, double keyValue)
    {
      item.Key = keyValue;
      RepairHeapDownwards (item);
    }

    /// <summary>
    /// Changes the key of a heap item to keyValue
    /// </summary>
    public virtual void ChangeKey (HeapItem item, double keyValue)
    {
      if (item.Key > keyValue)
      {
        DecreaseKey (item, keyValue);
        return;
      }
      if (item.Key < keyValue)
      {
        IncreaseKey (item, keyValue);
      }
    }
    #endregion heap operations

    #region plain item operations

    /// <summary>
    /// Exchanges the positions of two items in the heap.
    /// </summary>
    /// <param name="item">the first item</param>
    /// <param name="other">the second item</param>
    private void Exchange (HeapItem item, HeapItem other)
    {
      array.Set(item.Index, other);
      array.Set(other.Index, item);
      int index = item.Index;
      item.Index = other.Index;
      other.Index = index;
    }

    /// <summary>
    /// Restores the heap property (parent is smaller than its children)
    /// after the key of an item has been increased
    /// </summary>
    /// <param name="h">the item in question</param>
    public virtual void RepairHeapDownwards (HeapItem h)
    {
      HeapItem childItem = GetLeftChild (h);
      if (childItem == null)
      {
        childItem = GetRightChild (h);
      }
      else if (HasRightChild (h) && GetRightChild (h).Key < childItem.Key)
      {
        // the right child has less cost
        childItem = GetRightChild (h);
      }

      if (childItem != null && childItem.Key < h.Key)
      {
        Exchange (childItem, h);
        RepairHeapDownwards (h);
      }
    }

    #endregion

    #region HeapItem

    internal class HeapItem
    {
      private double keyValue;
      private readonly object value;
      private int index;
      private readonly Heap heap;

      internal HeapItem (Heap heap, double keyValue, object value, int index)
      {
        this.keyValue = keyValue;
        this.value = value;
        this.index = index;
        this.heap = heap;
      }
      public virtual Heap Heap
      {
        get { return heap; }
      }
      public virtual double Key
      {
        get { return keyValue; }
        set { keyValue = value; }
      }
      public virtual int Index
      {
        get { return index; }
        set { index = value; }
      }
      public override string ToString ()
      {
        return "HeapItem [key=" + keyValue + ", value=" + (value != null ? value.ToString() : null) + ", index=" + index + "]";
      }
      public virtual object Value
      {
        get { return value; }
      }

      public virtual void ChangeKey (double newValue)
      {
        heap.ChangeKey (this, newValue);
      }
    }
    #endregion
  }
}
