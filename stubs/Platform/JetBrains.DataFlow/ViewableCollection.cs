// Stand-in for the platform's collection whose items live as long as its lifetime: the items put in it, in order;
// ended with the lifetime (it is then empty).
using System.Collections;
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public class ViewableCollection<T> : IEnumerable<T>
  {
    private readonly List<T> myItems = new List<T>();

    public ViewableCollection(Lifetime lifetime)
    {
      lifetime.OnTermination(() => myItems.Clear());
    }

    public void Add(T item) => myItems.Add(item);

    public IEnumerator<T> GetEnumerator() => myItems.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
