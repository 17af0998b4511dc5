// Stand-in for the platform's flag of a collection whose changes can be followed: whether it is empty (or not), now and after each
// change while the lifetime lasts.
using System.Linq;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class CollectionEventsIsEmptyEx
  {
    public static IProperty<bool> CreateIsEmpty<T>(this ICollectionEvents<T> collection, Lifetime lifetime)
    {
      var isEmpty = new Property<bool>(lifetime, "IsEmpty", !collection.Any());
      collection.AddRemove.Advise(lifetime, _ => isEmpty.Value = !collection.Any());
      return isEmpty;
    }

    public static IProperty<bool> CreateIsNotEmpty<T>(this ICollectionEvents<T> collection, Lifetime lifetime)
    {
      var isNotEmpty = new Property<bool>(lifetime, "IsNotEmpty", collection.Any());
      collection.AddRemove.Advise(lifetime, _ => isNotEmpty.Value = collection.Any());
      return isNotEmpty;
    }
  }
}
