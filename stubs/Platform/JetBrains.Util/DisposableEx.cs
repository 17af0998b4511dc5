// Stand-in for the platform's helpers of disposables.
using System;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Util
{
  public static class DisposableEx
  {
    /// <summary>Disposes each of the items, each even when one before threw; what they threw is thrown together after.</summary>
    public static void DisposeAll<T>(this IEnumerable<T> items) where T : IDisposable
    {
      var errors = new List<Exception>();
      foreach (var item in items.ToList())
      {
        try
        {
          item.Dispose();
        }
        catch (Exception exception)
        {
          errors.Add(exception);
        }
      }
      if (errors.Count > 0)
        throw new AggregateException(errors);
    }
  }
}
