// Stand-in for the platform's collection that tells of its changes.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace JetBrains.Application.UI.BindableLinq.Interfaces
{
  public interface IBindableCollection<out T> : IEnumerable<T>, INotifyCollectionChanged
  {
  }
}
