// Stand-in for the platform's bindable count of a bindable collection: its number of items, now and after each change.
using System.Collections.Specialized;
using System.Linq;
using JetBrains.Application.UI.BindableLinq.Interfaces;

namespace JetBrains.Application.UI.BindableLinq.Extensions
{
  public static class BindableCollectionCountEx
  {
    public static IBindable<int> Count<T>(this IBindableCollection<T> source)
    {
      var count = new BindableProperty<int>(Enumerable.Count(source));
      source.CollectionChanged += (NotifyCollectionChangedEventHandler) ((sender, args) => count.Value = Enumerable.Count(source));
      return count;
    }
  }
}
