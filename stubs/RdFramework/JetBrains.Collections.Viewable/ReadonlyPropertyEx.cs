// Stand-in for the protocol framework's helpers of read-only properties: a property of a value made from another's,
// and a read-only view of a property.
using System;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Util;

namespace JetBrains.Collections.Viewable
{
  public static class ReadonlyPropertyEx
  {
    /// <summary>A property whose value is made from the source's, now and on each change while the lifetime lives; the
    /// name is for reading only.</summary>
    public static IViewableProperty<TResult> Select<T, TResult>(this IReadonlyProperty<T> source, Lifetime lifetime, string name, Func<T, TResult> select)
    {
      var result = new ViewableProperty<TResult>();
      source.Advise(lifetime, value => result.Value = select(value));
      return result;
    }

    /// <summary>The property as read-only, while the lifetime lives.</summary>
    public static IReadonlyProperty<T> AsReadOnly<T>(this IViewableProperty<T> property, Lifetime lifetime) =>
      property as IReadonlyProperty<T> ?? new ReadOnlyView<T>(property);

    private sealed class ReadOnlyView<T> : IReadonlyProperty<T>
    {
      private readonly IViewableProperty<T> myProperty;

      public ReadOnlyView(IViewableProperty<T> property) => myProperty = property;

      public T Value => myProperty.Value;

      public Maybe<T> Maybe => myProperty.HasValue ? new Maybe<T>(myProperty.Value) : default;

      public ISource<T> Change => myProperty.Change;

      public void Advise(Lifetime lifetime, Action<T> handler) => myProperty.Advise(lifetime, handler);
    }
  }
}
