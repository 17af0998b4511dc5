// Stand-in for the profiler's host manager: one local host, which knows the configuration types of this core, has a
// factory for each (launch a program or any .NET process, attach to a process; performance or timeline measurement)
// and makes them from their names when a configuration is read back.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Configuration.HostParameters;
using JetBrains.Profiler.Configuration.Info;
using JetBrains.Profiler.Configuration.Options;
using JetBrains.Profiler.Configuration.Argument;
using JetBrains.Profiler.Factories;
using JetBrains.Profiler.Windows.Argument;
using JetBrains.Profiler.Windows.HostParameters;
using JetBrains.Profiler.Windows.Info;
using JetBrains.Profiler.Windows.Options;

namespace JetBrains.Profiler
{
  [ShellComponent]
  public class HostManager : IHostManager, IHostXmlResurrector
  {

    private static readonly ConfigurationPartFactory[] ourFactories =
    {
      new ConfigurationPartFactory(typeof(StandaloneArgument), "Standalone application"),
      new ConfigurationPartFactory(typeof(EverythingArgument), "Any .NET process"),
      new ConfigurationPartFactory(typeof(AttachArgument), "Attach to process", ProfileMode.Attach),
      new ConfigurationPartFactory(typeof(LocalHostParameters), "Local computer"),
      new ConfigurationPartFactory(typeof(PerformanceInfo), "Performance"),
      new ConfigurationPartFactory(typeof(TimelineInfo), "Timeline"),
      new ConfigurationPartFactory(typeof(CoverageInfo), "Coverage"),
      new ConfigurationPartFactory(typeof(CoreOptions), "Core options"),
      new ConfigurationPartFactory(typeof(HostOptions), "Host options")
    };

    public IEnumerable<IHostParametersFactory> HostParametersFactories => ourFactories.Where(f => typeof(IHostParameters).IsAssignableFrom(f.RelatedType));

    public IEnumerable<IArgumentFactory> ArgumentFactories => ourFactories.Where(f => typeof(IArgument).IsAssignableFrom(f.RelatedType));

    public IArgumentFactory GetArgumentFactory(Type type) => GetFactory(type);

    public IHostParametersFactory GetHostParametersFactory(Type type) => GetFactory(type);

    public IHostParametersFactoryGroup GetHostParametersFactoryGroup(Type hostParametersType) => GetFactory(hostParametersType);

    public IInfoFactory GetInfoFactory(Type type) => GetFactory(type);

    public ICoreOptionsFactory GetCoreOptionsFactory(Type type) => GetFactory(type);

    public IHostOptionsFactory GetHostOptionsFactory(Type type) => GetFactory(type);

    private static ConfigurationPartFactory GetFactory(Type type) =>
      ourFactories.FirstOrDefault(f => f.RelatedType == type) ?? throw new FactoryNotFoundException(type.Name);

    public object Resurrect(string typeName)
    {
      // Only the parts this host has a factory for come back; any other name is unknown to it.
      var type = ourFactories.Select(f => f.RelatedType).FirstOrDefault(t => t.Name == typeName);
      return type != null ? Activator.CreateInstance(type) : throw new FactoryNotFoundException(typeName);
    }
  }
}
