// Stand-in for the profiler's manager of profiling hosts (the processes that launch and attach the core): it knows the
// factories of the configuration parts, and makes the parts when a configuration is read back.
using System;
using System.Collections.Generic;
using JetBrains.Profiler.Factories;

namespace JetBrains.Profiler
{
  public interface IHostManager : IHostXmlResurrector
  {
    IEnumerable<IHostParametersFactory> HostParametersFactories { get; }

    IEnumerable<IArgumentFactory> ArgumentFactories { get; }

    /// <summary>The factory of the part's type; each throws FactoryNotFoundException for a type it doesn't know.</summary>
    IArgumentFactory GetArgumentFactory(Type type);

    IHostParametersFactory GetHostParametersFactory(Type type);

    IHostParametersFactoryGroup GetHostParametersFactoryGroup(Type hostParametersType);

    IInfoFactory GetInfoFactory(Type type);

    ICoreOptionsFactory GetCoreOptionsFactory(Type type);

    IHostOptionsFactory GetHostOptionsFactory(Type type);
  }
}
