/*
 * Holds an immutable pair of nullable objects with value equality, so it can serve as a composite
 * key in hashed collections; the Create overloads nest pairs to hold up to five values.
 */
using System;
using System.Text;

namespace zaldaNia.jalsaTro.Algorithms.Util {

  [System.Serializable()]
  public sealed class ObjectPair {
    public readonly System.Object First, Second;

    public sealed override System.Boolean Equals(System.Object o) {
      // Two pairs are equal when both components are equal, where null matches only null.
      return this==o || o is ObjectPair && (First==null ? ((ObjectPair)o).First==null : First.Equals(((ObjectPair)o).First)) 
        && (Second==null ? ((ObjectPair)o).Second==null : Second.Equals(((ObjectPair)o).Second));
    }

    public sealed override int GetHashCode() {
      // Second's hash is shifted right as unsigned before the XOR, so swapping the two components
      // usually changes the hash; when both are null the hash is a fixed constant.
      return First==null ? (Second==null ? 666 : (int)((uint)Second.GetHashCode()>>1)) : (Second==null ? First.GetHashCode() : First.GetHashCode()^(int)((uint)Second.GetHashCode()>>1));
    }

    public ObjectPair(System.Object o1, System.Object o2) {
      this.First = o1;
      this.Second = o2;
    }

    public override System.String ToString() {
      System.Text.StringBuilder sb = new System.Text.StringBuilder(50);
      sb.Append('[');
      sb.Append(First);
      sb.Append(':');
      sb.Append(Second);
      sb.Append(']');
      return sb.ToString();
    }

    public static System.Object Create(System.Object o1, System.Object o2) {
      return new ObjectPair(o1, o2);
    }
      
    public static System.Object Create(System.Object o1, System.Object o2, System.Object o3) {
      return new ObjectPair(o1, new ObjectPair(o2, o3));
    }
      
    /// <summary>
    /// Nesting goes to the right: Create(a, b, c, d) builds [a:[b:[c:d]]], so equality needs the
    /// same values in the same order.
    /// </summary>
    public static System.Object Create(System.Object o1, System.Object o2, System.Object o3, System.Object o4) {
      return new ObjectPair(o1, new ObjectPair(o2, new ObjectPair(o3, o4)));
    }
      
    public static System.Object Create(System.Object o1, System.Object o2, System.Object o3, System.Object o4, System.Object o5) {
      return new ObjectPair(o1, new ObjectPair(o2, new ObjectPair(o3, new ObjectPair(o4, o5))));
    }
  }
}
