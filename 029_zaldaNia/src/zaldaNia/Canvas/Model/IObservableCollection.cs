using System.Collections.Generic;
using System.Reflection;

namespace zaldaNia.Canvas.Model
{
  /// <summary>
  /// A collection that tells when an item is added, removed or changed.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public interface IObservableCollection<T> : ICollection<T>
  {
    event SelectionChangedHandler<T> ItemAdded;

    event SelectionChangedHandler<T> ItemRemoved;

    event SelectionChangedHandler<T> ItemChanged;
  }
}
