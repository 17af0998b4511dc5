// Stand-in for the IDE integration's access to Visual Studio's services: a service asked for by its service type and
// taken as the interface wanted.
using System;

namespace JetBrains.VsIntegration.Interop
{
  public static class ServiceProviderInteropEx
  {
    /// <summary>The service; null when Visual Studio has none of that type or it isn't of the interface.</summary>
    public static TInterface GetService<TService, TInterface>(this IServiceProvider provider) where TInterface : class =>
      provider.GetService(typeof(TService)) as TInterface;
  }
}
