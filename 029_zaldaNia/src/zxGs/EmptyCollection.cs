/*
 * Provides a shared read-only ICollection<T> with no items: queries report nothing, removal and
 * clearing do nothing, and adding throws NotSupportedException.
 */
namespace zxGs {
  using global::System.Collections;
  using global::System.Collections.Generic;
  
  
  internal sealed class EmptyCollection<T> : ICollection<T> { 
    
    /// <summary>
    /// Private so that the static Instance below is the only object of each closed type.
    /// </summary>
    private EmptyCollection() {
    }
    
    public void Add(T item) {
      throw new global::System.NotSupportedException("This is an empty collection.");
    }
    
    public void Clear() {
    }
    
    public bool Contains(T item) {
      return false;
    }
    
    public void CopyTo(T[] array, int arrayIndex) {
    }
    
    public bool Remove(T item) {
      return false;
    }
    
    public int Count {
      get {
        return 0;
      }
    }
    
    public bool IsReadOnly {
      get {
        return true;
      }
    }
    
    public IEnumerator<T> GetEnumerator() {
      // Hands out the enumerator held in f30r<T>.t30o rather than creating one per call.
      return f30r<T>.t30o;
    }
    
    global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() {
      return this.GetEnumerator();
    }
    
    [Fxfb]
    public static readonly ICollection<T> Instance = new EmptyCollection<T>();
  }
}
