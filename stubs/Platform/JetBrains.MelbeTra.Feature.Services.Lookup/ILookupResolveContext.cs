// Stand-in for the completion engine's context in which a lookup's items are resolved: entered for a scope.
using System;

namespace JetBrains.MelbeTra.Feature.Services.Lookup
{
  public interface ILookupResolveContext
  {
    IDisposable EnableInScope();
  }
}
