/*
 * Presents the items of a sequence of owners as one read-only list, asking a subclass through
 * GetItems for each owner's items. The total Count is cached at construction by summing each
 * owner's item count, and it changes later only through AddOwner, RemoveOwner, IncrementCount and
 * DecrementCount, so callers must report every change to the owners or their items. The indexer
 * walks the owners to find an item by position, and the nested enumerator walks owners and items
 * lazily.
 */
namespace zxGs {
  using global::System;
  using global::System.Collections;
  using global::System.Collections.Generic;
  using global::zaldaNia.Utils;


  internal abstract class FlattenedList<TItem, TOwner> : IListEnumerable<TItem> {
    private readonly IListEnumerable<TOwner> owners;
    /// <summary>
    /// Cached total that bounds the indexer; it does not follow owners or items by itself.
    /// </summary>
    private int count;

    internal FlattenedList(IListEnumerable<TOwner> owners) : base() {
      this.owners = owners;
      foreach (TOwner owner in owners) {
        this.AddOwner(owner);
      }
    }

    protected abstract IListEnumerable<TItem> GetItems(TOwner owner);

    public void AddOwner(TOwner owner) {
      this.count += this.GetItems(owner).Count;
    }

    /// <summary>
    /// Subtracts the owner's current item count, so call it before the owner's items change or the
    /// total no longer matches.
    /// </summary>
    public void RemoveOwner(TOwner owner) {
      this.count -= this.GetItems(owner).Count;
    }

    public void IncrementCount() {
      this.count++;
    }

    public void DecrementCount() {
      this.count--;
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return this.GetEnumerator();
    }

    // Accessors
    #region Accessors

    public IEnumerator<TItem> GetEnumerator() {
      return new FlattenedList<TItem, TOwner>.FlatteningEnumerator(this, this.owners.GetEnumerator());
    }
    #endregion

    // Properties
    #region Properties

    public int Count {
      get {
        return this.count;
      }
    }

    public TItem this[int index] {
      get {
        if (index >= this.count || index < 0) {
          throw new IndexOutOfRangeException("Index not valid");
        }

        // Example: owners with 2 and 3 items, index 3: the first owner gives 0 + 2 <= 3 so offset
        // becomes 2, then 2 + 3 > 3 picks items[1] of the second owner.
        int offset = 0;
        using (IEnumerator<TOwner> enumerator = this.owners.GetEnumerator()) {
          while (enumerator.MoveNext()) {
            TOwner owner = enumerator.Current;
            IListEnumerable<TItem> items = this.GetItems(owner);

            if (offset + items.Count <= index) {
              offset += items.Count;
            } else {
              return items[index - offset];
            }
          }
        }

        // Reached only when the cached count is larger than the number of items the owners really
        // hold.
        throw new InvalidOperationException("This enumerable is in an invalid state");
      }
    }
    #endregion

    #region Nested Types

    private sealed class FlatteningEnumerator : IEnumerator<TItem> {
      private IEnumerator<TOwner> ownerEnumerator;
      private IEnumerator<TItem> itemEnumerator;
      private FlattenedList<TItem, TOwner> list;

      public FlatteningEnumerator(FlattenedList<TItem, TOwner> list, IEnumerator<TOwner> ownerEnumerator) {
        this.ownerEnumerator = ownerEnumerator;
        this.list = list;
      }

      public void Dispose() {
        this.ownerEnumerator.Dispose();
        this.ownerEnumerator = null;
        if (this.itemEnumerator != null) {
          this.itemEnumerator.Dispose();
          this.itemEnumerator = null;
        }
      }

      public bool MoveNext() {
        // Loops so that owners with no items are skipped; itemEnumerator is null before the first
        // call and after the end.
        while (this.itemEnumerator == null || !this.itemEnumerator.MoveNext()) {
          if (!this.ownerEnumerator.MoveNext()) {
            this.itemEnumerator = null;
            return false;
          }

          this.itemEnumerator = this.list.GetItems(this.ownerEnumerator.Current).GetEnumerator();
        }

        return true;
      }

      public void Reset() {
        this.ownerEnumerator.Reset();
        this.itemEnumerator = null;
      }

      public TItem Current {
        get {
          if (this.itemEnumerator != null) {
            return this.itemEnumerator.Current;
          }

          throw new InvalidOperationException("Enumerator not initialized or passed end.");
        }
      }

      object IEnumerator.Current {
        get {
          return this.Current;
        }
      }
    }
    #endregion
  }
}
