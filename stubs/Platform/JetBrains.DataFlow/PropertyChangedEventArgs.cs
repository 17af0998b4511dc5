// Stand-in for the platform's arguments of a property's change: the new value, and the old one when the arguments are
// made while a property fires its change (the old value is kept, per thread, for as long as it fires).
using System;
using System.Collections.Generic;

namespace JetBrains.DataFlow
{
  public sealed class PropertyChangedEventArgs<T>
  {
    [ThreadStatic] private static Stack<T> ourFiringOld;

    public PropertyChangedEventArgs(T newValue)
    {
      New = newValue;
      if (ourFiringOld != null && ourFiringOld.Count > 0)
      {
        Old = ourFiringOld.Peek();
        HasOld = true;
      }
    }

    public PropertyChangedEventArgs(T oldValue, T newValue)
    {
      Old = oldValue;
      HasOld = true;
      New = newValue;
    }

    public T New { get; }

    /// <summary>The arguments of a change always carry the new value.</summary>
    public bool HasNew => true;

    /// <summary>The value before the change; the default when there is none.</summary>
    public T Old { get; }

    public bool HasOld { get; }

    /// <summary>The new value, or the default when there is none.</summary>
    public T GetNewOrNull() => New;

    /// <summary>Runs the firing of a property's change from the old value: arguments made meanwhile on this thread have it.</summary>
    internal static void Firing(T old, Action fire)
    {
      if (ourFiringOld == null)
        ourFiringOld = new Stack<T>();
      ourFiringOld.Push(old);
      try
      {
        fire();
      }
      finally
      {
        ourFiringOld.Pop();
      }
    }
  }
}
