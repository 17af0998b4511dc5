using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace zaldaNia.Layout.Tree
{
  /// <summary>
  /// Implementation of <see cref="System.Collections.Generic.IComparer{T}"/> to sort <see cref="Edge"/> instances.
  /// </summary>
  public class EdgeNodeIdComparer : IComparer<object>, Comparers.IPartialOrder
  {
    ///<summary>
    /// Data provider key that associates each node with a comparable id.
    ///</summary>
    [NotNull]
    public static readonly YMemberInfo<IComparable> NodeOrderComparer = new YMemberInfo<IComparable>(typeof(EdgeNodeIdComparer), "NodeOrderComparer", "NodeOrderComparableDpKey");

    public EdgeNodeIdComparer()
    {
    }
    
    ///<summary>
    /// Compares two edges by the ids associated with their target nodes.
    ///</summary>
    public virtual int Compare(object o1, object o2)
    {
      Node n1 = ((Edge)o1).Target;
      Node n2 = ((Edge)o2).Target;
      IDataProvider data = n1.Graph.GetDataProvider(NodeOrderComparer);
      if (data == null) return 0;
      object o = data.Get(n1);
      object p = data.Get(n2);
      if (!(o is IComparable)) return !(p is IComparable) ? 0 : -1;
      if (!(p is IComparable)) return 1;
      IComparable c = (System.IComparable) o;
      return c.CompareTo(p);
    }
  }
}
