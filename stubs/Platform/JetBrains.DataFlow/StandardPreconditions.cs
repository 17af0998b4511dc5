// Stand-in for the platform's standard preconditions of properties: a property made read-only with a token takes new
// values only through that token, so that only its owner sets it; a signal made read-only so is fired only through it.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class StandardPreconditions
  {
    /// <summary>Turns the property read-only for all but the token; returns the property.</summary>
    public static IProperty<T> EnsureReadonly<T>(this IProperty<T> property, ReadonlyToken token)
    {
      AsProperty(property).MakeReadonly(token);
      return property;
    }

    /// <summary>Turns the list read-only for all but the token; returns the list.</summary>
    public static ListEvents<T> EnsureReadonly<T>(this ListEvents<T> list, ReadonlyToken token)
    {
      list.MakeReadonly(token);
      return list;
    }

    /// <summary>Sets the value through the token that the property was made read-only with.</summary>
    public static void SetValue<T>(this IProperty<T> property, T value, ReadonlyToken token) => AsProperty(property).SetValue(value, token);

    /// <summary>Sets the value through the token for the lifetime: the property takes its default back when it ends.</summary>
    public static void SetValue<T>(this IProperty<T> property, Lifetime lifetime, T value, ReadonlyToken token)
    {
      property.SetValue(value, token);
      lifetime.OnTermination(() => property.SetValue(default(T), token));
    }

    /// <summary>Turns the signal read-only for all but the token, for the lifetime; returns the signal.</summary>
    public static SimpleSignal EnsureReadonly(this SimpleSignal signal, Lifetime lifetime, ReadonlyToken token)
    {
      signal.EnsureReadonly(lifetime, token);
      return signal;
    }

    /// <summary>Fires the value through the token that the signal was made read-only with.</summary>
    public static void Fire<T>(this ISignal<T> signal, T value, ReadonlyToken token) => ((Signal<T>) signal).Fire(value, token);

    private static Property<T> AsProperty<T>(IProperty<T> property) =>
      property as Property<T> ?? throw new ArgumentException("Only a Property can be made read-only.", nameof(property));

    /// <summary>The right to set the properties made read-only with it; the name is for messages.</summary>
    public sealed class ReadonlyToken
    {
      private readonly string myName;

      public ReadonlyToken(string name)
      {
        myName = name;
      }

      public override string ToString() => myName;
    }
  }
}
