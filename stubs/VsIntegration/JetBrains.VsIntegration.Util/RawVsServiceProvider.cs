// Stand-in for the IDE integration's holder of Visual Studio's service provider, which the host hands in.
using System;

namespace JetBrains.VsIntegration.Util
{
  public class RawVsServiceProvider
  {
    public RawVsServiceProvider(IServiceProvider value)
    {
      Value = value;
    }

    public IServiceProvider Value { get; }
  }
}
