/*
 * Holds profiler configurator arguments paired with their infos. AddInitializationData takes one
 * pair, and GetInitializationData returns argument and info sequences plus a last argument type
 * through out parameters.
 */
using System;
using System.Collections.Generic;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Configuration.Argument;
using JetBrains.Profiler.Configuration.Info;

namespace JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Configurator
{
  public interface IConfiguratorInitializationDataHolder
  {
    void GetInitializationData(
      out IEnumerable<IArgument> arguments,
      out IEnumerable<IInfo> infos,
      out Type lastArgumentType);

    void AddInitializationData(IArgument argument, IInfo info);
  }
}
