/*
 * Keeps the latest argument and info object of each concrete runtime type, plus the type of the
 * argument added last, so a configurator can later be initialized from them.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Configurator;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Configuration.Argument;
using JetBrains.Profiler.Configuration.Info;

namespace JetBrains.dotCover.Vs.Presentation.ProfilerLauncher.Components
{
  [ShellComponent]
  public class ConfiguratorInitializationDataHolder : IConfiguratorInitializationDataHolder
  {
    private readonly IDictionary<Type, IArgument> myArguments =
      new Dictionary<Type, IArgument>();
    private readonly IDictionary<Type, IInfo> myInfos =
      new Dictionary<Type, IInfo>();
    /// <summary>
    /// Null until the first AddInitializationData call.
    /// </summary>
    private Type myLastArgumentType;

    /// <summary>
    /// Returns the dictionaries' live value collections, not copies, so later additions appear in
    /// collections handed out earlier.
    /// </summary>
    public void GetInitializationData(out IEnumerable<IArgument> arguments, out IEnumerable<IInfo> infos, out Type lastArgumentType)
    {
      arguments = myArguments.Values;
      infos = myInfos.Values;
      lastArgumentType = myLastArgumentType;
    }

    /// <summary>
    /// A second argument or info of the same runtime type replaces the first. The last-argument
    /// type is updated on every call.
    /// </summary>
    public void AddInitializationData(IArgument argument, IInfo info)
    {
      myArguments[argument.GetType()] = argument;
      myLastArgumentType = argument.GetType();
      myInfos[info.GetType()] = info;
    }
  }
}
