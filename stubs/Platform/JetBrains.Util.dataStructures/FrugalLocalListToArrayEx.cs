// Stand-in for the platform's copy of a frugal local list's items into an array.
using System.Collections.Generic;

namespace JetBrains.Util.dataStructures
{
  public static class FrugalLocalListToArrayEx
  {
    public static T[] ToArray<T>(this FrugalLocalList<T> list)
    {
      var items = new List<T>();
      foreach (var item in list)
        items.Add(item);
      return items.ToArray();
    }
  }
}
