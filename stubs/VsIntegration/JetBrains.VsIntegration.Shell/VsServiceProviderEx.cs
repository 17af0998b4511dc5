// Stand-in for the IDE integration's access to Visual Studio's services: a service asked for by its service type and
// taken as the interface wanted.
using System;
using JetBrains.Util;
using JetBrains.VsIntegration.Util;

namespace JetBrains.VsIntegration.Shell
{
  public static class VsServiceProviderEx
  {
    /// <summary>The service, asked for on first use; null when Visual Studio has none of that type or it isn't of the
    /// interface, which is logged when a logger is given.</summary>
    public static Lazy<TInterface> TryGetServiceLazy<TService, TInterface>(this RawVsServiceProvider provider, ILogger logger) where TInterface : class =>
      new Lazy<TInterface>(() =>
      {
        var service = provider.Value.GetService(typeof(TService)) as TInterface;
        if (service == null)
          logger?.Log(LoggingLevel.WARN, $"No service {typeof(TService).Name} as {typeof(TInterface).Name}");
        return service;
      });

    /// <summary>The service, asked for on first use; null when Visual Studio has none of that type or it isn't of the
    /// interface.</summary>
    public static Lazy<TInterface> TryGetServiceLazy<TService, TInterface>(this RawVsServiceProvider provider) where TInterface : class =>
      provider.TryGetServiceLazy<TService, TInterface>(null);
  }
}
