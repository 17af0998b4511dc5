// Stand-in for the platform's components of a data context: all those of the type in the container that the context holds.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Application.DataContext
{
  public static class DataContextAllComponentsEx
  {
    public static IEnumerable<T> GetComponents<T>(this IDataContext context) where T : class =>
      context.GetData(DataContextComponentsEx.ComponentContainer)?.GetComponents<T>() ?? Enumerable.Empty<T>();
  }
}
