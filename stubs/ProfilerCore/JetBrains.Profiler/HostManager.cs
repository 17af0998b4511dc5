// Stand-in for the profiler's host manager: one local host, which knows the configuration types of this core and
// makes them from their names when a configuration is read back.
using System;
using System.Linq;
using JetBrains.Application;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Configuration.HostParameters;
using JetBrains.Profiler.Configuration.Info;
using JetBrains.Profiler.Configuration.Options;
using JetBrains.Profiler.Factories;

namespace JetBrains.Profiler
{
  [ShellComponent]
  public class HostManager : IHostManager, IHostXmlResurrector
  {
    private static readonly Type[] ourParts = {typeof(IArgument), typeof(IInfo), typeof(IHostOptions), typeof(ICoreOptions), typeof(IHostParameters)};

    public object Resurrect(string typeName)
    {
      var type = typeof(HostManager).Assembly.GetTypes()
        .FirstOrDefault(t => t.Name == typeName && !t.IsAbstract && ourParts.Any(p => p.IsAssignableFrom(t)));
      return type != null ? Activator.CreateInstance(type) : throw new FactoryNotFoundException(typeName);
    }
  }
}
